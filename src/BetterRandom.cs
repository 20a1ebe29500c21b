using System.Security.Cryptography;

public static class BetterRandom
{
    private static readonly RNGCryptoServiceProvider _generator = new RNGCryptoServiceProvider();

    /// <summary>
    /// Uses one random byte, so there are only 256 outcomes and the spread is not quite even. For
    /// 1..6: byte 255 gives a multiplier just under 1, floor(5.99) = 5, and the result is 6.
    /// </summary>
    public static int between(int minimumValue, int maximumValue)
    {
        byte[] randomNumber = new byte[1];

        _generator.GetBytes(randomNumber);

        double asciiValueOfRandomCharacter = System.Convert.ToDouble(randomNumber[0]);

        // We are using Math.Max, and subtracting 0.00000000001, 
        // to ensure "multiplier" will always be between 0.0 and .99999999999
        // Otherwise, it's possible for it to be "1", which causes problems in our rounding.
        double multiplier = System.Math.Max(0, (asciiValueOfRandomCharacter / 255d) - 0.00000000001d);

        // We need to add one to the range, to allow for the rounding done with Math.Floor
        int range = maximumValue - minimumValue + 1;

        double randomValueInRange = System.Math.Floor(multiplier * range);

        return (int)(minimumValue + randomValueInRange);
    }
}
