using System.Globalization;

public static partial class Zentavio
{
    /// <summary>
    /// English culture parsing format
    /// </summary>
    public static CultureInfo EnglishCulture { get; } = CultureInfo.GetCultureInfo("EN-US");
    /// <summary>
    /// Float parsing style
    /// </summary>
    public const NumberStyles FloatStyle = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign;
}
