using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Kinds of the parts of an order number mask.
    /// </summary>
    public enum OrderNumberElementType
    {
        OrderNumberUserText,
        OrderNumberDateTime,
        OrderNumberCustomerNumber,
        OrderNumberOrderNumber,
        OrderNumber = OrderNumberOrderNumber,
        Number = OrderNumberOrderNumber,
        Random = OrderNumberOrderNumber
    }

    /// <summary>
    /// How the number part is counted: in one sequence, at random, or per account from the
    /// account's (or the own) date for all or per month.
    /// </summary>
    public enum OrderNumberType
    {
        Sequence = 0,
        Random = 1,
        UserOrOwnDateGlobalNumber = 2,
        UserOrOwnDateMonthNumber = 3
    }

    /// <summary>
    /// When the sequence starts again from 1 (declaration order).
    /// </summary>
    public enum NumericArrayType
    {
        Never = 0,
        Yearly = 1,
        Monthly = 2,
        Daily = 3
    }

    /// <summary>
    /// A part of the order number mask.
    /// </summary>
    public interface IOrderNumberElement
    {
        OrderNumberElementType ElementType { get; }
        /// <summary>
        /// Sample text of the part (for the mask editor).
        /// </summary>
        string Format();
        object Tag { get; set; }
    }

    /// <summary>
    /// Fixed text.
    /// </summary>
    public class OrderNumberUserText : IOrderNumberElement
    {
        public string Text = string.Empty;
        public OrderNumberElementType ElementType { get { return OrderNumberElementType.OrderNumberUserText; } }
        public object Tag { get; set; }
        public string Format() { return Text; }
    }

    /// <summary>
    /// The date of the order in the .NET date format.
    /// </summary>
    public class OrderNumberDateTime : IOrderNumberElement
    {
        public string DateFormat = "yyyyMMdd";
        public OrderNumberElementType ElementType { get { return OrderNumberElementType.OrderNumberDateTime; } }
        public object Tag { get; set; }
        public string Format() { return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// The ID of the ordering account in the .NET number format.
    /// </summary>
    public class OrderNumberCustomerNumber : IOrderNumberElement
    {
        public string ValueFormat = "0";
        public OrderNumberElementType ElementType { get { return OrderNumberElementType.OrderNumberCustomerNumber; } }
        public object Tag { get; set; }
        public string Format() { return 1.ToString(ValueFormat, CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// The counted number of the order in the .NET number format; own date (day, month) is the
    /// start of the year for the UserOrOwnDate kinds.
    /// </summary>
    public class OrderNumberOrderNumber : IOrderNumberElement
    {
        public string ValueFormat = "0";
        public OrderNumberType OrderNumberType = OrderNumberType.Sequence;
        public NumericArrayType NumericArrayType = NumericArrayType.Never;
        public int OwnDateDay = 1;
        public int OwnDateMonth = 1;
        public OrderNumberElementType ElementType { get { return OrderNumberElementType.OrderNumberOrderNumber; } }
        public object Tag { get; set; }
        public string Format() { return 1.ToString(ValueFormat, CultureInfo.InvariantCulture); }
    }

    /// <summary>
    /// Builds order numbers from the mask kept in the ORDERSETTINGS section (subsection
    /// ORDERNUMBER, value MASK: the parts separated by '|', each "kind:values" with its values
    /// separated by ';').
    /// </summary>
    public class OrderNumberConstructor
    {
        private const string SUBSECTION = "ORDERNUMBER";
        private const string KEY = "MASK";

        private GlobalSettSection _Section;
        private List<IOrderNumberElement> _Elements = new List<IOrderNumberElement>();

        public OrderNumberConstructor(GlobalSettSection section)
        {
            _Section = section;
            ReadElements();
        }

        public List<IOrderNumberElement> Elements
        {
            get { return _Elements; }
        }

        private OrderNumberOrderNumber NumberElement
        {
            get
            {
                foreach (IOrderNumberElement e in _Elements)
                    if (e is OrderNumberOrderNumber) return (OrderNumberOrderNumber)e;
                return null;
            }
        }

        private void ReadElements()
        {
            _Elements.Clear();
            object mask = _Section != null ? _Section.FindValue(SUBSECTION, KEY) : null;
            if (mask == null) return;
            foreach (string part in mask.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = part.IndexOf(':');
                OrderNumberElementType type = (OrderNumberElementType)int.Parse(colon < 0 ? part : part.Substring(0, colon));
                string[] v = colon < 0 ? new string[0] : Unescape(part.Substring(colon + 1)).Split(';');
                switch (type)
                {
                    case OrderNumberElementType.OrderNumberUserText:
                        _Elements.Add(new OrderNumberUserText { Text = v.Length > 0 ? v[0] : string.Empty });
                        break;
                    case OrderNumberElementType.OrderNumberDateTime:
                        _Elements.Add(new OrderNumberDateTime { DateFormat = v[0] });
                        break;
                    case OrderNumberElementType.OrderNumberCustomerNumber:
                        _Elements.Add(new OrderNumberCustomerNumber { ValueFormat = v[0] });
                        break;
                    case OrderNumberElementType.OrderNumberOrderNumber:
                        _Elements.Add(new OrderNumberOrderNumber
                        {
                            ValueFormat = v[0],
                            OrderNumberType = (OrderNumberType)int.Parse(v[1]),
                            NumericArrayType = (NumericArrayType)int.Parse(v[2]),
                            OwnDateDay = int.Parse(v[3]),
                            OwnDateMonth = int.Parse(v[4])
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the mask to the section (saved with it).
        /// </summary>
        public void WriteElements()
        {
            List<string> parts = new List<string>();
            foreach (IOrderNumberElement e in _Elements)
            {
                string values;
                if (e is OrderNumberUserText) values = ((OrderNumberUserText)e).Text;
                else if (e is OrderNumberDateTime) values = ((OrderNumberDateTime)e).DateFormat;
                else if (e is OrderNumberCustomerNumber) values = ((OrderNumberCustomerNumber)e).ValueFormat;
                else
                {
                    OrderNumberOrderNumber n = (OrderNumberOrderNumber)e;
                    values = n.ValueFormat + ";" + (int)n.OrderNumberType + ";" + (int)n.NumericArrayType + ";" + n.OwnDateDay + ";" + n.OwnDateMonth;
                }
                parts.Add((int)e.ElementType + ":" + Escape(values));
            }
            _Section.SetValue(SUBSECTION, KEY, string.Join("|", parts.ToArray()), true);
        }

        private static string Escape(string s)
        {
            return (s ?? string.Empty).Replace("%", "%25").Replace("|", "%7C");
        }

        private static string Unescape(string s)
        {
            return s.Replace("%7C", "|").Replace("%25", "%");
        }

        public OrderNumberType GetOrderNumberType()
        {
            OrderNumberOrderNumber n = NumberElement;
            return n != null ? n.OrderNumberType : OrderNumberType.Sequence;
        }

        /// <summary>
        /// Start of the period the order counter runs in: for the UserOrOwnDate kinds the last own
        /// date (start of the year, of the month for the month kind), else by the numeric array
        /// type; DateTime.MinValue when the counter never restarts.
        /// </summary>
        public DateTime GetNumericArrayResetDate()
        {
            OrderNumberOrderNumber n = NumberElement;
            DateTime today = DateTime.Today;
            if (n == null) return DateTime.MinValue;
            switch (n.OrderNumberType)
            {
                case OrderNumberType.UserOrOwnDateGlobalNumber:
                    DateTime start = new DateTime(today.Year, n.OwnDateMonth, Math.Min(n.OwnDateDay, DateTime.DaysInMonth(today.Year, n.OwnDateMonth)));
                    return start > today ? start.AddYears(-1) : start;
                case OrderNumberType.UserOrOwnDateMonthNumber:
                    DateTime monthStart = new DateTime(today.Year, today.Month, Math.Min(n.OwnDateDay, DateTime.DaysInMonth(today.Year, today.Month)));
                    return monthStart > today ? monthStart.AddMonths(-1) : monthStart;
            }
            switch (n.NumericArrayType)
            {
                case NumericArrayType.Yearly: return new DateTime(today.Year, 1, 1);
                case NumericArrayType.Monthly: return new DateTime(today.Year, today.Month, 1);
                case NumericArrayType.Daily: return today;
                default: return DateTime.MinValue;
            }
        }

        private static readonly Random _Random = new Random();

        /// <summary>
        /// The order number by the mask for the counter and the ordering account; the Random kind
        /// puts a random number of the format's width in place of the counter.
        /// </summary>
        public string GetOrderNumber(int counter, int IDAccount)
        {
            StringBuilder sb = new StringBuilder();
            foreach (IOrderNumberElement e in _Elements)
            {
                if (e is OrderNumberCustomerNumber)
                    sb.Append(IDAccount.ToString(((OrderNumberCustomerNumber)e).ValueFormat, CultureInfo.InvariantCulture));
                else if (e is OrderNumberOrderNumber)
                {
                    OrderNumberOrderNumber n = (OrderNumberOrderNumber)e;
                    int value = counter;
                    if (n.OrderNumberType == OrderNumberType.Random)
                    {
                        int digits = Math.Max(n.ValueFormat.Length, 1);
                        lock (_Random) value = _Random.Next((int)Math.Min(int.MaxValue, Math.Pow(10, Math.Min(digits, 9))));
                    }
                    sb.Append(value.ToString(n.ValueFormat, CultureInfo.InvariantCulture));
                }
                else
                    sb.Append(e.Format());
            }
            return sb.ToString();
        }
    }
}
