/*
 * Describes one player (platform, ids, name, avatar, progress counters, last login and skin) and
 * converts it to and from a MiniJson object string. The constructor gives every field a default,
 * so SetByJson only overwrites what it reads, and older values survive for the keys it treats as
 * optional.
 */
using System;
using System.Collections;
using UnityEngine;

namespace WuZiLianZhu
{
    public class UserInfo
    {
        //SNS平台
        public SNSPlatform Platform;
        public string BindingId;
        
        public string Id;
        public string Name;
        public AvatarType AvatarType;
        public string AvatarData;
        public int LastStageId;
        public int StarCount;
        public int RainbowCount;
        public int WingCount;
        public long LastLoginTime;
        public int CrtSkin;

        public UserInfo()
        {
            Platform = SNSPlatform.NoPlatform;
            BindingId = "DefaultBingdingId";
            Id = "DefaultId";
            Name = string.Empty;
            AvatarType = AvatarType.Local;
            AvatarData = WZLZDefine.LocalAvatarGirl;
            LastStageId = 1;
            StarCount = 0;
            RainbowCount = 0;
            WingCount = 0;
            LastLoginTime = 0;
            CrtSkin = 0;
        }

        public string ToJson()
        {
            // LastLoginTime is written as a string, e.g. 123456789 becomes "123456789", and
            // SetByJson parses it back with Convert.ToInt64.
            string jsonResult = MiniJsonExtensions.toJson(new Hashtable()
            {
                ["platform"] = (int)Platform,
                ["bindingId"] = BindingId,
                ["id"] = Id,
                ["name"] = Name,
                ["avatarType"] = (int)AvatarType,
                ["avatarData"] = AvatarData,
                ["lastStageID"] = LastStageId,
                ["star"] = StarCount,
                ["rainbow"] = RainbowCount,
                ["wing"] = WingCount,
                ["lastLoginTime"] = LastLoginTime.ToString(),
                ["CrtSkin"] = CrtSkin
            });

            return jsonResult;
        }
        public void SetByJson(string json)
        {
            // Fields are assigned one by one, so if a cast or conversion throws partway, those
            // already set keep their new values and the rest keep their old ones; the error is
            // only logged.
            try
            {
                Hashtable ht = MiniJsonExtensions.hashtableFromJson(json);

                Platform = (SNSPlatform)Convert.ToInt32(ht["platform"]);

                Id = Convert.ToString(ht["id"]);
                BindingId = Convert.ToString(ht["bindingId"]);
                
                Name = (string) ht["name"];
                AvatarType = (AvatarType) Convert.ToInt32(ht["avatarType"]);
                AvatarData = (string) ht["avatarData"];
                LastStageId = Convert.ToInt32(ht["lastStageID"]);
                StarCount = Convert.ToInt32(ht["star"]);
                RainbowCount = Convert.ToInt32(ht["rainbow"]);
                WingCount = Convert.ToInt32(ht["wing"]);


                // These two keys are optional; when absent the current values are kept, which on a
                // new object are the constructor defaults.
                if (ht.ContainsKey("lastLoginTime"))
                {
                    LastLoginTime = Convert.ToInt64(ht["lastLoginTime"]);
                }
                if (ht.ContainsKey("CrtSkin"))
                {
                    CrtSkin = Convert.ToInt32(ht["CrtSkin"]);
                }
        }
            catch (Exception e)
            {
                Debug.LogError("SetUserInfoBy Error: " + e);
            }
        }
    }
}
