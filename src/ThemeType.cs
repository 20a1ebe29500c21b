/// <summary>
/// Themes coded zero and one; here None is two, after the real themes, not minus one.
/// </summary>
public enum ThemeType
{
	Kitchen = 0, 
	Garden = 1,
	None = 2
}
