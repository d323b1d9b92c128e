using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Codebooks;
using System.ComponentModel;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.Accounts {
    /// <summary>
    /// User control for accounts management
    /// </summary>
    public partial class AccountsModuleControl : BaseCodebook, IPrint {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timShowOrders;
        private BackgroundWorker backgroundWorker1;

        private void InitializeComponent() {
            _loading = true;
            this.components = new System.ComponentModel.Container();
            this.timShowOrders = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorker1 = new BackgroundWorker();

            this.SuspendLayout();

            warningPanel.Location = new System.Drawing.Point(0, 75);


            this.timShowOrders.Tick += new System.EventHandler(this.timShowOrders_Tick);

            this.backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.InfoPanelVisible = true;
            this.Name = "AccountsModuleControl";
            this.ShowDetailClientArea = true;
            
            this.ResumeLayout(false);
        }

        private void timShowOrders_Tick(object sender, EventArgs e) {
            timShowOrders.Enabled = false;
            if (ActualAccount != null && !backgroundWorker1.IsBusy)
                backgroundWorker1.RunWorkerAsync(ActualAccount);
        }


        void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e) {
            BusinessLayer.Account account = e.Argument as BusinessLayer.Account;
            if (account != null) {
                _ordersSummary = account.MerchantOrderSummary;
                int count = account.Orders.Count;
            }
        }

        void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (ActualAccount != null && _ordersSummary != null && ActualAccount.IDAccount == _ordersSummary.IDAccount) {
                if (personDetailControl != null && personDetailControl.Visible) {
                    personDetailControl.ShowOrdersSummary(_ordersSummary);
                }

                if (firmDetailControl != null && firmDetailControl.Visible) {
                    firmDetailControl.ShowOrdersSummary(_ordersSummary);
                }
            }
        }

        protected override string[] getSortConstraintNames(string colName) {
            switch (colName.ToString().ToLower()) {
                case "username":
                case "accountusername":
                    return new string[] { "AccountUsername", "AccountID" };
                case "registrationdate":
                    return new string[] { "registrationdate", "AccountUsername", "AccountID" };
                case "firstname":
                case "subject.contactaddress.firstname":
                    return new string[] { "FirstName", "AccountUsername", "AccountID" };
                case "lastname":
                case "subject.contactaddress.surname":
                    return new string[] { "lastname", "AccountUsername", "AccountID" };
                case "firmname":
                case "subject.firm.companyname":
                    return new string[] { "firmname", "AccountUsername", "AccountID" };
                case "vatid":
                case "subject.firm.taxid":
                    return new string[] { "vatid", "AccountUsername", "AccountID" };
                case "companyid":
                case "subject.firm.companyid":
                    return new string[] { "companyid", "AccountUsername", "AccountID" };
                case "contactphone":
                case "subject.contactaddress.phone":
                    return new string[] { "ContactPhone", "AccountUsername", "AccountID" };
                case "contactemail":
                case "subject.contactaddress.email":
                    return new string[] { "contactemail", "AccountUsername", "AccountID" };
                case "contactcity":
                case "subject.contactaddress.city":
                    return new string[] { "contactcity", "AccountUsername", "AccountID" };
                case "contactzipcode":
                case "subject.contactaddress.zipcode":
                    return new string[] { "contactzipcode", "AccountUsername", "AccountID" };
                case "state":
                case "subject.contactaddress.state":
                    return new string[] { "state", "AccountUsername", "AccountID" };
                case "contactcountrycode":
                case "subject.contactaddress.country.isobject.textid":
                    return new string[] { "contactcountrycode", "AccountUsername", "AccountID" };
                default:
                    return new string[] { colName, "AccountUsername", "AccountID" }; 
            }
        }


        private static string[] _defaultSorting = new string[] { "AccountID" };
        protected override string[] getDefaultSortingConstraints() {
            return _defaultSorting;
        }

    }
}
