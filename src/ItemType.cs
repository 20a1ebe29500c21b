/// <summary>
/// Item kinds coded zero to five, with None as minus one.
/// </summary>
public enum ItemType
{
	None = -1,
	Coin = 0,
	CoinSpecial = 1,
	Bun = 2,
	Fridge = 3,
	Enlarge = 4,
	Shrink = 5
}
