/*
 * Base for tiles that can be selected, dragged and moved. Selection pulses the scale and remembers
 * the position that deselection restores. MoveToEx runs a chain of iTween callbacks:
 * movePathSegment walks one segment's tiles, moveInGateWay shrinks into a portal, and
 * moveOutGateWay jumps to the exit, grows back and hands over to the next segment. moveToDone ends
 * the chain by restoring scale and clickability and firing the stored callback. The chain's state
 * lives in fields set by MoveToEx, so each call overwrites the previous move's path, result and
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
namespace WuZiLianZhu
{
	public class SpriteMovableTile : SpriteTile 
	{
		protected bool _isSelected = false;
		protected Vector3 _originalPos;
		public GameObject effectTrailNode;
		private TTPTools.commonCallback _cbMoveToDone = null;
		private List<PathSegment> _lstMovePath = null;
		private ClearResult _clearResult = null;
		private Vector3 _posDes;
		
		public virtual bool IsSelected()
		{
			return _isSelected;
		}
		public virtual void SetSelectedStat(bool isDrag = false)
		{
			_isSelected = true;
			// Captured here and restored by SetUnselectedStat; the pulse below moves only scale,
			// not position.
			_originalPos = this.transform.localPosition;
			iTween.Stop(gameObject);
			this.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			Vector3 bigScale = new Vector3(1.2f,1.2f,1);
			// Pulses between 1 and 1.2 every 0.3s until another call stops the tween.
			iTween.ScaleTo(gameObject,iTween.Hash("scale",bigScale,"islocal",true,"time",0.3f,"looptype",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeOutQuad));
			
		}

		public void SetAlphaWhenDrag()
		{
			UISprite sp = goSprite.GetComponent<UISprite>();
			Color c;
			c = Color.white;
			c.a = 0.5f;
			sp.color = c;
		}
		
		public virtual void SetUnselectedStat()
		{
			_isSelected = false;
			iTween.Stop(gameObject);
			this.transform.localPosition = _originalPos;
			this.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			UISprite sp = goSprite.GetComponent<UISprite>();
			Color c;
			c = Color.white;
			c.a = 1f;
			sp.color = c;
		}

		public virtual void SetPos(TileBase b)
		{
			_currentTile = b;
		}

		protected override  void onDrag(GameObject go,Vector2 delta)
		{
			// Drags are swallowed while the game guide is running.
			if(GameGuideManager.SharedGameGuideManagerManager().IsRunning())
			{
				return ;
			}
			if(cbOnDrag != null)
			{
				cbOnDrag(gameObject,delta);
			}
		}

		public virtual float MoveTo(Vector3 posDes,List<Vector3> lstPath,ClearResult cr)
		{
			SetIsClickable(false);
			
			iTween.Stop(gameObject);
			this.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			// Appends the destination to the caller's own list, so that list grows by one.
			lstPath.Add(posDes);
			Vector3[] path = lstPath.ToArray();
			
			// Example: two waypoints plus the destination give 3 points, so the move takes 0.27s.
			float duration = lstPath.Count * 0.09f;

			iTween.MoveTo(gameObject,iTween.Hash("path",path,"movetopath",false,"islocal",true,"time",duration,"easetype",iTween.EaseType.linear,"oncomplete","moveToDone","oncompleteparams",cr,"oncompletetarget",gameObject));

			// Starts at 0.8 and ping-pongs toward 1.3 while moving; moveToDone stops this and
			// resets the scale to one.
			this.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.3f),"islocal",true,"time",0.1f,"looptype","pingpong","easetype",iTween.EaseType.linear));
			return duration;
		}

		public virtual float MoveToEx(Vector3 posDes,List<PathSegment> lstPath,ClearResult cr,TTPTools.commonCallback cb = null)
		{
			_lstMovePath = lstPath;
			_clearResult = cr;
			_posDes = posDes;
			_cbMoveToDone = cb;
			// Computed up front. Each tile in each segment adds one tile duration, and each
			// gateway start or end adds one gateway duration, so segments of one tile are counted
			// even though movePathSegment skips their walk.
			float duration = calMoveDuration(lstPath);
			movePathSegment(0);
			return duration;
		}

		private float calMoveDuration(List<PathSegment> lstPath)
		{
			float duration = 0f;
			foreach(PathSegment ps in lstPath)
			{
				foreach(TileBase tb in ps.lstPath)
				{
					duration += WZLZDefine.DURATION_MOVE_ONE_TILE;
				}
				if(ps.GateWayEnd != null)
				{
					duration += WZLZDefine.DURATION_MOVE_ONE_GATEWAY;
				}
				if(ps.GateWayStart != null)
				{
					duration += WZLZDefine.DURATION_MOVE_ONE_GATEWAY;
				}
			}
			return duration;
		}

		//如果从传送门出去的话，index多加1
		//oncomplete:moveInGateWay
		protected virtual void movePathSegment(int index)
		{
			if(index < _lstMovePath.Count)
			{
				List<Vector3> lstPos = new List<Vector3>();
				
				//用于当从传送门出去的一下步，路径为０
				if(_lstMovePath[index].lstPath.Count <= 1)
				{
					moveInGateWay(index);
					return ;
				}
				foreach(TileBase tb in _lstMovePath[index].lstPath)
				{
					Vector3 posDes = WZLZGameSceneController.GetPosByTile(tb);
					lstPos.Add(posDes);
				}
				Vector3[] path = lstPos.ToArray();
				
				float duration = lstPos.Count * WZLZDefine.DURATION_MOVE_ONE_TILE;
				
				// The segment index travels as the tween's complete parameter, so moveInGateWay
				// knows which segment just ended.
				iTween.MoveTo(gameObject,iTween.Hash("path",path,"movetopath",false,"islocal",true,"time",duration,
				                                     "easetype",iTween.EaseType.linear,"oncomplete","moveInGateWay","oncompleteparams",index,"oncompletetarget",gameObject));
			}else{
				moveToDone(_clearResult);
			}
		}

		protected virtual float moveInGateWay(int index)
		{
			TileBase tbStart = _lstMovePath[index].GateWayStart;
			if(tbStart != null)
			{
				// Shrinks to zero, then moveOutGateWay gets index + 1, because a gateway's exit is
				// stored as the next segment's GateWayEnd.
				iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(0f,0f,0f),"islocal",true,"time",WZLZDefine.DURATION_MOVE_ONE_GATEWAY,
				                                      "easetype",iTween.EaseType.linear,"oncomplete","moveOutGateWay","oncompleteparams",index + 1,"oncompletetarget",gameObject));
				SoundEffectManager.sharedSoundManager().PlaySoundEffect("CrossOver",0.6f,0.1f);
			}else{
				moveOutGateWay(index + 1);
			}
			return 0f;
		}

		protected virtual void moveOutGateWay(int index)
		{
			// Past the last segment, the move is complete.
			if(index >= _lstMovePath.Count)
			{
				moveToDone(_clearResult);
				return ;
			}
			TileBase tbEnd = _lstMovePath[index].GateWayEnd;
			if(tbEnd != null)
			{
				Vector3 posDes = WZLZGameSceneController.GetPosByTile(tbEnd);
				// Jumps to the exit tile while at zero scale, so the jump is not seen, then grows
				// back before walking that segment.
				this.transform.localPosition = posDes;
				iTween.ScaleTo(gameObject,iTween.Hash("scale",new Vector3(1f,1f,1f),"islocal",true,"time",WZLZDefine.DURATION_MOVE_ONE_GATEWAY,
				                                      "easetype",iTween.EaseType.linear,"oncomplete","movePathSegment","oncompleteparams",index,"oncompletetarget",gameObject));
			}else{
				movePathSegment(index);
			}
		}

		protected virtual void moveToDone(ClearResult cr)
		{
			// Stops the scale pulse and any running tween, so the tile settles at normal size.
			iTween.Stop(gameObject);
			gameObject.transform.localScale = Vector3.one ;
			
			// Clicks are enabled again here after MoveTo turned them off.
			SetIsClickable(true);
			if(_cbMoveToDone != null)
			{
				_cbMoveToDone();
			}
		}

		public override void FlyToBoxAnim()
		{
			base.FlyToBoxAnim();
			if(GetType() == typeof(SpriteBall))
			{
				SpriteBall sb = (SpriteBall)this;
			}
		}
		
		public virtual void PlayTrail(BallColor color = BallColor.Blue)
		{
		}
		
		public virtual void DelayClearTrail(float delay)
		{
			// Invoked by name, so a subclass override of ClearTrail is what runs.
			Invoke("ClearTrail",delay);
		}

		public virtual void ClearTrail()
		{
			// Returns the trail effects pooled under effectTrailNode.
			ObjectPoolManager.DestroyChildPooled(effectTrailNode);
		}
		
		
	}
}
