namespace Quaretix.InShop.DataExchange.InShopServices {
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void LogRecordCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
