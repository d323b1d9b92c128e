using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.FileLog;
using Quaretix.InShop.Misc;
using System.Diagnostics.CodeAnalysis;
using Quaretix.InShop.Modules;
using System.Web.Services;

namespace Quaretix.InShop.ShopManager.WebServices
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void WriteToLogCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
