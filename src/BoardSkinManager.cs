/*
 * Loads board skin rows from a CSV resource into a list, keeps a current skin index, and answers
 * lookups about atlases, tile sprites, avatars and unlock items. Init must run before the other
 * methods: it fills the list and then sets the index from the saved skin in WZLZDataManager. The
 * index is used two ways: GetCurrentSkinCfg matches it against each config's ID, while
 * GetBoardAtals and GetBoardTileSpriteName use it as a position in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSkinManager
{
	public static BoardSkinManager mInst = null;

	private int _crtIdx = 0;
	private List<BoardSkinConfig> _lstConfig;
	public BoardSkinManager()
	{
	}

	public static BoardSkinManager Instance()
	{
		if(mInst==null)
		{
			mInst = new BoardSkinManager();
		}
		return mInst;
	}

	public void Init()
	{
		int lineIdx = 0;
		int columnIdx = 0;

		try{

			// load static data
			_lstConfig = new List<BoardSkinConfig>();
			// Resources.Load returns null for a missing asset; the exception from reading its text
			// lands in the catch below and leaves the list empty.
			TextAsset ta =  Resources.Load("WZLZConfig/BoardSkinConfig") as TextAsset;
			TTPLogger.Log(ta.text);
			// The grid is indexed [column, row]; row 0 is skipped and each later row below
			// GetUpperBound(1) becomes one config.
			string[,] strGrid = CSVReader.SplitCsvGrid(ta.text);
			
			// create static data
			lineIdx = 1;
			for(; lineIdx<strGrid.GetUpperBound(1); lineIdx++)
			{
				BoardSkinConfig td = new BoardSkinConfig();			
				
				columnIdx = 0;
				// set
				{
					// Columns are read left to right in field order, so the CSV column order must
					// match; int.Parse throws on a blank or non-numeric cell.
					td.ID = int.Parse(strGrid[columnIdx++,lineIdx]);
					td.Name = strGrid[columnIdx++,lineIdx];
					td.IconSpriteName = strGrid[columnIdx++,lineIdx];
					td.AtlasName = strGrid[columnIdx++,lineIdx];
					td.ConduitName = strGrid[columnIdx++,lineIdx];
					td.BoardType = int.Parse(strGrid[columnIdx++,lineIdx]);
					td.BoardData = strGrid[columnIdx++,lineIdx];
					td.AvatarAtlasName = strGrid[columnIdx++,lineIdx];
					td.AvatarSpriteName = strGrid[columnIdx++,lineIdx];
					td.PreviewStageID = int.Parse(strGrid[columnIdx++,lineIdx]);
					td.ItemID = int.Parse(strGrid[columnIdx++,lineIdx]);
					td.ArrowColor = strGrid[columnIdx++,lineIdx];
					td.UnlockStage = int.Parse(strGrid[columnIdx++,lineIdx]);

					_lstConfig.Add(td);
				}
			}



		}
		catch(System.Exception ex)
		{
			// On a parse error, rows read before it stay in the list, and the log shows the
			// row-column pair where reading stopped.
			Debug.LogException(ex);
			Debug.Log(lineIdx + "-" + columnIdx);
		}


		// Runs even when loading failed, so the index is always restored from saved data.
		int crtSkin = WZLZDataManager.Instance().GetCrtSkin();
		SetCurrentIndex(crtSkin);
	}

	public BoardSkinConfig GetCurrentSkinCfg()
	{

		if(_lstConfig == null)
		{
			return null;
		}
		foreach (var cfg in _lstConfig) 
		{
			if(cfg.ID == _crtIdx)
			{
				return cfg;
			}
		}
		return null;
	}

	public List<BoardSkinConfig> GetAllSkinCfg()
	{
		return _lstConfig;
	}


	public void SetCurrentIndex(int idx)
	{
		_crtIdx = idx;
	}

	public int SetCurrentIndexByName(string name)
	{
		// Names are compared with string.CompareTo, which is culture-sensitive. On a match the
		// index becomes the list position i, not the config's ID. Returns -1 and leaves the index
		// unchanged when nothing matches; throws if Init has not run.
		for(int i=0; i< _lstConfig.Count; i++)
		{
			BoardSkinConfig cfg = _lstConfig[i];
			if(cfg.Name.CompareTo(name) == 0)
			{
				SetCurrentIndex(i);
				return i;
			}
		}
		return -1;
	}

	public int GetSkinIdByItemId(int itemId)
	{
		foreach (var cfg in _lstConfig) 
		{
			if(cfg.ItemID == itemId)
			{
				return cfg.ID;
			}

		}

		// 0 doubles as the not-found result.
		return 0;
	}

	public int GetCurrentSkinIndex()
	{
		return _crtIdx;
	}

	public UIAtlas GetBoardAtals()
	{
		// Indexes the list by position, so _crtIdx must be below the list count.
		BoardSkinConfig cfg = _lstConfig[_crtIdx];

		GameObject go = null;
		// Each known AtlasName maps to a prefab held by WZLZSpriteFactory; any other name falls
		// back to GoBoardSkinDefault.
		if(cfg.AtlasName == "BoardSkinDefault")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinDefault;
		}
		else if(cfg.AtlasName == "BoardSkinPink")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinPink;
		}
		else if(cfg.AtlasName == "BoardSkinGreen")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinGreen;
		}
		else if(cfg.AtlasName == "BoardSkinDark")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinDark;
		}
		else if(cfg.AtlasName == "BoardSkinBlack")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinBlack;
		}
		else if(cfg.AtlasName == "BoardSkinGray")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkinGray;
		}
		else if(cfg.AtlasName == "BoardSkin5")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin5;
		}
		else if(cfg.AtlasName == "BoardSkin6")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin6;
		}
		else if(cfg.AtlasName == "BoardSkin7")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin7;
		}
		else if(cfg.AtlasName == "BoardSkin8")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin8;
		}
		else if(cfg.AtlasName == "BoardSkin9")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin9;
		}
		else if(cfg.AtlasName == "BoardSkin10")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin10;
		}
		else if(cfg.AtlasName == "BoardSkin11")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin11;
		}
		else if(cfg.AtlasName == "BoardSkin12")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin12;
		}
		else if(cfg.AtlasName == "BoardSkin13")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin13;
		}
		else if(cfg.AtlasName == "BoardSkin14")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin14;
		}
		else if(cfg.AtlasName == "BoardSkin15")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin15;
		}
		else if(cfg.AtlasName == "BoardSkin16")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin16;
		}
		else if(cfg.AtlasName == "BoardSkin17")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin17;
		}
		else if(cfg.AtlasName == "BoardSkin18")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin18;
		}
		else if(cfg.AtlasName == "BoardSkin19")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin19;
		}
		else if(cfg.AtlasName == "BoardSkin20")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin20;
		}
		else if(cfg.AtlasName == "BoardSkin21")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin21;
		}
		else if(cfg.AtlasName == "BoardSkin22")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin22;
		}
		else if(cfg.AtlasName == "BoardSkin23")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin23;
		}
		else if(cfg.AtlasName == "BoardSkin24")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin24;
		}
		else if(cfg.AtlasName == "BoardSkin25")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin25;
		}
		else if(cfg.AtlasName == "BoardSkin26")
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoAtlasBoardSkin26;
		}
		else
		{
			go = WZLZSpriteFactory.sharedPrefabManager().GoBoardSkinDefault;
		}



		// Returns the UIAtlas component of the chosen prefab, or null when the prefab is unset or
		// has no such component.
		if(go != null)
		{
			UIAtlas atalBoardSkin = go.GetComponent<UIAtlas>();
			return atalBoardSkin;
		}

		return null;
	}

	public string GetBoardTileSpriteName(int x,int y)
	{
		// Index 0 uses the default tiles regardless of that config's BoardType.
		if(_crtIdx == 0)
		{
			return getDefaultSkinTileSpriteName(x,y);
		}

		BoardSkinConfig cfg = _lstConfig[_crtIdx];
		if(cfg.BoardType == 1)
		{
			// Type 1 alternates two sprites over a 9-wide row-major numbering. For example,
			// x=1,y=0 gives id 1 (odd, BoardTile1); x=0,y=1 gives id 9 (odd, BoardTile1); and
			// x=0,y=0 gives id 0 (BoardTile2).
			int id = y*9 + x;
			if((id)%2==1)
			{
				return "BoardTile1";
			}
			else
			{
				return "BoardTile2";
			}
		}
		else if(cfg.BoardType == 2)
		{
			return getSkinTileSpriteName(cfg.BoardData,x,y);
		}

		return null;
	}

	private string getDefaultSkinTileSpriteName(int x,int y)
	{
		int ix = x + 1;
		// The name depends only on the row: iy = 8 - y, so y=0 gives TileBg_9 and y=8 gives
		// TileBg_1.
		int iy = (9 - (y + 1));
		int id = iy*9 + ix;

		string sname = "TileBg_" + (iy+1);
		return sname;
	}

	private string getSkinTileSpriteName(string boardData,int x,int y)
	{
		int id = y*9 + x;
		// BoardData is a ';'-separated list read row-major with 9 cells per row: x=2,y=1 reads
		// entry 11, and an entry of 3 yields BoardTile3. It needs an entry at index y*9+x for
		// every cell asked for.
		string[] datas = boardData.Split(';');
		string type = datas[id];
		return "BoardTile" + type;
	}

	public UIAtlas GetPipeAtlas()
	{
		return null;
	}

	public string GetPipeSpriteName()
	{
		return GetCurrentSkinCfg().ConduitName;
	}


	public UIAtlas GetAvatarAtals()
	{
		return null;
	}

	public string GetMyAvatarSpriteName()
	{
		return GetCurrentSkinCfg().AvatarSpriteName;
	}

	public string GetAvatarSpriteName(int index)
	{
		
		// Matches index against each config's ID; returns null when the list is unloaded or
		// nothing matches.
		List<BoardSkinConfig> lst = GetAllSkinCfg();
		if(lst == null)
		{
			return null;
		}
		foreach (var cfg in lst) 
		{
			if(cfg.ID == index)
			{
				return cfg.AvatarSpriteName;
			}
		}
		
		return null;
	}

	public string GetAvatarArrowColor(int index)
	{
		
		List<BoardSkinConfig> lst = GetAllSkinCfg();
		if(lst == null)
		{
			return null;
		}
		foreach (var cfg in lst) 
		{
			if(cfg.ID == index)
			{
				return cfg.ArrowColor;
			}
		}
		
		return null;
	}

	public int GetItemID(int unlockStage)
	{
		List<BoardSkinConfig> lst = GetAllSkinCfg();
		if(lst == null)
		{
			return 0;
		}
		foreach (var cfg in lst) 
		{
			if(cfg.UnlockStage == unlockStage)
			{
				return cfg.ItemID;
			}
		}

		return 0;
	}

}
