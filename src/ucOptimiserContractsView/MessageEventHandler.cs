#region Using Directives


#endregion Using Directives

namespace BelneLia.ucOptimiserContractsView
{
    // Handler for MessageEvent
    public delegate void MessageEventHandler(object sender, BelneLia.AUCMManager.MessageEventArgs e);
}
