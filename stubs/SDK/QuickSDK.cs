// Stand-in for the QuickSDK channel payment record (quicksdk.OrderInfo): the goods of an order.
namespace quicksdk
{
	public class OrderInfo
	{
		public string goodsID;
		public string goodsName;
		public string goodsDesc;
		public string quantifier;
		public string extrasParams;
		public int count;
		public double amount;
		public double price;
		public string callbackUrl;
		public string cpOrderID;
	}
}
