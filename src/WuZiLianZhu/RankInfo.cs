/*
 * Groups a user with that user's friend, province and country rank numbers.
 */
namespace WuZiLianZhu
{
    public class RankInfo
    {
        public UserInfo UserInfo;
        public int FriendRank;
        public int ProvinceRank;
        public int CountryRank;

        public RankInfo()
        {
        }
    }
}
