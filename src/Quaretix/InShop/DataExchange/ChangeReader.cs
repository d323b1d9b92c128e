/*
 * Gives the exporter indexed access to the business objects of one object type, for a change
 * export. Each constructor switches the shared BusinessCore into Change_Export mode and picks a
 * collection for the object type. It then hands the from-date to that collection's dynamic SQL and
 * adds one where-filter for each DefaultProps entry. Callers then read through IObjectReader:
 * Count gives the size, GetObject returns an item, and ClearItemFromMemory passes an index on to
 * the collection.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;

using Quaretix.InShop.Misc;
using Quaretix.InShop.DatabaseLayer;
using BussinesLayer = Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer;
using DynSql = Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.DataExchange {
    public class ChangeReader : IObjectReader
    {
    
        public List<ChangeRecord> _Records; 
        
        private BusinessCore _BusinessCore;
        private BasicCollection _Objects;
        /// <summary>
        /// Object type the constructors use to choose the collection.
        /// </summary>
        private int _ISObjectType;
        

        #region IObjectReader Member


        public void ClearItemFromMemory(int index)
        {
        	_Objects.ClearItemFromMemory(index);
        }

        public BasicCollection Collection
        {
        		get{return _Objects;}
        }

        #endregion

        public class ChangeRecord
        {
            public int intIDRow;
            public int IDObject;
            public int IDISObject;
            public int ISObjectType;
            public string Props;
            public string States;
            public int SaveState;
            public string ExternalID;
            public string ConfigName;
        }

        /// <summary>
        /// Starts as the database layer's null date; each constructor overwrites it with its From
        /// argument.
        /// </summary>
        private DateTime _ChangeFrom = DBEngine.DATETIME_NULL_VALUE;


        private List<DefaultProps> _DefaultProps = null;

        /// <summary>
        /// Takes the collection for the object type alone, with no exchange config involved.
        /// </summary>
        public ChangeReader(BusinessCore inBusinessCore, DateTime From, int inISObjectType, List<DefaultProps> defProps)
        {

            _BusinessCore = inBusinessCore;
            // The export mode is set on the core that was passed in, so every other user of that
            // same core also sees Change_Export afterwards.
            _BusinessCore.ExportMode = BusinessLayer.BusinessConfig.EnumExportMode.Change_Export;
            _ChangeFrom = From;
            _ISObjectType = inISObjectType;
            _Objects = _BusinessCore.GetCollectionByISObjectType(_ISObjectType);
            _Objects.DynamicSql.ExportFrom = From;
            this.DefaultProps = defProps;
            // A null list adds no filters, so the collection is narrowed only by ExportFrom.
            if (this.DefaultProps!=null)
            {
                for (int i = 0; i < this.DefaultProps.Count;i++ )
                {
                    // FilterRoot must be a FilterBindOperator or the cast throws. Only Constraint,
                    // Operator and ConstraintValue are used; for "customer" this adds RoleID
                    // compared with the Customer role number as text.
                    DynSql.WhereFilterValue o = ((DynSql.FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint(this.DefaultProps[i].Constraint));
                    o.CompareOperator = this.DefaultProps[i].Operator;
                    o.Value = this.DefaultProps[i].ConstraintValue;
                }

            }
        }

        /// <summary>
        /// Same steps as the other constructor, but the collection comes from
        /// GetBindCollectionWithAllISObjects, which is given the exchange config.
        /// </summary>
        public ChangeReader(BusinessLayer.DataExchangeConfig.ExchConfig ExchCfg, BusinessCore inBusinessCore, DateTime From, int inISObjectType, List<DefaultProps> defProps)
        {
            _BusinessCore = inBusinessCore;
            _BusinessCore.ExportMode = BusinessLayer.BusinessConfig.EnumExportMode.Change_Export;
            _ChangeFrom = From;
            _ISObjectType = inISObjectType;

            _Objects = _BusinessCore.GetBindCollectionWithAllISObjects(ExchCfg, inISObjectType);
            _Objects.DynamicSql.ExportFrom = From;
            this.DefaultProps = defProps;
            if (this.DefaultProps != null)
            {
                for (int i = 0; i < this.DefaultProps.Count; i++)
                {
                    DynSql.WhereFilterValue o = ((DynSql.FilterBindOperator)_Objects.DynamicSql.FilterRoot).AddFilterValue(_BusinessCore.Config.GetConstraint(this.DefaultProps[i].Constraint));
                    o.CompareOperator = this.DefaultProps[i].Operator;
                    o.Value = this.DefaultProps[i].ConstraintValue;
                }

            }
        }


        /// <summary>
        /// Returns at once and leaves args untouched.
        /// </summary>
        public void ChangeExchangeConfig(Exporter.ExportConfigEventArgs args)
        {
            return;
        }

        /// <summary>
        /// Clamps any date earlier than SqlDateTime's minimum up to that minimum, so
        /// DateTime.MinValue becomes SqlDateTime.MinValue.Value; later dates pass through
        /// unchanged.
        /// </summary>
        public DateTime GetSqlDatetime(DateTime dt)
        {
            if (dt < SqlDateTime.MinValue.Value)
                return SqlDateTime.MinValue.Value;
            else return dt;
        }

        public List<DefaultProps> DefaultProps
        {
            get { return _DefaultProps; }
            set { _DefaultProps = value; }
        }



        #region IObjectReader Member

        /// <summary>
        /// The as-cast yields null, rather than throwing, when the item is not a
        /// BaseBusinessObject.
        /// </summary>
        public BaseBusinessObject GetObject(int index)
        {
            return this._Objects[index] as BaseBusinessObject;
        }

        /// <summary>
        /// Explicit interface member, so Count can be read only through an IObjectReader reference.
        /// </summary>
        int IObjectReader.Count
        {
            get { return this._Objects.Count; }
        }

        #endregion
    }
}
