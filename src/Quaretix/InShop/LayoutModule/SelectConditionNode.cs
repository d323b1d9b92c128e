/*
 * Represents a node in a tree of selection conditions. Each node stores the key of its parent node
 * and an operator that joins its children. SelectConditionNodeAttributes holds the raw values, and
 * SelectConditionNode exposes them through CheckAttributes and SetAttrribute. A separate
 * constructor builds a node in memory from an EnumBindOperator.
 * SelectConditionNodeForParentCollection holds child nodes and can take a SelectConditionNode as
 * owner.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.LayoutModule
{
    public class SelectConditionNodeAttributes : ISObjectBaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDSelectConditionNode;
        }
        public override void SetPrimaryKey(int Value)
        {
            IDSelectConditionNode = Value;
        }

        public int IDSelectConditionNode = int.MinValue;
        /// <summary>
        /// This is the parent node's key; it stays int.MinValue until it is set.
        /// </summary>
        public int IDParentNode = int.MinValue;
        public int Operator = int.MinValue;
    }

    [Serializable]
    public class SelectConditionNode : ISObjectBase
    {
        private SelectConditionNodeAttributes _Attributes = new SelectConditionNodeAttributes();

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new SelectConditionNodeAttributes();
        }

        public SelectConditionNode(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public SelectConditionNode(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        public SelectConditionNode(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.SELECTCONDITIONNODE, inBusinessCore)
        {
        }

        /// <summary>
        /// Node of a filter built in memory.
        /// </summary>
        public SelectConditionNode(EnumBindOperator bindOperator)
            : base()
        {
            // The bind operator is stored as its int value, written directly into the attributes
            // without going through SetAttrribute.
            _Attributes.Operator = (int)bindOperator;
        }

        public int IDSelectConditionNode
        {
            get { CheckAttributes("IDSelectConditionNode"); return _Attributes.IDSelectConditionNode; }
        }
        public int IDParentNode
        {
            get { CheckAttributes("IDParentNode"); return _Attributes.IDParentNode; }
            set { _Attributes.IDParentNode = SetAttrribute(ref _Attributes.IDParentNode, value); }
        }
        /// <summary>
        /// Operator is exposed as a raw int, unlike the enum-typed properties elsewhere, so a
        /// caller needing EnumBindOperator must cast the value itself.
        /// </summary>
        public int Operator
        {
            get { CheckAttributes("Operator"); return _Attributes.Operator; }
            set { _Attributes.Operator = SetAttrribute(ref _Attributes.Operator, value); }
        }
    }

    public class SelectConditionNodeForParentCollection : BasicCollection
    {
        public SelectConditionNodeForParentCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }
        /// <summary>
        /// The owner is a SelectConditionNode, which matches the parent link kept in IDParentNode.
        /// </summary>
        public SelectConditionNodeForParentCollection(BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public SelectConditionNodeForParentCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        public new SelectConditionNode this[int index]
        {
            get { return (SelectConditionNode)this.GetObject(index); }
        }
    }
}
