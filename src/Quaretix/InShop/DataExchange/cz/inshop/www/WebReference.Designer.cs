#pragma warning disable 1591

namespace Quaretix.InShop.DataExchange.cz.inshop.www {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void SendProtocolToHotlineCompletedEventHandler(object sender, SendProtocolToHotlineCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetSMTPCompletedEventHandler(object sender, GetSMTPCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void GetHotlineEmailCompletedEventHandler(object sender, GetHotlineEmailCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void SendProtocolCompletedEventHandler(object sender, SendProtocolCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void SendProtocolToHotlineTestCompletedEventHandler(object sender, SendProtocolToHotlineTestCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://shop-service.example/")]
    public enum ProtocolSendingError {
        
        OK,
        
        UNSPECIFIED_ERROR,
        
        NOT_AUTHORIZED,
        
        INVALID_SENDER,
        
        INVALID_RECIPIENT,
        
        INVALID_PROTOCOL,
        
        EXCEPTION_OCCURED,
    }
}

#pragma warning restore 1591
