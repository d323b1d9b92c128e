/*
 * Declares the types that XmlSerializer maps the exchange service's replies onto: RequestResult
 * with its outcome fields, subclasses of it for particular replies, plain status types, a
 * key/value pair and a logging level enum. The XmlInclude attributes on RequestResult let the
 * serializer accept, wherever a RequestResult is declared, an element whose xsi:type names one of
 * the seven listed subclasses. A new subclass needs its own entry there.
 */
namespace Quaretix.InShop.Designer.Modules.Orders.ExchangeService {
    // Data classes of the shop's exchange web service as this client receives them (members the
    // Designer reads; the others are left to the XML serializer to skip).

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LastDownloadRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImportStateResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MinimizeRequestResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CheckProductGroupingResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AutoGroupingResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AppVersion))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ModuleStatus))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RequestResult {
        /// <summary>
        /// XmlSerializer fills these public fields. A reply without this element leaves it false,
        /// and leaves the three strings null.
        /// </summary>
        public bool Result;
        public string Error;
        public string ErrorType;
        public string Message;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LastDownloadRequest : RequestResult {
        /// <summary>
        /// Stays DateTime.MinValue when the reply has no LastDownload element.
        /// </summary>
        public System.DateTime LastDownload;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ImportStateResult : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MinimizeRequestResult : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CheckProductGroupingResult : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AutoGroupingResult : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AppVersion : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ModuleStatus : RequestResult {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ExchangeStatus {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AsyncActionState {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AutoGroupingStatus {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AppVersionInfo {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class DictionaryEntry {
        /// <summary>
        /// Typed as object, so the serializer picks the concrete type of each value from its
        /// xsi:type.
        /// </summary>
        public object Key;
        public object Value;
    }

    /// <summary>
    /// XmlSerializer writes and reads these members by name, so the numbers matter only inside the
    /// program. They rise from ALL to NONE with gaps, and NONE at int.MaxValue is above every other
    /// member.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LoggingPriority {
        ALL = 0,
        SPECIAL = 1,
        DETAILED_DEBUG = 10,
        DEBUG = 20,
        LOW = 50,
        NORMAL = 100,
        WARNING = 120,
        HIGH = 150,
        ERROR = 200,
        NONE = int.MaxValue,
    }
}
