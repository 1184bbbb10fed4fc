/*
 * Shows a loading dialog that, each time it opens, fills a grid with five animated balls and
 * reveals a letter object. Closing hides those nodes and destroys the balls, so the next show
 * starts from an empty grid. close calls hs first, then deactivates the dialog instead of
 * destroying it.
 */
using UnityEngine;
using WuZiLianZhu;

public class DialogLoading : TTPDialogBase 
{
	public UIGrid nodeElement;
	public GameObject otherItem;
	public GameObject goLetter;



	#region tips
	protected override void doShowDialog()
	{
		base.doShowDialog();
		createElements();

		goLetter.gameObject.SetActive(true);
	}
	#endregion



	#region red green blue clear collect special
	void createElements()
	{
		createSpriteBall(BallColor.Blue);
		createSpriteBall(BallColor.Salmon);
		createSpriteBall(BallColor.RosyBrown);
		createSpriteBall(BallColor.Red);
		createSpriteBall(BallColor.CadetBlue);
	
		nodeElement.Reposition();
		otherItem.SetActive(true);
		nodeElement.gameObject.SetActive(true);

	}


	/// <summary>
	/// Each ball is built from the shared ball-tile prefab with a BallTile made from 0, 0 and the
	/// color, drawn on HightLightLayer3 with its collider object deactivated.
	/// </summary>
	GameObject createSpriteBall(BallColor color)
	{
		BallTile tile = new BallTile(0, 0, color);
		
		GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
		GameObject obj = NGUITools.AddChild(nodeElement.gameObject, prefab);
		
		SpriteBall ball = obj.GetComponent<SpriteBall>();
		ball.SetBall(tile);
		ball.SetSortLayer(WZLZDefine.HightLightLayer3, 1);
		ball.goCollider.SetActive(false);
		
		playJumpAnim(ball);
		
		return prefab;
	}

	/// <summary>
	/// Blue, RosyBrown and CadetBlue play "jump"; Salmon and Red play "jump2"; each call passes -1.
	/// Any other colour plays nothing.
	/// </summary>
	void playJumpAnim(SpriteBall sb)
	{
		if(sb.GetBall().GetColor() == BallColor.Blue){
			sb.PlayAnim("jump", -1);
		}else if(sb.GetBall().GetColor() == BallColor.Salmon){
			sb.PlayAnim("jump2", -1);
		}else if(sb.GetBall().GetColor() == BallColor.RosyBrown){
			sb.PlayAnim("jump", -1);
		}else if(sb.GetBall().GetColor() == BallColor.Red){
			sb.PlayAnim("jump2", -1);
		}else if(sb.GetBall().GetColor() == BallColor.CadetBlue){
			sb.PlayAnim("jump", -1);
		}
	}
	#endregion

	#region override
	override public void btnCloseClick(GameObject go)
	{
		base.btnCloseClick(go);

		otherItem.SetActive(false);
		nodeElement.gameObject.SetActive(false);
		this.goLetter.gameObject.SetActive(false);

		// Destroying children inside the transform loop works because Unity's Destroy takes effect
		// at the end of the frame; ClearBones is called on each ball before it is destroyed.
		foreach(Transform child in nodeElement.transform)
		{
			SpriteBall sb = child.GetComponent<SpriteBall>();
			sb.ClearBones();
			Destroy(sb.gameObject);
		}
	}

	protected override void close()
	{
		if (hs != null) {
			hs ();
		}
		
		if (base.gameObject != null) {
			base.gameObject.SetActive (false);
		}
	}
	#endregion
}
