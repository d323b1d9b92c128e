/*
 * Narrows a shop's delivery and payment methods to the ones a given cart may use, through static
 * methods that share no state. GetEnabledDeliveries starts from the weight-matched deliveries and
 * can call GetEnabledPayments, once for the payment-combo check and lazily for the
 * electronic-goods step. It then runs filters for the helper, product kinds, payment combos, signs
 * and online payments. GetEnabledPayments chains price, currency, domain, country, no-online and
 * sign filters. Each filter copies the survivors into a fresh collection and swaps it in only when
 * something was removed, then records flags saying which filters acted.
 * SelectEnabledPaymentsForDelivery maps one delivery's payment combos onto a given payment
 * collection.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc;



namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Filters delivery and payment methods down to the ones a given cart may use.
    /// </summary>
    public static class PaymentDeliveryMethodSelector
    {
        /// <summary>
        /// Filters in order: by weight, by helper and address, by product kinds, by payment combos,
        /// by signs, then by online payments for electronic goods. When a filter removes nothing,
        /// the earlier collection is passed on unchanged.
        /// </summary>
        public static DeliveryMethodCollection GetEnabledDeliveries(
            BusinessCore core,
            DeliveryMethodCollection deliveryMethods,
            PaymentMethodCollection paymentMethods,
            ICartContentAnalyzer cart,
            Country country,
            Currency cartCurrency, string domain, ElectronicGoodsSetting electronicGoodsSetting, bool checkPayments)
        {
            // The weight is read once and used both for SelectByWeight and for every helper call
            // in the loop below.
            double tmpWeigth = cart.Weight;
            DeliveryMethodCollection deliveryMethodsPre;
            deliveryMethodsPre = deliveryMethods.SelectByWeight(tmpWeigth);

            // This stays null unless checkPayments is true. The combo loop dereferences it only
            // under that same flag, so the null is never read there.
            PaymentMethodCollection tmpEnabledPaymentMethods = null;
            if (checkPayments)
            {
                // When checkPayments is false, the payments are computed later, and only for the
                // electronic-goods step.
                tmpEnabledPaymentMethods = GetEnabledPayments(core, cart, paymentMethods, cartCurrency, country, domain, false);
            }
            DeliveryMethodCollection deliveryMethodsTmp = null;
            // This starts empty and receives the survivors of the loop. It becomes the result only
            // when at least one method was rejected; otherwise deliveryMethodsPre is used as it
            // is.
            deliveryMethodsTmp = new DeliveryMethodCollectionForCountry(core, "deliveries", country);
            deliveryMethodsTmp.ManuallyFilled = true;
            // The cart's product kinds are fetched at most once, and only if some method actually
            // has disabled product kinds.
            EnumProductKind[] productKinds = null;
            // Despite its name, this flag is set for any rejection in the loop, including a
            // rejection for lacking an enabled payment combo. Helper rejections are tracked
            // separately.
            bool IsFilteredByKinds = false;
            bool tmpIsFilteredByHelper = false;
            for (int j = 0; j < deliveryMethodsPre.Count; j++)
            {
                DeliveryMethod tmpDeliveryMethod = deliveryMethodsPre[j];
                // The helper is given an address that holds only the country.
                Address address = new Address(core);
                address.Country = country;
                // DeliveryMethodHelper is static and optional. When it is null this check is
                // skipped, and a rejection here skips the kinds and payment checks for that
                // method.
                if (DeliveryMethod.DeliveryMethodHelper != null && (!DeliveryMethod.DeliveryMethodHelper.DeliveryMethodEnabled(tmpDeliveryMethod, address, tmpWeigth)))
                {
                    tmpIsFilteredByHelper = true;
                    continue;
                }
                bool tmpValid = true;

                if (tmpDeliveryMethod.HasDisabledProductKinds)
                {
                    if (productKinds == null)
                        productKinds = cart.GetProductKinds();
                    // An empty kinds array never excludes a method.
                    if (productKinds.Length > 0 && (!tmpDeliveryMethod.IsEnabledForProductKinds(productKinds)))
                        tmpValid = false;
                }
                if (tmpValid && checkPayments)
                {                   
                    // Under checkPayments, a delivery survives only when at least one of its
                    // payment combos points to an enabled payment.
                    tmpValid = false;
                    // A delivery with no combos never sets tmpValid back to true, so under
                    // checkPayments it is rejected.
                    for (int k = 0; k < tmpDeliveryMethod.PaymentDeliveryCombos.Count; k++)
                    {
                        PaymentDeliveryCombo tmpPaymentDeliveryCombo = tmpDeliveryMethod.PaymentDeliveryCombos[k];
                        bool tmpIsDeliveryEnabled = (tmpEnabledPaymentMethods.FindByPrimaryKey(tmpPaymentDeliveryCombo.IDPaymentMethod) != null);
                        if (tmpIsDeliveryEnabled == true)
                        {
                            tmpValid = true;
                            break;
                        }
                    }
                }
                if (tmpValid)
                    deliveryMethodsTmp.Add(deliveryMethodsPre[j]);
                else
                    IsFilteredByKinds = true;
            }
            // When only the helper removed methods, the new collection is kept and
            // IsFilteredByKinds is written as false. For example, with 3 methods and 1 rejected by
            // the helper, the result holds 2 methods and the flag is false.
            if (!IsFilteredByKinds && !tmpIsFilteredByHelper)
                deliveryMethodsTmp = deliveryMethodsPre;
            else
                deliveryMethodsTmp.IsFilteredByKinds = IsFilteredByKinds;

            // The sign filter always builds this collection, but swaps it in only when at least
            // one method was dropped.
            DeliveryMethodCollection deliveryMethodsAfterSignFilter = new DeliveryMethodCollection(core, "DeliveryMethodsForSignedProducts");
            deliveryMethodsAfterSignFilter.ManuallyFilled = true;
            bool tmpIsFiltering = false;
            for (int j = 0; j < deliveryMethodsTmp.Count; j++)
            {
                DeliveryMethod dm = deliveryMethodsTmp[j];
                bool add = true;
                // Methods with no merchant attributes pass the sign filter untouched.
                if (dm.DeliveryMethodMerchantAttrs.Count > 0)
                {
                    DeliveryMethodMerchantAttrs dma = dm.DeliveryMethodMerchantAttrs.FindByName("DisabledForSigns");
                    if (dma != null)
                    {
                        string value = dma.Value;
                        if (!string.IsNullOrEmpty(value))
                        {
                            // DisabledForSigns holds sign codes separated by ';'. The method is
                            // dropped when the cart holds goods with any of them.
                            string[] parts = value.Split(new char[] { ';' });
                            // Parts are passed as split, so a trailing ';' in "A;B;" yields "A",
                            // "B" and an empty string.
                            if (parts != null && parts.Length > 0)
                            {
                                bool filter = cart.ContainsGoodsWithSigns(parts);
                                if (filter)
                                {
                                    add = false;
                                    tmpIsFiltering = true;
                                }
                            }
                        }
                    }
                }
                if (add)
                    deliveryMethodsAfterSignFilter.Add(dm);
            }
            if (tmpIsFiltering)
            {
                // The new collection carries no flags of its own, so the kinds flag from the first
                // loop is copied onto it along with the signs flag.
                deliveryMethodsTmp = deliveryMethodsAfterSignFilter;
                deliveryMethodsTmp.IsFilteredBySigns = true;
                deliveryMethodsTmp.IsFilteredByKinds = IsFilteredByKinds;
            }

            #region add fallback delivery methods when no delivery method matches the weight
            // The fallback methods are added to deliveryMethodsPre after deliveryMethodsTmp has
            // been chosen. So they appear in the result only when deliveryMethodsTmp is that same
            // collection, that is, when no later filter replaced it.
            if (deliveryMethodsPre.Count == 0)
            {
                // Fallbacks are taken from the full input collection, not a filtered one. Every
                // method with UseAsFallback is added in input order, and none of them passes
                // through the helper, kinds, payment or sign filters.
                for (int i = 0; i < deliveryMethods.Count; i++)
                {
                    DeliveryMethod tmpDeliveryMethod = deliveryMethods[i];

                    if (tmpDeliveryMethod.UseAsFallback)
                    {
                        deliveryMethodsPre.Add(tmpDeliveryMethod);
                    }
                }
            }
            #endregion

            #region filter deliveries methods to only those witch has some enabled online payment method (electronic goods)
            // The online-payment step runs only when a setting is given, electronic goods are
            // enabled, and the cart actually contains electronic goods.
            if (electronicGoodsSetting != null && electronicGoodsSetting.ElectronicGoodsEnabled && cart.ContainsElectronicGoods())
            {
                if (electronicGoodsSetting.OnlyOnlinePaymentsForElectronicGoods)
                {
                    DeliveryMethodCollection deliveryMethodsPre2 = new DeliveryMethodCollection(core, "DeliveryMethodsWithOnlinePayments");
                    deliveryMethodsPre2.ManuallyFilled = true;
                    // This reuses the payments computed under checkPayments when they exist.
                    // Otherwise it computes them now, with checkDeliveries passed as false.
                    if (tmpEnabledPaymentMethods == null)
                        tmpEnabledPaymentMethods = GetEnabledPayments(core, cart, paymentMethods, cartCurrency, country, domain, false);
                    // The dictionary maps each payment ID to the first enabled method seen with
                    // that ID, and it is handed to each delivery's hasOnlinePaymentMethods check.
                    Dictionary<int, PaymentMethod> enabledPaymentsById = new Dictionary<int, PaymentMethod>();
                    for (int i = 0; i < tmpEnabledPaymentMethods.Count; i++)
                    {
                        PaymentMethod tmpPaymentMethod = tmpEnabledPaymentMethods[i];
                        // Duplicate IDs are skipped so that Dictionary.Add does not throw.
                        if (!enabledPaymentsById.ContainsKey(tmpPaymentMethod.IDPaymentMethod))
                            enabledPaymentsById.Add(tmpPaymentMethod.IDPaymentMethod, tmpPaymentMethod);
                    }

                    for (int i = 0; i < deliveryMethodsTmp.Count; i++)
                    {
                        DeliveryMethod tmpDeliveryMethod = deliveryMethodsTmp[i];
                        // The delivery itself decides, from the enabled payments and the
                        // naSplatkyAllowed setting, whether it offers a qualifying online payment.
                        if (tmpDeliveryMethod.hasOnlinePaymentMethods(electronicGoodsSetting.naSplatkyAllowed, enabledPaymentsById))
                        {
                            deliveryMethodsPre2.Add(tmpDeliveryMethod);
                        }
                    }
                    // This filter is soft: when no delivery has an online payment, the earlier
                    // list is kept and the cart is not left with no deliveries.
                    if (deliveryMethodsPre2.Count > 0)
                        deliveryMethodsTmp = deliveryMethodsPre2;
                }
            }
            #endregion

            // The result may be the very collection SelectByWeight returned, or a new one. The
            // flags on it show which filters removed methods.
            return deliveryMethodsTmp;
        }
        /// <summary>
        /// GetEnabledPayments
        /// </summary>
        /// <param name="cart"></param>
        /// <param name="enabledPayments">for example: _BusinessCore.MicroCore.PaymentMethods.GetEnabledPaymentMethodsForCurrency(_OrderContent.Currency, false) - not call ChangeCurrency</param>
        /// <returns></returns>
        public static PaymentMethodCollection GetEnabledPayments(
            BusinessCore core,
            ICartContentAnalyzer cart,
            PaymentMethodCollection enabledPayments,
            Currency cartCurrency,
            Country targetCountry, string domain, bool checkDeliveries)
        {
            PaymentMethodCollection paymentMethodsTemp = new PaymentMethodCollection(core, "PaymentMethods");
            double cartPriceInDefaultCurrency;
            // The price filter below compares against the cart price in the default currency, not
            // in cartCurrency.
            cartPriceInDefaultCurrency = cart.getCartPriceInDefaultCurrency();
            PaymentMethodCollection tmp = enabledPayments.SelectByPrice(cartPriceInDefaultCurrency);
            // Each flag is set only when its filter removed at least one method, and all five are
            // copied onto the returned collection at the end.
            bool filteredByCurrency = false;
            bool filteredByDomain = false;
            bool filteredByCountry = false;
            bool filteredNoOnline = false;
            bool filteredBySigns = false;
            // When the price filter leaves nothing, the empty collection is returned and no flags
            // are set.
            if (tmp.Count > 0)
            {
                // A null cartCurrency skips the currency filter. For example, if 4 methods pass
                // the price filter and 1 is not enabled for the currency, tmp becomes a 3-method
                // collection and filteredByCurrency is true. If a later filter removes none, tmp
                // stays that same object.
                if (cartCurrency != null)
                {
                    bool filtered = false;
                    PaymentMethodCollection tmp2 = new PaymentMethodCollection(core, "EnabledPaymentMethodsForCurrency");
                    tmp2.ManuallyFilled = true;
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        PaymentMethod paymentMethod = tmp[i];
                        // Currencies are matched by their UniqueID.
                        bool add = paymentMethod.IsEnabledForCurrency(cartCurrency.UniqueID);
                        if (add)
                        {
                            tmp2.Add(paymentMethod);
                        }
                        else
                            filtered = true;
                    }
                    if (filtered)
                    {
                        filteredByCurrency = true;
                        tmp = tmp2;
                    }
                }

                // A null or empty domain skips the domain filter.
                if (!string.IsNullOrEmpty(domain))
                {
                    bool filtered = false;
                    PaymentMethodCollection tmp2 = new PaymentMethodCollection(core, "EnabledPaymentMethodsForDomain");
                    tmp2.ManuallyFilled = true;
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        PaymentMethod paymentMethod = tmp[i];
                        bool add = paymentMethod.IsEnabledForDomain(domain);
                        if (add)
                        {
                            tmp2.Add(paymentMethod);
                        }
                        else
                            filtered = true;
                    }
                    if (filtered)
                    {
                        filteredByDomain = true;
                        tmp = tmp2;
                    }
                }

                // A null targetCountry skips the country filter.
                if (targetCountry != null)
                {
                    PaymentMethodCollection tmp2 = new PaymentMethodCollection(core, "OrderEnabledPaymentsForCountry");
                    tmp2.ManuallyFilled = true;
                    bool filtered = false;
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        PaymentMethod paymentMethod = tmp[i];
                        // Countries are matched by their TextCode.
                        bool add = paymentMethod.IsEnabledForCountry(targetCountry.TextCode);
                        if (add)
                        {
                            tmp2.Add(paymentMethod);
                        }
                        else
                            filtered = true;
                    }
                    if (filtered)
                    {
                        filteredByCountry = true;
                        tmp = tmp2;
                    }
                }


                // When the cart disables online payments, every method that reports itself as an
                // online payment is removed.
                if (cart.IsOnlinePaymentDisabled)
                {
                    PaymentMethodCollection tmp2 = new PaymentMethodCollection(core, "OrderEnabledPaymentsNoOnline");
                    tmp2.ManuallyFilled = true;
                    bool filtered = false;
                    for (int i = 0; i < tmp.Count; i++)
                    {
                        PaymentMethod paymentMethod = tmp[i];
                        bool add = (!paymentMethod.IsOnlinePayment());
                        if (add)
                        {
                            tmp2.Add(paymentMethod);
                        }
                        else
                            filtered = true;
                    }
                    if (filtered)
                    {
                        filteredNoOnline = true;
                        tmp = tmp2;
                    }
                }

                // The payment sign filter uses the same ';'-separated DisabledForSigns rule as the
                // delivery sign filter, and it runs after all the other payment filters.
                PaymentMethodCollection paymentMethodsByAttributes = new PaymentMethodCollection(core, "PaymentsFilteredByProducts");
                paymentMethodsByAttributes.ManuallyFilled = true;
                for (int i = 0; i < tmp.Count; i++)
                {
                    PaymentMethod tmpPaymentMethod = tmp[i];
                    bool add = true;
                    if (tmpPaymentMethod.PaymentMethodMerchantAttrs.Count>0)
                    {
                        // Unlike the delivery filter, this lookup uses the indexer, and a missing
                        // attribute is expected to come back as null.
                        PaymentMethodMerchantAttrs pma = tmpPaymentMethod.PaymentMethodMerchantAttrs["DisabledForSigns"];
                        if (pma != null && !string.IsNullOrEmpty(pma.Value))
                        {
                            string tmpValue = pma.Value;
                            string[] tmpParts = tmpValue.Split(new char[] { ';' });
                            if (tmpParts != null && tmpParts.Length > 0)
                            {
                                bool tmpFilter = cart.ContainsGoodsWithSigns(tmpParts);
                                if (tmpFilter)
                                {
                                    add = false;
                                    filteredBySigns = true;                                    
                                }
                            }
                        }
                    }
                    if (add)
                    {
                        paymentMethodsByAttributes.Add(tmpPaymentMethod);
                    }
                }

                // The filtered collection replaces tmp only when at least one method was dropped
                // for its signs.
                if (filteredBySigns)
                {
                    tmp = paymentMethodsByAttributes;
                }

                // The flags are written onto whichever collection is returned, which may be the
                // price-filtered collection itself.
                tmp.IsFilteredByCountry = filteredByCountry;
                // These writes mutate whichever collection tmp now refers to, which can be the
                // collection returned by SelectByPrice.
                tmp.IsFilteredByCurrency = filteredByCurrency;
                tmp.IsFilteredByDomain = filteredByDomain;
                tmp.IsFilteredNoOnline = filteredNoOnline;
                tmp.IsFilteredBySigns = filteredBySigns;
            }
            // An empty price result is returned without any filtering or flag writes.
            return tmp;
        }
        /// <summary>
        /// Выбрать подходящие способы оплаты для данного способа доставки (по типу DeliveryMethod)
        /// </summary>
        /// <param name="availablePayMethods"></param>
        /// <param name="deliveryMethod"></param>
        /// <returns></returns>
        internal static PaymentMethodCollection SelectEnabledPaymentsForDelivery(
            BusinessCore _BusinessCore,
            PaymentMethodCollection availablePayMethods,
            DeliveryMethod deliveryMethod)
        {
            // The result follows the order of the delivery's combos, not the order of
            // availablePayMethods.
            PaymentMethodCollection paymentMethods = new PaymentMethodCollection(_BusinessCore,
                "SelectedPaymentMethodsForDelivery");
            paymentMethods.ManuallyFilled = true;
            for (int i = 0; i < deliveryMethod.PaymentDeliveryCombos.Count; i++)
            {
                PaymentDeliveryCombo combo = deliveryMethod.PaymentDeliveryCombos[i];
                // A combo whose payment is not in availablePayMethods gives null here, and so does
                // an entry that is not a PaymentMethod, because of the as cast; either is skipped.
                PaymentMethod pm =
                    availablePayMethods.FindByPrimaryKey(combo.IDPaymentMethod) as PaymentMethod;


                if (pm != null) paymentMethods.Add(pm);

            }
            return paymentMethods;
        }
    }
}
