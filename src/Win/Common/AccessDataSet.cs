namespace ZENLEREX.Win.Common
{
	using System.Data;

	/// <summary>
	/// Builds the requests sent to the web service.
	/// </summary>
	public class AccessDataSet
	{
		/// <summary>
		/// Returns an empty request for the service operation <paramref name="name"/>; the service
		/// reads the operation from the DataSet's name.
		/// </summary>
		public DataSet CreatInDataSet(string name)
		{
			return new DataSet(name);
		}
	}
}
