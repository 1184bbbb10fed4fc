/*
 * A Weibo sign-in result: success flag, error text, token and expiry tick count.
 */
using WuZiLianZhu;

public class WeiboResultBase : ISNSResult
{
    public bool IsSuccess { get; set; }
    public string strErr { get; set; }
    public string Token { get; set; }
    public long ExpireTime { get; set; }
}
