using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls {
    /// <summary>
    /// Settings for Global-Set page.
    /// </summary>
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges {

        /// <summary>
        /// Forwards the toggle to the change callback only while enableEvents is set, so values
        /// loaded programmatically are not reported as user edits. The null check skips the call
        /// when no listener has been attached.
        /// </summary>
        private void chkActionPriceRecalcOnlyWithoutActionDiscount_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        /// <summary>
        /// Any radio button change is forwarded, so switching options can report twice: once for
        /// the button being cleared and once for the one being set.
        /// </summary>
        private void rbActionPriceRecalcDisabled_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        private void chkUseActionDiscountLimitOnActionPrice_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && ReportDataChangedHandler != null) ReportDataChangedHandler(sender);
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by the <see cref="T:System.Windows.Forms.UserControl"></see>.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            // components is created only by designer code and may be null.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
