#region U S I N G   D I R E C T I V E S


#endregion U S I N G   D I R E C T I V E S

namespace BelneLia.ucForecastView
{
    /// <summary>
    /// Message args come from the AUContractManagement namespace, not the AUCMManager one used by
    /// the optimiser view's handler.
    /// </summary>
    public delegate void MessageHandler(object Sender, BelneLia.AUContractManagement.MessageEventArgs e);
}
