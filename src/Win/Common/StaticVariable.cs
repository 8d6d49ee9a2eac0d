namespace ZENLEREX.Win.Common
{
	using ZENLEREX.WebService;

	/// <summary>
	/// The client's settings, shared by every form.
	/// </summary>
	public class StaticVariable
	{
		/// <summary>The caption of every message box.</summary>
		public static string MessageBoxTitle = "ZENLEREX";
		/// <summary>The logged-in operator's code.</summary>
		public static string OperationUserCode = string.Empty;
		/// <summary>The web service that every request goes through.</summary>
		public static ZENLEREXWebService sZENLEREXWebService;

		/// <summary>The state of a form's data, which decides the buttons that are enabled.</summary>
		public enum TagDataState
		{
			Browse = 0
		}
	}
}
