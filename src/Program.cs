/*
 * Needs a form class name and an operator code; stores the code and a newly loaded service in the
 * shared settings, then builds and runs that form.
 */
namespace ZENLEREX.Client.Kf
{
	using System;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;

	/// <summary>
	/// Starts one form of the warehouse module: Kf.exe FormName OperatorCode.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.Error.WriteLine("usage: mono Kf.exe Kf_StartCheck|Kf_EndCheck OperatorCode");
				return 1;
			}
			StaticVariable.OperationUserCode = args[1];
			StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService();
			Application.Run((Form)Activator.CreateInstance(Type.GetType("ZENLEREX.Client.Kf." + args[0], true)));
			return 0;
		}
	}
}
