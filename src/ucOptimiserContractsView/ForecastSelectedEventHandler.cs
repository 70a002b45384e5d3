#region Using Directives



#endregion Using Directives

namespace BelneLia.ucOptimiserContractsView
{
    // Handler for ForecastSelectedEvent
    public delegate void ForecastSelectedEventHandler(object sender, ForecastSelectedEventArgs e);
}
