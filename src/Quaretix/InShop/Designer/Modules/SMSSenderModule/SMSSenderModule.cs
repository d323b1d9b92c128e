/*
 * Connects an SMS sender screen to the designer host through IDesignerModule and keeps the
 * module's shared state in InstanceInfo. The host must call InitInfrastructure first, because
 * CreateTreeItems and OrderStateInfo.CopyTo read InstanceInfo.Infrastructure. After that,
 * CreatingInstance builds the ModuleControl once, Show docks it, and DisposingInstance saves its
 * settings and drops it so that the next CreatingInstance builds a new one. OrderStateInfo holds
 * the settings of one order state and builds text identifiers for it, and SmsGateItem pairs a key
 * with the name shown in a combo box.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;
using System.Drawing;
using Quaretix.InShop.Designer.Modules.SMSSenderModule;
using Quaretix.InShop.LayoutModule;
using Quaretix.InShop.BusinessLayer;
using System.Linq;

namespace Quaretix.InShop.Designer.Modules.SMSSenderModule
{
    public class SMSSenderModule : IDesignerModule
    {
        #region IDesignerModule Members

        Guid IDesignerModule.ModuleUniqueID
        {
            // The GUID is a fixed literal, so the module reports the same identity on every run.
            get { return new Guid("{77926060-9c72-11de-8a39-0800200c9a66}"); }
        }

        String IDesignerModule.ModuleName
        {
            // The name comes from the runtime type, so a subclass reports its own class name.
            get { return this.GetType().Name; }
        }

        DesignerModuleInstanceType IDesignerModule.InstanceType
        {
            get { return DesignerModuleInstanceType.InstanceUniversal; }
        }

        DesignerModuleLayoutType IDesignerModule.LayoutType
        {
            get { return DesignerModuleLayoutType.WithToolBars; }
        }

        System.Windows.Forms.UserControl IDesignerModule.ClientInstance
        {
            // This is null until CreatingInstance has run, and null again after DisposingInstance.
            get { return InstanceInfo.Instance == null ? (UserControl)null : InstanceInfo.Instance; }
        }

        bool IDesignerModule.CanDispose
        {
            get { return true; }
        }
        #endregion

        void IDesignerModule.InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // Later calls dereference these members without checks, so they must be set before
            // tree items are created or state texts are copied.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        void IDesignerModule.CreateMenuItems(MenuItems menuItems)
        {
        }

        void IDesignerModule.CreateTreeItems(Quaretix.InShop.Designer.Modules.Menu.TreeItems treeItems)
        {
            string tltp = InstanceInfo.Infrastructure.LanguageManager.GetString("SMSSenderModule.AgendTreeItem1.ToolTip");
            // The caption is looked up by the numeric resource 3545 and the tooltip by a string
            // key; the other numbers are passed to TreeItemInfo unchanged.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 900122, 600000300, 3002, InstanceInfo.Infrastructure.LanguageManager.GetString(3545), tltp, global::SMSSenderModule.Properties.Resources.sms_sender_strom));
        }

        void IDesignerModule.CreateToolBars(ToolBars toolBars)
        {
        }

        /// <summary>
        /// because of repeate taking of module, inicializace things in Init but really create instance in this method
        /// </summary>
        /// <returns></returns>
        bool IDesignerModule.CreatingInstance()
        {
            // When a control already exists, repeated calls reuse it, and the method always
            // returns true.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        bool IDesignerModule.Show(ScrollableControl clientArea)
        {
            // This assumes CreatingInstance has already created the control. Show only sets
            // docking and colour and does not add the control to clientArea.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");
            return true;
        }

        bool IDesignerModule.DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Settings are saved before Dispose, while the control is still usable.
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
            }
            // Clearing the reference lets the next CreatingInstance build a fresh control.
            InstanceInfo.Instance = null;
            return true;
        }

        object IDesignerModule.InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is created for each call, and the method name and parameters are
            // passed to it unchanged.
            MethodInvoker invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
    }

    public class OrderStateInfo
    {
        public short state;
        public EnumOrderState builtInState;
        public string CustomName;
        public string DefaultName;
        public bool IsBuiltIn;
        public bool SendMailInfo;
        public bool SendSMSInfo;
        public UserText TextInShop;
        public UserText TextInMail;

        /// <summary>
        /// Copies info to target instance
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(OrderStateInfo target)
        {
            target.state = state;
            target.builtInState = builtInState;
            target.CustomName = CustomName;
            target.DefaultName = DefaultName;
            target.IsBuiltIn = IsBuiltIn;
            target.SendMailInfo = SendMailInfo;
            target.SendSMSInfo = SendSMSInfo;
            // A text is copied only when the source has one; when the source text is null, the
            // target keeps whatever text it already had. A missing target text is created from
            // InstanceInfo.Infrastructure.BusinessCore, so the infrastructure must be set first.
            if (TextInShop != null)
            {
                if (target.TextInShop == null)
                    target.TextInShop = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                ((BaseBusinessObject)this.TextInShop).CopyTo((BaseBusinessObject)target.TextInShop);
            }
            if (TextInMail != null)
            {
                if (target.TextInMail == null)
                    target.TextInMail = new UserText(InstanceInfo.Infrastructure.BusinessCore);
                ((BaseBusinessObject)this.TextInMail).CopyTo((BaseBusinessObject)target.TextInMail);
            }
        }

        /// <summary>
        /// Return true when state is built in state
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool isBuiltInState(short state)
        {
            // Enum.GetValues sorts members by their unsigned binary value, so for non-negative
            // members Last is the highest. States from 1 up to that value count as built-in, and 0
            // or negatives count as custom. For example, if the highest member is 9, state 9 is
            // built-in and state 10 is custom.
            short lastState = (short)((IEnumerable)Enum.GetValues(typeof(EnumOrderState))).Cast<EnumOrderState>().Last<EnumOrderState>();
            return (state > 0 && state <= lastState);
        }

        public static string getOrderStateTextIdentifier(short state)
        {
            string s = String.Empty;
            if (isBuiltInState(state))
            {
                EnumOrderState builtInState = (EnumOrderState)state;
                // For example, the value of EnumOrderState.CANCELLED gives "ORDERSTATE_CANCELLED",
                // and an out-of-range state 12 gives "ORDERSTATE_CUSTOM-12".
                s = "ORDERSTATE_" + builtInState.ToString().ToUpper();
            }
            else
                s = "ORDERSTATE_CUSTOM-" + state.ToString();
            return s;
        }
        /// <summary>
        /// Mail Change state text Id
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string getOrderStateMailTextIdentifier(short state)
        {
            string s = String.Empty;
            if (isBuiltInState(state))
            {
                EnumOrderState builtInState = (EnumOrderState)state;
                // The upper-cased member name is the default, and the switch replaces it for four
                // members with fixed identifiers. PROCESSING gets the prefix
                // "MailSendChangeState_" and not "MailChangeState_".
                s = "MailChangeState_" + builtInState.ToString().ToUpper();
                switch (builtInState)
                {
                    case EnumOrderState.UNEXECUTABLE:
                        s = "MailChangeState_Refused";
                        break;
                    case EnumOrderState.CANCELLED:
                        s = "MailChangeState_Canceled";
                        break;
                    case EnumOrderState.PROCESSING:
                        s = "MailSendChangeState_Executing";
                        break;
                    case EnumOrderState.PARTIALLY_EXECUTED:
                        s = "MailChangeState_PartlyExecuted";
                        break;
                }
            }
            else
                s = "MailChangeState_CUSTOM-" + state.ToString();
            return s;
        }
    }

    /// <summary>
    /// Class for item in Sms Gate comboBox. It keeps upper case key and value with Proper name
    /// </summary>
    class SmsGateItem
    {
        private string key;
        private string value;

        public SmsGateItem(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string Key
        {
            get { return key; }
        }
        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// A ComboBox displays items through ToString, so users see Value while Key stays available
        /// for lookups.
        /// </summary>
        public override string ToString()
        {
            return value;
        }
    }
}
