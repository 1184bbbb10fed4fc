/*
 * Stores the app ID, secret and last access code in a ScriptableObject that is reached only
 * through static properties. Each property goes through Instance. On first use it loads the asset
 * named TTPWechatSettings from Resources, or, if none is found, creates an in-memory one with the
 * field defaults. Setters write and call DirtyEditor only when the value changes.
 */
using UnityEngine;

public class TTPWechatSettings : ScriptableObject
{
    #region Singleton

    const string AssetName = "TTPWechatSettings";
    const string SettingsPath = "Resources";
    const string AssetExtension = ".asset";

    static TTPWechatSettings instance;
    #endregion

    #region Settings

    [SerializeField]
    string appID = "YOUR_WECHAT_APP_ID";
    public static string AppID
    {
        get
        {
            return Instance.appID;
        }
        set
        {
            if (Instance.appID != value)
            {
                Instance.appID = value;
                DirtyEditor();
            }
        }
    }

    [SerializeField]
    string appSecret = "YOUR_WECHAT_APP_SECRET";
    public static string AppSecret
    {
        get
        {
            return Instance.appSecret;
        }
        set
        {
            if (Instance.appSecret != value)
            {
                Instance.appSecret = value;
                DirtyEditor();
            }
        }
    }

    [SerializeField]
    string accessCode = string.Empty;
    public static string AccessCode
    {
        get
        {
            return Instance.accessCode;
        }
        set
        {
            if (Instance.accessCode != value)
            {
                // The field is set directly; it is non-null here because the Instance read in the
                // condition has just loaded or created it.
                instance.accessCode = value;
                DirtyEditor();
            }
        }
    }
	/// <summary>
	/// Has an empty body, so the setters and SettingsChanged have no further effect.
	/// </summary>
	static void DirtyEditor()
	{
	}

    public static void SettingsChanged()
	{
		DirtyEditor();
	}
    #endregion

    #region Property
    static TTPWechatSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load(AssetName) as TTPWechatSettings;
                if (instance == null)
                {
                    // If not found, autocreate the asset object.
                    instance = CreateInstance<TTPWechatSettings>();
                }
            }
            return instance;
        }
    }
    #endregion
}
