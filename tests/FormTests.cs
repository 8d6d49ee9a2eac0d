/*
 * Drives the two warehouse forms through their grids, tabs and buttons, checking the warehouse
 * codes listed, the period label, which button shows and the message each click raises. Controls
 * are found by name through FindControl, and grid rows are read in the grid's numbering with the
 * header as row 0. Double-clicks go through Control's protected OnDoubleClick, and message boxes
 * are caught by a timer. The settings are static, so the assembly attribute turns off parallel
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Kf;
using ZENLEREX.WebService;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZENLEREX.Client.Kf.Tests
{
	/// <summary>
	/// Each test opens a form as Program does, on a fresh stand-in service, and drives it as a user.
	/// </summary>
	public class FormTests : IDisposable
	{
		private FrmQueryConditionInput form;

		private void Open<T>(string operatorCode) where T : FrmQueryConditionInput, new()
		{
			// Disposing first lets one test open a second form, as EndCheck_Open does for operator
			// 0002.
			Dispose();
			StaticVariable.OperationUserCode = operatorCode;
			// Set before new T(), so the form starts with this operator and a service freshly read
			// from its file, untouched by earlier tests.
			StaticVariable.sZENLEREXWebService = new ZENLEREXWebService();
			form = new T();
			form.Show();
		}

		public void Dispose()
		{
			if(form != null)
				form.Dispose();
		}

		private GridInput Grid(string name)
		{
			return (GridInput)form.FindControl(name);
		}

		/// <summary>The warehouse codes of the grid's rows, or of its ticked rows only.</summary>
		private string[] Codes(string grid, bool tickedOnly = false)
		{
			GridInput g = Grid(grid);
			List<string> codes = new List<string>();
			// Starting at Fixed skips header row 0 while Count includes it, so three data rows
			// give i = 1, 2, 3.
			for(int i = g.Rows.Fixed; i < g.Rows.Count; i++)
				if(!tickedOnly || (bool)g.Rows[i]["Select"])
					codes.Add((string)g.Rows[i]["WareHouseCode"]);
			return codes.ToArray();
		}

		/// <summary>A user's double-click: its first click makes the cell current.</summary>
		private void DoubleClick(string grid, int row, string column)
		{
			DataGridView g = Grid(grid);
			// Row 1 is the grid's first data row, DataGridView row 0.
			g.CurrentCell = g[g.Columns[column].Index, row - 1];
			// OnDoubleClick is protected, so reflection raises it on the grid after the cell is
			// made current.
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(g, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Setting SelectedIndex passes through OnSelectedIndexChanged, so a Crownwood TabControl
		/// also raises SelectionChanged as a user's pick would.
		/// </summary>
		private void SelectTab(int index)
		{
			((TabControl)form.FindControl("Dispose_Tab")).SelectedIndex = index;
		}

		private bool Shows(string button)
		{
			return form.FindControl(button).Visible;
		}

		/// <summary>Clicks the button and returns the message it shows, closing its box.</summary>
		private string Click(string button)
		{
			string message = null;
			// A Windows Forms timer ticks on the UI thread, so it still runs inside the message
			// box's modal loop while PerformClick waits.
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach(Form open in Application.OpenForms)
					if(open.GetType().Name == "MessageBoxForm")
					{
						message = (string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
						open.Close();
						// Closing a form changes OpenForms, so the loop stops rather than iterate
						// it further.
						break;
					}
			};
			timer.Start();
			((Button)form.FindControl(button)).PerformClick();
			timer.Dispose();
			return message;
		}

		[Fact]
		public void StartCheck_Open_ListsTheOperatorsWareHousesByOpening()
		{
			Open<Kf_StartCheck>("0001");
			Assert.Equal(new[] { "01" }, Codes("DisposeWareHouseNo"));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseYes"));
			Assert.True(Shows("OkButton"));
			Assert.False(Shows("DefaultButton"));
		}

		[Fact]
		public void StartCheck_Tick_DoubleClickTogglesSelectOnlyAndAllButtonsTouchTheShownTab()
		{
			Open<Kf_StartCheck>("0001");
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Assert.Equal(new[] { "01" }, Codes("DisposeWareHouseNo", true));
			// A second double-click on Select unticks the row, and one on another column ticks
			// nothing.
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Assert.Empty(Codes("DisposeWareHouseNo", true));
			DoubleClick("DisposeWareHouseNo", 1, "WareHouseName");
			Assert.Empty(Codes("DisposeWareHouseNo", true));

			SelectTab(1);
			Click("AllSelectButton");
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseYes", true));
			Assert.Empty(Codes("DisposeWareHouseNo", true));
			SelectTab(0);
			Click("AllSelectButton");
			Click("AllClearButton");
			Assert.Empty(Codes("DisposeWareHouseNo", true));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseYes", true));
		}

		[Fact]
		public void StartCheck_SwitchTabs_SwapsTheButtons()
		{
			Open<Kf_StartCheck>("0001");
			SelectTab(1);
			Assert.False(Shows("OkButton"));
			Assert.True(Shows("DefaultButton"));
			SelectTab(0);
			Assert.True(Shows("OkButton"));
			Assert.False(Shows("DefaultButton"));
		}

		[Fact]
		public void StartCheck_Close_NeedsATickClosesTheTickedAndSaysWhenNoneIsLeft()
		{
			Open<Kf_StartCheck>("0001");
			Assert.Equal("请至少选定一个仓库！", Click("OkButton"));
			Assert.Equal(new[] { "01" }, Codes("DisposeWareHouseNo"));

			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Assert.Equal("结帐完毕！", Click("OkButton"));
			Assert.Empty(Codes("DisposeWareHouseNo"));
			Assert.Equal(new[] { "01", "02", "03" }, Codes("DisposeWareHouseYes"));
			// With every warehouse moved to the closed list, a further click reports that the
			// opening is already closed.
			Assert.Equal("期初已结帐！", Click("OkButton"));
		}

		[Fact]
		public void StartCheck_Reopen_RefusesAWareHouseWithAMonthEndClosingAndChangesNothing()
		{
			Open<Kf_StartCheck>("0001");
			SelectTab(1);
			Click("AllSelectButton");
			// The service checks every ticked warehouse before changing any, so 02, which has a
			// month-end closing, blocks 03 too; the ticks are gone afterwards, so row 2 then ticks
			// 03 alone.
			Assert.Equal("成品仓月末已结帐,期初不允许恢复结帐！", Click("DefaultButton"));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseYes"));

			DoubleClick("DisposeWareHouseYes", 2, "Select");
			Assert.Equal("恢复结帐完毕！", Click("DefaultButton"));
			Assert.Equal(new[] { "02" }, Codes("DisposeWareHouseYes"));
			Assert.Equal(new[] { "01", "03" }, Codes("DisposeWareHouseNo"));
		}

		[Fact]
		public void EndCheck_Open_ListsTheCurrentPeriodAndNeedsAClosedOpening()
		{
			Open<Kf_EndCheck>("0001");
			// 02 has closed period 0 and 03 none, so now = min(0+1, -1+1) = 0 lists 03, and check
			// = max(0, -1) = 0 lists 02.
			Assert.Equal(new[] { "03" }, Codes("DisposeWareHouseNo"));
			Assert.Equal(new[] { "02" }, Codes("DisposeWareHouseYes"));
			Assert.Equal("2026年01期", form.FindControl("KjYearPeriod").Text);

			Open<Kf_EndCheck>("0002");
			Assert.Empty(Codes("DisposeWareHouseNo"));
			Assert.Equal("期初未结帐！", Click("OkButton"));
		}

		[Fact]
		public void EndCheck_SwitchTabs_ShowsEachTabsPeriodAndButton()
		{
			Open<Kf_EndCheck>("0001");
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Click("OkButton");
			SelectTab(1);
			Assert.Equal("2026年01期", form.FindControl("KjYearPeriod").Text);
			Assert.True(Shows("DefaultButton"));
			Assert.False(Shows("OkButton"));
			SelectTab(0);
			Assert.Equal("2026年02期", form.FindControl("KjYearPeriod").Text);
			Assert.True(Shows("OkButton"));
		}

		[Fact]
		public void EndCheck_Close_MovesThePeriodOnOnceEveryWareHouseClosedIt()
		{
			Open<Kf_EndCheck>("0001");
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Assert.Equal("结帐完毕！", Click("OkButton"));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseNo"));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseYes"));
			Assert.Equal("2026年02期", form.FindControl("KjYearPeriod").Text);

			// 02 now closes period 1 while 03 stays at 0, so now = min(2, 1) = 1 keeps the second
			// period as the label, and check = 1 lists 02 only.
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Assert.Equal("结帐完毕！", Click("OkButton"));
			Assert.Equal(new[] { "03" }, Codes("DisposeWareHouseNo"));
			Assert.Equal(new[] { "02" }, Codes("DisposeWareHouseYes"));
			Assert.Equal("2026年02期", form.FindControl("KjYearPeriod").Text);
		}

		[Fact]
		public void EndCheck_Reopen_ReopensTheTickedAndARefusalChangesNothing()
		{
			Open<Kf_EndCheck>("0001");
			DoubleClick("DisposeWareHouseNo", 1, "Select");
			Click("OkButton");
			SelectTab(1);
			Click("AllSelectButton");
			// Another client reopens 03 meanwhile, so reopening 02 and 03 for 2026-01 is refused.
			DataSet request = new AccessDataSet().CreatInDataSet("Kf_EndCheck_NoCheck");
			DataTable command = request.Tables.Add("DisposeWareHouse");
			command.Columns.Add("Name");
			command.Columns.Add("Value");
			command.Rows.Add("WareHouse", "03");
			command.Rows.Add("KjYear", "2026");
			command.Rows.Add("Period", "1");
			DataSet result = null;
			Assert.True(StaticVariable.sZENLEREXWebService.Execute(request, ref result));

			// 03's latest closing is no longer 2026 period 1, so the service refuses the whole
			// list and 02 stays closed.
			Assert.Equal("辅料仓最后结帐的会计期间不是2026年1期！", Click("DefaultButton"));
			Assert.Equal(new[] { "02" }, Codes("DisposeWareHouseYes"));

			DoubleClick("DisposeWareHouseYes", 1, "Select");
			Assert.Equal("恢复结帐完毕！", Click("DefaultButton"));
			// With no closings left, check is -1, so the Yes list is empty, and now = 0 lists both
			// warehouses in No.
			Assert.Empty(Codes("DisposeWareHouseYes"));
			Assert.Equal(new[] { "02", "03" }, Codes("DisposeWareHouseNo"));
		}
	}
}
