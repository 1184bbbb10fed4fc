/*
 * Loads PNG images from the Texture folder under streaming assets into UITextures asynchronously.
 * A static instance is set in Awake for other code to reach.
 */
using UnityEngine;
using System.Collections;


public class StreamingAssetsHelper : MonoBehaviour {
	public static StreamingAssetsHelper streamingAssetsHelper;

	/// <summary>
	/// 放置在后台的图片资源缓存
	/// 如果缓存列表为NULL说明缓存还未经过成功加载
	/// 后台调用可根据action判断加载成功还是加载失败
	/// 如果不为NULL则使用当前缓存即可
	/// </summary>
	private System.Collections.Generic.List<Texture> _lstTextureCache;

	public static StreamingAssetsHelper sharedHelperr()
	{
		return streamingAssetsHelper;
	}

	void Awake()
	{
		streamingAssetsHelper = this;
		init();
	}

	private void init()
	{
		this._lstTextureCache = new System.Collections.Generic.List<Texture>();
	}
	

	/// <summary>
	/// 设置图像
	/// </summary>
	public void SetImage(string name, UITexture texture, bool isPixelPerfect = false)
	{
		// Clearing first keeps the previous image from showing while the new one loads.
		texture.mainTexture = null;
		string path = getTexturePath(name);
		StartCoroutine(LoadTexture(path, texture, isPixelPerfect));
	}

	/// <summary>
	/// 从StreamingAssetsPath中加载图像
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="path">Path.</param>
	private IEnumerator LoadTexture(string path, UITexture texture, bool isPixelPerfect = false)
	{
		WWW www = new WWW(path);
		yield return www;
		texture.mainTexture = www.texture;

		www.Dispose();

		if(isPixelPerfect)
		{
			// Resizes the widget to the loaded texture's native size, so it must come after the
			// assignment.
			texture.MakePixelPerfect();
		}

	}

	/// <summary>
	/// 获取图像路径
	/// </summary>
	/// <param name="name">Name.</param>
	private string getTexturePath(string name)
	{
		string path = string.Empty;

		if(Application.platform ==RuntimePlatform.OSXEditor)
		{
			path = "file://" + Application.dataPath;
			path += "/StreamingAssets/Texture/";
		}
		else if(Application.platform ==RuntimePlatform.WindowsEditor)
		{
			path = "file://" + Application.dataPath;
			path += "/StreamingAssets/Texture/";
		}
		else if(Application.platform ==RuntimePlatform.IPhonePlayer)
		{
			path = "file://" + Application.dataPath;
			path += "/Raw/Texture/";
		}
		else if(Application.platform ==RuntimePlatform.Android)
		{
			path = Application.streamingAssetsPath + "/Texture/";
		}

		path = path + name + ".png";

		return path;
	}
}
