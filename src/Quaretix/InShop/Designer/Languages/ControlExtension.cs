/*
 * Extension methods that lazily walk a control's Controls tree depth-first, yielding each level's
 * children before their descendants.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Languages
{
	public static class ControlExtension
	{
		#region ControlCollection

		public static IEnumerable<T> FindAllChildrenByType<T>(this Control control)
		{
			var controls = control.Controls.Cast<Control>();

			return controls.OfType<T>().Concat(controls.SelectMany(ctrl => ctrl.FindAllChildrenByType<T>()));
		}

		public static IEnumerable<Control> FindAllChildren(this Control control, bool includeUserControls)
		{
			var children = control.Controls.Cast<Control>();

			// Hledáme v UserControl?
			if(!includeUserControls)
				children = children.Where(ctrl => !(ctrl is UserControl));

			return children.OfType<Control>().Concat(children.SelectMany(ctrl => ctrl.FindAllChildren(includeUserControls)));
		}
		#endregion
	}
}
