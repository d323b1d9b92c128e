/*
 * Describes one condition of a selection filter: a constraint string, its possible values, a
 * search operator and whether the value is passed as a parameter. The condition belongs to a node
 * through IDSelectConditionNode. The core-based constructors take a primary key, an ObjectData
 * with a property name, or only the core. The string-based constructors fill the attributes
 * directly for a condition that exists only in memory. The search operator is stored as an int and
 * exposed as EnumSearchOperator.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SelectConditionAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSelectCondition;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSelectCondition = Value;
        }

        /// <summary>
        /// The integer fields start at int.MinValue, the strings start empty and ValueAsParameter
        /// starts false.
        /// </summary>
        public int IDSelectCondition = int.MinValue;
        public int IDSelectConditionNode = int.MinValue;
        public string Constraint = string.Empty;
        public string PossibleValues = string.Empty;
        /// <summary>
        /// The operator is kept as a raw int; the SearchOperator property converts it to
        /// EnumSearchOperator.
        /// </summary>
        public int SearchOperator = int.MinValue;
        public bool ValueAsParameter = false;
    }

    [Serializable]
    public class SelectCondition : ISObjectBase
    {
        private SelectConditionAttributes _Attributes = new SelectConditionAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SelectConditionAttributes();
        }

        public SelectCondition(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public SelectCondition(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public SelectCondition(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SELECTCONDITION, inBusinessCore)
        {
        }

        /// <summary>
        /// Condition of a filter built in memory.
        /// </summary>
        public SelectCondition(string Constraint, string PossibleValues, int SearchOperator, bool ValueAsParameter)
            : base()
        {
            // The fields are written straight into _Attributes, not through the property setters,
            // so SetAttrribute is not called for these initial values.
            _Attributes.Constraint = Constraint;
            _Attributes.PossibleValues = PossibleValues;
            _Attributes.SearchOperator = SearchOperator;
            _Attributes.ValueAsParameter = ValueAsParameter;
        }
        /// <summary>
        /// This overload is the four-argument constructor with ValueAsParameter fixed to false.
        /// </summary>
        public SelectCondition(string Constraint, string PossibleValues, int SearchOperator)
            : this(Constraint, PossibleValues, SearchOperator, false)
        {
        }

        public int IDSelectCondition
        {
            get { CheckAttributes("IDSelectCondition"); return _Attributes.IDSelectCondition; }
        }
        public int IDSelectConditionNode
        {
            get { CheckAttributes("IDSelectConditionNode"); return _Attributes.IDSelectConditionNode; }
            set { _Attributes.IDSelectConditionNode = SetAttrribute(ref _Attributes.IDSelectConditionNode, value); }
        }
        public string Constraint
        {
            get { CheckAttributes("Constraint"); return _Attributes.Constraint; }
            set { _Attributes.Constraint = SetAttrribute(ref _Attributes.Constraint, value); }
        }
        public string PossibleValues
        {
            get { CheckAttributes("PossibleValues"); return _Attributes.PossibleValues; }
            set { _Attributes.PossibleValues = SetAttrribute(ref _Attributes.PossibleValues, value); }
        }
        public bool ValueAsParameter
        {
            get { CheckAttributes("ValueAsParameter"); return _Attributes.ValueAsParameter; }
            set { _Attributes.ValueAsParameter = SetAttrribute(ref _Attributes.ValueAsParameter, value); }
        }

        public EnumSearchOperator SearchOperator
        {
            // Because the constructor takes a plain int, any int stored there comes back through
            // this cast as an EnumSearchOperator, whether or not it names a defined member.
            get { CheckAttributes("SearchOperator"); return (EnumSearchOperator)_Attributes.SearchOperator; }
            set { _Attributes.SearchOperator = SetAttrribute(ref _Attributes.SearchOperator, (int)value); }
        }
    }
}
