/*
 * Handler signature that passes a bare bool flag saying whether a save is required.
 */
#region Using Directives


#endregion

namespace BelneLia.ucForecastView
{
    public delegate void SaveRequiredEventHandler(object sender, bool bSaveRequired);
}
