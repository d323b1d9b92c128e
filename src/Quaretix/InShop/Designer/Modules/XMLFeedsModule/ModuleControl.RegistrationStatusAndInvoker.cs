using System;
using System.Windows.Forms;


using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Designer.Modules.Actions;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
{
    /// <summary>
    /// Kontrola modulu XMLFeed
    /// </summary>
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// Typ provozniho stavu
        /// </summary>
        public enum EnumRegZboziCZStatus : int
        {
            /// <summary>
            /// Neregistrovano
            /// </summary>
            NOTREGISTERED,
            /// <summary>
            /// Registrovano
            /// </summary>
            REGISTERED,
            /// <summary>
            /// Data byla zmenena
            /// </summary>
            DATACHANGED,
            /// <summary>
            /// Soubor XML nebyl nalezen
            /// </summary>
            XMLNOTFOUND,
            /// <summary>
            /// Domena neni zadana
            /// </summary>
            DOMAINEMPTY,
            /// <summary>
            /// Domena je chybna
            /// </summary>
            INVALIDDOMAIN
        };
    }

    /// <summary>
    /// Metody volane z designeru/modulu
    /// </summary>
    public class MethodInvoker : ModuleMethodInvoker
    {
        /// <summary>
        /// Uzel stromu byl vybran
        /// </summary>
        /// <param name="treeItemInfo">Informace o oevrve</param>
        public void ContentTreeNodeSelected(TreeItemInfo treeItemInfo)
        {
        }


        /// <summary>
        /// uzivatel zmenil aktivni jazyk
        /// </summary>
        public void ActiveLanguageChanged(InShop.BusinessLayer.Language language)
        {
            // Instance is a static field and stays null until something assigns it, so a language
            // change can arrive while no control exists. Code in this branch may touch the control
            // only inside the check.
            if (InstanceInfo.Instance != null)
            {
            }
        }
    }

    /// <summary>
    /// udrzuje reference na instanci modulu
    /// </summary>
    class InstanceInfo
    {
        /// <summary>
        /// Reference na InterModuleMethodInvoker
        /// </summary>
        public static InterModuleMethodInvoker Invoker;
        /// <summary>
        /// Reference na ModuleControl
        /// </summary>
        public static ModuleControl Instance;
        /// <summary>
        /// Reference na DesignerInfrastructure
        /// </summary>
        public static DesignerInfrastructure Infrastructure;
        /// <summary>
        /// Reference na IDesignerModule
        /// </summary>
        public static IDesignerModule ModuleInstance;

        /// <summary>
        /// Nazev sekce modulu v tab. ConfigZ
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            // ModuleInstance must be assigned before this is called, or the ModuleName access
            // throws NullReferenceException. The result is the module name behind a fixed
            // "Modules." prefix, e.g. a ModuleName of "XMLFeeds" gives "Modules.XMLFeeds". Every
            // caller gets its section key from here, so renaming the module or changing the prefix
            // moves all of the module's ConfigZ settings to a different section.
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
