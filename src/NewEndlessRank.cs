/*
 * Draws one endless-mode leaderboard row: a flag sprite for ranks 1 to 3 or a number otherwise,
 * the player's name, a localized label followed by the score, and a tinted background for the
 * viewer's own row. The avatar frame is set at once and the avatar itself is built 0.05 s later
 * through a named Invoke.
 */
using UnityEngine;
using WuZiLianZhu;

public class NewEndlessRank : MonoBehaviour 
{
	public UISprite spBG;
	public UISprite spFlag;
	public UILabel lblRank;
	public UISprite spFrame;
	public GameObject nodeHead;
	public UILabel lblName;
	public UILabel lblScore;
	
	UserInfo _userInfo;
	
	public void Show(UserInfo user, int score, int thisRank, bool isMyRank)
	{
		_userInfo = user;
		
		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(user.CrtSkin);
		// Invoke is found by name, so delayCreateAvatar must keep its name. The avatar is built
		// from _userInfo as it is when the timer fires.
		Invoke("delayCreateAvatar", 0.05f);

		setRankNum(thisRank);
		lblName.text = user.Name;
		lblScore.text = LocalTextManager.SharedTextManager().GetText(713) + score.ToString();
		
		SetRankBG(isMyRank);
	}
	
	void delayCreateAvatar()
	{
		createAvatar(_userInfo);
	}
	
    private void createAvatar(UserInfo user)
    {
        // Removes any earlier avatar, so a reused row holds exactly one.
        NGUITools.DestroyChildren(nodeHead.transform);
        GameObject obj = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(nodeHead);
        PlayerAvatar pavatar = obj.GetComponent<PlayerAvatar>();
        pavatar.SetAvatar(user, false, 118, 11);
    }

    private void setRankNum(int rank)
	{
		// Only ranks 1, 2 and 3 get a flag sprite. Any other value, including 0 or a negative
		// number, is shown as plain text, for example rank 7 shows "7".
		if (rank == 1)
		{
			spFlag.spriteName = "Flag1";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else if (rank == 2)
		{
			spFlag.spriteName = "Flag2";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else if (rank == 3)
		{
			spFlag.spriteName = "Flag3";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else 
		{
			lblRank.text = rank.ToString();
			spFlag.gameObject.SetActive(false);
			lblRank.gameObject.SetActive(true);
		}
	}
	
	public void SetRankBG(bool isMyRank)
	{
		if (isMyRank)
		{
			// Pale yellow tint for the viewer's row. Every other row is reset to white, so reused
			// rows don't keep the tint.
			spBG.color = new Color(1.0f, 1.0f, 0.77f, 1.0f);
		}
		else 
		{
			spBG.color = Color.white;
		}
	}
}
