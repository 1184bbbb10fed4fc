/*
 * Keeps the local player's profile and a friend list, persisted together as one JSON string in
 * PlayerPrefs under WZLZDefine.KeyPlayerInfoData. Init with supplied data, or InitFromPlayerPrefs,
 * must run before any setter, since the setters write into _mainPlayer and then call Save, which
 * serializes the player and every friend. ToJson and jsonTOPlayerInfoData convert through MiniJson
 * Hashtables using the same keys, via userInfoToHashTable and HashtableToUserInfo. Reset only
 * blanks the stored string; the in-memory data stays until the next load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WuZiLianZhu
{
    //游戏数据的管理类
    public class PlayerInfoData
    {
        private Int32 _bindingType;
        private UserInfo _mainPlayer;
        private List<UserInfo> _lstFriendsInfo;
        private List<string> _lstFriendsId;

        public PlayerInfoData()
        {
        }

        
        /// <summary>
        /// Keeps the given references as they are and saves at once so the stored JSON matches;
        /// lstFriends must not be null, because ToJson iterates it.
        /// </summary>
        public PlayerInfoData Init(UserInfo mainPlayer,List<UserInfo> lstFriends)
        {
            _mainPlayer = mainPlayer;
            _lstFriendsInfo = lstFriends;
            Save();
            return this;
        }

        public PlayerInfoData InitFromPlayerPrefs()
        {
            // Both objects are created before the branch because the default-path setters each
            // call Save, and ToJson reads the player and iterates the friend list.
            _mainPlayer = new UserInfo();
            _lstFriendsInfo = new List<UserInfo>();

            string strJson =  PlayerPrefs.GetString(WZLZDefine.KeyPlayerInfoData, string.Empty);

            // On first run, or after Reset stored an empty string, the player gets the device
            // name, the device identifier and the local girl avatar; each of the three setters
            // saves, so these defaults are written to PlayerPrefs immediately.
            if (string.IsNullOrEmpty(strJson))
            {
                //set Default data of default modes.
                SetPlayerName(SystemInfo.deviceName);
                SetPlayerID(SystemInfo.deviceUniqueIdentifier);
                SetPlayerAvatar(AvatarType.Local,WZLZDefine.LocalAvatarGirl);
            }
            else
            {
                jsonTOPlayerInfoData(strJson);
            }
            
            return this;
        }
        
        public void SetPlayerName(string name)
        {
            _mainPlayer.Name = name;

            Save();
        }

        public void Reset()
        {
            PlayerPrefs.SetString(WZLZDefine.KeyPlayerInfoData, string.Empty);
        }
        
        public void SetPlayerID(string id)
        {
            _mainPlayer.Id = id;
            Save();
        }
        
        public void SetPlayerAvatar(AvatarType type, string data)
        {
            _mainPlayer.AvatarType = type;
            _mainPlayer.AvatarData = data;
            Save();
        }

        public void SetBindingType(Int32 type)
        {
            // Unlike the player setters this does not call Save, and _bindingType is not part of
            // the serialized JSON.
            _bindingType = type;
        }
        
        //---------getter-----------//
        public UserInfo GetMainPlayerInfo()
        {
            return _mainPlayer;
        }


        public List<UserInfo> GetFriendsData()
        {
            return _lstFriendsInfo;
        }
        
        //---------setter-----------//

        public void SetFriendsId(List<string> ids)
        {
            _lstFriendsId = ids;
        }
        
        
        public void Save()
        {
            string json = ToJson();
            Debug.Log("PlayerInfoData.Save(): " + json);
            PlayerPrefs.SetString(WZLZDefine.KeyPlayerInfoData, json);
        }

        //Json 处理
        public string ToJson()
        {
            // Output shape is an object with "player" holding one user table and "friends" holding
            // an array of user tables, e.g. {"player":{...},"friends":[{...},{...}]} for two
            // friends.
            Hashtable ht = new Hashtable();
            ht["player"] = userInfoToHashTable(_mainPlayer);

            ArrayList arrayList = new ArrayList();
            foreach (var item in _lstFriendsInfo)
            {
                Hashtable htFriend = userInfoToHashTable(item);
                arrayList.Add(htFriend);
            }

            ht["friends"] = arrayList;
            
            string jsonResult =  MiniJsonExtensions.toJson(ht);
            return jsonResult;
        }
        
        private void jsonTOPlayerInfoData(string strJson)
        {
            // Expects the shape ToJson writes; the casts assume "player" is a table and "friends"
            // an array, so a missing key or a different shape throws, and nothing here catches it.
            Hashtable ht = MiniJsonExtensions.hashtableFromJson(strJson);
            _mainPlayer = HashtableToUserInfo((Hashtable)ht["player"]);

            _lstFriendsInfo = new List<UserInfo>();
            ArrayList arrayList = (ArrayList)ht["friends"];
            foreach (var item in arrayList)
            {
                Hashtable htTemp = (Hashtable) item;
                UserInfo userInfo = HashtableToUserInfo(htTemp);
                _lstFriendsInfo.Add(userInfo);
            }
        }
        
        
        private Hashtable userInfoToHashTable(UserInfo user)
        {
            // Only these nine fields are stored; BindingId, LastLoginTime and CrtSkin are left
            // out, so after a reload they hold UserInfo's constructor defaults.
            Hashtable ht = new Hashtable()
            {
                ["id"] = user.Id,
                ["name"] = user.Name,
                ["avatarType"] = (Int32)user.AvatarType,
                ["avatarData"] = user.AvatarData,
                ["lastStageID"] = user.LastStageId,
                ["platform"] = (Int32)user.Platform,
                ["star"] = user.StarCount,
                ["rainbow"] = user.RainbowCount,
                ["wing"] = user.WingCount
            };

            return ht;
        }
        
        public static UserInfo HashtableToUserInfo(Hashtable ht)
        {
            UserInfo userInfo = new UserInfo();
            // Convert.ToString accepts an id parsed as a number as well as a string, and
            // Convert.ToInt32 below yields 0 for a missing key because the Hashtable indexer
            // returns null.
            userInfo.Id = Convert.ToString(ht["id"]);
            userInfo.Name = (string) ht["name"];
            userInfo.AvatarType = (AvatarType)Convert.ToInt32(ht["avatarType"]);
            userInfo.AvatarData =(string) ht["avatarData"];
            userInfo.LastStageId = Convert.ToInt32(ht["lastStageID"]);
            // An absent "platform" key leaves the constructor's SNSPlatform.NoPlatform in place.
            if (ht.ContainsKey("platform"))
            {
                userInfo.Platform = (SNSPlatform)Convert.ToInt32(ht["platform"]);
            }
            userInfo.StarCount = Convert.ToInt32(ht["star"]);
            userInfo.RainbowCount = Convert.ToInt32(ht["rainbow"]);
            userInfo.WingCount = Convert.ToInt32(ht["wing"]);
            return userInfo;
        }
        
        
        /// <summary>
        /// Replaces the friend list with three fixed local-avatar users (girl, boy, dog) at stage
        /// 1, without saving.
        /// </summary>
        void SetTestFriends()
        {
            _lstFriendsInfo = new List<UserInfo>();
			UserInfo friend1 = new UserInfo();
			friend1.Id = "TestUser1";
            friend1.Name = "User1";
            friend1.LastStageId = 1;
            friend1.AvatarType = AvatarType.Local;
            friend1.AvatarData = WZLZDefine.LocalAvatarGirl;

            UserInfo friend2 = new UserInfo();
			friend2.Id = "TestUser2";
            friend2.Name = "User2";
            friend2.LastStageId = 1;
            friend2.AvatarType = AvatarType.Local;
            friend2.AvatarData = WZLZDefine.LocalAvatarBoy;
        
            UserInfo friend3 = new UserInfo();
			friend3.Id = "TestUser3";
            friend3.Name = "User3";
            friend3.LastStageId = 1;
            friend3.AvatarType = AvatarType.Local;
            friend3.AvatarData = WZLZDefine.LocalAvatarDog;
        
            _lstFriendsInfo.Add(friend1);
            _lstFriendsInfo.Add(friend2);
            _lstFriendsInfo.Add(friend3);
        }
    }
}
