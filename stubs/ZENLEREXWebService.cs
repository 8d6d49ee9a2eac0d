// Stand-in for the ZENLEREX web service, a server that can't be had here. It loads its data from
// ZENLEREXWebService.xml beside the program, keeps it in memory for the life of the program, does
// the warehouse module's work on it and answers with new tables.
namespace ZENLEREX.WebService
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.Linq;

	public class ZENLEREXWebService
	{
		private readonly DataSet data = new DataSet();

		public ZENLEREXWebService()
		{
			data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENLEREXWebService.xml"));
		}

		/// <summary>
		/// Runs the operation that the request is named after. On a refusal it changes nothing,
		/// returns false and puts the reason into the first row of the table Exception.
		/// </summary>
		public bool Execute(DataSet request, ref DataSet result)
		{
			result = new DataSet();
			DataTable command = request.Tables["DisposeWareHouse"];
			string refusal;
			switch(request.DataSetName)
			{
				case "Kf_StartCheck_WareHouse":
					StartCheckWareHouse(Value(request.Tables["QueryCondition"], "FieldName", "Maker"), result);
					refusal = null;
					break;
				case "Kf_EndCheck_WareHouse":
					EndCheckWareHouse(Value(request.Tables["QueryCondition"], "FieldName", "Maker"), result);
					refusal = null;
					break;
				case "Kf_StartCheck_Check":
					refusal = DisposeWareHouse(command, w => null, w => w["StartCheck"] = "True");
					break;
				case "Kf_StartCheck_NoCheck":
					refusal = DisposeWareHouse(command, w => Latest(w) < 0 ? null : w["WareHouseName"] + "月末已结帐,期初不允许恢复结帐！",
						w => w["StartCheck"] = "False");
					break;
				case "Kf_EndCheck_Check":
					refusal = DisposeWareHouse(command, w => (string)w["StartCheck"] != "True" ? w["WareHouseName"] + "期初未结帐！"
						: Latest(w) + 1 != Period(command) ? w["WareHouseName"] + "的当前会计期间不是" + PeriodText(command) + "！" : null,
						w => data.Tables["EndCheck"].Rows.Add(w["WareHouseCode"], Value(command, "Name", "KjYear"), Value(command, "Name", "Period")));
					break;
				case "Kf_EndCheck_NoCheck":
					refusal = DisposeWareHouse(command, w => Latest(w) < 0 || Latest(w) != Period(command) ? w["WareHouseName"] + "最后结帐的会计期间不是" + PeriodText(command) + "！" : null,
						w => data.Tables["EndCheck"].Rows.Remove(Closings(w).First(c => PeriodIndex(c) == Period(command))));
					break;
				default:
					refusal = "未知的操作：" + request.DataSetName;
					break;
			}
			if(refusal == null)
				return true;
			result.Tables.Add("Exception").Columns.Add("Message");
			result.Tables["Exception"].Rows.Add(refusal);
			return false;
		}

		private void StartCheckWareHouse(string maker, DataSet result)
		{
			IEnumerable<DataRow> wareHouses = WareHouses(maker);
			result.Tables.Add(WareHouseTable("DisposeWareHouseNo", wareHouses.Where(w => (string)w["StartCheck"] != "True")));
			result.Tables.Add(WareHouseTable("DisposeWareHouseYes", wareHouses.Where(w => (string)w["StartCheck"] == "True")));
		}

		/// <summary>
		/// A warehouse's open period follows its latest closing. The current period is the earliest
		/// open one among the warehouses whose opening is closed, the closed period the latest closed one.
		/// </summary>
		private void EndCheckWareHouse(string maker, DataSet result)
		{
			List<DataRow> wareHouses = WareHouses(maker).Where(w => (string)w["StartCheck"] == "True").ToList();
			int now = wareHouses.Count == 0 ? -1 : wareHouses.Min(w => Latest(w) + 1);
			int check = wareHouses.Count == 0 ? -1 : wareHouses.Max(w => Latest(w));
			result.Tables.Add(WareHouseTable("DisposeWareHouseNo", wareHouses.Where(w => Latest(w) + 1 == now)));
			result.Tables.Add(WareHouseTable("DisposeWareHouseYes", wareHouses.Where(w => check >= 0 && Latest(w) == check)));
			if(now >= 0 && now < data.Tables["KjQj"].Rows.Count)
				result.Tables.Add(PeriodTable("NowKjQj", now));
			if(check >= 0)
				result.Tables.Add(PeriodTable("CheckKjQj", check));
		}

		/// <summary>
		/// Applies the change to each warehouse of the list "WareHouse" (codes joined by commas), but
		/// only when none of them is refused.
		/// </summary>
		private string DisposeWareHouse(DataTable command, Func<DataRow, string> refusal, Action<DataRow> change)
		{
			List<DataRow> wareHouses = new List<DataRow>();
			foreach(string code in Value(command, "Name", "WareHouse").Split(','))
			{
				DataRow wareHouse = data.Tables["WareHouse"].Rows.Cast<DataRow>().FirstOrDefault(w => (string)w["WareHouseCode"] == code);
				string why = wareHouse == null ? "仓库" + code + "不存在！" : refusal(wareHouse);
				if(why != null)
					return why;
				wareHouses.Add(wareHouse);
			}
			wareHouses.ForEach(change);
			return null;
		}

		private IEnumerable<DataRow> WareHouses(string maker)
		{
			return data.Tables["WareHouse"].Rows.Cast<DataRow>().Where(w => (string)w["Maker"] == maker);
		}

		private IEnumerable<DataRow> Closings(DataRow wareHouse)
		{
			return data.Tables["EndCheck"].Rows.Cast<DataRow>().Where(c => (string)c["WareHouseCode"] == (string)wareHouse["WareHouseCode"]);
		}

		/// <summary>The index of the warehouse's latest closed period; -1 when it has none.</summary>
		private int Latest(DataRow wareHouse)
		{
			return Closings(wareHouse).Select(PeriodIndex).DefaultIfEmpty(-1).Max();
		}

		/// <summary>The index of the row's period (columns KjYear and Period); -1 when there is none.</summary>
		private int PeriodIndex(DataRow row)
		{
			return PeriodIndex((string)row["KjYear"], (string)row["Period"]);
		}

		private int PeriodIndex(string kjYear, string period)
		{
			DataRowCollection periods = data.Tables["KjQj"].Rows;
			for(int i = 0; i < periods.Count; i++)
				if((string)periods[i]["KjYear"] == kjYear && (string)periods[i]["Period"] == period)
					return i;
			return -1;
		}

		/// <summary>The index of the period that the command sends.</summary>
		private int Period(DataTable command)
		{
			return PeriodIndex(Value(command, "Name", "KjYear"), Value(command, "Name", "Period"));
		}

		private static string PeriodText(DataTable command)
		{
			return Value(command, "Name", "KjYear") + "年" + Value(command, "Name", "Period") + "期";
		}

		private static string Value(DataTable table, string keyColumn, string key)
		{
			return (string)table.Rows.Cast<DataRow>().First(r => (string)r[keyColumn] == key)["Value"];
		}

		private static DataTable WareHouseTable(string name, IEnumerable<DataRow> wareHouses)
		{
			DataTable table = new DataTable(name);
			table.Columns.Add("Select", typeof(bool));
			table.Columns.Add("WareHouseCode");
			table.Columns.Add("WareHouseName");
			foreach(DataRow w in wareHouses)
				table.Rows.Add(false, w["WareHouseCode"], w["WareHouseName"]);
			return table;
		}

		private DataTable PeriodTable(string name, int index)
		{
			DataTable table = data.Tables["KjQj"].Clone();
			table.TableName = name;
			table.ImportRow(data.Tables["KjQj"].Rows[index]);
			return table;
		}
	}
}
