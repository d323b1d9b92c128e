/*
 * Shows a one-line banner about the shop's service account state with an icon, a message and an
 * optional link. The constructor restores the last fetched CAInfo, check time and domain through
 * FormPlacementManager and shows them at once. When the service becomes ready, OnServiceReady
 * decides whether to call the CAConnect web service asynchronously. A non-null reply goes through
 * CAInfoUpdated, which stamps the time and domain, saves all three values and redraws through
 * ShowCAInfo. A link click then picks its URL from the same CAInfo state.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.DashBoard.caconnectservice;
using Quaretix.InShop.Designer.Modules.DashBoard.Properties;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    public partial class PaymentInfoWidgetControl : DashBoard.BasicWidgetControl
    {
        /// <summary>
        /// URL templates whose {DOMAIN}, {CCC} and {EMAIL} placeholders are filled by string
        /// Replace in getDemoToFullUrl and getContactUrl, using ServiceName, AccountLogin and the
        /// admin e-mail.
        /// </summary>
        private const string DemoToFullUrl = "https://www.eshop-vendor.example/prevod-demoverze?Domain={DOMAIN}&CCC={CCC}&email={EMAIL}";
        private const string ContactUsUrl = "https://www.eshop-vendor.example/kontakty/kontakt?Domain={DOMAIN}&CCC={CCC}";

        /// <summary>
        /// MinValue stands for no usable check time; it makes the elapsed time in OnServiceReady
        /// exceed two hours and so forces a web service call.
        /// </summary>
        private DateTime _lastCheckTime = DateTime.MinValue;
        private string _lastCheckedDomain = string.Empty;
        private string _linkUrl = string.Empty;
        private caconnectservice.CAInfo _CAInfo;
        /// <summary>
        /// Cache for getEmail; it is reused only once it holds a non-empty address.
        /// </summary>
        private string _AdminEmail = null;

        public PaymentInfoWidgetControl()
        {
            InitializeComponent();
            this.BackgroundGradientEnabled = false; // will not bound with other tiles

            //event
            this.OnServiceReady += new EventHandler<ServiceReadyEventArgs>(PaymentInfoWidgetControl_OnServiceReady);

            //setup from cache
            object cachedLastCheckTime = this.InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(
                this, "",
                "LastCheckTime");
            // Convert.ToDateTime turns a missing (null) cached value into DateTime.MinValue. A
            // check from, say, 40 minutes ago is also reset, so the next OnServiceReady fetches
            // again.
            _lastCheckTime = Convert.ToDateTime(cachedLastCheckTime);
            if (_lastCheckTime < DateTime.Now.AddMinutes(-30))
                _lastCheckTime = DateTime.MinValue; //nema smysl cachovat stare udaje

            // May be null when nothing was cached; a null here differs from any non-null current
            // domain name, so OnServiceReady then fetches.
            _lastCheckedDomain = this.InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(
                this, "",
                "LastCheckedDomain") as string;

            string cachedCaInfo = this.InstanceInfo.Infrastructure.FormPlacementManager.loadProperty(
                this, "",
                "CAInfo") as string;
            // Null when there is no cache or the string has fewer than six parts; nothing is drawn
            // until the service replies.
            _CAInfo = CAInfoFromString(cachedCaInfo);

            _needToShow = false;
            this.Visible = true;
            if (_CAInfo != null)
                this.ShowCAInfo();
        }

        void PaymentInfoWidgetControl_OnServiceReady(object sender, ServiceReadyEventArgs e)
        {
            TimeSpan diffInTime = DateTime.Now - _lastCheckTime;
            // Fetches when the last check is over two hours old or was made for another domain; a
            // check 3 hours ago, or one for a different shop, both trigger the call.
            if (diffInTime.TotalHours > 2 || _lastCheckedDomain != this.InstanceInfo.Infrastructure.ShopInfo.DomainName)
            {
                Service wsClient = new Service();
                // The endpoint is built from the shop's own web service base, and the call
                // authenticates with the shop's exchange user and password.
                wsClient.Url = this.InstanceInfo.Infrastructure.ShopInfo.getWebServiceUrl("CAConnect/Service.asmx");
                string serviceLogin = this.InstanceInfo.Infrastructure.ShopInfo.ExchangeUser;
                string servicePass = this.InstanceInfo.Infrastructure.ShopInfo.ExchangePassword;
                wsClient.GetCAInfoCompleted += new GetCAInfoCompletedEventHandler(service_GetCAInfoCompleted);
                wsClient.GetCAInfoAsync(serviceLogin, servicePass);
            }
            else
            {                
                // Same domain and checked within two hours: no call is made, but after more than
                // 30 minutes the cached info is redrawn so the days or hours left are recomputed
                // against the current clock.
                if (diffInTime.TotalMinutes > 30 && _CAInfo != null)
                {
                    this.ShowCAInfo();
                }
            }
        }

        void service_GetCAInfoCompleted(object sender, GetCAInfoCompletedEventArgs e)
        {
            debug("service_GetCAInfoCompleted");
            // Loading is cleared before the result is read, so the spinner stops whether the call
            // succeeded or failed.
            this.Loading = false;

            try
            {
                // e.Result is read inside the try so an exception raised there lands in the catch;
                // a null result leaves the previous CAInfo and the cache untouched.
                if (e.Result != null)
                {
                    _CAInfo = e.Result;
                    this.CAInfoUpdated();
                }
            }
            catch (Exception ex)
            {
                debug("GetCAInfo failed");
                this.NeedToShow = false;
                this.Loading = false;
                this._lastError = ex.Message;
                // When the caught exception wraps another, the inner message and, for a
                // WebException, its Status are kept as the last error instead of the outer ones.
                if (ex.InnerException != null)
                {
                    this._lastError = ex.InnerException.Message;
                    if (ex.InnerException is WebException)
                        this._lastStatus = (ex.InnerException as WebException).Status;
                }
                else
                {
                    if (ex is WebException)
                    {
                        this._lastStatus = (ex as WebException).Status;
                    }
                }
                debug("service_GetCAInfoCompleted: calling GetCAInfoCompleted(communication_error)");
            }
        }

        /// <summary>
        /// Writes six fields in a fixed order that CAInfoFromString reads back by index; dates go
        /// through default ToString under the current culture, which ConvertToDateTime tries first
        /// when parsing.
        /// </summary>
        private string CAInfoToString(caconnectservice.CAInfo caInfo)
        {
            string result = string.Empty;
                result = string.Join(";", new object[] {
                    caInfo.ServiceName,
                    caInfo.IsDemo,
                    caInfo.State,
                    caInfo.DemoTo,
                    caInfo.DueFrom,
                    caInfo.InvoiceTill,
                });
            return result;
        }

        /// <summary>
        /// Rebuilds a CAInfo from CAInfoToString output. Empty input or fewer than six parts yields
        /// null, and an unparsable State keeps the default value. A bad boolean or date throws.
        /// </summary>
        private caconnectservice.CAInfo CAInfoFromString(string line)
        {
            caconnectservice.CAInfo caInfo = null;
            if (!string.IsNullOrEmpty(line))
            {
                string[] parts = line.Split(';');
                if (parts.Length >= 6)
                {
                    caInfo = new caconnectservice.CAInfo();
                    caInfo.ServiceName = parts[0];
                    caInfo.IsDemo = Convert.ToBoolean(parts[1]);

                    ServiceState state;
                    if (Enum.TryParse<ServiceState>(parts[2], out state))
                        caInfo.State = state;

                    caInfo.DemoTo = ConvertToDateTime(parts[3]);
                    caInfo.DueFrom = ConvertToDateTime(parts[4]);
                    caInfo.InvoiceTill = ConvertToDateTime(parts[5]);                    
                }
            }
            return caInfo;
        }

        /// <summary>
        /// Tries the current culture first, then the exact day.month.year hour:minute:second
        /// pattern under cs-CZ; if both fail it throws FormatException carrying the raw value.
        /// </summary>
        private static DateTime ConvertToDateTime(string value)
        {
            DateTime result;
            if (DateTime.TryParse(value, out result))
                return result;
            else
            {
                CultureInfo csCultureProvider = new System.Globalization.CultureInfo("cs-CZ");
                if (DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", csCultureProvider, DateTimeStyles.AssumeLocal, out result))
                    return result;
                else
                    throw new FormatException(string.Format("Datum nemá platný formát: '{0}'", value));
            }
        }
        
        /// <summary>
        /// The time and domain are stamped before saving, so a restart within 30 minutes for the
        /// same domain reuses this result instead of calling the service again.
        /// </summary>
        private void CAInfoUpdated()
        {
            _lastCheckTime = DateTime.Now;
            _lastCheckedDomain = this.InstanceInfo.Infrastructure.ShopInfo.DomainName;
            this.InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(
                    this, "", "LastCheckTime", _lastCheckTime);
            this.InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(
                    this, "", "LastCheckedDomain", _lastCheckedDomain);
            this.InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(
                this, "", "CAInfo", CAInfoToString(_CAInfo));
            this.ShowCAInfo();
        }

        private void ShowCAInfo()
        {
            this.ShowCAInfo(new WarningSetting());
        }

        /// <summary>
        /// Maps the state to an icon, a message and the link. The icon also switches visibility:
        /// any path that leaves image null hides the banner, for example a normal account far from
        /// its invoice date, one overdue by 30 days or more, or a state not listed here.
        /// </summary>
        private void ShowCAInfo(WarningSetting warningSetting) 
        {
            string message = string.Empty;
            System.Drawing.Image image = null;

            if (_CAInfo != null)
            {
                switch (_CAInfo.State)
                {
                    case ServiceState.stop_warning:
                        image = Resources.Warning;                        
                        // Once InvoiceTill has passed, the message is formatted with that date;
                        // before then a plain warning is shown. Both cases offer the contact link.
                        if (_CAInfo.InvoiceTill < DateTime.Now)
                        {
                            message = getText("state.StopWarning");
                            message = string.Format(message, _CAInfo.InvoiceTill);
                        }
                        else
                        {
                            message = getText("state.StopWarningSimple");
                        }
                        lblLink.Text = getText("lblLink.ContactUs");
                        lblLink.Visible = true;

                        break;
                    case ServiceState.stopped:
                        image = Resources.exclamation;
                        message = getText("state.stopped");
                        lblLink.Text = getText("lblLink.ContactUs");
                        lblLink.Visible = true;
                        break;

                    case ServiceState.stoppedByUser:
                        image = Resources.exclamation;
                        message = getText("state.stoppedByUser");
                        lblLink.Visible = false;
                        break;

                    case ServiceState.preparing:
                        image = Resources.exclamation;
                        message = getText("state.Preparing");
                        lblLink.Visible = false;
                        break;

                    case ServiceState.normal:
                        if (_CAInfo.InvoiceTill > DateTime.Now)
                        {
                            TimeSpan diffInTime = _CAInfo.InvoiceTill - DateTime.Now;
                            // With the default settings the window is max(10, 4) = 10 days. Six
                            // days left gives the Info icon and a 6-day message, three days left
                            // gives Warning, and 30 hours left switches to an hours message with
                            // the exclamation icon. Twelve days left shows nothing.
                            if (diffInTime.TotalDays <= Math.Max(warningSetting.DaysBeforeShowInvoiceInfo, warningSetting.DaysBeforeShowInvoiceWarning))
                            {
                                if (diffInTime.TotalDays <= warningSetting.DaysBeforeShowInvoiceWarning)
                                    image = Resources.Warning;
                                else
                                    image = Resources.Info;

                                if (diffInTime.TotalHours > 36)
                                    message = string.Format(getText("state.InvoiceWarning.Days"), (int)Math.Round(diffInTime.TotalDays));
                                else
                                {
                                    message = string.Format(getText("state.InvoiceWarning.Hours"), (int)Math.Round(diffInTime.TotalHours));
                                    image = Resources.exclamation;
                                }
                            }
                        }
                        else
                        {
                            TimeSpan diffInTime = DateTime.Now - _CAInfo.InvoiceTill;
                            // Overdue by less than 30 days shows the elapsed warning; overdue by
                            // 30 days or more leaves image null and hides the banner.
                            if (diffInTime.TotalDays > 0 && diffInTime.TotalDays < 30)
                            {
                                image = Resources.exclamation;
                                message = getText("state.InvoiceElapsedWarning");
                            }
                        }

                        lblLink.Visible = false;
                        break;

                    case ServiceState.demo:
                        if (_CAInfo.DemoTo > DateTime.Now)
                        {
                            // A demo that ends within 7 days gets Warning, or exclamation with an
                            // hours count at 36 hours or less. A longer demo gets Info with the
                            // rounded day count, so 9.6 days shows 10.
                            if (_CAInfo.DemoTo < DateTime.Now.AddDays(7))
                            {
                                image = Resources.Warning;
                                TimeSpan diffInTime = _CAInfo.DemoTo - DateTime.Now;
                                if (diffInTime.TotalHours > 36)
                                    message = string.Format(getText("state.DemoWarning.Days"), (int)Math.Round(diffInTime.TotalDays));
                                else
                                {
                                    message = string.Format(getText("state.DemoWarning.Hours"), (int)Math.Round(diffInTime.TotalHours));
                                    image = Resources.exclamation;
                                }
                            }
                            else
                            {
                                image = Resources.Info;
                                TimeSpan diffInTime = _CAInfo.DemoTo - DateTime.Now;
                                message = string.Format(getText("state.DemoInfo.Days"), (int)Math.Round(diffInTime.TotalDays));
                            }
                            // The DemoToFull link shows only while the demo is unexpired, the same
                            // test lblLink_LinkClicked uses to choose the conversion URL.
                            lblLink.Text = getText("lblLink.DemoToFull");
                            lblLink.Visible = true;
                        }
                        else
                        {
                            // An expired demo switches the link to contact, and
                            // lblLink_LinkClicked then opens the contact URL.
                            image = Resources.exclamation;
                            message = getText("state.DemoWarning.Elapsed");
                            lblLink.Text = getText("lblLink.ContactUs");
                            lblLink.Visible = true;
                        }                        
                        break;
                }

                pbIcon.Image = image;
                lblMessage.Text = message;
                if (image != null)
                    NeedToShow = true;
                else
                    NeedToShow = false;
            }
        }

        /// <summary>
        /// Looks up the admin address through a new LayoutModule: RecipientAddress from the
        /// MailBasic tag, or SenderAddress when that is empty. An empty result is stored but fails
        /// the check above, so the lookup repeats next time.
        /// </summary>
        private string getEmail()
        {
            if (!string.IsNullOrEmpty(_AdminEmail))
                return _AdminEmail;

            Quaretix.InShop.LayoutModule.LayoutModule lModule = new Quaretix.InShop.LayoutModule.LayoutModule(this.InstanceInfo.Infrastructure.DbEngine, this.InstanceInfo.Infrastructure.LogObject, this.InstanceInfo.Infrastructure.CacheManager, this.InstanceInfo.Infrastructure.BusinessCore);
            string recipientAdress = lModule.GetTag("MailBasic").GetTagValue("RecipientAddress").ToString();
            if (string.IsNullOrEmpty(recipientAdress))
                recipientAdress = lModule.GetTag("MailBasic").GetTagValue("SenderAddress").ToString();

            _AdminEmail = recipientAdress;
            return recipientAdress;
        }

        /// <summary>
        /// Returns null without CAInfo; otherwise fills the demo conversion template with the
        /// domain, account login and admin e-mail.
        /// </summary>
        private string getDemoToFullUrl()
        {            
            if (_CAInfo != null)
            {
                string recipientEmail = this.getEmail();

                string url = DemoToFullUrl.Replace("{DOMAIN}", _CAInfo.ServiceName).Replace("{CCC}", _CAInfo.AccountLogin).Replace("{EMAIL}", recipientEmail);
                return url;
            }
            else
                return null;
        }

        private string getContactUrl() {            
            if (_CAInfo != null)
            {
                string url = ContactUsUrl.Replace("{DOMAIN}", _CAInfo.ServiceName).Replace("{CCC}", _CAInfo.AccountLogin);
                return url;
            }
            else
                return null;
        }
        
        /// <summary>
        /// An unexpired demo gets the conversion URL and every other state gets the contact URL;
        /// without CAInfo the URL stays empty and nothing opens.
        /// </summary>
        private void lblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string url = string.Empty;
            if (_CAInfo != null)
            {
                if (_CAInfo.State == ServiceState.demo && _CAInfo.DemoTo > DateTime.Now)                
                {
                    url = this.getDemoToFullUrl();
                }
                else
                    url = getContactUrl();                
            }

            // Process.Start hands the URL to the shell, which opens it with the default handler
            // for web links.
            if (!string.IsNullOrEmpty(url))
                Process.Start(url);
        }

        /// <summary>
        /// Day thresholds for ShowCAInfo; the parameterless overload always passes these defaults
        /// (10 days for info, 4 for warning).
        /// </summary>
        internal class WarningSetting
        {
            public int DaysBeforeShowInvoiceInfo = 10;
            public int DaysBeforeShowInvoiceWarning = 4;
            public int DaysBeforeShowDemoWarning = 7;
        }
    }
}
