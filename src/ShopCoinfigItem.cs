/// <summary>
/// Holds an int coin and three strings that start empty; givCoin is a string, not a number.
/// </summary>
public class ShopCoinfigItem
{
	public int coin;

	public string name = string.Empty;

	public string givCoin = string.Empty;

	public string icon = string.Empty;
}
