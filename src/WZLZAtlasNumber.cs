/*
 * Shows an unsigned number as a row of digit sprites spawned from prefabDigit under nodeScale and
 * centred on that node. It can also float the whole display upward while fading it, then remove
 * it. SetNumber clears earlier digits first, so repeated calls replace the display rather than
 * stacking it. BubbleAndDestory ends in destorySelf, which either hands the object back to the
 * pool or destroys it.
 */
using UnityEngine;
using NorvaLin;

public class WZLZAtlasNumber : MonoBehaviour {

	public float width = 45;
	
	public GameObject nodeScale;

	public GameObject prefabDigit;

    public UILabel labelScore;

	bool _isObjectPool;
	
	public void setScale(float scale)
	{
		nodeScale.transform.localScale = new Vector3(scale, scale, scale);
	}

    /// <summary>
    ///  数字连接为字符串显示
    /// </summary>
    /// <param name="num"></param>
	public void SetNumber(uint num, bool isDisplayPlus = false)
	{
		ClearCurrentNum();

		int numberCount = 1;
		// Counts digits by repeated division by 10. A value of 0 still counts as one digit, and
		// 305 counts as three.
		for(uint i = num/10; i > 0; i /= 10)
		{
			numberCount ++;
		}

		// Half the span between the first and last digit slots. For example, three digits with
		// width 45 give beginX 45: the ones digit sits at 45, the tens at 0 and the hundreds at
		// -45.
		float beginX = ((numberCount-1)* width)/2;

		for(int i=0;i<numberCount;i++)
        {
            // Picks the i-th digit from the right; for 305 this yields 5, 0 and 3 for i = 0, 1 and
            // 2.
            uint everyNum = (uint)(num / (ulong)System.Math.Pow(10, i) % 10);

			GameObject digit = NGUITools.AddChild(nodeScale, prefabDigit);
			digit.transform.localScale = new Vector3(1, 1, 0);
			digit.transform.localPosition = new Vector3(beginX - i * width, 0, 0);
			UISprite sprite = digit.GetComponent<UISprite>();
            sprite.spriteName = string.Empty + everyNum;
			sprite.depth = 103;
		}

        if (isDisplayPlus)
        {
            GameObject plus = NGUITools.AddChild(nodeScale, prefabDigit);
            plus.transform.localScale = new Vector3(1, 1, 0);
            // The plus sign takes the slot one step past the last digit, which is to the left of
            // the leading digit.
            plus.transform.localPosition = new Vector3(beginX - numberCount * width, 0, 0);
            UISprite plusSprite = plus.GetComponent<UISprite>();
            plusSprite.spriteName = "+";
            plusSprite.depth = 103;
        }
	}
	
	public void ClearCurrentNum()
	{

        NORDETIATools.clearNode(nodeScale);
	}

	public void BubbleAndDestory(float offset = 25, float duration = 0.5f, float delay = 0, bool isObjectPool = false)
    {
		Vector3 destPos = new Vector3(transform.localPosition.x, transform.localPosition.y + offset, transform.localPosition.z);
		
		_isObjectPool = isObjectPool;

		iTween.MoveTo(this.gameObject,iTween.Hash("position",destPos,"islocal",true, "delay", delay, "time", duration));

		// The fade lasts 0.2 seconds longer than the move. Its completion calls animationaDone on
		// this object, which waits a further 0.5 seconds before removal.
		iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0, "time", duration + 0.2f, "delay", delay, "oncompletetarget", gameObject, "oncomplete", "animationaDone"));
	}

	public void animationaDone()
	{
		Invoke("destorySelf",0.5f);
	}

	void destorySelf()
	{
		// The pool choice was stored when BubbleAndDestory was called.
		if (_isObjectPool) {
			ObjectPoolManager.DestroyPooled (this.gameObject, 1);
		} else {
			Destroy (this.gameObject);
		}
	}
	
}
