/*
 * Handler signature taking the sender and UnitChangedEventArgs.
 */
#region U S I N G   D I R E C T I V E S


#endregion  U S I N G   D I R E C T I V E S

namespace BelneLia.ucForecastView
{
    public delegate void UnitChangedEventHandler(object sender, UnitChangedEventArgs e);
}
