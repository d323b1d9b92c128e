/*
 * Models one holder of personal data for the GDPR module: a persisted attribute record (type,
 * group, legacy flag, erase and verification markers) plus a lazily built collection of assigned
 * processing reasons. AddAssignedProcessingReason and EnsureProcessingReasonKindAssigned create or
 * update those assignments and work out their consent state and validity. The lookup methods read
 * the same collection. Consent e-mail verification runs in three calls that share the consents'
 * phase and timestamps: SetUserConsentsVerificationCode prepares requests,
 * MarkUserConsentsVerificationCodeAsSent moves them to waiting once sent, and
 * VerifyUserConsentsVerificationCode accepts a returned code. Saving writes the holder's own row
 * first and then the collection, and getOwner maps the holder type to its owning business object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class PersonalDataHolder : BaseBusinessObject
    {
        /// <summary>
        /// Backing field for ProcessingReasons. It stays null until the getter or
        /// CreateEmptyProcessingReasons builds it, and SaveAttrs skips saving the collection while
        /// it is null.
        /// </summary>
        AssignedProcessingReasonCollection _ProcessingReasons;

        #region Attribute readers

        /// <summary>
        /// Persisted fields of the holder. The key starts at Int32.MinValue until one is assigned,
        /// and each of the erased, marked-for-erase and verification-sent flags pairs with a
        /// timestamp that starts at DBEngine.DATETIME_NULL_VALUE.
        /// </summary>
        private class PersonalDataHolderAttributes : BaseAttributes
        {
            public override Int32 GetPrimaryKey() { return IDPersonalDataHolder; }
            public override void SetPrimaryKey(Int32 Value) { IDPersonalDataHolder = Value; }
            public Int32 IDPersonalDataHolder = Int32.MinValue;
            public Int16 HolderType = 0;
            public Boolean IsLegacy = false;

            public Boolean IsDataErased = false;
            public DateTime DataErasedOn = DBEngine.DATETIME_NULL_VALUE;

            public Boolean MarkedForErase = false;
            public DateTime MarkedForEraseOn = DBEngine.DATETIME_NULL_VALUE;

            public Boolean IsVerificationSent = false;
            public DateTime VerificationSentOn = DBEngine.DATETIME_NULL_VALUE;

            public Int32 Group = 0;
        }

        /// <summary>
        /// Hides the base field with the nested type so the properties below can reach its fields
        /// directly. CreateAttributes fills it, and the Attributes override hands the same instance
        /// to the base class.
        /// </summary>
        new PersonalDataHolderAttributes _Attributes;

        /// <summary>
        /// The type-and-group constructor writes into _Attributes straight after the base
        /// constructor returns, so it relies on this instance already existing at that point.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new PersonalDataHolderAttributes();
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        #endregion Attribute readers

        #region Конструкторы PersonalDataHolder

        public PersonalDataHolder(BusinessCore inBusinessCore, Int32 PrimaryKey)
            :
            base(inBusinessCore, PrimaryKey)
        { }

        public PersonalDataHolder(BusinessCore inBusinessCore, ObjectData Data, String Property)
            :
            base(inBusinessCore, Data, Property)
        { }

        /// <summary>
        /// Writes HolderType and Group directly into the attributes instead of going through the
        /// property setters, so these initial values do not pass through SetAttrribute.
        /// </summary>
        public PersonalDataHolder(BusinessCore inBusinessCore, EnumPersonalDataHolderType holderType, Int32 group)
            :
            base(inBusinessCore)
        {
            _Attributes.HolderType = (Int16)holderType;
            _Attributes.Group = group;
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Unlike the other getters, this one reads the key without calling CheckAttributes first.
        /// </summary>
        public Int32 IDPersonalDataHolder { get { return _Attributes.GetPrimaryKey(); } }

        /// <summary>
        /// Stored as Int16, so the enum value is narrowed on set and cast back on get.
        /// </summary>
        public EnumPersonalDataHolderType HolderType
        {
            get { CheckAttributes(); return (EnumPersonalDataHolderType)_Attributes.HolderType; }
            set { _Attributes.HolderType = SetAttrribute(ref _Attributes.HolderType, (Int16)value); }
        }

        /// <summary>
        /// Set only through the constructor. getOwner treats any value above zero as a request for
        /// grouped handling.
        /// </summary>
        public Int32 Group
        {
            get { CheckAttributes(); return _Attributes.Group; }
            private set { _Attributes.Group = SetAttrribute(ref _Attributes.Group, value); }
        }

        public Boolean IsDataErased
        {
            get { CheckAttributes(); return _Attributes.IsDataErased; }
            set { _Attributes.IsDataErased = SetAttrribute(ref _Attributes.IsDataErased, value); }
        }

        public DateTime DataErasedOn
        {
            get { CheckAttributes(); return _Attributes.DataErasedOn; }
            set { _Attributes.DataErasedOn = SetAttrribute(ref _Attributes.DataErasedOn, value); }
        }

        public Boolean MarkedForErase
        {
            get { CheckAttributes(); return _Attributes.MarkedForErase; }
            set { _Attributes.MarkedForErase = SetAttrribute(ref _Attributes.MarkedForErase, value); }
        }

        public DateTime MarkedForEraseOn
        {
            get { CheckAttributes(); return _Attributes.MarkedForEraseOn; }
            set { _Attributes.MarkedForEraseOn = SetAttrribute(ref _Attributes.MarkedForEraseOn, value); }
        }

        public Boolean IsVerificationSent
        {
            get { CheckAttributes(); return _Attributes.IsVerificationSent; }
            set { _Attributes.IsVerificationSent = SetAttrribute(ref _Attributes.IsVerificationSent, value); }
        }

        public DateTime VerificationSentOn
        {
            get { CheckAttributes(); return _Attributes.VerificationSentOn; }
            set { _Attributes.VerificationSentOn = SetAttrribute(ref _Attributes.VerificationSentOn, value); }
        }

        public Boolean IsLegacy
        {
            get { CheckAttributes(); return _Attributes.IsLegacy; }
            set { _Attributes.IsLegacy = SetAttrribute(ref _Attributes.IsLegacy, value); }
        }

        /// <summary>
        /// Built on first read with the name "ProcessingReasons" and this holder as parent. The
        /// setter replaces the collection outright; setting null makes the next read build a fresh
        /// one.
        /// </summary>
        [ExchangeAttrs(true, "PersonalDataHolder")]
        public AssignedProcessingReasonCollection ProcessingReasons
        {
            get
            {
                if (_ProcessingReasons == null)
                {
                    _ProcessingReasons = new AssignedProcessingReasonCollectionForDataHolder(_BusinessCore, "ProcessingReasons", this);
                }
                return _ProcessingReasons;
            }
            set
            {
                _ProcessingReasons = value;
            }
        }

        #endregion Свойства

        /// <summary>
        /// Returns the assignment of reasonKind's processing reason for this holder and never
        /// returns null. If a matching assignment exists, it is reused, and a pending consent may
        /// be completed from the form. Otherwise a new one is built, its legal titles, mean, event
        /// and expiry are set, its consent is worked out from the kind's implicit and explicit
        /// rules and from the form, and it is added to the collection.
        /// </summary>
        public AssignedProcessingReason AddAssignedProcessingReason(ProcessingReasonKind reasonKind,
                                        FormConsent consent, EnumAssignMean mean, DataInputEventEnum inputEvent)
        {
            // True only for one of the three AUTO_* means combined with an UNKNOWN event. For
            // example, AUTO_NORMAL arriving with a concrete form event is handled like a form or
            // manual assignment when consent is decided below.
            Boolean isAutoAssignmentMean =
                (mean == EnumAssignMean.AUTO_INIT_LEGACY ||
                mean == EnumAssignMean.AUTO_LEGACY ||
                mean == EnumAssignMean.AUTO_NORMAL) &&
                inputEvent == DataInputEventEnum.UNKNOWN;

            AssignedProcessingReason foundReason = null;
            // Matches on the processing reason ID, not the kind ID, so a different kind of the
            // same reason counts as already present. Only the first match is considered.
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IDProcessingReason == reasonKind.IDProcessingReason &&
                    ar.IDPersonalDataHolder == this.IDPersonalDataHolder)
                {
                    // When this flag is set, the old assignment is removed instead of reused,
                    // foundReason stays null, and the branch below builds a fresh assignment.
                    Boolean isConsolidating = false;
                    // nesmi se konsolidovat zpracovani na zaklade legacy udaju s daty noveho procesingReason.
                    if (mean == EnumAssignMean.AUTO_LEGACY &&
                        (ar.Mean == EnumAssignMean.AUTO_INIT_LEGACY ||
                         ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY ||
                         ar.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN))
                    {
                        isConsolidating = true;
                    }

                    if (!isConsolidating)
                        foundReason = ar;
                    else
                        ProcessingReasons.Remove(ar);
                    break;
                }
            }

            if (foundReason == null)
            {
                // If the object built from the kind reports another kind ID, it is taken out of
                // the collection and replaced by a blank assignment whose reason, kind and holder
                // are set by hand, so the result carries the requested kind.
                foundReason = new AssignedProcessingReason(_BusinessCore, this, reasonKind, true);
                if (foundReason.IDProcessingReasonKind != reasonKind.IDProcessingReasonKind)
                {
                    ProcessingReasons.Remove(foundReason);
                    foundReason = new AssignedProcessingReason(_BusinessCore);
                    foundReason.Reason = reasonKind.ProcessingReason;
                    foundReason.Kind = reasonKind;
                    foundReason.PersonalDataHolder = this;
                }
                // Both legal titles start from the kind's title.
                foundReason.FirstLegalTitle = reasonKind.LegalTitle;
                foundReason.CurrentLegalTitle = reasonKind.LegalTitle;
                foundReason.AssignedOn = DateTime.Now;
                foundReason.Mean = mean;
                foundReason.Event = inputEvent;
                if (reasonKind.IsUserConsentRequired)
                {
                    // The kind's normal implicit setting applies, except on automatic assignment,
                    // where ImplicitConsentOnAutoAssignment decides. For example, a kind that is
                    // explicit for forms but implicit on auto assignment gets implicit consent
                    // when assigned automatically.
                    Boolean reallyImplicit = reasonKind.IsConsentImplicit;
                    if (isAutoAssignmentMean)
                        reallyImplicit = reasonKind.ImplicitConsentOnAutoAssignment;

                    if (!isAutoAssignmentMean ||
                        reallyImplicit) //implicitni souhlas se uklada i pri initial assignment
                        foundReason.UserConsent = new UserConsent(_BusinessCore, foundReason);
                    else if (foundReason.UserConsent != null && !foundReason.UserConsent.IsValid)
                        // kvuli moznym starym datum je treba stary nevalidni souhlas smazat, jinak vznikne pri nekonzistentnich datech validni zaznam a dupl constraint
                        foundReason.UserConsent = null;

                    // UserConsent is non-null here, because the condition above creates one
                    // whenever reallyImplicit holds. Without e-mail verification the consent is
                    // ACQUIRED and valid at once. With verification it stays INSERTED_UNVERIFIED
                    // and invalid, so the reason ends up WAITING_FOR_CONSENT below.
                    if (reallyImplicit)
                    {
                        foundReason.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        foundReason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.INSERTED_UNVERIFIED;

                        if (!foundReason.Kind.EmailVerificationRequired)
                            foundReason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;

                        foundReason.UserConsent.AcquiredOn = DateTime.Now;
                        foundReason.UserConsent.InsertedFromIP = "";
                        foundReason.UserConsent.IsValid = !foundReason.Kind.EmailVerificationRequired;
                        // The IP comes from the form when a form consent object was supplied;
                        // otherwise it stays empty.
                        if (consent != null) 
                            foundReason.UserConsent.InsertedFromIP = consent.FromIP;
                        // The remark records whether the implicit consent came from automatic
                        // assignment or from the named input event.
                        String remark = "implicitní";

                        if (isAutoAssignmentMean)
                            remark += " při automatickém přiřazení";
                        else
                            remark += " při události " + inputEvent.ToString();
                        foundReason.UserConsent.Remark = remark;
                    }
                    else
                    {
                        // Explicit consent. A consent value the form actually sent creates a new
                        // consent. Otherwise an existing consent object is marked NOT_INSERTED and
                        // invalid, and the remark tells apart a field missing from the form
                        // (consent null) from a field the form did not send. On automatic explicit
                        // assignment no consent object may exist, and then nothing is marked.
                        if (consent != null && consent.Send)
                        {
                            foundReason.CreateNewConsent(consent);
                        }
                        else
                        {
                            if (foundReason.UserConsent != null)
                            {
                                foundReason.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
                                if (consent == null)
                                    foundReason.UserConsent.Remark = "Input field '" + reasonKind.FormConsentName + "' not found in form";
                                else
                                    foundReason.UserConsent.Remark = "Input field '" + reasonKind.FormConsentName + "' not sent";
                                foundReason.UserConsent.AcquirePhase = EnumConsentAcquirePhase.NOT_INSERTED;
                                foundReason.IsValid = false;
                                foundReason.UserConsent.IsValid = false;
                                foundReason.UserConsent.InsertedFromIP = "";
                            }
                        }
                    }

                    // Final state for consent-required kinds. A valid consent makes the reason
                    // ASSIGNED and valid, and ValidSince is stamped only if the reason was not
                    // valid before. Any other case leaves it invalid and WAITING_FOR_CONSENT.
                    if (foundReason.UserConsent != null && foundReason.UserConsent.IsValid)
                    {
                        if (!foundReason.IsValid)
                        {
                            foundReason.IsValid = true;
                            foundReason.ValidSince = DateTime.Now;
                        }
                        foundReason.Phase = EnumProcessingPhase.ASSIGNED;
                    }
                    else
                    {
                        foundReason.IsValid = false;
                        foundReason.Phase = EnumProcessingPhase.WAITING_FOR_CONSENT;
                    }
                }
                else
                {
                    // Kinds that need no consent are valid from the moment of assignment.
                    foundReason.IsValid = true;
                    foundReason.ValidSince = DateTime.Now;
                }

                // The expiry is set only for kinds that define one. Otherwise ValidTo keeps
                // whatever the new assignment started with.
                if (reasonKind.IsExpirationSet)
                    foundReason.ValidTo = foundReason.GetInitExpirationTime();

                ProcessingReasons.Add(foundReason);
            }
            else // reason byl nalezen
            {
                // An existing assignment changes only when it is still invalid, its kind needs
                // consent, and the form sent a positive value. A missing consent is then created,
                // while an invalid existing one is replaced only if the form carries a non-empty
                // IP. In every case that passes this outer test, the reason is marked valid and
                // ValidSince is reset, even when the existing consent was kept. Assignments that
                // are already valid are returned untouched.
                if (!foundReason.IsValid &&
                    foundReason.Kind.IsUserConsentRequired &&
                    consent != null &&
                    consent.Send &&
                    consent.Value)
                {
                    if (foundReason.UserConsent == null)
                    {
                        foundReason.CreateNewConsent(consent);
                        foundReason.Phase = EnumProcessingPhase.ASSIGNED;
                    }
                    else
                    {
                        if (!foundReason.UserConsent.IsValid && !String.IsNullOrEmpty(consent.FromIP))
                        {
                            foundReason.CreateNewConsent(consent);
                            foundReason.Phase = EnumProcessingPhase.ASSIGNED;
                        }
                    }
                    foundReason.IsValid = true;
                    foundReason.ValidSince = DateTime.Now;
                }
            }
            return foundReason;
        }

        #region Nad kolekcí

        /// <summary>
        /// Saves the holder's own row through the base class first, then the reason collection with
        /// the same version check.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            if (_ProcessingReasons != null)
                _ProcessingReasons.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// A change anywhere in the reason collection upgrades the result to UPDATED. For example,
        /// a base UNCHANGED with a changed collection gives UPDATED, and an unchanged collection
        /// keeps whatever the base reported.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState handyState = base.GetPropertiesState();
            handyState = WriteCollectionToSaveInfos(_ProcessingReasons, "ProcessingReasons")
                            == EnumSaveState.UNCHANGED ? handyState : EnumSaveState.UPDATED;
            return handyState;
        }

        /// <summary>
        /// Registers the reason collection as an inner object after the base registrations.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            RegisterInnerCollection(_ProcessingReasons);
        }

        /// <summary>
        /// True only when the first assignment of this kind is currently OK_VALID.
        /// </summary>
        public Boolean HasValidProcessingReasonKind(ProcessingReasonKind kind)
        {
            AssignedProcessingReason foundReason = GetValidProcessingReasonKind(kind);
            return (foundReason != null);
        }
        /// <summary>
        /// The first assignment with a matching kind ID decides the result. If that one is not
        /// OK_VALID, null is returned without looking at later matches.
        /// </summary>
        public AssignedProcessingReason GetValidProcessingReasonKind(ProcessingReasonKind kind)
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IDProcessingReasonKind == kind.IDProcessingReasonKind)
                {
                    EnumProcessingReasonValidity validity = ar.CheckValidity();
                    if (validity == EnumProcessingReasonValidity.OK_VALID)
                        return ar;
                    else
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Same rule as GetValidProcessingReasonKind, but matched on the processing reason ID, so
        /// any kind of that reason can satisfy it.
        /// </summary>
        public AssignedProcessingReason GetValidProcessingReason(ProcessingReason reason)
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IDProcessingReason == reason.IDProcessingReason)
                {
                    EnumProcessingReasonValidity validity = ar.CheckValidity();
                    if (validity == EnumProcessingReasonValidity.OK_VALID)
                        return ar;
                    else
                        return null;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first assignment with this kind ID regardless of validity, or null.
        /// </summary>
        public AssignedProcessingReason FindReason(ProcessingReasonKind kind)
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IDProcessingReasonKind == kind.IDProcessingReasonKind)
                {
                    return ar;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first assignment of this processing reason regardless of kind or validity,
        /// or null.
        /// </summary>
        public AssignedProcessingReason FindReason(ProcessingReason reason)
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IDProcessingReason == reason.IDProcessingReason)
                {
                    return ar;
                }
            }
            return null;
        }
        /// <summary>
        /// The code comparison ignores case, so "abc" finds a reason whose code is "ABC".
        /// </summary>
        public AssignedProcessingReason FindReason(String processingReasonCode)
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (String.Compare(ar.Reason.Code, processingReasonCode, true) == 0)
                {
                    return ar;
                }
            }
            return null;
        }

        //vraci true kdyz existuje nejaky nepotvrzeny souhlas
        public Boolean HasUnverifiedConsents(String verifyHash, Boolean withWaiting, Boolean withRevoked)
        {
            // Only assignments that are not finished, not expired, and whose kind needs both
            // consent and e-mail verification are examined. A missing consent counts as unverified
            // straight away.
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (!ar.IsFinished && ar.Kind.IsUserConsentRequired &&
                    ar.Kind.EmailVerificationRequired && !ar.Expired)
                {
                    if (ar.UserConsent != null)
                    {
                        Boolean check = true;
                        // Revoked consents are skipped unless withRevoked is set.
                        if (!withRevoked && ar.UserConsent.IsRevoked)
                            check = false;
                        // Unless withWaiting is set, a consent whose request was sent and is still
                        // inside the waiting window is skipped. For example, with
                        // ConfirmationWaitingDays 3, a request sent one day earlier is skipped;
                        // one sent four days earlier is checked.
                        if (!withWaiting && ar.UserConsent.IsVerificationSent &&
                            ar.UserConsent.AcquirePhase == EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION &&
                             ar.UserConsent.VerificationSentOn.AddDays(_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays) > DateTime.Now)
                            check = false;
                        if (check)
                        {
                            // A consent that is not verified against the given hash makes the
                            // whole answer true.
                            if (!ar.UserConsent.IsVerifiedAgainst(verifyHash))
                            {
                                return true;
                            }
                        }
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the same filter as HasUnverifiedConsents, but reports only assignments that have no
        /// consent object at all.
        /// </summary>
        public Boolean HasMissingConsents()
        {
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (!ar.IsFinished && ar.Kind.IsUserConsentRequired &&
                    ar.Kind.EmailVerificationRequired && !ar.Expired)
                {
                    if (ar.UserConsent == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Among OK_VALID assignments, keeps the one with the greatest ValidTo seen so far. A valid
        /// assignment without an end date returns at once, unless it depends on another assignment
        /// in END or START_END mode whose ValidTo is not earlier than the current maximum; in that
        /// case the scan continues.
        /// </summary>
        public AssignedProcessingReason GetLastValidReason()
        {
            DateTime maxValidTo = DateTime.MinValue;
            AssignedProcessingReason result = null;
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.CheckValidity() == EnumProcessingReasonValidity.OK_VALID)
                {
                    if (ar.ValidTo > maxValidTo)
                    {
                        maxValidTo = ar.ValidTo;
                        result = ar;
                    }
                    if (ar.ValidTo == DBEngine.DATETIME_NULL_VALUE)
                    {
                        if (ar.DependsOnAssignedProcessingReason == null ||
                            (ar.Kind.DependencyMode != EnumDependencyMode.END &&
                            ar.Kind.DependencyMode != EnumDependencyMode.START_END) ||
                            ar.DependsOnAssignedProcessingReason.ValidTo < maxValidTo)
                        {
                            result = ar;
                            return result;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Picks, among assignments whose conditions report CONSENT_NOTVERIFIED, the one whose
        /// consent was created most recently. minCreated holds the latest CreatedOn seen so far,
        /// and assignments without a consent are skipped.
        /// </summary>
        public AssignedProcessingReason GetLastReasonWaitingForConsent()
        {
            DateTime minCreated = DateTime.MinValue;
            AssignedProcessingReason result = null;
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.CheckValidityConditions(0) == EnumProcessingReasonValidity.CONSENT_NOTVERIFIED)
                {
                    if (ar.UserConsent != null && ar.UserConsent.CreatedOn > minCreated)
                    {
                        result = ar;
                        minCreated = ar.UserConsent.CreatedOn;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when a CONSENT_NOTVERIFIED assignment has a verification request sent
        /// within ConfirmationWaitingDays. It also returns true when such an assignment has no
        /// consent yet, needs e-mail verification, and sending is deferred by the flag matching
        /// this holder: LegacySendingRequestDefer for legacy holders, SendingRequestDefer
        /// otherwise.
        /// </summary>
        [Obsolete("Zastaralá, ale správná detekce - nově používat ExistAnyNonFinichedReasons")]
        public Boolean ExistReasonWaitingForVerification(Int32 ConfirmationWaitingDays, Boolean SendingRequestDefer, Boolean LegacySendingRequestDefer)
        {
            DateTime nowDate = DateTime.MinValue;
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.CheckValidityConditions(0) == EnumProcessingReasonValidity.CONSENT_NOTVERIFIED)
                {
                    Boolean check = false;

                    if (ar.UserConsent != null &&
                    ar.UserConsent.IsVerificationSent && ar.UserConsent.VerificationSentOn != null && ar.UserConsent.VerificationSentOn.AddDays(ConfirmationWaitingDays) > DateTime.Now)
                        check = true;

                    if (check)
                    {
                        return true;
                    }

                    if (ar.UserConsent == null && ar.Kind.EmailVerificationRequired && ((IsLegacy == true && LegacySendingRequestDefer == true) || (IsLegacy == false && SendingRequestDefer == true)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //vraci true pokud existuje aspon jeden reason ktery neni finished
        public Boolean ExistAnyNonFinishedReasons()
        {
            DateTime nowDate = DateTime.MinValue;
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                if (ar.IsFinished == false)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Manual assignment passes no form consent and an UNKNOWN event, so a consent-required
        /// explicit kind ends up waiting for consent.
        /// </summary>
        public Boolean EnsureProcessingReasonKindAssignedManual(String reasonCode, String processingReasonKindUID)
        {
            return EnsureProcessingReasonKindAssigned(reasonCode, processingReasonKindUID, null, EnumAssignMean.MANUAL, DataInputEventEnum.UNKNOWN);
        }

        /// <summary>
        /// Adds the kind only when no assignment with the reason code exists yet, matched ignoring
        /// case. It returns false when one is already present, and true once the kind has been
        /// loaded by UID within the current user's nest and assigned.
        /// </summary>
        public Boolean EnsureProcessingReasonKindAssigned(String reasonCode, String processingReasonKindUID,
                                        FormConsent consent, EnumAssignMean mean, DataInputEventEnum inputEvent)
        {
            AssignedProcessingReason ar = FindReason(reasonCode);
            if (ar == null)
            {
                ProcessingReasonKind processingReasonKind = new ProcessingReasonKind(_BusinessCore, processingReasonKindUID, _BusinessCore.UserSession.UserNest.IDNest, true);
                if (processingReasonKind != null)
                {
                    // The form consent is passed on; without one, consent-required explicit kinds
                    // end up waiting for consent.
                    ar = AddAssignedProcessingReason(processingReasonKind, consent, mean, inputEvent);
                    return (ar != null);
                }
            }
            return false;
        }
        /// <summary>
        /// Removes the first assignment with the code and returns true. With
        /// onlyWhenConsentMissing, a consent-required assignment holding a valid consent is kept
        /// and false is returned. An unknown code also gives false.
        /// </summary>
        public Boolean RemoveProcessingReason(String reasonCode, Boolean onlyWhenConsentMissing)
        {
            AssignedProcessingReason ar = FindReason(reasonCode);
            if (ar != null)
            {
                Boolean allow = true;
                if (onlyWhenConsentMissing)
                {
                    if (ar.Kind.IsUserConsentRequired)
                    {
                        if (ar.UserConsent != null && ar.UserConsent.IsValid)
                        {
                            allow = false;
                        }
                    }
                }
                if (allow)
                {
                    ProcessingReasons.Remove(ar);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks a returned verification code against the consents of all assignments (null codes)
        /// or only of those listed. The list is compared with exact, case-sensitive codes. Each
        /// selected consent first gets a log item, so every attempt is logged. A revoked consent,
        /// an unknown code or an expired waiting period throws and stops the loop, leaving earlier
        /// assignments already updated. Returns true if at least one consent was verified.
        /// </summary>
        public Boolean VerifyUserConsentsVerificationCode(String Code, String[] processingReasonCodes, String fromIP)
        {
            Boolean verified = false;

            Boolean verifyAll = processingReasonCodes == null;
            for (Int32 i = 0; i < ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = ProcessingReasons[i];
                Boolean verifyThis = false;
                if (processingReasonCodes != null)
                    verifyThis = Array.IndexOf(processingReasonCodes, ar.Reason.Code) >= 0;
                if (ar.UserConsent != null && (verifyAll || verifyThis))
                {
                    LogDataProcessing log = ar.UserConsent.AddLogItem();

                    if (!ar.UserConsent.IsRevoked)
                    {
                        UserConsentRequest request = ar.UserConsent.FindConsentRequest(Code);
                        if (request != null)
                        {
                            // A waiting period of zero disables this check. With 7 days and a
                            // request sent on the 1st, verification on the 9th is rejected.
                            if (_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays > 0 &&
                                ar.UserConsent.VerificationSentOn.AddDays(_BusinessCore.GDPRBasicSetting.ConfirmationWaitingDays) < DateTime.Now)
                            {
                                log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_EXPIRED;
                                log.Message = "ODMITNUTO overeni souhlasu kvuli expiraci. Overovano z IP: " + fromIP + ", kod: '" + Code + "', text souhlasu: (IDConsentText=" + request.IDConsentText + ") " + request.ConsentText.Text;
                                throw new EWaitingPeriodExpired();
                            }
                            // On success the consent becomes verified, ACQUIRED and valid, with
                            // the verifying IP and time recorded.
                            ar.UserConsent.IsVerified = true;
                            ar.UserConsent.VerifiedFromIP = fromIP;
                            ar.UserConsent.AcquiredOn = DateTime.Now;
                            ar.UserConsent.AcquirePhase = EnumConsentAcquirePhase.ACQUIRED;
                            verified = true;

                            log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATED;
                            log.Message = "PRIJATO overeni souhlasu z IP: " + fromIP +
                                            ", kod: '" + Code + "', text souhlasu: (IDConsentText=" + request.IDConsentText + ") "
                                            + request.ConsentText.Text;

                            // The code and consent text are copied from the matched request, so
                            // the consent records exactly what the user confirmed.
                            ar.UserConsent.VerificationCode = request.Code;
                            ar.UserConsent.ConsentText = request.ConsentText;

                            ar.UserConsent.IsValid = true;
                            if (ar.Phase == EnumProcessingPhase.WAITING_FOR_CONSENT)
                                ar.Phase = EnumProcessingPhase.ASSIGNED;
                            //overeni souhlasu musi aplikovat validaci i na objekt
                            if (ar.CheckValidityConditions(0) == EnumProcessingReasonValidity.OK_VALID)
                            {
                                ar.IsValid = true;
                                ar.ValidSince = DateTime.Now;
                            }
                        }
                        else
                        {
                            log.Message = "SELHALO overeni souhlasu z IP: " + fromIP + ", kod: '" + Code + "'";
                            log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_FAILED;
                            throw new EInvalidCheckCode();
                        }
                    }
                    else
                    {
                        log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_FAILED;
                        log.Message = "SELHALO overeni souhlasu, souhlas byl drive revokovan. Overovano z IP: " + fromIP + ", kod: '" + Code + "'";
                        throw new EConsentRevokedException();
                    }
                }
            }
            // When nothing was verified, a standalone log entry is saved immediately. A save
            // failure is written to the database log instead of being thrown.
            if (!verified)
            {
                LogDataProcessing log = new LogDataProcessing(_BusinessCore);
                try
                {
                    log.PersonalDataHolder = this;
                    String by = String.Empty;
                    if (processingReasonCodes != null)
                        by = ", duvody: " + String.Join(",", processingReasonCodes);
                    log.Message = "NENALEZEN duvod zpracovani se souhlasem k overeni. Overovano z IP: " + fromIP + ", kod: '" + Code + "'" + by;
                    log.Save();
                }
                catch (Exception ex)
                {
                    _BusinessCore.LogToDB("ERROR saving LogDataProcessing item: " + ex.Message + ", msg: " + log.Message,
                                            ex.ToString() + ", IDPersonalDataHolder=" + IDPersonalDataHolder.ToString());
                }
            }
            return verified;
        }
        /// <summary>
        /// Prepares verification requests for the listed assignments, or, when the list is null,
        /// for those whose kind needs e-mail verification and whose consent is missing or not
        /// verified against emailHash. Listed assignments are prepared even if already verified.
        /// Codes are compared upper-cased, so list entries must be upper-case to match. Each
        /// selected consent gets the new request and the hash, is reset to invalid, unverified and
        /// PREPARED_FOR_SEND_VERIFICATION, and receives a log item.
        /// </summary>
        public void SetUserConsentsVerificationCode(String emailHash, String Code, String[] processingReasonCodes, UserConsentText consentText)
        {
            PersonalDataHolder dataHolder = this;
            Boolean verifyAll = processingReasonCodes == null;
            for (Int32 i = 0; i < dataHolder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = dataHolder.ProcessingReasons[i];
                Boolean verifyThis = false;
                if (processingReasonCodes != null)
                {
                    verifyThis = Array.IndexOf(processingReasonCodes, ar.Reason.Code.ToUpper()) >= 0;
                }
                if ((verifyThis || (verifyAll && ar.Kind.EmailVerificationRequired)) &&
                    (ar.UserConsent == null || !verifyAll || !ar.UserConsent.IsVerifiedAgainst(emailHash)))
                {
                    // A missing consent is created, with its type taken from the kind's implicit
                    // setting.
                    if (ar.UserConsent == null)
                    {
                        ar.UserConsent = new UserConsent(_BusinessCore, ar);
                        if (ar.Kind.IsConsentImplicit)
                            ar.UserConsent.ConsentType = EnumConsentType.IMPLICIT;
                        else
                            ar.UserConsent.ConsentType = EnumConsentType.EXPLICIT;
                    }

                    Boolean repeat = false;
                    // A consent already marked as sent and unchanged since loading is flagged as
                    // repeated, and this is noted in the log.
                    if (ar.UserConsent.IsVerificationSent && ar.UserConsent.SaveState == EnumSaveState.UNCHANGED)
                    {
                        if (ar.UserConsent.VerificationSentOn < DateTime.Now.AddMinutes(-10))
                        {
                            // repeat nastaveni nema vliv, protoze sentStatus se neulozi, metoda probiha az po ulozeni v rozcestniku
                        }
                        ar.UserConsent.Repeated = 1;
                        repeat = true;
                    }
                    // The send time is stamped only for the first request, so the waiting window
                    // used by HasUnverifiedConsents and VerifyUserConsentsVerificationCode counts
                    // from the first send, not from a repeat.
                    if (!ar.UserConsent.IsVerificationSent)
                        ar.UserConsent.VerificationSentOn = DateTime.Now;

                    ar.UserConsent.AddRequest(Code, consentText);

                    ar.UserConsent.VerifiedEmail = emailHash;
                    ar.UserConsent.IsValid = false;
                    ar.UserConsent.IsVerified = false;
                    ar.UserConsent.AcquirePhase = EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION;

                    LogDataProcessing log = ar.UserConsent.AddLogItem();
                    log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_REQUEST_PREPARED;
                    log.Message = "Vytvoren novy pozadavek na overeni s kodem '" + Code + "'";
                    if (repeat)
                        log.Message += ", opakovana zadost";
                    if (consentText != null)
                        log.Message += ", text souhlasu: (IDConsentText=" + consentText.IDConsentText + ") " + consentText.Text;
                }
            }
        }

        /// <summary>
        /// Runs after sending, with the time preparation began. Only consents that are still
        /// PREPARED_FOR_SEND_VERIFICATION, not yet flagged as sent, and stamped at or after
        /// preparingStart move to WAITING_FOR_VERIFICATION. For example, with preparingStart at
        /// 10:00, a consent prepared at 10:01 is marked and one prepared at 09:50 is not. Repeated
        /// requests are already flagged as sent, so they fail this test and keep their phase.
        /// </summary>
        public void MarkUserConsentsVerificationCodeAsSent(DateTime preparingStart)
        {
            PersonalDataHolder dataHolder = this;
            Boolean saveDate = false;
            for (Int32 i = 0; i < dataHolder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason ar = dataHolder.ProcessingReasons[i];
                if (ar.UserConsent != null && ar.UserConsent.AcquirePhase == EnumConsentAcquirePhase.PREPARED_FOR_SEND_VERIFICATION)
                {
                    if (!ar.UserConsent.IsVerificationSent && ar.UserConsent.VerificationSentOn >= preparingStart)
                    {
                        // Only an invalid assignment is put back to waiting for consent; a valid
                        // one keeps its phase.
                        if (!ar.IsValid)
                            ar.Phase = EnumProcessingPhase.WAITING_FOR_CONSENT;
                        ar.UserConsent.AcquirePhase = EnumConsentAcquirePhase.WAITING_FOR_VERIFICATION;
                        ar.UserConsent.IsVerificationSent = true;

                        LogDataProcessing log = ar.UserConsent.AddLogItem();
                        log.Type = LogDataProcessing.EnumLogDataProcessingType.CONSENT_VALIDATION_SENT;
                        log.Message = "Odeslan pozadavek na overeni ";

                        // Lists every request code of the consent, comma-separated, in the log
                        // message.
                        String codes = String.Empty;
                        for (Int32 j = 0; j < ar.UserConsent.ConfirmationRequests.Count; j++)
                        {
                            UserConsentRequest consentRequest = ar.UserConsent.ConfirmationRequests[j] as UserConsentRequest;
                            if (!String.IsNullOrEmpty(codes))
                                codes += ", ";
                            codes += consentRequest.Code;
                        }

                        log.Message += ", codes: " + codes;

                        saveDate = true;
                    }
                }
            }
            // When something was marked, the holder's flag and date are set only the first time.
            // When nothing was marked but the holder was already flagged, only its date is
            // refreshed to now.
            if (saveDate)
            {
                if (!dataHolder.IsVerificationSent)
                {
                    dataHolder.IsVerificationSent = true;
                    dataHolder.VerificationSentOn = DateTime.Now;
                }
            }
            else
            {
                if (dataHolder.IsVerificationSent)
                {
                    dataHolder.VerificationSentOn = DateTime.Now;
                }
            }
        }
        #endregion

        #region Owner
        /// <summary>
        /// Maps the holder type to its owning object and passes Group &gt; 0 as the grouping flag.
        /// Newsletter registrations are created by name from the MailModule assembly with the same
        /// three constructor arguments, and are returned only if they implement IPersonalDataOwner.
        /// Any other type gives null.
        /// </summary>
        internal IPersonalDataOwner getOwner()
        {
            Boolean doGroup = (Group > 0);
            switch (this.HolderType)
            {
                case EnumPersonalDataHolderType.ACCOUNT:
                    return new Account(_BusinessCore, this, doGroup);

                case EnumPersonalDataHolderType.ORDER:
                    return new Order(_BusinessCore, this, doGroup);

                case EnumPersonalDataHolderType.NEWSLETTERREGISTRATION:
                    // managed v modulu MailModule
                    Object[] parms = { _BusinessCore, this, doGroup };
                    ObjectHandle iunknown = Activator.CreateInstance("MailModule", "NewsEmail", false,
                        BindingFlags.Public | BindingFlags.Instance, null, parms, null, null);
                    BaseBusinessObject newsEmail = ((BaseBusinessObject)iunknown.Unwrap());
                    if (newsEmail is IPersonalDataOwner)
                        return (IPersonalDataOwner)newsEmail;
                    break;
            }

            return null;
        }

        /// <summary>
        /// Creates an empty collection flagged ManuallyFilled, but only if none exists. Any earlier
        /// read of ProcessingReasons has already built one, so this must run before the first read
        /// to have an effect.
        /// </summary>
        public void CreateEmptyProcessingReasons()
        {
            if (_ProcessingReasons == null)
            {
                _ProcessingReasons = new AssignedProcessingReasonCollectionForDataHolder(_BusinessCore, "AssignedReasons", this);
                this._ProcessingReasons.ManuallyFilled = true;
            }
        }

        #endregion //Owner
    }
}
