#region Using Directives


#endregion

namespace BelneLia.ucOptimiserContractsView
{
    // Handler for ContractSelectedEvent
    public delegate void ContractSelectedEventHandler(object sender, ContractSelectedEventArgs e);
}
