/*
 * Fills one player card on the login scene: a frame sprite for the player's current skin, the
 * avatar, the name, a social-account badge, and star, rainbow and wing counts. SetPlayer does not
 * set the counts; SetStageInfo must be called for those.
 */
using UnityEngine;
using WuZiLianZhu;

public class LoginPlayerInfo : MonoBehaviour 
{
    public PlayerAvatar playerAvatar;       
    public GameObject goWeiboIcon;		    
    public UILabel lblName;                 
    public UISprite spFrame;                
	public UILabel lblStarCount;                
	public UILabel lblRainbowCount;             
	public UILabel lblWingCount;                


    public void SetPlayer(UserInfo userInfo, bool isWeibo)
    {
        spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(userInfo.CrtSkin);

        playerAvatar.SetAvatar(userInfo, true, 220);
        showWeiboIcon( isWeibo );
        lblName.text = userInfo.Name;

    }

    public void SetIsShow( bool flag )
    {
        this.gameObject.SetActive( flag );
    }

    void showWeiboIcon( bool isWeibo )
    {
        goWeiboIcon.SetActive(isWeibo);
    }

	public void SetStageInfo( int star, int rainbow, int wing )
	{
		// Each count shows as "x " plus the number; for example, 12 stars shows "x 12".
		lblStarCount.text = "x " + star;
		lblRainbowCount.text = "x " + rainbow;
		lblWingCount.text = "x " + wing;
	}
}
