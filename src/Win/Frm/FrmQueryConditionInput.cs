namespace ZENLEREX.Win.Frm
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using ZENLEREX.Win.UserControl;

	/// <summary>
	/// The base of the client's input forms: the OK and default buttons, and the input controls
	/// that InputControlsStyles.xml lists for the form's style code.
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		protected XPButton OkButton;
		protected XPButton DefaultButton;

		public FrmQueryConditionInput()
		{
			// The two buttons share one place; the forms show one of them at a time.
			OkButton = new XPButton();
			OkButton.Location = new Point(212, 86);
			DefaultButton = new XPButton();
			DefaultButton.Location = new Point(212, 86);
			Controls.Add(OkButton);
			Controls.Add(DefaultButton);
		}

		/// <summary>Whether the form explains its data state to the user.</summary>
		public bool StateExplain { get; set; }

		/// <summary>
		/// Creates the form's input controls from the rows of this style code in
		/// InputControlsStyles.xml, each added to its parent control, or to the form when it names none.
		/// </summary>
		public string InputControlsStylesCode
		{
			set
			{
				DataSet styles = new DataSet();
				styles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
				foreach(DataRow style in styles.Tables["Style"].Rows)
				{
					if((string)style["StyleCode"] != value)
						continue;
					string typeName = (string)style["Type"];
					Type type = Type.GetType(typeName) ?? typeof(Control).Assembly.GetType(typeName, true);
					Control control = (Control)Activator.CreateInstance(type);
					control.Name = (string)style["Name"];
					control.Text = style["Text"] as string;
					control.Bounds = new Rectangle(int.Parse((string)style["X"]), int.Parse((string)style["Y"]), int.Parse((string)style["Width"]), int.Parse((string)style["Height"]));
					string parent = style["Parent"] as string;
					(parent == null ? this : FindControl(parent)).Controls.Add(control);
				}
			}
		}

		/// <summary>Returns the control of that name wherever it sits on the form, or null.</summary>
		public Control FindControl(string name)
		{
			Control[] found = Controls.Find(name, true);
			return found.Length > 0 ? found[0] : null;
		}
	}
}
