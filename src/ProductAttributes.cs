/// <summary>
/// Product-wide settings; the product version (set by the program at its start) and the two flags
/// are changeable statics, not constants.
/// </summary>
internal class ProductAttributes
{
    #region Constant
    public const string sRegistrySettingLocation = @"Software\Belnelia\Aspen Utilities\";
    public static string sProductVersion = "38.0";
    public const string ExternalVersion = "V12";
    public static bool bProductIsECM = false;
    public static bool bProductIsAUP = true;
    #endregion
}
