#pragma warning disable 1591

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange {
    
    
    /// <summary>
    /// Holds the reported state of an asynchronous service action: a completion flag, a state
    /// value, an optional result state, an untyped result, an error text and a raw progress
    /// fragment. The Order values 0 to 5 fix the element sequence the serializer writes and
    /// expects, so reordering properties or inserting one changes the XML shape.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AsyncActionState : object, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Kept separately from State, and nothing here keeps the two consistent, so a reader must
        /// decide which one to trust when they disagree.
        /// </summary>
        private bool finishedField;
        
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AsyncActionStateEnum stateField;
        
        /// <summary>
        /// Nullable so a reply can say that no result state exists yet, which is different from the
        /// enum's default member.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AsyncActionResultStateEnum? resultStateField;
        
        /// <summary>
        /// Typed as object, so the serializer decides the concrete type from the element's xsi:type
        /// attribute, and callers must cast or type-check before use.
        /// </summary>
        private object resultField;
        
        private string errorField;
        
        /// <summary>
        /// Kept as an untyped XmlNode: the progress content is not mapped to a class, and callers
        /// must read its child elements or attributes themselves.
        /// </summary>
        private System.Xml.XmlNode progressField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool Finished {
            get {
                return this.finishedField;
            }
            set {
                this.finishedField = value;
                // The event fires on every assignment, even when the new value equals the old one,
                // because the setter makes no equality check.
                this.RaisePropertyChanged("Finished");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AsyncActionStateEnum State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
                this.RaisePropertyChanged("State");
            }
        }
        
        /// <summary>
        /// With IsNullable=true, a null value is written as an element marked xsi:nil instead of
        /// being left out, and such an element reads back as null.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AsyncActionResultStateEnum? ResultState {
            get {
                return this.resultStateField;
            }
            set {
                this.resultStateField = value;
                this.RaisePropertyChanged("ResultState");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public object Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string Error {
            get {
                return this.errorField;
            }
            set {
                this.errorField = value;
                this.RaisePropertyChanged("Error");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public System.Xml.XmlNode Progress {
            get {
                return this.progressField;
            }
            set {
                this.progressField = value;
                this.RaisePropertyChanged("Progress");
            }
        }
        
        /// <summary>
        /// Shared by every property of this class, so one subscription observes all six properties,
        /// told apart by PropertyChangedEventArgs.PropertyName.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Copies the delegate into a local before testing it, so a handler removed on another
        /// thread between the null test and the call cannot cause a NullReferenceException. When
        /// there are no subscribers, the call does nothing.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Describes what happened to one file in a minimize run and serves as the item type of
    /// MinimizeRequestResult.FileResults.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MinimizeFileResult : object, global::System.ComponentModel.INotifyPropertyChanged {
        
        private string originalFileNameField;
        
        /// <summary>
        /// The outcome is an enum, so the size fields below tell the caller how much changed, not
        /// whether the run succeeded.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.MinimizeResultEnum resultField;
        
        /// <summary>
        /// Sizes are 64-bit, so files larger than 2 GB fit. Nothing here compares the two sizes. A
        /// caller that wants the saving subtracts them itself, for example 2048 - 512 = 1536 in
        /// whatever unit the service reports.
        /// </summary>
        private long originalSizeField;
        
        private long minimizedSizeField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string OriginalFileName {
            get {
                return this.originalFileNameField;
            }
            set {
                this.originalFileNameField = value;
                this.RaisePropertyChanged("OriginalFileName");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.MinimizeResultEnum Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public long OriginalSize {
            get {
                return this.originalSizeField;
            }
            set {
                this.originalSizeField = value;
                this.RaisePropertyChanged("OriginalSize");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public long MinimizedSize {
            get {
                return this.minimizedSizeField;
            }
            set {
                this.minimizedSizeField = value;
                this.RaisePropertyChanged("MinimizedSize");
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Uses the same copy-then-invoke pattern as AsyncActionState, so removing a handler
        /// concurrently cannot turn the call into a null dereference.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// A plain string pair, used as the item type of CheckProductGroupingResult.CheckResult.
    /// Nothing in the class or in that array prevents two entries from having the same Key.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class KeyValue : object, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Either string may be null after deserialization if the reply leaves its element out, so
        /// lookups by Key should allow for a missing key.
        /// </summary>
        private string keyField;
        
        private string valueField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
                this.RaisePropertyChanged("Key");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("Value");
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Notifies listeners that Key or Value changed. It is a no-op when nobody has subscribed.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <summary>
    /// Status snapshot of the auto-grouping service, carried by AutoGroupingResult.Status. The
    /// DateTime members are not nullable, while the outcome and count members are, so "not
    /// reported" looks different depending on the member.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AutoGroupingStatus : object, global::System.ComponentModel.INotifyPropertyChanged {
        
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.EnumAGServiceStatus serviceStatusField;
        
        /// <summary>
        /// Non-nullable DateTime: if the element is missing from the reply, the field keeps
        /// DateTime.MinValue, and callers should treat that value as "never" rather than as a real
        /// time.
        /// </summary>
        private System.DateTime lastSuccessRunField;
        
        /// <summary>
        /// A three-state flag: true, false, or null (xsi:nil), meaning the service reported no
        /// outcome.
        /// </summary>
        private bool? lastResultField;
        
        private System.DateTime lastRunField;
        
        private string lastReasonField;
        
        private string lastActionField;
        
        private string lastRunModeField;
        
        private System.DateTime lastDateFromField;
        
        /// <summary>
        /// These four counts are nullable, so null (not reported) stays distinct from 0 (reported
        /// as none). Nothing here checks that the affected counts do not exceed the totals.
        /// </summary>
        private int? totalGroupingCountField;
        
        private int? totalItemsCountField;
        
        private int? affectedGroupingCountField;
        
        private int? affectedItemsCountField;
        
        /// <summary>
        /// The duration arrives twice, as text and as a nullable tick count, and this class does
        /// not keep them in agreement. Code that needs arithmetic should use LastDurationTicks and
        /// check it for null.
        /// </summary>
        private string lastDurationField;
        
        private long? lastDurationTicksField;

        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.EnumAGServiceStatus ServiceStatus {
            get {
                return this.serviceStatusField;
            }
            set {
                this.serviceStatusField = value;
                this.RaisePropertyChanged("ServiceStatus");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime LastSuccessRun {
            get {
                return this.lastSuccessRunField;
            }
            set {
                this.lastSuccessRunField = value;
                this.RaisePropertyChanged("LastSuccessRun");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public bool? LastResult {
            get {
                return this.lastResultField;
            }
            set {
                this.lastResultField = value;
                this.RaisePropertyChanged("LastResult");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime LastRun {
            get {
                return this.lastRunField;
            }
            set {
                this.lastRunField = value;
                this.RaisePropertyChanged("LastRun");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string LastReason {
            get {
                return this.lastReasonField;
            }
            set {
                this.lastReasonField = value;
                this.RaisePropertyChanged("LastReason");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string LastAction {
            get {
                return this.lastActionField;
            }
            set {
                this.lastActionField = value;
                this.RaisePropertyChanged("LastAction");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string LastRunMode {
            get {
                return this.lastRunModeField;
            }
            set {
                this.lastRunModeField = value;
                this.RaisePropertyChanged("LastRunMode");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public System.DateTime LastDateFrom {
            get {
                return this.lastDateFromField;
            }
            set {
                this.lastDateFromField = value;
                this.RaisePropertyChanged("LastDateFrom");
            }
        }
        
        /// <summary>
        /// IsNullable=true writes a null count as an xsi:nil element, so the element is still
        /// present in the XML even when there is no value.
        /// </summary>
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=8)]
        public int? TotalGroupingCount {
            get {
                return this.totalGroupingCountField;
            }
            set {
                this.totalGroupingCountField = value;
                this.RaisePropertyChanged("TotalGroupingCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=9)]
        public int? TotalItemsCount {
            get {
                return this.totalItemsCountField;
            }
            set {
                this.totalItemsCountField = value;
                this.RaisePropertyChanged("TotalItemsCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=10)]
        public int? AffectedGroupingCount {
            get {
                return this.affectedGroupingCountField;
            }
            set {
                this.affectedGroupingCountField = value;
                this.RaisePropertyChanged("AffectedGroupingCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=11)]
        public int? AffectedItemsCount {
            get {
                return this.affectedItemsCountField;
            }
            set {
                this.affectedItemsCountField = value;
                this.RaisePropertyChanged("AffectedItemsCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string LastDuration {
            get {
                return this.lastDurationField;
            }
            set {
                this.lastDurationField = value;
                this.RaisePropertyChanged("LastDuration");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=13)]
        public long? LastDurationTicks {
            get {
                return this.lastDurationTicksField;
            }
            set {
                this.lastDurationTicksField = value;
                this.RaisePropertyChanged("LastDurationTicks");
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Copies the delegate before testing it, the same race-free pattern as the other classes.
        /// The base classes of the RequestResult-derived types supply their own equivalent.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Adds a DataSet payload to RequestResult and raises change notifications through the base
    /// class's RaisePropertyChanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ImportStateResult : RequestResult {
        
        /// <summary>
        /// DataSet implements IXmlSerializable, so its schema and rows are written and read by the
        /// DataSet itself rather than element by element. A null value leaves the payload empty.
        /// </summary>
        private System.Data.DataSet dataField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.Data.DataSet Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
                this.RaisePropertyChanged("Data");
            }
        }
    }
    
    /// <summary>
    /// Despite its name, this type derives from RequestResult like the other result classes and
    /// adds a single timestamp to it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LastDownloadRequest : RequestResult {
        
        /// <summary>
        /// A missing element leaves DateTime.MinValue here, which callers should read as "no
        /// download recorded".
        /// </summary>
        private System.DateTime lastDownloadField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime LastDownload {
            get {
                return this.lastDownloadField;
            }
            set {
                this.lastDownloadField = value;
                this.RaisePropertyChanged("LastDownload");
            }
        }
    }

    /// <summary>
    /// Summary of a minimize run: six independent counters plus per-file details. Nothing here
    /// checks that the counters add up to ProcessedCount or that they match the length of
    /// FileResults.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MinimizeRequestResult : RequestResult {
        
        /// <summary>
        /// Plain int counters with no null state, so a counter missing from the reply reads as 0
        /// rather than as unknown.
        /// </summary>
        private int processedCountField;
        
        private int skippedCountField;
        
        private int minimizedCountField;
        
        private int failedCountField;
        
        private int unchangedCountField;
        
        private int notFoundCountField;
        
        /// <summary>
        /// May be null after deserialization when the reply has no array element. Callers should
        /// check for null before iterating instead of relying on an empty array.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.MinimizeFileResult[] fileResultsField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int ProcessedCount {
            get {
                return this.processedCountField;
            }
            set {
                this.processedCountField = value;
                this.RaisePropertyChanged("ProcessedCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int SkippedCount {
            get {
                return this.skippedCountField;
            }
            set {
                this.skippedCountField = value;
                this.RaisePropertyChanged("SkippedCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int MinimizedCount {
            get {
                return this.minimizedCountField;
            }
            set {
                this.minimizedCountField = value;
                this.RaisePropertyChanged("MinimizedCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int FailedCount {
            get {
                return this.failedCountField;
            }
            set {
                this.failedCountField = value;
                this.RaisePropertyChanged("FailedCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int UnchangedCount {
            get {
                return this.unchangedCountField;
            }
            set {
                this.unchangedCountField = value;
                this.RaisePropertyChanged("UnchangedCount");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int NotFoundCount {
            get {
                return this.notFoundCountField;
            }
            set {
                this.notFoundCountField = value;
                this.RaisePropertyChanged("NotFoundCount");
            }
        }
        
        /// <summary>
        /// XmlArray wraps the items in one container element, with one child element per
        /// MinimizeFileResult.
        /// </summary>
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=6)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.MinimizeFileResult[] FileResults {
            get {
                return this.fileResultsField;
            }
            set {
                this.fileResultsField = value;
                this.RaisePropertyChanged("FileResults");
            }
        }
    }

    /// <summary>
    /// Returns the outcome of a product-grouping check as key/value pairs, in the order the service
    /// sends them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class CheckProductGroupingResult : RequestResult {
        
        /// <summary>
        /// The array may be null or contain repeated keys, and both cases are left to the caller.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.KeyValue[] checkResultField;
        
        [global::System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.KeyValue[] CheckResult {
            get {
                return this.checkResultField;
            }
            set {
                this.checkResultField = value;
                this.RaisePropertyChanged("CheckResult");
            }
        }
    }
    
    /// <summary>
    /// Wraps one AutoGroupingStatus in a RequestResult so the status arrives together with the base
    /// result data.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AutoGroupingResult : RequestResult {
        
        /// <summary>
        /// Replacing the whole Status object raises "Status" on this object. Changes made to
        /// members of the nested object raise events only on that nested object.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AutoGroupingStatus statusField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.AutoGroupingStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("Status");
            }
        }
    }
    
    /// <summary>
    /// Carries a three-part version number as separate integers, on top of the RequestResult base
    /// data.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AppVersion : RequestResult {
        
        /// <summary>
        /// The parts must be compared numerically and in order (Major, then Minor, then Sub):
        /// 2.10.0 is newer than 2.9.5 because 10 &gt; 9, whereas comparing the text "2.10.0" with
        /// "2.9.5" would give the opposite order.
        /// </summary>
        private int majorVersionField;
        
        private int minorVersionField;
        
        private int subVersionField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int MajorVersion {
            get {
                return this.majorVersionField;
            }
            set {
                this.majorVersionField = value;
                this.RaisePropertyChanged("MajorVersion");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int MinorVersion {
            get {
                return this.minorVersionField;
            }
            set {
                this.minorVersionField = value;
                this.RaisePropertyChanged("MinorVersion");
            }
        }
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int SubVersion {
            get {
                return this.subVersionField;
            }
            set {
                this.subVersionField = value;
                this.RaisePropertyChanged("SubVersion");
            }
        }
    }
    
    /// <summary>
    /// Reports one module state value inside a RequestResult. Its Status has the same name as
    /// AutoGroupingResult.Status but a different enum type.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ModuleStatus : RequestResult {
        
        /// <summary>
        /// An enum field defaults to the member with value 0 when the element is missing from the
        /// reply.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.EnumModuleStatus statusField;
        
        [global::System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.EnumModuleStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("Status");
            }
        }
    }
    
    /// <summary>
    /// Message contract for the SendMailAboutOrderStateChangesEx request. IsWrapped=true places the
    /// body member inside a wrapper element with that name, which the service side must match
    /// exactly.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SendMailAboutOrderStateChangesEx", WrapperNamespace="http://tempuri.org/")]
    public class SendMailAboutOrderStateChangesExRequest {
        
        /// <summary>
        /// XmlArrayItem IsNullable=false tells the serializer not to write xsi:nil item elements,
        /// so the array's items should not be null.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        [global::System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DictionaryEntry[] ActionParams;
        
        /// <summary>
        /// The parameterless constructor lets the serialization stack create an empty instance and
        /// fill ActionParams afterwards.
        /// </summary>
        public SendMailAboutOrderStateChangesExRequest() {
        }
        
        /// <summary>
        /// Stores the caller's array reference as given: it does not copy it, so changing the array
        /// before the message is sent changes what is sent.
        /// </summary>
        public SendMailAboutOrderStateChangesExRequest(DictionaryEntry[] ActionParams) {
            this.ActionParams = ActionParams;
        }
    }
    
    /// <summary>
    /// Message contract for the matching response. Its single body member sits inside the
    /// SendMailAboutOrderStateChangesExResponse wrapper element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(IsWrapped=true, WrapperName="SendMailAboutOrderStateChangesExResponse", WrapperNamespace="http://tempuri.org/")]
    public class SendMailAboutOrderStateChangesExResponse {
        
        /// <summary>
        /// Typed as the base RequestResult, so this operation returns only the shared result data
        /// and no operation-specific payload.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.RequestResult SendMailAboutOrderStateChangesExResult;
        
        public SendMailAboutOrderStateChangesExResponse() {
        }
        
        /// <summary>
        /// Assigns the given result directly. Null is accepted, and the response then carries no
        /// result element content.
        /// </summary>
        public SendMailAboutOrderStateChangesExResponse(Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Exchange.RequestResult SendMailAboutOrderStateChangesExResult) {
            this.SendMailAboutOrderStateChangesExResult = SendMailAboutOrderStateChangesExResult;
        }
    }
}

#pragma warning restore 1591
