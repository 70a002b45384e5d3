#region Using Directives


#endregion

namespace BelneLia.ucForecastView
{
    // Handler for ForecastValidateEvent
    public delegate void ForecastValidateEventhandler(object sender, ForecastValidateEventArgs e );
}
