/// <summary>
/// Store products coded zero to two, with None as minus one.
/// </summary>
public enum PurchasableItem
{
	None = -1,
	CoinsSmall = 0,
	CoinsLarge = 1,
	AdRemover = 2
}
