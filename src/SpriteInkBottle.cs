/*
 * Shows an ink-bottle special tile with a blood bar. SetInkBottle must run first: it binds the
 * model tile and sets up the bar. After that, PlayBeAttacked shakes the sprite, tints it red and
 * refreshes the bar, and a timed StopBeAttackedState restores its position and colour.
 */
using UnityEngine;
using WuZiLianZhu;
public class SpriteInkBottle : SpriteMovableTile {
	private SpecialTile _spriteInkBottle;
	public UISprite spriteInkBottle;
	public UIBloodBar uiBloodBar;
	private Vector3 _orignalPos;
	private bool _isInShake = false;
	public void SetInkBottle(SpecialTile st)
	{
		_spriteInkBottle = st;
		_currentTile = st;
		int maxBoold = _spriteInkBottle.GetMaxBlood();
		uiBloodBar.InitBlood(maxBoold,st.GetBlood());
	}
	
	public SpecialTile GetInkBottle()
	{
		return _spriteInkBottle;
	}

	public void UpdateBlood()
	{
		float bloodPercent = _spriteInkBottle.GetInkBottleBloodPercent();
		int currentBlood = _spriteInkBottle.GetBlood();
		uiBloodBar.SetCurrentBlood(currentBlood);
	}

	public void PlayBeAttacked()
	{
		// Saved before the shake starts so StopBeAttackedState can snap the sprite back to exactly
		// this spot.
		_orignalPos = this.transform.localPosition;
		_isInShake = true;
		spriteInkBottle.color = Color.red;
		Vector3 targetPos = new Vector3(_orignalPos.x + 5,_orignalPos.y,_orignalPos.z);
		// Ping-pongs 5 units to the right, 0.05s per leg, with no end of its own; the Invoke 0.25s
		// later stops it.
		iTween.MoveTo(gameObject,iTween.Hash("position",targetPos,"islocal",true,"looptype",iTween.LoopType.pingPong,"time",0.05f,"easetype",iTween.EaseType.easeInOutBounce));
		Invoke("StopBeAttackedState",0.25f);
		UpdateBlood();
	}
	
	private void StopBeAttackedState()
	{
		// The flag makes the restore act only while a shake is running, so a late Invoke does
		// nothing.
		if(_isInShake)
		{
			iTween.Stop(gameObject);
			_isInShake = false;
			this.transform.localPosition = _orignalPos;
			spriteInkBottle.color = Color.white;
		}
	}

	public void ShowBloodBar()
	{
		uiBloodBar.ShowBloodBar();
	}
}
