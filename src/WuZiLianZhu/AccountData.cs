/*
 * Holds the player's profile and tokens in memory and mirrors each change to PlayerPrefs under
 * keys from WZLZDefine. InitFromPlayerPrefs reloads this state, rebuilding UserInfo from stored
 * JSON or leaving it null when nothing is stored. Setters that change the profile re-serialise the
 * whole UserInfo with ToJson. Most profile methods treat a null profile as no user, returning 0 or
 * false or skipping the write.
 */
using System;

namespace WuZiLianZhu
{
    public class AccountData
    {
        private UserInfo _userInfo;
        private string _token = string.Empty;
        private string _tokenTimestamp = string.Empty;
        private string _socialPlatformToken = string.Empty;
        private string _socialPlatformTokenTimestamp = string.Empty;

        /// <summary>
        /// Returns this so it can be chained after construction. Tokens default to empty and
        /// timestamps to the string "0", the same values Reset writes.
        /// </summary>
        public AccountData InitFromPlayerPrefs()
        {
            string playerJson = UnityEngine.PlayerPrefs.GetString(WZLZDefine.KeyAccountData, string.Empty);
            if (String.IsNullOrEmpty(playerJson))
            {
                _userInfo = null;
            }
            else
	        {
                _userInfo = new UserInfo();
                _userInfo.SetByJson(playerJson);
            }

            _token = UnityEngine.PlayerPrefs.GetString(WZLZDefine.KeyAccountToken, string.Empty);
            _tokenTimestamp = UnityEngine.PlayerPrefs.GetString(WZLZDefine.KeyAccountTokenTime, "0");
            _socialPlatformToken = UnityEngine.PlayerPrefs.GetString(WZLZDefine.KeySocailToken, string.Empty);
            _socialPlatformTokenTimestamp = UnityEngine.PlayerPrefs.GetString(WZLZDefine.KeySocailTokenTime,"0");

            return this;
        }

        public UserInfo GetUserInfo()
        {
            return _userInfo;
        }

        /// <summary>
        /// Unlike the other profile setters this has no null check, so passing null throws when
        /// ToJson is called.
        /// </summary>
        public void SetUserInfo(UserInfo user)
        {
            _userInfo = user;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
        }

        /// <summary>
        /// Does nothing when no profile is loaded.
        /// </summary>
        public void SetUserId(string id)
        {
            if (_userInfo != null)
            {
                _userInfo.Id = id;
                UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
            }
        }

        public bool HasUserInfo()
        {
            return _userInfo != null;
        }

        /// <summary>
        /// True only for the SinaWeibo and Wechat platforms; AndroidChannel and any other platform
        /// return false.
        /// </summary>
        public bool IsSnsUser()
        {
            if (_userInfo == null)
            {
                return false;
            }
            else
            {
                if (_userInfo.Platform == SNSPlatform.SinaWeibo || _userInfo.Platform == SNSPlatform.Wechat)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAndroidChannelUser()
        {
            if (_userInfo == null)
            {
                return false;
            }
            else
            {
                if (_userInfo.Platform == SNSPlatform.AndroidChannel)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the stored values only. The in-memory profile and tokens keep their values until
        /// InitFromPlayerPrefs runs again.
        /// </summary>
        public void Reset()
        {
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, string.Empty);
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountToken, string.Empty);
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountTokenTime, "0");
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeySocailToken, string.Empty);
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeySocailTokenTime, "0");
        }

        /// <summary>
        /// Each count reads 0 when no profile is loaded.
        /// </summary>
        public int Star { get { return (_userInfo == null) ? 0 : _userInfo.StarCount; } }
        public int Rainbow { get { return (_userInfo == null) ? 0 : _userInfo.RainbowCount; } }
        public int Wing { get { return (_userInfo == null) ? 0 : _userInfo.WingCount; } }

        public void SetToken(string token)
        {
            _token = token;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountToken, token);
        }

        public string GetToken()
        {
            return _token;
        }

        public void SetTokenTime(string time)
        {
            _tokenTimestamp = time;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountTokenTime, time);
        }

        public string GetTokenTime()
        {
            return _tokenTimestamp;
        }

        public void SetSocialToken(string token)
        {
            _socialPlatformToken = token;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeySocailToken, token);
        }

        public string GetSocialToken()
        {
            return _socialPlatformToken;
        }

        /// <summary>
        /// Stores the long as its decimal string, the same string form that the token time and its
        /// "0" default use.
        /// </summary>
        public void SetSocialTokenTime(long time)
        {
            _socialPlatformTokenTimestamp = time.ToString();
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeySocailTokenTime, _socialPlatformTokenTimestamp);
        }
        public string GetSocialTokenTime()
        {
            return _socialPlatformTokenTimestamp;
        }

        /// <summary>
        /// Sets all three counts and saves them with one serialisation; ignored when no profile is
        /// loaded.
        /// </summary>
        public void UpdateStageData(int starCount, int rainbowCount, int wingCount)
        {
            if (_userInfo != null)
            {
                _userInfo.StarCount = starCount;
                _userInfo.RainbowCount = rainbowCount;
                _userInfo.WingCount = wingCount;
                UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
            }
        }

        public void SetStarCount(int count){
            if (_userInfo != null)
            {
                _userInfo.StarCount = count;
                UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
            }   
        }

        /// <summary>
        /// There is no null check here, so with no profile loaded this throws
        /// NullReferenceException.
        /// </summary>
        public void SetLastLoginTime(long time)
        {
            _userInfo.LastLoginTime = time;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
        }

        /// <summary>
        /// Ignored when no profile is loaded, and GetCrtSkin then reports 0.
        /// </summary>
        public void SetSkin(int skinId)
        {
            if (_userInfo == null)
            {
                return;
            }
            _userInfo.CrtSkin = skinId;
            UnityEngine.PlayerPrefs.SetString(WZLZDefine.KeyAccountData, _userInfo.ToJson());
        }

        public int GetCrtSkin()
        {
            if (_userInfo == null)
            {
                return 0;
            }

            return _userInfo.CrtSkin;
        }
    }   
}
