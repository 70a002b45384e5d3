/*
 * Handler signature taking the sender and TierSelectedForLimitEventArgs.
 */
namespace BelneLia.ucForecastView
{
    public delegate void TierSelectedForLimitEventHandler(object sender, TierSelectedForLimitEventArgs e);
}
