/*
 * Places the main player's avatar and friends' avatars at stage positions on the big map and
 * animates them. Init builds two maps keyed by stage id: one of avatar objects, whose list
 * position becomes each avatar's stacking index, and one of friends' user records. The main player
 * sits at the last stage reached and is kept first in its stage list; friends sit at stage
 * StarCount plus one. A capped number per stage is shown, stacked vertically from the stage
 * anchor. Clicking a stack fans it out or collapses it, and MoveMainPlayerToNextStage tweens the
 * main player to a newly reached stage.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class StagePlayerAvatarManager : MonoBehaviour {
    public GameObject NodeMainPlayerAvater;
    public GameObject NodeFriendsAvater;
    private PlayerMapSceneControllerNew  _playerMapSceneController;
    /// <summary>
    /// Stage id to avatars on that stage; an avatar's position in its list is the index given to
    /// SetIndex, and the main player is kept at position 0.
    /// </summary>
    private Dictionary< int, List<GameObject> > _dicPlayerAvatar;
    private Dictionary< int, List<UserInfo> > _dicFriendsUserInfo;

    /// <summary>
    /// Vertical spacing per index when a stack is fanned out (show) versus collapsed (hide).
    /// </summary>
    float indexShowOffset = 106f;
    float indexHideOffset = 12f;
    /// <summary>
    /// Avatars shown per stage; the stage equal to the last stage reached allows one more, 4
    /// instead of 3.
    /// </summary>
    int maxCountInStage = 3;
    private GameObject _goMainPlayerAvatar;
    private int _playerStageInMap;
    /// <summary>
    /// Shift applied to friend avatars standing on the main player's stage.
    /// </summary>
    Vector3 offectWithMainPlayer = new Vector3(12, 41, 0);

    public void Init( PlayerMapSceneControllerNew controller ) {
        _playerMapSceneController = controller;
        _dicPlayerAvatar = new Dictionary<int, List<GameObject>>();
        _dicFriendsUserInfo = new Dictionary<int, List<UserInfo>>();

        // The dictionaries must exist first, because the add helpers return early while they are
        // null.
        createMainPlayer();
        List<UserInfo> lstFriends = WZLZDataManager.Instance().SocialData.GetWzlzFriendsData();
        createFriends( lstFriends );
    }

    public void RefreshFriendsAvatar() {
        // After the friends node is cleared, the existing main avatar is re-added first so it
        // keeps index 0 in the fresh dictionary.
        NORDETIATools.clearNode( NodeFriendsAvater );
        _dicPlayerAvatar = new Dictionary<int, List<GameObject>>();

        addMainAvatarInDic( _goMainPlayerAvatar, _playerStageInMap);
        _dicFriendsUserInfo = new Dictionary<int, List<UserInfo>>();
        List<UserInfo> lstFriends = WZLZDataManager.Instance().SocialData.GetWzlzFriendsData();
        createFriends( lstFriends );
    }

    public void ReflashSocialData() {
        // This and GetFriendDone only request and store friend data; they build no avatars.
        WZLZServer.SharedServer().GetFriendList(GetFriendDone);
    }
    public void GetFriendDone(GetFriendResult friendResult)
    {
        List<FriendItemStruct> friends = friendResult.LstFriendData;
        WZLZDataManager.Instance().SocialData.SetWzlzFriends(friends);
    }

    private void createMainPlayer() {
        int stageId = WZLZDataManager.Instance().GetLastStageId();
        UserInfo info = WZLZDataManager.Instance().AccountData.GetUserInfo();

        _goMainPlayerAvatar = createAvatarObject( info, stageId, true);
        addMainAvatarInDic( _goMainPlayerAvatar, stageId );
        setAvatarPosAndDepth( _goMainPlayerAvatar, true, false );
    }

    public void UpdateMainPlayerSkin() {
        UserInfo info = WZLZDataManager.Instance().AccountData.GetUserInfo();
        PlayerAvatarInfo avatarComp = _goMainPlayerAvatar.GetComponent<PlayerAvatarInfo>();
        avatarComp.UpdateSkinFrame( info );
    }

    private void createFriends( List<UserInfo> lstFriends ) {

        UserInfo mainPlayerInfo = WZLZDataManager.Instance().AccountData.GetUserInfo();
        if( lstFriends == null )
            return;

        foreach( UserInfo user in lstFriends ) {
            // The player's own entry in the friend list is skipped by Id.
            if ( mainPlayerInfo.Id == user.Id ) {
                continue;
            }

            int starCount = user.StarCount;
            // A friend's stage is StarCount plus one, clamped to TotalStageCount: StarCount 41
            // gives stage 42.
            int stageId = Mathf.Clamp( starCount+1, 0, WZLZDefine.TotalStageCount );
            bool isTopStage = isStageInTopScreen( stageId );

            GameObject goAvatarPlayer = createAvatarObject( user, stageId );

            // Registered before positioning, because setAvatarPosAndDepth reads the index set
            // here.
            addAvatarInDic( goAvatarPlayer, stageId );

            addFriendInfoInDic( user, stageId );

            setAvatarPosAndDepth( goAvatarPlayer, false, isTopStage  );

            int lastStageId = WZLZDataManager.Instance().GetLastStageId();
            // A friend on the main player's stage is nudged by (12, 41, 0) normally, or by 12
            // units of y on a top-screen stage.
            if( lastStageId == stageId ) {
                if( !isTopStage ) {
                   goAvatarPlayer.transform.localPosition += offectWithMainPlayer;
                }else {
                    goAvatarPlayer.transform.localPosition += new Vector3(0, indexHideOffset, 0);
                }
            } 
        }
    }

    private GameObject createAvatarObject( UserInfo user, int stageId = 0, bool isPlayer  = false ) {
        // Stage 0 is rejected with an error and a null result.
        if( stageId == 0 ) { Debug.LogError( "Avatar StageID = 0" ); return null;}
        GameObject goPlayer;
        // The main player and friends use different prefabs and parent nodes; every avatar reports
        // clicks to OnAvatarClick.
        if( isPlayer ) {
            goPlayer = NGUITools.AddChild( NodeMainPlayerAvater, WZLZSpriteFactory.sharedPrefabManager().prefabMainPlayerAvatar );
        } else {
            goPlayer = NGUITools.AddChild( NodeFriendsAvater, WZLZSpriteFactory.sharedPrefabManager().prefabPlayerAvatar );
        }

        PlayerAvatarInfo avatarInfo = goPlayer.GetComponent<PlayerAvatarInfo>();
        bool isTopStage = isStageInTopScreen( stageId );
        avatarInfo.Init(  user, OnAvatarClick, isPlayer, isTopStage );
        avatarInfo.SetStage( stageId );
        return goPlayer;
    }

    private void setAvatarPosAndDepth( GameObject go, bool isMainPlayer, bool isTopStage ) {
        PlayerAvatarInfo avatarInfo =  go.GetComponent<PlayerAvatarInfo>();
        // Depth 60 for the main player against 50 for friends, so the main player draws above
        // them.
        int depth = isMainPlayer ?  60 : 50;
        avatarInfo.SetAllDepth( avatarInfo.GetIndex(), depth );

        int lastLevel = WZLZDataManager.Instance().GetLastStageId();
        bool isCurrentLevel = lastLevel == avatarInfo.GetStage();
        // Example: on a stage other than the last reached, indices 0 to 2 are shown and index 3
        // onward is deactivated; on the last reached stage index 3 is shown too.
        int maxCount = ( isCurrentLevel ? maxCountInStage + 1 : maxCountInStage );
        if( avatarInfo.GetIndex() >= ( maxCount ) ) {
            go.SetActive( false );
            return;
        }
        // Snaps to the stage anchor in world space, then offsets in local space by index times
        // indexHideOffset, downward on top-screen stages.
        GameObject parentPos =  _playerMapSceneController._bigMap.GetLevelPosObj( avatarInfo.GetStage() );
        go.transform.position = parentPos.transform.position;
        Vector3 localPos = getAvatarPos( go.transform.localPosition, avatarInfo.GetIndex(), false, isTopStage );
        go.transform.localPosition = localPos;
    }

    private bool isStageInTopScreen( int stageID ) {
        string strStageForTopScreen = WZLZDefine.StageInTopScreen;
        // StageInTopScreen holds semicolon-separated stage ids; int.Parse throws FormatException
        // on any entry that is not a number.
        string[] strArray = strStageForTopScreen.Split( new char[]{';'} );
        foreach( string idString in strArray ) {
            if( stageID == int.Parse( idString ) ) {
                return  true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts the main avatar at index 0 of its stage's list. On a new stage the list starts empty,
    /// so the index is 0; otherwise the old list is removed, this method re-runs on the now-missing
    /// key, and the earlier avatars are appended back. Example: friends A and B at indices 0 and 1
    /// become 1 and 2 behind the main player. Their positions are not changed here.
    /// </summary>
    private void addMainAvatarInDic( GameObject goAvatar, int stageId ){
        if( _dicPlayerAvatar == null )
            return;

        _playerStageInMap = stageId;
        if( !_dicPlayerAvatar.ContainsKey( stageId ) || _dicPlayerAvatar[stageId] == null  ) { //新的检查点 添加key
            _dicPlayerAvatar[stageId] = new List<GameObject>();
            int idx = getAvatarCountAtStage( stageId );
            goAvatar.GetComponent<PlayerAvatarInfo>().SetIndex(idx);
            _dicPlayerAvatar[stageId].Add( goAvatar );

        } else {
           List<GameObject> lstAvatarBackup = new List<GameObject>();
            lstAvatarBackup = _dicPlayerAvatar[stageId];
            _dicPlayerAvatar.Remove( stageId );

            addMainAvatarInDic( goAvatar, stageId );
            foreach( GameObject backupAvatar in lstAvatarBackup ) {
                addAvatarInDic( backupAvatar, stageId );
            }
        }   
    }

    private void addAvatarInDic( GameObject goAvatar, int stageId ){
        if( _dicPlayerAvatar == null )
            return;

        if( !_dicPlayerAvatar.ContainsKey( stageId ) || _dicPlayerAvatar[stageId] == null  ) { //新的检查点 添加key
            _dicPlayerAvatar[stageId] = new List<GameObject>();
        } 
        // getAvatarCountAtStage reads the key by indexer, so the list must exist before this call;
        // the new avatar's index equals the count before it is added.
        int idx = getAvatarCountAtStage( stageId );
        goAvatar.GetComponent<PlayerAvatarInfo>().SetIndex(idx);
            _dicPlayerAvatar[stageId].Add( goAvatar );
    }

    private void addFriendInfoInDic( UserInfo user, int stageId ) {
        if( _dicFriendsUserInfo == null )
            return;

        if( !_dicFriendsUserInfo.ContainsKey( stageId ) || _dicFriendsUserInfo[stageId] == null  ) { //新的检查点 添加key
            _dicFriendsUserInfo[stageId] = new List<UserInfo>();
        } 

        _dicFriendsUserInfo[stageId].Add( user );
    }

    /// <summary>
    /// Returns the stored list itself, or null when no friend was recorded at that stage.
    /// </summary>
    public List<UserInfo> GetFriendsInfoInStage( int stageId ) {
        if( _dicFriendsUserInfo == null )
            return null;

        if( _dicFriendsUserInfo.ContainsKey( stageId ) ) {
           return _dicFriendsUserInfo[ stageId ];
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the stage's list without goAvatar, so the rest are reindexed from 0; the key must
    /// exist. If goAvatar was the only entry, the key is left absent.
    /// </summary>
    private void removeAvatar( GameObject goAvatar, int stageId ) {
        if( _dicPlayerAvatar == null )
            return;

        if( _dicPlayerAvatar[stageId] == null )
            return;

        List<GameObject> lstAvatarBackup = new List<GameObject>();
        lstAvatarBackup = _dicPlayerAvatar[stageId];
        _dicPlayerAvatar.Remove( stageId );
        foreach( GameObject backupAvatar in lstAvatarBackup ) {
            if( backupAvatar == goAvatar ) {
                continue;
            }
            addAvatarInDic( backupAvatar, stageId );
        }
    }

    /// <summary>
    /// The key must exist, since the indexer throws KeyNotFoundException otherwise; both add
    /// helpers create the list first.
    /// </summary>
    private int getAvatarCountAtStage( int stageId ) {
        if( _dicPlayerAvatar == null )
            return 0;

        if( _dicPlayerAvatar[stageId] == null )
            return 0;

        return _dicPlayerAvatar[stageId].Count;
    }

    private List<GameObject> getAvatarObjectAtStage( int stageId ) {
        if( _dicPlayerAvatar == null )
            return null;

        if( _dicPlayerAvatar.ContainsKey( stageId ) ) {
            return _dicPlayerAvatar[stageId];
        }

        return null;
    }

    // 检查通关的好友
    public void ShowPassFriend( int stageId, List<UserInfo> lstFriends, NORDETIATools.commonCallback cbClose = null, float delay = 0 ) {
        if( lstFriends == null )
            return;
        // The pass-friend dialog is built on this object's parent after delay seconds; a null list
        // shows nothing.
        StartCoroutine( delayShowPassFriend( delay, stageId, lstFriends, cbClose ) );
    }
    private IEnumerator delayShowPassFriend( float delay, int stageId, List<UserInfo> lstFriends, NORDETIATools.commonCallback cbClose = null ) {
        yield return new WaitForSeconds( delay );
        GameObject goDialog = NORDETIATools.createDialogObject( transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogPassFriend, -300, 0.1f );
        goDialog.transform.localScale = Vector3.one;
        DialogPassFriend addFriendComp = goDialog.GetComponent<DialogPassFriend>();
        addFriendComp.Show( stageId,lstFriends, cbClose  );

    }

    public void ShowFriendsInStage( int stageId, bool withMainPlayer ) {
        // Top-screen stages are left as they are. Avatars with goAirPlane set are skipped and not
        // counted, and processing stops after maxCountInStage placed avatars, leaving the rest
        // untouched.
        if( isStageInTopScreen( stageId ) ) {return;}
        List<GameObject> lstAvatar = getAvatarObjectAtStage( stageId );
        if( lstAvatar == null )
            return;

        int idx = 0;
        bool isFirst = false;
        GameObject goFirstPlayer= null;
        foreach( GameObject go in lstAvatar) {
            if (idx >= maxCountInStage) {
                return;
            }
            if( go.GetComponent<PlayerAvatarInfo>().goAirPlane != null ) { continue; }
            go.SetActive( true );
            if( !isFirst) {
                isFirst = true;
               goFirstPlayer = go;
                GameObject parentPos =  _playerMapSceneController._bigMap.GetLevelPosObj( stageId );
                go.transform.position = parentPos.transform.position;
                // With the main player on the stage, the first friend sits at the anchor plus (12,
                // 41, 0) plus (0, 12, 0), that is (12, 53, 0).
                if( withMainPlayer ) {go.transform.localPosition += offectWithMainPlayer; 
                    go.transform.localPosition += new Vector3(0, indexHideOffset, 0);
                }
            } else {
                // Later ones stack on the first by idx times indexHideOffset: idx 2 sits 24 units
                // above it.
                Vector3 localPos = getAvatarPos( goFirstPlayer.transform.localPosition, idx  );
                go.transform.localPosition = localPos;
            }
            idx++;
        }
    }

    public void DelayMoveNextStage( float delay ) {
        Invoke( "MoveMainPlayerToNextStage", delay );
    }

    public void MoveMainPlayerToNextStage() {
       // The main avatar leaves its old stage list, reindexing the rest there; friends at the
       // stage before the new last stage are then laid out without the main player offset.
       int stageID = _goMainPlayerAvatar.GetComponent<PlayerAvatarInfo>().GetStage();
       removeAvatar( _goMainPlayerAvatar, stageID );
       int lastStageId = WZLZDataManager.Instance().GetLastStageId(); 

       ShowFriendsInStage( lastStageId - 1, false );
 
       GameObject parentPos =  _playerMapSceneController._bigMap.GetLevelPosObj( lastStageId );
       // The target local position is found by setting the world position to the anchor and
       // reading it back; the old local position is then restored so the tween starts from it.
       Vector3 curLocalPos = _goMainPlayerAvatar.transform.localPosition;
       _goMainPlayerAvatar.transform.position = parentPos.transform.position;
       Vector3 nextLocalPos = _goMainPlayerAvatar.transform.localPosition;
       _goMainPlayerAvatar.transform.localPosition = curLocalPos;


       _goMainPlayerAvatar.GetComponent<PlayerAvatarInfo>().SetStage(lastStageId );
       // Registering at the new stage before the tween makes it index 0 there while it moves.
       addMainAvatarInDic( _goMainPlayerAvatar, lastStageId );
       // iTween calls playerAvatarMoveOver on this object by name after the 0.8 second linear
       // move.
       iTween.MoveTo( _goMainPlayerAvatar, 
                               iTween.Hash( "position",nextLocalPos,
                                              "islocal", true,
                                              "time", 0.8f,
                                              "easetype", iTween.EaseType.linear,
                                              "oncomplete", "playerAvatarMoveOver",
                                              "oncompletetarget", this.gameObject
                                             )                   
       );
    }

    private void playerAvatarMoveOver() {
        // playAirPlaneIdle runs 1.3 seconds after arrival, and friends at the new stage are laid
        // out with the main player offset.
        Invoke("playAirPlaneIdle", 1.3f);
        int lastStageId = WZLZDataManager.Instance().GetLastStageId();
        ShowFriendsInStage( lastStageId, true );
    }

    public void PlayScrewAnimDelay( float delay, bool speedUp ) {
        // Both paths call by method name after delay seconds, so the two method names must match
        // these strings.
        if( speedUp ) {
           Invoke("playAirPlaneSpeedUp", delay);
        } else {
           Invoke("playAirPlaneIdle", delay);
        }
    }

    private void playAirPlaneSpeedUp() {
        PlayerAvatarInfo playerInfo = _goMainPlayerAvatar.GetComponent<PlayerAvatarInfo>();
        playerInfo.PlayScrewSpeedUp();
    }

    private void playAirPlaneIdle() {
        PlayerAvatarInfo playerInfo = _goMainPlayerAvatar.GetComponent<PlayerAvatarInfo>();
        playerInfo.PlayScrewSlow();
    }

    private GameObject _lastSelectAvatar = null;
    public void OnAvatarClick( GameObject goAvatar ) {
        PlayerAvatarInfo avatarInfo = goAvatar.GetComponent<PlayerAvatarInfo>();
        // The detail state is read before any toggling, so it decides whether this click collapses
        // or fans out the stack.
        bool isshowDetail = avatarInfo.IsShowDetailInfo();
        if( !isshowDetail ) {
            // Clicking a different avatar first collapses the previously opened stack through
            // CanelAvatarDetail, which clears _lastSelectAvatar; the new avatar is recorded only
            // afterwards.
            if( _lastSelectAvatar != null && goAvatar != _lastSelectAvatar ) {
                CanelAvatarDetail();
            }
            _lastSelectAvatar = goAvatar;
        }else {
            _lastSelectAvatar = null;
        }


        int stageId = avatarInfo.GetStage();
        List<GameObject> lstAvatar = getAvatarObjectAtStage( stageId );
        if( lstAvatar == null ) {
            Debug.LogWarning("At Least should have one");
            return;
        }
        bool isCurrentStage = stageId == WZLZDataManager.Instance().GetLastStageId();
        bool isTopStage = isStageInTopScreen( stageId );
        // On the last reached stage when it is also a top-screen stage, index 0 (the main player)
        // moves as its own group, and the rest form a second group whose first member stays in
        // place and anchors the others.
        if( isTopStage && isCurrentStage  ) {
            List<GameObject> lstMainPlayer = new List<GameObject>();
            List<GameObject> lstNormalPlayer = new List<GameObject>();
            for( int i =0; i < lstAvatar.Count; i++) {
                GameObject goAvatarTemp = lstAvatar[i];
                if( 0 ==  i ) {
                    lstMainPlayer.Add( goAvatarTemp );
                } else {
                    lstNormalPlayer.Add( goAvatarTemp );
                }
            }
            if( isshowDetail ) {
                if( lstMainPlayer.Count > 0 ) {
                    moveToHideDetialPos( lstMainPlayer, isCurrentStage, isTopStage );
                }
                if( lstNormalPlayer.Count > 0 ) {
                    moveToHideDetialPos( lstNormalPlayer, isCurrentStage, isTopStage );
                }
            } else {
                if( lstMainPlayer.Count > 0 ) {
                    moveToShowDetailPos( lstMainPlayer, isCurrentStage, isTopStage );
                }
                if( lstNormalPlayer.Count > 0 ) {
                    moveToShowDetailPos( lstNormalPlayer, isCurrentStage, isTopStage );
                }
            }

        } else {
               if( isshowDetail ) {
                   moveToHideDetialPos( lstAvatar, isCurrentStage, isTopStage  );
               }else {
                   moveToShowDetailPos( lstAvatar, isCurrentStage, isTopStage );
               }
        }
    }

    /// <summary>
    /// Re-clicks the last opened avatar; since it shows detail, that click collapses its stack.
    /// </summary>
    public void CanelAvatarDetail() {
        if( _lastSelectAvatar != null ) {
            OnAvatarClick( _lastSelectAvatar );
            _lastSelectAvatar = null;
        }
    }

    /// <summary>
    /// Needs a non-empty list. The first avatar plays its show animation in place; avatar i tweens
    /// over 0.22 seconds to the first's local position plus i times 106 in y (minus on top-screen
    /// stages), plus (12, 41, 0) when withMainPlayer on a normal stage, and starts its animation
    /// after i times 0.1 seconds. Example: i 2 on a normal stage without the main player moves to
    /// 212 units above the first.
    /// </summary>
    private void moveToShowDetailPos( List<GameObject> lstAvatar, bool withMainPlayer, bool isTopStage ) {
        int index = 0;
        GameObject goFirst = lstAvatar[0];
        foreach( GameObject goAvatar in lstAvatar ) {
          PlayerAvatarInfo avatarInfo = goAvatar.GetComponent<PlayerAvatarInfo>();
          int stageId = avatarInfo.GetStage();
          float time = 0.22f;
          if( index == 0 ) {
              avatarInfo.PlayShowDetailAnim();
          } else {
             GameObject parentPos = _playerMapSceneController._bigMap.GetLevelPosObj( stageId );
             Vector3 nextPos = getAvatarPos( goFirst.transform.localPosition, index, true, isTopStage );
             if( withMainPlayer && !isTopStage) {
                 nextPos += offectWithMainPlayer;
             }
            iTween.MoveTo( goAvatar, 
                                    iTween.Hash( "position",nextPos,
                                                    "islocal", true,
                                                    "time", time,
                                                    "easetype", iTween.EaseType.linear
                                                 )                   
            );
            avatarInfo.PlayShowDetailAnim( index * 0.1f );
          }
          index ++;
        }
    }

    /// <summary>
    /// Mirror of moveToShowDetailPos with 12-unit spacing and no animation stagger, collapsing the
    /// stack back.
    /// </summary>
    private void moveToHideDetialPos( List<GameObject> lstAvatar, bool withMainPlayer, bool isTopStage  ) {
        int index = 0;
        GameObject goFirst = lstAvatar[0];
        foreach( GameObject goAvatar in lstAvatar ) {
          PlayerAvatarInfo avatarInfo = goAvatar.GetComponent<PlayerAvatarInfo>();
          int stageId = avatarInfo.GetStage();
          float time = 0.22f;
          if( index == 0 ) {
              avatarInfo.PlayHideDetailAnim();
          } else {
             GameObject parentPos = _playerMapSceneController._bigMap.GetLevelPosObj( stageId );
             Vector3 nextPos = getAvatarPos( goFirst.transform.localPosition, index, false, isTopStage );
             if( withMainPlayer && !isTopStage) {
                 nextPos += offectWithMainPlayer;
             }
            iTween.MoveTo( goAvatar, 
                                    iTween.Hash( "position",nextPos,
                                                    "islocal", true,
                                                    "time", time,
                                                    "easetype", iTween.EaseType.linear
                                                 )                   
            );
            avatarInfo.PlayHideDetailAnim();
          }
          index ++; 
        }
    }


     /// <summary>
     /// The offset is idx times the show or hide spacing along y, added on normal stages and
     /// subtracted on top-screen stages; its z is 0. Example: idx 3 fanned out gives +318 in y, or
     /// -318 on a top-screen stage.
     /// </summary>
     Vector3 getAvatarPos( Vector3 startLocalPos, int idx = 0, bool isShow = false, bool isTopStage  = false) {
        float offset = isShow ?  indexShowOffset : indexHideOffset;
        Vector3 nextOffsetPos = new Vector3( 0, offset * idx );
        Vector3 tmpLocalPos;
        if( !isTopStage ) {
          tmpLocalPos = startLocalPos + nextOffsetPos;
        } else {
          tmpLocalPos = startLocalPos - nextOffsetPos;
        }
        return tmpLocalPos;
     }

}
