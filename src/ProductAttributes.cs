/// <summary>
/// Product-wide settings; the two flags are changeable statics, not constants.
/// </summary>
internal class ProductAttributes
{
    #region Constant
    public const string sRegistrySettingLocation = @"Software\Belnelia\Aspen Utilities\";
    public const string sProductVersion = "38.0";
    public const string ExternalVersion = "V12";
    public static bool bProductIsECM = false;
    public static bool bProductIsAUP = true;
    #endregion
}
