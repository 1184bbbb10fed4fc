/*
 * Switches the top-level UI between the login, player-map and game roots through a shared scene
 * stack, pairing most switches with their background music. Start hides all three roots and pushes
 * login first, so later pushes and pops expect login at the bottom of the stack. It also opens
 * network error dialogs, whose default home action unwinds the stack back to login.
 */
using UnityEngine;
using NorvaLin;
/*
 *	场景管理器（分层级）
 */
public class WZLZSceneManager : MonoBehaviour {
	
	public UnityEngine.GameObject goGameScene;				// 游戏场景
	public UnityEngine.GameObject goPlayerMapScene;			// 玩家地图PlayerMapScene
	public UnityEngine.GameObject goLoginScene;				// loginScene
	
	public static WZLZSceneManager mInst;
	public static int PopGameSceneOption = 0;

	public DialogNetworkAlert dialogNetworkAlert;
	
	public static WZLZSceneManager SharedSceneManager()
	{
		return mInst;
	}
	
	void Awake()
	{
		mInst = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		// All roots start inactive, so only what the stack pushes is shown.
		goGameScene.SetActive(false);
		goPlayerMapScene.SetActive(false);
		goLoginScene.SetActive(false);

		// Login is pushed before anything else, which makes it the target PopToLoginScene unwinds
		// to.
		ttpSceneManager.sharedSceneManager().pushScene(goLoginScene,0);

		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("MapBGSong", 0.3f);
	}

	public void PushGameScene(int id = 0)
	{
		ttpSceneManager.sharedSceneManager().pushScene(goGameScene,id);
		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("GameBgSong", 0.3f);

	}

	public void PopGameScene()
	{
		ttpSceneManager.sharedSceneManager().popScene();
		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("MapBGSong", 0.3f);

	}

	public void PopSelectStageScene()
	{
		// Pops without changing the music, unlike PopGameScene.
		ttpSceneManager.sharedSceneManager().popScene();
	}

	public void PushPlayerMapScene()
	{
		ttpSceneManager.sharedSceneManager().pushScene(goPlayerMapScene,0);
		BackGroundMusicManager.sharedMusicManager().PlayBGMusic("MapBGSong", 0.3f);

	}

	public void PopToLoginScene()
	{
		ttpSceneManager sceneMgr= ttpSceneManager.sharedSceneManager();
		
		GameObject goCurrentScene = sceneMgr.GetCurrentScene();
		
		// Pops until login is on top; the null check ends the loop if the stack empties without
		// ever reaching login.
		while(goCurrentScene != goLoginScene)
		{
			sceneMgr.popScene();
			
			goCurrentScene = sceneMgr.GetCurrentScene();
			
			if(goCurrentScene == null)
				break;
		}
		
	}

	public void ShowWaitingMask()
	{
	}

	public void HideWatingMask()
	{
	}

	public void ShowNetworkErrorDialog(WZLZRestfulApiErrorType type, string strBody,TTPTools.commonCallback cbRetry ,TTPTools.commonCallback cbToHomeScene = null)
	{
		// Error types other than the three listed leave the title empty.
		string strTitle = string.Empty;
		if(type == WZLZRestfulApiErrorType.HTTPError)
		{
			strTitle = "Http Error";
		}
		else if(type == WZLZRestfulApiErrorType.InternalError)
		{
			strTitle = "Internal Error";
		}
		else if(type == WZLZRestfulApiErrorType.NetworkError)
		{
			strTitle = "Net Work Error";
		}

		// Without a home action from the caller, the dialog's home choice unwinds to login.
		if(cbToHomeScene == null)
		{
			cbToHomeScene = PopToLoginScene;
		}

		dialogNetworkAlert.Show(strTitle,strBody,cbRetry,cbToHomeScene,false);
	}

	public void HideNetworkErrorDialog()
	{
		dialogNetworkAlert.Hide();
	}
}
