/*
 * Fills a ranking row's rank, name and score labels, each only when assigned, and copies the
 * avatar's texture only when both avatar textures exist.
 */
using UnityEngine;

public class RankItem : MonoBehaviour {

    public UILabel lblRank;
    public UILabel lblName;
    public UILabel lblScore;
    public UITexture texAvatar;

    public void Init(int rank, string name, int score, UITexture avatar = null)
    {
        if (lblRank != null)
        {
            // Concatenating with an empty string turns the number into label text.
            lblRank.text = "" + rank;
        }
        if (lblName != null)
        {
            lblName.text = name;
        }
        if (lblScore != null)
        {
            lblScore.text = "" + score;
        }

        if (texAvatar != null && avatar != null)
        {
            texAvatar.mainTexture = avatar.mainTexture;
        }
    }
}
