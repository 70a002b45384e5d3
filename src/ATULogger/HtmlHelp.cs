// Stand-in for the product's help: neither its compiled help file nor Windows' HTML Help viewer
// exists here, so ShowHelp only tells the user that the topic is not installed.
using System;
using System.Windows.Forms;

namespace BelneLia.ATULogger
{
	/// <summary>
	/// Opens a help topic by its numeric ID.
	/// </summary>
	public static class HtmlHelp
	{
		/// <summary>
		/// Shows a message naming the topic instead of opening it.
		/// </summary>
		public static void ShowHelp(int topicId)
		{
			MessageBox.Show("Help topic " + topicId.ToString() + " is not installed.", "Help");
		}
	}
}
