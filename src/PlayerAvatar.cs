/*
 * Shows a user's avatar either as a built-in sprite or as a downloaded texture. SetAvatar picks
 * the source from the user's platform and avatar type and toggles which of the two display objects
 * is active. It then sets depth and size on the one in use. Downloads run as coroutines that write
 * into the UITexture cached in Start, and URLs whose last path segment is 0 are rewritten to ask
 * for a fixed size.
 */
using UnityEngine;
using System.Collections;
using WuZiLianZhu;

public class PlayerAvatar : MonoBehaviour {
    public GameObject goFrame;
    public GameObject goAvatar;
    public UISprite spriteAvatar;

    private UITexture _texture;
    public void Start()
    {
        if(goAvatar != null)
        {
            _texture = goAvatar.GetComponent<UITexture>();
        }
    }

    /// <summary>
    /// 设置用户头像
    /// </summary>
    /// <param name="user">用户信息</param>
    /// <param name="isCircle">是否裁剪为圆形头像</param>
    /// <param name="size">头像尺寸，默认为220像素</param>
    /// <param name="depth">图层，默认为20</param>
    public void SetAvatar(UserInfo user, bool isCircle = false, int size = 220, int depth = 20) {
        // WeChat users always take the sized-URL path, and other HTTP avatars get it only for
        // qlogo addresses. Everything else is a local sprite, so depth and size go to the sprite
        // instead of the texture.
        if(user.Platform == SNSPlatform.Wechat) {
            setWechatWebAvatarEx(user.Id, user.AvatarData, isCircle);
            this.SetAvatarDepth(depth);
            this.SetAvatarSize(size, size);
        } else if(user.AvatarType == AvatarType.HTTP) {
            setWebAvatarEx(user.Id, user.AvatarData, isCircle);
            this.SetAvatarDepth(depth);
            this.SetAvatarSize(size, size);
        } else {
            setLocalAvatar(user.AvatarData);
            this.SetAvatarDepth(depth, false);
            this.SetAvatarSize(size, size, false);
        }
    }

    /// <summary>
    /// 设置本地头像
    /// </summary>
    private void setLocalAvatar(string avatar) {
        this.spriteAvatar.gameObject.SetActive(true);
        UITexture uiTextureAvatar = this.goAvatar.GetComponent<UITexture>();
        // Clears any earlier downloaded image before hiding the texture object.
        uiTextureAvatar.mainTexture = null;
        goAvatar.SetActive(false);
        
        if(avatar == WZLZDefine.LocalAvatarGirl) {
            spriteAvatar.spriteName = "Avatar1";
        } else if(avatar == WZLZDefine.LocalAvatarBoy) {
            spriteAvatar.spriteName = "Avatar2";
        } else if(avatar == WZLZDefine.LocalAvatarDog) {
            spriteAvatar.spriteName = "Avatar3";
        } else {
            spriteAvatar.spriteName = "Avatar1";
        }
    }

    /// <summary>
    /// 设置联网头像【推荐使用】
    /// </summary>
    /// <param name="userId">用户ID</param>
    /// <param name="url">用户URL</param>
    /// <param name="isCircle">是否裁剪为圆形头像</param>
    private void setWebAvatarEx(string userId, string url, bool isCircle) {
        // Takes the first 18 characters, the exact length of the qlogo host prefix, to test the
        // host; shorter URLs are compared whole.
        string str = url.Length >= 18 ? url.Substring(0, 18) : url;
        if(str == "http://wx.qlogo.cn") {
            url = getParseUrl(url, 46);
        } 
        this.spriteAvatar.gameObject.SetActive(false);
        this.goAvatar.SetActive(true);
        StartCoroutine(setUrlTexture(userId, url, isCircle));
    }

    /// <summary>
    /// 设置微信联网头像【推荐使用】
    /// 目前仅支持微信，这是由于微信下载的头像URL为根据46*46解析得到url，地址是固定的
    /// </summary>
    /// <param name="userId">用户ID</param>
    /// <param name="url">用户URL</param>
    /// <param name="isCircle">是否裁剪为圆形头像</param>
    private void setWechatWebAvatarEx(string userId, string url, bool isCircle) {
        this.spriteAvatar.gameObject.SetActive(false);
        this.goAvatar.SetActive(true);
        
        string parseUrl = getParseUrl(url, 46);
        StartCoroutine(setUrlTexture(userId, parseUrl, isCircle));
    }


    private IEnumerator setCacheImg(string filePath, bool isCircle = false) {
        string localPath = "file:///" + filePath;
        Debug.Log("setCacheImg"+localPath);
        WWW www = new WWW(localPath);
        yield return www;

        if(!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
        } else {
            Texture2D webTexture = null;
            webTexture = www.texture;
            if (_texture != null && webTexture != null)
            {
                _texture.mainTexture = webTexture;
            }

            www.Dispose();
        }
    }

    /// <summary>
    /// Only the sizes 46, 64, 96 and 132 are applied, e.g. ".../abc/0" with 46 becomes
    /// ".../abc/46". If the last segment is not "0", including the empty segment after a trailing
    /// slash, the URL is rebuilt unchanged.
    /// </summary>
    private string getParseUrl(string url, int size) {
        if(size == 46 || size == 64 || size == 96 || size == 132) {
            string[] splitUrl = url.Split('/');
            int lenSplitUrl = splitUrl.Length - 1;
            if(splitUrl[lenSplitUrl] == "0") {
                splitUrl[lenSplitUrl] = "" + size;
            } 
            return string.Join("/", splitUrl);
        } else {
           return url;
        }
    }

    private IEnumerator setUrlTexture(string id, string url, bool isCircle = false) {
        Debug.Log("setUrlTexture: " + id + " url: " + url);
        WWW www = new WWW(url);
        yield return www;

        // On a download error only the message is logged and the current image stays.
        if(!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error);
        } else {
            Texture2D webTexture = null;
            webTexture = www.texture;
            // Needs _texture cached by Start; a failed decode leaves the old texture in place.
            if (_texture != null && webTexture != null)
            {
                _texture.mainTexture = webTexture;
            }
            www.Dispose();
        }
    }

    /// <summary>
    /// 裁剪正方形头像为圆形头像
    /// </summary>
    private Texture2D CalculateTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
    {
        //方头像清空，初始化为透明曲线;
        Color[] sourceColor = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
        Texture2D newTex = new Texture2D(h, w);

        // Walks the target row by row: cntH is i / w and cntW is i mod w, e.g. w = 4 and i = 6
        // give row 1, column 2. Pixels within radius r of (cx, cy) keep the source colour at the
        // same flat index, and the rest become transparent.
        for (int i = 0; i < h * w; i++)
        {
            int cntH = Mathf.FloorToInt(i / w);
            int cntW = Mathf.FloorToInt(i - cntH * w);

            if (r * r >= (cntW - cx) * (cntW - cx) + (cntH - cy) * (cntH - cy))
            {
                newTex.SetPixel(cntW, cntH, sourceColor[i]);
            }
            else {
                newTex.SetPixel(cntW, cntH, Color.clear);
            }
        }
        // Apply uploads the SetPixel changes; without it the texture would not show them.
        newTex.Apply();
        return newTex;
    }

    /// <summary>
    /// isTexture selects the downloaded-image UITexture or the local sprite, matching the one
    /// SetAvatar activated.
    /// </summary>
    public void SetAvatarSize(int width, int height, bool isTexture = true) {
        UITexture uiTextureAvatar = goAvatar.GetComponent<UITexture>();
        if(isTexture) {
            uiTextureAvatar.width = width;
            uiTextureAvatar.height = height;
        } else {
            spriteAvatar.width = width;
            spriteAvatar.height = height;
        }
    }

    public void SetAvatarDepth(int depth, bool isTexture = true) {
        UITexture uiTextureAvatar = goAvatar.GetComponent<UITexture>();
        if(isTexture) {
            uiTextureAvatar.depth = depth;
        } else {
            spriteAvatar.depth = depth;
        }
    }
}
