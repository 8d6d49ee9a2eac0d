/*
 * A form for closing and reopening the opening period of warehouses, driven by two grids on the
 * base form, DisposeWareHouseNo (not yet closed) and DisposeWareHouseYes (closed), which sit on
 * the pages of the Dispose_Tab tab control. On load it hooks a double-click toggle onto both grids
 * and a tab-change handler, then RefreshGrid fills both grids from one service call filtered by
 * the current user code. The Ok and Default buttons each read the ticked rows of their own grid
 * and join the warehouse codes into one comma-separated string. They send that string to the web
 * service under the Check or NoCheck command, then reload both grids. Only one of the two action
 * buttons is visible at a time, matching the selected tab.
 */
namespace ZENLEREX.Client.Kf
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.Frm;
	using System.Data;
	using ZENLEREX.Win.UserControl;
	using Crownwood.Magic.Controls;
	
	public class Kf_StartCheck : ZENLEREX.Win.Frm.FrmQueryConditionInput
	{
		private ZENLEREX.Win.UserControl.XPButton AllSelectButton;
		private ZENLEREX.Win.UserControl.XPButton AllClearButton;
		//声明设计器变量. 
		private System.ComponentModel.Container components = null;

		public Kf_StartCheck()
		{
			InitializeComponent();
		}

		//清除所有正在使用的资源. 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		//Windows Form 设计器支持必需的方法 - 不要使用代码编辑器
		//修改这个方法的内容. 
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
			this.AllSelectButton.BtnStyle = ZENLEREX.Win.UserControl.emunType.XPStyle.Word;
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
			this.AllClearButton.BtnStyle = ZENLEREX.Win.UserControl.emunType.XPStyle.Word;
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
			// Kf_StartCheck
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.AllClearButton);
			this.Controls.Add(this.AllSelectButton);
			this.InputControlsStylesCode = "Kf_StartCheck";
			this.Name = "Kf_StartCheck";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Kf_StartCheck_Load);
			this.Controls.SetChildIndex(this.AllSelectButton, 0);
			this.Controls.SetChildIndex(this.AllClearButton, 0);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Reopens the ticked warehouses on the closed grid by sending their codes under the
		/// Kf_StartCheck_NoCheck command.
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			string WareHouse=string.Empty;
			ZENLEREX.Win.UserControl.GridInput grid = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseYes");
			// When the row count equals the fixed (header) row count, the grid has no data rows,
			// so nothing can be reopened.
			if(grid.Rows.Fixed == grid.Rows.Count)
			{
				MessageWindow.Show("月末已结帐,期初不允许恢复结帐！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else
			{
				// With one fixed row and Count 4, i runs 1 to 3, covering the three data rows.
				for(int i=grid.Rows.Fixed;i<=grid.Rows.Count-grid.Rows.Fixed;i++)
				{
					
					// A null cell counts as unticked; bool.Parse accepts only the text True or
					// False.
					if(grid.Rows[i]["Select"] != null && bool.Parse(grid.Rows[i]["Select"].ToString()))
					{
						WareHouse +=grid.Rows[i]["WareHouseCode"].ToString()+",";
					}
                    
				}
				// Trims the trailing comma, so ticking A01 and A02 gives "A01,A02".
				if(WareHouse != string.Empty)
					WareHouse = WareHouse.Substring(0,WareHouse.Length-1);
				else
				{
					MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}

				// The service reads the command's arguments from this Name/Value table, with a
				// single row named WareHouse.
				DataTable CommandInfo=new DataTable("DisposeWareHouse");
				CommandInfo.Columns.Add("Name",Type.GetType("System.String"));
				CommandInfo.Columns.Add("Value",Type.GetType("System.String"));
				CommandInfo.Rows.Add(new string[]{"WareHouse",WareHouse});

				AccessDataSet Ads = new AccessDataSet();
				DataSet Rds=Ads.CreatInDataSet("Kf_StartCheck_NoCheck");
				Rds.Tables.Add(CommandInfo);
				DataSet RetDataSet = null;
				// On failure the service is expected to fill RetDataSet with an Exception table,
				// whose first message is shown. Both branches reload the grids, so rows show their
				// current state either way.
				if (StaticVariable.sZENLEREXWebService.Execute(Rds,ref RetDataSet) )
				{
					MessageWindow.Show("恢复结帐完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
					RefreshGrid();
				}
				else
				{
					MessageWindow.Show(RetDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					RefreshGrid();
				}

				// Runs after either branch of the service call, freeing the request and reply
				// sets.
				if(CommandInfo != null)
					CommandInfo.Dispose();
				if(Rds != null)
					Rds.Dispose();
				if(RetDataSet != null)
					RetDataSet.Dispose();

			}
		}	
		
		/// <summary>
		/// Closes the ticked warehouses on the unclosed grid, mirroring DefaultButton_Click but
		/// using the DisposeWareHouseNo grid and the Kf_StartCheck_Check command.
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			string WareHouse=string.Empty;
			ZENLEREX.Win.UserControl.GridInput grid = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseNo");
			// An empty unclosed grid means every warehouse is already closed, so only a notice is
			// shown.
			if(grid.Rows.Fixed == grid.Rows.Count)
			{
				MessageWindow.Show("期初已结帐！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else
			{
				for(int i=grid.Rows.Fixed;i<=grid.Rows.Count-grid.Rows.Fixed;i++)
				{
					
					if(grid.Rows[i]["Select"] != null && bool.Parse(grid.Rows[i]["Select"].ToString()))
					{
						WareHouse +=grid.Rows[i]["WareHouseCode"].ToString()+",";
					}
                    
				}
				if(WareHouse != string.Empty)
					WareHouse = WareHouse.Substring(0,WareHouse.Length-1);
				else
				{
					MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}

				DataTable CommandInfo=new DataTable("DisposeWareHouse");
				CommandInfo.Columns.Add("Name",Type.GetType("System.String"));
				CommandInfo.Columns.Add("Value",Type.GetType("System.String"));
				CommandInfo.Rows.Add(new string[]{"WareHouse",WareHouse});

				AccessDataSet Ads = new AccessDataSet();
				DataSet Rds=Ads.CreatInDataSet("Kf_StartCheck_Check");
				Rds.Tables.Add(CommandInfo);
				DataSet RetDataSet = null;
				if (StaticVariable.sZENLEREXWebService.Execute(Rds,ref RetDataSet) )
				{
					MessageWindow.Show("结帐完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
					RefreshGrid();
				}
				else
				{
					MessageWindow.Show(RetDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					RefreshGrid();
				}

				if(CommandInfo != null)
					CommandInfo.Dispose();
				if(Rds != null)
					Rds.Dispose();
				if(RetDataSet != null)
					RetDataSet.Dispose();
			}
		}

		private void Kf_StartCheck_Load(object sender, System.EventArgs e)
		{
			// DefaultButton starts hidden, and from then on the tab-change handler keeps the Ok
			// and Default buttons mutually exclusive.
			this.DefaultButton.Visible = false;
			ZENLEREX.Win.UserControl.GridInput gridNo = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseNo");
			ZENLEREX.Win.UserControl.GridInput gridYes = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseYes");
			// Both grids share one toggle handler, which uses sender to find the grid that was
			// clicked.
			gridNo.DoubleClick += new EventHandler(Select_WareHouse);
			gridYes.DoubleClick += new EventHandler(Select_WareHouse);

			Crownwood.Magic.Controls.TabControl _TabControl = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
			_TabControl.SelectionChanged+=new EventHandler (_TabControl_SelectionChanged);

			// Loads both grids once the handlers are attached.
			RefreshGrid();
		}

		/// <summary>
		/// Shows Ok on the first page and Default on the second. A tab with any other name leaves
		/// both buttons unchanged.
		/// </summary>
		private void _TabControl_SelectionChanged(object sender, System.EventArgs e)
		{
			Crownwood.Magic.Controls.TabControl _TabControl = (Crownwood.Magic.Controls.TabControl)sender;
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage1")//未结账
			{
				this.OkButton.Visible=true;
				this.DefaultButton.Visible=false;
			}
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage2")//已结账
			{
				this.OkButton.Visible=false;
				this.DefaultButton.Visible=true;
			}
		}

		/// <summary>
		/// Flips the Select cell of the current row when a grid is double-clicked.
		/// </summary>
		private void Select_WareHouse(object sender,System.EventArgs  e)
		{
			ZENLEREX.Win.UserControl.GridInput _Grid=(ZENLEREX.Win.UserControl.GridInput)sender;
			// Double-clicks on any column other than Select are ignored.
			if(_Grid.Cols[_Grid.Col].Name!="Select")
			{
				return;
			}
			// Skips grids with no data rows and clicks on the last fixed row, the header.
			if(_Grid.Rows.Count ==_Grid.Rows.Fixed || _Grid.Row==_Grid.Rows.Fixed-1)
			{
				return;
			}
			// A null cell counts as false, so the first double-click ticks the row.
			if(_Grid.Rows[_Grid.Row]["Select"] ==null || !bool.Parse(_Grid.Rows[_Grid.Row]["Select"].ToString()))
				_Grid.Rows[_Grid.Row]["Select"]=true;
			else
				_Grid.Rows[_Grid.Row]["Select"]=false;
		}

		/// <summary>
		/// Reloads both grids from a single Kf_StartCheck_WareHouse query filtered on Maker, the
		/// current user's code.
		/// </summary>
		private void RefreshGrid()
		{
			ZENLEREX.Win.UserControl.GridInput gridNo = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseNo");
			ZENLEREX.Win.UserControl.GridInput gridYes = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseYes");
			// Column 0 is hidden on both grids each time they are reloaded.
			gridNo.Cols[0].Visible=false;
			gridYes.Cols[0].Visible=false;

			string Maker = StaticVariable.OperationUserCode.ToString();
			AccessDataSet Ads = new AccessDataSet();
			DataSet Ds=Ads.CreatInDataSet("Kf_StartCheck_WareHouse");
			DataRow DR;
			// Query conditions are sent as rows of this table. Here there is one condition, on the
			// Maker field.
			DataTable DT = new DataTable("QueryCondition");
			DT.Columns.Add("Name");
			DT.Columns.Add("Value");
			DT.Columns.Add("FieldName");
			DT.Columns.Add("DataType");
			DT.Columns.Add("QueryConnectionType");
			DR=DT.NewRow();
			DR["Name"]="Maker";
			DR["Value"]=Maker;
			DR["FieldName"]="Maker";
			DR["DataType"]="0";
			DR["QueryConnectionType"]="3";
			DT.Rows.Add(DR);
			Ds.Tables.Add(DT);
			DataSet RetDataSet = null;
			if (StaticVariable.sZENLEREXWebService.Execute(Ds,ref RetDataSet))
			{
				// A grid is rebound only when its table is present in the reply. Otherwise it
				// keeps its previous rows.
				if (RetDataSet.Tables["DisposeWareHouseNo"]!=null)
				{
					gridNo.GridDataSource=RetDataSet.Tables["DisposeWareHouseNo"];
				}
				if (RetDataSet.Tables["DisposeWareHouseYes"]!=null)
				{
					gridYes.GridDataSource=RetDataSet.Tables["DisposeWareHouseYes"];
				}
			}
			else
			{
				// The request set is disposed only on this failure branch, before the service's
				// exception message is shown.
				Ds.Dispose();
				MessageWindow.Show(RetDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Unticks every data row of the grid on the selected tab. The loop bounds are the same as
		/// in the action handlers.
		/// </summary>
		private void AllClearButton_Click(object sender, System.EventArgs e)
		{
			Crownwood.Magic.Controls.TabControl _TabControl = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage1")
			{
				ZENLEREX.Win.UserControl.GridInput gridNo = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseNo");
				for(int i=gridNo.Rows.Fixed;i<=gridNo.Rows.Count-gridNo.Rows.Fixed;i++)
				{
					gridNo.Rows[i]["Select"]=false;
				}
			}
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage2")
			{
				ZENLEREX.Win.UserControl.GridInput gridYes = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseYes");
				for(int i=gridYes.Rows.Fixed;i<=gridYes.Rows.Count-gridYes.Rows.Fixed;i++)
				{
					gridYes.Rows[i]["Select"]=false;
				}
			}
		}

		/// <summary>
		/// Ticks every data row of the grid on the selected tab, so a following Ok or Default click
		/// sends every listed warehouse.
		/// </summary>
		private void AllSelectButton_Click(object sender, System.EventArgs e)
		{
			Crownwood.Magic.Controls.TabControl _TabControl = (Crownwood.Magic.Controls.TabControl)this.FindControl("Dispose_Tab");
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage1")
			{
				ZENLEREX.Win.UserControl.GridInput gridNo = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseNo");
				for(int i=gridNo.Rows.Fixed;i<=gridNo.Rows.Count-gridNo.Rows.Fixed;i++)
				{
					gridNo.Rows[i]["Select"]=true;
				}
			}
			if (_TabControl.SelectedTab.Name=="Dispose_TabPage2")
			{
				ZENLEREX.Win.UserControl.GridInput gridYes = (ZENLEREX.Win.UserControl.GridInput)this.FindControl("DisposeWareHouseYes");
				for(int i=gridYes.Rows.Fixed;i<=gridYes.Rows.Count-gridYes.Rows.Fixed;i++)
				{
					gridYes.Rows[i]["Select"]=true;
				}
			}
		}
	}
}
