/// <summary>
/// Sausage kinds coded zero to four, with None as minus one.
/// </summary>
public enum SausageType
{
	None = -1,
	Smoked = 0,
	Weisswurst = 1,
	Blutwurst = 2,
	FireBoots = 3,
	HoneyBun = 4
}
