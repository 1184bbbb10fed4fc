/*
 * Builds and manages one chapter page of a stage map: stage icons placed at position markers, a
 * branch-stage icon, a background image, and a foreground popup with an effect. Init must run
 * first: it stores the chapter and its first stage id, resolves the markers and the branch anchor,
 * and creates the icons once. Later calls refresh lock states, load or free the background, and
 * show or hide the foreground and branch marker. Several steps run through Invoke by method name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class SceneMapChapter : MonoBehaviour {
   
    public delegate void StageClickDelegate(int stage);   
    
    public GameObject goBGCollider;
    public UITexture textureBG;
    public GameObject nodeLevel;

    public UIPopup foreGroundAnim;

    [HideInInspector]
    public List<Transform> lstLevelPos;
    public Transform levelBranchPos;

    public GameObject goEffect;

    public TweenControl animBranchPoint;

    private int _chapter;
    private int _startLevel = 1;
    private int _branchLevelID;

    private float _ballLightInterval = 0.13f;

    /// <summary>
    /// Button callback of the second alert in the playHardOpenAlert chain; Init resets it to null.
    /// </summary>
    private NORDETIATools.commonCallback _hardOpenDone;

    public int ChapterNum {
        get {return _chapter;}
    }

    public void Init( int chapter, int startLevel,
                      GameObject prefabLevelItem, StageClickDelegate cb, StageClickDelegate branchCb )
    {
        _chapter = chapter;
        _startLevel = startLevel;
        _branchLevelID = WZLZConfigManager.sharedConfigManager().GetBranchStageID(_chapter);
        // The markers and the branch anchor must be resolved before createLevelPoint, which places
        // icons at the markers and parents the branch icon under the anchor.
        lstLevelPos = GetLevelList();


        if( levelBranchPos == null ) {
            // Falls back to a child named BranchPos when no anchor is assigned; the anchor must
            // then exist as that child, since createLevelPoint reads it unconditionally.
            levelBranchPos = this.transform.Find( "BranchPos" );
        }

        createLevelPoint( prefabLevelItem, cb, branchCb );

        foreGroundAnim.gameObject.name = "foreGround" + chapter;
        foreGroundAnim.gameObject.SetActive( false );

        goEffect.SetActive( false );

        _hardOpenDone = null;
    }
    /// <summary>
    /// Returns the direct children of NodeLevelPos in hierarchy order; that order decides which
    /// stage id each marker gets.
    /// </summary>
    public List<Transform> GetLevelList() {
        List<Transform> lstPos = new List<Transform>();
        Transform parentPos = transform.Find( "NodeLevelPos" );
        
        foreach( Transform pos in parentPos ) {
            lstPos.Add( pos );
        }
        return lstPos;
    }

    public void ShowChapterUI( GameObject prefabLevelItem, StageClickDelegate cb ,StageClickDelegate branchCb)
    {
        // The background loads only when none is present, so repeated calls reuse it until
        // ClearChapterUI frees it.
        if( textureBG.mainTexture == null ) {
            SetBG();
        }
        RefreshStageUnLock();
    }

    private void createLevelPoint( GameObject prefabLevelItem, StageClickDelegate cb,
                                   StageClickDelegate branchCb ) {
        int lastLevelID = WZLZDataManager.Instance().GetLastStageId();

        // Icons are built only while nodeLevel is empty, so a second Init adds none. Example:
        // _startLevel 16 with 15 markers gives ItemLevel16 through ItemLevel30.
        if( nodeLevel.transform.childCount < 1 ) {
            int id = _startLevel;

            foreach( Transform pos in lstLevelPos ) {
                WZLZStageRecord stageRecord = WZLZDataManager.Instance().GetStageRecord(id);

                GameObject goLevel = NGUITools.AddChild( nodeLevel, prefabLevelItem );
                goLevel.name = "ItemLevel"+id;
                goLevel.transform.localPosition = pos.localPosition;
                StageIcon2D stageItem = goLevel.GetComponent<StageIcon2D>();
                stageItem.SetStageId( id );
                stageItem.Init( lastLevelID, stageRecord, cb );
                id++;
            }
        }
          
        // Chapter 1 never gets a branch icon; other chapters get one built once, and the branch
        // marker shows only when that icon reports the branch active.
        if( levelBranchPos.transform.childCount < 1 && _chapter != 1 ) {

            GameObject goBranch = NGUITools.AddChild( levelBranchPos.gameObject, prefabLevelItem );
            goBranch.transform.localPosition = Vector3.one;
            StageIcon2D branchStageItem = goBranch.GetComponent<StageIcon2D>();
            branchStageItem.SetNewBranch( _chapter, _branchLevelID, branchCb );

            if (branchStageItem.BranchIsActive(_chapter))
            {
                ShowBranchPoint(true);
            }
            else
            {
                ShowBranchPoint(false);
            }
        }

    }

    public bool BranchIsOpen() {
        int lastLevelID = WZLZDataManager.Instance().GetLastStageId();
        // True once the last stage reached lies beyond this chapter's final stage; e.g. with
        // ChapterLevelCount 15, chapter 2 opens at last stage id 31.
        return lastLevelID > _chapter * WZLZDefine.ChapterLevelCount;
    }

    /// <summary>
    /// NewBranchOpen runs by name after delayOpen seconds and needs a branch icon to exist, which
    /// chapter 1 lacks.
    /// </summary>
    public void NewBranchOpenDelay( float delayOpen ) {
        Invoke("NewBranchOpen", delayOpen);
    }

    public void NewBranchOpen() {
        StageIcon2D branchComp = GetBranchComp();
        branchComp.PlayBranchChange(null);
   }

    /// <summary>
    /// Linear scan of the stage icons; returns the first whose _stageId matches, or null when none
    /// does.
    /// </summary>
    public StageIcon2D GetStageComp( int stageID ) {
        foreach( Transform tf in nodeLevel.transform ) {
            StageIcon2D stageComp = tf.GetComponent<StageIcon2D>();

            if( tf.GetComponent<StageIcon2D>()._stageId == stageID ) {
               return stageComp;
            }
        }
        return null;
    }

    public StageIcon2D GetBranchComp() {
        foreach( Transform tf in levelBranchPos.transform ) {
            StageIcon2D branchComp = tf.GetComponent<StageIcon2D>();
            if( branchComp != null ) {
                return branchComp;
            }
        }
        return null;
    }

    public void RefreshBranchIcon(StageClickDelegate branchCb ) {
        StageIcon2D branchComp = GetBranchComp();
        branchComp.SetNewBranch( _chapter, _branchLevelID, branchCb );
    }

    public void  RefreshStageUnLock() {
        // Counting from _startLevel pairs each icon with its build-time id only while nodeLevel's
        // children keep creation order; the id advances even past a child without StageIcon2D.
        int id = _startLevel;
        foreach( Transform tf in nodeLevel.transform ) {
            StageIcon2D stageComp = tf.GetComponent<StageIcon2D>();

            if( stageComp != null ) {
                    stageComp.ShowStageLock( id );
            }
            id++;
        }
    }

    public void SetBG() {
        if (textureBG.mainTexture == null)
        {
            // The image key is Chapter plus the number, e.g. Chapter3; MakePixelPerfect then sizes
            // the widget from the texture.
            StreamingAssetsHelper.sharedHelperr().SetImage("Chapter" + _chapter, textureBG, false);
            textureBG.MakePixelPerfect();
        }
    }

    public void ClearChapterUI() {
       if( textureBG != null ) {
           Destroy(textureBG.mainTexture);
           textureBG.mainTexture = null;
       }
       foreGroundAnim.gameObject.SetActive( false );
    }

    private IEnumerator LoadTexture(string url, System.Action<Texture2D> cb) {
        string filePath = "file:///" + Application.streamingAssetsPath + "/" + url;
        WWW www = new WWW( filePath );
        while( !www.isDone ) {}
        yield return www;
        if( www.texture != null ) {
            cb( www.texture );
        } else {
            Debug.LogError( "Null" );
        }
    }

      public void OpenForeGround(Transform parent) {
        foreGroundAnim.gameObject.transform.parent = parent;
        foreGroundAnim.gameObject.SetActive(true);
        foreGroundAnim.Open(0.35f, false);
        goEffect.SetActive( true );
      }

      public void CloseForeGround( bool playAnim ) {
          // The effect is hidden on both paths; only the popup's close is animated when playAnim
          // is set.
          if( playAnim ) {
                foreGroundAnim.Close( 0.3f, false );
          } else {
             foreGroundAnim.gameObject.SetActive( false );
          }
          goEffect.SetActive( false );
      }

#region BranchPoint Animation
     public void PlayBranchPointDelay( float delayOpen ) {
        Invoke("PlayBranchPoint", delayOpen);
     }

     public void PlayBranchPoint() {
        if( animBranchPoint != null ) {
            animBranchPoint.gameObject.SetActive( true );
            animBranchPoint.Open();
        }
     }

     public void ShowBranchPoint( bool isActive ) {
         animBranchPoint.gameObject.SetActive( isActive );
     }
 #endregion

     public void PlayHardOpen( NORDETIATools.commonCallback hardOpenDone ) {
     }

     private void playHardOpenAlert() {
         // Two alerts run in sequence: this one's button opens playBranchOpenAlert, whose button
         // calls _hardOpenDone. Both show text 190 as the message and differ only in button text.
         string hardMsg = LocalTextManager.SharedTextManager().GetText( 190 );
         string buttonMsg = LocalTextManager.SharedTextManager().GetText( 192 );
         GameObject goAlert =  WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert( this.transform.gameObject );
         goAlert.GetComponent<DialogAlert>().Show( hardMsg, buttonMsg, playBranchOpenAlert,
                                                           null, false, 1.2f );
     }

     private void playBranchOpenAlert() {
         string hardMsg = LocalTextManager.SharedTextManager().GetText( 190 );
         string buttonMsg = LocalTextManager.SharedTextManager().GetText( 193 );
         GameObject goAlert =  WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert( this.transform.gameObject );
         goAlert.GetComponent<DialogAlert>().Show( hardMsg, buttonMsg, _hardOpenDone,
                                                           null, false, 1.2f );
     }
}
