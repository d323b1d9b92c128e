/*
 * Keeps the XML feed settings in step with the option controls on the feed tabs, and registers the
 * shop's product feed through a registration page opened in the browser. Most handlers return at
 * once while eventsDisabled is set, so control changes made by code are not written back; those
 * that write a setting go on to call SettingsOnTabChanged. The registration status label comes
 * from getRegZboziCZStatus. That method combines the shop domain, a cached answer to whether the
 * feed URL responds to an HTTP HEAD request, and the values saved at the last registration. The
 * feed check first tries a very short synchronous request; if that gives no answer, it starts an
 * asynchronous one whose callback fills the same cache fields and refreshes the status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    public partial class ModuleControl : UserControl
    {
        private void chbIncludeCategorization_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            // The checkbox state and the combo index together give the level through
            // acceptLevelIncluded, and the level is stored as text.
            _XmlFeedSettings.IncludeCategorization = acceptLevelIncluded(chbIncludeCategorization.Checked, comboIncludeCategorization.SelectedIndex).ToString();
            // The level combo can only be changed while the checkbox is ticked.
            comboIncludeCategorization.Enabled = chbIncludeCategorization.Checked;
            SettingsOnTabChanged();
        }

        private void comboIncludeCategorization_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            _XmlFeedSettings.IncludeCategorization = acceptLevelIncluded(chbIncludeCategorization.Checked, comboIncludeCategorization.SelectedIndex).ToString();
            SettingsOnTabChanged();
        }

        private void rbSeznamCzPayClickByFlag_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            generatePayClick();
        }

        /// <summary>
        /// Hovering a help icon swaps in the highlighted image; MouseLeave puts the grey one back.
        /// </summary>
        private void hlpName_MouseHover(object sender, EventArgs e)
        {
            if(sender is PictureBox)
                (sender as PictureBox).Image = Properties.Resources.bmpHelp16;
        }

        private void hlpName_MouseLeave(object sender, EventArgs e)
        {
            if (sender is PictureBox)
                (sender as PictureBox).Image = Properties.Resources.Help_grey_16x16;
        }

        private void hlpSeznamCzShowFirmy_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the help text for the clicked help icon in the info panel of the current tab.
        /// </summary>
        private void hlpSelectToPresnt_Click(object sender, EventArgs e)
        {
            updateInfoText(sender as Control);
        }

        private void updateInfoText()
        {
            updateInfoText(null);
        }

        /// <summary>
        /// Builds the info panel text from up to three parts: the shared main text, the text stored
        /// under the panel's name, and, for a help PictureBox, a section holding a bold title and
        /// the help text stored under the control's name. Any other kind of control, or null, gives
        /// only the first two parts.
        /// </summary>
        private void updateInfoText(Control ctrl)
        {
            string sMain = getText("infoPanelText");
            Quaretix.InShop.Designer.GUI.Components.InfoPanel p;
            // Tabs 0 to 3 use infoPanel1 to infoPanel4; any other index falls back to infoPanel1.
            switch (tcXMLFeeds.SelectedIndex)
            {
                case 0:
                    p = infoPanel1;
                    break;
                case 1:
                    p = infoPanel2;
                    break;
                case 2:
                    p = infoPanel3;
                    break;
                case 3:
                    p = infoPanel4;
                    break;
                default:
                    p = infoPanel1;
                    break;
            }
            string sPanelText = getText(p.Name);
            string sSuffix = string.Empty;
            if (ctrl != null && ctrl is PictureBox)
            {
                string sTitle = string.Empty;
                // A help icon inside a gradient header panel less than 20 pixels high takes the
                // header caption as its title. Any other icon looks up its title under its own
                // name plus ".Title".
                if (ctrl.Parent is GUI.Components.AVGradientPanel && ctrl.Parent.Height < 20)
                {
                    sTitle = ctrl.Parent.Text;
                }
                else
                {
                    sTitle = getText(ctrl.Name + ".Title");
                }
                string sName = ctrl.Name;
                if (!string.IsNullOrEmpty(sTitle))
                    sSuffix = "<b>"+sTitle+"</b> – ";
                sSuffix += getText(sName);
                // When both the title and the help text come back empty, no framed section is
                // added.
                if (!string.IsNullOrEmpty(sSuffix))
                    sSuffix = "<hr color=\"gray\"><p>" + sSuffix + "<hr color=\"gray\"></p>";
            }
            p.Text = sMain + sPanelText + sSuffix;
        }

        private void tcXMLFeeds_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateInfoText();
        }

        private void chbAdwordsEnabledSign1_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            generateAdwordsEnabled();
        }

        /// <summary>
        /// The dependent controls are updated before the eventsDisabled check, so their enabled
        /// state follows the radio button even while settings are being loaded.
        /// </summary>
        private void rbAdwordsAll_CheckedChanged(object sender, EventArgs e)
        {
            setupGoogleAdwordsEnabledControls();
            if (eventsDisabled)
                return;
            generateAdwordsEnabled();
        }

        private void cbAdwordsGrouping_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            int i = (sender as ComboBox).SelectedIndex;
            // Index 0, or -1 when nothing is selected, clears the grouping. 1 and 2 map to fixed
            // category names. Higher indexes map to numbered text fields offset by two, so index 4
            // gives "Text2".
            if (i <= 0)
            {
                _XmlFeedSettings.GoogleAdwordsGrouping = string.Empty;
            }
            else
            {
                switch (i)
                {
                    case 1:
                        _XmlFeedSettings.GoogleAdwordsGrouping = "FirstLevelCategory";
                        break;
                    case 2:
                        _XmlFeedSettings.GoogleAdwordsGrouping = "LastLevelCategory";
                        break;
                    default:
                        _XmlFeedSettings.GoogleAdwordsGrouping = "Text" + (i - 2).ToString();
                        break;
                }
            }
            SettingsOnTabChanged();
        }

        private void cbAddWordsLabels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            int i = (sender as ComboBox).SelectedIndex;
            // Index 0 or -1 clears the labels and 1 selects keywords. Higher indexes map to text
            // fields offset by one, so index 3 gives "Text2".
            if (i <= 0)
            {
                _XmlFeedSettings.GoogleAdwordsLabels = string.Empty;
            }
            else
            {
                switch (i)
                {
                    case 1:
                        _XmlFeedSettings.GoogleAdwordsLabels = "Keywords";
                        break;
                    default:
                        _XmlFeedSettings.GoogleAdwordsLabels = "Text" + (i - 1).ToString();
                        break;
                }
            }
            SettingsOnTabChanged();
        }

        /// <summary>
        /// User settings are saved each time the info panel is shown or hidden, unless events are
        /// disabled.
        /// </summary>
        private void infoPanel1_VisibleChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
                SaveUserSettings();
        }

        private void rbParametersAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
                acceptParametersMinPriority();
        }

        /// <summary>
        /// Stores null when every parameter is included, otherwise the rounded minimum priority.
        /// The eventsDisabled check repeats here because the method is also called outside the
        /// handlers.
        /// </summary>
        private void acceptParametersMinPriority()
        {
            if (!eventsDisabled)
            {
                if (rbParametersAll.Checked)
                    _XmlFeedSettings.ParametersMinPriority = null;
                else
                    _XmlFeedSettings.ParametersMinPriority = (int)Math.Round(numMinPriority.Value);
                SettingsOnTabChanged();
            }
        }

        private void rbParametersMinPriority_CheckedChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
                acceptParametersMinPriority();
        }

        private void numMinPriority_ValueChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
            {
                // Selecting the minimum priority radio while events are suppressed stops its
                // CheckedChanged handler from storing the value as well. The finally block clears
                // the flag again even if the assignment throws.
                eventsDisabled = true;
                try
                {
                    rbParametersMinPriority.Checked = true;
                }
                finally
                {
                    eventsDisabled = false;
                }
                // The value is stored once here, after the radio button reflects it.
                acceptParametersMinPriority();
            }
        }

        private void rbDescription2FullDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
            {
                // The stored description property is updated before the trim checkbox is adjusted.
                acceptDescriptionProperty();                
                //disable the other option - only one of 'full description' options can be enabled at a time
                if (rbDescription2FullDescription.Checked)
                    chbDescriptionTrim512.Checked = false;
                // Once a full description option is chosen, the trim checkbox is unticked and
                // disabled, so trimming and a full description are never both on.
                chbDescriptionTrim512.Enabled = getDescriptionTrimEnabled();
            }
        }

        private void rbDescription2FullEnhDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (!eventsDisabled)
            {
                acceptDescriptionProperty();
                //disable the other option - only one of 'full description' options can be enabled at a time
                if (rbDescription2FullEnhDescription.Checked)
                    chbDescriptionTrim512.Checked = false;
                chbDescriptionTrim512.Enabled = getDescriptionTrimEnabled();
            }
        }

        /// <summary>
        /// Trimming is allowed only when neither full description radio button is checked.
        /// </summary>
        private bool getDescriptionTrimEnabled()
        {
            bool b = rbDescription2FullDescription.Checked || rbDescription2FullEnhDescription.Checked;
            return !b;
        }

        private void btnRegisterZboziCZ_Click(object sender, EventArgs e)
        {
            // With no shop domain there is nothing to register, so only a message is shown.
            if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
            {
                string s1 = getText("captionDomainEmpty");
                string s2 = getText("msgDomainEmpty");
                Quaretix.InShop.Designer.GUI.Dialogs.StandardHTMLDialog.Show(s1, s2, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                string IC = leIC.Text.Trim();
                string name = leShopName.Text.Trim();
                // The shop URL and feed URL come from the shop info rather than from the text
                // boxes.
                string shopurl = InstanceInfo.Infrastructure.ShopInfo.getUrl("/");
                string feedurl = InstanceInfo.Infrastructure.ShopInfo.getShopUrl("robots/ZboziCZProducts.xml");
                string url = "https://klient.seznam.cz/registration/zbozi/{IC}?acquisitions=0&url={shopurl}&name={shopname}&feed={feedurl}";
                Dictionary<string, string> parser = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                // The registration values are saved before the browser opens. Later status checks
                // compare them with the text boxes to tell REGISTERED from DATACHANGED.
                // RegisteredIC keeps the value without the slash added below.
                RegisteredIC = IC;
                // A non-empty IC becomes its own path segment with a trailing slash. An empty IC
                // leaves that part of the path out altogether.
                if (!string.IsNullOrEmpty(IC)) IC += "/";
                RegisteredShopUrl = shopurl;
                RegisteredShopName = name;
                RegisteredFeedUrl = feedurl;
                SaveUserSettings();
                parser.Add("ic", IC);
                // The URL, feed and name values are URL-encoded for the query string; the IC is
                // inserted as is.
                parser.Add("shopurl", System.Web.HttpUtility.UrlEncode(shopurl));
                parser.Add("feedurl", System.Web.HttpUtility.UrlEncode(feedurl));
                parser.Add("shopname", System.Web.HttpUtility.UrlEncode(name));
                // The dictionary keys match the placeholder names in the template, and the
                // dictionary ignores case when looking them up.
                url = StringUtils.Format(url, parser);
                System.Diagnostics.Process.Start(url);
                // The status is refreshed at once so the label reflects the new registration.
                ShowRegZboziCZStatus();
            }
        }

        private void leIC_TextChanged(object sender, EventArgs e)
        {
            RegZboziCZDataChanged();
        }

        /// <summary>
        /// Recomputes the registration status whenever registration data is edited, unless events
        /// are disabled.
        /// </summary>
        private void RegZboziCZDataChanged()
        {
            if (eventsDisabled)
                return;
            ShowRegZboziCZStatus();
        }

        private void ShowRegZboziCZStatus()
        {
            EnumRegZboziCZStatus status = getRegZboziCZStatus();
            // The label text is looked up under "ZboziCZRegStatus." plus the enum name, for
            // example "ZboziCZRegStatus.DATACHANGED".
            lblZboziCZRegStatus.Text = getText("ZboziCZRegStatus." + status.ToString());
            // Registering is blocked only when there is no domain or the feed is known to be
            // missing. Every other status leaves the button enabled so the shop can register
            // again.
            if(status == EnumRegZboziCZStatus.DOMAINEMPTY || status == EnumRegZboziCZStatus.XMLNOTFOUND)
                btnRegisterZboziCZ.Enabled = false;
            else
                btnRegisterZboziCZ.Enabled = true;
        }

        /// <summary>
        /// Checks run in a fixed order. An empty domain wins first. A domain that failed name
        /// resolution comes before a missing feed. An unknown feed result does not block, and the
        /// code goes on to compare the saved registration with the text boxes.
        /// </summary>
        private EnumRegZboziCZStatus getRegZboziCZStatus()
        {
            if (string.IsNullOrEmpty(InstanceInfo.Infrastructure.ShopInfo.DomainName))
                return EnumRegZboziCZStatus.DOMAINEMPTY;

            bool? bXmlExists;
            bool bCheckXmlFeed = getIsXmlCheckNeeded();
            if (bCheckXmlFeed)
            {
                bXmlExists = tryGetZboziCZXmlFeedExists();
                // The URL and result are cached even when the result is null. A null result does
                // not move _lastXmlFeedCheck, so an old timestamp makes the next call check again.
                _checkedXmlFeedUrl = leXmlFeedUrl.Text;
                _checkedXmlFeedUrlExists = bXmlExists;
                if (!bXmlExists.HasValue)
                {
                    // With no quick answer, an asynchronous check is started; for now the status
                    // treats the feed's existence as unknown.
                    startGetZboziCZXmlFeedExists();
                }
            }
            else
                bXmlExists = _checkedXmlFeedUrlExists;
            if (_checkedDomainExists.HasValue && !_checkedDomainExists.Value)
            {
                return EnumRegZboziCZStatus.INVALIDDOMAIN;
            }
            else if (bXmlExists.HasValue)
            {
                if (!bXmlExists.Value)
                    return EnumRegZboziCZStatus.XMLNOTFOUND;
            }
            if (string.IsNullOrEmpty(RegisteredFeedUrl))
                return EnumRegZboziCZStatus.NOTREGISTERED;
            else
            {
                // A difference in any one of the four registered values marks the data as changed.
                bool bRegDataChanged = RegisteredFeedUrl != leXmlFeedUrl.Text ||
                    RegisteredIC != leIC.Text ||
                    RegisteredShopName != leShopName.Text ||
                    RegisteredShopUrl != leShopUrl.Text;
                if (bRegDataChanged)
                    return EnumRegZboziCZStatus.DATACHANGED;
                else
                    return EnumRegZboziCZStatus.REGISTERED;
            }
        }

        /// <summary>
        /// A new check is needed when the URL text differs from the last checked URL, or when the
        /// last check is more than 60 seconds old. A check made 61 seconds ago is redone; one made
        /// 59 seconds ago is not.
        /// </summary>
        private bool getIsXmlCheckNeeded()
        {
            if (_checkedXmlFeedUrl != leXmlFeedUrl.Text)
                return true;
            else if (_lastXmlFeedCheck.AddSeconds(60) < DateTime.Now)
                return true;
            return false;
        }

        /// <summary>
        /// Quick HEAD request with a 150 ms timeout. It returns true for 200, 302 or 304 and false
        /// for 404 or a failed name lookup. It returns null for a timeout, any other status or any
        /// other error. _checkedDomainExists is cleared first, then set true when the server
        /// answers and false when the name fails to resolve.
        /// </summary>
        private bool? tryGetZboziCZXmlFeedExists()
        {
            try
            {
                _checkedDomainExists = null;
                System.Net.WebRequest wr = System.Net.WebRequest.Create(leXmlFeedUrl.Text);
                wr.Timeout = 150;
                wr.Method = "HEAD";
                using (System.Net.HttpWebResponse response = wr.GetResponse() as System.Net.HttpWebResponse)
                if (response.StatusCode == System.Net.HttpStatusCode.Found ||
                    response.StatusCode == System.Net.HttpStatusCode.NotModified ||
                    response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    _checkedDomainExists = true;
                    _lastXmlFeedCheck = DateTime.Now;
                    return true;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    _checkedDomainExists = true;
                    _lastXmlFeedCheck = DateTime.Now;
                    return false;
                }
                else
                    return null;
            }
            catch (System.Net.WebException wex)
            {
                if (wex.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    return null;
                }
                else if (wex.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
                {
                    _checkedDomainExists = false;
                    return false;
                }
                else if (wex.Status == System.Net.WebExceptionStatus.ProtocolError && wex.Response != null && wex.Response is System.Net.HttpWebResponse)
                {
                    using (var httpResponse = wex.Response as System.Net.HttpWebResponse)
                    if (httpResponse.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        _checkedDomainExists = true;
                        _lastXmlFeedCheck = DateTime.Now;
                        return false;
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Starts a HEAD request with a 5000 ms timeout. The request object is passed as state so
        /// XmlFeedExistsFinished can end it and read its URI.
        /// </summary>
        private void startGetZboziCZXmlFeedExists()
        {
            try
            {
                _checkedDomainExists = null;
                System.Net.WebRequest wr = System.Net.WebRequest.Create(leXmlFeedUrl.Text);
                wr.Timeout = 5000;
                wr.Method = "HEAD";                
                wr.BeginGetResponse(new AsyncCallback(XmlFeedExistsFinished), wr);
            }
            catch (System.Net.WebException wex)
            {
                if (wex.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    return;
                }
                else if (wex.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
                {
                    // A name failure raised while starting the request is cached at once as a
                    // missing feed for the current URL text.
                    _checkedXmlFeedUrl = leXmlFeedUrl.Text;
                    _lastXmlFeedCheck = DateTime.Now;
                    _checkedXmlFeedUrlExists = false;
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The callback can arrive on a worker thread, so it re-posts itself to the UI thread
        /// before touching fields or controls. An InvalidOperationException from BeginInvoke is
        /// ignored and the result is dropped.
        /// </summary>
        private void XmlFeedExistsFinished(IAsyncResult result)
        {
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action<IAsyncResult>(XmlFeedExistsFinished), result);
                }
                catch (InvalidOperationException)
                {
                }
                return;
            }
            var request = result.AsyncState as System.Net.WebRequest;
            // The cache records the URL that was actually requested, so a later edit to the text
            // box still fails the URL match and triggers a new check.
            _checkedXmlFeedUrl = request.RequestUri.ToString();
            try
            {
                var response = request.EndGetResponse(result) as System.Net.HttpWebResponse;
                bool? bExists = null;
                if (response != null)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Found ||
                        response.StatusCode == System.Net.HttpStatusCode.NotModified ||
                        response.StatusCode == System.Net.HttpStatusCode.OK)
                        bExists = true;
                    else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        bExists = false;
                    }
                    _checkedDomainExists = true;
                    _lastXmlFeedCheck = DateTime.Now;
                    _checkedXmlFeedUrlExists = bExists;
                    response.Close();
                    // The status is refreshed only when the feed is found missing; other results
                    // are picked up from the cache at the next status check.
                    if (bExists.HasValue && !bExists.Value)
                    {
                        ShowRegZboziCZStatus();
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                // An error response is closed before the status is examined.
                if (wex.Response != null)
                    wex.Response.Close();
                if (wex.Status == System.Net.WebExceptionStatus.Timeout)
                {
                    return;
                }
                else if (wex.Status == System.Net.WebExceptionStatus.NameResolutionFailure)
                {
                    // A failed name lookup marks the domain as invalid, and the refreshed status
                    // then shows INVALIDDOMAIN.
                    _lastXmlFeedCheck = DateTime.Now;
                    _checkedDomainExists = false;
                    ShowRegZboziCZStatus();
                    return;
                }
                else if (wex.Status == System.Net.WebExceptionStatus.ProtocolError && wex.Response is System.Net.HttpWebResponse &&
                    (wex.Response as System.Net.HttpWebResponse).StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    _checkedDomainExists = true;
                    _lastXmlFeedCheck = DateTime.Now;
                    _checkedXmlFeedUrlExists = false;
                    ShowRegZboziCZStatus();
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnSeznamczDeliveriesMapping_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> current = _XmlFeedSettings.ZboziczDeliveryMapping;
            // The editor gets the current mappings and the list of known delivery IDs; cancelling
            // leaves the settings unchanged.
            System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> edited = editMapping(current, ZboziczDeliveries);
            if (edited != null)
            {
                _XmlFeedSettings.ZboziczDeliveryMapping = edited;
                SettingsOnTabChanged();
            }
        }

        /// <summary>
        /// Shows the mapping editor as a modal dialog. It returns the edited list on OK and null
        /// otherwise, and callers treat null as cancelled.
        /// </summary>
        private System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> editMapping(System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> mappings, IEnumerable<System.Tuple<string, string>> externalIDs)
        {
            Quaretix.InShop.Designer.Modules.XMLFeedsModule.FormDeliveryMapping form = new FormDeliveryMapping();
            form.ExternalIDs = externalIDs;
            form.Mappings = mappings;
            if (form.ShowDialog() == DialogResult.OK)
            {
                return form.Mappings;
            }
            return null;
        }

        private void chkSeznamczDeliveriesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            // Turns the delivery section on or off; the mapping itself is kept either way.
            _XmlFeedSettings.ZboziczDeliveriesEnabled= (sender as CheckBox).Checked;
            SettingsOnTabChanged();
        }

        private void btnHeurekaczDeliveryMapping_Click(object sender, EventArgs e)
        {
            System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> current = _XmlFeedSettings.HeurekaczDeliveryMapping;
            // Works like the other delivery mapping button, but on the Heureka delivery list and
            // setting.
            System.Collections.Generic.List<XmlFeedSettings.DeliveryMapping> edited = editMapping(current, HeurekaczDeliveries);
            if (edited != null)
            {
                _XmlFeedSettings.HeurekaczDeliveryMapping = edited;
                SettingsOnTabChanged();
            }
        }

        private void chkHeurekaczDeliveriesEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled)
                return;
            _XmlFeedSettings.HeurekaczDeliveriesEnabled = (sender as CheckBox).Checked;
            SettingsOnTabChanged();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
