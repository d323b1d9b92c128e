/*
 * A wizard form that, when it loads, sets its title to a localized string, adds an info page, a
 * convert page and a confirm page in that order, and then starts the wizard. The
 * DataConnectorConvertor given to the constructor is kept and exposed read-only, and callers can
 * set a nullable WizardMode. An exception raised while the pages are being built is logged and not
 * rethrown, so the form still opens.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Designer.Modules.DataConnectorModuleLibrary;
using Quaretix.InShop.DataExchange.DataConnectors;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.MoneySxConnectorModule.WizardPages;

namespace Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule.DataConvertorWizard
{
	/// Summary description for DataConvertorForm.
	public class DataConvertorForm : DefaultWizard, IDataConvertorWizard
	{
		/// <summary>
		/// Null means that no mode has been chosen. The form itself only stores this value and
		/// never reads it.
		/// </summary>
		private WizardMode? _openWizard = null;

		public WizardMode? OpenWizard
		{
			get { return _openWizard; }
			set { _openWizard = value; }
		}

		private DataConnectorConvertor _connectorConvertor;
		public DataConnectorConvertor ConnectorConvertor
		{
			get
			{
				return _connectorConvertor;
			}
		}

		private System.ComponentModel.IContainer components = null;

		public DataConvertorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Chains to the parameterless constructor so that InitializeComponent, which wires up the
		/// Load handler, runs before the convertor is stored. The parameterless constructor leaves
		/// ConnectorConvertor null.
		/// </summary>
		public DataConvertorForm(DataConnectorConvertor connectorConvertor) : this()
		{
			_connectorConvertor = connectorConvertor;
		}

		private void DataConvertorForm_Load(object sender, EventArgs e)
		{
            try
            {
            	Text = InstanceInfo.Infrastructure.LanguageManager.GetString(StringId.EditWizardTitle);
                // Pages appear in the order they are added, so StartWizard must come after all
                // three calls.
                AddWizardPage(new InfoPageControl());
                AddWizardPage(new ConvertPageControl());
                AddWizardPage(new ConfirmPageControl());
                StartWizard();
            }
            catch (Exception exc)
            {
				// The wizard may then be partly built or not started at all.
				ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
		}

		#region Clean up

		/// Clean up any resources being used.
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

		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)(this.pbHeadLineIco)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlWizardPages
			//
			this.pnlWizardPages.Size = new System.Drawing.Size(569, 315);
			//
			// btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(609, 8);
			//
			// btnBack
			//
			this.btnBack.Location = new System.Drawing.Point(426, 8);
			//
			// btnNext
			//
			this.btnNext.Location = new System.Drawing.Point(507, 8);
			//
			// pbHeadLineIco
			//
			this.pbHeadLineIco.Image = global::Quaretix.InShop.Designer.Modules.UniversalXMLConnectorModule.Properties.Resources.Convert32x32;
			//
			// panel2
			//
			this.panel2.Size = new System.Drawing.Size(709, 56);
			//
			// panel1
			//
			this.panel1.Size = new System.Drawing.Size(765, 69);
			//
			// DataConvertorForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(696, 444);
			this.Name = "DataConvertorForm";
			this.Load += new System.EventHandler(this.DataConvertorForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pbHeadLineIco)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
