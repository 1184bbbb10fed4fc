/*
 * Serves as the in-game pause menu panel. Show activates the panel, loads the option widgets from
 * the saved option data, shows or hides the debug-only buttons and opens its UIPopup; Hide closes
 * the popup and deactivates the object once the close animation has had time to run. The button
 * handlers pass restart, quit, skip-to-win and power actions to the scene controller on the parent
 * object. The music and sound switches keep a local flag, move a knob and swap a sprite, then
 * write the new state back to the option data, so the widgets and saved options stay in step.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
namespace WuZiLianZhu
{
    public class InGameMenu : MonoBehaviour {

        public UIToggle toggleOptionDoubleCheck;
        public UIToggle toggleOptionOnClick;

        /// <summary>
        /// Each knob sits at local x = +70 when its switch is on and at -70 when it is off.
        /// </summary>
        public GameObject _goMusic;
        public GameObject _goSound;
        public UISprite _spMusic;
        public UISprite _spSound;
        public GameObject goCharge;
        public GameObject goDebug;
        public GameObject goSkip;

        /// <summary>
        /// These mirror the saved switches and stay false until updateOption loads them in Show, so
        /// the click handlers flip from the loaded value.
        /// </summary>
        bool _musicSwitch = false;
        bool _soundSwitch = false;

        public UIButton btnRestart;

        /// <summary>
        /// If this is not set in the Inspector, Awake takes it from the parent object; updateOption
        /// and most handlers need it before they run.
        /// </summary>
        public WZLZGameSceneController _contrller;
        
        // Use this for initialization
        void Awake () {
            if(_contrller==null)
            {
                _contrller = gameObject.transform.parent.gameObject.GetComponent<WZLZGameSceneController>();
            }
        }
        
        public void Show()
        {
            gameObject.SetActive(true);
            // The options are loaded before the popup opens, so the widgets already show the saved
            // values when they appear.
            updateOption();

            initDebugBtn();

            UIPopup popMenu = gameObject.GetComponent<UIPopup>();
            popMenu.Open(0f, true);
        }

        public void Hide()
        {
            UIPopup popMenu = gameObject.GetComponent<UIPopup>();
            popMenu.Close(0f, true);

            // The object is deactivated only after closeDuration seconds, so the popup's close
            // animation can run first.
            Invoke("CloseMenu",popMenu.closeDuration);
        }

        public void CloseMenu()
        {

            // This deactivates at once with no close animation; restart, quit and the skin dialog
            // use it to leave the menu directly.
            gameObject.SetActive(false);
        }

        public void OnBtnResetClick()
        {
            _contrller.RestartGame();
            CloseMenu();
        }

        public void OnBtnEndClick()
        {
            _contrller.QuitGame();
            CloseMenu();
        }

        public void OnBtnResumeClick()
        {
            Hide();
        }
        public void OnBtnSkinClick()
        {

            int stageId = WZLZDataManager.Instance().GetLastStageId();
            
            // For example, with OpenBag = 5, a last stage id of 5 gives 4 < 5 and the alert is
            // shown; an id of 6 gives 5, which is not below the limit, so the skin dialog opens.
            if (stageId - 1 < WZLZDefine.OpenBag)
            {
                GameObject goDialog = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
                DialogAlert _dialog = goDialog.GetComponent<DialogAlert>();
                string strTitle = LocalTextManager.SharedTextManager().GetText(153, null, null, null, null, null);
                string strMessage = LocalTextManager.SharedTextManager().GetText(154, WZLZDefine.OpenBag.ToString(), null, null, null, null);
                _dialog.Show(strTitle, strMessage, null, null, false, 1.3f);
                // Because of this return, the menu stays open behind the alert; only the
                // skin-dialog path reaches CloseMenu.
                return;
            }
            else
            {
                List<WZLZItemData> dataList = WZLZDataManager.Instance().GetGameItemList();

                GameObject goDialog = TTPTools.createDialogObject(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogSkin, PlayerMapDefine.DIALOG_ZPOS, 0.1f);
                DialogWareHouse _dialog = goDialog.GetComponent<DialogWareHouse>();
                // The controller's UpdateSkin is handed to the dialog as its callback.
                _dialog.ShowSkin(dataList, null, _contrller.UpdateSkin);

            }

            CloseMenu();
        }

        void updateOption()
        {
            OptionData data = WZLZDataManager.Instance().OptionData;

            //设置操作方式
            WZLZGameOperationType operationType = data.GetOperationType();
            // Only the two known operation types set the toggles; any other value leaves them as
            // they were.
            switch(operationType){
                case WZLZGameOperationType.DoubleCheck:
                    toggleOptionDoubleCheck.value = true;
                    toggleOptionOnClick.value = false;
                    break;
                case WZLZGameOperationType.OneClick:
                    toggleOptionDoubleCheck.value = false;
                    toggleOptionOnClick.value = true;
                    break;
            }

            //设置背景音乐是否打开
            _musicSwitch = WZLZDataManager.Instance().OptionData.GetMusicSwitch();
            // setMusicSwitch also informs the music manager and saves the flag, so loading writes
            // the same value back.
            setMusicSwitch(_musicSwitch);
            //设置音效是否打开
            _soundSwitch = WZLZDataManager.Instance().OptionData.GetSoundSwitch();
            setSoundSwitch(_soundSwitch);

            //设置游戏是否可重开
            if (_contrller.GetStageConfig().stageMode == WZLZStageMode.SinglePK)
            {
                btnRestart.isEnabled = false;
            }
            else
            {
                btnRestart.isEnabled = true;
            }

        }

       
        void initDebugBtn()
        {
            goCharge.SetActive(WZLZDefine.isDebugMode);
            goDebug.SetActive(WZLZDefine.isDebugMode);
            goSkip.SetActive(WZLZDefine.isDebugMode);
            

        }

        #region 操作方式选择
        public void OnToggleChangeToDoubleCheck()
        {
            // UIToggle.current is the toggle that raised the event; checking its value means only
            // the toggle being switched on saves a type.
            if(UIToggle.current.value)
            {
                OptionData data = WZLZDataManager.Instance().OptionData;
                data.SetOperationType(WZLZGameOperationType.DoubleCheck);

            }
        }
        public void OnToggleOneClick()
        {
            if (UIToggle.current.value)
            {
                OptionData data = WZLZDataManager.Instance().OptionData;
                data.SetOperationType(WZLZGameOperationType.OneClick);

            }
        }
        #endregion

        #region  开关选择
        //背景音乐开关
        public void OnBtnMusicChange()
        {
            // The new state is taken from the local flag, not from the knob position or the
            // sprite.
            if (_musicSwitch == true)
            {
                setMusicSwitch(false);

            }else{
                setMusicSwitch(true);
            }
        }


        void setMusicSwitch(bool isOpen)
        {
            if(isOpen == true){
                _musicSwitch = true;
                //Transform.localPosition 设置坐标
                iTween.Stop(_goMusic);
                Vector3 position = new Vector3(70f,0f,0f);
                _goMusic.transform.localPosition = position;
                _spMusic.spriteName = "OpenButtonBg";

            }
            else
            {
                _musicSwitch = false;
                //Transform.localPosition 设置坐标
                iTween.Stop(_goMusic);
                Vector3 position = new Vector3(-70f,0f,0f);
                _goMusic.transform.localPosition = position;
                _spMusic.spriteName = "CloseButtonBg";
            }

            // Only the music path tells a manager to act; both paths save the flag to the option
            // data.
            BackGroundMusicManager.sharedMusicManager().MusicSwitch(_musicSwitch);
            WZLZDataManager.Instance().OptionData.SetMusicSwitch(_musicSwitch);
        }

        //音效开关
        public void OnBtnSoundChange()
        {
            if (_soundSwitch == true)
            {
                setSoundSwitch(false);
                
            }
            else
            {
                setSoundSwitch(true);
            }
        }

        void setSoundSwitch(bool isOpen)
        {
            if (isOpen == true)
            {
                _soundSwitch = true;
          
                iTween.Stop(_goSound);
                Vector3 position = new Vector3(70f,0f,0f);
                _goSound.transform.localPosition = position;
                _spSound.spriteName = "OpenButtonBg";
            }
            else
            {
                _soundSwitch = false;

                iTween.Stop(_goSound);
                Vector3 position = new Vector3(-70f,0f,0f);
                _goSound.transform.localPosition = position;
                _spSound.spriteName = "CloseButtonBg";
            }

            // Unlike the music switch, no audio manager is called here; only the saved flag
            // changes.
            WZLZDataManager.Instance().OptionData.SetSoundSwitch(_soundSwitch);
        }
        #endregion
        public void OnBtnDebugClick(){
            Debug.Log("OnBtnDebugClick");
        }
        public void OnBtnSkipClick(){
            _contrller.SkipToWin();
          
            Hide();

        }
        public void OnBtnCharge(){
            // The controller's skill gets 10 power, and the menu then closes through Hide.
            _contrller._gameSkill.AddPower(10);
            Hide();

        }
    }
}
