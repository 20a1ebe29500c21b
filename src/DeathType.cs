/// <summary>
/// Ways the player can die, with explicit codes zero to eight.
/// </summary>
public enum DeathType
{
	Burned = 0,
	Diced = 1,
	Sawed = 2,
	Sliced = 3,
	Squashed = 4,
	Hooked = 5,
	Sliced3 = 6,
	Drown = 7,
	WaterStream = 8
}
