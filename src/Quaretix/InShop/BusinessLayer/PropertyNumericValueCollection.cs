/*
 * Extends the property value collection with numeric minimum and maximum figures. The Owner
 * constructor adds the PropertyNumericValue ordering to both the view filter and the dynamic SQL.
 * Loaded collections under 1000 items compute min and max in memory. Larger ones run a MINMAX
 * query built from a copy of the current filters, with the owner property's own parameter
 * condition dropped. That result, including MinFrom and MaxTo, is cached for 20 minutes under a
 * hash of the SQL. MinMaxValues, MinValue and MaxValue all trigger the load.
 */
using System;
using System.Diagnostics;
using System.Data.SqlClient;


using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PropertyNumericValueCollection : PropertyValueCollection
    {
        /// <summary>
        /// Set only by the query branch of LoadMinMaxValues, so the in-memory scan runs again on
        /// each call.
        /// </summary>
        private bool _minMaxLoaded = false;
        private MinMaxNumericValues _MinMaxNumericValues = null;

        public PropertyNumericValueCollection(BusinessCore inpBussinessCore, string Name)
            : base(inpBussinessCore, Name)
        {
        }

        public PropertyNumericValueCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner)
            : base(inpBussinessCore, Name, Owner)
        {
            DynSql.Ordering newOrder = new DynSql.Ordering(_BusinessCore.Config.GetConstraint("PropertyNumericValue"));

            ViewFilter.Ordering.Add(newOrder);

            // Implicitne podminky na tridu filtru
            newOrder = new DynSql.Ordering(_BusinessCore.Config.GetConstraint("PropertyNumericValue"));
            DynamicSql.Ordering.Add(newOrder);
        }

        public PropertyNumericValueCollection(BasicCollection ParentCollection)
            : base(ParentCollection)
        {
        }

        private void LoadMinMaxValues()
        {
            if (_minMaxLoaded)
                return;

            // Example: values 3, 7 and 5 give min 3 and max 7. With no numeric items the result
            // keeps Double.MaxValue and Double.MinValue, and MinFrom and MaxTo are not set.
            if (this.Count < 1000)
            {
                double min = Double.MaxValue;
                double max = Double.MinValue;

                for (int i = 0; i < Count; i++)
                {
                    PropertyNumericValue pnv = this[i] as PropertyNumericValue;
                    if (pnv != null)
                    {
                        if (pnv.NumericValue < min) min = pnv.NumericValue;
                        if (pnv.NumericValue > max) max = pnv.NumericValue;
                    }
                }

                _MinMaxNumericValues = new MinMaxNumericValues()
                {
                    MinValue = min,
                    MaxValue = max
                };

            }
            else
            {
                BusinessConfig.SqlReadQueryConfig queryConfig = DynamicSql.SqlProcedure.QueryConfig;
                // The filters and ordering are copied, so the min/max query leaves this
                // collection's own query unchanged.
                DynSql.FilterRoot filterRoot = DynamicSql.FilterRoot.Copy();
                DynSql.FilterRoot paramsFilterRoot = DynamicSql.ParamsFilterRoot.Copy();
                paramsFilterRoot = removeParamConditions(paramsFilterRoot, _ParentObject as Property);

                // A fresh MappedTableList and empty SelectedFields are used. The language IDs and
                // owner ID are copied so the hash reflects the same context.
                DynSql.SqlProcedure sql = new DynSql.SqlProcedure(filterRoot, paramsFilterRoot, DynamicSql.Ordering.Copy(), queryConfig, new BusinessConfig.MappedTableList(), _BusinessCore.UserSession.IDAccount);
                sql.CurrentLanguageID = DynamicSql.SqlProcedure.CurrentLanguageID;
                sql.DefaultLanguageID = DynamicSql.SqlProcedure.DefaultLanguageID;
                sql.SelectedFields = new DynSql.SelectedFields();

                if (ParentObject != null)
                    sql.OwnerID = ParentObject.PrimaryKey;

                DataList rowData = new DataList();

                // The cache key is the SQL hash, so identical filter sets share one result across
                // collections.
                object obj = _BusinessCore.Cache.Get("MinMaxNumericValues", sql.ToHash(), 0, 0, 0, 0, 0);
                if (obj != null && obj is MinMaxNumericValues)
                {
                    _MinMaxNumericValues = obj as MinMaxNumericValues;
                }
                else
                {
                    Stopwatch timingOpen = Stopwatch.StartNew();
                    // Elapsed time is added to this collection's OpeningTime. The query text is
                    // recorded only if none was recorded before.
                    Get_Module().ExecuteQuery(sql, DynSql.EnumProcedureType.MINMAX, ref rowData);
                    timingOpen.Stop();
                    OpeningTime += timingOpen.Elapsed;
                    if (!String.IsNullOrEmpty(rowData.UsedQuery) && String.IsNullOrEmpty(UsedQuery))
                        UsedQuery = "--" + sql.QueryConfig.Name + "\r\n+" + rowData.UsedQuery;

                    // With no rows, nothing is built or cached, and the loaded flag is still set
                    // below.
                    if (rowData.Count > 0)
                    {
                        _MinMaxNumericValues = new MinMaxNumericValues();
                        // Columns are read by position: 0 min, 1 max, 2 MinFrom, 3 MaxTo. A null
                        // or DBNull column leaves that field at its default.
                        if (rowData[0].Data[0] != null && !(rowData[0].Data[0] is DBNull))
                        {
                            _MinMaxNumericValues.MinValue = Convert.ToDouble(rowData[0].Data[0]);
                        }

                        if (rowData[0].Data[1] != null && !(rowData[0].Data[1] is DBNull))
                        {
                            _MinMaxNumericValues.MaxValue = Convert.ToDouble(rowData[0].Data[1]);
                        }

                        if (rowData[0].Data[2] != null && !(rowData[0].Data[2] is DBNull))
                        {
                            _MinMaxNumericValues.MinFrom = Convert.ToDouble(rowData[0].Data[2]);
                        }

                        if (rowData[0].Data[3] != null && !(rowData[0].Data[3] is DBNull))
                        {
                            _MinMaxNumericValues.MaxTo = Convert.ToDouble(rowData[0].Data[3]);
                        }

                        // The result is cached with a 20-minute expiry from now.
                        _BusinessCore.Cache.Add(
                            "MinMaxNumericValues",
                            sql.ToHash(),
                            _MinMaxNumericValues,
                            0, 0, 0, 0, 0, 3,
                            DateTime.Now.AddMinutes(20d));
                    }
                }

                _minMaxLoaded = true;
            }
        }

        private DynSql.FilterRoot removeParamConditions(DynSql.FilterRoot paramsFilterRoot, Property property)
        {
            DynSql.FilterRoot newfilter = new DynSql.FilterRoot();
            // Steps by two because the filter items alternate between a condition and the operator
            // that follows it, and each kept condition takes its operator with it.
            for (int i = 0; i < paramsFilterRoot.ChildItems.Count; i += 2)
            {
                DynSql.IFilter filterItem = paramsFilterRoot.ChildItems[i];
                if (filterItem is DynSql.WhereFilterValue)
                {
                    DynSql.WhereFilterValue valueItem = filterItem as DynSql.WhereFilterValue;
                    // Only "paramid" conditions are copied, and items of any other type or name
                    // are left out. Example: [paramid=5, AND, paramid=9, AND] with IDProperty 5
                    // gives [paramid=9, AND].
                    if (valueItem.ConstraintConfig.Name.ToLower() == "paramid")
                    {
                        // A value that is not a boxed int never matches, so it is kept.
                        if (valueItem.Value is int && (int)valueItem.Value == property.IDProperty)
                            continue;
                        else
                        {
                            newfilter.ChildItems.Add(filterItem);
                            DynSql.IFilter andOperator = paramsFilterRoot.ChildItems[i + 1];
                            newfilter.ChildItems.Add(andOperator);
                            
                        }
                        
                    }
                }
            }

            return newfilter;
        }

        public MinMaxNumericValues MinMaxValues
        {
            get
            {
                LoadMinMaxValues();
                return _MinMaxNumericValues;
            }
        }

        public double MinValue
        {
            get 
            {
                LoadMinMaxValues();
                // Reads the field straight after loading, with no check for a missing result.
                return _MinMaxNumericValues.MinValue;
            }
        }

        public double MaxValue
        {
            get 
            {
                LoadMinMaxValues();
                return _MinMaxNumericValues.MaxValue;
            }
        }
    }
}
