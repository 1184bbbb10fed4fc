/*
 * Draws one level leaderboard row: a flag sprite for ranks 1 to 3 or a number otherwise, the
 * player's name, and their star, rainbow and wing counts. The viewer's row is tinted yellow. The
 * avatar frame is set at once and the avatar is built 0.05 s later through a named Invoke, using
 * the user stored by Show.
 */
using UnityEngine;
using WuZiLianZhu;

public class NewRankItem : MonoBehaviour 
{
	public UISprite spFlag;
	public UILabel lblRank;
	public UISprite spBG;
	public UISprite spFrame;
	public GameObject nodeHead;
	public UILabel lblName;
	public UILabel lblStarCount;
	public UILabel lblRainbowCount;
	public UILabel lblWingCount;
	
	UserInfo _userInfo;
	
	public void Show(UserInfo user, int thisRank, bool isMyRank)
	{
		_userInfo = user;

		spFrame.spriteName = BoardSkinManager.Instance().GetAvatarSpriteName(user.CrtSkin);
		// Found by name; the delayed call reads _userInfo when it fires, so a second Show within
		// 0.05 s builds the newer user's avatar.
		Invoke("delayCreateAvatar", 0.05f);

		SetRankBG(isMyRank);
		setRankNum(thisRank);	
		lblName.text = user.Name;
		lblStarCount.text = user.StarCount.ToString();
		lblRainbowCount.text = user.RainbowCount.ToString();
		lblWingCount.text = user.WingCount.ToString();
	}
	
	void delayCreateAvatar()
	{
		createAvatar(_userInfo);
	}
	
    private void createAvatar(UserInfo user)
    {
        // Clears the head node first so repeated builds leave one avatar.
        NGUITools.DestroyChildren(nodeHead.transform);
        GameObject obj = WZLZSpriteFactory.sharedPrefabManager().CreatePlayerAvatar(nodeHead);
        PlayerAvatar pavatar = obj.GetComponent<PlayerAvatar>();
        pavatar.SetAvatar(user, false, 118, 11);
    }
	
	public void SetRankBG(bool isMyRank)
	{
		if (isMyRank)
		{
			// Other rows are set back to white so a reused row loses the highlight.
			spBG.color = Color.yellow;
		}
		else 
		{
			spBG.color = Color.white;
		}
	}
	
    private void setRankNum(int rank)
	{
		// Ranks 1 to 3 use Flag1 to Flag3. Every other value shows its number, so rank 12 shows
		// "12".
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
}
