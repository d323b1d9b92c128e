using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.WizardPages
{
	public partial class WizardPage9 : UserControl
	{
		public WizardPage9()
		{
			InitializeComponent();
		}
	}
}
