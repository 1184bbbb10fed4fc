/*
 * Base view for a board tile that is reused through an object pool. Init resets a pooled instance:
 * it disables and re-zeroes the animator, disposes the armature, clears the tile and animate
 * callback, re-enables the collider, hides the overlays, removes the frame animation and cancels
 * pending Invokes. SetTile binds a model tile and its skin sprite, and press and drag events on
 * goCollider are forwarded to the delegates set by the caller. PlaySpriteAnimation stops running
 * tweens and starts a delayed Invoke or a coroutine for the requested type. The destroying types
 * set isDestorying, which then blocks the guarded types and SetDefaultAnim; they end in
 * GoneAnimateOver or FlyAnimateOver, and both return the object to the pool through DestoryObj.
 * FallTo tweens the tile into place and then fallDone re-enables clicks, calls back and plays the
 * fall animation and effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WuZiLianZhu
{
	public class SpriteTile : MonoBehaviour
	{		
		/// <summary>
		/// Static, so shared by every tile: the delay between starting Shake&amp;Gone and calling
		/// GoneAnimateOver.
		/// </summary>
		public static float ShankeAndGoneAnimDurtion = 0.8f;

		protected TileBase _currentTile;

		protected SpritePressDelegate cbOnPress;

		protected SpriteDragDelegate cbOnDrag;

		protected FlyToCompleteDelegate _cbFlyToDone;

		protected SpriteTileAnimateDelegate animateCallback;

		public GameObject goCollider = null;

		public GameObject goSprite = null;

        public GameObject goScale = null;

		public GameObject goSpriteGreen = null;

		public GameObject goSpriteRed = null;


		//This member is used to prevent the abnormal call of the 
		//abnormal inner members which causing bug problems.
		protected bool isDestorying = false;

		/// <summary>
		/// The animator.
		/// </summary>
		public Animator anim;
		// effect animator
		[HideInInspector]
		public DragonBones.UnityArmatureComponent _armature;
		
		// Use this for initialization
		public virtual void Init()
		{
			// The handlers are assigned with =, not +=, so calling Init again on a pooled tile
			// replaces them instead of stacking them.
			addEventListener();
			// An Animator is taken from this GameObject only when none was assigned; an assigned
			// one, for example on a child, is kept.
			if (this.gameObject.GetComponent<Animator>() && anim == null) {
				anim = this.gameObject.GetComponent<Animator>();
			}

			// The animator is disabled and its transform set back to identity, so a pose left from
			// the last use, such as the zero scale set by Open, does not carry over.
			if (anim != null) {
				anim.enabled = false;
				anim.transform.localScale = Vector3.one;
				anim.transform.localRotation = Quaternion.Euler (0, 0, 0);
				anim.transform.localPosition = Vector3.zero;
			}

            if (_armature != null) {
                _armature.Dispose(true);
                _armature = null;
            }

			// cbOnPress, cbOnDrag and _cbFlyToDone are not reset here and keep their previous
			// values.
			_currentTile = null;

			animateCallback = null;

			isDestorying = false;

			// SetIsClickable uses goCollider without a null check, so Init needs it assigned,
			// unlike addEventListener, which skips a null collider.
			SetIsClickable(true);
			
			if (goSpriteGreen)
				goSpriteGreen.SetActive(false);
			
			if (goSpriteRed)
				goSpriteRed.SetActive(false);
			
			if (goSprite != null) {
				ClearFramAnim();
				goSprite.SetActive(true);
				UISprite sp = goSprite.GetComponent ("UISprite") as UISprite;
				if (sp != null) {					
					sp.MakePixelPerfect();
				}
			}
			// CancelInvoke with no arguments drops every pending Invoke on this component, such as
			// a queued GoneAnimateOver or SetDefaultAnim from the previous use. Coroutines and
			// iTweens are not affected.
			CancelInvoke();
		}
		
		
		/// <summary>
		/// Raises the pressed event.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="pressed">If set to <c>true</c> pressed.</param>
		protected virtual void onPress(GameObject go, bool pressed)
		{
			if (cbOnPress != null)
				cbOnPress(this.gameObject, pressed);
		}
		
		/// <summary>
		/// Raises the drag event.
		/// </summary>
		/// <param name="go">Go.</param>
		/// <param name="delta">Delta.</param>
		protected virtual void onDrag(GameObject go, Vector2 delta)
		{
			//如果正在进行新手引导则拖拽无效.
			if (GameGuideManager.SharedGameGuideManagerManager().IsRunning()) { return; }

			// Reached only when no guide is running; during a guide, drags are swallowed.
			if (cbOnDrag != null)
				cbOnDrag(this.gameObject, delta);
		}
		
		/// <summary>
		/// Adds the event listener.
		/// </summary>
		private void addEventListener()
		{
			if (goCollider != null) {					
				UIEventListener.Get (goCollider).onPress = onPress;
				UIEventListener.Get (goCollider).onDrag = onDrag;				
			}
		}
		
		/// <summary>
		/// Sets the tile.
		/// </summary>
		/// <param name="tile">Tile.</param>
		public virtual void SetTile(TileBase tile)
		{						
			this._currentTile = tile;			
			// Needs goSprite with a UISprite. The color goes back to opaque white, which undoes
			// the red of PlayBeAttacked and the gray of setPath.
			UISprite sp = goSprite.GetComponent("UISprite") as UISprite;
            sp.color = Color.white;
			int x = tile.GetX();
			int y = tile.GetY();
			sp.atlas = BoardSkinManager.Instance().GetBoardAtals();
			sp.spriteName = BoardSkinManager.Instance().GetBoardTileSpriteName(x,y);
		}

		/// <summary>
		/// Sets the tile pass.
		/// </summary>
		/// <param name="tile">Tile.</param>
		public void SetTilePass(TileBase tile)
		{						
			UISprite sp = goSpriteGreen.GetComponent("UISprite") as UISprite;

			int x = tile.GetX();
			int y = tile.GetY();
			int index = Board.CoordToIdx(x,y);

			// Converts to a 1-based index over 9 columns with y flipped: tindex1 = (8 - y) * 9 + x
			// + 1. For x=0, y=8 this gives 1, so "TilePassBg_01"; for x=2, y=7 it gives 9 + 3 =
			// 12, so "TilePassBg_12".
			int tx1 = x+1;
			int ty1 = 9 - (y+1);
			int tindex1 = ty1 * 9 + tx1;
			// Single-digit indices get a leading zero so the names have two digits.
			if(tindex1 < 10)
			{
				sp.spriteName = "TilePassBg_0"+tindex1;
			}
			else
			{
				sp.spriteName = "TilePassBg_"+tindex1;
			}
		}

		/// <summary>
		/// Returns the subject tile
		/// </summary>
		/// <returns>The tile.</returns>
		public TileBase GetTile()
		{
			return this._currentTile;
		}

		/// <summary>
		/// Destories the object.
		/// </summary>
		public virtual void DestoryObj()
		{
            // The armature is disposed before the object goes back to the pool, because the same
            // GameObject can be handed out again.
            ClearBones();

			// Returns the object to the pool instead of destroying it; Init is what makes it fit
			// for reuse.
			ObjectPoolManager.DestroyPooled(this.gameObject);
		}

		public void SetIsClickable(bool flag)
		{
			// Turns the whole collider object on or off, so a non-clickable tile gets no press or
			// drag events at all.
			goCollider.SetActive(flag);
		}

        public void SetScale(float s)
        {
            if (goScale != null)
            {
                goScale.transform.localScale = new Vector3(s, s, s);
            }
        }
		
		public bool IsDestory()
		{
			return isDestorying;
		}
		/// <summary>
		/// Sets the on click callback.
		/// </summary>
		/// <param name="cb">Cb.</param>
		public void SetOnClickCallback(SpriteClickDelegate cb)
		{			
		}
		
		/// <summary>
		/// Sets the on press callback.
		/// </summary>
		/// <param name="cb">Cb.</param>
		public void SetOnPressCallback(SpritePressDelegate cb)
		{
			this.cbOnPress = cb;
		}
		
		/// <summary>
		/// Sets the on drag callback.
		/// </summary>
		/// <param name="cb">Cb.</param>
		public void SetOnDragCallback(SpriteDragDelegate cb)
		{
			this.cbOnDrag = cb;			
		}		

		public void setAnimateCallback(SpriteTileAnimateDelegate cb)
		{
			this.animateCallback = cb;
		}
        
        /// <summary>
        /// Plaies the shake loop.
        /// </summary>
        public virtual SpriteTile PlayShakeLoop()
        {
            // Needs anim to be assigned; it returns this so calls can be chained.
            anim.enabled = true;  
            anim.Play("ShakeLoop");
			return this;
        }		
		
		public virtual SpriteTile PlaySpriteAnimation(SpriteAnimationType type, float startDelay = 0)
		{
            // goScale's local position is reset for every type, so goScale has to be assigned.
            goScale.transform.localPosition = Vector3.zero;
            if (type == SpriteAnimationType.ShakeAndGone)
            {
				if(!isDestorying)
				{					
					// Running tweens on the root and on goScale are stopped so they do not fight
					// the new animation. isDestorying is set now rather than when the delay ends,
					// so a second destroying request made during startDelay is ignored.
					iTween.Stop(gameObject);
					iTween.Stop(goScale);					
					Invoke("PlayShakeAndGoneAnim", startDelay);
					isDestorying = true;
				}
            }
            else if (type == SpriteAnimationType.FlyToBox)
            {
				if(!isDestorying)
				{					
					iTween.Stop(gameObject);
					iTween.Stop (goScale);					
					Invoke("FlyToBoxAnim", startDelay);
					isDestorying = true;
				}
            }
            else if (type == SpriteAnimationType.Open)
            {
				// The animator transform is scaled to zero and held in "StayClose" until OpenAnim
				// runs after the delay. This type is not guarded by isDestorying.
				anim.transform.localScale = Vector3.zero;
                anim.Play("StayClose");
				iTween.Stop(gameObject);
				iTween.Stop(goScale);
                Invoke("OpenAnim", startDelay);
            }
            else if (type == SpriteAnimationType.Shake)
            {
				// Shake is skipped on a tile that is going but does not itself mark the tile as
				// going.
				if(!isDestorying)
				{					
					iTween.Stop(gameObject);
					iTween.Stop(goScale);
					Invoke("ShakeAnim", startDelay);
				}
            }
			else if (type == SpriteAnimationType.Fall)
			{						
				iTween.Stop(gameObject);
				iTween.Stop(goScale);
				// Fall is not guarded, so it also runs on a tile that is going.
				Invoke("FallAnim", startDelay);
			}
			else if (type == SpriteAnimationType.Gone)
			{
					// Like the other destroying types this one is guarded, so it cannot queue a
					// second GoneAnimateOver on a tile that is already going.
					if(!isDestorying)
					{
						iTween.Stop(gameObject);
						iTween.Stop(goScale);
						Invoke("PlayGoneAnim", startDelay);
					}
					// The flag is set outside the guard; on a tile already going, this only
					// repeats true.
					isDestorying = true;				
			}
			else if (type == SpriteAnimationType.Wobble)
			{
				if(!isDestorying)
				{
					iTween.Stop(gameObject);
					iTween.Stop (goScale);
					Invoke("PlayWobbleAnim", startDelay);
				}
			}
			else if(type == SpriteAnimationType.AtkLeft)
			{
				iTween.Stop (gameObject);
				iTween.Stop (goScale);				
				// The attack types use a coroutine instead of Invoke, so Init's CancelInvoke does
				// not cancel them; they are not guarded either.
				StartCoroutine(playStrike(startDelay, DirectionType.Left));
			}
			else if(type == SpriteAnimationType.AtkRight)
			{
				iTween.Stop (gameObject);
				iTween.Stop (goScale);
				StartCoroutine(playStrike(startDelay, DirectionType.Right));
			}
			else if(type == SpriteAnimationType.AtkUp)
			{
				iTween.Stop (gameObject);
				iTween.Stop (goScale);
				StartCoroutine(playStrike(startDelay, DirectionType.Up));
			}
			else if(type == SpriteAnimationType.AtkDown)
			{
				iTween.Stop (gameObject);
				iTween.Stop (goScale);
				StartCoroutine(playStrike(startDelay, DirectionType.Down));
			}
			return this;
		}
		
		/// <summary>
		/// Plays the shake and gone animation.
		/// </summary>
		public virtual void PlayShakeAndGoneAnim()
		{
			// PlayFadeSound is an empty virtual hook here that subclasses may fill.
			PlayFadeSound();

			float time = ShankeAndGoneAnimDurtion;

            if (anim != null)
            {
                anim.enabled = true;  
                anim.Play("Shake&Gone");
            }

			// GoneAnimateOver is queued whether or not an animator exists, so the tile still
			// returns to the pool after 0.8 seconds without one.
			this.Invoke ("GoneAnimateOver", time);
		}

		/// <summary>
		/// Destorys by gone effects.
		/// </summary>
		public void PlayGoneAnim()
		{
			PlayFadeSound();
			float time = 0.3f;
            if (anim != null)
            {
                anim.enabled = true;  
                anim.Play("Gone");
            }     
			// This is the shorter removal: the tile returns to the pool 0.3 seconds after "Gone"
			// starts.
			this.Invoke ("GoneAnimateOver", time);
		}

		/// <summary>
		/// Plaies the wobble anim.
		/// </summary>
		public void PlayWobbleAnim()
		{
			anim.enabled = true;
			anim.Play("Wobble");
			float time = 0.3f;
			// SetDefaultAnim returns the animator to rest after 0.3 seconds, unless the tile has
			// started going by then.
			this.Invoke("SetDefaultAnim", time);
		}
		
        public void DelayPlayShakeRotaion(float delay)
        {
            // playShakeRotation is private but is still reached through Invoke by its name.
            Invoke("playShakeRotation", delay);
        }

        // 播放震动、旋转动画
        private void playShakeRotation()
        {
            anim.enabled = true;
            anim.Play("ShakeRotation");
            float delay = 1.0f;
            Invoke("SetDefaultAnim", delay);
        }

        public virtual void FlyToBoxAnim()
        {
            // While flying, the armature is moved to the top sorting layer at order 3, so it draws
            // above the board.
            if(_armature != null) 
            {
                _armature.sortingLayerName = WZLZDefine.TopLayer;
                _armature.sortingOrder = 3;
            }
            PlayFadeSound();
            FlyAnim();
        }

        //fly to box
        private Vector3 lastPostion = new Vector3(100.0f, 755.0f, -10f);
        public void SetFlyPos(Vector3 pos) 
        {
            // Replaces the default fly target; FlyAnim reads it as a local position.
            lastPostion = pos;
        }

		/// <summary>
		/// Destorys by fall.
		/// </summary>
		public void FallAnim()
		{		
			anim.enabled = true;
			anim.Play("ShakeFall");
			float time = 0.8f;
			Invoke("SetDefaultAnim", time);
		}

        public void OpenAnim()
        {
            anim.enabled = true;  
            anim.Play("Open");
			float time = 0.6f;
			Invoke("SetDefaultAnim", time);
        }
        public void ShakeAnim()
        {
            anim.enabled = true;
            anim.Play("Shake");
			float time = 0.4f;
			Invoke("SetDefaultAnim", time);
        }
        public void SetDefaultAnim()
        {
            //增加预防代码
            if(isDestorying) { return; }
            // Reached only for live tiles. The scale and rotation go back to identity and the
            // animator is disabled after "Default" is queued.
            anim.transform.localScale = Vector3.one;
            anim.transform.localRotation = Quaternion.Euler(0, 0, 0);
            anim.enabled = false;
            anim.Play("Default");
        }
		
        public virtual void FlyAnim()
        {
            float dir = 0.6f;

            // The move runs with easeInQuad; because no oncompletetarget is given, FlyAnimateOver
            // is called on the tweened GameObject itself.
            iTween.MoveTo(gameObject, iTween.Hash("position", lastPostion, "speed", 1600f, "islocal", true, "delay", 0.0f, "time", dir, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "FlyAnimateOver"));

			Vector3 targetScale = new Vector3(0.86f, 0.86f, 0.86f);
			// The shrink to 0.86 runs alongside the move and finishes after 0.4 seconds.
			iTween.ScaleTo(gameObject, targetScale, 0.4f);
        }

		/// <summary>
		/// Raises the type of the destory anim event.
		/// </summary>
		public virtual void GoneAnimateOver()
		{
			DestoryObj();
		}
		
		/// <summary>
		/// Raises the type of the fly anim event.
		/// </summary>
		public virtual void FlyAnimateOver()
		{
            // The animate callback runs before the object goes back to the pool, so the receiver
            // still sees the live tile.
            if (animateCallback != null)
                animateCallback(this);
			DestoryObj();
		}
		/// <summary>
		/// Plaies the be attacked.
		/// </summary>
		public virtual void PlayBeAttacked()
		{	
			UISprite sp = goSprite.GetComponent("UISprite") as UISprite;
            sp.color = Color.red;
		}

		/// <summary>
		/// Fall to the specified position
		/// </summary>
		/// <param name="fromPos">From position</param>
		/// <param name="toPos">To position</param>
		public virtual void FallTo(Vector3 fromPos, Vector3 toPos, float duration, FlyToCompleteDelegate cb)
		{
			this._cbFlyToDone = cb;

			SetIsClickable(false);

			// fromPos is applied as a world position, but the tween treats toPos as local, so the
			// two are in different spaces.
			this.transform.position = fromPos;

			iTween.MoveTo(this.gameObject, iTween.Hash("position", toPos, "islocal", true, "time", duration, "easetype", iTween.EaseType.easeInOutQuad, "oncomplete", "fallDone", "oncompletetarget", this.gameObject));			
		}

		/// <summary>
		/// Raises the type of the fall done event.
		/// </summary>
		protected virtual void fallDone()
		{
			// Order on arrival: the tile becomes clickable, the caller is notified, then the
			// unguarded Fall animation plays, and finally the landing effect.
			SetIsClickable(true);
			
			if (this._cbFlyToDone != null)
				this._cbFlyToDone(this.gameObject);

			PlaySpriteAnimation(SpriteAnimationType.Fall);

            playFallEffect();
		}

        // 播放落地特效
        private void playFallEffect()
        {
            float time = 1.5f;
            GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabFallEffect;
            // A pooled effect is created under this tile at its position and goes back to the pool
            // 1.5 seconds later.
            GameObject effect = ObjectPoolManager.CreatePooled(this.gameObject, prefab, true);
            effect.transform.position = this.gameObject.transform.position;
            ObjectPoolManager.DestroyPooled(effect, time);
        }
		
		/// <summary>
		/// Plaies the fram animate.
		/// </summary>
		/// <param name="AnimName">Animation name.</param>
		/// <param name="isLoop">If set to <c>true</c> is loop.</param>
		///<param name="framesPerSecond">Frames per second</param>
		public virtual void PlayFramAnim(string AnimName ,bool isLoop = false, int framesPerSecond = 15, int looptime = 1)
		{
			UISpriteAnimationPlus sfa;
			// An existing UISpriteAnimationPlus is reused, or one is added; every call overwrites
			// all four settings.
			if(goSprite.GetComponent<UISpriteAnimationPlus>())
			{
				sfa = goSprite.GetComponent<UISpriteAnimationPlus>();
			}
			else
			{
				sfa = goSprite.AddComponent<UISpriteAnimationPlus>();
			}
			sfa.loop = isLoop;
			sfa.framesPerSecond = framesPerSecond;
			sfa.namePrefix = AnimName;
			sfa.loopTime = looptime;
		}
		
		/// <summary>
		/// Clears the fram anim.
		/// </summary>
		public virtual void ClearFramAnim()
		{
			if(goSprite.GetComponent<UISpriteAnimationPlus>())
			{
				UISpriteAnimationPlus sfa = goSprite.GetComponent<UISpriteAnimationPlus>();
				sfa.destory();
			}
		}
		
		/// <summary>
		/// Plaies the idle.
		/// </summary>
		public virtual void PlayIdle()
		{
		}

		private IEnumerator playStrike(float delay, DirectionType direction)
		{
			// A direction outside the four cases leaves the animator enabled with no attack state
			// played.
			yield return new WaitForSeconds(delay);
	
			anim.enabled = true;
			if(direction == DirectionType.Left)
			{
				anim.Play("AtkLeft");
			}
			else if(direction == DirectionType.Right)
			{
				anim.Play("AtkRight");
			}
			else if(direction == DirectionType.Up)
			{
				anim.Play("AtkUp");
			}
			else if(direction == DirectionType.Down)
			{
				anim.Play("AtkDown");
			}
		}

        public virtual string GetSortingLayer()
        {
            // Without an armature these getters return null and 0.
            if (_armature != null)
            {
                return _armature.sortingLayerName;
            }

            return null;
        }

        public virtual int GetSortingOrder()
        {
            if (_armature != null)
            {
                return _armature.sortingOrder;
            }

            return 0;
        }

        public virtual void SetSortLayer(string layer, int order = 0)
        {
            // Does nothing when there is no armature.
            if (_armature != null)
            {
                _armature.sortingLayerName = layer;
                _armature.sortingOrder = order;
            }
        }

		public void setPath(bool flag)
		{
			UISprite sp = goSprite.GetComponent<UISprite>();
			// The alpha is captured first and put back after the color is swapped, so a tile that
			// is fading keeps its transparency when marked or unmarked as path.
			float alpha = sp.color.a;
			sp.color = flag ? Color.gray : Color.white;
			sp.color = new Color(sp.color.r,sp.color.g,sp.color.b,alpha);
		}

		/// <summary>
		/// Plaies the fade sound.
		/// </summary>
		public virtual void PlayFadeSound()
		{

		}

        public void ClearBones()
        {
            if (_armature != null)
            {
                // Same disposal as in Init; clearing the field makes a second call do nothing.
                _armature.Dispose(true);
                _armature = null;
            }
        }
	}
}
