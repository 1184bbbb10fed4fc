/*
 * Holds the game's option settings (network mode, operation type, language, music and sound
 * switches) in memory and mirrors each one to Unity PlayerPrefs under keys from WZLZDefine.
 * InitFromPlayerPrefs must be called first to load the stored values; until then the fields hold
 * their C# defaults. Each setter updates its field and writes the same value straight to
 * PlayerPrefs, while each getter reads only the cached field, so values written to PlayerPrefs by
 * other code are not seen until the next load.
 */
using System;
using KGFUtils.Settings;

namespace WuZiLianZhu
{
    //游戏设置数据管理类
    public class OptionData
    {
        private NetworkMode _networkMode;
        private WZLZGameOperationType _operationType;
        private LanguageType _languageType;
        private bool _musicSwitch;
        private bool _soundSwitch;

        public OptionData()
        {
        }
        
        /// <summary>
        /// Loads all five settings in one pass and returns this, so construction and loading can be
        /// chained, as in new OptionData().InitFromPlayerPrefs().
        /// </summary>
        public OptionData InitFromPlayerPrefs()
        {
            initNetworkMode();
            initOperationType();
            initLanguage();
            initMusic();
            initSound();
            return this;
        }
        
        private void initNetworkMode()
        {
            // With no stored key the default is 0, so the mode becomes whatever NetworkMode member
            // has value 0; the stored int is cast directly to the enum.
            int mode = UnityEngine.PlayerPrefs.GetInt(WZLZDefine.KeyNetworkMode, 0);
            _networkMode = (NetworkMode) mode;
        }

        public NetworkMode GetNetworkMode()
        {
            return _networkMode;
        }
        
        public void SetNetworkMode(NetworkMode mode)
        {
            TTPLogger.Log("------------ SetNetworkMode:  " + mode + "----------------------");
            _networkMode = mode;
            // The enum is persisted as its underlying int, which is what initNetworkMode reads
            // back with GetInt and casts.
            UnityEngine.PlayerPrefs.SetInt(WZLZDefine.KeyNetworkMode, (int)_networkMode);
        }
        
        private void initOperationType()
        {
            Int32 type = UnityEngine.PlayerPrefs.GetInt(WZLZDefine.KeyGameOperationType, WZLZDefine.DefaultGameOperationType);
            _operationType = (WZLZGameOperationType)type;
        }
        
        public void SetOperationType(WZLZGameOperationType type)
        {
            _operationType = type;
            UnityEngine.PlayerPrefs.SetInt(WZLZDefine.KeyGameOperationType, (int)_operationType);
        }
        
        public WZLZGameOperationType GetOperationType()
        {
            return _operationType;
        }
        
        private void initLanguage()
        {
            _languageType = (LanguageType)UnityEngine.PlayerPrefs.GetInt(WZLZDefine.KeyLanguage, WZLZDefine.DefaultLanguageValue);
        }
        
        public void SetLanguage(LanguageType type)
        {
            _languageType = type;
            UnityEngine.PlayerPrefs.SetInt(WZLZDefine.KeyLanguage, (int)type);
        }
        
        public LanguageType GetLanguageType()
        {
            return _languageType;
        }
        
        private void initMusic()
        {
            // Booleans are stored as 1 or 0; only a stored 1 reads as on, so any other value,
            // including 0, reads as off.
            _musicSwitch = UnityEngine.PlayerPrefs.GetInt(WZLZDefine.KeyMusicSwitch, WZLZDefine.DefaultMusicSwitchValue) == 1;
        }
        
        public void SetMusicSwitch(bool isOpen)
        {
            _musicSwitch = isOpen;
            UnityEngine.PlayerPrefs.SetInt(WZLZDefine.KeyMusicSwitch, _musicSwitch ? 1 : 0);
        }
        
        public bool GetMusicSwitch()
        {
            return _musicSwitch;
        }
        
        private void initSound()
        {
            _soundSwitch = UnityEngine.PlayerPrefs.GetInt(WZLZDefine.KeySoundSwitch, WZLZDefine.DefaultSoundSwitchValue) == 1;
        }
        
        public void SetSoundSwitch(bool isOpen)
        {
            _soundSwitch = isOpen;
            UnityEngine.PlayerPrefs.SetInt(WZLZDefine.KeySoundSwitch, _soundSwitch ? 1 : 0);
        }
        
        public bool GetSoundSwitch()
        {
            return _soundSwitch;
        }
        
    }
}
