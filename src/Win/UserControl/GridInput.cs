namespace ZENLEREX.Win.UserControl
{
	using System;
	using System.Data;
	using System.Windows.Forms;

	/// <summary>
	/// The client's data grid, on the framework's DataGridView. Rows and columns are counted the
	/// way the forms count them: row 0 is the one fixed header row and column 0 the row-header
	/// column, so data row i is the DataGridView's row i-1 and column c its column c-1.
	/// Users only read it; cells change through the forms' code.
	/// </summary>
	public class GridInput : DataGridView
	{
		public GridInput()
		{
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			ReadOnly = true;
		}

		/// <summary>Binds a table, each of its columns a grid column of that name.</summary>
		public DataTable GridDataSource
		{
			set { DataSource = value; }
		}

		public new GridRows Rows
		{
			get { return new GridRows(this); }
		}

		public GridCol[] Cols
		{
			get
			{
				GridCol[] cols = new GridCol[Columns.Count + 1];
				for(int c = 0; c < cols.Length; c++)
					cols[c] = new GridCol(this, c);
				return cols;
			}
		}

		/// <summary>The current cell's row, 0 when there is none.</summary>
		public int Row
		{
			get { return CurrentCell == null ? 0 : CurrentCell.RowIndex + 1; }
		}

		/// <summary>The current cell's column, 0 when there is none.</summary>
		public int Col
		{
			get { return CurrentCell == null ? 0 : CurrentCell.ColumnIndex + 1; }
		}

		public class GridRows
		{
			private readonly GridInput grid;

			internal GridRows(GridInput grid)
			{
				this.grid = grid;
			}

			/// <summary>The number of fixed header rows.</summary>
			public int Fixed
			{
				get { return 1; }
			}

			/// <summary>The data rows and the fixed row.</summary>
			public int Count
			{
				get { return ((DataGridView)grid).Rows.Count + Fixed; }
			}

			public GridRow this[int row]
			{
				get { return new GridRow(((DataRowView)((DataGridView)grid).Rows[row - Fixed].DataBoundItem).Row); }
			}
		}

		public class GridRow
		{
			private readonly DataRow row;

			internal GridRow(DataRow row)
			{
				this.row = row;
			}

			/// <summary>The cell of the named column; null when it is empty.</summary>
			public object this[string col]
			{
				get { return row[col] == DBNull.Value ? null : row[col]; }
				set { row[col] = value; }
			}
		}

		public class GridCol
		{
			private readonly GridInput grid;
			private readonly int col;

			internal GridCol(GridInput grid, int col)
			{
				this.grid = grid;
				this.col = col;
			}

			public string Name
			{
				get { return col == 0 ? string.Empty : grid.Columns[col - 1].Name; }
			}

			public bool Visible
			{
				set
				{
					if(col == 0)
						grid.RowHeadersVisible = value;
					else
						grid.Columns[col - 1].Visible = value;
				}
			}
		}
	}
}
