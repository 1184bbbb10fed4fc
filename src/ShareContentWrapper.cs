// The share service is not rebuilt: this wrapper answers through its editor path alone, which logs what
// it shares and reports success, as the Weibo and WeChat wrappers answer for their sign-in.
using UnityEngine;
using System.Collections;
using System.IO;
using NorvaLin;

/// <summary>
/// Copies bundled textures to a writable path so they can be shared as images.
/// </summary>
public class ShareContentWrapper : MonoBehaviour
{
    public static ShareContentWrapper mInst = null;

    private string _sharePath;
    private string _shareExceedFriendPath;

    private NorvaLin.TTPTools.commonCallback _cbShareSuccess;

    public static ShareContentWrapper Instance()
    {
        return mInst;
    }

    void Awake()
    {
        mInst = this;
    }

    public void Init()
    {
    }

    /// <summary>
    /// 通关后分享
    /// </summary>
    public void ShareExceedFriend(int stageId, NorvaLin.TTPTools.commonCallback cbShareSuccess = null)
    {
        _cbShareSuccess = cbShareSuccess;
        shareInEditor("stage " + stageId);
    }

    /// <summary>
    /// 分享界面分享
    /// </summary>
    public void ShowShareView(string shareText, NorvaLin.TTPTools.commonCallback cbShareSuccess = null)
    {
        _cbShareSuccess = cbShareSuccess;
        shareInEditor(shareText);
    }

    // The editor has no share service: what would be shared is logged and the share succeeds.
    void shareInEditor(string content)
    {
        Debug.Log("share: " + content);
        if (_cbShareSuccess != null)
        {
            _cbShareSuccess();
        }
    }

	public void SaveShareImage(string originalName,string savePath)
	{
		// The file is written once; a file already at savePath is never replaced, even if the
		// bundled texture changes.
		if(!File.Exists(savePath))
		{
            string imagePath = getTexturePath(originalName);
            StartCoroutine(LoadAndSaveTexture(imagePath, savePath));
		}
	}

    /// <summary>
    /// WWW is used because Android streaming assets are inside the APK and File cannot read them.
    /// </summary>
    private IEnumerator LoadAndSaveTexture(string path, string savePath)
    {
        WWW www = new WWW(path);
        yield return www;

        // The texture is read before Dispose, and a failed load is not checked before it is
        // encoded.
        Texture2D texture = www.texture;
        www.Dispose();

        byte[] byt = texture.EncodeToPNG();
        File.WriteAllBytes(savePath, byt);
    }

	private string getTexturePath(string name)
	{
		string path = string.Empty;
		
		// The editor platforms read from Assets/StreamingAssets, and iOS reads from the Raw folder
		// inside the app data.
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			path = "file://" + Application.dataPath;
			path += "/StreamingAssets/Texture/";
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			path = "file://" + Application.dataPath;
			path += "/StreamingAssets/Texture/";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			path = "file://" + Application.dataPath;
			path += "/Raw/Texture/";
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			path = Application.streamingAssetsPath + "/Texture/";
		}

        // On any other platform the path stays empty, and the result is only the name followed by
        // .png.
        path = path + name + ".png";
		return path;
	}
}
