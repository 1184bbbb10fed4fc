/*
 * Base behaviour for a tool button in the item bar. Init wires the click handlers, lets the
 * subclass set its tool type, then refreshes the count, shader and add-tools button from the data
 * manager. Setting itemtype replaces the use info, so subclasses set it in InitItem before
 * anything reads itemUseInfo. Clicks go to the callbacks the owner registers, and the selected
 * state enlarges the button and bobs it with iTween.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WuZiLianZhu{
	public class GameToolBase : MonoBehaviour {
		public enum ToolType
		{
			Hammer,//锤子
			Wand,//魔法棒
			ChainBomb,//连锁炸弹
			Hourglass,//沙漏
			CrossBomb,//十字爆炸
			ChangePlace,//互换位置
			BigBang,//大霹雳
			TimeMachine,//时间机器
			Stopper,//拦截器
			Skill_BigHammer,//技能大锤子

		}
		
		public UITexture gotexture;
		public GameObject goScale;
		public UILabel labelCount;
		/// <summary>
		/// SetActive and SetDisabled put these shaders on gotexture and also switch spBG's sprite,
		/// so both shaders and spBG must be assigned.
		/// </summary>
		public Shader shaderActive;
		public Shader shaderDisabled;
		public GameObject btnAddTools;
		public GameObject goLockIcon;
		public UISprite spBG;

		protected bool _isSelected = false;
		protected Vector3 _originalPos = Vector3.zero;
		
		protected SpriteClickDelegate clickCallback;
		protected AddToolsClickDelegate addclickCallback;

		protected ToolType _itemType;
		/// <summary>
		/// Every assignment creates a fresh ItemUseInfo, and only Hammer turns on IsFreezeNewBall.
		/// </summary>
		public ToolType itemtype{
			get{
				return _itemType;
			}
			set{
				_itemType = value;
				_itemUseInfo = new ItemUseInfo();
				if (_itemType == ToolType.Hammer) {
					_itemUseInfo.IsFreezeNewBall = true;
				}
			}
		}

		protected ItemUseInfo _itemUseInfo;
		public ItemUseInfo itemUseInfo{
			get{
				return _itemUseInfo;
			}
		}

		/// <summary>
		/// Order matters here, because InitItem sets itemtype and UpdateItemView reads the count by
		/// that type.
		/// </summary>
		public void Init(){
			AddEventListener();
			InitItem ();
			UpdateItemView ();
		}

		/// <summary>
		/// btnAddTools must be assigned. SpriteSkillHammer overrides this method to hook only the
		/// main click.
		/// </summary>
		public virtual void AddEventListener(){
			if (gameObject != null) {
				UIEventListener.Get (gameObject).onClick = onItemClick;
				UIEventListener.Get(btnAddTools).onClick = onAddToolsClick;
			}
		}
		public virtual void InitItem(){
		}

		/// <summary>
		/// SetActive is applied first, then kept, or replaced by SetDisabled when the count text is
		/// "0". The add-tools button shows only when the count is zero or below, and the lock icon
		/// is always hidden.
		/// </summary>
		public virtual void UpdateItemView(){
			int count =WZLZDataManager.Instance().GetToolNum(itemtype);
			labelCount.text = string.Empty + count;
			SetActive ();
			if (labelCount.text == "0") {
				SetDisabled ();
			} else {
				SetActive ();
			}

			if (count > 0) {
				btnAddTools.SetActive (false);
			} else {
				btnAddTools.SetActive (true);
			}


			goLockIcon.SetActive (false);
			
		}

		/// <summary>
		/// Research config tool IDs equal the enum index plus 201; for example, ChainBomb at index
		/// 2 matches 203. The method returns the first matching entry's unlock stage, or 999 when
		/// no entry matches.
		/// </summary>
		public int GetUnLockStage()
		{
			int st = 999;
			List<ResearchLabItemConfig> ls = WZLZConfigManager.sharedConfigManager().GetResearchItemList();
			
			foreach(ResearchLabItemConfig config in ls)
			{
				if (config._itemToolsID == (int)itemtype + 201)
					return config._unlockCondition;
			}
			return st;
		}
		public void SetDisabled()
		{
			gotexture.shader = shaderDisabled;
			spBG.spriteName = "ItemBG";
		}
		public void SetActive()
		{
			
			gotexture.shader = shaderActive;
			spBG.spriteName = "ToolsBG";
		}


		public virtual void UseSuccess()
		{
			UpdateItemView();
		}

		//播放道具动画
		public virtual void playItemAnim(GameObject target = null,StepResult newStepResult = null,WZLZGameToolsController gameToolsMgr = null){}
		// Use tools use false
		public virtual void UseFail()
		{
		}

		public void setClickCallback(SpriteClickDelegate cb) {
		
			clickCallback = cb;

		}

		/// <summary>
		/// The clicked object passed in is ignored; the callback always receives this tool's
		/// GameObject.
		/// </summary>
		protected  void onItemClick(GameObject go) {
		

			if(clickCallback != null){
			
				clickCallback(gameObject);

			}
			
		}

		public void setAddToolsClickCallback(AddToolsClickDelegate cb){
			addclickCallback = cb;
		}

		/// <summary>
		/// The callback receives this component rather than the clicked add-tools object.
		/// </summary>
		public void onAddToolsClick(GameObject go){
			if (addclickCallback != null) {
				addclickCallback (this);
			}
		}

		public virtual bool IsSelected()
		{
			return _isSelected;
		}

		/// <summary>
		/// Saves the local position before starting the ping-pong move, so SetUnselectedStat can
		/// restore it. The button bobs 5 units up and back, 0.15 s each way.
		/// </summary>
		public virtual void SetSelectedStat()
		{
			_isSelected = true;
			goScale.transform.localScale = new Vector3(1.25f,1.25f,1.25f);

			_originalPos = transform.localPosition;
			Vector3 targetPos = new Vector3(_originalPos.x,_originalPos.y + 5f,_originalPos.z);
			
			iTween.MoveTo(gameObject,iTween.Hash("position",targetPos,"islocal",true,"looptype",iTween.LoopType.pingPong,"time",0.15f,"easetype",iTween.EaseType.linear));
			
		}

		public virtual void SetUnselectedStat()
		{
			_isSelected = false;
			goScale.transform.localScale = new Vector3(1f,1f,1f);
			
			iTween.Stop(gameObject);
			// Restores the saved x and y but sets z to 0 rather than the saved z.
			transform.localPosition = new Vector3(_originalPos.x,_originalPos.y,0);
		}

	}
}
