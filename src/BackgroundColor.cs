/// <summary>
/// Background colours coded zero to three, with None as minus one.
/// </summary>
public enum BackgroundColor
{
	None = -1,
	Blue = 0,
	Brown = 1,
	Pink = 2,
	Purple = 3,
}
