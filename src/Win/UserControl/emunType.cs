namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// The looks of the client's controls.
	/// </summary>
	public class emunType
	{
		/// <summary>The outline of an XPButton.</summary>
		public enum BtnShape
		{
			Rectangle
		}

		/// <summary>The colour scheme of an XPButton.</summary>
		public enum XPStyle
		{
			Default,
			Word
		}
	}
}
