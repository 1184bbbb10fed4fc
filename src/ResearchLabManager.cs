/*
 * Holds the shared list of research models, one per configured research item, and acts on them. It
 * starts research after checking and deducting up to four costs, skips for gold, and finishes by
 * granting one unit of the tool. Init must run before any lookup, because the list is built there
 * from the config merged with saved start times. The same cost check drives the build button, the
 * badge test and a sign callback, which UpdateResearchItem fires with true when any entry is done
 * or affordable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WuZiLianZhu;
using NorvaLin;

public class ResearchLabManager{

	/// <summary>
	/// Created lazily by SharedResearchLabItemManager. The model list stays null until Init or
	/// LoadResearchList runs.
	/// </summary>
	static public ResearchLabManager mInst = null;

	public List<ResearchLabItemModel> _lstResearchModels;

	private TTPTools.commonCallbackBool _onSignChange;

	private WZLZDataManager gdMng = WZLZDataManager.Instance();
	private GameItemManager giMng = GameItemManager.SharedGameItemManager();


	public ResearchLabManager()
	{
	}

	public static ResearchLabManager SharedResearchLabItemManager(){
		if(mInst == null)
		{
			mInst = new ResearchLabManager();
		}
		return mInst;
	}

	public void Init()
	{
		LoadResearchList();
	}

	/// <summary>
	/// 加载化学ITEM数据
	/// </summary>
	public void LoadResearchList()
	{
		_lstResearchModels = new List<ResearchLabItemModel>();

		List<ResearchLabItemConfig> lstConfig = WZLZConfigManager.sharedConfigManager().GetResearchItemList();
		List<ResearchLabItemStruct> lstItemInfo = WZLZDataManager.Instance().GetResearchItemList();

		foreach(ResearchLabItemConfig config in lstConfig)
		{
			// Each model starts idle at -1. The first saved record with the same tool ID supplies
			// its start ticks. Saved records for tools missing from the config are ignored.
			ResearchLabItemModel model = new ResearchLabItemModel(-1, config);

			foreach(ResearchLabItemStruct lstItem in lstItemInfo)
			{
				if(lstItem.toolID == config._itemToolsID)
				{
					model.SetStartTime(lstItem.lastBuildTime);
					break;
				}
			}

			_lstResearchModels.Add(model);
		}
	}

	public int GetTotalCapacity()
	{
		// A fixed value, not computed from the models.
		return 99;
	}


	/// <summary>
	/// 尝试开始研究ITEM
	/// </summary>
	public DataLogicResult TryStartResearchItem(int toolsID)
	{
		DataLogicResult result = new DataLogicResult ();

		ResearchLabItemModel model = GetModel(toolsID);

		if(model == null)
		{
			// On this path only the message text is set. The title and isSuccess keep the values
			// DataLogicResult was built with.
			result.messageText = "未找到此ITEM";
			return result;
		}

		int col = 0;
		uint g1 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID1);
		uint g2 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID2);
		uint g3 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID3);
		uint g4 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID4);

		// Slots are checked in order and the first short one is reported; a slot with count 0
		// never blocks. Example: slot 1 needs 5 and the player has 3, so col becomes costID1 and
		// nothing is deducted.
		if(model._itemConfig._costCount1 != 0 && g1 < model._itemConfig._costCount1)
			col = model._itemConfig._costID1;
		else if(model._itemConfig._costCount2 != 0 && g2 < model._itemConfig._costCount2)
			col = model._itemConfig._costID2;
		else if(model._itemConfig._costCount3 != 0 && g3 < model._itemConfig._costCount3)
			col = model._itemConfig._costID3;
		else if(model._itemConfig._costCount4 != 0 && g4 < model._itemConfig._costCount4)
			col = model._itemConfig._costID4;

		if(col != 0)
		{
			result.isSuccess = false;
			result.messageTitle = LocalTextManager.SharedTextManager().GetText(106);
			result.messageText = LocalTextManager.SharedTextManager().GetText(107, LocalTextManager.SharedTextManager().GetItemName((WZLZGameItemType)col));

			return result;
		}


		// Deduction runs only after every slot has passed the check above, so a refused start
		// costs nothing.
		if(g1 != 0)
		{
			gdMng.MinusGameItem((WZLZGameItemType)model._itemConfig._costID1, model._itemConfig._costCount1);
		}

		if(g2 != 0)
		{
			gdMng.MinusGameItem((WZLZGameItemType)model._itemConfig._costID2, model._itemConfig._costCount2);
		}

		if(g3 != 0)
		{
			gdMng.MinusGameItem((WZLZGameItemType)model._itemConfig._costID3, model._itemConfig._costCount3);
		}

		if(g4 != 0)
		{
			gdMng.MinusGameItem((WZLZGameItemType)model._itemConfig._costID4, model._itemConfig._costCount4);
		}

		// startResearchItem saves the record and also marks the model as started.
		result = startResearchItem(model);

		return result;
	}

	/// <summary>
	/// Returns the ID of the first cost item the player lacks. It returns 0 when every cost is met
	/// or no model has this ID, and callers treat 0 as affordable.
	/// </summary>
	public int CheckLackItem(int toolsID)
	{
		int col = 0;
		ResearchLabItemModel model = GetModel(toolsID);
		if(model == null)
		{
			return col;
		}

		uint g1 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID1);
		uint g2 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID2);
		uint g3 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID3);
		uint g4 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID4);

		if(model._itemConfig._costCount1 != 0 && g1 < model._itemConfig._costCount1)
			col = model._itemConfig._costID1;
		else if(model._itemConfig._costCount2 != 0 && g2 < model._itemConfig._costCount2)
			col = model._itemConfig._costID2;
		else if(model._itemConfig._costCount3 != 0 && g3 < model._itemConfig._costCount3)
			col = model._itemConfig._costID3;
		else if(model._itemConfig._costCount4 != 0 && g4 < model._itemConfig._costCount4)
			col = model._itemConfig._costID4;

		return col;
	}

	private DataLogicResult startResearchItem(ResearchLabItemModel model)
	{
		DataLogicResult result = new DataLogicResult ();

		ResearchLabItemStruct itemStruct = new ResearchLabItemStruct ();

		itemStruct.toolID = model._itemConfig._itemToolsID;
		// Both the saved record and the model take their start from DateTime.Now ticks, which
		// GetRemainTime later turns back into a date.
		itemStruct.lastBuildTime = DateTime.Now.Ticks;

		gdMng.AddResearchItem(itemStruct);
		model.SetResearchStart();

		return result;
	}

	/// <summary>
	/// 尝试跳过研究ITEM
	/// </summary>
	public DataLogicResult TrySkipResearchItem(int toolsID)
	{
		DataLogicResult result = new DataLogicResult ();

		ResearchLabItemModel model = GetModel(toolsID);

		if(model == null)
		{
			result.messageText = "未找到此ITEM";
			return result;
		}

		// The price comes from the model's last computed remaining time, which is refreshed by
		// UpdateResearchItem or by reading the state.
		uint gold = GetSkipGold(model._remainTime);
		uint myGold = gdMng.GetGold();

		if(myGold < gold)
		{
			result.isSuccess = false;
			result.messageTitle = LocalTextManager.SharedTextManager().GetText(1);
			result.messageText = LocalTextManager.SharedTextManager().GetText(1);

			return result;
		}

		// Gold is taken before finishing. FinishResearchItem's own result is dropped, so the
		// caller sees this method's result.
		gdMng.ConsumeGold(gold);
		FinishResearchItem(toolsID);

		return result;
	}

	/// <summary>
	/// 完成研究ITEM文件结果
	/// </summary>
	/// <returns>The research item.</returns>
	public DataLogicResult FinishResearchItem(int toolsID)
	{
		DataLogicResult result = new DataLogicResult ();

		// Removes the saved record, then adds one unit of the item type whose value equals the
		// tool ID.
		gdMng.RemoveResearchItem(toolsID);

		gdMng.AddGameItem((WZLZGameItemType)toolsID, 1);

		//2014/8/26 发奖
		if(result.isSuccess == true)
		{
			// The model goes back to the -1 start time only inside this isSuccess branch. The
			// flag's value is whatever DataLogicResult was built with.
			ResearchLabItemModel model = GetModel(toolsID);
			model.SetResearchDone();
		}
		return result;
	}

	public ResearchLabItemModel GetModel(int toolsID)
	{
		ResearchLabItemModel retModel = null;

		// The scan never stops early, so if two models share a tool ID the last one is returned.
		// It returns null when none match.
		foreach(ResearchLabItemModel model in _lstResearchModels)
		{
			if(model._itemConfig._itemToolsID == toolsID)
			{
				retModel = model;
			}
		}

		return retModel;
	}

	/// <summary>
	/// 根绝等待时间 获取秒数价格
	/// </summary>
	/// <returns>The skip gold.</returns>
	/// <param name="time">Time.</param>
	public uint GetSkipGold(float time)
	{
		// The price is the whole minutes left plus one, times LabSpeedUpPrice. So 59 seconds costs
		// one unit and 60 to 119 seconds cost two; an idle time of -1 truncates to 0 minutes and
		// costs one unit.
		int pureMin = (int)(time/60);
		int price = (pureMin+1)*WZLZDefine.LabSpeedUpPrice;

		return (uint)price;
	}

	public void UpdateResearchItem()
	{
		// Returns early if Init has not yet built the list.
		if(_lstResearchModels == null)
			return;

		foreach(ResearchLabItemModel model in _lstResearchModels)
		{
			model.UpdateTime();
		}
		CheckSignChange();
	}

	/// <summary>
	/// True when any unlocked entry is done, or is idle with every nonzero cost covered. Locked and
	/// working entries never count.
	/// </summary>
	public bool CheckBadge()
	{
		foreach(ResearchLabItemModel model in _lstResearchModels)
		{
			if(model.GetResearchItemState() == WZLZResearchLabItemState.Done)
			{
				return true;
			}
			else if(model.GetResearchItemState() == WZLZResearchLabItemState.Idle)
			{
				uint g1 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID1);
				uint g2 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID2);
				uint g3 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID3);
				uint g4 = gdMng.GetItemCount((WZLZGameItemType)model._itemConfig._costID4);

				if(model._itemConfig._costCount1 != 0 && g1 < model._itemConfig._costCount1)
					continue;
				if(model._itemConfig._costCount2 != 0 && g2 < model._itemConfig._costCount2)
					continue;
				if(model._itemConfig._costCount3 != 0 && g3 < model._itemConfig._costCount3)
					continue;
				if(model._itemConfig._costCount4 != 0 && g4 < model._itemConfig._costCount4)
					continue;

				return true;
			}
		}

		return false;
	}

	public void SetSignChangeCb(TTPTools.commonCallbackBool cb)
	{
		_onSignChange = cb;
	}

	/// <summary>
	/// Returns the first configured tool whose unlock value equals stageID, or 0 when none does.
	/// </summary>
	public int GetUnlockToolInStage(int stageID)
	{
		List<ResearchLabItemConfig> lstConfig = WZLZConfigManager.sharedConfigManager().GetResearchItemList();

		foreach(ResearchLabItemConfig config in lstConfig)
		{
			if(config._unlockCondition == stageID)
			{
				return config._itemToolsID;
			}
		}

		return 0;
	}


	public void CheckSignChange()
	{
		if(_lstResearchModels == null)
			return;

		foreach(ResearchLabItemModel model in _lstResearchModels)
		{
			// The callback fires at most once per call: true at the first done or affordable idle
			// entry, otherwise false after the scan. Nothing fires when no callback is set.
			if(model.GetResearchItemState() == WZLZResearchLabItemState.Done)
			{
				if(_onSignChange != null)
					_onSignChange(true);
				return;
			}
			else if(model.GetResearchItemState() == WZLZResearchLabItemState.Idle)
			{
				if(CheckLackItem(model._itemConfig._itemToolsID) == 0)
				{
					if(_onSignChange != null)
						_onSignChange(true);
					return;
				} 
			}
		}

		if(_onSignChange != null)
			_onSignChange(false);
	}
}
