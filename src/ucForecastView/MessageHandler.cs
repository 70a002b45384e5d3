#region U S I N G   D I R E C T I V E S


#endregion U S I N G   D I R E C T I V E S

namespace BelneLia.ucForecastView
{
    /// <summary>
    /// Message args come from the AUCMManager namespace, the same ones the optimiser view's
    /// handler uses.
    /// </summary>
    public delegate void MessageHandler(object Sender, BelneLia.AUCMManager.MessageEventArgs e);
}
