namespace ZENLEREX.Win.Common
{
	using System.Windows.Forms;

	/// <summary>
	/// The client's message box.
	/// </summary>
	public class MessageWindow
	{
		/// <summary>Shows the message, modal, and returns the button that was clicked.</summary>
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}
	}
}
