// Stand-in for Crownwood.Magic.Controls.TabControl, a third-party WinForms library that no
// registry here serves: the framework's TabControl, raising SelectionChanged when the user
// picks another tab. Its pages are the framework's TabPage.
namespace Crownwood.Magic.Controls
{
	using System;

	public class TabControl : System.Windows.Forms.TabControl
	{
		public event EventHandler SelectionChanged;

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if(SelectionChanged != null)
				SelectionChanged(this, e);
		}
	}
}
