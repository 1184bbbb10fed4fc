/*
 * Shows the three upcoming tiles beside the board. UpdateNextTiles takes exactly three tiles, and
 * for each slot setNextTileV2 returns the old pooled view to the pool and builds a new one from
 * the prefab matching the tile's exact runtime type. Each view sits at a fixed local position,
 * cannot be clicked and plays its open animation. The three private fields are passed by ref, so
 * each call replaces the views left by the previous call. PlayConduitAnim plays a sound, shakes
 * the conduit, spawns a short-lived fog effect and may hide the tiles through HideNextBalls.
 */
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;

public class UINextTileManager : MonoBehaviour {

	/// <summary>
	/// Local positions of the three slots, all at z 10.
	/// </summary>
	Vector3 posNextTile1 = new Vector3 (130, 260, 10);
	Vector3 posNextTile2 = new Vector3 (196, 243, 10);
	Vector3 posNextTile3 = new Vector3 (270, 270, 10);

	GameObject _goNextTile1;
	GameObject _goNextTile2;
	GameObject _goNextTile3;

	public GameObject goNextBall1;
	public GameObject goNextBall2;
	public GameObject goNextBall3;

	public GameObject goNextBomb1;
	public GameObject goNextBomb2;
	public GameObject goNextBomb3;	
	
	public Transform goFirePos;

	public Animator animSpriteConduit;

	public void UpdateNextTiles (List<TileBase> lstTiles) {
		// Any list without exactly three tiles logs a warning and leaves the current views as they
		// are.
		if (null == lstTiles || lstTiles.Count != 3) {
			Debug.LogWarning ("lstNextBalls error");
			return;
		}

		TileBase tile1 = lstTiles [0];
		// The last argument only becomes a sort order for ball views (-1, 0, 1 left to right);
		// other tile types ignore it.
		setNextTileV2 (tile1, ref _goNextTile1, posNextTile1, -1);
		if (_goNextTile1) {
			// Renamed after setNextTileV2, which names every view NextSprite, so the final name
			// identifies the slot.
			_goNextTile1.name = "NewSpriteBall1";
		}

		TileBase tile2 = lstTiles [1];
		setNextTileV2 (tile2, ref _goNextTile2, posNextTile2, 0);
		if (_goNextTile2) {
			_goNextTile2.name = "NewSpriteBall2";
		}

		TileBase tile3 = lstTiles [2];
		setNextTileV2 (tile3, ref _goNextTile3, posNextTile3, 1);
		if (_goNextTile3) {
			_goNextTile3.name = "NewSpriteBall3";
		}
	}

	void setNextTileV2(TileBase tile, ref GameObject goTile, Vector3 pos, int orrder=0)
	{
		// The old view is released and the field cleared first, so a tile matching no branch, such
		// as a special tile that is neither bomb, ink bottle nor box, leaves the slot empty and
		// null.
		if(goTile != null)
		{
			ObjectPoolManager.DestroyPooled(goTile);
			goTile = null;
		}

		// Exact type comparison: a subclass of one of these tile types matches no branch.
		if(tile.GetType() == typeof(BallTile))
		{
			GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
			goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
			goTile.transform.localPosition = pos;

			SpriteBall view = goTile.GetComponent<SpriteBall>();
			view.SetBall((BallTile)tile);
			view.PlaySpriteAnimation(SpriteAnimationType.Open);
			view.SetIsClickable(false);
			view.SetSortLayer(WZLZDefine.SpriteBallLayer, orrder);
		}
		else if(tile.GetType() == typeof(SpecialTile))
		{
			SpecialTile specialTile = (SpecialTile)tile;

			if (specialTile.IsBomb())
			{
				GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBomb;
				goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
				goTile.transform.localPosition = pos;

				SpriteBomb view = goTile.GetComponent<SpriteBomb>();
				view.SetBomb(specialTile);
				view.PlaySpriteAnimation(SpriteAnimationType.Open);
				view.SetIsClickable(false);
			}
			else if (specialTile.IsInkBottle())
			{
				GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabInkBottle;
				goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
				goTile.transform.localPosition = pos;

				SpriteInkBottle view = goTile.GetComponent<SpriteInkBottle>();
				view.SetInkBottle(specialTile);
				view.PlaySpriteAnimation(SpriteAnimationType.Open);
				view.SetIsClickable(false);
			}
			else if (specialTile.IsBox())
			{
				GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabSpecialTileBox;
				goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
				goTile.transform.localPosition = pos;

				SpriteBox view = goTile.GetComponent<SpriteBox>();
				view.SetBoxTile(specialTile);
				view.PlaySpriteAnimation(SpriteAnimationType.Open);
				view.SetIsClickable(false);
			}
		}
		else if(tile.GetType() == typeof(WallTile))
		{
			GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabWall;
			goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
			goTile.transform.localPosition = pos;

			SpriteWall view = goTile.GetComponent<SpriteWall>();
			view.SetWallView(tile, (WallTile)tile);
			view.PlaySpriteAnimation(SpriteAnimationType.Open);
			view.SetIsClickable(false);
		}
		else if (tile.GetType () == typeof(LivingTile)) 
		{
			GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabLivingTile;
			goTile = ObjectPoolManager.CreatePooled(gameObject, prefab, true);
			goTile.transform.localPosition = pos;
			
			SpriteLiving view = goTile.GetComponent<SpriteLiving>();
			view.SetLivingTile((LivingTile)tile);
			view.PlaySpriteAnimation(SpriteAnimationType.Open);
			view.SetIsClickable(false);
		}
		if (goTile != null) {
			goTile.name = "NextSprite";
		}
	}

	/// <summary>
	/// Older variant that toggles a fixed ball and bomb object for one slot instead of pooling;
	/// walls and non-bomb special tiles change nothing.
	/// </summary>
	void setNextTile(TileBase tile, GameObject goBall, GameObject goBomb) {
		if (tile.GetType () == typeof(BallTile)) {
			goBall.SetActive (true);
			goBall.GetComponent<SpriteTile>().PlaySpriteAnimation(SpriteAnimationType.Open);
			goBomb.SetActive (false);
			SpriteBall ball = goBall.GetComponent<SpriteBall> ();
			ball.SetBall ((BallTile)tile);
		} else if (tile.GetType () == typeof(SpecialTile)) {
			SpecialTile specialTile = (SpecialTile)tile;
			if (specialTile.IsBomb()) {
				goBall.SetActive (false);
				goBomb.SetActive (true);
				SpriteBomb bomb = goBomb.GetComponent<SpriteBomb> ();
				goBomb.GetComponent<SpriteTile>().PlaySpriteAnimation(SpriteAnimationType.Open);
				bomb.SetBomb (specialTile);
			}
		} else if (tile.GetType () == typeof(WallTile)) {
		}
	}

	/// <summary>
	/// Index is 1-based and reads the fixed ball objects, not the pooled views; any other index
	/// returns Vector3.zero.
	/// </summary>
	public Vector3 GetTilePosition(int idx) {
		Vector3 ret = Vector3.zero;
		if (idx == 1) {
			ret = goNextBall1.transform.localPosition;
		}
		if (idx == 2) {
			ret = goNextBall2.transform.localPosition;
		}
		if (idx == 3) {
			ret = goNextBall3.transform.localPosition;
		}
		return ret;
	}

	/// <summary>
	/// Always returns 0.35 s; when hideNextTile is true the tiles are left visible, otherwise they
	/// are hidden at once.
	/// </summary>
	public float PlayConduitAnim(GameObject parent, bool hideNextTile = false) {
		float hideTilePeriod = 0.35f;
		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Spring2", 0.3f, 0.2f);
		animSpriteConduit.Play("Shake");
		
		float destroyTime = 1f;
		
		GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabFogEffect;
		GameObject fogEffect = ObjectPoolManager.CreatePooled(parent, prefab, true);
		fogEffect.transform.position = goFirePos.position;
		// The fog effect goes back to the pool one second later.
		ObjectPoolManager.DestroyPooled (fogEffect, destroyTime);
		
		if (hideNextTile) {
			return hideTilePeriod;
		}
		HideNextBalls ();
		return hideTilePeriod;
	}

	public void ClickConduitAnim(){
		animSpriteConduit.Play("ShakeStretch");
		SoundEffectManager.sharedSoundManager ().PlaySoundEffect ("Spring2", 0.25f, 0.15f);
	}
	
	public void HideNextBalls()
	{
		goNextBall1.SetActive (false);
		goNextBall2.SetActive (false);
		goNextBall3.SetActive (false);
		goNextBomb1.SetActive (false);
		goNextBomb2.SetActive (false);
		goNextBomb3.SetActive (false);

		// Unity's bool conversion of an Object skips both empty and destroyed views.
		if (_goNextTile1) {
			_goNextTile1.SetActive(false);
		}
		if (_goNextTile2) {
			_goNextTile2.SetActive(false);
		}
		if (_goNextTile3) {
			_goNextTile3.SetActive(false);
		}
	}
}
