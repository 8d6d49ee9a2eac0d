namespace ZENLEREX.Win.UserControl
{
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;

	/// <summary>
	/// The client's button, with its look and the data states in which the form enables it.
	/// </summary>
	public class XPButton : Button
	{
		public emunType.BtnShape BtnShape { get; set; }
		public emunType.XPStyle BtnStyle { get; set; }
		public StaticVariable.TagDataState OperationState { get; set; }
		public bool StateAdd { get; set; }
		public bool StateBrowse { get; set; }
		public bool StateUpdate { get; set; }
	}
}
