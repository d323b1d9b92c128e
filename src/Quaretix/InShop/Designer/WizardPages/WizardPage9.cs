using System;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.WizardPages
{
	/// <summary>
	/// Connecting an existing warehouse: its name, the SQL Server (the first instance found by page 0
	/// is offered), the database and the login data (avLabeledEdit1, avLabeledEdit2) of the server.
	/// Next hands them to page 8, which writes the warehouse and checks the server once.
	/// </summary>
	public partial class WizardPage9 : UserControl, IWizardPage
	{
		private DesignerInfrastructure infrastructure;
		private Wizard wizard;

		public WizardPage9()
		{
			InitializeComponent();
		}

		public DesignerInfrastructure Infrastructure
		{
			get { return infrastructure; }
			set { infrastructure = value; }
		}

		public Wizard Wizard
		{
			get { return wizard; }
			set { wizard = value; }
		}

		public void PageShow(bool firstShow)
		{
			if (firstShow)
			{
				this.tbStoreName.Text = this.wizard.GetDefaultStoreName();
				this.leServer.Text = this.wizard.SqlServerInstances.Count > 0 ? this.wizard.SqlServerInstances[0].FullName : "localhost";
			}
			this.wizard.UpdateWizardButtons(true, true, true);
		}

		public void UpdateGUI()
		{
		}

		public int GetNextPageIndex(bool nextBottonPressed)
		{
			if (!nextBottonPressed)
				return 1;

			Wizard.EnumDuplicateWareHouseReason reason;
			if (this.wizard.IsExistWareHouse(this.tbStoreName.Text, this.leServer.Text, this.leDatabase.Text, true, out reason))
				return 9;

			this.wizard.AddToInternalParameters("ServerName", this.leServer.Text);
			this.wizard.AddToInternalParameters("DatabaseName", this.leDatabase.Text);
			this.wizard.AddToInternalParameters("UID", this.avLabeledEdit1.Text);
			this.wizard.AddToInternalParameters("PWD", this.avLabeledEdit2.Text);
			this.wizard.AddToInternalParameters("StoreName", this.tbStoreName.Text);
			this.wizard.AddToInternalParameters("StatusMessage", this.leServer.LabelText + ": " + this.leServer.Text);
			this.wizard.AddToInternalParameters("Attempts", 1);
			this.wizard.AddToInternalParameters("ReturnIndex", 9);
			return 8;
		}
	}
}
