/*
 * Provides the settings page for SMS notifications about order state changes: switching sending
 * on, picking the gate, entering the account login and password, choosing between following the
 * e-mail setup and a per-state list, and editing the SMS texts. The constructor builds the page
 * and ends with LoadSettings, which reads the SMS tag group, creates it and its two tags with
 * default properties when missing, and copies the stored values into the controls. After loading,
 * each change handler that runs while eventsEnabled is set writes straight into the loaded tags
 * and enables Save, and SaveSettings validates and then stores the tag group together with the
 * text group. The per-state list joins the built-in order-state enum with the custom state
 * mappings, and each state maps to a property name in the SMS tag, one in the e-mail tag and an
 * SMS text identifier. rebuildOrderStates re-reads the mappings and keeps the current ticks, while
 * becoming visible reloads everything from storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Modules;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.LayoutModule;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.Linq;

namespace Quaretix.InShop.Designer.Modules.SMSSenderModule
{    
    public partial class ModuleControl : UserControl
    {
        #region private props        
        /// <summary>
        /// Name of the tag holding Enabled, SMSGate, Login and Password, found by name inside the
        /// group; it is also handed to the service status panel in the constructor.
        /// </summary>
        private const string SMSSENDER_TAG = "SMSSender";        
        /// <summary>
        /// External ID and name of the SMS tag group. LoadSettings looks the group up by this value
        /// and, when nothing is found, creates a new group under it, so a different value would not
        /// find the settings already stored.
        /// </summary>
        private const string SMSSENDER_TAGGROUP = "SMSSender";
        /// <summary>
        /// Name of the tag holding SMSWidthMail and one boolean property per order state. The
        /// handlers and setSendSMSInfo reach it through _smsSetting, while getSendSMSInfo fetches
        /// it by this name through layoutModule.GetTag.
        /// </summary>
        private const string SMSSENDER_ORDERSTATES_TAG = "SMSSender_OrderStates";
        /// <summary>
        /// Group of user texts edited on the texts tab; addMissingTexts adds one SMS text per state
        /// to it and SaveSettings stores it.
        /// </summary>
        private const string SMSSENDER_TEXTGROUP = "SMSSender_InfoMail"; //textovky ve stejne skupine jako maily, kvuli parametrizaci odesilani        
        
        /// <summary>
        /// Loaded SMS tag group. The edits made by the handlers pile up in it until SaveSettings
        /// saves it, so it must be loaded before any handler or save runs, and each LoadSettings
        /// call replaces it.
        /// </summary>
        private TagGroups _smsSetting = null;
        /// <summary>
        /// E-mail settings group, loaded only on the first setSendMailInfo call and then reused by
        /// later calls.
        /// </summary>
        private TagGroups _mailSetting = null;
        /// <summary>
        /// One instance shared by the text editor, addMissingTexts and SaveSettings, so a text
        /// added here is the same one the editor shows and the save writes.
        /// </summary>
        private TextGroup _textGroup = null;        

        private TextGroupControl textGroupControl = null;
        /// <summary>
        /// Main SMS tag, set by LoadSettings from _smsSetting. The enable, gate, login and password
        /// handlers write into it.
        /// </summary>
        private Tag tag = null;
        /// <summary>
        /// Order-states tag, set by LoadSettings from _smsSetting. The radio handlers and the
        /// hidden per-state checkbox handlers write into it.
        /// </summary>
        private Tag tagOrderStates = null;
        
        /// <summary>
        /// Tells the control handlers whether a change comes from the user. It starts false, so
        /// assignments made while the page is built and loaded are not written back to the tags.
        /// </summary>
        private bool eventsEnabled = false;
        /// <summary>
        /// Data access for tags, tag groups and user texts. The constructor creates it, and both
        /// setters create it again if it is null.
        /// </summary>
        private Quaretix.InShop.LayoutModule.LayoutModule layoutModule = null;      

        private string domainName = string.Empty;
        private string serverUser = string.Empty;
        private string serverPassword = string.Empty;

        private const string QUARETIX = "Quaretix";
        /// <summary>
        /// Key stored as SMSGate for the only entry in the gate list; LoadSettings selects the
        /// combo item whose Key equals the stored value.
        /// </summary>
        private const string AXIMA = "Dreamcom–Axima";
        #endregion
        #region constructor/destructor

        /// <summary>
        /// Every step relies on InstanceInfo.Infrastructure being set before the control is built.
        /// If it is null, the first use throws and the catch below logs it, leaving the page only
        /// partly configured.
        /// </summary>
        public ModuleControl()
        {
            InitializeComponent();
            try
            {
                // The gate list is filled before LoadSettings runs, because loading selects the
                // stored gate by comparing each item's Key.
                cbGateList.Items.AddRange(new object[]
                    {
                        new SmsGateItem(AXIMA, "sms.sluzba.cz – Axima"),
                    });
                layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);
                // Save starts disabled. Only a handler running with events on, or a text edit
                // reported by the text control, turns it on.
                btnSaveChanges.Enabled = false;

                // The data exchange strip goes in at index 1 of the tool strip, and its
                // BeforeAction hook saves the settings before an exchange starts.
                DataExchangeStrip des = new DataExchangeStrip();
                toolStrip1.Items.Insert(1, des);
                des.BeforeAction += new EventHandler(BeforeAction);
                // Everything may be uploaded or downloaded in full and changes may be uploaded,
                // but changes are not downloaded and synchronization is off.
                DataExchangeStrip.SyncStructure parameters = new DataExchangeStrip.SyncStructure();
                parameters.DownloadAll = true;
                parameters.SyncType = "WEBCONFIG";
                parameters.UploadAll = true;
                parameters.UploadChanges = true;
                parameters.DownloadChanges = false;
                parameters.SyncEnabled = false;

                des.Infrastructure = InstanceInfo.Infrastructure;
                des.LoadStrips(parameters);

                // The connection section is indexed by warehouse. For example, warehouse 2 reads
                // "Shop.Connection.2".
                string keyname = "Shop.Connection." + InstanceInfo.Infrastructure.WarehouseIndex.ToString();
                string wwwaddress = String.Empty;
                // These locals hide the fields of the same name, so the fields keep their empty
                // values.
                string serverUser = String.Empty;
                string serverPassword = String.Empty;
                // A value is read only when both the section and the key exist; otherwise its
                // empty default stays, so a missing section leaves the address empty.
                if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(keyname) && InstanceInfo.Infrastructure.ConfigManager.ValueExists(keyname, "WWWAddress"))
                {
                    wwwaddress = InstanceInfo.Infrastructure.ConfigManager.ReadValue(keyname, "WWWAddress");
                }
                // User and password are read only as a pair: if either key is missing, both stay
                // empty.
                if (InstanceInfo.Infrastructure.ConfigManager.SectionExists(keyname) && InstanceInfo.Infrastructure.ConfigManager.ValueExists(keyname, "ServerUser") && InstanceInfo.Infrastructure.ConfigManager.ValueExists(keyname, "ServerPassword"))
                {
                    serverUser = InstanceInfo.Infrastructure.ConfigManager.ReadValue(keyname, "ServerUser");
                    serverPassword = InstanceInfo.Infrastructure.ConfigManager.ReadValue(keyname, "ServerPassword");
                }                

                // The status panel is placed 88 pixels from the top, below the header, and
                // stretched to this control's width at construction time.
                MSServiceStatusPanel msp = new MSServiceStatusPanel(wwwaddress, SMSSENDER_TAG, InstanceInfo.Infrastructure);
                msp.ServerUser = serverUser;
                msp.ServerPassword = serverPassword;
                msp.Top = 88;
                msp.Width = this.Width;
                this.Controls.Add(msp);

                // Captions are looked up by numeric ID; the same ID serves both the tab
                // description and the main tab caption, and another one serves both the settings
                // group and its tab.
                lblTabDesc.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3545);
                btnSaveChanges.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(163);

                #region SMS Sender settings                
                cbEnableSMSSender.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3546); 
                gbSMSSenderSettings.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3547); 
                lblSelectGate.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3548);
                avleLogin.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1171);
                avlePassword.LabelText = InstanceInfo.Infrastructure.LanguageManager.GetString(1172);
                gbSMSSending.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3549);
                rbSendWithMail.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3550);
                rbOwnSetting.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3551); 
                cbAdmittedByDealer.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3552); 
                cbImpossibleExecute.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3553); 
                cbExecuting.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3554); 
                cbCanceled.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3555); 
                cbDeliveries.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3556); 
                cbOnTheWay.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3557);
                tpSMSSenderSetting.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3547);
                
                #endregion
                                
                tpSMSSenderTexts.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3563);                
                // The text group is read before the TextGroupControl is built, because the control
                // is given this same instance and addMissingTexts later adds to it.
                _textGroup = layoutModule.GetTextGroup(SMSSENDER_TEXTGROUP);
                textGroupControl = new TextGroupControl(SMSSENDER_TEXTGROUP, _textGroup);
                // Texts are not saved as they are edited. SaveSettings writes them together with
                // the tag settings.
                textGroupControl.SaveImmediatelly = false;
                textGroupControl.AutoUpdate = true;

                tpMain.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(3545);
                textGroupControl.Dock = DockStyle.Fill;
                // A text edit only enables Save, while the text control's own save action runs the
                // full SaveSettings, so the tags are written together with the texts.
                textGroupControl.DataChangedEvent += new TextGroupControl.DataChangedEventHandler(textGroupControl_DataChangedEvent);
                textGroupControl.SaveTextEvent += new TextGroupControl.SaveTextEventHandler(textGroupControl_SaveTextEvent);                
                tpSMSSenderTexts.Controls.Add(textGroupControl);                                
                
                // LoadSettings runs last, after the gate list, layoutModule and the text control
                // exist, since it selects a gate item and ends in addMissingTexts, which reloads
                // the text control.
                LoadSettings();                
            }
            catch (Exception exc)
            {
                // A failure anywhere above is logged and swallowed, so the control is still
                // created but may miss later steps such as the text tab or the loaded settings.
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }
        #endregion
        #region private methods                
        private void textGroupControl_UndoClicked(object sender, EventArgs e){}        
        private void textGroupControl_SaveTextEvent(object sender){
            try{
               // SaveSettings reports failure only through its return value, its dialogs and the
               // log, and this handler ignores the return value.
               SaveSettings();
            }catch (Exception exc){
               ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        private void textGroupControl_DataChangedEvent(object sender){
            try{                
                 btnSaveChanges.Enabled = true;
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        /// <summary>
        /// Returns the full sorted list of built-in and custom states. The mappings are loaded once
        /// and cached in _orderStates, and only rebuildOrderStates clears that cache.
        /// </summary>
        private List<OrderStateInfo> readOrderStates()
        {
            //hlavni - builtin stavy
            if (_orderStates == null)
            {
                _orderStates = new OrderStateMappings(InstanceInfo.Infrastructure.BusinessCore);
                _orderStates.Load(true);
            }

            return fillOrderStateList();
        }

        /// <summary>
        /// Public so the module's method invoker can call it after custom states are edited. It
        /// reads the current ticks before refilling the list and applies them to the new list, so
        /// unsaved ticks survive, new states start unticked and removed states drop out.
        /// </summary>
        public void rebuildOrderStates()
        {            
            //precist nactene stavy
            List<int> checkedStates = readCheckedStates();

            // Clearing the cache makes readOrderStates reload the mappings, so custom states added
            // or removed elsewhere show up in the rebuilt list.
            _orderStates = null;

            // Events are off while the list is refilled, so lbStates_ItemCheck does not write each
            // restored tick back to the settings or enable Save.
            eventsEnabled = false;
            fillStatesList(checkedStates);
            eventsEnabled = true;
            // Texts for newly added states are created after the refill, because addMissingTexts
            // walks the rows of lbStates.
            addMissingTexts();
            textGroupControl.Reload();
        }

        /// <summary>
        /// Walks the rows of lbStates, so it must run after fillStatesList. For each state with a
        /// non-empty SMS text identifier and no stored text, it creates a text labelled with the
        /// state's custom name, or its default name when the custom name is empty. For example,
        /// custom state 105 gets identifier SMSChangeState_OrderCustomState-105.
        /// </summary>
        private void addMissingTexts()
        {
            // A new text is saved at once and added to the group, so it is stored even if the user
            // never presses Save.
            bool changes = false;
            
            foreach (OrderStateInfo state in lbStates.Items)
            {
                string textID = getSMSTextIdentifier(state.state);
                // A text that already exists under the identifier is left untouched, so repeated
                // calls create each text only once.
                UserText text = layoutModule.GetUserText(textID);
                if (text == null)
                {
                    if (!string.IsNullOrEmpty(textID))
                    {
                        text = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                        text.UserTextIdentifier = textID;
                        string stateName = state.CustomName;
                        if (string.IsNullOrEmpty(stateName)) stateName = state.DefaultName;
                        if (!state.IsBuiltIn)
                        {
                            text.TextID = "Text pro vlastní stav " + stateName;
                        }else
                        {
                            text.TextID = "Text pro stav " + stateName;
                        }
                        text.Save();
                        _textGroup.Add(text);
                        changes = true;
                    }
                } // if text==null
            } // foreach state

            // The text editor is reloaded so newly created texts appear in it.
            textGroupControl.Reload();
        }

        /// <summary>
        /// Collects the state numbers of ticked rows in list order. With nothing ticked it returns
        /// an empty list, not null, so rebuildOrderStates then brings every row back unticked.
        /// </summary>
        private List<int> readCheckedStates()
        {
            List<int> list = new List<int>();
            for (int idx = 0; idx < lbStates.Items.Count; idx++)
            {
                // The list may hold other objects, so each item is type-checked before its state
                // is read.
                OrderStateInfo state = lbStates.Items[idx] as OrderStateInfo;
                if (state != null)
                {
                    if (lbStates.GetItemChecked(idx))
                    {
                        list.Add(state.state);
                    }
                }                
            }
            return list;
        }

        /// <summary>
        /// Builds one entry per EnumOrderState value, then one per custom mapping, and sorts them.
        /// It needs _orderStates loaded, which readOrderStates takes care of.
        /// </summary>
        private List<OrderStateInfo> fillOrderStateList()
        {
            List<OrderStateInfo> list = new List<OrderStateInfo>();

            //predefinovane stavy
            EnumOrderState[] values = (EnumOrderState[])Enum.GetValues(typeof(EnumOrderState));
            for (int i = 0; i < values.Length; i++)
            {
                short state = (short)values[i];
                OrderStateInfo element = createOrderStateInfo(state);
                list.Add(element);
            }

            //vlastni stavy
            for (int j = 0; j < _orderStates.Count; j++)
            {
                // Custom entries come from the loaded mappings, one per mapping, keyed by the
                // mapping's State number.
                OrderStateMapping map = _orderStates[j];
                short state = map.State;
                OrderStateInfo element = createOrderStateInfo(state);
                list.Add(element);
            }

            //sortit ..
            list.Sort(new OrderStateComparer());
            return list;            
        }

        private OrderStateInfo createOrderStateInfo(short state)
        {
            // Unlike the other helpers, this always reads _orderStates, so readOrderStates must
            // have loaded it first.
            OrderStateInfo element = new OrderStateInfo();

            // State number stored on the entry; readCheckedStates, fillStatesList,
            // lbStates_ItemCheck and the config lookups all work from it.
            element.state = state;

            // The last value of EnumOrderState is taken as the upper bound of the built-in range.
            // Any state from 1 to that value counts as built-in, and anything above it, or zero
            // and below, is treated as custom. This relies on the enum being declared in ascending
            // order with no gaps used by custom states.
            short maxInnerValue = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            if (state > 0 && state <= maxInnerValue)
            {
                element.IsBuiltIn = true;
                element.builtInState = (EnumOrderState)state;
            }else
            {
                element.IsBuiltIn = false;
                // A custom state is ranked by the built-in state it maps to, so it sorts next to
                // that state in the list.
                short innerValue = _orderStates.GetInnerState(state);
                element.builtInState = (EnumOrderState)innerValue;
            }
            
            
            // The mappings are asked for a name for every state, built-in or custom; any non-empty
            // name returned here is what lbStates_Format shows in place of DefaultName.
            element.CustomName = _orderStates.GetStateName(state);
            element.DefaultName = getDefaultStateName(state);
            // Both flags are looked up by tag name through layoutModule.GetTag, not through
            // _smsSetting or _mailSetting.
            element.SendMailInfo = getSendMailInfo(state);
            element.SendSMSInfo = getSendSMSInfo(state);

            // Shop and mail texts are fetched by identifiers built in OrderStateInfo; GetUserText
            // gives null for a missing text, which is the case addMissingTexts tests for.
            string key = OrderStateInfo.getOrderStateTextIdentifier(state);
            element.TextInShop = layoutModule.GetUserText(key);

            key = OrderStateInfo.getOrderStateMailTextIdentifier(state);
            element.TextInMail = layoutModule.GetUserText(key);

            return element;
        }

        /// <summary>
        /// Same built-in range test as createOrderStateInfo. For example, if the last enum value
        /// were 13, states 1 to 13 would count as built-in, and 0, negatives and 14 upward would
        /// not.
        /// </summary>
        private bool isBuiltInState(short state)
        {
            short maxInnerValue = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            return (state > 0 && state <= maxInnerValue);
        }

        /// <summary>
        /// Resolves a display name, first sending a custom state to its mapped built-in state
        /// through a recursive call. A custom state mapped to ACCEPTED returns ACCEPTED's name,
        /// while an unmapped one tries the key OrderState.UNKNOWN and, when that is empty, returns
        /// UNKNOWN.
        /// </summary>
        private string getDefaultStateName(short state)
        {
            string stateName = string.Empty;
            string stateText = string.Empty;

            short maxInnerValue = (short)Enum.GetValues(typeof(EnumOrderState)).Cast<EnumOrderState>().Last();
            if (state > 0 && state <= maxInnerValue)
            {
                // For built-in states the enum name forms the language key, so ACCEPTED looks up
                // OrderState.ACCEPTED, and the text from GetKnownOrderStatusText is kept as the
                // fallback.
                EnumOrderState stateEnum = (EnumOrderState)state;
                stateName += stateEnum.ToString();
                stateText = GetKnownOrderStatusText(stateEnum);
            }else
            {
                short innerValue = _orderStates.GetInnerState(state);
                // A custom state with a known inner state takes that built-in state's default
                // name. Only an unmapped custom state (inner value -1) falls through to "UNKNOWN".
                if (innerValue != -1) return getDefaultStateName(innerValue);                
                stateName += "UNKNOWN";   
            }

            // The language key is tried first, then the hard-wired text for the built-in state,
            // and finally the raw enum name, so the result is never empty.
            string text = InstanceInfo.Infrastructure.LanguageManager.GetString("OrderState." + stateName);
            if (string.IsNullOrEmpty(text))
            {
                text = stateText;
            }

            if (string.IsNullOrEmpty(text)) text = stateName;

            return text;
        }

        /// <summary>
        /// Returns the language text of a built-in state. Nine states use numeric string IDs, four
        /// use keys of the form OrdersCodebook.OrderState plus the enum name, and any other value
        /// falls back to one shared numeric ID.
        /// </summary>
        private string GetKnownOrderStatusText(EnumOrderState state)
        {
            switch (state)
            {                
                case EnumOrderState.ISSUED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1320);
                case EnumOrderState.ACCEPTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1317);
                case EnumOrderState.CANCELLED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1318);
                case EnumOrderState.PROCESSING: return InstanceInfo.Infrastructure.LanguageManager.GetString(1322);
                case EnumOrderState.PARTIALLY_EXECUTED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1321);
                case EnumOrderState.FINISHED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1319);
                case EnumOrderState.SHIPPED: return InstanceInfo.Infrastructure.LanguageManager.GetString(1323);
                case EnumOrderState.UNEXECUTABLE: return InstanceInfo.Infrastructure.LanguageManager.GetString(1324);
                case EnumOrderState.REACTION: return InstanceInfo.Infrastructure.LanguageManager.GetString(1958);
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                case EnumOrderState.UNDELIVERED:
                case EnumOrderState.RETURNED_TRIALPERIOD:
                case EnumOrderState.RETURNED_COMPLAINT: return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState." + state.ToString());
            }

            return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);
        }

        /// <summary>
        /// Reads whether an order e-mail is sent for the state: the flag is the boolean property,
        /// named by getMailConfigName, inside the MailChangeOrderStateToCustomer tag. A missing tag
        /// or property, or a state without a property name such as ISSUED, reads as false.
        /// </summary>
        private bool getSendMailInfo(short state)
        {
            string tag = getMailConfigName(state);
            if (!string.IsNullOrEmpty(tag))
            {
                Tag conf = layoutModule.GetTag("MailChangeOrderStateToCustomer");
                bool result = false;
                if (conf != null)
                {
                    TagProperties cert = conf.GetTagProperty(tag);
                    if (cert != null)
                        result = (bool)cert.GetTagPropertyValue();
                }
                return result;
            }
            else return false;
        }

        /// <summary>
        /// Writes the e-mail flag into the e-mail group held in _mailSetting. A state without a
        /// property name changes nothing, and a missing MailChangeOrderStateToCustomer tag throws.
        /// </summary>
        private void setSendMailInfo(short state, bool value)
        {
            // layoutModule is created again when null, so this can still run if construction
            // stopped before it was assigned.
            if (layoutModule == null) layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);

            string tag = getMailConfigName(state);
            if (!string.IsNullOrEmpty(tag))
            {
                if (_mailSetting == null)
                {
                    // The e-mail settings group is loaded once and prepared for update. Later
                    // calls reuse the same instance, so all changes are collected until the group
                    // is saved.
                    _mailSetting = layoutModule.GetTagGroups("E3B725FC-3476-4C6D-B6AB-17559C01321C");
                    _mailSetting.PrepareForUpdate();
                }

                Tag conf = _mailSetting.Tags.FindTag("MailChangeOrderStateToCustomer");
                if (conf != null)
                    conf.SetTagValue(tag, value, true);
                else throw new Exception("Tag MailChangeOrderStateToCustomer not found");
            }
        }

        //BuiltIn stavy
        private string getMailConfigName(short state)
        {
            // Built-in states map to fixed e-mail property names, and ISSUED or any unlisted
            // built-in value has none. Every number outside the built-in range gets a generated
            // name instead.
            if (isBuiltInState(state))
            {
                switch ((EnumOrderState)state)
                {
                    case EnumOrderState.ACCEPTED: return "SendMailToCustomer_AcceptedOrder";
                    case EnumOrderState.ISSUED: return string.Empty;
                    case EnumOrderState.CANCELLED: return "SendMailToCustomer_CancelOrder";
                    case EnumOrderState.PROCESSING: return "SendMailToCustomer_ProcessingOrder";
                    case EnumOrderState.PARTIALLY_EXECUTED: return "SendMailToCustomer_PartiallyExecutedOrder";
                    case EnumOrderState.FINISHED: return "SendMailToCustomer_ExecutedOrder";
                    case EnumOrderState.REACTION: return "SendMailToCustomer_ReactionOrder";
                    case EnumOrderState.SHIPPED: return "SendMailToCustomer_ShippedOrder";
                    case EnumOrderState.UNEXECUTABLE: return "SendMailToCustomer_UnExecutebaleOrder";
                    case EnumOrderState.SUCCESSFULLY_DELIVERED: return "SendMailToCustom_SuccessfullyDeliveredOrder";
                    case EnumOrderState.UNDELIVERED: return "SendMailToCustomer_UndeliveredOrder";
                    case EnumOrderState.RETURNED_TRIALPERIOD: return "SendMailToCustomer_ReturnedInTrialPeriodOrder";
                    case EnumOrderState.RETURNED_COMPLAINT: return "SendMailToCustomer_ReturnedAsComplaintOrder";
                    default: return string.Empty;
                }
            }

            // Custom states get a property name built from their number. For example, state 105
            // gives "SendMailToCustomer_OrderCustomState-105".
            return "SendMailToCustomer_OrderCustomState-" + state.ToString();
        }

        /// <summary>
        /// Reads the stored SMS flag of a state from the order-states tag. It returns false for
        /// ISSUED, for a missing tag, and for a property the tag lacks, such as that of a custom
        /// state that was never ticked.
        /// </summary>
        private bool getSendSMSInfo(short state)
        {
            string tag = getSMSConfigName(state);
            if (!string.IsNullOrEmpty(tag))
            {
                Tag conf = layoutModule.GetTag(SMSSENDER_ORDERSTATES_TAG);
                bool result = false;
                if (conf != null)
                {
                    TagProperties cert = conf.GetTagProperty(tag);
                    if (cert != null)
                        result = (bool)cert.GetTagPropertyValue();
                }
                return result;
            }
            else return false;
        }

        /// <summary>
        /// Called from lbStates_ItemCheck; it writes the tick into the order-states tag of
        /// _smsSetting, and nothing is stored until SaveSettings saves the group. A state without a
        /// property name is skipped, and a missing tag throws, which lbStates_ItemCheck catches and
        /// logs.
        /// </summary>
        private void setSendSMSInfo(short state, bool value)
        {
            if (layoutModule == null) layoutModule = new Quaretix.InShop.LayoutModule.LayoutModule(InstanceInfo.Infrastructure.DbEngine, InstanceInfo.Infrastructure.LogObject, InstanceInfo.Infrastructure.CacheManager, InstanceInfo.Infrastructure.BusinessCore);

            string tag = getSMSConfigName(state);
            if (!string.IsNullOrEmpty(tag))
            {
                if (_smsSetting == null)
                {
                    // The SMS settings group is re-read and prepared for update only when it is
                    // null. LoadSettings always sets it, so normally the instance loaded there is
                    // the one changed and later saved.
                    _smsSetting = layoutModule.GetTagGroups(SMSSENDER_TAGGROUP);
                    _smsSetting.PrepareForUpdate();
                }

                Tag conf = _smsSetting.Tags.FindTag(SMSSENDER_ORDERSTATES_TAG);
                if (conf != null)
                    conf.SetTagValue(tag, value, true);
                else throw new Exception("Tag " + SMSSENDER_ORDERSTATES_TAG + " not found");
            }
        }

        //BuiltIn stavy
        private string getSMSConfigName(short state)
        {
            // getSendSMSInfo reads the ticks by these names, so a name that differs from a
            // property already stored in the order-states tag would read that state as unticked.
            if (isBuiltInState(state))
            {
                switch ((EnumOrderState)state)
                {
                    case EnumOrderState.ACCEPTED: return "SendSMSToCustomer_AcceptedOrder";
                    case EnumOrderState.ISSUED: return string.Empty;
                    case EnumOrderState.CANCELLED: return "SendSMSToCustomer_CancelOrder";
                    // This SMS lookup returns the e-mail property name for Processing. That is not
                    // the name LoadSettings creates ("SendSMSToCustomer_ProcessingOrder").
                    // Changing it changes which stored flag the Processing tick reads and writes.
                    case EnumOrderState.PROCESSING: return "SendMailToCustomer_ProcessingOrder";
                    case EnumOrderState.PARTIALLY_EXECUTED: return "SendSMSToCustomer_PartiallyExecutedOrder";
                    case EnumOrderState.FINISHED: return "SendSMSToCustomer_ExecutedOrder";
                    case EnumOrderState.REACTION: return "SendSMSToCustomer_ReactionOrder";
                    case EnumOrderState.SHIPPED: return "SendSMSToCustomer_ShippedOrder";
                    case EnumOrderState.UNEXECUTABLE: return "SendSMSToCustomer_UnExecutebaleOrder";
                    case EnumOrderState.SUCCESSFULLY_DELIVERED: return "SendSMSToCustomer_SuccessfullyDeliveredOrder";
                    case EnumOrderState.UNDELIVERED: return "SendSMSToCustomer_UndeliveredOrder";
                    case EnumOrderState.RETURNED_TRIALPERIOD: return "SendSMSToCustomer_ReturnedInTrialPeriodOrder";
                    case EnumOrderState.RETURNED_COMPLAINT: return "SendSMSToCustomer_ReturnedAsComplaintOrder";
                    default: return string.Empty;
                }
            }

            // For example, custom state 105 gives "SendSMSToCustomer_OrderCustomState-105". The
            // name must match what the sending side reads.
            return "SendSMSToCustomer_OrderCustomState-" + state.ToString();
        }

        /// <summary>
        /// Identifiers of the SMS user texts; addMissingTexts creates a text for each non-empty one
        /// that does not exist yet. They follow their own pattern, so PROCESSING, for example, maps
        /// to SMSChangeState_Executing.
        /// </summary>
        private string getSMSTextIdentifier(short state)
        {
            if (isBuiltInState(state))
            {
                switch ((EnumOrderState)state)
                {
                    case EnumOrderState.ACCEPTED: return "SMSChangeState_Accepted";
                    case EnumOrderState.ISSUED: return string.Empty;
                    case EnumOrderState.CANCELLED: return "SMSChangeState_Canceled";
                    case EnumOrderState.PROCESSING: return "SMSChangeState_Executing";
                    case EnumOrderState.PARTIALLY_EXECUTED: return "SMSChangeState_PartlyExecuted";
                    case EnumOrderState.FINISHED: return "SMSChangeState_Finished";
                    case EnumOrderState.REACTION: return "SMSChangeState_Reaction";
                    case EnumOrderState.SHIPPED: return "SMSChangeState_Shipped";
                    case EnumOrderState.UNEXECUTABLE: return "SMSChangeState_Refused";
                    case EnumOrderState.SUCCESSFULLY_DELIVERED: return "SMSChangeState_SuccessfullyDeliveredOrder";
                    case EnumOrderState.UNDELIVERED: return "SMSChangeState_UndeliveredOrder";
                    case EnumOrderState.RETURNED_TRIALPERIOD: return "SMSChangeState_ReturnedInTrialPeriodOrder";
                    case EnumOrderState.RETURNED_COMPLAINT: return "SMSChangeState_ReturnedAsComplaintOrder";
                    default: return string.Empty;
                }
            }

            // Unknown and unlisted built-in states return an empty identifier, and addMissingTexts
            // skips them, so they never get a text.
            return "SMSChangeState_OrderCustomState-" + state.ToString();
        }

        /// <summary>
        /// Clears and refills lbStates from readOrderStates. Both callers run it with eventsEnabled
        /// off, so filling the rows does not count as user edits.
        /// </summary>
        private void fillStatesList(List<int> checkedStates)
        {
            lbStates.Items.Clear();
            // Called on every fill, so after rebuildOrderStates clears _orderStates the mappings
            // are loaded again here.
            List<OrderStateInfo> list = readOrderStates();

            for (int i = 0; i < list.Count; i++)
            {
                OrderStateInfo element = list[i];
                bool isChecked = element.SendSMSInfo;
                if (checkedStates != null)
                {
                    // When a list of checked states is given, it overrides the stored flags. Null
                    // means the flags from the settings are used.
                    isChecked = checkedStates.IndexOf(element.state) > -1;
                }

                lbStates.Items.Add(element, isChecked);
            }
        }
        #endregion

        #region LoadSave
        /// <summary>
        /// Reads the SMS tag group by its key and, when parts are missing, creates the group, the
        /// main tag and the order-states tag with their default properties, saving the group as
        /// soon as either tag is new. It then copies the stored values into the controls and
        /// rebuilds the state list. Each call replaces _smsSetting, tag and tagOrderStates,
        /// discarding unsaved edits held in the old objects.
        /// </summary>
        private void LoadSettings()
        {
            // Events stay off while the controls are filled from storage. Otherwise each
            // assignment would write back to the tags and enable Save. The finally block turns
            // them back on.
            eventsEnabled = false;
            try
            {

                // Load from server
                _smsSetting = layoutModule.GetTagGroups(SMSSENDER_TAGGROUP);

                //Vytvorim skupinu tagu 
                if (_smsSetting == null)
                {
                    // A new group gets the lookup key as both ExternalID and Name and is marked
                    // built-in.
                    _smsSetting = layoutModule.CreateTagGroup();
                    _smsSetting.ISObject.ExternalID = SMSSENDER_TAGGROUP;
                    _smsSetting.Name = SMSSENDER_TAGGROUP;
                    _smsSetting.Description = "Odesílání SMS";
                    _smsSetting.ISObject.AssignAsBultIn();

                }
                //Vytvorim tag
                tag = _smsSetting.Tags.FindTag(SMSSENDER_TAG);
                // A new main tag gets four properties: boolean Enabled and the strings SMSGate,
                // Login and Password, the same names the handlers and the reads below use.
                if (tag == null)
                {
                    tag = new Tag(InstanceInfo.Infrastructure.BusinessCore);
                    tag.TagGroups = _smsSetting;
                    tag.Name = SMSSENDER_TAG;
                    tag.Description = "Odesílání SMS";
                    tag.TagGroups.Tags.Add(tag);

                    TagProperties tagpEnabled = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpEnabled.Name = "Enabled";
                    tagpEnabled.TagItem = tag;
                    tagpEnabled.strType = typeof(bool).FullName;
                    tagpEnabled.TextID = "Enabled";
                    tagpEnabled.Description = "Povolit SMS Sender";
                    tag.TagProperties.Add(tagpEnabled);

                    TagProperties tagpSMSGate = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSGate.TagItem = tag;
                    tagpSMSGate.Name = "SMSGate";
                    tagpSMSGate.strType = typeof(string).FullName;
                    tagpSMSGate.TextID = "SMSGate";
                    tagpSMSGate.Description = "SMS brána";
                    tag.TagProperties.Add(tagpSMSGate);

                    TagProperties tagpLogin = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpLogin.TagItem = tag;
                    tagpLogin.Name = "Login";
                    tagpLogin.strType = typeof(string).FullName;
                    tagpLogin.TextID = "Login";
                    tagpLogin.Description = "Prihlašovací jméno";
                    tag.TagProperties.Add(tagpLogin);

                    TagProperties tagpPassword = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpPassword.TagItem = tag;
                    tagpPassword.Name = "Password";
                    tagpPassword.strType = typeof(string).FullName;
                    tagpPassword.TextID = "Password";
                    tagpPassword.Description = "Prihlašovací heslo";
                    tag.TagProperties.Add(tagpPassword);

                    // Saved at once, so the new tag and its properties are stored even when the
                    // page is left without pressing Save.
                    _smsSetting.Save();
                }

                // The order-state tag is created with only the fixed built-in properties.
                // Properties for custom states and other built-in states are added when they are
                // first ticked.
                tagOrderStates = _smsSetting.Tags.FindTag(SMSSENDER_ORDERSTATES_TAG);
                if (tagOrderStates == null)
                {
                    tagOrderStates = new Tag(InstanceInfo.Infrastructure.BusinessCore);
                    tagOrderStates.TagGroups = _smsSetting;
                    tagOrderStates.Name = SMSSENDER_ORDERSTATES_TAG;
                    tagOrderStates.Description = "Odesílání SMS o stavu objednávky";
                    tagOrderStates.TagGroups.Tags.Add(tagOrderStates);

                    TagProperties tagpSMSWidthMail = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSWidthMail = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSWidthMail.TagItem = tagOrderStates;
                    tagpSMSWidthMail.Name = "SMSWidthMail";
                    tagpSMSWidthMail.strType = typeof(bool).FullName;
                    tagpSMSWidthMail.TextID = "SMSWidthMail";
                    tagpSMSWidthMail.Description = "Odeslat spolu s mailem.";
                    tagOrderStates.TagProperties.Add(tagpSMSWidthMail);

                    TagProperties tagpSMSAccepted = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSAccepted.TagItem = tagOrderStates;
                    tagpSMSAccepted.Name = "SendSMSToCustomer_AcceptedOrder";
                    tagpSMSAccepted.strType = typeof(bool).FullName;
                    tagpSMSAccepted.TextID = "SendSMSToCustomer_AcceptedOrder";
                    tagpSMSAccepted.Description = "Odeslat SMS pri změně stavu objednávky na: Přijata obchodnikem";
                    tagOrderStates.TagProperties.Add(tagpSMSAccepted);

                    TagProperties tagpSMSImpossibleExecuted = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSImpossibleExecuted.TagItem = tagOrderStates;
                    tagpSMSImpossibleExecuted.Name = "SendSMSToCustomer_UnExecutebaleOrder";
                    tagpSMSImpossibleExecuted.strType = typeof(bool).FullName;
                    tagpSMSImpossibleExecuted.TextID = "SendSMSToCustomer_UnExecutebaleOrder";
                    tagpSMSImpossibleExecuted.Description = "Odeslat SMS pri změně stavu objednávky na: Nelze vyřídit";
                    tagOrderStates.TagProperties.Add(tagpSMSImpossibleExecuted);

                    TagProperties tagpSMSExecuting = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSExecuting.TagItem = tagOrderStates;
                    tagpSMSExecuting.Name = "SendSMSToCustomer_ProcessingOrder";
                    tagpSMSExecuting.strType = typeof(bool).FullName;
                    tagpSMSExecuting.TextID = "SendSMSToCustomer_ProcessingOrder";
                    tagpSMSExecuting.Description = "Odeslat SMS pri změně stavu objednávky na: Vyřizuje se";
                    tagOrderStates.TagProperties.Add(tagpSMSExecuting);

                    TagProperties tagpSMSCanceled = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSCanceled.TagItem = tagOrderStates;
                    tagpSMSCanceled.Name = "SendSMSToCustomer_CancelOrder";
                    tagpSMSCanceled.strType = typeof(bool).FullName;
                    tagpSMSCanceled.TextID = "SendSMSToCustomer_CancelOrder";
                    tagpSMSCanceled.Description = "Odeslat SMS pri změně stavu objednávky na: Stornováno";
                    tagOrderStates.TagProperties.Add(tagpSMSCanceled);

                    TagProperties tagpSMSDeliveries = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSDeliveries.TagItem = tagOrderStates;
                    tagpSMSDeliveries.Name = "SendSMSToCustomer_ExecutedOrder";
                    tagpSMSDeliveries.strType = typeof(bool).FullName;
                    tagpSMSDeliveries.TextID = "SendSMSToCustomer_ExecutedOrder";
                    tagpSMSDeliveries.Description = "Odeslat SMS pri změně stavu objednávky na: Expedováno";
                    tagOrderStates.TagProperties.Add(tagpSMSDeliveries);

                    TagProperties tagpSMSOnTheWay = new TagProperties(InstanceInfo.Infrastructure.BusinessCore);
                    tagpSMSOnTheWay.TagItem = tagOrderStates;
                    tagpSMSOnTheWay.Name = "SendSMSToCustomer_ShippedOrder";
                    tagpSMSOnTheWay.strType = typeof(bool).FullName;
                    tagpSMSOnTheWay.TextID = "SendSMSToCustomer_ShippedOrder";
                    tagpSMSOnTheWay.Description = "Odeslat SMS pri změně stavu objednávky na: Na cestě";
                    tagOrderStates.TagProperties.Add(tagpSMSOnTheWay);

                    _smsSetting.Save();
                }
                
                // naplneni SmsSender gate
                object version = tag.GetTagValue("Enabled");
                if (version != null && version is bool)
                    cbEnableSMSSender.Checked = (bool)version;
                else cbEnableSMSSender.Checked = false;

                // If no combo item has the stored key, the current selection stays, and with
                // events off nothing is written back.
                version = tag.GetTagValue("SMSGate");
                if (version != null && version is string)
                {
                    string sms = version as string;
                    foreach (object o in cbGateList.Items)
                    {
                        if (o is SmsGateItem)
                        {
                            SmsGateItem item = o as SmsGateItem;
                            if (item.Key == sms)
                            {
                                cbGateList.SelectedItem = o;
                                // refresh textu
                                cbGateList.SelectedItem = item;
                            }
                        }
                    }
                }

                // Login and password are set only when stored as strings; otherwise the boxes keep
                // whatever text they already hold, which on a reload may be an unsaved value.
                version = tag.GetTagValue("Login");
                if (version != null && version is string)
                {
                    avleLogin.Text = version as string;
                }

                version = tag.GetTagValue("Password");
                if (version != null && version is string)
                {
                    avlePassword.Text = version as string;
                }
                
                // True selects sending with the e-mail, false selects the own per-state settings,
                // and a missing value selects the e-mail option. The radio handlers still run here
                // and enable lbStates only for the own-settings option.
                version = tagOrderStates.GetTagValue("SMSWidthMail");
                if (version != null && version is bool)
                {
                    rbSendWithMail.Checked = (bool)version;
                    rbOwnSetting.Checked = !(bool)version;
                }
                else rbSendWithMail.Checked = true;

                // naplneni checkboxu
                // tyto checkbox nejsou v nove verzi
                cbAdmittedByDealer.Visible = false;
                cbCanceled.Visible = false;
                cbImpossibleExecute.Visible = false;
                cbDeliveries.Visible = false;
                cbOnTheWay.Visible = false;
                cbExecuting.Visible = false;
                cbImpossibleExecute.Visible = false;

                // Passing null means the ticks come from stored settings, not from the current
                // list.
                fillStatesList(null);
                // addMissingTexts walks the list just filled, so it must follow fillStatesList.
                addMissingTexts();
            }
            catch (Exception exc)
            {
                StandardHTMLDialog.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(0),//Chyba
                    InstanceInfo.Infrastructure.LanguageManager.GetString(3558),//Při čtení nastavení došlo k chybě. Vyplňte prosím ručně všechna nastavení.
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                // After a load error the enable box is cleared and disabled, which also disables
                // both settings groups through its handler, so a half-read setup cannot be
                // switched on.
                eventsEnabled = true;
                cbEnableSMSSender.Enabled = cbEnableSMSSender.Checked = false;
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
            finally
            {
                eventsEnabled = true;
            }
        }

        internal void ChangeLanguage()
        {
            try
            {

            }
            catch { }
        }

        /// <summary>
        /// provede zapis dat do konfiguraqce
        /// </summary>
        internal bool SaveSettings()
        {
            // Writes in this order: the tag group, the text editor's pending edits, each new or
            // changed user text, then the text group. If a later step throws, the tags stay
            // stored, the rest is not, and Save stays enabled because the line that disables it is
            // never reached.
            try
            {                
                // Validation runs before anything is written. If it fails, nothing is saved and
                // Save stays enabled.
                if (!CheckData()) { return false; }
                // Save(true) may report a concurrent change, which the EObjectOldVersion handler
                // below catches.
                _smsSetting.Save(true);
                textGroupControl.SaveSettings();
                // The as cast skips any entry of the group that is not a UserText.
                for (int i = 0; i < _textGroup.AllUserTexts.Count; i++)
                {
                    UserText text = _textGroup.AllUserTexts[i] as UserText;
                    // Only texts that are new or changed are saved, so untouched texts cause no
                    // writes.
                    if (text != null && (text.GetTotalSaveState() == EnumSaveState.INSERTED || text.GetTotalSaveState() == EnumSaveState.UPDATED))
                        text.Save();
                }
                _textGroup.Save();
                // Save is disabled only once every write above has succeeded.
                btnSaveChanges.Enabled = false;
                return true;
            }
            catch (Quaretix.InShop.Misc.Exceptions.EObjectOldVersion)
            {
                StandardHTMLDialog.Show(
                    InstanceInfo.Infrastructure.LanguageManager.GetString(0),//Chyba
                    InstanceInfo.Infrastructure.LanguageManager.GetString(3767),//Některé údaje v konfiguraci byly změneny z jiného místa při editaci tohoto formu. Právě provedené změny nebyly uloženy!
                    MessageBoxButtons.OK);
                // False tells the caller the save did not finish; the edits stay in the loaded
                // objects and Save stays enabled.
                return false;
            }
            catch (Exception exc)
            {
                // Any other failure is only logged, so the user sees no message for it.
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                return false;
            }
        }

        /// <summary>
        /// Overeni spravnosti zadaneho
        /// </summary>
        private bool CheckData()
        {
            try
            {
                // Gate, login and password are required only while sending is enabled. A disabled
                // setup can be saved with empty fields.
                if (cbEnableSMSSender.Checked){
                    // The gate check reads the combo's display text, so while sending is enabled
                    // nothing can be saved until an item is selected; cbGateList_KeyPress stops
                    // text being typed in.
                    if (string.IsNullOrEmpty(cbGateList.Text)){
                        StandardHTMLDialog.Show(
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3559),//SMS Sender
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3560),// Je nutné vybrat SMS bránu.
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        return false;
                    }

                    // Checks stop at the first empty field, so each save attempt shows at most one
                    // message.
                    if (string.IsNullOrEmpty(avleLogin.Text)){
                        StandardHTMLDialog.Show(
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3559),//SMS Sender
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3561),// Je nutné vyplnit jméno SMS účtu.
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        return false;

                    }

                    if (string.IsNullOrEmpty(avlePassword.Text)) {
                        StandardHTMLDialog.Show(
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3559),//SMS Sender
                            InstanceInfo.Infrastructure.LanguageManager.GetString(3562),// Je nutné vyplnit heslo SMS účtu.
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception exc) {
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
                return false;
            }
        }
        #endregion

        #region events
        /// <summary>
        /// Settings are saved before any data exchange so the upload sends the current values. A
        /// validation failure is not reported back here, and the exchange still goes ahead.
        /// </summary>
        private void BeforeAction(object sender, EventArgs e)
        {
            try
            {
                SaveSettings();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbEnableSMSSender_CheckedChanged(object sender, EventArgs e){
            try{
                // The groups follow the checkbox even while events are off, so their enabled state
                // is right after loading.
                gbSMSSenderSettings.Enabled = gbSMSSending.Enabled = cbEnableSMSSender.Checked;

                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    // Like every handler below, this writes only into the in-memory tag; the value
                    // is stored when SaveSettings saves the group.
                    tag.SetTagValue("Enabled", cbEnableSMSSender.Checked);
                }                
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Both radio handlers write the same flag. Each runs when its button changes, and the
        /// stored value is the same whichever one fires.
        /// </summary>
        private void rbOwnSetting_CheckedChanged(object sender, EventArgs e){
            try{
                // lbStates can be edited only with the own-settings option; with the e-mail option
                // the stored per-state ticks are kept but cannot be changed.
                lbStates.Enabled = rbOwnSetting.Checked;

                if (eventsEnabled)
                {
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SMSWidthMail", !rbOwnSetting.Checked);
                }                
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        private void rbSendWithMail_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both handlers work out lbStates.Enabled from rbOwnSetting, so the result is the
                // same whichever fires first.
                lbStates.Enabled = rbOwnSetting.Checked;

                if (eventsEnabled)
                {
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SMSWidthMail", rbSendWithMail.Checked);
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// The result is ignored; SaveSettings shows its own dialogs or logs its failures.
        /// </summary>
        private void btnSaveChanges_Click(object sender, EventArgs e){
            try{
                SaveSettings();
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        /// <summary>
        /// Also runs while LoadSettings selects the stored gate, but writes nothing then because
        /// events are off.
        /// </summary>
        private void cbGateList_SelectedIndexChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    // Any entry containing "Axima" is stored under the AXIMA key. LoadSettings
                    // matches that key against SmsGateItem.Key, not against the displayed text.
                    if(cbGateList.Text.Contains("Axima"))
                    {
                        tag.SetTagValue("SMSGate", AXIMA);
                    }else
                    {
                        // Any other entry is stored by its display text.
                        tag.SetTagValue("SMSGate", cbGateList.Text);
                    }                    
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }           
        }

        /// <summary>
        /// Each keystroke writes the whole current text into the tag and enables Save.
        /// </summary>
        private void avleLogin_TextChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tag.SetTagValue("Login", avleLogin.Text); 
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        /// <summary>
        /// The password goes into the tag exactly as typed, on every keystroke.
        /// </summary>
        private void avlePassword_TextChanged(object sender, EventArgs e){
            try{
               if (eventsEnabled){
                   btnSaveChanges.Enabled = true;
                   tag.SetTagValue("Password", avlePassword.Text);
               }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        /// <summary>
        /// The handlers of the hidden fixed checkboxes write order-states properties directly by
        /// name, without going through getSMSConfigName.
        /// </summary>
        private void cbAdmittedByDealer_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_AcceptedOrder", cbAdmittedByDealer.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbImpossibleExecute_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_UnExecutebaleOrder", cbImpossibleExecute.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbExecuting_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_ProcessingOrder", cbExecuting.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbCanceled_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_CancelOrder", cbCanceled.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbDeliveries_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_ExecutedOrder", cbDeliveries.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbOnTheWay_CheckedChanged(object sender, EventArgs e){
            try{
                if (eventsEnabled){
                    btnSaveChanges.Enabled = true;
                    tagOrderStates.SetTagValue("SendSMSToCustomer_ShippedOrder", cbOnTheWay.Checked);
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        private void cbGateList_KeyPress(object sender, KeyPressEventArgs e){
            try{
                // All typing is swallowed, so the gate can only be chosen from the list and never
                // typed in.
                e.Handled = true;
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }

        /// <summary>
        /// Ctrl+S saves from the keyboard; the key event is not marked handled, so it still passes
        /// on.
        /// </summary>
        private void SMSSender_KeyDown(object sender, KeyEventArgs e){
            try{
               if(e.Control && e.KeyCode == Keys.S){                  
                  SaveSettings();
               } 
            }catch (Exception exc){
               ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        private void ModuleControl_VisibleChanged(object sender, EventArgs e){
            try{
                // Only becoming visible reloads; hiding the control does nothing.
                if ((sender as ModuleControl).Visible){
                    Cursor.Current = Cursors.WaitCursor;                    
                    // Settings are reloaded every time the control becomes visible. This drops any
                    // unsaved edits and rebuilds the state list.
                    LoadSettings();
                }
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
            finally{
               // The wait cursor is reset in finally, so it is cleared even when the reload
               // throws.
               Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        private void cbGateList_EnabledChanged(object sender, EventArgs e){
            try{
                // Re-running the selection handler when the combo is enabled or disabled writes
                // the current gate back to the tag, as long as events are on.
                cbGateList_SelectedIndexChanged(sender, e);
            }catch (Exception exc){
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }
        }
        
        /// <summary>
        /// ItemCheck fires before the list applies the change, so the new value is taken from
        /// e.NewValue rather than from the row. A row without an SMS property, such as ISSUED,
        /// stores nothing but still enables Save.
        /// </summary>
        private void lbStates_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (eventsEnabled)
                {
                    btnSaveChanges.Enabled = true;
                    OrderStateInfo state = lbStates.Items[e.Index] as OrderStateInfo;
                    if (state != null)
                        setSendSMSInfo(state.state, (e.NewValue == CheckState.Checked));
                }
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, InstanceInfo.Infrastructure);
            }            
        }

        /// <summary>
        /// Supplies the text shown for each OrderStateInfo row; items of any other type keep their
        /// default text.
        /// </summary>
        private void lbStates_Format(object sender, ListControlConvertEventArgs e)
        {
            OrderStateInfo state = e.ListItem as OrderStateInfo;
            if (state != null)
            {
                // A non-empty custom name is shown in place of the default one.
                if (!string.IsNullOrEmpty(state.CustomName))                
                    e.Value = state.CustomName;
                else e.Value = state.DefaultName;
            }
        }
    }
}
