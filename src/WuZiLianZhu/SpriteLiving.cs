/*
 * Drives the view of a living tile (snail-type, fly bug or big guy) with a DragonBones armature
 * and a blood bar. SetLivingTile binds the model, builds the armature for its type, starts the
 * standby loop and then initialises the bar. PlayBeAttacked shakes and tints the sprite and plays
 * a hit animation whose length decides when StopBeAttackedState restores position, colour and
 * view. MoveToNewPos cancels any shake, then tweens to the tile's current position. Animation
 * names are chosen from the living type and current blood.
 */
using UnityEngine;

namespace WuZiLianZhu
{
	public class SpriteLiving : SpriteTile {
		
		private LivingTile _livingTile;
		public UISprite spriteLiving;
		public UIBloodBar uiBloodBar;
		public GameObject goDBObject;
		/// <summary>
		/// Default armature scale, used when doCreateBonesObject is given size 100.
		/// </summary>
		private float _size = 100;
		private Vector3 _orignalPos;
		private bool _isInShake = false;

		public void SetLivingTile(LivingTile lt)
		{
			_livingTile = lt;
			_currentTile = lt;
			setView();
			int maxBoold = _livingTile.GetMaxBlood();
			uiBloodBar.InitBlood(maxBoold,lt.GetBlood());
		}

		private void setSprite()
		{
			LivingTileType type = _livingTile.GetLivingType();
			int blood = _livingTile.GetBlood();
			// Normal, Caterpillar and StrongerCaterpillar share one look; a blood value outside 1
			// to 3 leaves the sprite name as it was.
			if(type == LivingTileType.Normal || type == LivingTileType.Caterpillar || type == LivingTileType.StrongerCaterpillar)
			{
				if(blood == 1)
				{
					spriteLiving.spriteName = "caterpillar";
				}else if(blood == 2){
					spriteLiving.spriteName = "caterpillar2";
				}else if(blood == 3){
					spriteLiving.spriteName = "caterpillar3";
				}
			}else if(type == LivingTileType.FlyBug){
				spriteLiving.spriteName = "flybug";
			}
		}


		public LivingTile GetLivingTile()
		{
			return _livingTile;
		}

		public void UpdateBlood()
		{
			int currentBlood = _livingTile.GetBlood();
			uiBloodBar.SetCurrentBlood(currentBlood);
		}
		
		public void PlayBeAttacked()
		{
			_orignalPos = this.transform.localPosition;
			_isInShake = true;
			spriteLiving.color = Color.red;
			Vector3 targetPos = new Vector3(_orignalPos.x + 5,_orignalPos.y,_orignalPos.z);
			iTween.MoveTo(gameObject,iTween.Hash("position",targetPos,"islocal",true,"looptype",iTween.LoopType.pingPong,"time",0.05f,"easetype",iTween.EaseType.easeInOutBounce));
			float duration = beAttackedByBones();
			// The delay comes from beAttackedByBones: 0.45s for a snail-type with blood 1 or 2,
			// 0.35s for a big guy or any other non-snail with blood above zero, and 0.25s
			// otherwise.
			Invoke("StopBeAttackedState",duration);
			UpdateBlood();
		}
		
		private void StopBeAttackedState()
		{
			if(_isInShake)
			{
				iTween.Stop(gameObject);
				_isInShake = false;
				this.transform.localPosition = _orignalPos;
				spriteLiving.color = Color.white;
				// Refreshes the view for the new blood value. Snail-types return to standby, a fly
				// bug hides goSprite and resets its sprite name, and a big guy is left untouched.
				updateView();
			}
		}
		
		public float MoveToNewPos()
		{
			// Ends any shake first, so a pending StopBeAttackedState finds _isInShake false and
			// cannot snap the sprite back to its old spot mid-move.
			StopBeAttackedState();
			Vector3 newPos = Vector3.zero;
			if(_livingTile.GetLivingType() == LivingTileType.BigGuy)
			{
				newPos = GameSceneFactory.GetBigGuyPos(_livingTile);
			}else{
				newPos = WZLZGameSceneController.GetPosByTile(_livingTile);
			}

			float duration = 0.5f;
			// Unity's Vector3 == compares approximately; an unchanged target means the move was
			// blocked, so a bump animation plays instead of a moving one.
			if(newPos == gameObject.transform.localPosition)
			{
				playBlockAnim();
			}else{
				playMovingAnim();
			}

			// The tween still runs for 0.5s when blocked; livingMoveDone then returns the armature
			// to its standby loop.
			iTween.MoveTo(gameObject,iTween.Hash("position",newPos,"islocal",true,"time",duration,"easetype",iTween.EaseType.linear,"oncomplete","livingMoveDone"));
			
			return duration;
		}

		private void playBlockAnim()
		{
			if(_livingTile.GetLivingType() == LivingTileType.Normal || _livingTile.GetLivingType() == LivingTileType.Caterpillar || _livingTile.GetLivingType() == LivingTileType.StrongerCaterpillar)
			{
				if(_livingTile.GetBlood() == 1)
				{
					playBonesAnim("snail_died_bloc",1);
				}else if(_livingTile.GetBlood() == 2){
					playBonesAnim("snail_bloc",1);
				}else if(_livingTile.GetBlood() == 3){
					playBonesAnim("snail_big_bloc",1);
				}
			}
		}

		private void livingMoveDone()
		{
			setStandByBones();
		}

		public void ShowBloodBar()
		{
			uiBloodBar.ShowBloodBar();
		}
	
		public void PlayDeadAnim()
		{
			beDeadedByBones();
		}
		
		public void PlayDead()
		{
			Destroy(gameObject);
		}

		public bool IsDead()
		{
			return _livingTile.IsDead();
		}

		private void setView()
		{
			ClearBones();
			LivingTileType livingType = _livingTile.GetLivingType();
			// Each of the three known types hides goSprite and shows only the armature; any other
			// type gets no armature and keeps its sprite.
			if(livingType == LivingTileType.Normal || livingType == LivingTileType.Caterpillar || livingType == LivingTileType.StrongerCaterpillar)
			{
				doCreateBonesObject("snail",100);
				goSprite.SetActive(false);
				setStandByBones();
			}else if(livingType == LivingTileType.FlyBug)
			{
				doCreateBonesObject("flybug",100);
				goSprite.SetActive(false);
				setStandByBones();
			}else if(livingType == LivingTileType.BigGuy)
			{
				doCreateBonesObject("bigguy",120);
				goSprite.SetActive(false);
				setStandByBones();
			}
		}

		private void updateView()
		{
			LivingTileType livingType = _livingTile.GetLivingType();
			if(livingType == LivingTileType.Normal || livingType == LivingTileType.Caterpillar || livingType == LivingTileType.StrongerCaterpillar)
			{
				setStandByBones();
			}else if(livingType == LivingTileType.FlyBug){
				goSprite.SetActive(false);
				setSprite();
			}else if(livingType == LivingTileType.BigGuy){
			}
		}

		private void setStandByBones()
		{
			LivingTileType livingType = _livingTile.GetLivingType();
			int blood = _livingTile.GetBlood();
			if(livingType == LivingTileType.Normal || livingType == LivingTileType.Caterpillar || livingType == LivingTileType.StrongerCaterpillar)
			{
				if(blood == 1)
				{
					playBonesAnim("snail_died_standby",-1);
				}else if(blood == 2){
					playBonesAnim("snail_standby",-1);
				}else if(blood == 3){
					playBonesAnim("snail_big_standby",-1);
				}
			}else if(livingType == LivingTileType.FlyBug){
				playBonesAnim("flybug",-1);
			}else if(livingType == LivingTileType.BigGuy){
				playBonesAnim("bigguy_standby",-1);
			}
		}

		private float beAttackedByBones()
		{
			float duration = 0.25f;
			LivingTileType livingType = _livingTile.GetLivingType();
			int blood = _livingTile.GetBlood();
			if(livingType == LivingTileType.Normal || livingType == LivingTileType.Caterpillar || livingType == LivingTileType.StrongerCaterpillar)
			{
				if(blood == 1)
				{
					playBonesAnim("snail_attack",1);
					duration = 0.45f;
				}else if(blood == 2){
					playBonesAnim("snail_big_attack",1);
					duration = 0.45f;
				}
			}else if(livingType == LivingTileType.BigGuy || blood > 0){
				playBonesAnim("bigguy_hit",1);
				duration = 0.35f;
			}
			return duration;
		}

		private float beDeadedByBones()
		{
			// Stays 0 for a fly bug, which gets no death animation; PlayDeadAnim ignores this
			// value anyway.
			float duration = 0f;
			LivingTileType livingType = _livingTile.GetLivingType();
			if(livingType == LivingTileType.Normal || livingType == LivingTileType.Caterpillar || livingType == LivingTileType.StrongerCaterpillar)
			{
				playBonesAnim("snail_died",1);
				duration = 0.5f;
			}else if(livingType == LivingTileType.BigGuy){
				playBonesAnim("bigguy_died",1);
				duration = 2f;
			}
			return duration;
		}

		private void playMovingAnim()
		{
			// A tile with no blood left gets no moving animation, and snail-types have none at
			// all.
			if(_livingTile.GetBlood() <= 0)
			{
				return ;
			}
			if(_livingTile.GetLivingType() == LivingTileType.FlyBug)
			{
				playBonesAnim("flybug_fly",-1);
			}else if(_livingTile.GetLivingType() == LivingTileType.BigGuy){
				playBonesAnim("bigguy_walk",-1);
			}
		}

		void doCreateBonesObject(string name,int size = 100)
		{
			// goDBObject is resolved once: the inspector value if set, else the anim object, else
			// this object.
			if(goDBObject == null)
			{
				if(anim!= null)
				{
					goDBObject = anim.gameObject;
				}else{
					goDBObject = gameObject;
				}
			}
			if(_armature!=null)
			{
				_armature.Dispose();
				_armature = null;
			}
			_armature = DragonBones.UnityFactory.factory.BuildArmatureComponent(name);
			GameObject go = _armature.gameObject;
			_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
			_armature.sortingOrder = 1;
			go.transform.parent = goDBObject.transform;
			go.transform.localPosition = Vector3.zero;
			Vector3 orign = go.transform.localScale;
			// Any size other than 100 is used directly as the scale, for example 120 for the big
			// guy.
			if(size != 100)
			{
				go.transform.localScale = new Vector3(size,size,orign.z);
			}else{
				go.transform.localScale = new Vector3(_size,_size,orign.z);
			}
		}

		void playBonesAnim(string name, int time = -1)
		{	
			if (_armature == null)
			{
				return;
			}
			if (_armature.animation.HasAnimation(name))
			{
				_armature.animation.Play(name, time);
			}
		}
		
		void OnDestroy()
		{
			// Same cleanup setView does before rebuilding.
			ClearBones();
		}
	}
}
