/// <summary>
/// Debug actions coded zero to twelve, where None, zero, selects no action.
/// </summary>
public enum DebugItemOptions
{
	None = 0,
	ResetBestScore = 1,
	ResetRateUs = 2,
	ResetPlayerPrefs = 3,
	LockAll = 4,
	LockGameModes = 5,
	LockAllSkins = 6,
	UnlockAll = 7,
	UnlockGameModes = 8,
	UnlockSkins = 9,
	ResetCoins = 10,
	Give1000Coins = 11,
	Give5000Coins = 12
}
