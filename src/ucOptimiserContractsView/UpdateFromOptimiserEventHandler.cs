#region Using Directives


#endregion

namespace BelneLia.ucOptimiserContractsView 
{
    // Handler for UpdateFromOptimiserEvent
    public delegate void UpdateFromOptimiserEventHandler(object sender, UpdateFromAUEventArgs e);
}
