using System;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.GDPR {
    /// <summary>Priřazení důvodu zpracování (smlouvy, souhlasu, atd.) nositeli osobních údajů.
    /// </summary>   
    public class AssignedProcessingReason : BaseBusinessObject {


        #region definice atributu typu, importu/exportu
        /// <summary>Obsahuje atributy objektu ve tvaru, ve kterém je možno je snadno serializovat/deserializovat.
        /// </summary>
        private AssignedProcessingReasonAttributes _Attributes;

        /// <summary>Vytvoří instanci třídy pro uchování atributů instance.
        /// </summary>
        protected override void CreateAttributes() {
            _Attributes = new AssignedProcessingReasonAttributes();
        }

        /// <summary>Vrací odkaz na atributy této instance.
        /// </summary>
        protected override MicroCore.BaseAttributes Attributes {
            get { return _Attributes; }
        }

        #endregion definice atributu typu, importu/exportu

        #region definice objektů, které mohou existovat dvakrát v jedné instanci (ojekt/datová část)
        /// <summary>Instance pro identifikaci aktuálního právního stavu.
        /// </summary>
        private LegalTitle _CurrentLegalTitle;

        /// <summary>Instance pro identifikaci původního právního stavu.
        /// </summary>
        private LegalTitle _FirstLegalTitle;

        /// <summary>Instance závislého objektu.
        /// </summary>
        private AssignedProcessingReason _DependsOnAssignedProcessingReason;

        /// <summary>Odkaz na objek druhu určení důvodu zpracování.
        /// </summary>
        private ProcessingReasonKind _Kind;

        #endregion definice objektů, které mohon existovat dvakrát v jedné instanci (ojekt/datová část)

        #region definice vnitřních objektů

        /// <summary>Důvod zpracování.
        /// </summary>
        private ProcessingReason _Reason;

        /// <summary>Nositel osobních údajů.
        /// </summary>
        private PersonalDataHolder _PersonalDataHolder;

        /// <summary>Informace o plat ;nosti souhlasu uživatele.
        /// </summary>
        private UserConsent _UserConsent;
        #endregion definice vnitřních objektů

        #region konstruktory a inicializace
        /// <summary>Konstruktor pro prázdnou referenci.
        /// </summary>
        public AssignedProcessingReason(BusinessCore core) : base(core) {
        }

        /// <summary>Konstruktor, vytvoří příslušnou instanci objektu.
        /// </summary>
        /// <param name="core">Odkaz na obchodní vrstvu objektu.</param>
        /// <param name="kind">Druh určení důvodu zpracování.</param>
        public AssignedProcessingReason(BusinessCore core, ProcessingReasonKind kind) : base(core) {
            // AssignedOn is taken at construction, and the relative default expiry is later
            // counted from it.
            _Attributes.AssignedOn = DateTime.Now;
            Kind = kind;
        }

        /// <summary>Zkonstruuje prázdnou referenci
        /// </summary>
        /// <param name="core">Odkaz na obchodní podvrstvu.</param>
        /// <param name="PrimaryKey">Primární klíč, reference na databázový objekt.</param>
        public AssignedProcessingReason(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey) {
        }

        /// <summary>Zkonstruuje prázdnou referenci
        /// </summary>
        /// <param name="core">Odkaz na obchodní podvrstvu.</param>
        /// <param name="data">Data objektu.</param>
        /// <param name="Property">Název vlastnosti.</param>
        public AssignedProcessingReason(BusinessCore core, ObjectData data, string Property) : base(core, data, Property) {
        }

        /// <summary>Vytvoří odkaz na databázový objekt pomocí vektoru vlastnosti a vazebných objektů
        /// </summary>
        public AssignedProcessingReason(BusinessCore core, PropertyInfo[] props, BaseBusinessObject[] keyObjects) : base(core, props, keyObjects) {
        }

        /// <summary>Vytvoří odkaz na databázový objekt pomocí vektoru vlastnosti a vazebných objektů
        /// </summary>
        /// <param name="inBusinessCore">Odkaz na obchodní podvrstvu.</param>
        /// <param name="propertyInfos">vektor informací o vlastnostech objektu, sloužících ke jeho nalezení</param>
        /// <param name="KeyObjects">vektor objektů vazby k této reprezentaci</param>
        public AssignedProcessingReason(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects) {
        }

        /// <summary>Ítvoři instanci objektu, nad atributy váže instanci vlastní.
        /// </summary>
        /// <param name="core">Odkaz na obchodní podvrstvu.</param>
        /// <param name="holder">Nositel osobních údajů.</param>
        /// <param name="kind">Druh určení důvodu zpracování.</param>
        /// <param name="CreateNewIfNotExists">Pokud přiřazení neexistuje, vytvoří nové.</param>
        internal AssignedProcessingReason(BusinessCore core, PersonalDataHolder holder, ProcessingReasonKind kind, bool CreateNewIfNotExists) : base(core) {
            // Both the holder and the kind are required. A null for either raises ENullObject
            // before any lookup.
            if (holder == null || kind == null) throw new ENullObject();

            // A lookup by foreign keys is tried only when both objects already have database keys.
            // An unsaved holder or kind can only produce a new record, or EObjectNotInserted when
            // creation is not allowed.
            if (holder.IDPersonalDataHolder != int.MinValue && kind.IDProcessingReasonKind != int.MinValue) {
                string[] vars = new string[] { "intIDPersonalDataHolder", "intIDProcessingReason" };
                // The lookup values come from the holder key and the kind's IDProcessingReason,
                // matching the column names listed above.
                object[] vals = new object[] { holder.IDPersonalDataHolder, kind.IDProcessingReason };
                try {
                    LoadByForeignKeys(vars, vals);
                } catch (EdbItmNotExists) {
                    if (CreateNewIfNotExists)
                        CreateNew(holder, kind);
                }
            } else {
                if (CreateNewIfNotExists)
                    CreateNew(holder, kind);
                else
                    throw new EObjectNotInserted();
            }
        }

        /// <summary>
        /// The new record is marked INSERTED, so the next save creates the row. Holder, kind and
        /// reason are bound both as objects and as key attributes.
        /// </summary>
        private void CreateNew(PersonalDataHolder holder, ProcessingReasonKind kind) {
            _PersonalDataHolder = holder;
            _Kind = kind;
            _Reason = kind.ProcessingReason;
            _Attributes.IDPersonalDataHolder = holder.IDPersonalDataHolder;
            _Attributes.IDProcessingReason = kind.IDProcessingReason;
            _Attributes.IDProcessingReasonKind = kind.IDProcessingReasonKind;
            // Setting the save state directly marks the record for insertion without going through
            // the property setters.
            _SaveState = EnumSaveState.INSERTED;
        }
        #endregion konstruktory a inicializace

        #region metody a vlastnosti přístupné EXTERNÍ části třídy předávané skrz DataLink
        #region atributy vlastního objektu
        /// <summary>Primární klíč objektu.
        /// </summary>
        public int IDAssignedProcessingReason {
            get {
                return _Attributes.GetPrimaryKey();
            }
        }

        /// <summary>Identifikátor nositele osobních údajů.
        /// </summary>
        public int IDPersonalDataHolder {
            get {
                CheckAttributes("IDPersonalDataHolder");
                return _Attributes.IDPersonalDataHolder;
            }
            set {
                _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, value);
            }
        }

        /// <summary>Identifikátor důvodu zpracování.
        /// </summary>
        public int IDProcessingReason {
            get {
                CheckAttributes("IDProcessingReason");
                return _Attributes.IDProcessingReason;
            }
            set {
                _Attributes.IDProcessingReason = SetAttrribute(ref _Attributes.IDProcessingReason, value);
            }
        }

        /// <summary>IDentifikátor druhu definice příslušnosti důvodu zpracování (smlouvy, žádost o souhlas, ...) k nositeli osobních údajů.
        /// </summary>
        public int IDProcessingReasonKind {
            get {
                CheckAttributes("IDProcessingReasonKind");
                return _Attributes.IDProcessingReasonKind;
            }
            set {
                _Attributes.IDProcessingReasonKind = SetAttrribute(ref _Attributes.IDProcessingReasonKind, value);
            }
        }

        /// <summary>Id aktuálního požadavku na právní stav důvodu zpracování.
        /// </summary>
        public int IDCurrentLegalTitle {
            get {
                CheckAttributes("IDCurrentLegalTitle");
                return _Attributes.IDCurrentLegalTitle;
            }
            set {
                _Attributes.IDCurrentLegalTitle = SetAttrribute(ref _Attributes.IDCurrentLegalTitle, value);
            }
        }

        /// <summary>Id původního požadavku na právní stav důvodu zpracování.
        /// </summary>
        public int IDFirstLegalTitle {
            get {
                CheckAttributes("IDFirstLegalTitle");
                return _Attributes.IDFirstLegalTitle;
            }
            set {
                _Attributes.IDFirstLegalTitle = SetAttrribute(ref _Attributes.IDFirstLegalTitle, value);
            }
        }

        ///<summary>Id závislého požadavku na právní stav důvodu zpracování.
        /// </summary>
        public int IDDependsOnAssignedProcessingReason {
            get {
                CheckAttributes("IDDependsOnAssignedProcessingReason");
                return _Attributes.IDDependsOnAssignedProcessingReason;
            }
            set {
                _Attributes.IDDependsOnAssignedProcessingReason = SetAttrribute(ref _Attributes.IDDependsOnAssignedProcessingReason, value);
            }
        }

        /// <summary>Id verze souhlasu.
        /// </summary>
        public int IDUserConsent {
            get {
                CheckAttributes("IDUserConsent");
                return _Attributes.IDUserConsent;
            }
            set {
                _Attributes.IDUserConsent = SetAttrribute(ref _Attributes.IDUserConsent, value);
            }
        }

        /// <summary>Informuje o platnosti důvodu zpracování.
        /// Tento atribut by neměl obsahovat informace o závislostech totiž u závislých účelů.
        /// </summary>
        public bool IsValid {
            get {
                CheckAttributes("IsValid");
                return _Attributes.IsValid;
            }
            set {
                _Attributes.IsValid = SetAttrribute(ref _Attributes.IsValid, value);
                // Marking the record valid reopens a finished record. The phase returns to
                // ASSIGNED and FinishedOn is cleared through IsFinished.
                if (value) {
                    if (IsFinished) {
                        IsFinished = false;
                        Phase = EnumProcessingPhase.ASSIGNED;
                    }
                }
            }
        }

        /// <summary>Informuje zda důvod zpracování je ukončen.
        /// </summary>
        public bool IsFinished {
            get {
                CheckAttributes("IsFinished");
                return _Attributes.IsFinished;
            }
            private set {
                _Attributes.IsFinished = SetAttrribute(ref _Attributes.IsFinished, value);
                // Clearing the finish also resets FinishedOn to the minimum date, so a reopened
                // record shows no finish time.
                if (!value) {
                    FinishedOn = DateTime.MinValue;
                }
            }
        }

        /// <summary>Zjišťuje zda bylo postoupeno k ukončení procesingu a pokud ne, ukončí jej.
        /// </summary>
        /// <param name="finishingPhase">Fáze procesingu, která je důvodem ukončení.</param>
        public void setIsFinished(EnumProcessingPhase finishingPhase) {
            // Finishing is one-way and idempotent. A second call does nothing, so the phase,
            // FinishedOn and the owner notification happen only once.
            if (!IsFinished) {
                // IsValid is cleared before IsFinished is set. Setting IsValid to true would clear
                // a finish, but setting it to false does not, so this order keeps the record
                // finished.
                IsValid = false;
                IsFinished = true;
                FinishedOn = DateTime.Now;
                Phase = finishingPhase;
                // Only kinds whose finishing mode is OWNER notify the owner. When no owner can be
                // resolved, the finish is recorded without any notification.
                if (Kind.FinishingMode == EnumFinishingMode.OWNER) {
                    IPersonalDataOwner owner = getOwner();
                    if (owner != null)
                        owner.FinishedProcessingReason(this);
                }
            }
        }

        /// <summary>Zjistí majitele, na základě dat relace v objektu.
        /// </summary>
        /// <returns>Pokud se podaří, vrátí objekt, implementující rozhraní IPersonalDataOwner.</returns>
        private IPersonalDataOwner getOwner() {
            // If this object is hosted in the PersonalDataHolder.AssignedProcessingReasonCollection, then the owner is this owner
            if (ParentCollection != null && ParentCollection.ParentObject != null && ParentCollection.ParentObject is IPersonalDataOwner) {
                // The owning object of the parent collection is preferred. The personal data
                // holder is asked only when the record is not held in an owner's collection.
                return ParentCollection.ParentObject as IPersonalDataOwner;
            } else {
                // If not available in the parent collection, find it in the personal data holder
                return PersonalDataHolder.getOwner();
            }
        }

        /// <summary>Kontroluje, zda je tento požadavek platný.
        /// </summary>
        public EnumProcessingReasonValidity CheckValidity() {
            return CheckValidity(0);
        }

        private EnumProcessingReasonValidity CheckValidity(int nesting) {
            // NOT INVALID BY AUTO ASSIGNEMENT
            if (IsValid && !Kind.IsUserConsentRequired && ValidTo == DBEngine.DATETIME_NULL_VALUE) {
                return EnumProcessingReasonValidity.OK_VALID;
            } else if (IsValid) {
                return CheckValidityConditions(nesting);
            } else {
                return EnumProcessingReasonValidity.NOT_VALID;
            }
        }

        public EnumProcessingReasonValidity CheckValidityConditions(int nesting) {
            // EXPIRED
            if (ValidTo > DBEngine.DATETIME_NULL_VALUE && ValidTo < DateTime.Now)
                return EnumProcessingReasonValidity.EXPIRED;
            // CHECK CONSENT
            else if (Kind.IsUserConsentRequired) {
                // A record without its own consent may borrow validity from the record it depends
                // on. A record with no parent reports CONSENT_MISSING.
                if (UserConsent == null) {
                    if (DependsOnAssignedProcessingReason != null) {
                        if (nesting == 0) {
                            // The parent is checked with nesting 1, so the chain is followed only
                            // one level deep. A parent that itself depends on another record and
                            // has no consent returns PARENTREASON_DISALLOWED_CHAIN instead of
                            // recursing further.
                            EnumProcessingReasonValidity parentValidity = DependsOnAssignedProcessingReason.CheckValidity(nesting + 1);
                            // The parent's result is translated into the matching PARENTREASON_
                            // value, so callers can tell a fault in the parent from a fault in
                            // this record. OK_VALID and unlisted values pass through unchanged.
                            switch (parentValidity) {
                                case EnumProcessingReasonValidity.OK_VALID:
                                    return EnumProcessingReasonValidity.OK_VALID;
                                case EnumProcessingReasonValidity.UNASSIGNED:
                                    return EnumProcessingReasonValidity.PARENTREASON_NOT_VALID;
                                case EnumProcessingReasonValidity.NOT_VALID:
                                    return EnumProcessingReasonValidity.PARENTREASON_NOT_VALID;
                                case EnumProcessingReasonValidity.EXPIRED:
                                    return EnumProcessingReasonValidity.PARENTREASON_EXPIRED;
                                case EnumProcessingReasonValidity.CONSENT_MISSING:
                                    return EnumProcessingReasonValidity.PARENTREASON_CONSENT_MISSING;
                                case EnumProcessingReasonValidity.CONSENT_NOTGIVEN:
                                    return EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTGIVEN;
                                case EnumProcessingReasonValidity.CONSENT_NOTVERIFIED:
                                    return EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTVERIFIED;
                                default:
                                    return parentValidity;
                            }
                        } else
                            return EnumProcessingReasonValidity.PARENTREASON_DISALLOWED_CHAIN;
                    } else
                        return EnumProcessingReasonValidity.CONSENT_MISSING;
                } else {
                    // A valid consent is enough unless the kind needs e-mail verification. In that
                    // case the consent must also be verified.
                    if (UserConsent.IsValid) {
                        if (Kind.EmailVerificationRequired) {
                            if (UserConsent.IsVerified)
                                return EnumProcessingReasonValidity.OK_VALID;
                            else {
                                return EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
                            }
                        } else
                            return EnumProcessingReasonValidity.OK_VALID;
                    } else {
                        // An invalid consent that is still waiting for, or about to send,
                        // verification is reported as not verified rather than not given. This
                        // keeps a pending confirmation apart from a refusal.
                        if (Kind.EmailVerificationRequired) {
                            switch (UserConsent.AcquirePhase) {
                                case EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION:
                                    return EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
                                case EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION:
                                    return EnumProcessingReasonValidity.CONSENT_NOTVERIFIED;
                                case EnumConsentAcquirePhase.WAITING_EXPIRED:
                                    return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
                                default:
                                    return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
                            }
                        }
                        return EnumProcessingReasonValidity.CONSENT_NOTGIVEN;
                    }
                }
            } else {
                return EnumProcessingReasonValidity.OK_VALID;
            }
        }

        /// <summary>Informuje, v kterém datu bylo založeno přiřazení důvodu zpracování k nositeli osobních údajů.
        /// </summary>
        public DateTime CreatedOn {
            get {
                CheckAttributes("CreatedOn");
                return _Attributes.CreatedOn;
            }
        }

        /// <summary>Obsahuje datum, v němž bylo vydáno přiřazení k osobním údajům.
        /// </summary>
        public DateTime AssignedOn {
            get {
                CheckAttributes("AssignedOn");
                return _Attributes.AssignedOn;
            }
            internal set {
                _Attributes.AssignedOn = SetAttrribute(ref _Attributes.AssignedOn, value);
            }
        }

        /// <summary>Obsahuje datum platnosti dokumentu od data.
        /// </summary>
        public DateTime ValidSince {
            get {
                CheckAttributes("ValidSince");
                return _Attributes.ValidSince;
            }
            set {
                _Attributes.ValidSince = SetAttrribute(ref _Attributes.ValidSince, value);
            }
        }

        /// <summary>Obsahuje datum platnosti dokumentu do data.
        /// </summary>
        public DateTime ValidTo {
            get {
                CheckAttributes("ValidTo");
                return _Attributes.ValidTo;
            }
            set {
                _Attributes.ValidTo = SetAttrribute(ref _Attributes.ValidTo, value);
            }
        }

        /// <summary>Obsahuje datum zániku platnosti dokumentu.
        /// </summary>
        public DateTime FinishedOn {
            get {
                CheckAttributes("FinishedOn");
                return _Attributes.FinishedOn;
            }
            set {
                _Attributes.FinishedOn = SetAttrribute(ref _Attributes.FinishedOn, value);
            }
        }

        /// <summary>Obsahuje stav zpracování záznamu.
        /// </summary>
        public EnumProcessingPhase Phase {
            get {
                CheckAttributes("Phase");
                return (EnumProcessingPhase)_Attributes.Phase;
            }
            set {
                CheckAttributes();
                // The phase change time is updated only on a real change. During import from the
                // server it is left alone, so the imported value is kept.
                if (_Attributes.Phase != (short)value) {
                    _Attributes.Phase = SetAttrribute(ref _Attributes.Phase, (short)value);
                    if(!_BusinessCore.ImportFromServer)
                        PhaseChangedOn = DateTime.Now;
                }
            }
        }

        /// <summary>Obsahuje datum a čas poslední změny stavu zpracování záznamu.
        /// </summary>
        public DateTime PhaseChangedOn {
            get {
                CheckAttributes("PhaseChangedOn");
                return _Attributes.PhaseChangedOn;
            }
            set {
                _Attributes.PhaseChangedOn = SetAttrribute(ref _Attributes.PhaseChangedOn, value);
            }
        }

        /// <summary>Obsahuje způsob, kterým vzniklo tohle přiřazení důvodu zpracování.
        /// </summary>
        public EnumAssignMean Mean {
            get {
                CheckAttributes();
                return (EnumAssignMean)_Attributes.Mean;
            }
            set {
                _Attributes.Mean = SetAttrribute(ref _Attributes.Mean, (short)value);
            }
        }

        /// <summary>Obsahuje identifikátor události, která vyvolala přiřazení důvodu zpracování.
        /// </summary>
        public DataInputEventEnum Event {
            get {
                CheckAttributes();
                return (DataInputEventEnum)_Attributes.Event;
            }
            set {
                _Attributes.Event = SetAttrribute(ref _Attributes.Event, (short)value);
            }
        }
        #endregion atributy vlastního objektu 

        #region vazby na jiné objekty (cizí klíče a iktrnalizace)
        /// <summary>Odkaz na objekt, který popisuje důvod zpracování osobních údajů.
        /// </summary>
        public ProcessingReason Reason {
            get {
                return _Reason = GetPropertyValue("Reason", _Reason, IDProcessingReason);
            }
            set {
                _Reason = SetProperty(_Reason, value, ref _Attributes.IDProcessingReason, (value == null ? int.MinValue : value.IDProcessingReason));
            }
        }

        /// <summary>Odkaz na objekt, který specifikuje relaci mezi důvodem zpracování a nositelem osobních údajů.
        /// </summary>
        public ProcessingReasonKind Kind {
            get {
                return _Kind = GetPropertyValue("Kind", _Kind, IDProcessingReasonKind);
            }
            set {
                _Kind = SetProperty(_Kind, value, ref _Attributes.IDProcessingReasonKind, (value == null ? int.MinValue : value.IDProcessingReasonKind));
            }
        }

        /// <summary>Odkaz na objekt, který je nositelem osobních údajů.
        /// </summary>
        public PersonalDataHolder PersonalDataHolder {
            get {
                return _PersonalDataHolder = GetPropertyValue("PersonalDataHolder", _PersonalDataHolder, IDPersonalDataHolder);
            }
            set {
                _PersonalDataHolder = SetProperty(_PersonalDataHolder, value, ref _Attributes.IDPersonalDataHolder, (value == null ? int.MinValue : value.IDPersonalDataHolder));
            }
        }

        /// <summary>Odkaz na aktuální právní se týkající zpracování, ze které plyne právní důvod pro zpracování osobních údajů.
        /// </summary>
        public LegalTitle CurrentLegalTitle {
            get {
                return _CurrentLegalTitle = GetPropertyValue("CurrentLegalTitle", _CurrentLegalTitle, IDCurrentLegalTitle);
            }
            set {
                _CurrentLegalTitle = SetProperty(_CurrentLegalTitle, value, ref _Attributes.IDCurrentLegalTitle, (value == null ? int.MinValue : value.IDLegalTitle));
            }
        }

        /// <summary>Odkaz na původní právní se týkající zpracování, ze které plyne právní důvod pro zpracování osobních údajů.
        /// </summary>
        public LegalTitle FirstLegalTitle {
            get {
                return _FirstLegalTitle = GetPropertyValue("FirstLegalTitle", _FirstLegalTitle, IDFirstLegalTitle);
            }
            set {
                _FirstLegalTitle = SetProperty(_FirstLegalTitle, value, ref _Attributes.IDFirstLegalTitle, (value == null ? int.MinValue : value.IDLegalTitle));
            }
        }

        /// <summary>Odkaz na závislý účel.
        /// </summary>
        public AssignedProcessingReason DependsOnAssignedProcessingReason {
            get {
                return _DependsOnAssignedProcessingReason = GetPropertyValue("DependsOnAssignedProcessingReason", _DependsOnAssignedProcessingReason, IDDependsOnAssignedProcessingReason);
            }
            set {
                _DependsOnAssignedProcessingReason = SetProperty(_DependsOnAssignedProcessingReason, value, ref _Attributes.IDDependsOnAssignedProcessingReason, (value == null ? int.MinValue : value.IDAssignedProcessingReason));
            }
        }
        #endregion vazby na jiné objekty (cizí klíče a iktrnalizace)

        /// <summary>
        /// Exchange creates a missing consent through EnsureUserConsent.
        /// </summary>
        [ExchangeAttrs(true, CreateObjectMethod = "EnsureUserConsent")]
        public UserConsent UserConsent {
            get {
                return _UserConsent = GetPropertyValue("UserConsent", _UserConsent, IDUserConsent);
            }
            set {
                _UserConsent = SetProperty(_UserConsent, value, ref _Attributes.IDUserConsent, (value == null ? int.MinValue : value.IDUserConsent));
            }
        }

        /// <summary>Přiřadí novou instanci UserConsent pokud je v tomto účelu prázdná.
        /// </summary>
        public void EnsureUserConsent() {
            // The field is assigned directly, so no key is set and the property is not marked as
            // changed by this call.
            if (UserConsent == null)
                _UserConsent = new UserConsent(this._BusinessCore, this);
        }

        #endregion metody a vlastnosti přístupné EXTERNÍ části třídy předávané skrz DataLink

        #region metody a vlastnosti přístupné INTERNÍ části třídy

        protected override void SaveAttrs(bool CheckVersion) {
            bool saveUserConsentAfterParent = false;
            // Legal titles are saved before this record only when their state is UPDATED. Their
            // keys are then copied back, so the foreign key columns written by base.SaveAttrs
            // point at the saved rows.
            if (_CurrentLegalTitle != null && _CurrentLegalTitle.SaveState == EnumSaveState.UPDATED) {
                _CurrentLegalTitle.Save(CheckVersion);
                _Attributes.IDCurrentLegalTitle = SetAttrribute(ref _Attributes.IDCurrentLegalTitle, CurrentLegalTitle.IDLegalTitle);
            }
            if (_FirstLegalTitle != null && _FirstLegalTitle.SaveState == EnumSaveState.UPDATED) {
                _FirstLegalTitle.Save(CheckVersion);
                _Attributes.IDFirstLegalTitle = SetAttrribute(ref _Attributes.IDFirstLegalTitle, FirstLegalTitle.IDLegalTitle);
            }
            // The parent record is always saved first when it is loaded, so its primary key is
            // known before this row stores IDDependsOnAssignedProcessingReason.
            if (_DependsOnAssignedProcessingReason != null) {
                _DependsOnAssignedProcessingReason.Save(CheckVersion);
                _Attributes.IDDependsOnAssignedProcessingReason = SetAttrribute(ref _Attributes.IDDependsOnAssignedProcessingReason, DependsOnAssignedProcessingReason.IDAssignedProcessingReason);
            }
            if (_UserConsent != null) {
                // An existing record already has its primary key, so the consent can be saved
                // before the record itself. An inserted record still has int.MinValue as its key,
                // so its consent is saved after base.SaveAttrs.
                if (SaveState != EnumSaveState.INSERTED) {
                    _UserConsent.IDAssignedProcessingReason = IDAssignedProcessingReason;
                    _UserConsent.Save(CheckVersion);
                    _Attributes.IDUserConsent = SetAttrribute(ref _Attributes.IDUserConsent, UserConsent.IDUserConsent);
                } else
                    saveUserConsentAfterParent = true; // UserConsent needs IDAssignedProcessingReason to be already set, so we need to save it after 'base.SaveAttrs(CheckVersion)' call
            }
            // The record is written here first so that it receives its own primary key. A new
            // consent saved afterwards can then carry IDAssignedProcessingReason, and a second
            // save below stores the consent's key on this record.
            base.SaveAttrs(CheckVersion);
            if (_UserConsent != null) {
                if (saveUserConsentAfterParent) {
                    _UserConsent.IDAssignedProcessingReason = IDAssignedProcessingReason;
                    _UserConsent.Save(CheckVersion);
                    _Attributes.IDUserConsent = SetAttrribute(ref _Attributes.IDUserConsent, UserConsent.IDUserConsent);
                    // This second save is needed only for a newly inserted record. It writes back
                    // IDUserConsent, which did not exist during the first save. Without it, the
                    // stored row would keep int.MinValue as its consent key.
                    base.SaveAttrs(CheckVersion);
                }
            }
        }

        /// <summary>
        /// The consent, the parent record and both legal titles are registered as inner objects of
        /// this record.
        /// </summary>
        protected override void RegisterInnerObjects() {
            base.RegisterInnerObjects();
            RegisterInnerObject(_UserConsent);
            RegisterInnerObject(_DependsOnAssignedProcessingReason);
            RegisterInnerObject(_FirstLegalTitle);
            RegisterInnerObject(_CurrentLegalTitle);
        }

        /// <summary>
        /// Any changed linked object marks this record as UPDATED, even when its own attributes are
        /// unchanged.
        /// </summary>
        protected override EnumSaveState GetPropertiesState() {
            EnumSaveState state = base.GetPropertiesState();
            state = (WriteSinglePropertyToSaveInfos(_UserConsent, "UserConsent") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
            state = (WriteSinglePropertyToSaveInfos(_FirstLegalTitle, "FirstLegalTitle") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
            state = (WriteSinglePropertyToSaveInfos(_CurrentLegalTitle, "CurrentLegalTitle") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
            state = (WriteSinglePropertyToSaveInfos(_DependsOnAssignedProcessingReason, "DependsOnAssignedProcessingReason") == EnumSaveState.UNCHANGED ? state : EnumSaveState.UPDATED);
            return state;
        }

        internal override bool CanBeDeleted(bool import) {
            // During an import outside built import mode, records created by AUTO_INIT_LEGACY must
            // not be deleted. Every other case allows deletion.
            if (import && !_BusinessCore.BuiltImportMode) {
                if (Mean == EnumAssignMean.AUTO_INIT_LEGACY)
                    return false;
            }
            return true;
        }

        internal void FinishByRule(double maxGuaranty, ProcessingReasonRule rule) {
            FinishByRule(maxGuaranty, rule, DateTime.Now);
        }

        /// <summary>
        /// The rule may set an end date and a finishing phase, replace the legal title, or do both.
        /// Nothing happens when neither flag is set on the rule.
        /// </summary>
        internal void FinishByRule(double maxGuaranty, ProcessingReasonRule rule, DateTime startingTime) {
            // Setting as finished by rule
            if (rule.SetExpiration) {
                switch (rule.ExpirationBorder) {
                    case EnumProcessingExpirationBorder.DIRECTLY:
                        // With the DIRECTLY border, the record is invalidated straight away when
                        // the computed end is already in the past. With the GUARANTY border, it
                        // only receives a later end date.
                        ValidTo = rule.GetExpirationTime(0, startingTime);
                        Phase = EnumProcessingPhase.FINISHING2_BY_RULE;
                        if (ValidTo < DateTime.Now)
                            IsValid = false;
                        break;
                    case EnumProcessingExpirationBorder.GUARANTY:
                        // The end date is derived from the longest guaranty passed by the caller,
                        // counted from startingTime.
                        ValidTo = rule.GetExpirationTime(maxGuaranty, startingTime);
                        Phase = EnumProcessingPhase.FINISHING_BY_RULE;
                        break;
                }
            }
            if (rule.ChangeLegalTitle) {
                if (rule.NewLegalTitle != null)
                    CurrentLegalTitle = rule.NewLegalTitle;
                // A second new legal title applies only under a guaranty border with a zero
                // guaranty. That combination means the guaranty period ends immediately.
                if (Phase == EnumProcessingPhase.FINISHING_BY_RULE && rule.ExpirationBorder == EnumProcessingExpirationBorder.GUARANTY && maxGuaranty == 0) {
                    // If maxguaranty is immidiate, we can change legaltitleto other value by setting intNewLegalTitleID
                    if (rule.NewLegalTitle2 != null) {
                        CurrentLegalTitle = rule.NewLegalTitle2;
                    }
                }
            }
        }

        public DateTime GetInitExpirationTime() {
            return GetInitExpirationTime(ValidSince);
        }

        public DateTime GetInitExpirationTime(DateTime since) {
            // Expiry is computed only when the kind asks for a default expiration.
            // DateTime.MinValue means no initial expiry.
            if (!Kind.SetDefaultExpiration) return DateTime.MinValue; // If we don't have setDefaultExpiration flag, we won't compute any initial expiration time
            else if (Kind.DefaultExpiration == int.MinValue && Kind.ExpiresOn == DBEngine.DATETIME_NULL_VALUE) return DateTime.MinValue; // If the kind don't holds any expiration information too, we need to return minimum valid date
            else if (Kind.ExpiresOn > DBEngine.DATETIME_NULL_VALUE) return Kind.ExpiresOn; // If the kind holds absolute expiration time we just need to return it

            // The relative period is counted from AssignedOn, not from the since argument. For
            // example, assigned on 10 March with a period of 3 in MONTH units gives 10 June.
            DateTime AssignTime = this.AssignedOn; // Else using DefaultExpiration / ExpirationType we compute relative expiration time
            DateTime result = AssignTime;
            int relationSize = Kind.DefaultExpiration;
            // An unlisted unit leaves the result equal to AssignedOn.
            switch (Kind.ExpirationUnit) {
                case EnumExpirationUnit.DAY:
                    result = AssignTime.AddDays(relationSize);
                    break;
                case EnumExpirationUnit.HOUR:
                    result = AssignTime.AddHours(relationSize);
                    break;
                case EnumExpirationUnit.MONTH:
                    result = AssignTime.AddMonths(relationSize);
                    break;
                case EnumExpirationUnit.YEAR:
                    result = AssignTime.AddYears(relationSize);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Sets the expiration time immediately after new ProcessingReasonAssignment is created
        /// DOES NOT TOUCH- We need to obtain values from DB and this method cannot call queries while building the object
        ///   * UntilArchived
        ///   * UntilAnonymized
        /// 2016/06/16 IntroducedIn version 1.2.3926
        /// </summary>        
        /// <returns>True when value of this.IsValid, this.ValidSince or this.Phase changed. </returns>
        internal bool UpdateStateByKindSetting() {
            // The expiry, the current and first legal titles and the phase are reset from the kind
            // before validity is evaluated, because CheckValidityConditions reads ValidTo.
            ValidTo = GetInitExpirationTime();
            CurrentLegalTitle = Kind.LegalTitle;
            FirstLegalTitle = Kind.LegalTitle;
            Phase = EnumProcessingPhase.ASSIGNED;

            // The conditions are checked directly, so the current IsValid flag does not
            // short-circuit the result as it would in CheckValidity.
            EnumProcessingReasonValidity valid = CheckValidityConditions(0);
            bool IsOk = valid == EnumProcessingReasonValidity.OK_VALID;

            // Only a currently valid record can be downgraded here. A record that is already
            // invalid and fails the conditions is left as it is.
            if (!IsOk) {
                if (IsValid) {
                    // A failure caused by the parent finishes this record only when the parent is
                    // finished and the dependency mode follows the parent's end. Otherwise the
                    // record is just invalidated when the parent is invalid.
                    if (DependsOnAssignedProcessingReason != null && IsParentInvalid(valid)) {
                        // Dependency modes END and START_END are the only ones that finish this
                        // record together with its parent.
                        if (DependsOnAssignedProcessingReason.IsFinished && (Kind.DependencyMode == EnumDependencyMode.END || Kind.DependencyMode == EnumDependencyMode.START_END))
                            setIsFinished(EnumProcessingPhase.FINISHED_BY_PARENT_REASON_END);
                        else if (!DependsOnAssignedProcessingReason.IsValid)
                            IsValid = false;
                    } else {
                        // Expiry finishes the record with the EXPIRED phase. Any other own failure
                        // only clears IsValid, so the record can become valid again later.
                        switch (valid) {
                            case EnumProcessingReasonValidity.EXPIRED:
                                setIsFinished(EnumProcessingPhase.EXPIRED);
                                break;

                            default:
                                IsValid = false;
                                break;
                        }
                    }
                }
            } else {
                // Passing all conditions revalidates the record and clears a previous finish.
                // Clearing the finish also resets FinishedOn to the minimum date.
                IsValid = true;
                if(IsFinished)
                    IsFinished = false;
            }
            // The result reports whether any of the assignments above left the object in the
            // UPDATED save state. An inserted object therefore returns false even when values were
            // set.
            return (SaveState == EnumSaveState.UPDATED);
        }

        /// <summary>
        /// Returns true for validity status EnumProcessingReasonValidity.PARENTREASON_CONSENT_MISSING, EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTGIVEN or EnumProcessingReasonValidity.PARENTREASON_NOT_VALID
        /// 2016/06/16 IntroducedIn version 1.2.3926
        /// </summary>        
        private static bool IsParentInvalid(EnumProcessingReasonValidity validity) {
            switch (validity) {
                case EnumProcessingReasonValidity.PARENTREASON_CONSENT_MISSING:
                case EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTGIVEN:
                case EnumProcessingReasonValidity.PARENTREASON_CONSENT_NOTVERIFIED:
                case EnumProcessingReasonValidity.PARENTREASON_DISALLOWED_CHAIN:
                case EnumProcessingReasonValidity.PARENTREASON_EXPIRED:
                case EnumProcessingReasonValidity.PARENTREASON_NOT_VALID:
                    return true;
            }
            return false;
        }

        /// <summary>Kontroluje, zda je tento požadavek vypršelý.
        /// 2016/06/16 IntroducedIn version 1.2.3926
        /// DOES NOT TOUCH- We need to obtain values from DB and this method cannot be called while building the object
        /// </summary>        
        public bool Expired {
            get {
                // The database null value for ValidTo means no expiry, so such a record is never
                // expired.
                return ValidTo > DBEngine.DATETIME_NULL_VALUE && ValidTo < DateTime.Now;
            }
        }

        /// <summary>Creates new Consent object which is specified in form input. 
        /// 2016/06/16 IntroducedIn version 1.2.3926
        /// DOES NOT TOUCH- We need to obtain values from DB and this method cannot be called while building the object
        /// </summary>
        public void CreateNewConsent(FormConsent consent) {
            var apr = this;
            apr.UserConsent = new UserConsent(this._BusinessCore, apr);
            apr.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
            apr.UserConsent.AcquiredOn = consent.SendOn;
            apr.UserConsent.InsertedFromIP = consent.FromIP;
            // A given consent is valid at once only when the kind needs no e-mail verification.
            // Otherwise it waits in the INSERTED_UNVERIFIED phase.
            apr.UserConsent.IsValid = consent.Value && !apr.Kind.EmailVerificationRequired;
            if (consent.Value) {
                apr.UserConsent.AcquirePhase = EnumConsentAcquirePhase.INSERTED_UNVERIFIED;
                if (!apr.Kind.EmailVerificationRequired) apr.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
            } else
                apr.UserConsent.AcquirePhase = EnumConsentAcquirePhase.NOT_INSERTED;

            // The remark records the form field name and whether the box was ticked.
            if (consent.Value)
                apr.UserConsent.Remark = "Input field '" + apr.Kind.FormConsentName + "' sent and marked";
            else
                apr.UserConsent.Remark = "Input field '" + apr.Kind.FormConsentName + "' sent but not marked";
        }

        /// <summary>
        /// Applies user consent settings on saving or copying to another store
        /// 2016/09/19 IntroducedIn version 1.2.4345
        /// DOES NOT TOUCH- We need to obtain values from DB and this method cannot be called while building the object
        /// </summary>
        internal bool UpdateUserConsentByKindOnAutoAssignment() {
            bool isSavingNeeded = false;

            // When the kind grants implicit consent on automatic assignment, a missing consent is
            // created as implicit, valid and acquired now.
            if (Kind.ImplicitConsentOnAutoAssignment) {
                if (UserConsent == null) {
                    UserConsent = new UserConsent(this._BusinessCore, this);
                    UserConsent.AcquiredOn = DateTime.Now;
                    UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                    UserConsent.IsValid = true;
                    UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                    UserConsent.InsertedFromIP = String.Empty;
                    // The record becomes valid, with ValidSince set to now, only if all validity
                    // conditions pass after the implicit consent is attached.
                    if (CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID) {
                        IsValid = true;
                        ValidSince = DateTime.Now;
                    }
                    isSavingNeeded = true;
                } else if (UserConsent.ConsentType == EnumConsentType.EXPLICIT) {
                    // When no verification was sent, the old explicit consent is replaced by a new
                    // implicit one. When verification was sent, the existing consent is converted
                    // in place below.
                    if (!UserConsent.IsRevoked && !UserConsent.IsValid && !UserConsent.IsVerificationSent) {
                        UserConsent = new UserConsent(this._BusinessCore, this);
                        UserConsent.AcquiredOn = DateTime.Now;
                        UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                        UserConsent.IsValid = true;
                        UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        UserConsent.InsertedFromIP = String.Empty;
                        if (!IsValid && CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID) {
                            IsValid = true;
                            ValidSince = DateTime.Now;
                        }
                        isSavingNeeded = true;
                    } else if (!UserConsent.IsRevoked && !UserConsent.IsValid) {
                        UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        UserConsent.IsValid = true;
                        UserConsent.AcquiredOn = DateTime.Now;
                        UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                        if (!IsValid && CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID) {
                            IsValid = true;
                            ValidSince = DateTime.Now;
                        }
                        isSavingNeeded = true;
                    }
                }
            } else { // Usual state for explicitly modified kind- creating and saving empty "unverified" implicit consent
                // Without implicit consent on the kind, an unverified implicit consent is
                // cancelled, saved and detached. The record loses validity when the kind requires
                // consent.
                if (UserConsent != null && UserConsent.ConsentType == EnumConsentType.IMPLICIT && !UserConsent.IsVerified) {
                    UserConsent.IsValid = false;
                    UserConsent.AcquirePhase = EnumConsentAcquirePhase.CANCELLED;
                    UserConsent.Save();
                    UserConsent = null;
                    if (Kind.IsUserConsentRequired)
                        IsValid = false;
                    isSavingNeeded = true;
                }
            }
            // The return value tells the caller whether the record itself still needs saving.
            return isSavingNeeded;
        }
        #endregion metody a vlastnosti přístupné INTERNÍ části třídy

        #region pomocná vnitřní třída s daty pro objekt, které jsou výměnné s klientskou části infrastruktury
        /// <summary>Pomocná vnitřní třída s daty pro objekt, které jsou výměnné s klientskou části infrastruktury.
        /// </summary>
        private class AssignedProcessingReasonAttributes : BaseAttributes {

            /// <summary>získá primární klíč jako int
            /// </summary>
            public override int GetPrimaryKey() {
                return IDAssignedProcessingReason;
            }

            /// <summary>nastaví primární klíč jako int
            /// </summary>
            public override void SetPrimaryKey(int Value) {
                IDAssignedProcessingReason = Value;
            }

            /// <summary>
            /// int.MinValue marks a key that is not set. The record has no primary key until it is
            /// first saved.
            /// </summary>
            public int IDAssignedProcessingReason = int.MinValue;

            public int IDPersonalDataHolder = int.MinValue;

            public int IDProcessingReason = int.MinValue;

            public int IDProcessingReasonKind = int.MinValue;

            public int IDUserConsent = int.MinValue;

            public int IDCurrentLegalTitle = int.MinValue;

            public int IDFirstLegalTitle = int.MinValue;

            public int IDDependsOnAssignedProcessingReason = int.MinValue;

            public bool IsValid = false;

            public bool IsFinished = false;

            /// <summary>
            /// All dates start as the database null value, which the code reads as "not set".
            /// </summary>
            public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;

            public DateTime AssignedOn = DBEngine.DATETIME_NULL_VALUE;

            public DateTime ValidSince = DBEngine.DATETIME_NULL_VALUE;

            public DateTime ValidTo = DBEngine.DATETIME_NULL_VALUE;

            public DateTime FinishedOn = DBEngine.DATETIME_NULL_VALUE;

            /// <summary>
            /// Phase, Mean and Event are stored as short values and cast to their enums in the
            /// properties.
            /// </summary>
            public short Phase = 0;

            public DateTime PhaseChangedOn = DBEngine.DATETIME_NULL_VALUE;

            public short Mean = 0;

            public short Event = 0;
        }
        #endregion pomocná vnitřní třída s daty pro objekt, které jsou výměnné s klientskou části infrastruktury
    }
}
