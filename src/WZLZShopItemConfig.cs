/// <summary>
/// Plain row of the shop table: which item is sold, its type and its price.
/// </summary>
public class WZLZShopItemConfig {
	public int id;
	public int itemID;
	public int type;
	public int price;
}
