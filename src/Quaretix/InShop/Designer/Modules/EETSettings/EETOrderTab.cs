/*
 * A tab control that shows an order's EET transfer records in an embedded codebook grid and adds
 * three toolbar buttons: send new, send cancel and send change reports for the current order
 * through the dashboard web service. Each button handler confirms with the user and asks for
 * details in a dialog. It then logs in with the shop's exchange credentials, calls the matching
 * send method synchronously and starts an asynchronous record listing. The listing's completion
 * handler adds records whose guid the order lacks, saves the order and refreshes the grid. The
 * host sets the order through ActualItem and pushes it into the grid with IndexChanged; the
 * handlers read _ActualOrder without null checks, so it must be set before any button is clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;
using Quaretix.InShop.Designer.Codebooks;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
	/// <summary>
	/// Hosted by the designer's master edit form through the two interfaces; most interface members
	/// are no-ops or plain field accessors, and the real work sits in the three click handlers and
	/// the listing callback.
	/// </summary>
	public class EETOrderTab : System.Windows.Forms.UserControl, IIntegrableEditControl, IMasterEditControl
	{
		/// <summary>
		/// Grid of transfer records, created in InitializeComponent; its Order property decides
		/// which records it shows, and its user tool strip carries the three send buttons.
		/// </summary>
		private EetTransfersCodebook _codebook;
		/// <summary>
		/// Inicializace sebe sama
		/// </summary>
		public EETOrderTab()
		{
			// Must run first, because it creates _codebook, which every later statement of the
			// constructor uses.
			InitializeComponent();

			// The three buttons are built here, outside the designer method, and each gets its
			// click handler before its look is set.
			this.tsSendNew = new System.Windows.Forms.ToolStripButton();
            this.tsSendNew.Click += new System.EventHandler(this.tsSendNew_Click);
            this.tsSendCancel = new System.Windows.Forms.ToolStripButton();
            this.tsSendCancel.Click += new System.EventHandler(this.tsSendCancel_Click);
            this.tsSendChange = new System.Windows.Forms.ToolStripButton();
            this.tsSendChange.Click += new System.EventHandler(this.tsSendChange_Click);

            // Magenta pixels of the resource image render as transparent; the fixed widths fit the
            // button captions.
            this.tsSendNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendNew.Name = "tsSendNew";
            this.tsSendNew.Size = new System.Drawing.Size(136, 22);
            this.tsSendNew.Image = global::Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources.e_red_add;
            this.tsSendNew.Text = "Odeslat nové hlášení";
            // 
            // tsSendCancel
            // 
            this.tsSendCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendCancel.Name = "tsSendCancel";
            this.tsSendCancel.Size = new System.Drawing.Size(144, 22);
            this.tsSendCancel.Image = global::Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources.e_red_cross;
            this.tsSendCancel.Text = "Odeslat storno hlášení";
            // 
            // tsSendChange
            // 
            this.tsSendChange.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSendChange.Name = "tsSendChange";
            this.tsSendChange.Size = new System.Drawing.Size(158, 22);
            this.tsSendChange.Image = global::Quaretix.InShop.Designer.Modules.EETSettings.Properties.Resources.e_red_edit;
            this.tsSendChange.Text = "Odeslat změnové hlášení";            
            //
            CodebookHelper.InstantiateCodebook(this, true, this._codebook, false, InstanceInfo.Infrastructure, InstanceInfo.Infrastructure.InterModuleMethodInvoker,
                new CodebookParameter("ShowDetailClientArea", false),
                new CodebookParameter("ModuleID", InstanceInfo.ModuleInstance.ModuleUniqueID));

			// The Infrastructure setter also forwards its value to the codebook when the host
			// assigns it later.
			this._codebook.Infrastructure = this.Infrastructure;
			this._codebook.UserToolStrip.Items.Add(this.tsSendNew);
			this._codebook.UserToolStrip.Items.Add(this.tsSendCancel);
            this._codebook.UserToolStrip.Items.Add(this.tsSendChange);
            this._codebook.UserToolStrip.Visible = true;
			this._codebook.ToolStrip.Visible = false;
			this._codebook.FilterToolbarControl.Visible = true;
			this._codebook.Visible = true;
		}

        /// <summary>
        /// Lets the user edit every amount of a report, prefilled from the order in
        /// FormEditTransfer, and sends it as a manual transfer. Nothing is sent if the user cancels
        /// either the EET-due question or the edit form.
        /// </summary>
        private void tsSendChange_Click(object sender, EventArgs e)
        {
            bool askForce = false;
            bool refreshData = true;

            string title, message;

            // Orders not subject to EET still get a report, but only after the user answers Yes;
            // No ends the handler before any dialog or server call.
            if (!this._ActualOrder.IsEETDue)
            {
                title = "Objednávka nepodléhá povinnosti EET";
                message = String.Format("Objednávka č. {0} nepodléhá povinnosti evidovat tržby. Opravdu si přejete vytvořit nové hlášení?", this._ActualOrder.DocumentNumber);
                DialogResult result1 = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result1 == DialogResult.No) return;
            }

            string amount, amountVAT1, amountVAT2, amountVAT3, amountNoVAT;

            CustomTransferData tdata = new CustomTransferData();
            // The rate passed to FillValuesByOrder is 1, whatever the order's currency.
            double rateToMain = 1;
            if (this._ActualOrder.CurrencyTextCode != "CZK")
            {
            }
			tdata.FillValuesByOrder(InstanceInfo.Infrastructure.BusinessCore, rateToMain, this._ActualOrder);

            FormEditTransfer form = new FormEditTransfer();
            form.TransferData = tdata;
            // Any result other than OK abandons the report without contacting the server.
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }
			tdata = form.TransferData;

			// The round-trip format keeps every significant digit of the double, for example
			// 1234.5 stays 1234.5, and it uses the current culture's decimal separator.
			amount = tdata.NewPaidAmount.ToString("r");
			// All VAT strings stay empty unless the edited data asks for VAT breakdown.
			amountVAT1 = amountVAT2 = amountVAT3 = amountNoVAT = string.Empty;

			if (tdata.UseVATData)
			{
				amountVAT1 = tdata.AmountVAT1.ToString("r");
				amountVAT2 = tdata.AmountVAT2.ToString("r");
				amountVAT3 = tdata.AmountVAT3.ToString("r");
				amountNoVAT = tdata.AmountNoVAT.ToString("r");
			}

			string termID = string.Empty;

			// A fresh proxy per click. The completion handler is attached before any asynchronous
			// call, and the cookie store lets cookies set by the login response travel with the
			// later calls on the same proxy.
			dashboardservices.DashBoardServices webServ = new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.DashBoardServices();
			webServ.EETListOrderRecordsCompleted += new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);
			webServ.CookieContainer = new System.Net.CookieContainer();
			webServ.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");

		    try
		    {
		        // Runs synchronously on the UI thread. When the login result is false, the handler
		        // ends without any message.
		        ResultResponse result = webServ.SimpleLogin(
		            InstanceInfo.Infrastructure.ShopInfo.ExchangeUser,
		            InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
		        if (result.Result)
		        {
		            // NOTE: toto je plně editovatelné hlášení...
		            dashboardservices.EnumEetTransferReason reason = tdata.Reason;
		            string user = EETOrderTab.GetUserName();
		            string computer = EETOrderTab.GetComputerName();

                    // The timestamp is sent as text in the current culture's default date format.
                    dashboardservices.EETResult sendResult = webServ.EETManualSendTransferForOrder(this._ActualOrder.UniqueID, DateTime.Now.ToString(), amount, amountVAT1, amountVAT2, amountVAT3, true, reason, user + "@" + computer, termID);
		            if (sendResult.Result)
		            {
		                title = "Hlášení odesláno";
		                message = "Bylo odesláno nové hlášení o tržbě.";
		                refreshData = true;
		                // start async request for order record
		                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                // The listing request is started before the modal dialog, so it can
		                // complete while the user reads the message.
		                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
		            }
		            else
		            {
		                title = "Chyba";
		                message = "Nelze odeslat hlášení o tržbě.";
		                if (!String.IsNullOrEmpty(sendResult.Message)) message += "\r\n" + sendResult.Message;
		                if (!String.IsNullOrEmpty(sendResult.Error)) message += "\r\n" + sendResult.Error;
		                // The listing is requested on failure too, so the grid picks up any record
		                // the server stored for the failed attempt.
		                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
                        StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        // Any exception from the login, the send or the proxy setup ends here, with its
		        // message appended to the error text.
		        title = "Chyba";
		        message = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
            
        }

        private static String GetUserName()
        {
            return System.Security.Principal.WindowsIdentity.GetCurrent().Name;
        }

        private static string GetComputerName()
        {
            return Environment.MachineName;
        }

		/// <summary>
		/// Sends a cancel report for the current order. If local records suggest the sale was
		/// already cancelled, it first asks for confirmation; then it asks for a reason and remark.
		/// If the server refuses and returns an AskForce hint, it offers a forced resend.
		/// </summary>
		private void tsSendCancel_Click(object sender, EventArgs e)
		{
		    
		    string title, message;

			bool askForce = false;
			bool refreshData = true;
			// porovnani soucetu vsech hlaseni, pokud jsou stejne a nulove, pytat se, jinak vse proste odeslat
			if (this._ActualOrder.LastEETTransferRecord != null)
			{
				// With several records, only successful ones are summed. For example, a sale of
				// 500 and a cancel of -500 sum to 0, which triggers the warning. If no record
				// succeeded, the sum also stays 0 and the warning shows as well.
				if (this._ActualOrder.EETTransferRecords.Count > 1)
				{
					double sumOriginal = 0;
					double sumPaid = 0;
					for (int i = 0; i < this._ActualOrder.EETTransferRecords.Count; i++)
					{
						BusinessLayer.EetTransferRecord record = this._ActualOrder.EETTransferRecords[i];
						if (record.State == BusinessLayer.EetTransferRecordState.SUCCESS)
						{
							sumOriginal += record.OriginalAmount;
							sumPaid += record.PaidAmount;
						}
					}
					if (sumOriginal == 0)
					{
						title = "Součet všech hlášení je nulový";
						message = String.Format("Pro objednávku č. {0} bylo odesláno několik hlášení o tržbě, v součtu za 0 Kč. \nOpravdu si přejete znovu odeslat storno hlášení o celé tržbě {1:n} Kč?", this._ActualOrder.DocumentNumber, this._ActualOrder.LastEETTransferRecord.PaidAmount);
						DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result != DialogResult.Yes) return;
						askForce = true;
					}
				}
				else
				{
					// A single record counts as already cancelled when it succeeded with a
					// negative original amount, for example -500.
					if (this._ActualOrder.LastEETTransferRecord.OriginalAmount < 0 && this._ActualOrder.LastEETTransferRecord.State == BusinessLayer.EetTransferRecordState.SUCCESS)
					{
						title = "Storno hlášení již bylo odesláno";
						message = String.Format("Pro objednávku č. {0} již bylo storno hlášení o tržbě {1:n} odesláno. \nOpravdu si přejete znovu odeslat storno hlášení?", this._ActualOrder.DocumentNumber, this._ActualOrder.LastEETTransferRecord.PaidAmount);
						DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result != DialogResult.Yes) return;
						askForce = true;
					}
				}
			}
			// askForce true means the user already confirmed above, so the generic confirmation is
			// skipped.
			if (!askForce)
			{
				title = "Storno hlášení";
				string additionalMessage = String.Empty;
				// The note under the question depends on whether any record is known locally for
				// the order.
				if (this._ActualOrder.LastEETTransferRecord == null)
					additionalMessage = "\n\nStorno hlášení bude odesláno jen v případě, že se na serveru nějaké hlášení nachází.";
				else
					additionalMessage = "\n\nStorno hlášení bude odesláno jen v případě, že poslední hlášení není storno.";
				message = String.Format("Odeslat storno hlášení pro objednávku č. \"{0}\"?" + additionalMessage, this._ActualOrder.DocumentNumber);
				DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if (result != DialogResult.OK) return;
			}

			// Shown modally over the parent form; its reason and remark are read only after OK.
			FormQueryForReason queryForm = new FormQueryForReason();
			queryForm.ForCancel = true;
			DialogResult rslt = queryForm.ShowDialog(this.ParentForm);
			if (rslt != DialogResult.OK) return;

			string remark = queryForm.Remark;
			dashboardservices.EnumEetTransferReason reason = queryForm.Reason;

			dashboardservices.DashBoardServices webServ = new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.DashBoardServices();
			webServ.EETListOrderRecordsCompleted += new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);
			webServ.CookieContainer = new System.Net.CookieContainer();
			webServ.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");

		    try
		    {
		        ResultResponse result = webServ.SimpleLogin(
		            InstanceInfo.Infrastructure.ShopInfo.ExchangeUser,
		            InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
		        if (result.Result)
		        {
		            bool placeSales = false;
		            // Sales are flagged for the cancel only when the selected payment method is
		            // PAID or PREPAID; the order must have a selected payment method here.
		            if (this._ActualOrder.SelectedPaymentMethod.PaymentState == BusinessLayer.PaymentMethodState.PAID ||
		                this._ActualOrder.SelectedPaymentMethod.PaymentState == BusinessLayer.PaymentMethodState.PREPAID)
		                placeSales = true;

		            string user = EETOrderTab.GetUserName();
		            string computer = EETOrderTab.GetComputerName();
                    // Unlike the change report, this call takes the timestamp as a DateTime value
                    // rather than as text.
                    dashboardservices.EETResult sendResult = webServ.EETSendCancelTransferForOrder(this._ActualOrder.UniqueID, placeSales, DateTime.Now, reason, user + "@" + computer, remark);
		            if (sendResult.Result)
		            {
		                title = "Storno hlášení odesláno";
		                message = "Storno hlášení o tržbě bylo úspěšně odesláno.";
		                refreshData = true;
		                // start async request for order record
		                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
		            }
		            else
		            {
		                title = "Chyba";
		                message = "Nelze odeslat storno hlášení o tržbě.";
		                if (!String.IsNullOrEmpty(sendResult.Message)) message += "\r\n" + sendResult.Message;
		                if (!String.IsNullOrEmpty(sendResult.Error)) message += "\r\n" + sendResult.Error;

		                bool doForceSend = false;
                        if (sendResult.Parameters != null)
                        {
                            // The server may ask for confirmation through an AskForce parameter. A
                            // missing key yields an empty string from getEetResultParameter before
                            // BoolFromString converts it.
                            doForceSend = Misc.General.StaticFunctions.BoolFromString(this.getEetResultParameter(sendResult, "AskForce"));
                        }
		                // The listing is deferred whenever a forced resend is offered, because
		                // that path requests it after the second send. Each path thus triggers at
		                // most one listing, and a declined resend triggers none.
		                if (!doForceSend)
		                    webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                MessageBoxIcon iconType = MessageBoxIcon.Information;
		                if (doForceSend)
		                {
		                    message = "Pro objednávku již bylo odesláno hlášení dříve. Opravdu si přejete odeslat nové hlášení?";
		                    DialogResult result2 = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
		                    askForce = (result2 == DialogResult.Yes);
		                    if (askForce)
		                    {
                                // The retry goes through EETSendForOrder with askForce true, the
                                // same call the new-report button uses, passing the reason and
                                // remark chosen for the cancellation.
                                sendResult = webServ.EETSendForOrder(this._ActualOrder.UniqueID, askForce, reason, user + "@" + computer, remark);
                                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                        if (sendResult.Result)
		                        {
		                            title = "Storno hlášení odesláno";
		                            message = "Bylo odesláno nové hlášení o tržbě.";
		                            refreshData = true;
		                        }
		                        else
		                        {
		                            title = "Chyba";
		                            message = "Nelze odeslat hlášení o tržbě.";
		                            if (!String.IsNullOrEmpty(sendResult.Message)) message += "\r\n" + sendResult.Message;
		                            if (!String.IsNullOrEmpty(sendResult.Error)) message += "\r\n" + sendResult.Error;
		                            iconType = MessageBoxIcon.Error;
		                        }
		                    }
		                    else
		                    {
		                        // Declining the forced resend ends the handler with no further
		                        // dialog and no listing.
		                        return;
		                    }
		                }
		                // When no forced resend was offered, the server's failure text appears
		                // with the Information icon; only a failed forced resend switches to
		                // Error.
		                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, iconType);

		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        title = "Chyba";
		        message = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
		        StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
            

		}

		/// <summary>
		/// Sends a new revenue report for the current order. A warning appears when successful
		/// records already add up to a positive amount, and a forced resend is offered when the
		/// server answers with AskForce.
		/// </summary>
		private void tsSendNew_Click(object sender, EventArgs e)
		{
		    

			bool askForce = false;
			bool refreshData = true;

		    string title, message;
			// porovnani soucetu vsech hlaseni, pokud jsou stejne a nulove, pytat se, jinak vse proste odeslat
			if (this._ActualOrder.LastEETTransferRecord != null)
			{
				// Sums successful records. For example, a sale of 1000 followed by a cancel of
				// -1000 gives 0, which needs only the plain confirmation; a sale of 1000 alone
				// gives 1000 and raises the warning.
				if (this._ActualOrder.EETTransferRecords.Count > 0)
				{
					double sumOriginal = 0;
					double sumPaid = 0;
					for (int i = 0; i < this._ActualOrder.EETTransferRecords.Count; i++)
					{
						BusinessLayer.EetTransferRecord record = this._ActualOrder.EETTransferRecords[i];
						if (record.State == BusinessLayer.EetTransferRecordState.SUCCESS) // tato kontrola neni nutna, protoze se nikdy v kolekci nenachazi nevalidni hlaseni
						{
							sumOriginal += record.OriginalAmount;
							sumPaid += record.PaidAmount;
						}
					}
					if (sumOriginal > 0)
					{
						title = "Hlášení již bylo odesláno";
						// The {1:n} and {2:n} placeholders format with the current culture's group
						// and decimal separators, for example 1 234,50 under Czech settings.
						message = String.Format("Pro objednávku č. {0} bylo odesláno několik hlášení o tržbě, celkem za {1:n} Kč. Opravdu si přejete znovu odeslat hlášení o celé tržbě {2:n} Kč?", new object[] { this._ActualOrder.DocumentNumber, sumPaid, this._ActualOrder.LastEETTransferRecord.PaidAmount });
						DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result != DialogResult.Yes) return;
						askForce = true;
					}
				}
				else
				{
					// obsahuje jen jedno hlaseni? zobrazit informaci
					if (this._ActualOrder.LastEETTransferRecord.OriginalAmount > 0 && this._ActualOrder.LastEETTransferRecord.State == BusinessLayer.EetTransferRecordState.SUCCESS)
					{
						title = "Hlášení již bylo odesláno";
						message = String.Format("Pro objednávku č. {0} již bylo hlášení o tržbě {1:n} odesláno. Opravdu si přejete znovu odeslat hlášení o tržbě?", this._ActualOrder.DocumentNumber, this._ActualOrder.LastEETTransferRecord.PaidAmount);
						DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result != DialogResult.Yes) return;
						askForce = true;
					}
				}
			}
			// Skipped when the user has already confirmed a resend above.
			if (!askForce)
			{
				title = "Nové hlášení tržby";
				message = String.Format("Odeslat hlášení tržby pro objednávku č. \"{0}\"?", this._ActualOrder.DocumentNumber);
				DialogResult result = StandardHTMLDialog.Show(title, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				if (result != DialogResult.OK) return;
			}

			// ask for reason and remark
			FormQueryForReason queryForm = new FormQueryForReason();
			// false selects the reason set for a normal report rather than a cancel.
			queryForm.ForCancel = false;
			DialogResult rslt = queryForm.ShowDialog(this.ParentForm);
			if (rslt != DialogResult.OK) return;

			dashboardservices.DashBoardServices webServ = new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.DashBoardServices();
			webServ.EETListOrderRecordsCompleted += new Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.EETListOrderRecordsCompletedEventHandler(service_EETListOrderRecordsCompleted);
			webServ.CookieContainer = new System.Net.CookieContainer();
			webServ.Url = InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("dashboardservices.asmx");

		    try
		    {
		        ResultResponse result = webServ.SimpleLogin(
		            InstanceInfo.Infrastructure.ShopInfo.ExchangeUser,
		            InstanceInfo.Infrastructure.ShopInfo.ExchangePassword, InstanceInfo.Infrastructure.ShopInfo.NestID);
		        if (result.Result)
		        {
		            string user = GetUserName();
		            string computer = GetComputerName();
		            dashboardservices.EnumEetTransferReason reason = queryForm.Reason;
		            string remark = queryForm.Remark;
                    // askForce carries the user's earlier resend confirmation to the server as the
                    // force flag; it is false when no warning was shown.
                    dashboardservices.EETResult sendResult = webServ.EETSendForOrder(this._ActualOrder.UniqueID, askForce, reason, user + "@" + computer, remark);
		            if (sendResult.Result)
		            {
		                title = "Hlášení odesláno";
		                message = "Bylo odesláno nové hlášení o tržbě.";
		                refreshData = true;
		                // start async request for order record
		                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
		            }
		            else
		            {
		                title = "Chyba";
		                message = "Nelze odeslat hlášení o tržbě.";
		                if (!String.IsNullOrEmpty(sendResult.Message)) message += "\r\n" + sendResult.Message;
		                if (!String.IsNullOrEmpty(sendResult.Error)) message += "\r\n" + sendResult.Error;

		                bool doForceSend = false;
		                if (sendResult.Parameters != null)
		                {
		                    // Same AskForce handling as the cancel handler: the listing waits when
		                    // a forced resend may follow.
		                    doForceSend = Misc.General.StaticFunctions.BoolFromString(this.getEetResultParameter(sendResult, "AskForce"));
		                }

		                if (!doForceSend)
		                    webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                MessageBoxIcon iconType = MessageBoxIcon.Information;
		                if (doForceSend)
		                {
		                    message = "Pro objednávku již bylo odesláno hlášení dříve. Opravdu si přejete odeslat nové hlášení?";
		                    DialogResult result2 = StandardHTMLDialog.Show(title, message, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
		                    askForce = (result2 == DialogResult.Yes);
		                    if (askForce)
		                    {
                                // Second attempt with the force flag set, requested only after the
                                // user answers Yes to the warning.
                                sendResult = webServ.EETSendForOrder(this._ActualOrder.UniqueID, askForce, reason, user + "@" + computer, remark);
                                webServ.EETListOrderRecordsAsync(this._ActualOrder.UniqueID, new EETListRecordsForOrderState(this._ActualOrder));
		                        if (sendResult.Result)
		                        {
		                            title = "Nové hlášení odesláno";
		                            message = "Bylo odesláno nové hlášení o tržbě.";
		                            refreshData = true;
		                        }
		                        else
		                        {
		                            title = "Chyba";
		                            message = "Nelze odeslat hlášení o tržbě.";
		                            if (!String.IsNullOrEmpty(sendResult.Message)) message += "\r\n" + sendResult.Message;
		                            if (!String.IsNullOrEmpty(sendResult.Error)) message += "\r\n" + sendResult.Error;
		                            iconType = MessageBoxIcon.Error;
		                        }
		                    }
		                    else
		                    {
		                        return;
		                    }
		                }
		                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, iconType);
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        title = "Chyba";
		        message = "Nelze odeslat hlášení o tržbě.\n" + ex.Message;
                StandardHTMLDialog.Show(title, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		    }
		}

		/// <summary>
		/// Runs when a listing started by any of the three buttons completes. Replies are dropped
		/// if the control is already disposed, if the listing failed, or if the reply belongs to a
		/// different order.
		/// </summary>
		void service_EETListOrderRecordsCompleted(object sender, Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices.EETListOrderRecordsCompletedEventArgs e)
		{
			if (IsDisposed)
				return;
			if (e.Result.Result)
			{
				// check orderUniqueId
				string orderUniqueId = null;
				if (e.UserState != null && e.UserState is EETListRecordsForOrderState)
				{
					EETListRecordsForOrderState state = (EETListRecordsForOrderState)e.UserState;
					orderUniqueId = state.OrderUniqueID;
				}
				// A reply for an order other than the one now shown, for example after the user
				// moved to the next order before the reply arrived, is ignored.
				if (this._ActualOrder == null || orderUniqueId == null || this._ActualOrder.UniqueID != orderUniqueId)
					return;

				if (e.Result.TransferRecords != null)
				{
					// Holding the order's monitor keeps two completions from different proxies
					// from merging into the collection at the same time.
					lock (this._ActualOrder)
					{
						foreach (dashboardservices.EETRecordInfo recordInfo in e.Result.TransferRecords)
						{
							// Only records whose guid is new are added. A record already present
							// keeps its local values, even if the server now reports a different
							// state for it.
							if (this._ActualOrder.EETTransferRecords.FindByGuid(recordInfo.guid) == null)
							{// record doesn't exist
								BusinessLayer.EetTransferRecord entry = new BusinessLayer.EetTransferRecord(InstanceInfo.Infrastructure.BusinessCore);
								entry.Order = this._ActualOrder;
								this.UpdateEETTransferRecord(entry, recordInfo);
								this._ActualOrder.EETTransferRecords.Add(entry);
							}
						}
						// The order is saved even when no record was added.
						this._ActualOrder.Save();
						// The grid refresh must run on the UI thread; Invoke blocks this thread
						// until the refresh finishes, while the lock is still held.
						if (this._codebook.InvokeRequired)
						{
							this._codebook.Invoke((System.Windows.Forms.MethodInvoker) (() => this._codebook.RefreshAllData()));
						}
						else
							this._codebook.RefreshAllData();
                        
					}
				}
			}
		}

		/// <summary>
		/// Case-insensitive key lookup where the first match wins, so "askforce" matches
		/// "AskForce". Returns an empty string when the result or its parameter list is null, or
		/// when no key matches.
		/// </summary>
		private string getEetResultParameter(EETResult result, string paramName)
		{
			if (result == null)
				return String.Empty;
			if (result.Parameters == null)
				return String.Empty;
			foreach (KeyValue param in result.Parameters)
			{
				if (String.Compare(param.Key, paramName, true) == 0)
					return param.Value;
			}
			return String.Empty;
		}

		#region DATA
		/// <summary>
		/// Used only by RefreshItemInCollection, which forwards to it; null until the host sets
		/// Owner.
		/// </summary>
		private IMasterEditControl _Owner = null;

		private DesignerInfrastructure _Infrastructure;
		/// <summary>
		/// Set by DataChanged and cleared by IndexChanged.
		/// </summary>
		private bool _isDataChanged = false;
		/// <summary>
		/// Order whose records are shown and sent; null when ActualItem received something that is
		/// not an Order.
		/// </summary>
		private BusinessLayer.Order _ActualOrder;
		private IMasterEditForm _MasterEditForm = null;

		// Title is editing window title
		private string Title = "EET";


        #region IIntegrableEditControl Members

		public event EventHandler OnDataChanged;
        public IMasterEditControl Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }

        public DesignerInfrastructure Infrastructure
        {
            get { return _Infrastructure; }
            // Also forwards the value to the grid, which needs it for its own data access.
            set
            {
                _Infrastructure = value;
			    _codebook.Infrastructure = value;
            }
        }

		/// <summary>
		/// Called when the host moves to another item. It clears the change flag and then hands the
		/// current order to the grid.
		/// </summary>
		public void IndexChanged()
		{
			_isDataChanged = false;

			showData();
		}

        public void ActiveLanguageChanged() { }

		public void DefaultCurrencyChanged() { }

		public BusinessLayer.BaseBusinessObject ActualItem
		{
			get
			{
				return _ActualOrder;
			}
			set
			{
				// The as cast turns any non-Order item into null instead of throwing.
				_ActualOrder = value as BusinessLayer.Order;
			}
		}

        /// <summary>
        /// Returns true without saving anything; received records are saved in the listing callback
        /// instead.
        /// </summary>
        public bool UpdateObject(bool showMessage, bool checkVersion)
		{
			return true;
		}

		/// <summary>
		/// Raises OnDataChanged only when a handler is attached.
		/// </summary>
		public void DataChanged()
		{
			_isDataChanged = true;
			if (OnDataChanged != null)
				OnDataChanged(this, new EventArgs());
		}

		public bool IsDataChanged
		{
			get
			{
				return this._isDataChanged;
			}
		}
		#endregion

		#region IMasterEditControl Members


        public UserControl ClientUserControl
        {
            get { return this; }
        }

		EditorModes _EditorMode;
		public EditorModes EditorMode
		{
			set { _EditorMode = value; }
		}

		public IMasterEditForm MasterEditForm
		{
			set { _MasterEditForm = value; }
		}

		/// <summary>
		/// Requires Infrastructure to be set, since it reads the language manager from it.
		/// </summary>
		public void UpdateGUI()
		{
			_Infrastructure.LanguageManager.LocalizeControl(this);
		}

		/// <summary>
		/// Returns null, so this tab never creates items of its own.
		/// </summary>
		public BusinessLayer.BaseBusinessObject CreateNewItem()
		{
			return null;
		}

		public void FocusDefaultControl()
		{
		}


		public string CurrentWindowText
		{
			get
			{
				return Title;
			}
		}

		public BusinessLayer.BaseBusinessObject OnActualItemChanging(BusinessLayer.BaseBusinessObject item)
		{
            return item;
		}

		public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
		{
            // Delegates to the owner, so Owner must be set before the host calls this.
            return _Owner.RefreshItemInCollection(index, dataCollection);
		}

		public void MasterFormClosing()
		{
		}

		public void BeforeMasterFormClosing()
		{
		}

		public bool IsTabVisible
		{
			get { return true; }
		}

		private System.Windows.Forms.TabControl _ParentTabControl;
		public System.Windows.Forms.TabControl ParentTabControl
		{
			get { return _ParentTabControl; }
			set { _ParentTabControl = value; }
		}

		#endregion

		#endregion

		/// <summary>
		/// Setting Order on the grid decides which records it shows; null is passed through as is.
		/// </summary>
		private void showData()
		{
			_codebook.Order = _ActualOrder;
		}

		/// <summary>
		/// Copies a listed server record into a local entity field by field. FIK, BKP and PKP land
		/// in ReceivedTransferID, SigningCodeDigest and SigningCode. The three enum fields are
		/// converted by member name, and either argument being null throws ArgumentNullException.
		/// </summary>
		private void UpdateEETTransferRecord(BusinessLayer.EetTransferRecord transferRecord, dashboardservices.EETRecordInfo recordInfo)
		{
			if (transferRecord == null)
				throw new ArgumentNullException("transferRecord");
			if (recordInfo == null)
				throw new ArgumentNullException("recordInfo");
			transferRecord.guid = recordInfo.guid;
			// A new provider entity is built from the provider code for each copied record.
			transferRecord.EetProvider = new BusinessLayer.EetProvider(InstanceInfo.Infrastructure.BusinessCore, recordInfo.ProviderCode);
			transferRecord.CreatedOn = recordInfo.CreatedOn;
			transferRecord.TransferDate = recordInfo.TransferDate;
			transferRecord.TransferDocId = recordInfo.TransferDocID;
			transferRecord.State = this.convertState(recordInfo.State);
			transferRecord.AmountNoVAT = recordInfo.AmountNoVAT;
			transferRecord.AmountVAT1 = recordInfo.AmountVAT1;
            transferRecord.AmountVAT2 = recordInfo.AmountVAT2;
            transferRecord.AmountVAT3 = recordInfo.AmountVAT3;
            transferRecord.VAT1 = recordInfo.VAT1;
            transferRecord.VAT2 = recordInfo.VAT2;
            transferRecord.VAT3 = recordInfo.VAT3;
			transferRecord.PaidAmount = recordInfo.PaidAmount;
			transferRecord.OriginalAmount = recordInfo.OriginalAmount;
			transferRecord.OriginalCurrency = recordInfo.OriginalCurrency;
		    transferRecord.RateToMainCurrency = recordInfo.RateToMainCurrency;
		    transferRecord.ReceivedTransferID = recordInfo.FIK;
			transferRecord.SigningCodeDigest = recordInfo.BKP;
			transferRecord.SigningCode = recordInfo.PKP;
			transferRecord.Errors = recordInfo.Errors;
			transferRecord.Warnings = recordInfo.Warnings;
			transferRecord.IsWarning = recordInfo.IsWarning;
			transferRecord.IsPostponed = recordInfo.IsPostponed;
			transferRecord.Mode = recordInfo.Mode;
			transferRecord.SendOn = recordInfo.SendOn;
			transferRecord.IsTest = recordInfo.IsTest;
			transferRecord.ServerDate = recordInfo.ServerDate;
			transferRecord.ServerAsTest = recordInfo.ServerAsTest;
			transferRecord.InPlaygroundMode = recordInfo.InPlaygroundMode;
			transferRecord.Remark = recordInfo.Remark;
			transferRecord.Reason = recordInfo.Reason;
			transferRecord.InsertMethod = this.convertInsertMethod(recordInfo.InsertMethod);
			transferRecord.InsertedBy = recordInfo.InsertedBy;
			transferRecord.TransferType = this.convertTransferType(recordInfo.TransferType);
		}

		/// <summary>
		/// Converts by member name. A name that is not defined locally falls back to UNDEFINED instead of
		/// failing.
		/// </summary>
		private BusinessLayer.EetTransferType convertTransferType(dashboardservices.EetTransferType value)
		{
			string stringValue = value.ToString();
			// IsDefined with a string is case-sensitive, so a server member whose name differs
			// only in letter case also falls back to UNDEFINED.
			if (Enum.IsDefined(typeof(BusinessLayer.EetTransferType), stringValue))
			{
				return (BusinessLayer.EetTransferType)Enum.Parse(typeof(BusinessLayer.EetTransferType), stringValue);
			}
			return BusinessLayer.EetTransferType.UNDEFINED;
		}

		/// <summary>
		/// Any unknown method name becomes UNKNOWN.
		/// </summary>
		private BusinessLayer.EnumEetInsertMethod convertInsertMethod(dashboardservices.EnumEetInsertMethod value)
		{
			string stringValue = value.ToString();
			// Same name-based mapping as convertTransferType; matching is case-sensitive.
			if (Enum.IsDefined(typeof(BusinessLayer.EnumEetInsertMethod), stringValue))
			{
				return (BusinessLayer.EnumEetInsertMethod)Enum.Parse(typeof(BusinessLayer.EnumEetInsertMethod), stringValue);
			}
			return BusinessLayer.EnumEetInsertMethod.UNKNOWN;
		}

		private Quaretix.InShop.BusinessLayer.EetTransferRecordState convertState(dashboardservices.EetTransferRecordState wsState)
		{
			// both enums have same values now, but can be changed...
			string stringValue = wsState.ToString();
			// Maps by member name, so differing numeric values between the two enums do not
			// matter.
			if (Enum.IsDefined(typeof(Quaretix.InShop.BusinessLayer.EetTransferRecordState), stringValue))
			{
				return (Quaretix.InShop.BusinessLayer.EetTransferRecordState)Enum.Parse(typeof(Quaretix.InShop.BusinessLayer.EetTransferRecordState), stringValue);
			}
			// An unmatched name yields the default state, which is the member with value 0 or
			// plain 0 if no member has that value.
			return default(Quaretix.InShop.BusinessLayer.EetTransferRecordState);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Disposes the designer container; the embedded grid is disposed by the base class as a
		/// child control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			
			this._codebook = new EetTransfersCodebook();
			
            this.SuspendLayout();
			// 
            // _codebook
            // 
            this._codebook.ActiveFilterColor = System.Drawing.Color.Red;
            this._codebook.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(218)))), ((int)(((byte)(250)))));
            this._codebook.DataCollection = null;
            this._codebook.Dock = System.Windows.Forms.DockStyle.Fill;
            this._codebook.DownloadAllText = "Stáhnout vše ze serveru";
            this._codebook.DownloadChangedText = "Stáhnout změny ze serveru";
            this._codebook.ExportFileName = "";
            this._codebook.FastFilters = null;
            this._codebook.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._codebook.HeaderSubtitle = "";
            this._codebook.HeaderText = "EET hlášení";
            this._codebook.HelpTopic = null;
            this._codebook.ImportFileName = "";
            this._codebook.InfoPanelPosition = Quaretix.InShop.Designer.Codebooks.BaseCodebook.InfoPanelPositionEnum.RIGHT;
            this._codebook.InfoPanelVisible = false;
            this._codebook.InfoText = "";
            this._codebook.InfoTextName = null;
            this._codebook.Infrastructure = null;
            this._codebook.Location = new System.Drawing.Point(0, 0);
            this._codebook.MasterModalDialog = null;
            this._codebook.ModuleID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._codebook.MultiSelect = true;
            this._codebook.Name = "_codebook";
            this._codebook.Order = null;
            this._codebook.ShowAsModal = false;
            this._codebook.ShowDetailClientArea = false;
            this._codebook.Size = new System.Drawing.Size(764, 412);
            this._codebook.SynchronizationText = "Synchronizace dat";
            this._codebook.TabIndex = 0;
            this._codebook.Tip = null;
            this._codebook.UseGridCache = false;
            // 
            // EETOrderTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._codebook);
            this.Name = "EETOrderTab";
            this.Size = new System.Drawing.Size(764, 412);
            this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components = null;
		private ToolStripButton tsSendNew;
		private ToolStripButton tsSendCancel;
        private ToolStripButton tsSendChange;

        /// <summary>
        /// Sent as user state with each listing request. It keeps the order's UniqueID taken at
        /// request time, which the completion handler compares with the order shown then.
        /// </summary>
        internal class EETListRecordsForOrderState
        {
            public string OrderUniqueID;
            public EETListRecordsForOrderState(BusinessLayer.Order order)
            {
                this.OrderUniqueID = order.UniqueID;
            }
        }
	}
}
