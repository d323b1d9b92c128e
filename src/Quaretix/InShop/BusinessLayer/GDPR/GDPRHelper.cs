/*
 * Decides which GDPR processing reasons are attached to the personal data holders of accounts,
 * orders and other data owners, and keeps those reasons in step with the configured reason kinds
 * and with order states. Event-driven assignment checks each kind against the input event, the
 * submitted form consents and any account-level dependency, then adds it with the ONEVENT mean.
 * Auto-assignment selects kinds for a phase and its main variant, adds missing reasons, refreshes
 * existing ones and removes or invalidates leftovers according to UpdateReasonOptions. Order state
 * changes run each kind's rules to finish or restore reasons, and further helpers list consent
 * names, detect legacy rows in the database and revoke consents.
 */
using System;
using System.Collections.Generic;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.GDPR;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    /// <summary>
    /// Has no fields, so all shared data lives in the PersonalDataHolder.ProcessingReasons lists
    /// passed in, which several methods here add to, update and remove from. Callers decide when
    /// changes are saved.
    /// </summary>
    public class GDPRHelper
    {
        #region Asigning reasons on events

        /// <summary>
        /// Assign processing reason on order input event.
        /// </summary>
        /// <param name="order">Order where to assign</param>
        /// <param name="inputEvent">Event on which it is assigned</param>
        /// <param name="core">BusinessCore</param>
        /// <param name="consents">User GDPR on-line consents</param>
        public static void AssignProcessingReasons(Order order, DataInputEventEnum inputEvent,
                                                   BusinessCore core, List<FormConsent> consents)
        {
            // The main holder is always processed and the auxiliary holder only when the order
            // reports aux data. Both use the same event and consent list, but ORDER and ORDER_AUX
            // select separate sets of reason kinds. The internal order overload resolves account
            // dependencies against the logged-in session account, not against the order.
            AssignProcessingReasons(order, order.PersonalDataHolder, inputEvent,
                                    core, EnumPersonalDataTargetType.ORDER, consents);
            if (order.HasAuxData())
                AssignProcessingReasons(order, order.AuxPersonalDataHolder, inputEvent,
                                        core, EnumPersonalDataTargetType.ORDER_AUX, consents);
        }

        /// <summary>
        /// Assign processing reason on account input event.
        /// </summary>
        /// <param name="account">Account where to assign</param>
        /// <param name="inputEvent">Event on which it is assigned</param>
        /// <param name="core">BusinessCore</param>
        /// <param name="consents">User GDPR on-line consents</param>
        public static void AssignProcessingReasons(Account account, DataInputEventEnum inputEvent,
                                                   BusinessCore core, List<FormConsent> consents)
        {
            // Legacy data initialization : only for accounts created before GDPR implementation started 
            if (account.PersonalDataHolder == null)
            {
                // Only accounts that have no holder at all and were created before a fixed cutoff
                // get a legacy holder here; newer accounts without a holder go straight to event
                // assignment below.
                if (account.ISObject.CreatedOn < new DateTime(2018, 5, 1))
                {
                    // The holder must exist before AutoAssignProcessingReasons adds to it.
                    // INIT_LEGACY maps to the AUTO_INIT_LEGACY mean, which later LEGACY update
                    // runs recognise and replace with fresh reasons.
                    account.EnsureMainPersonalDataHolder();
                    // legacy auto-assigment (old data without on-event): only sync changed points
                    AutoAssignProcessingReasons(core, EnumMainAuxData.MAIN, account, account.PersonalDataHolder, EnumAutoAssignment.INIT_LEGACY);
                    // The flag is set after auto-assignment, so the holder is marked legacy even
                    // though none of its reasons came from an input event.
                    account.PersonalDataHolder.IsLegacy = true;
                }
            }
            // ACCOUNT kinds go to the main holder. The aux pass runs only when HasAuxData is true;
            // if the aux holder does not exist yet, the internal account overload creates it once
            // the first ACCOUNT_AUX kind is accepted.
            AssignProcessingReasons(account, account.PersonalDataHolder, inputEvent,
                                    core, EnumPersonalDataTargetType.ACCOUNT, consents);
            if (account.HasAuxData())
                AssignProcessingReasons(account, account.AuxPersonalDataHolder, inputEvent,
                                        core, EnumPersonalDataTargetType.ACCOUNT_AUX, consents);
        }

        /// <summary>
        /// Assign processing reason of other types
        /// </summary>
        /// <param name="owner">Real subject where to assign</param>
        /// <param name="inputEvent">Event on which it is assigned</param>
        /// <param name="core">BusinessCore</param>
        /// <param name="consents">User GDPR on-line consents</param>
        public static void AssignProcessingReasons(IPersonalDataOwner owner, DataInputEventEnum inputEvent,
                                                   BusinessCore core, List<FormConsent> consents)
        {
            // Owners other than accounts and orders have only a main holder and use OTHER kinds.
            // This path does no dependency lookup and treats a null consents list as no consent
            // given.
            AssignProcessingReasons(owner, owner.PersonalDataHolder, inputEvent,
                                    core, EnumPersonalDataTargetType.OTHER, consents);
        }

        #endregion

        #region Helpers for getting info

        public static DataInputEventEnum GetOrderInputEvent(Order order)
        {
            if (order.OrderingAccount.IsAnonymous)
                return DataInputEventEnum.ORDER_UNREGISTERED;
            return DataInputEventEnum.ORDER_UNREGISTERED;
        }

        /// <summary>
        /// Picks one of four events from two tests: whether registration was automatic and whether
        /// the account's subject has a firm. Example: autoRegistration false with a firm gives
        /// REGISTRATION_FIRM; autoRegistration true without a firm gives
        /// AUTOREGISTRATION_ENDCUSTOMER.
        /// </summary>
        public static DataInputEventEnum GetAccountInputEvent(Account account, bool autoRegistration)
        {
            if (!autoRegistration)
            {
                if (account.Subject.Firm != null)
                    return DataInputEventEnum.REGISTRATION_FIRM;
                return DataInputEventEnum.REGISTRATION_ENDCUSTOMER;
            }
            if (account.Subject.Firm != null)
                return DataInputEventEnum.AUTOREGISTRATION_FIRM;
            return DataInputEventEnum.AUTOREGISTRATION_ENDCUSTOMER;
        }

        /// <summary>
        /// Same firm test as GetAccountInputEvent, used for edits of an existing account: EDIT_FIRM
        /// when Subject.Firm is set, otherwise EDIT_ENDCUSTOMER.
        /// </summary>
        public static DataInputEventEnum GetEditAccountInputEvent(Account account)
        {
            if (account.Subject.Firm != null)
                return DataInputEventEnum.EDIT_FIRM;
            return DataInputEventEnum.EDIT_ENDCUSTOMER;
        }

        #endregion

        #region Reason rule execution

        /// <summary>
        /// Entry point after an order changes state. Rules run on the main holder with the ORDER
        /// target type and on the aux holder with ORDER_AUX, each only if that holder exists; no
        /// holder is created here.
        /// </summary>
        public static void OnOrderStateChanged(Order order)
        {
            if (order.PersonalDataHolder != null)
            {
                // A legacy holder that already has reasons, and whose ORDER_EXECUTION reason still
                // carries the AUTO_INIT_LEGACY mean, is first brought up to the LEGACY phase so
                // that the state rules below act on the updated reasons.
                if (order.PersonalDataHolder.IsLegacy)
                {
                    // lazy init not rule-assigned legacy reasons : for example prior to order state change
                    if (order.PersonalDataHolder.ProcessingReasons.Count > 0)
                    {
                        AssignedProcessingReason reason = order.PersonalDataHolder.FindReason("ORDER_EXECUTION");
                        if (reason != null && reason.Mean == EnumAssignMean.AUTO_INIT_LEGACY)
                        {
                            BusinessCore core = order.GetBusinessCore();
                            // With the LEGACY phase, the order auto-assign overload also applies
                            // state rules to each newly added reason when the order is past
                            // ISSUED; the call after this block then runs the rules over the whole
                            // main holder.
                            AutoAssignProcessingReasons(core, EnumMainAuxData.MAIN, order, order.PersonalDataHolder, EnumAutoAssignment.LEGACY);
                        }
                    }
                }
                OnOrderStateChanged(order, order.PersonalDataHolder, EnumPersonalDataTargetType.ORDER);
            }
            if (order.AuxPersonalDataHolder != null)
                OnOrderStateChanged(order, order.AuxPersonalDataHolder, EnumPersonalDataTargetType.ORDER_AUX);
        }

        /// <summary>
        /// Lists the form consent names to ask for on an account: kinds whose target type is in
        /// forTargetTypes, that require user consent, and that are explicit unless withImplicit is
        /// true. A null account skips the CanAssign check, so every kind passing the filter counts.
        /// Kinds without a FormConsentName are left out, and names shared by several kinds appear
        /// once per kind.
        /// </summary>
        public static List<string> GetConsentNames(Account account, DataInputEventEnum inputEvent,
                                                   EnumPersonalDataTargetType[] forTargetTypes,
                                                   BusinessCore core, bool withImplicit)
        {
            var names = new List<string>();
            ProcessingReasonKindCollection kinds = core.GetProcessingReasonKinds();
            for (int i = 0; i < kinds.Count; i++)
            {
                ProcessingReasonKind kind = kinds[i];
                // An empty forTargetTypes array matches no kind, so the result is an empty list.
                bool forTarget = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                // Example: a kind with IsConsentImplicit true is listed only when withImplicit is
                // true, and a kind with IsUserConsentRequired false is never listed.
                if (forTarget && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    bool canAssign = true;
                    if (account != null && !kind.CanAssign(inputEvent, account))
                        canAssign = false;
                    if (canAssign && !String.IsNullOrEmpty(kind.FormConsentName))
                        names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Same filter as the account overload, with CanAssign evaluated against the order; a null
        /// order means no event check.
        /// </summary>
        public static List<string> GetConsentNames(Order order, DataInputEventEnum inputEvent,
                                                   EnumPersonalDataTargetType[] forTargetTypes,
                                                   BusinessCore core, bool withImplicit)
        {
            var names = new List<string>();
            ProcessingReasonKindCollection kinds = core.GetProcessingReasonKinds();
            for (int i = 0; i < kinds.Count; i++)
            {
                ProcessingReasonKind kind = kinds[i];
                bool forTarget = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                if (forTarget && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    bool canAssign = true;
                    if (order != null && !kind.CanAssign(inputEvent, order))
                        canAssign = false;
                    if (canAssign && !String.IsNullOrEmpty(kind.FormConsentName))
                        names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Variant with no owner at all: a kind qualifies when its Events contain any of
        /// inputEvents, used in place of CanAssign.
        /// </summary>
        public static List<string> GetConsentNames(DataInputEventEnum[] inputEvents,
                                                   EnumPersonalDataTargetType[] forTargetTypes,
                                                   BusinessCore core, bool withImplicit)
        {
            var names = new List<string>();
            ProcessingReasonKindCollection kinds = core.GetProcessingReasonKinds();
            for (int i = 0; i < kinds.Count; i++)
            {
                ProcessingReasonKind kind = kinds[i];
                bool forTarget = Array.IndexOf(forTargetTypes, kind.TargetType) >= 0;
                if (forTarget && kind.IsUserConsentRequired && (!kind.IsConsentImplicit || withImplicit))
                {
                    if (kind.Events.ContainsAny(inputEvents))
                        names.Add(kind.FormConsentName);
                }
            }
            return names;
        }

        /// <summary>
        /// Only reasons whose kind targets this holder's type are processed, so ORDER kinds act on
        /// the main holder and ORDER_AUX kinds on the aux holder.
        /// </summary>
        private static void OnOrderStateChanged(Order order, PersonalDataHolder holder, EnumPersonalDataTargetType targetType)
        {
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason par = holder.ProcessingReasons[i];
                if (par.Kind.TargetType == targetType)
                {
                    OnOrderStateChanged_ApplyReasonRules(order, holder, par);
                }
            }
        }

        /// <summary>
        /// Acts on the first rule of the kind whose OrderState equals the order's current state;
        /// the break stops the loop after that rule whether or not it changed anything. ENDING
        /// finishes a reason that is still ASSIGNED, RESTORING brings a reason in any other phase
        /// back to ASSIGNED.
        /// </summary>
        private static void OnOrderStateChanged_ApplyReasonRules(Order order, PersonalDataHolder holder, AssignedProcessingReason reason)
        {
            for (int i = 0; i < reason.Kind.Rules.Count; i++)
            {
                ProcessingReasonRule rs = reason.Kind.Rules[i] as ProcessingReasonRule;
                if (rs.OrderState == order.OrderState)
                {
                    if (rs.RuleType == EnumProcessingReasonRule.ENDING &&
                        reason.Phase == EnumProcessingPhase.ASSIGNED)
                    {
                        // If GetMaxGuaranty returns int.MinValue, 24 is passed to FinishByRule
                        // instead; every other value is passed unchanged.
                        double dVal = order.GetMaxGuaranty();
                        if (dVal == int.MinValue)
                            dVal = 24;
                        // Reasons added by LEGACY auto-assignment are finished relative to the
                        // date the order reached its state, taken from getOrderStateDate; other
                        // reasons use the two-argument FinishByRule.
                        if (reason.Mean == EnumAssignMean.AUTO_LEGACY)
                        {
                            DateTime dt = getOrderStateDate(order);
                            reason.FinishByRule(dVal, rs, dt);
                        } else
                            reason.FinishByRule(dVal, rs);
                    }
                    else if (rs.RuleType == EnumProcessingReasonRule.RESTORING &&
                        reason.Phase != EnumProcessingPhase.ASSIGNED)
                    {
                        // Limitation : If MarkedForErase & IsDataErased - can NOT restore ASSIGNED phase
                        if (!holder.IsDataErased)
                        {
                            // Both branches measure from the order's creation time or clear the
                            // date; the moment of restoring is never used as a reference.
                            if (reason.Kind.IsExpirationSet)
                            {
                                // Restore phase with ValidTo like 1st initialization
                                DateTime dt = order.CreatedOn;
                                reason.ValidTo = reason.GetInitExpirationTime(dt);
                            }
                            else
                            {
                                // Clear ValidTo, when not set validity again
                                reason.ValidTo = DateTime.MinValue;
                            }
                            // Restore using original assigned Legal title; but only if it is changed
                            if (reason.IDCurrentLegalTitle != reason.IDFirstLegalTitle)
                                reason.CurrentLegalTitle = reason.FirstLegalTitle;

                            // The phase changes only here, so when holder.IsDataErased is true the
                            // reason stays in its current phase and ValidTo and the legal title
                            // are left untouched.
                            reason.Phase = EnumProcessingPhase.ASSIGNED;
                        }
                    }
                    break;  // no two rules per OrderState
                }
            }
        }

        /// <summary>
        /// Reference date for finishing legacy reasons. For ISSUED, ACCEPTED or PROCESSING the
        /// creation time is returned. Otherwise DateStateChanged is used, replaced by ChangedOn
        /// when it is not later than CreatedOn, and never earlier than CreatedOn. Example:
        /// DateStateChanged equal to CreatedOn and ChangedOn three days later gives ChangedOn; a
        /// ChangedOn before CreatedOn gives CreatedOn.
        /// </summary>
        private static DateTime getOrderStateDate(Order order)
        {
            DateTime dt = order.CreatedOn;
            if (order.OrderState != (int)EnumOrderState.ISSUED
                && order.OrderState != (int)EnumOrderState.ACCEPTED
                && order.OrderState != (int)EnumOrderState.PROCESSING)
            {
                dt = order.DateStateChanged;
                if (dt <= order.CreatedOn)
                    dt = order.ChangedOn;
                if (dt < order.CreatedOn)
                    dt = order.CreatedOn;
            }
            return dt;
        }

        #endregion

        #region Internal asignment processing

        /// <summary>
        /// Event assignment for one order holder. A kind is added when it is enabled for on-event
        /// assignment, CanAssign accepts the event and order, any explicit consent was given, and
        /// any required account reason exists. holder must be non-null whenever a kind is accepted.
        /// </summary>
        private static void AssignProcessingReasons(Order order, PersonalDataHolder holder, DataInputEventEnum inputEvent,
                                                    BusinessCore core, EnumPersonalDataTargetType forTargetType,
                                                    List<FormConsent> consents)
        {
            var reasons = core.GetProcessingReasonKindsForTargetType(forTargetType);
            EnumAssignMean assignMean = EnumAssignMean.ONEVENT;
            for (int i = 0; i < reasons.Count; i++)
            {
                AssignedProcessingReason dependsOnReason = null;
                bool assignIt;
                ProcessingReasonKind reason = reasons[i];
                // The loop still checks TargetType, so only kinds of forTargetType are considered
                // even if the returned collection held others.
                if (reason.TargetType == forTargetType)
                {
                    if (reason.AssignOnEventEnabled)
                    {
                        assignIt = reason.CanAssign(inputEvent, order);
                        if (assignIt)
                        {
                            FormConsent formConsent = null;
                            // Only explicit-consent kinds consult the form; implicit and
                            // no-consent kinds rely on CanAssign alone and keep a null
                            // formConsent. When such a kind reaches this point, consents must be
                            // non-null because Find is called on it directly. Names are compared
                            // case-insensitively.
                            if (reason.IsUserConsentRequired && !reason.IsConsentImplicit)
                            {
                                formConsent = consents.Find(
                                    delegate (FormConsent item)
                                    {
                                        return (String.Compare(item.Name, reason.FormConsentName, true) == 0);
                                    });
                                // A missing consent counts as refused here, the same as in the
                                // account and other overloads.
                                if (formConsent != null)
                                {
                                    assignIt = formConsent.Value;
                                }
                                else
                                {
                                    // In edit i can set only values in subset of form => else clause creates
                                    // as if not assigned
                                    assignIt = false;
                                }
                            }
                            if (assignIt)
                            {
                                // The dependency is resolved on the logged-in session account's
                                // main holder. START and START_END need a currently valid reason
                                // from GetValidProcessingReason; other modes accept any reason
                                // FindReason returns. With an anonymous session account the lookup
                                // is skipped and the kind is assigned with no dependency link.
                                if (reason.AccountProcessingReason != null)
                                {
                                    if (!core.UserSession.UserAccount.IsAnonymous)
                                    {
                                        if (reason.DependencyMode == EnumDependencyMode.START ||
                                            reason.DependencyMode == EnumDependencyMode.START_END)
                                        {
                                            dependsOnReason = core.UserSession.UserAccount.PersonalDataHolder.GetValidProcessingReason(reason.AccountProcessingReason);
                                        }
                                        else
                                            dependsOnReason = core.UserSession.UserAccount.PersonalDataHolder.FindReason(reason.AccountProcessingReason);
                                        assignIt = dependsOnReason != null;
                                    }
                                }
                            }
                            AssignedProcessingReason assigned = null;
                            if (assignIt)
                            {
                                // The new reason records the consent used (null when none), the
                                // ONEVENT mean and the triggering event; the dependency link is
                                // set even when it is null.
                                assigned = holder.AddAssignedProcessingReason(reason, formConsent, assignMean, inputEvent);
                                assigned.DependsOnAssignedProcessingReason = dependsOnReason;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Account variant of event assignment. The dependency is looked up on the account's own
        /// main holder rather than the session account, and a missing aux holder is created on
        /// demand.
        /// </summary>
        private static void AssignProcessingReasons(Account account, PersonalDataHolder holder, DataInputEventEnum inputEvent,
                                                    BusinessCore core, EnumPersonalDataTargetType forTargetType,
                                                    List<FormConsent> consents)
        {
            var reasons = core.GetProcessingReasonKindsForTargetType(forTargetType);
            EnumAssignMean assignMean = EnumAssignMean.ONEVENT;
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind reason = reasons[i];
                if (reason.TargetType == forTargetType)
                {
                    if (reason.AssignOnEventEnabled)
                    {
                        bool assignIt = reason.CanAssign(inputEvent, account);
                        FormConsent formConsent = null;
                        if (reason.IsUserConsentRequired && !reason.IsConsentImplicit)
                        {
                            formConsent = consents.Find(
                                delegate (FormConsent item)
                                {
                                    return (String.Compare(item.Name, reason.FormConsentName, true) == 0);
                                });
                            if (formConsent != null)
                            {
                                assignIt = formConsent.Value;
                            }
                            else
                            {
                                // In edit i can set only values in subset of form => else clause creates
                                // as if not assigned
                                assignIt = false;
                            }
                        }
                        if (assignIt)
                        {
                            AssignedProcessingReason dependsOnReason = null;
                            if (reason.AccountProcessingReason != null)
                            {
                                // Anonymous accounts skip the dependency check, so such a kind is
                                // assigned without a link.
                                if (!account.IsAnonymous)
                                {
                                    if (reason.DependencyMode == EnumDependencyMode.START ||
                                        reason.DependencyMode == EnumDependencyMode.START_END)
                                    {
                                        dependsOnReason = account.PersonalDataHolder.GetValidProcessingReason(reason.AccountProcessingReason);
                                    }
                                    else
                                        dependsOnReason = account.PersonalDataHolder.FindReason(reason.AccountProcessingReason);
                                    assignIt = dependsOnReason != null;
                                }
                            }
                            if (assignIt)
                            {
                                // A missing holder is created only for ACCOUNT_AUX. The local
                                // variable then points at the new aux holder, so later kinds in
                                // the same loop reuse it instead of creating it again.
                                if (holder == null)
                                {
                                    if (forTargetType == EnumPersonalDataTargetType.ACCOUNT_AUX)
                                    {
                                        account.EnsureAuxPersonalDataHolder();
                                        holder = account.AuxPersonalDataHolder;
                                    }
                                }
                                AssignedProcessingReason assigned = holder.AddAssignedProcessingReason(reason, formConsent, assignMean, inputEvent);
                                assigned.DependsOnAssignedProcessingReason = dependsOnReason;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant for other owners: no dependency handling, and a null consents list leaves
        /// formConsent null, so every explicit-consent kind is refused. The returned reason is not
        /// used.
        /// </summary>
        private static void AssignProcessingReasons(IPersonalDataOwner owner, PersonalDataHolder holder, DataInputEventEnum inputEvent,
                                                    BusinessCore core, EnumPersonalDataTargetType forTargetType,
                                                    List<FormConsent> consents)
        {
            var reasons = core.GetProcessingReasonKindsForTargetType(forTargetType);
            EnumAssignMean assignMean = EnumAssignMean.ONEVENT;
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind reason = reasons[i];
                if (reason.TargetType == forTargetType)
                {
                    if (reason.AssignOnEventEnabled)
                    {
                        bool assignIt = reason.CanAssign(inputEvent, owner);
                        FormConsent formConsent = null;
                        if (reason.IsUserConsentRequired && !reason.IsConsentImplicit)
                        {
                            if (consents != null)
                                formConsent = consents.Find(
                                    delegate (FormConsent item)
                                    {
                                        return (String.Compare(item.Name, reason.FormConsentName, true) == 0);
                                    });
                            if (formConsent != null)
                            {
                                assignIt = formConsent.Value;
                            }
                            else
                                assignIt = false;
                        }
                        if (assignIt)
                        {
                            AssignedProcessingReason assigned = holder.AddAssignedProcessingReason(reason, formConsent, assignMean, inputEvent);
                        }
                    }
                }
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Considers EnumAutoAssignment.LEGACY and EnumAutoAssignment.INIT_LEGACY
        /// </summary>
        /// <param name="assignment"></param>
        /// <returns></returns>
        private static EnumAutoAssignment getMainAutoAssignment(EnumAutoAssignment assignment)
        {
            // Maps a phase to its main counterpart: INIT_LEGACY to INIT_LEGACY_MAIN, LEGACY to
            // LEGACY_MAIN, NORMAL to MAIN. Every other input, including a main variant itself,
            // gives NONE, which makes the selection methods skip their second pass.
            switch (assignment)
            {
                case EnumAutoAssignment.INIT_LEGACY:
                    return EnumAutoAssignment.INIT_LEGACY_MAIN;
                case EnumAutoAssignment.LEGACY:
                    return EnumAutoAssignment.LEGACY_MAIN;
                case EnumAutoAssignment.NORMAL:
                    return EnumAutoAssignment.MAIN;
                default:
                    return EnumAutoAssignment.NONE;
            }
        }

        /// <summary>
        /// Example: ORDER with auxData true gives ORDER_AUX, ACCOUNT with auxData false gives
        /// ACCOUNT, and any other holder type gives OTHER whatever auxData is.
        /// </summary>
        public static EnumPersonalDataTargetType GetPersonalDataTargetTypeForHolder(EnumPersonalDataHolderType holderType, bool auxData)
        {
            EnumPersonalDataTargetType r_targetType;    // no default initialization, to have double assign detection in switch
            switch (holderType)
            {
                case EnumPersonalDataHolderType.ACCOUNT:
                    if (!auxData)
                        r_targetType = EnumPersonalDataTargetType.ACCOUNT;
                    else
                        r_targetType = EnumPersonalDataTargetType.ACCOUNT_AUX;
                    break;
                case EnumPersonalDataHolderType.ORDER:
                    if (!auxData)
                        r_targetType = EnumPersonalDataTargetType.ORDER;
                    else
                        r_targetType = EnumPersonalDataTargetType.ORDER_AUX;
                    break;
                default:
                    r_targetType = EnumPersonalDataTargetType.OTHER;
                    break;
            }

            return r_targetType;
        }

        /// <summary>
        /// Both flags false give BOTH; when both are true onlyMain wins and MAIN is returned. BOTH
        /// is rejected by every SelectAutoAssignProcessingReasons overload.
        /// </summary>
        public static EnumMainAuxData GetMainAuxEnum(bool onlyMain, bool onlyAux)
        {
            if (!onlyMain && !onlyAux)
                return EnumMainAuxData.BOTH;
            if (onlyMain)
                return EnumMainAuxData.MAIN;
            return EnumMainAuxData.AUX;   
        }

        #endregion

        #region Assigning reasons on manual input, ereasing, fix old data

        public static ProcessingReasonKindCollection GetAccountProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType( EnumPersonalDataTargetType.ACCOUNT );
        }

        public static ProcessingReasonKindCollection GetAccountAuxProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ACCOUNT_AUX);
        }

        /// <summary>
        /// Returns the OTHER target type kinds, the same set the owner-based overloads use.
        /// </summary>
        public static ProcessingReasonKindCollection GetProcessingReasonKindsForNewstaking(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.OTHER);
        }

        /// <summary>
        /// Normal auto-assignment for an account's main holder and, when the account holds aux
        /// personal data, its aux holder. A holder with no reasons yet gets a fresh AutoAssign; one
        /// that already has reasons is reconciled through UpdateAutoAssignProcessingReasons with
        /// the options below. The result is true when either pass reports a change or selection.
        /// </summary>
        public static bool NormalAutoAssignProcessingReasons(BusinessCore core, Account account, bool asManual)
        {
            var updateOptions = new UpdateReasonOptions();
            // for order staying valid; but I need to clear ValidTo for auto assignment => asManual arg
            updateOptions.UpdateValidToForExpired = false;
            // prece jsem testoval i unchanged(only ChangedOn) => InvalidateAllUnnecessary
            // nechci default (EnableDelete) ; InvalidateDisabled by neměl být potřeba, ale pro 
            // případ, kdy je vypnutí dodělané až po kontrole Enabled při auto-assignu
            updateOptions.InvalidateAllUnnecessary = true;

            bool needSave = false;
            // The fresh path returns true whenever any kind was selected, while the update path
            // returns true only for changes with legal effect. account.PersonalDataHolder must
            // already exist for either call.
            if (account.MainProcessingReasons == null || account.MainProcessingReasons.Count == 0)
                needSave = AutoAssignProcessingReasons(core, EnumMainAuxData.MAIN, account, account.PersonalDataHolder,
                                                       EnumAutoAssignment.NORMAL, asManual);
            else
                needSave = UpdateAutoAssignProcessingReasons(core, EnumMainAuxData.MAIN, account, account.PersonalDataHolder, 
                                                             EnumAutoAssignment.NORMAL, updateOptions, asManual);

            if (account.ContainsAuxPersonalData())
            {
                // The aux holder is ensured before AuxProcessingReasons is read, so the count
                // below refers to an existing holder.
                account.EnsureAuxPersonalDataHolder();
                if (account.AuxProcessingReasons.Count == 0)
                    needSave = AutoAssignProcessingReasons(core, EnumMainAuxData.AUX, account, account.AuxPersonalDataHolder,
                                                           EnumAutoAssignment.NORMAL, asManual) || needSave;
                else
                    needSave = UpdateAutoAssignProcessingReasons(core, EnumMainAuxData.AUX, account, account.AuxPersonalDataHolder,
                                                                 EnumAutoAssignment.NORMAL, updateOptions, asManual) || needSave;
            }
            return needSave;
        }

        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, Account account,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            // asManual defaults to false, keeping the mean derived from the phase.
            return AutoAssignProcessingReasons(core, dataSelection, account, holder, phase, false);
        }

        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, Account account,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase, bool asManual)
        {
            // Passing null reasons lets selection load ACCOUNT or ACCOUNT_AUX kinds according to
            // dataSelection.
            return AutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase, asManual);
        }

        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                       EnumMainAuxData dataSelection, Account account,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return AutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase, false);
        }

        /// <summary>
        /// Adds every selected kind whose account dependency is met, with no consent and the
        /// UNKNOWN event, since no input triggered it. Existing reasons are not checked here, which
        /// is why NormalAutoAssignProcessingReasons uses this path only for holders without
        /// reasons.
        /// </summary>
        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                       EnumMainAuxData dataSelection, Account account,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase,
                                                       bool asManual)
        {
            var list = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase);
            // asManual replaces the phase-derived mean with MANUAL for every reason added in this
            // call.
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            if (asManual)
                mean = EnumAssignMean.MANUAL;
            bool anyLegalEffectChanged = false;
            foreach (ProcessingReasonKind reason in list)
            {
                bool assignIt = true;
                AssignedProcessingReason dependsOnReason = null;

                // The dependency rules match event assignment: START and START_END need a valid
                // account reason, other modes any found reason. A kind whose required account
                // reason is missing is skipped, and there is no anonymous-account exception here.
                if (reason.AccountProcessingReason != null)
                {
                    if (reason.DependencyMode == EnumDependencyMode.START ||
                        reason.DependencyMode == EnumDependencyMode.START_END)
                    {
                        // The dependency is looked up in the account's main holder, where the
                        // account reasons are kept.
                        dependsOnReason = account.PersonalDataHolder.GetValidProcessingReason(reason.AccountProcessingReason);
                    }
                    else
                        dependsOnReason = account.PersonalDataHolder.FindReason(reason.AccountProcessingReason);
                    assignIt = dependsOnReason != null;
                }

                if (assignIt)
                {
                    // AddAssignedProcessingReason may return null; then no link is set and nothing
                    // counts as changed.
                    AssignedProcessingReason assigned = holder.AddAssignedProcessingReason(reason, null, mean, DataInputEventEnum.UNKNOWN);
                    if (assigned != null)
                    {
                        if (dependsOnReason != null)
                            assigned.DependsOnAssignedProcessingReason = dependsOnReason;
                        if (assigned != null)
                        {
                            anyLegalEffectChanged = true;
                        }
                    }
                }
            }
            // Any added reason cancels a pending erase mark, unless the data has already been
            // erased.
            if (anyLegalEffectChanged)
            {
                // erased
                if (holder.MarkedForErase && !holder.IsDataErased)
                    holder.MarkedForErase = false;
            }

            // Reports whether any kind was selected, even if dependencies or null results kept all
            // of them from being added.
            return list.Count > 0;
        }

        /// <summary>
        /// Overload chain for UpdateAutoAssignProcessingReasons on accounts: missing reasons become
        /// null so selection loads them, and missing asManual becomes false.
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                             Account account, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, dataSelection, account, holder, phase, updateOptions, false);
        }

        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                             Account account, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions, bool asManual)
        {
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase, updateOptions, asManual);
        }

        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                             EnumMainAuxData dataSelection,
                                                             Account account, PersonalDataHolder holder, EnumAutoAssignment phase,
                                                             UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase, updateOptions, false);
        }

        /// <summary>
        /// Reconciles a holder's auto-assigned reasons with the kinds selected now. Existing
        /// reasons of this phase or its main variant are collected as candidates; each selected
        /// kind is matched by processing reason, then added when missing or refreshed when present.
        /// Whatever stays in oldReasons afterwards is no longer wanted and is removed or
        /// invalidated according to updateOptions. Returns true only when something with legal
        /// effect changed.
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                             EnumMainAuxData dataSelection,
                                                             Account account, PersonalDataHolder holder, EnumAutoAssignment phase,
                                                             UpdateReasonOptions updateOptions, bool asManual)
        {
            bool anyLegalEffectChanged = false;

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            EnumAutoAssignment[] phases = new EnumAutoAssignment[] { phase, phase_main };
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            if (asManual)
                mean = EnumAssignMean.MANUAL;
            AssignedProcessingReasonList oldReasons = new AssignedProcessingReasonList();
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason reason = holder.ProcessingReasons[i];
                // Reasons whose kind belongs to another auto-assignment phase never become
                // candidates, so this call neither refreshes nor drops them.
                if (Array.IndexOf(phases, reason.Kind.AutoAssignment) >= 0)
                    oldReasons.Add(holder.ProcessingReasons[i]);
            }

            bool newDataErasing = false;

            var allNormalKinds = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, account, holder, phase);

            foreach (ProcessingReasonKind kind in allNormalKinds)
            {
                // Matching is by processing reason, not by kind, so an existing reason keeps its
                // record when its kind is replaced, and the refresh below points it at the current
                // kind.
                AssignedProcessingReason reason = oldReasons.FindReason(kind.ProcessingReason);
                
                // Duplicity reasons of same reason kind  -  erase if kind is not main
                if (reason != null && phase == EnumAutoAssignment.LEGACY 
                    && (reason.Mean == EnumAssignMean.AUTO_INIT_LEGACY
                    || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY
                    || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                    )
                {
                    holder.ProcessingReasons.Remove(reason);
                    reason = null;
                }
                
                // A newly added reason counts as a legal change and also cancels any pending erase
                // mark.
                if (reason == null)
                {
                    AssignedProcessingReason r = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                    anyLegalEffectChanged = true;
                    newDataErasing = true;
                }
                else
                {
                    // With UpdateValidToForExpired false, an expired reason is not refreshed, but
                    // it still leaves oldReasons below, so it is neither removed nor invalidated
                    // at the end.
                    if (updateOptions.UpdateValidToForExpired || !reason.Expired)
                    {
                        reason.Kind = kind;
                        if (reason.UpdateStateByKindSetting())
                            anyLegalEffectChanged = true;
                        // Update setting ONCE when inpput event is ONUPDATE; (not every auto assignment)
                        if (reason.Kind.IsUserConsentRequired && reason.UpdateUserConsentByKindOnAutoAssignment())
                            anyLegalEffectChanged = true;
                    }

                    oldReasons.Remove(reason);
                    
                    // An existing reason that is not finished also keeps the data from erasure.
                    if (!reason.IsFinished)
                        newDataErasing = true;
                }
            }
            if (newDataErasing)
            {
                // erased
                if (holder.MarkedForErase && !holder.IsDataErased)
                    holder.MarkedForErase = false;
            }

            // Removal options take precedence: if either Remove flag is set, both Invalidate flags
            // are ignored. RemoveAllUnnecessary drops every leftover, RemoveDisabled only
            // leftovers whose kind is disabled.
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (!r.Kind.Enabled || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(r);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                // Only leftovers that are still valid are touched; they end now, with ValidTo set
                // to the current time and IsValid false. Removals and invalidations do not affect
                // the return value.
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (r.IsValid)
                    {
                        if (!r.Kind.Enabled || updateOptions.InvalidateAllUnnecessary)
                        {
                            r.ValidTo = DateTime.Now;
                            r.IsValid = false;
                        }
                    }
                }
            }
            
            return anyLegalEffectChanged;
        }

        /// <summary>
        /// Owner overload chain: null reasons mean selection loads OTHER kinds, and asManual
        /// defaults to false.
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                             IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, dataSelection, owner, holder, phase, updateOptions, false);
        }

        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                             IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions, bool asManual)
        {
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, owner, holder, phase, updateOptions, asManual);
        }

        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                             EnumMainAuxData dataSelection,
                                                             IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase,
                                                             UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase, updateOptions, false);
        }

        /// <summary>
        /// Owner variant of the reconciliation, done in two passes: kinds of the phase first, then
        /// kinds of its main variant. byKind records each processing reason handled, so a main kind
        /// is skipped when the first pass already covered that reason, and a second kind for the
        /// same reason within a pass is skipped too.
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                             EnumMainAuxData dataSelection,
                                                             IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase,
                                                             UpdateReasonOptions updateOptions, bool asManual)
        {
            bool anyLegalEffectChanged = false;

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            EnumAutoAssignment[] phases = new EnumAutoAssignment[] { phase, phase_main };
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            if (asManual)
                mean = EnumAssignMean.MANUAL;
            AssignedProcessingReasonList oldReasons = new AssignedProcessingReasonList();
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason reason = holder.ProcessingReasons[i];
                if (Array.IndexOf(phases, reason.Kind.AutoAssignment) >= 0)
                    oldReasons.Add(holder.ProcessingReasons[i]);
            }

            bool newDataErasing = false;

            var allNormalKinds = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase);

            // Stejne jako na accountu mohu mit kind pro hlavni phase a pro vedlejsi phase; => erase funguje stejne
            var byKind = new Dictionary<int, bool>();
            foreach (ProcessingReasonKind kind in allNormalKinds)
            {
                // The first pass handles only kinds of the requested phase; main kinds wait for
                // the second pass so that phase-specific kinds win for a shared processing reason.
                if (kind.AutoAssignment == phase)        // pak kind.AutoAssignment == phase
                {
                    if (byKind.ContainsKey(kind.IDProcessingReason))
                        continue;

                    AssignedProcessingReason reason = oldReasons.FindReason(kind.ProcessingReason);
                    // Duplicity reasons of same reason kind  -  erase if kind is not main
                    if (reason != null && phase == EnumAutoAssignment.LEGACY
                        && (reason.Mean == EnumAssignMean.AUTO_INIT_LEGACY 
                            || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY
                            || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                        )
                    {
                        holder.ProcessingReasons.Remove(reason);
                        reason = null;
                    }

                    if (reason == null)
                    {
                        holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                        anyLegalEffectChanged = true;
                        newDataErasing = true;
                    }
                    else
                    {
                        if (updateOptions.UpdateValidToForExpired || !reason.Expired)
                        {
                            reason.Kind = kind;
                            if (reason.UpdateStateByKindSetting())
                                anyLegalEffectChanged = true;
                            // Update setting ONCE when inpput event is ONUPDATE; (not every auto assignment)
                            if (reason.Kind.IsUserConsentRequired && reason.UpdateUserConsentByKindOnAutoAssignment())
                                anyLegalEffectChanged = true;
                        }

                        oldReasons.Remove(reason);
                        
                        if (!reason.IsFinished)
                            newDataErasing = true;
                    }

                    byKind.Add(kind.IDProcessingReason, true);
                    
                }
            }
            // This check runs between the passes, so only first-pass additions and unfinished
            // reasons cancel the erase mark.
            if (newDataErasing)
            {
                // erased
                if (holder.MarkedForErase && !holder.IsDataErased)
                    holder.MarkedForErase = false;
            }

            // main
            foreach (ProcessingReasonKind kind in allNormalKinds)
            {
                // Second pass over main kinds. A new main reason counts as a legal change but does
                // not cancel the erase mark.
                if (kind.AutoAssignment == phase_main)        // pak kind.AutoAssignment == phase_main
                {
                    if (byKind.ContainsKey(kind.IDProcessingReason))
                        continue;

                    AssignedProcessingReason reason = oldReasons.FindReason(kind.ProcessingReason);
                    // Duplicity reasons of same reason kind  -  erase if kind is not main
                    if (reason != null && phase == EnumAutoAssignment.LEGACY 
                        && (reason.Mean == EnumAssignMean.AUTO_INIT_LEGACY
                        || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY
                        || reason.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                        )
                    {
                        holder.ProcessingReasons.Remove(reason);
                        reason = null;
                    }
                
                    if (reason == null)
                    {
                        holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                        anyLegalEffectChanged = true;
                    }
                    else
                    {
                        reason.Kind = kind;
                        if (updateOptions.UpdateValidToForExpired || !reason.Expired)
                        {
                            if (reason.UpdateStateByKindSetting())
                            anyLegalEffectChanged = true;
                            if (reason.UpdateUserConsentByKindOnAutoAssignment())
                                anyLegalEffectChanged = true;
                        }
                        oldReasons.Remove(reason);
                    }

                    byKind.Add(kind.IDProcessingReason, true);
                    
                }
            }


            // Same leftover handling as the account overload: removal flags win over invalidation
            // flags, and invalidation ends only reasons still valid.
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (!r.Kind.Enabled || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(r);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (r.IsValid)
                    {
                        if (!r.Kind.Enabled || updateOptions.InvalidateAllUnnecessary)
                        {
                            r.ValidTo = DateTime.Now;
                            r.IsValid = false;
                        }
                    }
                }
            }
            
            return anyLegalEffectChanged;
        }


        /// <summary>
        /// A phase and its main variant share one mean: INIT_LEGACY pair gives AUTO_INIT_LEGACY,
        /// LEGACY pair gives AUTO_LEGACY, NORMAL and MAIN give AUTO_NORMAL, anything else UNKNOWN.
        /// </summary>
        private static EnumAssignMean getAssignMeanByAutoAssignment(EnumAutoAssignment phase)
        {
            switch (phase)
            {
                case EnumAutoAssignment.INIT_LEGACY:
                case EnumAutoAssignment.INIT_LEGACY_MAIN:
                    return EnumAssignMean.AUTO_INIT_LEGACY;
                case EnumAutoAssignment.LEGACY:
                case EnumAutoAssignment.LEGACY_MAIN:
                    return EnumAssignMean.AUTO_LEGACY;
                case EnumAutoAssignment.NORMAL:
                case EnumAutoAssignment.MAIN:
                    return EnumAssignMean.AUTO_NORMAL;
                default:
                    return EnumAssignMean.UNKNOWN;
            }
        }

        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                                                   Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return SelectAutoAssignProcessingReasons(core, null, dataSelection, account, holder, phase);
        }

        /// <summary>
        /// Selects the account kinds to auto-assign for a phase. The first pass takes kinds of the
        /// exact phase that CanAutoAssign accepts, keeping only the first accepted kind per
        /// processing reason; the second pass, run only when main-variant kinds exist, adds main
        /// kinds for reasons not taken yet. The result is sorted by ReasonOrderingComparer.
        /// </summary>
        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                                                   EnumMainAuxData dataSelection,
                                                                                   Account account, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            var list = new List<ProcessingReasonKind>();

            // BOTH is rejected because main and aux reasons come from different target types and
            // must be selected separately.
            if (dataSelection == EnumMainAuxData.BOTH)
                throw new ArgumentOutOfRangeException("TargetType");

            if (reasons == null)
            {
                if (dataSelection == EnumMainAuxData.MAIN)
                    reasons = core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ACCOUNT);
                else
                    reasons = core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ACCOUNT_AUX);
            }
            // A supplied collection must declare the target type matching dataSelection: ACCOUNT
            // for MAIN, ACCOUNT_AUX for AUX; a collection without a declared type is always
            // rejected.
            if (!reasons.ForTargetType.HasValue || (dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ACCOUNT)
                                                || (dataSelection == EnumMainAuxData.AUX && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ACCOUNT_AUX))
                throw new ArgumentOutOfRangeException("ReasonsType");

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            Dictionary<int, int> byKind = new Dictionary<int, int>();
            // admin.main/normal assignment note => find nested .main reasons
            bool hasInnerMainReason = false;
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i];
                // Example: kind A for reason 5 with phase LEGACY, kind B for reason 5 with
                // LEGACY_MAIN, kind C for reason 7 with LEGACY_MAIN. The first pass adds A and
                // notes main kinds exist; the second skips B because reason 5 is taken and adds C.
                // If A failed CanAutoAssign, reason 5 stays free and B may be added.
                if (kind.AutoAssignment == phase)   // pak kind.AutoAssignment == phase
                {
                    if (byKind.ContainsKey(kind.IDProcessingReason))
                        continue;

                    // Note: "CanAutoAssign()" can exec dependency by reading Kind.AccountProcessingReason (GetKindCopyByGuid)
                    if (kind.CanAutoAssign(account))
                    {
                        list.Add(kind);
                        byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                    }
                }
                else if (kind.AutoAssignment == phase_main && phase_main != EnumAutoAssignment.NONE
                    && phase_main != EnumAutoAssignment.UNKNOWN)
                    hasInnerMainReason = true;  // pak kind.AutoAssignment == phase_main
            }
            // main
            if (hasInnerMainReason)
            {
                if (phase_main != 0 && phase_main != EnumAutoAssignment.NONE)
                {
                    for (int i = 0; i < reasons.Count; i++)
                    {
                        ProcessingReasonKind kind = reasons[i];
                        if (kind.AutoAssignment == phase_main)  // pak kind.AutoAssignment == phase_main
                        {
                            if (byKind.ContainsKey(kind.IDProcessingReason))
                                continue;

                            if (kind.CanAutoAssign(account))
                            {
                                list.Add(kind);
                                byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                            }
                        }
                    }
                }
            }

            // Sorting puts the result in processing reason order first and kind order second, so
            // callers add reasons in a fixed sequence regardless of collection order.
            list.Sort(new ReasonOrderingComparer());
            return list;
        }

        #endregion

        #region Assigning on Document processing

        public static ProcessingReasonKindCollection GetOrderProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER);
        }

        public static ProcessingReasonKindCollection GetOrderAuxProcessingReasonKinds(BusinessCore core)
        {
            return core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER_AUX);
        }

        public static bool AutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection, Order order,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return AutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase);
        }

        /// <summary>
        /// Adds every selected order kind without dependency checks. On a LEGACY run, each added
        /// reason whose kind has rules gets the rule for the order's current state applied at once,
        /// unless the order is still ISSUED.
        /// </summary>
        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                       EnumMainAuxData dataSelection, Order order,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            var list = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, order, holder, phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            foreach (ProcessingReasonKind reason in list)
            {
                AssignedProcessingReason ar = holder.AddAssignedProcessingReason(reason, null, mean, DataInputEventEnum.UNKNOWN);
                if (ar != null && phase == EnumAutoAssignment.LEGACY)
                {
                    if (order.OrderState != (int)EnumOrderState.ISSUED && ar.Kind.Rules.Count > 0)
                    {
                        OnOrderStateChanged_ApplyReasonRules(order, holder, ar);
                    }
                }
            }
            return list.Count > 0;
        }

        /// <summary>
        /// Owner variant: adds every selected OTHER kind without dependency checks and reports
        /// whether any kind was selected, not whether any was added.
        /// </summary>
        public static bool AutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                       EnumMainAuxData dataSelection, IPersonalDataOwner owner,
                                                       PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            var list = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, owner, holder, phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            foreach (ProcessingReasonKind reason in list)
                holder.AddAssignedProcessingReason(reason, null, mean, DataInputEventEnum.UNKNOWN);
            return list.Count > 0;
        }

        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                                                   Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return SelectAutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase);
        }

        /// <summary>
        /// Same two-pass selection as the account overload, with CanAutoAssign evaluated against
        /// the order and kinds of ORDER or ORDER_AUX.
        /// </summary>
        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                                                   EnumMainAuxData dataSelection,
                                                                                   Order order, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            var list = new List<ProcessingReasonKind>();

            if (dataSelection == EnumMainAuxData.BOTH)
                throw new ArgumentOutOfRangeException("TargetType");

            if (reasons == null)
            {
                if (dataSelection == EnumMainAuxData.MAIN)
                    reasons = core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER);
                else
                    reasons = core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.ORDER_AUX);
            }
            if (!reasons.ForTargetType.HasValue || (dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ORDER)
                                                || (dataSelection == EnumMainAuxData.AUX && reasons.ForTargetType.Value != EnumPersonalDataTargetType.ORDER_AUX))
                throw new ArgumentOutOfRangeException("ReasonsType");

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            // byKind
            Dictionary<int, int> byKind = new Dictionary<int, int>();
            // admin.main/normal assignment note => find nested .main reasons
            bool hasInnerMainReason = false;
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i];
                if (kind.AutoAssignment == phase)   // pak kind.AutoAssignment == phase
                {
                    if (byKind.ContainsKey(kind.IDProcessingReason))
                        continue;

                    // Note: "CanAutoAssign()" can exec dependency by reading Kind.AccountProcessingReason (GetKindCopyByGuid)
                    if (kind.CanAutoAssign(order))
                    {
                        list.Add(kind);
                        byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                    }
                }
                else if (kind.AutoAssignment == phase_main && phase_main != EnumAutoAssignment.NONE
                    && phase_main != EnumAutoAssignment.UNKNOWN)
                    hasInnerMainReason = true;  // pak kind.AutoAssignment == phase_main
            }
            // main
            if (hasInnerMainReason)
            {
                if (phase_main != 0 && phase_main != EnumAutoAssignment.NONE)
                {
                    for (int i = 0; i < reasons.Count; i++)
                    {
                        ProcessingReasonKind kind = reasons[i];
                        if (kind.AutoAssignment == phase_main)  // pak kind.AutoAssignment == phase_main
                        {
                            if (byKind.ContainsKey(kind.IDProcessingReason))
                                continue;

                            if (kind.CanAutoAssign(order))
                            {
                                list.Add(kind);
                                byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                            }
                        }
                    }
                }
            }

            list.Sort(new ReasonOrderingComparer());
            return list;
        }

        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                                                   IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            return SelectAutoAssignProcessingReasons(core, null, dataSelection, owner, holder, phase);
        }

        /// <summary>
        /// Same two-pass selection for other owners. With MAIN, a supplied collection must declare
        /// the OTHER target type; with AUX, a supplied collection passes as long as it declares
        /// some target type.
        /// </summary>
        public static List<ProcessingReasonKind> SelectAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                                                   EnumMainAuxData dataSelection,
                                                                                   IPersonalDataOwner owner, PersonalDataHolder holder, EnumAutoAssignment phase)
        {
            var list = new List<ProcessingReasonKind>();

            if (dataSelection == EnumMainAuxData.BOTH)
                throw new ArgumentOutOfRangeException("TargetType");

            if (reasons == null)
            {
                if (dataSelection == EnumMainAuxData.MAIN)
                    reasons = core.GetProcessingReasonKindsForTargetType(EnumPersonalDataTargetType.OTHER);
            }
            if (!reasons.ForTargetType.HasValue || (dataSelection == EnumMainAuxData.MAIN && reasons.ForTargetType.Value != EnumPersonalDataTargetType.OTHER))
                throw new ArgumentOutOfRangeException("ReasonsType");

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            // byKind
            Dictionary<int, int> byKind = new Dictionary<int, int>();
            // admin.main/normal assignment note => find nested .main reasons
            bool hasInnerMainReason = false;
            for (int i = 0; i < reasons.Count; i++)
            {
                ProcessingReasonKind kind = reasons[i];
                if (kind.AutoAssignment == phase)   // pak kind.AutoAssignment == phase
                {
                    if (byKind.ContainsKey(kind.IDProcessingReason))
                        continue;

                    // Note: "CanAutoAssign()" can exec dependency by reading Kind.AccountProcessingReason (GetKindCopyByGuid)
                    if (kind.CanAutoAssign(owner))
                    {
                        list.Add(kind);
                        byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                    }
                }
                else if (kind.AutoAssignment == phase_main && phase_main != EnumAutoAssignment.NONE
                    && phase_main != EnumAutoAssignment.UNKNOWN)
                    hasInnerMainReason = true;  // pak kind.AutoAssignment == phase_main
            }
            // main
            if (hasInnerMainReason)
            {
                if (phase_main != 0 && phase_main != EnumAutoAssignment.NONE)
                {
                    for (int i = 0; i < reasons.Count; i++)
                    {
                        ProcessingReasonKind kind = reasons[i];
                        if (kind.AutoAssignment == phase_main)  // pak kind.AutoAssignment == phase_main
                        {
                            if (byKind.ContainsKey(kind.IDProcessingReason))
                                continue;

                            if (kind.CanAutoAssign(owner))
                            {
                                list.Add(kind);
                                byKind.Add(kind.IDProcessingReason, kind.IDProcessingReasonKind);
                            }
                        }
                    }
                }
            }

            list.Sort(new ReasonOrderingComparer());
            return list;
        }

        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, EnumMainAuxData dataSelection,
                                                             Order order, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions)
        {
            return UpdateAutoAssignProcessingReasons(core, null, dataSelection, order, holder, phase, updateOptions);
        }

        /// <summary>
        /// Order variant of the reconciliation with one pass and no asManual switch, so the mean
        /// always follows the phase. It neither drops init-legacy duplicates nor touches the erase
        /// mark; leftovers are removed or invalidated as in the account overload.
        /// </summary>
        public static bool UpdateAutoAssignProcessingReasons(BusinessCore core, ProcessingReasonKindCollection reasons,
                                                             EnumMainAuxData dataSelection,
                                                             Order order, PersonalDataHolder holder, EnumAutoAssignment phase, 
                                                             UpdateReasonOptions updateOptions)
        {
            bool anyLegalEffectChanged = false;

            EnumAutoAssignment phase_main = getMainAutoAssignment(phase);
            EnumAssignMean mean = getAssignMeanByAutoAssignment(phase);
            EnumAutoAssignment[] phases = new EnumAutoAssignment[] { phase, phase_main };
            AssignedProcessingReasonList oldReasons = new AssignedProcessingReasonList();
            for (int i = 0; i < holder.ProcessingReasons.Count; i++)
            {
                AssignedProcessingReason reason = holder.ProcessingReasons[i];
                if (Array.IndexOf(phases, reason.Kind.AutoAssignment) >= 0)
                    oldReasons.Add(holder.ProcessingReasons[i]);
            }

            // Stejne jako na accountu mohu mit kind pro hlavni phase a pro vedlejsi phase; => erase funguje stejne
            var allNormalKinds = SelectAutoAssignProcessingReasons(core, reasons, dataSelection, order, holder, phase);
                        
            foreach (ProcessingReasonKind kind in allNormalKinds)
            {
                AssignedProcessingReason reason = oldReasons.FindReason(kind.ProcessingReason);
                if (reason == null)
                {
                    reason = holder.AddAssignedProcessingReason(kind, null, mean, DataInputEventEnum.UNKNOWN);
                    anyLegalEffectChanged = true;
                }
                else
                {
                    if (updateOptions.UpdateValidToForExpired || !reason.Expired)
                    {
                        reason.Kind = kind;
                        if (reason.UpdateStateByKindSetting())
                            anyLegalEffectChanged = true;
                        // Update setting ONCE when inpput event is ONUPDATE; (not every auto assignment)
                        if (reason.Kind.IsUserConsentRequired && reason.UpdateUserConsentByKindOnAutoAssignment())
                            anyLegalEffectChanged = true;
                    }
                    oldReasons.Remove(reason);
                }
                // On a LEGACY run, every matched or added reason whose kind has rules gets the
                // rule for the current order state applied, but only when both InnerOrderState and
                // OrderState are past ISSUED.
                if (reason != null && phase == EnumAutoAssignment.LEGACY)
                {
                    if (order.InnerOrderState != (int)EnumOrderState.ISSUED && reason.Kind.Rules.Count > 0)
                    {
                        if (order.OrderState != (int)EnumOrderState.ISSUED)
                        {
                            OnOrderStateChanged_ApplyReasonRules(order, holder, reason);
                        }
                    }
                }
            }
            if (updateOptions.RemoveAllUnnecessary || updateOptions.RemoveDisabled)
            {
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (!r.Kind.Enabled || updateOptions.RemoveAllUnnecessary)
                        holder.ProcessingReasons.Remove(r);
                }
            }
            else if (updateOptions.InvalidateAllUnnecessary || updateOptions.InvalidateDisabled)
            {
                foreach (AssignedProcessingReason r in oldReasons)
                {
                    if (r.IsValid)
                    {
                        if (!r.Kind.Enabled || updateOptions.InvalidateAllUnnecessary)
                        {
                            r.ValidTo = DateTime.Now;
                            r.IsValid = false;
                        }
                    }
                }
            }
            return anyLegalEffectChanged;
        }
        #endregion

        /// <summary>
        /// Walks the list backwards so RemoveAt does not shift reasons that are still to be
        /// checked. Both INIT_LEGACY and INIT_LEGACY_MAIN kinds are dropped.
        /// </summary>
        public static void RemoveInitLegacyReasons(PersonalDataHolder holder)
        {
            // Delete redundant reasons
            for (int i = holder.ProcessingReasons.Count - 1; i >= 0; i--)
            {
                AssignedProcessingReason r = holder.ProcessingReasons[i];
                if (r.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY
                    || r.Kind.AutoAssignment == EnumAutoAssignment.INIT_LEGACY_MAIN)
                {
                    holder.ProcessingReasons.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// With onlyChangedKinds, a legacy reason is dropped only when its kind changed after the
        /// reason was assigned. Example: kind changed a day after AssignedOn means removal; kind
        /// unchanged since then means the reason stays.
        /// </summary>
        public static void RemoveLegacyReasons(PersonalDataHolder holder, bool onlyChangedKinds)
        {
            // Delete redundant reasons
            for (int i = holder.ProcessingReasons.Count - 1; i >= 0; i--)
            {
                AssignedProcessingReason r = holder.ProcessingReasons[i];
                if (r.Kind.AutoAssignment == EnumAutoAssignment.LEGACY
                    || r.Kind.AutoAssignment == EnumAutoAssignment.LEGACY_MAIN)
                {
                    bool doIt = true;
                    if (onlyChangedKinds)
                    {
                        if (r.Kind.ISObject.ChangedOn <= r.AssignedOn)
                            doIt = false;
                    }
                    if (doIt)
                        holder.ProcessingReasons.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Tells whether any legacy accounts remain, in two queries: non-deleted, non-built-in
        /// accounts with role id 1 and no holder, then such accounts whose holder carries the
        /// legacy bit. The second query runs only when the first finds nothing.
        /// </summary>
        internal static bool GetExistsLegacyAcounts(BusinessCore core)
        {
            string AND_CUST = " AND Account.intIDRole=1 and ISObject.bitBuiltIn = 0";
            string SQL_cmd = "select top 1 Account.intIDAccount from Account"
                            + " INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 "
                            + "WHERE intIDPersonalDataHolder is null " + AND_CUST;
            bool r_exists = false;
            try
            {
                //  First part
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, SQL_cmd));
                // ExecuteScalar returns the first column of the first row, here an account id, and
                // Convert.ToInt32 turns a null result from an empty set into 0, so a found
                // positive id means true.
                r_exists = count > 0;
                if (r_exists)
                    return true;
            }
            catch (Exception ex) { string err=ex.Message; }
            SQL_cmd = "select top 1 Account.intIDAccount from Account \n"
                    + "     INNER JOIN ISObject ON Account.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  \n"
                    + "     INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = Account.intIDPersonalDataHolder  \n"
                    + "WHERE PersonalDataHolder.bitIsLegacy=1 " + AND_CUST;
            try
            {
                //  Second part
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, SQL_cmd));
                r_exists = count > 0;
                if (r_exists)
                    return true;
            }
            catch (Exception ex) { string err=ex.Message; }
            return false;
        }

        /// <summary>
        /// Same two-step check for orders: non-deleted orders without a holder, then orders whose
        /// holder carries the legacy bit. No role filter applies here.
        /// </summary>
        internal static bool GetExistsLegacyOrders(BusinessCore core)
        {
            string SQL_cmd = "select top 1 intIDOrder from [Order] as O"
                            + " INNER JOIN ISObject ON O.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0 "
                            + "WHERE intIDPersonalDataHolder is null";
            bool r_exists = false;
            try
            {
                //  First part
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, SQL_cmd));
                r_exists = count > 0;
                if (r_exists)
                    return true;
            }
            catch (Exception ex) { string err=ex.Message; }
            SQL_cmd = "select top 1 intIDOrder from [Order] as O \n"
                    + "     INNER JOIN ISObject ON O.intIDISObject = ISObject.intIDISObject and ISObject.bitIsDeleted=0  \n"
                    + "     INNER JOIN GDPR_PersonalDataHolder as PersonalDataHolder ON PersonalDataHolder.intIDPersonalDataHolder = O.intIDPersonalDataHolder  \n"
                    + "WHERE PersonalDataHolder.bitIsLegacy=1 ";
            try
            {
                //  Second part
                int count = Convert.ToInt32(core.DBEngineMod.ExecuteScalar(System.Data.CommandType.Text, SQL_cmd));
                r_exists = count > 0;
                if (r_exists)
                    return true;
            }
            catch (Exception ex) { string err=ex.Message; }
            return false;
        }

        /// <summary>
        /// RevokeConsent
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="inputEvent"></param>
        /// <param name="processingReasonCode"></param>
        public static void RevokeConsent( IPersonalDataOwner owner,
                                                       DataInputEventEnum inputEvent,
                                                       string processingReasonCode)
        {
            // Without a main holder the method returns at once, so aux reasons are not revoked
            // either.
            if (owner.PersonalDataHolder == null)
                return;

            AssignedProcessingReason reason = owner.PersonalDataHolder.FindReason(processingReasonCode);
            if (reason != null)
            {
                // The reason is marked finished by consent revocation first. With a consent
                // record, the consent is revoked and the reason stays in the holder; without one,
                // the reason is removed.
                reason.setIsFinished(EnumProcessingPhase.FINISHED_BY_CONSENT_REVOCATION);
                if (reason.UserConsent != null)
                {
                    reason.UserConsent.Revoke();
                }
                else
                {
                    owner.PersonalDataHolder.ProcessingReasons.Remove(reason);
                }
            }

            // The aux holder is searched only for owners implementing IAuxPersonalDataOwner and
            // only when that holder exists, with the same finish, revoke or remove steps.
            if (owner is IAuxPersonalDataOwner)
            {
                IAuxPersonalDataOwner a = owner as IAuxPersonalDataOwner;
                if (a.AuxPersonalDataHolder != null)
                {
                    reason = a.AuxPersonalDataHolder.FindReason(processingReasonCode);

                    if (reason != null)
                    {
                        reason.setIsFinished(EnumProcessingPhase.FINISHED_BY_CONSENT_REVOCATION);
                        if (reason.UserConsent != null)
                        {
                            reason.UserConsent.Revoke();
                        }
                        else
                        {
                            a.AuxPersonalDataHolder.ProcessingReasons.Remove(reason);
                        }
                    }
                }

            }

        }

        /// <summary>
        /// Especially after user consent revokation
        /// </summary>
        /// <param name="core"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static AccountCollection GetAccountsWithEmailAndSendNews(BusinessCore core, string email)
        {
            // Returns customer accounts whose contact or invoice e-mail equals the given address
            // and that have news sending enabled; the filters are set on the collection before it
            // is returned.
            AccountCollection accounts = core.GetAccountCollection(EnumRole.CUSTOMER);
            accounts.setOrFilterCondition("contactemail", "invoiceemail", email);
            accounts.setBoolFilterCondition("accountsendnews", true);
            return accounts;
        }

        #region Special comparers

        /// <summary>
        /// All options default to false, which leaves leftover reasons in place and skips
        /// refreshing expired reasons. When a Remove flag and an Invalidate flag are both set,
        /// removal wins.
        /// </summary>
        public class UpdateReasonOptions
        {
            /// <summary>
            /// Remove all assigned reasons that are not in assigningKinds
            /// </summary>
            public bool RemoveAllUnnecessary = false;
            /// <summary>
            /// Invalidate (may cause automatic removing) all assigned reasons that are not in assigningKinds
            /// </summary>
            public bool InvalidateAllUnnecessary = false;
            /// <summary>
            /// Remove only assigned reasons that not contained in assigningKinds and has .Kind.Enabled = false
            /// </summary>
            public bool RemoveDisabled = false;
            /// <summary>
            /// Invalidate (may cause automatic removing) only assigned reasons that are not in assigningKinds and has .Kind.Enabled = false
            /// </summary>
            public bool InvalidateDisabled = false;
            /// <summary>
            /// True = Update not expired reasons only; False = resurrect removed expired reasons if kind.Expiration is set (Before Update)
            /// </summary>
            public bool UpdateValidToForExpired = false;
        }

        /// <summary>
        /// Orders kinds by their processing reason's Ordering, then by the kind's own Ordering.
        /// Example: reason orderings 1 and 2 put the first before the second; equal reason
        /// orderings fall back to kind Ordering. List.Sort is not stable, so fully equal kinds may
        /// end up in either order.
        /// </summary>
        private class ReasonOrderingComparer : IComparer<ProcessingReasonKind>
        {
            public int Compare(ProcessingReasonKind x, ProcessingReasonKind y)
            {
                int i = x.ProcessingReason.Ordering.CompareTo(y.ProcessingReason.Ordering);
                if (i == 0)
                    i = x.Ordering.CompareTo(y.Ordering);
                return i;
            }
        }
        #endregion

    }
}
