namespace BelneLia.AUCMManager.Forecast
{
	// Handler for ForecastFunctions.Message
	public delegate void MessageHandler(object sender, MessageEventArgs e);
}
