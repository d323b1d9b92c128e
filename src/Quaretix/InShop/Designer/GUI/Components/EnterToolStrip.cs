/*
 * A ToolStrip that raises OnEnterPress when Enter comes through dialog-key processing.
 */
using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
	/// <summary>
	/// Simple class 
	/// </summary>
	public class EnterToolStrip : ToolStrip
	{
		public event EventHandler OnEnterPress;

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Exact comparison, so modified keys such as Shift+Enter don't raise it.
			if (keyData == Keys.Enter)
			{
				if (OnEnterPress != null)
					OnEnterPress(this, new EventArgs());
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
