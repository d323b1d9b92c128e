/*
 * Describes one sort step of a filter: the constraint to sort on, an optional direction and a
 * priority. It derives from ISObjectBase, so the constructor for a new object passes the
 * ORDERCONDITION object type. A separate constructor builds the ordering in memory without a
 * business core. All values sit in an attribute holder that is read after CheckAttributes and
 * written through SetAttrribute.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class OrderConditionAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDOrderCondition;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDOrderCondition = Value;
        }

        /// <summary>
        /// int.MinValue marks unset keys and an unset priority.
        /// </summary>
        public int IDOrderCondition = int.MinValue;
        public int IDFilter = int.MinValue;
        public string Constraint = string.Empty;
        /// <summary>
        /// Nullable so that "no direction given" can be told apart from either explicit direction.
        /// </summary>
        public bool? OrderType = null;
        public int Priority = int.MinValue;
    }

    [Serializable]
    public class OrderCondition : ISObjectBase
    {
        private OrderConditionAttributes _Attributes = new OrderConditionAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new OrderConditionAttributes();
        }

        public OrderCondition(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public OrderCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        /// <summary>
        /// Tags the new object with the order-condition member of ISObjectTypeEnum.
        /// </summary>
        public OrderCondition(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.ORDERCONDITION, inBusinessCore)
        {
        }

        /// <summary>
        /// Ordering built in memory; OrderType true sorts descending, null leaves the default.
        /// </summary>
        public OrderCondition(string Constraint, int Priority)
            : base()
        {
            // Writes the fields directly, bypassing the property setters. OrderType stays null and
            // IDFilter stays unset.
            _Attributes.Constraint = Constraint;
            _Attributes.Priority = Priority;
        }

        public int IDOrderCondition
        {
            get { CheckAttributes("IDOrderCondition"); return _Attributes.IDOrderCondition; }
        }
        public int IDFilter
        {
            get { CheckAttributes("IDFilter"); return _Attributes.IDFilter; }
            set { _Attributes.IDFilter = SetAttrribute(ref _Attributes.IDFilter, value); }
        }
        public string Constraint
        {
            get { CheckAttributes("Constraint"); return _Attributes.Constraint; }
            set { _Attributes.Constraint = SetAttrribute(ref _Attributes.Constraint, value); }
        }
        public bool? OrderType
        {
            get { CheckAttributes("OrderType"); return _Attributes.OrderType; }
            set { _Attributes.OrderType = SetAttrribute(ref _Attributes.OrderType, value); }
        }
        public int Priority
        {
            get { CheckAttributes("Priority"); return _Attributes.Priority; }
            set { _Attributes.Priority = SetAttrribute(ref _Attributes.Priority, value); }
        }
    }
}
