using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.PriceModule
{
    /// <summary>
    /// Settings of one extra pay type (global settings subsection EXTRAPAY_n).
    /// </summary>
    public class ExtraPaySetting
    {
        public bool ExtraPayInPrice = false;
        public ExtraPay.EnumExtraPayApplyDiscount DiscountOnExtraPay = ExtraPay.EnumExtraPayApplyDiscount.NONE;
        public bool ExtraPayOnDelivery = false;
        public bool ExtrapayOnPayment = false;
        public bool IncludeComponent = false;
        public bool PercentFromPacking = false;
        public bool NoForAllPacking = false;
        public bool OnePerItem = false;
        public ExtraPay.EnumExtraPayInclude OrderExtraPayInclude = ExtraPay.EnumExtraPayInclude.PRODUCTPRICE;
    }

    /// <summary>
    /// An extra pay (discount of an EXTRAPAY type) applied to a price, with its value per piece
    /// and for the whole amount.
    /// </summary>
    public class ExtraPay
    {
        /// <summary>
        /// The price the extra pay is added to.
        /// </summary>
        public enum EnumExtraPayInclude
        {
            PRODUCTPRICE = 0,
            SUMPRODUCTSPRICE,
            ORDERPRICE,
            CATALOGUEPRICE
        }

        /// <summary>
        /// The discounts that also lower the extra pay.
        /// </summary>
        public enum EnumExtraPayApplyDiscount
        {
            NONE = 0,
            ALLDISCOUNTS,
            PRODUCTDISCOUNTS,
            VOLUMEDISCOUNTS
        }

        private Discount _ExtraPayDef;

        public double Value = int.MinValue;
        public double ValueWithVat = int.MinValue;
        public double ValueForAmount = int.MinValue;
        public double ValueWithForAmount = int.MinValue;
        public EnumExtraPayInclude IncludeAt = EnumExtraPayInclude.PRODUCTPRICE;
        public EnumExtraPayApplyDiscount ApplyOnDiscounts = EnumExtraPayApplyDiscount.NONE;
        public bool IncludeForDelivery = false;
        public bool IncludeForPayment = false;
        /// <summary>
        /// Number of units an absolute extra pay is charged for.
        /// </summary>
        public double Amount = 1;

        /// <summary>
        /// The discount defining the extra pay; an absolute one gives its values.
        /// </summary>
        public Discount ExtraPayDef
        {
            get { return _ExtraPayDef; }
            set
            {
                _ExtraPayDef = value;
                if (value != null && value.IsAbsolute)
                {
                    Value = ValueForAmount = value.Value;
                    ValueWithVat = ValueWithForAmount = value.ValueWithVat;
                }
            }
        }

        /// <summary>
        /// Values of the extra pay from the price it is computed from: an absolute one gives its
        /// value per unit (times Amount for the amount), a percentage one the percentage of the
        /// price (which already stands for the amount).
        /// </summary>
        public void CalcInitPrice(CalcPrice basePrice)
        {
            if (_ExtraPayDef == null || _ExtraPayDef.Value == int.MinValue) return;
            if (_ExtraPayDef.IsAbsolute)
            {
                Value = _ExtraPayDef.Value;
                ValueWithVat = _ExtraPayDef.ValueWithVat;
                ValueForAmount = Value * Amount;
                ValueWithForAmount = ValueWithVat * Amount;
            }
            else
            {
                Value = ValueForAmount = basePrice.Value * _ExtraPayDef.Value / 100;
                ValueWithVat = ValueWithForAmount = basePrice.ValueWithVat * _ExtraPayDef.Value / 100;
            }
        }

        /// <summary>
        /// Lowers the extra pay by a percentage discount; absolute discounts do not change it.
        /// </summary>
        public void ApplyDiscount(CalcDiscount discount)
        {
            if (discount == null || discount.Discount == null || discount.Discount.IsAbsolute || discount.Discount.Value == int.MinValue) return;
            double factor = (100 - discount.Discount.Value) / 100;
            if (Value != int.MinValue) Value *= factor;
            if (ValueWithVat != int.MinValue) ValueWithVat *= factor;
            if (ValueForAmount != int.MinValue) ValueForAmount *= factor;
            if (ValueWithForAmount != int.MinValue) ValueWithForAmount *= factor;
        }

        #region Order extra pays
        /// <summary>
        /// An extra pay stored with an order.
        /// </summary>
        public class OrderExtraPay
        {
            public int Type;
            public double Value;
            public double ValueWithVat;
            public double ValueForAmount;
            public double ValueForAmountWithVat;
        }

        /// <summary>
        /// The extra pays of an order with their sums per type (101 to 105) and in all.
        /// </summary>
        public class OrderExtraPaylist : List<OrderExtraPay>
        {
            /// <summary>
            /// Sum of the extra pays of the type (0: of all).
            /// </summary>
            private double SumOfType(int type, bool withVat)
            {
                double sum = 0;
                foreach (OrderExtraPay ep in this)
                    if (type == 0 || ep.Type == type) sum += withVat ? ep.ValueForAmountWithVat : ep.ValueForAmount;
                return sum;
            }

            public double Sum_101 { get { return SumOfType(101, false); } }
            public double Sum_102 { get { return SumOfType(102, false); } }
            public double Sum_103 { get { return SumOfType(103, false); } }
            public double Sum_104 { get { return SumOfType(104, false); } }
            public double Sum_105 { get { return SumOfType(105, false); } }
            public double SumWithVat_101 { get { return SumOfType(101, true); } }
            public double SumWithVat_102 { get { return SumOfType(102, true); } }
            public double SumWithVat_103 { get { return SumOfType(103, true); } }
            public double SumWithVat_104 { get { return SumOfType(104, true); } }
            public double SumWithVat_105 { get { return SumOfType(105, true); } }
            public double Sum { get { return SumOfType(0, false); } }
            public double SumWithVat { get { return SumOfType(0, true); } }
        }

        /// <summary>
        /// Reads the extra pays of an order from their XML (EXTRAPAYS/EXTRAPAY elements).
        /// </summary>
        public static OrderExtraPaylist ParseExtraPay(string xml)
        {
            OrderExtraPaylist list = new OrderExtraPaylist();
            if (string.IsNullOrEmpty(xml)) return list;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            foreach (XmlElement el in doc.DocumentElement.SelectNodes("EXTRAPAY"))
            {
                OrderExtraPay ep = new OrderExtraPay();
                ep.Type = int.Parse(el.GetAttribute("Type"), CultureInfo.InvariantCulture);
                ep.Value = double.Parse(el.GetAttribute("Value"), CultureInfo.InvariantCulture);
                ep.ValueWithVat = double.Parse(el.GetAttribute("ValueWithVat"), CultureInfo.InvariantCulture);
                ep.ValueForAmount = double.Parse(el.GetAttribute("ValueForAmount"), CultureInfo.InvariantCulture);
                ep.ValueForAmountWithVat = double.Parse(el.GetAttribute("ValueForAmountWithVat"), CultureInfo.InvariantCulture);
                list.Add(ep);
            }
            return list;
        }

        /// <summary>
        /// The XML of the extra pays of an order, read back by ParseExtraPay.
        /// </summary>
        public static XmlDocument CreateExtraPayXml(OrderExtraPaylist list)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("EXTRAPAYS");
            doc.AppendChild(root);
            if (list != null)
            {
                foreach (OrderExtraPay ep in list)
                {
                    XmlElement el = doc.CreateElement("EXTRAPAY");
                    el.SetAttribute("Type", ep.Type.ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("Value", ep.Value.ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("ValueWithVat", ep.ValueWithVat.ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("ValueForAmount", ep.ValueForAmount.ToString(CultureInfo.InvariantCulture));
                    el.SetAttribute("ValueForAmountWithVat", ep.ValueForAmountWithVat.ToString(CultureInfo.InvariantCulture));
                    root.AppendChild(el);
                }
            }
            return doc;
        }
        #endregion
    }
}
