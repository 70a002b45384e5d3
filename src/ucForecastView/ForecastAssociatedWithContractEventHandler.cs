#region Using Directives


#endregion

namespace BelneLia.ucForecastView
{
    // Handler for ForecastAssociatedWithContractEvent
    public delegate void ForecastAssociatedWithContractEventHandler(object sender, ForecastAssociatedWithContractEventArgs e );
}
