/*
 * Lays out up to four rewards from a StageRewardConfig as children spawned from prefabRewardItem,
 * using the inspector positions and the shared scale picked by how many rewards there are. Init
 * clears the node, stores the config and, unless stamina is shown, packs out Stamina entries. It
 * then counts the filled slots with GetRewardCount and spawns that many RewardItems. For the
 * pop-in effect, call HideRewardItem to shrink the children to zero, then PlayRewardAnim or
 * DelayRewardAnim to grow them back one after another.
 */
using UnityEngine;
using NorvaLin;
using WuZiLianZhu;

public class RewardItemDisplay : MonoBehaviour {

    public GameObject prefabRewardItem;

    /// <summary>
    /// Layout slots per reward count. Each group has its own positions and one scale, shared by its
    /// items and reused by PlayRewardAnim as the grow-to size.
    /// </summary>
    public Vector3 PosOneReward = new Vector3(0f, 0f, 0f);
    public float ScaleOneReward = 1.0f;

    public Vector3 PosTwoReward1 = new Vector3(0f, 0f, 0f);
    public Vector3 PosTwoReward2 = new Vector3(0f, 0f, 0f);
    public float ScaleTwoReward = 1.0f;

    public Vector3 PosThreeReward1 = new Vector3(0f, 0f, 0f);
    public Vector3 PosThreeReward2 = new Vector3(0f, 0f, 0f);
    public Vector3 PosThreeReward3 = new Vector3(0f, 0f, 0f);
    public float ScaleThreeReward = 1.0f;

    public Vector3 PosFourReward1 = new Vector3(0f, 0f, 0f);
    public Vector3 PosFourReward2 = new Vector3(0f, 0f, 0f);
    public Vector3 PosFourReward3 = new Vector3(0f, 0f, 0f);
    public Vector3 PosFourReward4 = new Vector3(0f, 0f, 0f);
    public float ScaleFourReward = 1.0f;

    /// <summary>
    /// Config passed to the last Init, as given before any stamina filtering.
    /// </summary>
    private StageRewardConfig _cfg = null;

    public void Init(StageRewardConfig cfg, bool hideReward=false, bool isShowStamina = false)
    {
        // Runs before any spawning, so whatever Clear does to this node affects the previous set
        // and never the new items.
        Clear();

        // _cfg keeps the caller's config, because hideStamina below only swaps the local parameter
        // for a new object.
        _cfg = cfg;

        if (!isShowStamina)
        {
            hideStamina(ref cfg);
        }

        // Slots 1 to num are read below, so the filled slots are expected to come first; with
        // stamina hidden, hideStamina has already packed them. A count of 0 matches no branch and
        // leaves the node empty.
        int num = GetRewardCount(cfg);
        if (1 == num)
        {
            if (cfg.rewardType1 != (int)WZLZGameItemType.Stamina || isShowStamina)
            {
                GameObject rewardObj1 = NGUITools.AddChild(gameObject, prefabRewardItem);
                RewardItem ri1 = rewardObj1.GetComponent<RewardItem>();
                ri1.SetRewardItem(cfg.rewardType1, cfg.rewardNum1);
                ri1.SetPosAndScale(PosOneReward, ScaleOneReward);
            }
        }
        else if (2 == num)
        {
            if (cfg.rewardType1 != (int)WZLZGameItemType.Stamina || isShowStamina)
            {
                GameObject rewardObj1 = NGUITools.AddChild(gameObject, prefabRewardItem);
                RewardItem ri1 = rewardObj1.GetComponent<RewardItem>();
                ri1.SetRewardItem(cfg.rewardType1, cfg.rewardNum1);
                ri1.SetPosAndScale(PosTwoReward1, ScaleTwoReward);
            }


            if (cfg.rewardType2 != (int)WZLZGameItemType.Stamina || isShowStamina)
            {
                GameObject rewardObj2 = NGUITools.AddChild(gameObject, prefabRewardItem);
                RewardItem ri2 = rewardObj2.GetComponent<RewardItem>();
                ri2.SetRewardItem(cfg.rewardType2, cfg.rewardNum2);
                ri2.SetPosAndScale(PosTwoReward2, ScaleTwoReward);
            }
		}
		else if (3 == num) {
			if(cfg.rewardType1 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj1 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri1 = rewardObj1.GetComponent<RewardItem>();
				ri1.SetRewardItem(cfg.rewardType1, cfg.rewardNum1);
				ri1.SetPosAndScale(PosThreeReward1, ScaleThreeReward);
			}

			if(cfg.rewardType2 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj2 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri2 = rewardObj2.GetComponent<RewardItem>();
				ri2.SetRewardItem(cfg.rewardType2, cfg.rewardNum2);
				ri2.SetPosAndScale(PosThreeReward2, ScaleThreeReward);
			}

			if(cfg.rewardType3 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj3 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri3 = rewardObj3.GetComponent<RewardItem>();
				ri3.SetRewardItem(cfg.rewardType3, cfg.rewardNum3);
				ri3.SetPosAndScale(PosThreeReward3, ScaleThreeReward);
			}
		}
		else if (4 == num) {
			if(cfg.rewardType1 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj1 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri1 = rewardObj1.GetComponent<RewardItem>();
				ri1.SetRewardItem(cfg.rewardType1, cfg.rewardNum1);
				ri1.SetPosAndScale(PosFourReward1, ScaleFourReward);
			}

			if(cfg.rewardType2 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj2 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri2 = rewardObj2.GetComponent<RewardItem>();
				ri2.SetRewardItem(cfg.rewardType2, cfg.rewardNum2);
				ri2.SetPosAndScale(PosFourReward2, ScaleFourReward);
			}

			if(cfg.rewardType3 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj3 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri3 = rewardObj3.GetComponent<RewardItem>();
				ri3.SetRewardItem(cfg.rewardType3, cfg.rewardNum3);
				ri3.SetPosAndScale(PosFourReward3, ScaleFourReward);
			}

			if(cfg.rewardType4 != (int)WZLZGameItemType.Stamina || isShowStamina) {
				GameObject rewardObj4 = NGUITools.AddChild(gameObject, prefabRewardItem);
				RewardItem ri4 = rewardObj4.GetComponent<RewardItem>();
				ri4.SetRewardItem(cfg.rewardType4, cfg.rewardNum4);
				ri4.SetPosAndScale(PosFourReward4, ScaleFourReward);
			}
		}
    }

    /// <summary>
    /// Builds a new config holding only the entries that are neither Stamina nor None, moved
    /// forward in their original order, and assigns it to the ref parameter. For example, types A,
    /// Stamina, B, None give A in slot 1 and B in slot 2, while the later slots keep the new
    /// object's default values. Each kept entry passes through a temporary config's first slot only
    /// to carry a type and count pair.
    /// </summary>
    private void hideStamina(ref StageRewardConfig cfg)
    {
        StageRewardConfig ret = new StageRewardConfig();
        System.Collections.Generic.List<StageRewardConfig> ll = new System.Collections.Generic.List<StageRewardConfig>();
        if (cfg.rewardType1 != (int)WZLZGameItemType.Stamina && cfg.rewardType1 != (int)WZLZGameItemType.None)
        {
            StageRewardConfig temp1 = new StageRewardConfig();
            temp1.rewardType1 = cfg.rewardType1;
            temp1.rewardNum1 = cfg.rewardNum1;
            ll.Add(temp1);
        }
        if (cfg.rewardType2 != (int)WZLZGameItemType.Stamina && cfg.rewardType2 != (int)WZLZGameItemType.None)
        {
            StageRewardConfig temp2 = new StageRewardConfig();
            temp2.rewardType1 = cfg.rewardType2;
            temp2.rewardNum1 = cfg.rewardNum2;
            ll.Add(temp2);
        }
        if (cfg.rewardType3 != (int)WZLZGameItemType.Stamina && cfg.rewardType3 != (int)WZLZGameItemType.None)
        {
            StageRewardConfig temp3 = new StageRewardConfig();
            temp3.rewardType1 = cfg.rewardType3;
            temp3.rewardNum1 = cfg.rewardNum3;
            ll.Add(temp3);
        }
        if (cfg.rewardType4 != (int)WZLZGameItemType.Stamina && cfg.rewardType4 != (int)WZLZGameItemType.None)
        {
            StageRewardConfig temp4 = new StageRewardConfig();
            temp4.rewardType1 = cfg.rewardType4;
            temp4.rewardNum1 = cfg.rewardNum4;
            ll.Add(temp4);
        }

        // List index i fills slot i+1; the list never holds more than four entries, one per source
        // slot.
        for (int i = 0; i < ll.Count; i++)
        {
            if (0 == i)
            {
                ret.rewardType1 = ll[i].rewardType1;
                ret.rewardNum1 = ll[i].rewardNum1;
            }
            if (1 == i)
            {
                ret.rewardType2 = ll[i].rewardType1;
                ret.rewardNum2 = ll[i].rewardNum1;
            }
            if (2 == i)
            {
                ret.rewardType3 = ll[i].rewardType1;
                ret.rewardNum3 = ll[i].rewardNum1;
            }
            if (3 == i)
            {
                ret.rewardType4 = ll[i].rewardType1;
                ret.rewardNum4 = ll[i].rewardNum1;
            }
        }

        cfg = ret;
    }

    public void Clear()
    {
        TTPTools.clearNode(this.gameObject);
    }

    /// <summary>
    /// Returns 0 for a null config. Otherwise it counts every slot whose type is not None, wherever
    /// that slot sits, so A, None, B gives 2.
    /// </summary>
    public int GetRewardCount(StageRewardConfig cfg)
    {
        if(null == cfg)
        {
            return 0;
        }

        int num = 0;
        if (cfg.rewardType1 != (int)WZLZGameItemType.None)
        {
            num += 1;
        }
        if (cfg.rewardType2 != (int)WZLZGameItemType.None)
        {
            num += 1;
        }
        if (cfg.rewardType3 != (int)WZLZGameItemType.None)
        {
            num += 1;
        }
        if (cfg.rewardType4 != (int)WZLZGameItemType.None)
        {
            num += 1;
        }

        return num;
    }

    /// <summary>
    /// Zero scale hides the items without deactivating them, leaving them ready for PlayRewardAnim
    /// to grow back.
    /// </summary>
    public void HideRewardItem()
    {
        foreach (Transform trans in this.gameObject.transform)
        {
            trans.localScale = Vector3.zero;
        }
    }

    public void DelayRewardAnim(float delay)
    {
        // Invoke finds PlayRewardAnim by its name string, so renaming that method silently stops
        // the delayed animation.
        Invoke("PlayRewardAnim", delay);
    }

    public void PlayRewardAnim()
    {
        float delay = 0;
        // The target scale follows the current child count, not the config; zero children or more
        // than four keep Vector3.one.
        Vector3 toScale = Vector3.one;

        if (this.transform.childCount == 1)
        {
            toScale = new Vector3(ScaleOneReward, ScaleOneReward, ScaleOneReward);
        }
        else if (this.transform.childCount == 2)
        {
            toScale = new Vector3(ScaleTwoReward, ScaleTwoReward, ScaleTwoReward);
        }
        else if (this.transform.childCount == 3)
        {
            toScale = new Vector3(ScaleThreeReward, ScaleThreeReward, ScaleThreeReward);
        }
        else if (this.transform.childCount == 4)
        {
            toScale = new Vector3(ScaleFourReward, ScaleFourReward, ScaleFourReward);
        }

        // Each child tweens for 0.38 s with easeOutBack, starting 0.1 s after the one before. With
        // three items they start at 0, 0.1 and 0.2 s and finish at 0.38, 0.48 and 0.58 s.
        foreach (Transform trans in this.gameObject.transform)
        {
            iTween.ScaleTo(trans.gameObject, iTween.Hash("scale", toScale, "islocal", true, "delay", delay,
            "time", 0.38f, "easetype", iTween.EaseType.easeOutBack));
            delay += 0.1f;
        }
    }
}
