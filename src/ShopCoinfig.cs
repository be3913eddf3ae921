/*
 * Pairs an info string with a list of ShopCoinfigItem entries; both start empty, not null.
 */
using System.Collections.Generic;

public class ShopCoinfig
{
	public string info = string.Empty;

	/// <summary>
	/// The list is created up front, so items can be added without a null check.
	/// </summary>
	public List<ShopCoinfigItem> list = new List<ShopCoinfigItem>();
}
