/*
 * Builds the query text and SQL parameters that the inherited SqlAsXmlDocumentReader runs against
 * a Money Sx database. The constructor takes the connector and its SQL data provider, and every
 * later method reads settings from them. getFormatedQuery fills the query's placeholders,
 * including per-flag columns built from the provider's flag mappings. CreateSqlParameters fills
 * SqlParametrs. getSqlParametrToLog renders the preference values as text for logging.
 * getLastTransferParameterValue reads the first parameter back, so it must run after
 * CreateSqlParameters has put @LastTransfer at index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.DataConnectors.SQLDataAccessProvider;
using System.Data.SqlClient;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.MoneySxConnectors
{
    class MoneySxXmlDocumentReader: SqlAsXmlDocumentReader
    {
        MoneySxConnector _connector;
        /// <summary>
        /// Fetched once in the constructor and shared by all methods below for the eShop values,
        /// preferences and flag mappings.
        /// </summary>
        MoneySxSQLDataProvider _sqlProvider;

        public MoneySxXmlDocumentReader(MoneySxConnector connector)
            : base(connector)
        {
            _connector = connector;
            _sqlProvider = _connector.getSqlDataProvider();
        }

        /// <summary>
        /// {0} is the column and {1} the eShop database name; the [:eShopDbName:] token is replaced
        /// separately for queries that use it instead.
        /// </summary>
        public override string getFormatedQuery(string Query, string Column)
        {
            // string.Format treats braces as format items, so a query may use only {0} and {1};
            // literal braces must be doubled, and a higher index throws FormatException.
            string retQuery = string.Format(Query, Column, this._sqlProvider.eShopDbName);
            // The square-bracket token passes through string.Format untouched and is swapped in
            // here.
            retQuery = retQuery.Replace("[:eShopDbName:]",  this._sqlProvider.eShopDbName);

            string FlagsParams = string.Empty;
            string FlagsQuery = string.Empty;
            // The ProductKey prefix; its length is used below to cut the prefix off each matching
            // external code.
            string propertiesMapping = MoneySxPropertyPrefixMapping.EnumToPrefix(Quaretix.InShop.MoneySxConnectors.MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey);

            string productKey;
            // Only flag mappings whose external code starts with the ProductKey prefix become
            // columns; the rest of the code after the prefix is the flag key. For example, prefix
            // "P_" and code "P_NEW" give key "NEW".
            foreach (Mapping curMapping in _sqlProvider.FlagsMapping)
            {
                // IndexOf returning 0 means the external code starts with the prefix; codes that
                // are empty or have other prefixes are skipped.
                if (string.IsNullOrEmpty(curMapping.ExternalCode) == false
                    && curMapping.ExternalCode.IndexOf(MoneySxPropertyPrefixMapping.EnumToPrefix( MoneySxPropertyPrefixMapping.ePropertyMapping.ProductKey)) == 0)
                {
                    // An external code equal to the bare prefix gives an empty key, which matches
                    // only flags with an empty Kod.
                    productKey = curMapping.ExternalCode.Substring(propertiesMapping.Length);

                    // The separator goes in only from the second entry on; for example,
                    // InShopCodes 3 and 7 give "MAX(...) AS b3, MAX(...) AS b7".
                    if(string.IsNullOrEmpty(FlagsQuery) == false) FlagsQuery += ", ";
                    // The flag key is put into the SQL as a literal, so single quotes are doubled.
                    // MAX over 0/1 gives 1 per grouped row when any matching flag exists.
                    FlagsQuery += "MAX(case when Priznaky.Kod = '" + productKey.Replace("'", "''") + "' then 1 else 0 end) AS b" + curMapping.InShopCode;

                    // The names here match the aliases in FlagsQuery, so both lists get one entry
                    // per mapping, in the same order.
                    if(string.IsNullOrEmpty(FlagsParams) == false) FlagsParams += ", ";
                    // ISNULL turns a missing flag row into 0, so each bX column is always 0 or 1.
                    FlagsParams += "ISNULL(Priznaky.b" + curMapping.InShopCode + ", 0) as b" + curMapping.InShopCode;                        
                }
            }
            // Dummy columns keep the select list valid when no flag mapping applies.
            if (string.IsNullOrEmpty(FlagsParams)) FlagsParams = "0 as FlagsParams";
            if (string.IsNullOrEmpty(FlagsQuery)) FlagsQuery = "0 as FlagsQuery";
            
            // A query without these tokens is returned with only the first two substitutions
            // applied.
            retQuery = retQuery.Replace("[:FlagsParams:]", FlagsParams);
            retQuery = retQuery.Replace("[:FlagsQuery:]", FlagsQuery);
            return retQuery;
        }

        public override void CreateSqlParameters()
        {

            List<SqlParameter> sqlparameters = new List<SqlParameter>();
            sqlparameters.Add(new SqlParameter("@LastTransfer", _connector.LastTransfer));
            sqlparameters.Add(new SqlParameter("@eShopGUID", _sqlProvider.eShopGUID));
            sqlparameters.Add(new SqlParameter("@eShopDbName", _sqlProvider.eShopDbName));

            // Boolean switches go to SQL as the integers 1 or 0.
            sqlparameters.Add(new SqlParameter("@UseAdrKeyCustomer", _sqlProvider.PreferenceWrapper.UseAdrKeyCustomer ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@AdrKeyCustomer", _sqlProvider.PreferenceWrapper.AdrKeyCustomer));

            sqlparameters.Add(new SqlParameter("@AdrKeySendNews", _sqlProvider.PreferenceWrapper.AdrKeySendNews));

            sqlparameters.Add(new SqlParameter("@UseKatKeyRoot", _sqlProvider.PreferenceWrapper.UseKatKeyRoot ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@KatKeyRoot", _sqlProvider.PreferenceWrapper.KatKeyRoot));

            sqlparameters.Add(new SqlParameter("@AlternativeIsCoupled", _sqlProvider.PreferenceWrapper.AlternativaIsCoupled ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@SupplementIsCoupled", _sqlProvider.PreferenceWrapper.DoplnekIsCoupled ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@SubstituteIsCoupled", _sqlProvider.PreferenceWrapper.NahradaIsCoupled ? 1 : 0));

            sqlparameters.Add(new SqlParameter("@UseProductKeyElectornic", _sqlProvider.PreferenceWrapper.UseProductKeyElectornic ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@ProductKeyElectornic", _sqlProvider.PreferenceWrapper.ProductKeyElectornic));

            sqlparameters.Add(new SqlParameter("@UseProductKeyService", _sqlProvider.PreferenceWrapper.UseProductKeyService ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@ProductKeyService", _sqlProvider.PreferenceWrapper.ProductKeyService));

            sqlparameters.Add(new SqlParameter("@UseProductKeySeconhand", _sqlProvider.PreferenceWrapper.UseProductKeySeconhand ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@ProductKeySeconhand", _sqlProvider.PreferenceWrapper.ProductKeySeconhand));

            sqlparameters.Add(new SqlParameter("@UseProductKeyReconditioned", _sqlProvider.PreferenceWrapper.UseProductKeyReconditioned ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@ProductKeyReconditioned", _sqlProvider.PreferenceWrapper.ProductKeyReconditioned));

            sqlparameters.Add(new SqlParameter("@UseProductKeyDamaged", _sqlProvider.PreferenceWrapper.UseProductKeyDamaged ? 1 : 0));
            sqlparameters.Add(new SqlParameter("@ProductKeyDamaged", _sqlProvider.PreferenceWrapper.ProductKeyDamaged));

            // Replaces any parameter array set earlier in the base class.
            SqlParametrs = sqlparameters.ToArray();
        }

        public override string getSqlParametrToLog()
        {
            string sqlParameters = "@UseAdrKeyCustomer='" + (_sqlProvider.PreferenceWrapper.UseAdrKeyCustomer ? 1 : 0).ToString() + "';";
            sqlParameters += "@AdrKeyCustomer='" + _sqlProvider.PreferenceWrapper.AdrKeyCustomer + "';";

            sqlParameters += "@AdrKeySendNews='" + _sqlProvider.PreferenceWrapper.AdrKeySendNews + "';";

            sqlParameters += "@UseKatKeyRoot='" + (_sqlProvider.PreferenceWrapper.UseKatKeyRoot ? 1 : 0).ToString() + "';";
            sqlParameters += "@KatKeyRoot='" + _sqlProvider.PreferenceWrapper.KatKeyRoot + "';";

            sqlParameters += "@AlternativeIsCoupled='" + ((_sqlProvider.PreferenceWrapper.AlternativaIsCoupled ? 1 : 0)) + "';";
            sqlParameters += "@SupplementIsCoupled='" + ((_sqlProvider.PreferenceWrapper.DoplnekIsCoupled ? 1 : 0)) + "';";
            sqlParameters += "@SubstituteIsCoupled='" + ((_sqlProvider.PreferenceWrapper.NahradaIsCoupled ? 1 : 0)) + "';";

            sqlParameters += "@UseProductKeyElectornic='" + (_sqlProvider.PreferenceWrapper.UseProductKeyElectornic ? 1 : 0).ToString() + "';";
            sqlParameters += "@ProductKeyElectornic='" + _sqlProvider.PreferenceWrapper.ProductKeyElectornic + "';";

            sqlParameters += "@UseProductKeyService='" + (_sqlProvider.PreferenceWrapper.UseProductKeyService ? 1 : 0).ToString() + "';";
            sqlParameters += "@ProductKeyService='" + _sqlProvider.PreferenceWrapper.ProductKeyService + "';";

            sqlParameters += "@UseProductKeySeconhand='" + (_sqlProvider.PreferenceWrapper.UseProductKeySeconhand ? 1 : 0).ToString() + "';";
            sqlParameters += "@ProductKeySeconhand='" + _sqlProvider.PreferenceWrapper.ProductKeySeconhand + "';";

            sqlParameters += "@UseProductKeyReconditioned='" + (_sqlProvider.PreferenceWrapper.UseProductKeyReconditioned ? 1 : 0).ToString() + "';";
            sqlParameters += "@ProductKeyReconditioned='" + _sqlProvider.PreferenceWrapper.ProductKeyReconditioned + "';";

            sqlParameters += "@UseProductKeyDamaged='" + (_sqlProvider.PreferenceWrapper.UseProductKeyDamaged ? 1 : 0).ToString() + "';";
            sqlParameters += "@ProductKeyDamaged='" + _sqlProvider.PreferenceWrapper.ProductKeyDamaged + "';";

            return sqlParameters;
        }
        /// <summary>
        /// Returns the last transfer time in sortable ISO form, for example "2010-05-01T13:45:00",
        /// or an empty string when it is DB null.
        /// </summary>
        public override string getLastTransferParameterValue()
        {
            // Relies on the parameter order set by CreateSqlParameters.
            SqlParameter sqlLastTransfer = base.SqlParametrs[0];
            object dateValue = sqlLastTransfer.SqlValue;
            // A missing date can show up either as DBNull or as a SqlTypes value whose IsNull is
            // true, so both cases are checked.
            if (dateValue != DBNull.Value && !(dateValue is System.Data.SqlTypes.INullable && ((System.Data.SqlTypes.INullable)dateValue).IsNull))
            {
                // The cast assumes the parameter holds a date; any other non-null type throws
                // InvalidCastException here.
                System.Data.SqlTypes.SqlDateTime _dateValue = (System.Data.SqlTypes.SqlDateTime)dateValue;
                DateTime res = (DateTime)_dateValue;
                // The "s" format is culture-independent and carries no time zone.
                return res.ToString("s");
            }
            else
            {
                return "";
            }
        }
    }
}
