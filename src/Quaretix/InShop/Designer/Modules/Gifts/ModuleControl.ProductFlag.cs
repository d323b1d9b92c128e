/*
 * Declares the ProductFlag enum nested in the partial ModuleControl and the InstanceInfo holder
 * that GiftsModule and MethodInvoker share. InstanceInfo keeps the control, the designer services
 * and the module in static fields, and it builds the module's config section name from the module
 * name.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Quaretix.InShop.Designer.GUI.Components;

using Quaretix.InShop.Designer.Languages;


namespace Quaretix.InShop.Designer.Modules.Gifts
{    
    public partial class ModuleControl : UserControl
    {

        #region ProductFlag

        /// <summary>
        /// The 23 members take the default values 0 to 22 in declared order, for example Sign1 is 8
        /// and XmlForbidden is 22, so reordering or inserting members changes their numbers.
        /// </summary>
        public enum ProductFlag
        {
            Action,
            Hidden,
            New,
            NotInStore,
            Preparing,
            PriceHidden,
            Sale,
            SaleForbidden,
            Sign1,
            Sign2,
            Sign3,
            Sign4,
            Sign5,
            Sign6,
            Sign7,
            Sign8,
            Sign9,
            Sign10,
            Tip,
            FreeShipping,
            FreeShippingForOrder,
            Forbidden,
            XmlForbidden
        }
        #endregion
    }

    /// <summary>
    /// The fields are static, so one set is shared by every GiftsModule and MethodInvoker object in
    /// the process.
    /// </summary>
    class InstanceInfo
    {
        public static ModuleControl Instance = null;
        public static InterModuleMethodInvoker Invoker = null;
        public static DesignerInfrastructure Infrastructure = null;
        public static IDesignerModule ModuleInstance = null;

        /// <summary>
        /// Vrací název sekce v konfigu, kan se ukládají data modulu z DB
        /// </summary>
        /// <returns>Název sekce v konfigu</returns>
        public static string GetSQLConfigModuleSectionName()
        {
            // For this module the result is "Modules.GiftsModule"; the call throws if
            // InitInfrastructure has not yet set ModuleInstance.
            return String.Format("Modules.{0}",
                InstanceInfo.ModuleInstance.ModuleName);
        }
    }
}
