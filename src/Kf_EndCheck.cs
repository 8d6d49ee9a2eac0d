/*
 * Shows warehouses in two grids on two tab pages, lets the user tick them, and sends the ticked
 * warehouse codes with an accounting year and period to the web service. The Ok button acts on the
 * "DisposeWareHouseNo" grid and is captioned for closing accounts; the Default button acts on the
 * "DisposeWareHouseYes" grid and is captioned for reopening them. RefreshGrid fills both grids and
 * two year/period sets from one server call. The Ok button uses the NowKjQj set and the Default
 * button uses the CheckKjQj set. Load wires the grid, tab and double-click handlers before the
 * first RefreshGrid, and every command refreshes again afterwards. The tab handler swaps which
 * button is visible and which period text is shown.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Crownwood.Magic.Controls;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Common;
using ZENLEREX.Win;

namespace ZENLEREX.Client.Kf
{
	public class Kf_EndCheck : FrmQueryConditionInput
	{
		private XPButton AllSelectButton;
		private XPButton AllClearButton;

        /// <summary>
        /// Year, period and display text from the NowKjQj table of the last refresh. OkButton_Click
        /// sends them, and the first tab shows the display text.
        /// </summary>
        private string sKjYear = "";
        private string sPeriod = "";
        private string sKjYearPeriod = "";

        /// <summary>
        /// Year, period and display text from CheckKjQj, or copies of the three fields above when
        /// that table is missing or empty. DefaultButton_Click sends them, and the second tab shows
        /// the display text.
        /// </summary>
        private string sCKjYear = "";
        private string sCPeriod = "";
        private string sCKjYearPeriod = "";

		/// <summary>
		/// 0 means the first tab and 1 the second. Only the tab handler sets it, and RefreshGrid
		/// reads it to pick which period text to show.
		/// </summary>
		private int TabSelect = 0;		//标签选择


		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Kf_EndCheck()
		{
			InitializeComponent();
		}


		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 初始化
		/// <summary> 
		/// 设计器支持所必需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.AllSelectButton = new ZENLEREX.Win.UserControl.XPButton();
            this.AllClearButton = new ZENLEREX.Win.UserControl.XPButton();
            this.SuspendLayout();
            // 
            // DefaultButton
            // 
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Text = "恢复结帐(&D)";
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.Name = "OkButton";
            this.OkButton.Text = "结帐(&O)";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // AllSelectButton
            // 
            this.AllSelectButton.BtnShape = ZENLEREX.Win.UserControl.emunType.BtnShape.Rectangle;
            this.AllSelectButton.BtnStyle = ZENLEREX.Win.UserControl.emunType.XPStyle.Default;
            this.AllSelectButton.Location = new System.Drawing.Point(52, 86);
            this.AllSelectButton.Name = "AllSelectButton";
            this.AllSelectButton.OperationState = StaticVariable.TagDataState.Browse;
            this.AllSelectButton.StateAdd = false;
            this.AllSelectButton.StateBrowse = false;
            this.AllSelectButton.StateUpdate = false;
            this.AllSelectButton.TabIndex = 12;
            this.AllSelectButton.Tag = "AllSelectButton";
            this.AllSelectButton.Text = "全选";
            this.AllSelectButton.Click += new System.EventHandler(this.AllSelectButton_Click);
            // 
            // AllClearButton
            // 
            this.AllClearButton.BtnShape = ZENLEREX.Win.UserControl.emunType.BtnShape.Rectangle;
            this.AllClearButton.BtnStyle = ZENLEREX.Win.UserControl.emunType.XPStyle.Default;
            this.AllClearButton.Location = new System.Drawing.Point(132, 36);
            this.AllClearButton.Name = "AllClearButton";
            this.AllClearButton.OperationState = StaticVariable.TagDataState.Browse;
            this.AllClearButton.StateAdd = false;
            this.AllClearButton.StateBrowse = false;
            this.AllClearButton.StateUpdate = false;
            this.AllClearButton.TabIndex = 13;
            this.AllClearButton.Tag = "AllClearButton";
            this.AllClearButton.Text = "全清";
            this.AllClearButton.Click += new System.EventHandler(this.AllClearButton_Click);
            // 
            // Kf_EndCheck
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.Add(this.AllClearButton);
            this.Controls.Add(this.AllSelectButton);
            this.InputControlsStylesCode = "Kf_EndCheck";
            this.Name = "Kf_EndCheck";
            this.StateExplain = false;
            this.Load += new System.EventHandler(this.Kf_EndCheck_Load);
            this.Controls.SetChildIndex(this.AllSelectButton, 0);
            this.Controls.SetChildIndex(this.AllClearButton, 0);
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

		}
		#endregion


        /// <summary>
        /// 恢复结帐 按钮
        /// </summary>
        private void DefaultButton_Click(object sender, System.EventArgs e)
		{

            string WareHouse = string.Empty;
            // Reopening works only on the warehouses listed in the Yes grid.
            Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseYes");
            // Count equal to Fixed means the grid holds header rows only and no data.
            if (GridCtrl.Rows.Fixed == GridCtrl.Rows.Count)
            {
                MessageWindow.Show("当前会计期间未结帐！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

            // With one fixed header row and three data rows, Count is 4, so i runs from 1 to 3.
            for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
            {
                // A null cell counts as unticked; bool.Parse throws if the cell text is not a
                // boolean.
                if (GridCtrl.Rows[i]["Select"] != null && bool.Parse(GridCtrl.Rows[i]["Select"].ToString()))
                {
                    // Ticked codes A and B give "A,B,", and the trailing comma is cut below to
                    // give "A,B".
                    WareHouse = WareHouse + GridCtrl.Rows[i]["WareHouseCode"].ToString() + ",";
                }

            }
            // An empty string here means no row was ticked, so nothing is sent.
            if (WareHouse != string.Empty)
                WareHouse = WareHouse.Substring(0, WareHouse.Length - 1);
            else
            {
                MessageWindow.Show("请至少选定一个仓库！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The command table holds Name/Value pairs: warehouse list, year and period, all sent
            // as strings.
            DataTable CommandInfo = new DataTable("DisposeWareHouse");
            CommandInfo.Columns.Add( "Name", Type.GetType("System.String"));
            CommandInfo.Columns.Add( "Value", Type.GetType("System.String"));
            CommandInfo.Rows.Add(new object[] { "WareHouse", WareHouse });
            // Reopening sends the CheckKjQj year and period, not the current ones.
            CommandInfo.Rows.Add(new object[] { "KjYear", sCKjYear });
            CommandInfo.Rows.Add(new object[] { "Period", sCPeriod});

            // The dataset is created for the named command, and the parameter table is attached
            // next.
            DataSet RequestDataSet = new AccessDataSet().CreatInDataSet("Kf_EndCheck_NoCheck");
			RequestDataSet.Tables.Add( CommandInfo );
            DataSet RetDataSet = null;
            // Execute reports success as a bool and fills RetDataSet by ref. On failure the text
            // shown comes from row 0 of its Exception table.
            if (StaticVariable.sZENLEREXWebService.Execute(RequestDataSet, ref RetDataSet))
			{
                MessageWindow.Show("恢复结帐完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Both branches refresh, so the grids show the server's state after either
                // outcome.
                RefreshGrid();
				
			}
			else
			{
      MessageWindow.Show( RetDataSet.Tables[ "Exception" ].Rows[ 0 ][ "Message" ].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
      RefreshGrid();
			}
			CommandInfo.Dispose();RequestDataSet.Dispose();
			if (RetDataSet != null) RetDataSet.Dispose();
		}

        /// <summary>
        /// 结帐 按钮
        /// </summary>
        private void OkButton_Click(object sender, System.EventArgs e)
		{
            string WareHouse = string.Empty;
            // Closing works only on the warehouses listed in the No grid.
            Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseNo");
            if (GridCtrl.Rows.Fixed == GridCtrl.Rows.Count)
            {
                MessageWindow.Show("期初未结帐！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

            for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
            {
                if (GridCtrl.Rows[i]["Select"] != null && bool.Parse(GridCtrl.Rows[i]["Select"].ToString()))
                {
                    WareHouse = WareHouse + GridCtrl.Rows[i]["WareHouseCode"].ToString() + ",";
                }

            }
            if (WareHouse != string.Empty)
                WareHouse = WareHouse.Substring(0, WareHouse.Length - 1);
            else
            {
                MessageWindow.Show("请至少选定一个仓库！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataTable CommandInfo = new DataTable("DisposeWareHouse");
            CommandInfo.Columns.Add( "Name", Type.GetType("System.String"));
            CommandInfo.Columns.Add( "Value", Type.GetType("System.String"));
            CommandInfo.Rows.Add(new object[] { "WareHouse", WareHouse });
            // Closing sends the NowKjQj year and period captured by the last RefreshGrid.
            CommandInfo.Rows.Add(new object[] { "KjYear", sKjYear });
            CommandInfo.Rows.Add(new object[] { "Period", sPeriod });

            DataSet RequestDataSet = new AccessDataSet().CreatInDataSet("Kf_EndCheck_Check");
			RequestDataSet.Tables.Add( CommandInfo );
            DataSet RetDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(RequestDataSet, ref RetDataSet))
			{
                MessageWindow.Show("结帐完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                RefreshGrid();
				
			}
			else
			{
      MessageWindow.Show( RetDataSet.Tables[ "Exception" ].Rows[ 0 ][ "Message" ].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
      RefreshGrid();
			}
			CommandInfo.Dispose();RequestDataSet.Dispose();
			if (RetDataSet != null) RetDataSet.Dispose();	
		}

        /// <summary>
        /// 加载事件
        /// </summary>
        private void Kf_EndCheck_Load(object sender, System.EventArgs e)
		{
            // The form opens in the first-tab state, with Ok visible and Default hidden, matching
            // TabSelect's initial 0.
            DefaultButton.Visible = false;
            Win.UserControl.GridInput Ctrl_No = (Win.UserControl.GridInput)FindControl("DisposeWareHouseNo");
            Win.UserControl.GridInput Ctrl_Yes = (Win.UserControl.GridInput)FindControl("DisposeWareHouseYes");
            // One handler serves both grids and uses the sender to tell them apart.
            Ctrl_No.DoubleClick += new EventHandler(Select_WareHouse);
            Ctrl_Yes.DoubleClick += new EventHandler(Select_WareHouse);
            Crownwood.Magic.Controls.TabControl tabControl1 = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
            // Tab changes swap the buttons and the period text shown.
            tabControl1.SelectionChanged += new EventHandler(this._TabControl_SelectionChanged);

            // The period fields are empty until this call fills them, so buttons pressed before it
            // would send empty year and period.
            RefreshGrid();

            // Raised so the label and period text stay visible above the other generated controls.
            this.FindControl("lab").BringToFront();
            this.FindControl("KjYearPeriod").BringToFront();
            
		}

        private void _TabControl_SelectionChanged(object sender, EventArgs e)
        {
            Crownwood.Magic.Controls.TabControl tc = (Crownwood.Magic.Controls.TabControl)sender;
            // The two checks are independent, so a tab with any other name leaves the buttons and
            // TabSelect unchanged.
            if (tc.SelectedTab.Name == "Dispose_TabPage1")
            {
                OkButton.Visible = true;
                DefaultButton.Visible = false;

                this.FindControl("KjYearPeriod").Text = sKjYearPeriod;
                this.TabSelect = 0;
            }
            if (tc.SelectedTab.Name == "Dispose_TabPage2")
            {
                OkButton.Visible = false;
                DefaultButton.Visible = true;

                this.FindControl("KjYearPeriod").Text = sCKjYearPeriod;
                this.TabSelect = 1;
            }
        }

        /// <summary>
        /// 选定仓库 双击事件
        /// </summary>
        private void Select_WareHouse(object sender, System.EventArgs e)
		{
            Win.UserControl.GridInput Ctrl = (Win.UserControl.GridInput)sender;
            // Only double clicks on the Select column toggle a row.
            if (Ctrl.Cols[Ctrl.Col].Name != "Select") return;

            // Ignores grids with no data rows and clicks on the last fixed row.
            if (Ctrl.Rows.Count == Ctrl.Rows.Fixed || Ctrl.Row == Ctrl.Rows.Fixed - 1) return;

            // Null or false becomes true, and true becomes false. Any other non-boolean text makes
            // bool.Parse throw.
            if (Ctrl.Rows[Ctrl.Row]["Select"] == null || !bool.Parse(Ctrl.Rows[Ctrl.Row]["Select"].ToString()))
            {
                Ctrl.Rows[Ctrl.Row]["Select"] = true;
            }
            else
            {
                Ctrl.Rows[Ctrl.Row]["Select"] = false;
            }
		}

        /// <summary>
        /// 刷新GRID
        /// </summary>
        private void RefreshGrid()
		{
            Win.UserControl.GridInput CtrlNo = (Win.UserControl.GridInput)FindControl("DisposeWareHouseNo");
            Win.UserControl.GridInput CtrlYes = (Win.UserControl.GridInput)FindControl("DisposeWareHouseYes");
            
            // Column 0 is hidden in both grids on every refresh.
            CtrlNo.Cols[0].Visible = false;
            CtrlYes.Cols[0].Visible = false;

            // The query filters by the current operator's code.
            string Maker = StaticVariable.OperationUserCode.ToString();

            DataSet RefreshDs = new AccessDataSet().CreatInDataSet("Kf_EndCheck_WareHouse");
            DataRow DataRow1;
            // The query condition table takes five columns. The one row below carries the Maker
            // filter, and its DataType and QueryConnectionType codes are passed through as they
            // are.
            DataTable dt1 = new DataTable("QueryCondition" );
            dt1.Columns.Add("Name" );
            dt1.Columns.Add("Value" );
            dt1.Columns.Add("FieldName" );
            dt1.Columns.Add("DataType" );
            dt1.Columns.Add("QueryConnectionType" );

            DataRow1 = dt1.NewRow();
            DataRow1["Name"] = "Maker";
            DataRow1["Value"] = Maker;
            DataRow1["FieldName"] = "Maker";
            DataRow1["DataType"] = "0";
            DataRow1["QueryConnectionType"] = "3";

            dt1.Rows.Add(DataRow1);

            RefreshDs.Tables.Add(dt1);

            DataSet RetDs = null;
            if (StaticVariable.sZENLEREXWebService.Execute(RefreshDs, ref RetDs))
			{

                // Each returned table is optional. If one is missing, its grid keeps its previous
                // data.
                if (RetDs.Tables["DisposeWareHouseNo"] != null)
                    CtrlNo.GridDataSource = RetDs.Tables["DisposeWareHouseNo"];
                if (RetDs.Tables["DisposeWareHouseYes"] != null)
                    CtrlYes.GridDataSource = RetDs.Tables["DisposeWareHouseYes"];
                // A missing or empty NowKjQj table clears the current year, period and text, so a
                // later close sends empty strings.
                if (RetDs.Tables["NowKjQj"] != null && RetDs.Tables["NowKjQj"].Rows.Count > 0)
                {
                    sKjYear = RetDs.Tables["NowKjQj"].Rows[0]["KjYear"].ToString();
                    sPeriod = RetDs.Tables["NowKjQj"].Rows[0]["Period"].ToString();
                    sKjYearPeriod = RetDs.Tables["NowKjQj"].Rows[0]["KjYearPeriod"].ToString();
                }
                else
                {
                    sKjYear = "";
                    sPeriod = "";
                    sKjYearPeriod = "";
                }

                // If CheckKjQj has no row, reopening falls back to the same year and period that
                // closing would use.
                if (RetDs.Tables["CheckKjQj"] != null && RetDs.Tables["CheckKjQj"].Rows.Count > 0)
                {
                    sCKjYear = RetDs.Tables["CheckKjQj"].Rows[0]["KjYear"].ToString();
                    sCPeriod = RetDs.Tables["CheckKjQj"].Rows[0]["Period"].ToString();
                    sCKjYearPeriod = RetDs.Tables["CheckKjQj"].Rows[0]["KjYearPeriod"].ToString();
                }
                else
                {
                    sCKjYear = sKjYear;
                    sCPeriod = sPeriod;
                    sCKjYearPeriod = sKjYearPeriod;
                }

                // The label shows the set that belongs to the tab last selected, so it stays right
                // after a refresh from either button.
                if (TabSelect == 0)
                    this.FindControl("KjYearPeriod").Text = sKjYearPeriod;
                else
                    this.FindControl("KjYearPeriod").Text = sCKjYearPeriod;
            }
            else
            {
                // On failure the grids and the period fields keep their earlier values.
                RefreshDs.Dispose();
                MessageWindow.Show(RetDs.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
         
		}

        /// <summary>
        /// 全不选 按钮
        /// </summary>
        private void AllClearButton_Click(object sender, System.EventArgs e)
		{
            // Clearing applies only to the grid on the selected tab.
            Crownwood.Magic.Controls.TabControl tabControl1 = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
            if (tabControl1.SelectedTab.Name == "Dispose_TabPage1")
            {
                Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseNo");
                // Every data row is set to false, with the same row range used by the command
                // handlers.
                for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
                {
                    GridCtrl.Rows[i]["Select"] = false;
                }
            }
            if (tabControl1.SelectedTab.Name == "Dispose_TabPage2")
            {
                Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseYes");
                for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
                {
                    GridCtrl.Rows[i]["Select"] = false;
                }
            }
		}

        /// <summary>
        /// 全选 按钮
        /// </summary>
        private void AllSelectButton_Click(object sender, System.EventArgs e)
		{
            // Selecting all applies only to the grid on the selected tab, and the rows are set to
            // true.
            Crownwood.Magic.Controls.TabControl tabControl1 = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
            if (tabControl1.SelectedTab.Name == "Dispose_TabPage1")
            {
                Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseNo");
                for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
                {
                    GridCtrl.Rows[i]["Select"] = true;
                }
            }
            if (tabControl1.SelectedTab.Name == "Dispose_TabPage2")
            {
                Win.UserControl.GridInput GridCtrl = (Win.UserControl.GridInput)FindControl("DisposeWareHouseYes");
                for (int i = GridCtrl.Rows.Fixed; i <= GridCtrl.Rows.Count - GridCtrl.Rows.Fixed; i++)
                {
                    GridCtrl.Rows[i]["Select"] = true;
                }
            }
		}
	}
}
