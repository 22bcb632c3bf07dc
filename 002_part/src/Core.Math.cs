using UnityEngine;

public static partial class Zentavio
{
    public static void EnsureMinMax(ref int min, ref int max)
    {
        if(min > max) { int tmp = min; min = max; max = tmp; }
    }
    public static void EnsureMinMax(ref float min, ref float max)
    {
        if(min > max) { float tmp = min; min = max; max = tmp; }
    }
    /// <summary>
    /// Wraps value into [min, max] by whole steps of the range, e.g. 370 in [0, 360] gives 10.
    /// Loops once per step, so a value far outside is slow.
    /// </summary>
    public static float SClamp(float value, float min, float max)
    {
        EnsureMinMax(ref min, ref max);
        float range = max - min;
        // An empty range would loop forever, so value is returned unchanged.
        if (range == 0)
        {
            return value;
        }
        while (value > max) { value -= range; }
        while (value < min) { value += range; }
        return value;
    }
    /// <summary>
    /// Returns 0 when either input is zero.
    /// </summary>
    public static float Div(float a, float b)
    {
        float p, q;
        return DivMod(a, b, out p, out q) ? p : 0;
    }
    public static float Mod(float a, float b)
    {
        float p, q;
        return DivMod(a, b, out p, out q) ? q : 0;
    }
    /// <summary>
    /// Truncating division on magnitudes, with the sign of the product put back on div and the
    /// sign of the dividend on mod: DivMod(-7, 2) gives div -3, mod -1, and DivMod(7, -2) gives
    /// div -3, mod 1.
    /// </summary>
    public static bool DivMod(float a, float b, out float div, out float mod)
    {
        float dividend = a;
        float signe = Sign(ref a, ref b);
        if (signe == 0)
        {
            div = float.NaN;
            mod = float.NaN;
            return false;
        }
        // The remainder of the magnitudes is exact, and the quotient is the whole number of
        // divisors left once it is taken off.
        mod = a % b;
        div = System.MathF.Round((a - mod) / b);
        if(signe < 0)
        {
            div = -div;
        }
        if(dividend < 0)
        {
            mod = -mod;
        }
        return true;
    }
    /// <summary>
    /// Makes a and b non-negative in place and returns the sign of their product, or 0 if either is
    /// zero.
    /// </summary>
    public static float Sign(ref float a, ref float b)
    {
        if((a == 0) || (b == 0))
        {
            return 0;
        }
        if(a > 0)
        {
            if(b > 0)
            {
                return +1;
            }
            b = -b;
            return -1;
        }
        else
        {
            a = -a;
            if(b > 0)
            {
                return -1;
            }
            b = -b;
            return +1;
        }
    }
}
