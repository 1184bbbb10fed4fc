/*
 * Keeps per-player state for the game: the selected stage and difficulty, a special-energy
 * fraction, and a treasure record of opened item ids and counts held in the bag. Awake publishes
 * the instance as the shared one and loads the energy and treasure record from PlayerPrefs. Every
 * call that changes the energy or the treasures writes that piece straight back, so the in-memory
 * collections and the stored JSON stay in step. It also draws a random treasure id by rarity tier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;

public class WZLZAccountManager : MonoBehaviour 
{
	/// <summary>
	/// Set by Awake; the last instance to wake replaces it, and it is null before any Awake has
	/// run.
	/// </summary>
	public static WZLZAccountManager mInst = null;
	public int SelectedStage = 1;
	public WuZiLianZhu.StageRewardConfig ToGetStageReward;
	public bool FirstComplete = false;
	public WZLZStageDifficulty SelectedStageDifficult = WZLZStageDifficulty.Normal;
	
	/// <summary>
	/// Starts at zero; it is saved on every gain and read back in Awake.
	/// </summary>
	private float specialEnergyPercent = 0.0f;
	/// <summary>
	/// Fallback JSON used when no record has been saved yet, giving an empty bag and an empty
	/// opened list; its keys must match those read in initTreasureRecord and written by
	/// serializeTreasureRecord.
	/// </summary>
	private const string defaultTreasureRecord = "{\"inBag\":[], \"open\":[]}";

	/// <summary>
	/// Ids of every treasure ever added; nothing in this class removes entries, even when the bag
	/// count of an id drops to zero.
	/// </summary>
	List<int> lstOpenedTreasure;
	/// <summary>
	/// Treasure id to count held; add and sell keep an id present only while its count is positive.
	/// </summary>
	Dictionary<int, int> dicTreasureInBag;

	public static WZLZAccountManager SharedAccountManager()
	{
		return mInst;
	}

	void Awake()
	{
		mInst = this;
		specialEnergyPercent = PlayerPrefs.GetFloat("SpecialEnergyPercent", 0.0f);
		initTreasureRecord();
	}

	public bool addOneSpcialEnergy()
	{
		bool bAddOne = false;
		// Each gain adds between 0.005 and 0.03, so filling one whole unit takes from about 34 to
		// 200 calls.
		float addNum = UnityEngine.Random.Range (0.005f,0.03f);
		specialEnergyPercent += addNum;
		// The remainder is carried over rather than reset: at 0.99 a gain of 0.02 gives 1.01,
		// which becomes 0.01 and returns true. One gain is always below 1, so a call yields at
		// most one unit.
		if(specialEnergyPercent >= 1.0f)
		{
			specialEnergyPercent -= 1.0f;
			bAddOne = true;
		}
		PlayerPrefs.SetFloat("SpecialEnergyPercent", this.specialEnergyPercent);
		return bAddOne;
	}

	public float getCurrentSpecialEnergyPercent()
	{
		return this.specialEnergyPercent;
	}

	public List<int> getOpenedTreasureList()
	{
		// Returns the live list rather than a copy; changes made through it are saved only when a
		// later add or sell rewrites the record.
		return lstOpenedTreasure;
	}

	public Dictionary<int, int> getTreasureItemInBag()
	{
		return dicTreasureInBag;
	}

	void initTreasureRecord()
	{
		string record = PlayerPrefs.GetString("TreasureRecord", defaultTreasureRecord);

		// The parsed values are cast directly, so the stored record needs both the inBag and open
		// keys.
		Hashtable treasureItems = MiniJsonExtensions.hashtableFromJson(record);
		
		ArrayList itemsInBag = (ArrayList)treasureItems["inBag"];
		
		dicTreasureInBag = new Dictionary<int,int>();
		
		
		foreach(object item in itemsInBag)
		{
			Hashtable current = (Hashtable)item;
			// Convert.ToInt32 accepts whichever boxed numeric type the JSON parser produced; if an
			// id appears twice in inBag, the later count wins.
			int id = System.Convert.ToInt32(current["id"]);
			int number = System.Convert.ToInt32(current["num"]);
			dicTreasureInBag[id] = number;
		}
		
		lstOpenedTreasure = new List<int>();

		ArrayList itemsOpend = (ArrayList)treasureItems["open"];

		foreach(object item in itemsOpend)
		{
			int current = System.Convert.ToInt32(item);
			lstOpenedTreasure.Add(current);
		}
	}

	public bool isTreasureItemNew(int id)
	{
		// Answers from the opened list, not the bag, so an item sold down to zero still counts as
		// seen.
		if(lstOpenedTreasure.Contains(id))
		{
			return false;
		}
		return true;
	}

	public void addTreasureItem(int id)
	{
		// Marks the id as opened once, then adds one to its bag count and saves; a first add gives
		// a count of 1 and makes isTreasureItemNew return false.
		if(!lstOpenedTreasure.Contains(id))
		{
			lstOpenedTreasure.Add(id);
		}

		if(dicTreasureInBag.ContainsKey(id))
		{
			dicTreasureInBag[id] ++;
		}
		else
		{
			dicTreasureInBag[id] = 1;
		}
		
		serializeTreasureRecord();
	}

	public void sellTreasureItem(int id)
	{
		if(dicTreasureInBag.ContainsKey(id))
		{
			dicTreasureInBag[id] --;
			// Removing the key at zero keeps getTreasureItemNum at 0 and drops the id from the
			// saved inBag array.
			if(dicTreasureInBag[id] == 0)
			{
				dicTreasureInBag.Remove(id);
			}
		}
		else
		{
			Debug.LogWarning("Error to sell Treasure Item, does not cantain Item: " + id);
		}

		// The record is rewritten even when the id was missing and nothing changed.
		serializeTreasureRecord();
	}

	public int getTreasureItemNum(int id)
	{
		if(dicTreasureInBag.ContainsKey(id))
		{
			return dicTreasureInBag[id];
		}
		return 0;
	}
	
	/// <summary>
	/// Rebuilds the JSON in the same shape as the default record, so initTreasureRecord can read it
	/// back under the same PlayerPrefs key.
	/// </summary>
	void serializeTreasureRecord()
	{
		Hashtable record = new Hashtable();
		
		ArrayList lstopen = new ArrayList();
		
		foreach (int id in lstOpenedTreasure)
		{
			lstopen.Add(id);
		}

		record["open"] = lstopen;
		
		ArrayList lstitems = new ArrayList();
		
		foreach (int id in dicTreasureInBag.Keys)
		{
			Hashtable  current = new Hashtable();
			
			current["id"] = id;
			current["num"] = dicTreasureInBag[id];
			
			lstitems.Add (current);
		}
		
		record["inBag"] = lstitems;
		
		string newRecord = MiniJsonExtensions.toJson(record);

		PlayerPrefs.SetString("TreasureRecord",newRecord);
	}

	public int getRandomTreasureItemId()
	{
		// Random.value falls in [0,1], so the tiers get D 50%, C 30%, B 14%, A 5% and S 1% of
		// draws.
		float rnd = Random.value;

		List<WZLZTreasureItem> lstItems = null;
		if(rnd < 0.5f)
		{
			lstItems = WZLZConfigManager.sharedConfigManager().getTreasureItemByRarity("D");
		}
		else if(rnd < 0.8f)
		{
			lstItems = WZLZConfigManager.sharedConfigManager().getTreasureItemByRarity("C");
		}
		else if(rnd < 0.94f)
		{
			lstItems = WZLZConfigManager.sharedConfigManager().getTreasureItemByRarity("B");
		}
		else if(rnd < 0.99f)
		{
			lstItems = WZLZConfigManager.sharedConfigManager().getTreasureItemByRarity("A");
		}
		else
		{
			lstItems = WZLZConfigManager.sharedConfigManager().getTreasureItemByRarity("S");
		}

		// An empty tier logs a warning and returns 0 rather than falling back to another tier;
		// within a tier each item is equally likely, because the integer Random.Range excludes its
		// upper bound.
		if(lstItems.Count > 0)
		{
			int pos = Random.Range(0,lstItems.Count);
			
			WZLZTreasureItem item = lstItems[pos];
			return item.id;
		}
		else
		{
			Debug.LogWarning ("lstItems.Count == 0");
			return 0;
		}
	}
}
