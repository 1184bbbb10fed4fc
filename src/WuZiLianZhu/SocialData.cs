/*
 * Caches the social platform account's id, name and avatar URL, plus a list of platform friend
 * ids, backed by PlayerPrefs. InitFromPlayerPrefs loads the three strings and the friend ids; the
 * id, name and avatar setters write through to PlayerPrefs at once, while SetSNSFriends only
 * replaces the in-memory list and saveFriends must be called to persist it. Friend ids are stored
 * as JSON of the form {"friends":["a","b"]}. A second list of game-side friends, as UserInfo
 * objects, is held in memory only.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;


namespace WuZiLianZhu
{
    public class SocialData
    {

        private string _id;
        private string _name;
        private string _avartUrl;

        //Social 平台的好友数据.
        private List<string> _lstFriends;

        //五子棋平台的好友数据.
        private List<UserInfo> _lstWzlzFriendsData;

        public SocialData()
        {
        }

        /// <summary>
        /// Missing keys load as empty strings, not null.
        /// </summary>
        public SocialData InitFromPlayerPrefs()
        {
            _id = PlayerPrefs.GetString(WZLZDefine.KeySocialId, string.Empty);
            _name = PlayerPrefs.GetString(WZLZDefine.KeySocialName, string.Empty);
            _avartUrl = PlayerPrefs.GetString(WZLZDefine.KeySocialAvatar, string.Empty);
            InitFriends();
            return this;
        }

        //用户信息部分
        public void SetId(string id)
        {
            _id = id;
            PlayerPrefs.SetString(WZLZDefine.KeySocialId, id);
        }

        public string GetId()
        {
            return _id;
        }

        public void SetName(string name)
        {
            _name = name;
            PlayerPrefs.SetString(WZLZDefine.KeySocialName, name);
        }

        public string GetName()
        {
            return _name;
        }

        public void SetAvatarUrl(string url)
        {
            _avartUrl = url;
            PlayerPrefs.SetString(WZLZDefine.KeySocialAvatar, _avartUrl);
        }

        public string GetAvatarUrl()
        {
            return _avartUrl;
        }

        //SNS 平台好友处理

        public void SetSNSFriends(List<string> lstFriends)
        {
            _lstFriends = lstFriends;
        }


        //InitFromPlayerPrefs之后可使用.
        public List<string> GetSNSFriends()
        {
            return _lstFriends;
        }

        public void InitFriends()
        {
            string jsonFriends = PlayerPrefs.GetString(WZLZDefine.KeySocialFriends, string.Empty);

            // With nothing stored the method returns before creating a list, so _lstFriends stays
            // as it was, which is null on a freshly loaded instance.
            if (string.IsNullOrEmpty(jsonFriends))
            {
                return;
            }

            // The list is created before parsing, so if parsing fails the catch leaves it holding
            // whatever ids were added before the error, possibly none.
            _lstFriends = new List<string>();
            try
            {
                Hashtable ht = MiniJsonExtensions.hashtableFromJson(jsonFriends);

                ArrayList arrayList = (ArrayList) ht["friends"];
                foreach (var item in arrayList)
                {
                    string id = (string) item;
                    _lstFriends.Add(id);
                }
            }
            catch (Exception e)
            {
                TTPLogger.LogError("InitFriends Parser Error: " + e);
            }
        }

        public void saveFriends()
        {
            ArrayList arrayList = new ArrayList();
            // _lstFriends must already be set, by InitFriends or SetSNSFriends, before this runs.
            foreach (string value in _lstFriends)
            {
                arrayList.Add(value);
            }

            Hashtable ht = new Hashtable();
            ht["friends"] = arrayList;

            string jsonFriends = MiniJsonExtensions.toJson(ht);
            PlayerPrefs.SetString(WZLZDefine.KeySocialFriends, jsonFriends);
        }

        //wzlz 朋友处理-ps 这些例子中用不到，调用的PlayerInfoData.
        public List<UserInfo> GetFriendsData()
        {
            return null;
        }


        public void SetWzlzFriends(List<UserInfo> lstFriends)
        {
            _lstWzlzFriendsData = lstFriends;
        }

        /// <summary>
        /// Keeps only each item's userInfo, in the original order, and replaces the previous list
        /// rather than appending to it.
        /// </summary>
        public void SetWzlzFriends(List<FriendItemStruct> lstFriends)
        {
            List<UserInfo> lstUser = new List<UserInfo>();
            foreach (var item in lstFriends)
            {
                lstUser.Add(item.userInfo);
            }

            _lstWzlzFriendsData = lstUser;
        }

        public List<UserInfo> GetWzlzFriendsData()
        {
            return _lstWzlzFriendsData;
        }

        public void SaveWzlzFriendsData()
        {
          
        }

        public void InitWzlzFriendsData()
        {
           
        }
    }
}
