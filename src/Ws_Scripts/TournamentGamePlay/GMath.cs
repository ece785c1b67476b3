using System;

public static class GMath
{
    /// <summary>
    /// A gold amount rounded to the nearest hundred
    /// </summary>
    public static int Round(int value)
    {
        return (int)Math.Round(value / 100.0, MidpointRounding.AwayFromZero) * 100;
    }
}
