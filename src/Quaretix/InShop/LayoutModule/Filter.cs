/*
 * Business object for a filter that links to one select-condition node and owns a set of order
 * conditions. FilterAttributes holds the stored fields, with IDFilter as the primary key. Filter
 * calls CheckAttributes with a field's name before reading it, resolves the linked node from
 * IDSelectConditionNode on each get, and builds its order-condition collection on first use.
 * FilterCollection returns its items cast to Filter.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class FilterAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDFilter;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDFilter = Value;
        }

        /// <summary>
        /// Both IDs start at int.MinValue until they are set or loaded.
        /// </summary>
        public int IDFilter = int.MinValue;
        public int IDSelectConditionNode = int.MinValue;
    }

    [Serializable]
    public class Filter : ISObjectBase
    {
        private FilterAttributes _Attributes = new FilterAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            // Builds new attributes only when the field is null, so values already held are kept.
            if (_Attributes == null) _Attributes = new FilterAttributes();
        }

        public Filter(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public Filter(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public Filter(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.FILTER, inBusinessCore)
        {
        }

        /// <summary>
        /// There is no setter, so the value changes only through SetPrimaryKey on FilterAttributes.
        /// </summary>
        public int IDFilter
        {
            get { CheckAttributes("IDFilter"); return _Attributes.IDFilter; }
        }
        public int IDSelectConditionNode
        {
            get { CheckAttributes("IDSelectConditionNode"); return _Attributes.IDSelectConditionNode; }
            set { _Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value); }
        }

        private SelectConditionNode _SelectConditionNode = null;
        public SelectConditionNode SelectConditionNode
        {
            // Each get passes the cached node and the current IDSelectConditionNode to
            // GetPropertyValue and stores whatever it returns.
            get { return _SelectConditionNode = GetPropertyValue("SelectConditionNode", _SelectConditionNode, IDSelectConditionNode); }
        }

        private OrderConditionForFilterCollection _OrderConditions;
        public OrderConditionForFilterCollection OrderConditions
        {
            get
            {
                // Built once on first access, with this filter passed to the collection as its
                // owner.
                if (_OrderConditions == null) _OrderConditions = new OrderConditionForFilterCollection(_BusinessCore, "OrderConditionForFilterCollection", this);
                return _OrderConditions;
            }
        }
    }

    public class FilterCollection : BasicCollection
    {
        public FilterCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        public FilterCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new Filter this[int index]
        {
            // The direct cast throws InvalidCastException if GetObject returns an item that is not
            // a Filter.
            get { return (Filter)this.GetObject(index); }
        }
    }
}
