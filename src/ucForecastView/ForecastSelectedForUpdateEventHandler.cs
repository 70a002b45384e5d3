#region Using Directives


#endregion

namespace BelneLia.ucForecastView
{
    // Handler for ForecastSelectedForUpdateEvent
    public delegate void ForecastSelectedForUpdateHandler(object sender, ForecastSelectedForUpdateEventArgs e );
}
