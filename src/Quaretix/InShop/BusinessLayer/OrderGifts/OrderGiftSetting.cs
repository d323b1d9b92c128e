/*
 * Holds the order-gift module's settings and moves them between plain properties and the global
 * settings section "ORDERGIFTMODULE", which it reaches through BusinessCore. The section has two
 * groups: "BASIC" for switching the module on and showing ranges, and "LIMITATIONS" for product
 * and customer restrictions. Load reads each key and casts it, Save writes every property back,
 * and both use the same key names, so settings saved by Save load back unchanged. The three
 * Has/Can methods reduce the loaded flags to answers that callers can test.
 */
using System;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using System.Data.SqlTypes;
using System.Security.Permissions;

namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
    public class OrderGiftSetting
    {
        #region fields
        private bool _Enabled;
        private bool _OnlyForMarkedProducts;
        private string _EnablingSign;

        private bool _DisableForMarkedProducts;
        private string _DisablingSign;
        private bool _DisableForProductsWithDiscount;

        /// <summary>
        /// Discount threshold that goes with DisableForProductsWithDiscount; it is loaded and saved
        /// as a double, and its unit is not fixed here.
        /// </summary>
        private double _MaxProductDiscount;
        private bool _ProductsWithsignNotInLimit;
        private string _SignNotInLimit;

        private bool _ProductsWithDiscountNotInLimit;
        private double _MaxProductDiscountForLimit;

        /// <summary>
        /// Null until Load finds a non-empty "OnlyForManufacturers" value, and null is also what
        /// Save turns into an empty string.
        /// </summary>
        private string[] _OnlyForManufacturers;

        private bool _DisableForDealers;
        private bool _DisableForCustomersWithDiscount;
        private double _MaxPersonalDiscount;
        private bool _DisableForAccountGroups;
        private string _ExcludedAccountGroups;
        private bool _EnableGiftFromPreviousRange;
        private bool _UnionCurrentAndPrevRanges;

        /// <summary>
        /// Show modes for ranges below and above the current one; CanShowAllRanges is true only
        /// when both are ALL.
        /// </summary>
        private EnumShowRangesMode _ShowPrevRanges;
        private EnumShowRangesMode _ShowNextRanges;
        #endregion

        #region porperties
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        public bool OnlyForMarkedProducts
        {
            get { return _OnlyForMarkedProducts; }
            set { _OnlyForMarkedProducts = value; }
        }

        public string EnablingSign
        {
            get { return _EnablingSign; }
            set { _EnablingSign = value; }
        }


        public bool DisableForMarkedProducts
        {
            get { return _DisableForMarkedProducts; }
            set { _DisableForMarkedProducts = value; }
        }

        public string DisablingSign
        {
            get { return _DisablingSign; }
            set { _DisablingSign = value; }
        }

        public bool DisableForProductsWithDiscount
        {
            get { return _DisableForProductsWithDiscount; }
            set { _DisableForProductsWithDiscount = value; }
        }

        public double MaxProductDiscount
        {
            get { return _MaxProductDiscount; }
            set { _MaxProductDiscount = value; }
        }

        public bool ProductsWithSignNotInLimit
        {
            get { return _ProductsWithsignNotInLimit; }
            set { _ProductsWithsignNotInLimit = value; }
        }

        public string ProductSignNotInLimit
        {
            get { return _SignNotInLimit; }
            set { _SignNotInLimit = value; }
        }

        public bool ProductsWithDiscountNotInLimit
        {
            get { return _ProductsWithDiscountNotInLimit; }
            set { _ProductsWithDiscountNotInLimit = value; }
        }

        public double MaxProductDiscountForLimit
        {
            get { return _MaxProductDiscountForLimit; }
            set { _MaxProductDiscountForLimit = value; }
        }

        /// <summary>
        /// The getter returns the stored array itself, so a caller that changes its elements
        /// changes this setting too.
        /// </summary>
        public string[] OnlyForManufacturers
        {
            get { return _OnlyForManufacturers; }
            set { _OnlyForManufacturers = value; }
        }

        public bool DisableForDealers
        {
            get { return _DisableForDealers; }
            set { _DisableForDealers = value; }
        }

        public bool DisableForCustomersWithDiscount
        {
            get { return _DisableForCustomersWithDiscount; }
            set { _DisableForCustomersWithDiscount = value; }
        }

        public double MaxPersonalDiscount
        {
            get { return _MaxPersonalDiscount; }
            set { _MaxPersonalDiscount = value; }
        }

        public bool DisableForAccountGroups
        {
            get { return _DisableForAccountGroups; }
            set { _DisableForAccountGroups = value; }
        }

        public string ExcludedAccountGroups
        {
            get { return _ExcludedAccountGroups; }
            set { _ExcludedAccountGroups = value; }
        }

        public bool EnableGiftFromPreviousRange
        {
            get { return _EnableGiftFromPreviousRange; }
            set { _EnableGiftFromPreviousRange = value; }
        }

        public bool UnionCurrentAndPrevRanges
        {
            get { return _UnionCurrentAndPrevRanges; }
            set { _UnionCurrentAndPrevRanges = value; }
        }

        public EnumShowRangesMode ShowPrevRanges
        {
            get { return _ShowPrevRanges; }
            set { _ShowPrevRanges = value; }
        }

        public EnumShowRangesMode ShowNextRanges
        {
            get { return _ShowNextRanges; }
            set { _ShowNextRanges = value; }
        }
        #endregion

        /// <summary>
        /// Reads the section into the properties; call it before relying on any of them, because a
        /// new instance holds only type defaults.
        /// </summary>
        public void Load(BusinessCore core)
        {
            // promena pro praci se sekci
            GlobalSettSection orgSect = core.GetGlobalSettSection("ORDERGIFTMODULE");
            if (orgSect != null)
            {
                try
                {
                    string groupKey = "BASIC";
                    // Casting the object from FindValue to bool or double unboxes it, so a null
                    // value throws NullReferenceException, which is caught below. A value of
                    // another type throws InvalidCastException, which is not caught here.
                    Enabled = (bool)orgSect.FindValue(groupKey, "ModuleEnabled");

                    EnableGiftFromPreviousRange = (bool)orgSect.FindValue(groupKey, "EnableGiftFromPreviousRange");
                    // Range modes go through toEnumShowRangesMode instead of a direct cast, so a
                    // null, unknown or differently typed value becomes DISABLED and does not
                    // throw.
                    ShowPrevRanges = toEnumShowRangesMode(orgSect.FindValue(groupKey, "ShowPrevRanges"));
                    ShowNextRanges = toEnumShowRangesMode(orgSect.FindValue(groupKey, "ShowNextRanges"));
                    UnionCurrentAndPrevRanges = (bool)orgSect.FindValue(groupKey, "UnionCurrentAndPrevRanges");

                    groupKey = "LIMITATIONS";
                    OnlyForMarkedProducts = (bool)orgSect.FindValue(groupKey, "OnlyForMarkedProducts");
                    // Casting null to string does not throw, so a missing sign key reaches the
                    // check below instead of the catch.
                    EnablingSign = (string)orgSect.FindValue(groupKey, "EnablingSign");
                    // A null or empty sign falls back to "SIGN1"; DisablingSign and
                    // ProductSignNotInLimit use the same fallback.
                    if (String.IsNullOrEmpty(EnablingSign)) EnablingSign = "SIGN1";

                    DisableForMarkedProducts = (bool)orgSect.FindValue(groupKey, "DisableForMarkedProducts");
                    DisablingSign = (string)orgSect.FindValue(groupKey, "DisablingSign");
                    if (String.IsNullOrEmpty(DisablingSign)) DisablingSign = "SIGN1";

                    DisableForProductsWithDiscount = (bool)orgSect.FindValue(groupKey, "DisableForProductsWithDiscount");
                    MaxProductDiscount = (double)orgSect.FindValue(groupKey, "MaxProductDiscount");

                    ProductsWithSignNotInLimit = (bool)orgSect.FindValue(groupKey, "ProductsWithSignNotInLimit");
                    ProductSignNotInLimit = (string)orgSect.FindValue(groupKey, "ProductSignNotInLimit");
                    if (String.IsNullOrEmpty(ProductSignNotInLimit)) ProductSignNotInLimit = "SIGN1";
                    ProductsWithDiscountNotInLimit = (bool)orgSect.FindValue(groupKey, "ProductsWithDiscountNotInLimit");
                    MaxProductDiscountForLimit = (double)orgSect.FindValue(groupKey, "MaxProductDiscountForLimit");

                    DisableForDealers = (bool)orgSect.FindValue(groupKey, "DisableForDealers");
                    DisableForCustomersWithDiscount = (bool)orgSect.FindValue(groupKey, "DisableForCustomersWithDiscount");
                    MaxPersonalDiscount = (double)orgSect.FindValue(groupKey, "MaxPersonalDiscount");

                    DisableForAccountGroups = (bool)orgSect.FindValue(groupKey, "DisableForAccountGroups");
                    // The stored key is "ExcludeAccountGroups", which differs from the property
                    // name, and Save writes it under that same key. This value gets no default, so
                    // it can stay null, and HasCustomerRelatedCondition then ignores
                    // DisableForAccountGroups.
                    ExcludedAccountGroups = (string)orgSect.FindValue(groupKey, "ExcludeAccountGroups");

                    // The list is kept as one ';'-separated string, for example "A;B". Split gives
                    // ["A","B"], while "A;;B" gives three entries, one of them empty.
                    string strOnlyForManufacturers = (string)orgSect.FindValue(groupKey, "OnlyForManufacturers");
                    // When the stored list is empty or missing, OnlyForManufacturers is not
                    // assigned and keeps whatever value it had before this call.
                    if (!String.IsNullOrEmpty(strOnlyForManufacturers))
                    {
                        OnlyForManufacturers = strOnlyForManufacturers.Split(';');
                    }
                }
                catch (NullReferenceException)
                {
                    // Only a null scalar value ends up here, and it is reported as an installation
                    // error that names the section.
                    throw new Exception("Chyba instalace, chybí konfigurační parametr v sekci ORDERGIFTMODULE");
                }
            }
            else
            {
                // When the section does not exist, only Enabled is reset and every other property
                // keeps its current value.
                Enabled = false;
            }
        }

        /// <summary>
        /// Turns a raw section value into a show mode. An enum passes through unchanged, a string
        /// is parsed without regard to case, and null or any other type gives DISABLED.
        /// </summary>
        private EnumShowRangesMode toEnumShowRangesMode(object value)
        {
            if (value == null) return EnumShowRangesMode.DISABLED;
            else if (value is EnumShowRangesMode) return (EnumShowRangesMode)value;
            else if (value is string)
            {
                string sValue = value.ToString();
                EnumShowRangesMode evalue;
                // The string is upper-cased before parsing, so "all" becomes "ALL" and matches
                // ALL; text that does not parse gives DISABLED.
                if (Enum.TryParse(sValue.ToUpper(), out evalue)) return evalue;
                else return EnumShowRangesMode.DISABLED;
            }
            else return EnumShowRangesMode.DISABLED;
        }

        /// <summary>
        /// Writes every property back into the section, using the same group and key names that
        /// Load reads.
        /// </summary>
        public void Save(BusinessCore core)
        {
            // promena pro praci se sekci
            GlobalSettSection orgSect = core.GetGlobalSettSection("ORDERGIFTMODULE");
            if (orgSect == null)
            {
                // Save, unlike Load, does not treat a missing section as "disabled"; it throws and
                // writes nothing.
                throw new Exception("Chyba instalace, chybí sekce ORDERGIFTMODULE");
            }
            // PrepareForUpdate comes before the first SetValue, and Save at the end follows the
            // last one, and the calls are made in that order.
            orgSect.PrepareForUpdate();

            string groupKey = "BASIC";
            orgSect.SetValue(groupKey, "ModuleEnabled", Enabled, true);
            orgSect.SetValue(groupKey, "EnableGiftFromPreviousRange", EnableGiftFromPreviousRange, true);
            // The show modes are written as enum values, and Load accepts either that form or a
            // string.
            orgSect.SetValue(groupKey, "ShowPrevRanges", ShowPrevRanges, true);
            orgSect.SetValue(groupKey, "ShowNextRanges", ShowNextRanges, true);
            orgSect.SetValue(groupKey, "UnionCurrentAndPrevRanges", UnionCurrentAndPrevRanges, true);

            groupKey = "LIMITATIONS";
            orgSect.SetValue(groupKey, "OnlyForMarkedProducts", OnlyForMarkedProducts, true);
            orgSect.SetValue(groupKey, "EnablingSign", EnablingSign, true);
            orgSect.SetValue(groupKey, "DisableForMarkedProducts", DisableForMarkedProducts, true);
            orgSect.SetValue(groupKey, "DisablingSign", DisablingSign, true);
            orgSect.SetValue(groupKey, "DisableForProductsWithDiscount", DisableForProductsWithDiscount, true);
            orgSect.SetValue(groupKey, "MaxProductDiscount", MaxProductDiscount, true);

            orgSect.SetValue(groupKey, "ProductsWithSignNotInLimit", ProductsWithSignNotInLimit, true);
            orgSect.SetValue(groupKey, "ProductSignNotInLimit", ProductSignNotInLimit, true);
            orgSect.SetValue(groupKey, "ProductsWithDiscountNotInLimit", ProductsWithDiscountNotInLimit, true);
            orgSect.SetValue(groupKey, "MaxProductDiscountForLimit", MaxProductDiscountForLimit, true);

            orgSect.SetValue(groupKey, "DisableForDealers", DisableForDealers, true);
            orgSect.SetValue(groupKey, "DisableForCustomersWithDiscount", DisableForCustomersWithDiscount, true);
            orgSect.SetValue(groupKey, "MaxPersonalDiscount", MaxPersonalDiscount, true);

            orgSect.SetValue(groupKey, "DisableForAccountGroups", DisableForAccountGroups, true);
            orgSect.SetValue(groupKey, "ExcludeAccountGroups", ExcludedAccountGroups, true);
            // A null list is stored as String.Empty, which Load skips, so null survives the round
            // trip. A list such as ["A","B"] is stored as "A;B" and splits back into the same two
            // entries.
            if (OnlyForManufacturers != null)
                orgSect.SetValue(groupKey, "OnlyForManufacturers", String.Join(";", OnlyForManufacturers), true);
            else orgSect.SetValue(groupKey, "OnlyForManufacturers", String.Empty, true);

            orgSect.Save();
        }

        /// <summary>
        /// Je vybrána některá z podmínek omezenících zboží v košiši?
        /// </summary>
        public bool HasOrderRelatedCondition()
        {
            // Only these four product conditions count: the two sign flags, the discount flag and
            // a non-empty manufacturer list. The "not in limit" settings are not checked here.
            return OnlyForMarkedProducts || DisableForMarkedProducts 
                || DisableForProductsWithDiscount || (OnlyForManufacturers != null && OnlyForManufacturers.Length > 0);
        }

        /// <summary>
        /// Je vybrána některá z podmínek omezující zákazníka (omezuje pro všechny nákupy!)
        /// </summary>
        public bool HasCustomerRelatedCondition()
        {
            // The account-group exclusion counts only when its flag is set and the group string is
            // not empty. The dealer flag and the personal discount flag count by themselves.
            return DisableForDealers || DisableForCustomersWithDiscount || 
                (DisableForAccountGroups && !String.IsNullOrEmpty(ExcludedAccountGroups));
        }

        /// <summary>
        /// Můžou se vypsat všechna předchozí a všechna další pásma (nastavení je na nekonečno) 
        /// </summary>
        public bool CanShowAllRanges()
        {
            // True only when both directions are ALL; if either one is DISABLED or any other mode,
            // the result is false.
            return ShowPrevRanges == EnumShowRangesMode.ALL && ShowNextRanges == EnumShowRangesMode.ALL;
        }
    }
}
