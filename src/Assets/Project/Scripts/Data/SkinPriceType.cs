/*
 * Three ways a skin can be priced, implicitly numbered zero to two.
 */
namespace Assets.Project.Scripts.Data
{
	public enum SkinPriceType
    {
        Coins,
        Achievement,
        IAP
    }
}
