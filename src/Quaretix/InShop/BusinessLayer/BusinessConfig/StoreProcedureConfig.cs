/*
 * Turns a read-query definition into the text of a CREATE PROCEDURE statement. The placeholder
 * tags in the SQL body are replaced with the condition built from the root BindOperator tree, the
 * ORDER BY list from OrderByConstraints, parameter names, and the field list from the inherited
 * GenerateFields. The parameter header comes from walking the same BindOperator tree and looking
 * up each constraint's SQL type in the shared BusinessLayerConfig. BindOperator and
 * OrderByConstraints therefore have to be filled before CreateStoreProcedure is called.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	public class StoreProcedureConfig : SqlReadQueryConfig
	{
		/// <summary>
		/// Parameter names that stand in for the matching brace tags; in this class only the
		/// current user, page index and page size names are substituted and declared.
		/// </summary>
		public const string TAG_PROC_CURRENTUSERID = "@intSessionAccountID";
		public const string TAG_PROC_PAGEINDEX = "@pageindex";
		public const string TAG_PROC_PAGESIZE = "@pagesize";
		public const string TAG_PROC_IDOWNER = "@intidowner";
		public const string TAG_PROC_IDCURRENTLANGUAGE = "@idlanguage";
		public const string TAG_PROC_IDDEFAULTLANGUAGE = "@iddefaultlanguage";
		public const string TAG_PROC_INOPERATOR = "@strInOperator";

		private bool _IsOwnerDepend = false;

		public StoreProcedureConfig(BusinessLayerConfig Config)
            :base(Config)
		{
		}
		public StoreProcedureConfig(BusinessLayerConfig Config, System.Xml.XmlNode Node)
            :base(Config, Node)
		{
		}
		
		public bool IsOwnerDepend
		{
			get { return _IsOwnerDepend; }
			set { _IsOwnerDepend = value; }
		}

		private string _SqlName;
		public string SqlName
		{
			get { return _SqlName; }
			set { _SqlName = value; }
		}
	
		private string _SqlCountProcedureName;
		public string SqlCountProcedureName
		{
			get { return _SqlCountProcedureName; }
			set { _SqlCountProcedureName = value; }
		}
	
		private string _SqlProcedureNameByPage;
		public string SqlProcedureNameByPage
		{
			get { return _SqlProcedureNameByPage; }
			set { _SqlProcedureNameByPage = value; }
		}

		List<OrderByConstraint> _OrderByConstraints = new List<OrderByConstraint>();
		public List<OrderByConstraint> OrderByConstraints
		{
			get { return _OrderByConstraints; }
			set { _OrderByConstraints = value; }
		}

		public OrderByConstraint AddNewOrderByConstraint()
		{
			OrderByConstraint newOrderByConstraint = new OrderByConstraint();
			_OrderByConstraints.Add(newOrderByConstraint);
			return newOrderByConstraint;
		}
		public OrderByConstraint AddNewOrderByConstraint(AvalaibleOrderByConstraint availConstraint)
		{
			OrderByConstraint newOrderByConstraint = new OrderByConstraint(availConstraint);
			_OrderByConstraints.Add(newOrderByConstraint);
			return newOrderByConstraint;
		}

		/// <summary>
		/// Position must lie between 0 and the current count; otherwise List.Insert throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public OrderByConstraint InsertNewOrderByConstraint(AvalaibleOrderByConstraint availConstraint, int Position)
		{
			OrderByConstraint newOrderByConstraint = new OrderByConstraint(availConstraint);
			_OrderByConstraints.Insert(Position, newOrderByConstraint);
			return newOrderByConstraint;
		}

		private BindOperator _BindOperator = new BindOperator();
		public BindOperator BindOperator
		{
			get { return _BindOperator; }
			set { _BindOperator = value; }
		}
		/// <summary>
		/// Replaces the root operator, dropping the condition tree built so far.
		/// </summary>
		public BindOperator AddNewBindOperator()
		{
			BindOperator newBindOperator = new BindOperator();
			_BindOperator = newBindOperator;
			return newBindOperator;
		}



		/// <summary>
		/// Z definice vytvorime definici procedury.
		/// </summary>
		/// <returns></returns>
		public string CreateStoreProcedure(string ProcedureBody, string ProcedureName, bool IsPageListing)
		{
            //pokud se jedna o "listing v krajkach" pak vytvorime betonove store procedure specifickou pro tento krajek.
            //pokud se nejedna o listing v krajkach, vytvorime univerzalni store proceduru pro tuto akci.

            StringBuilder sb = new StringBuilder(ProcedureBody);
            
            // The same condition text fills both where tags, prefixed on a new line by AND or by
            // WHERE.
            string sqlWhere;
            sqlWhere = BindOperator.ToStoreProcSql();


            sb.Replace(StoreProcedureConfig.TAG_ANDWHERE, "\nAND " + sqlWhere);
            sb.Replace(StoreProcedureConfig.TAG_WHERE, "\nWHERE " + sqlWhere);

            ////dosadim do SQL prikazu odpovidajici casti ORDER BY
            sb.Replace(StoreProcedureConfig.TAG_ORDERBY, "\nORDER BY " + GetOrderBySql());

            ////doplnim do textu instrukce pro prevzeti current user id
            sb.Replace(StoreProcedureConfig.TAG_CURRENTUSER, StoreProcedureConfig.TAG_PROC_CURRENTUSERID);

            ////pokud se nejedna o store prodedure pro jinou stranku, doplnim dalsi parametry
            if (IsPageListing)
            {
                // When IsPageListing is false, these tags stay in the text, and GetStoreProcAttrs
                // declares no page parameters.
                sb.Replace(StoreProcedureConfig.TAG_PAGESIZE, StoreProcedureConfig.TAG_PROC_PAGESIZE);
                sb.Replace(StoreProcedureConfig.TAG_PAGEINDEX, StoreProcedureConfig.TAG_PROC_PAGEINDEX);
            }
            //tag s fieldama nahradim vlastnimi fieldami
            sb.Replace(StoreProcedureConfig.TAG_FIELDS, GenerateFields());

            //vytvorim hlavicku stored procedure
            sb.Insert(0, GetStoreProcAttrs(IsPageListing) + "\nAS\n");
            // The three inserts at position 0 run in reverse, giving "CREATE PROCEDURE name", then
            // the parameter list, "AS" and the body, each on its own line.
            sb.Insert(0, ProcedureName + "\n");
            sb.Insert(0, "CREATE PROCEDURE ");

            return sb.ToString();
        }

        private string GetStoreProcAttrs(bool IsPageListing)
        {
            System.Collections.Hashtable htbl = new System.Collections.Hashtable();
            CreateStoreProcAttrs(_BindOperator, htbl);
            if (IsPageListing)
            {
                // Add throws ArgumentException if a constraint has already declared a parameter
                // with the same name.
                htbl.Add(StoreProcedureConfig.TAG_PROC_PAGEINDEX, "int");
                htbl.Add(StoreProcedureConfig.TAG_PROC_PAGESIZE, "int");
            }

            StringBuilder sb = new StringBuilder();
            foreach (object key in htbl.Keys)
            {
                if (sb.Length > 0) sb.Append(",\n");
                sb.Append(key + " " + htbl[key]);
            }
            return sb.ToString();
        }

		/// <summary>
		/// Walks the operator tree depth first: a nested BindOperator recurses, and any other child
		/// is cast to WhereConstraint. Its SqlExpression becomes the parameter name, and the
		/// ConstraintType found by its upper-cased Constraint name becomes the SQL type. A name
		/// already present keeps its first type.
		/// </summary>
		private void CreateStoreProcAttrs(BindOperator bOp, System.Collections.Hashtable htbl)
		{
            ConstraintDef constr;
			foreach(ITreeNode bindConstr in bOp.ChildItems)
			{
			if (bindConstr is BindOperator) CreateStoreProcAttrs((BindOperator)bindConstr,htbl);
			else
			{
				constr = (ConstraintDef) _Config.Constraints[((WhereConstraint)bindConstr).Constraint.ToUpper()];
				if (! htbl.ContainsKey(((WhereConstraint)bindConstr).SqlExpression)) htbl.Add(((WhereConstraint)bindConstr).SqlExpression, constr.ConstraintType);
			}
			}
			// Runs at every recursion level, but the ContainsKey check leaves a single
			// current-user parameter.
			if (IsRightSupported && !htbl.ContainsKey(StoreProcedureConfig.TAG_PROC_CURRENTUSERID)) htbl.Add(StoreProcedureConfig.TAG_PROC_CURRENTUSERID, "int");
		}

        /// <summary>
        /// Joins each constraint's own SQL in list order, separated by " ,".
        /// </summary>
        private string GetOrderBySql()
        {
            StringBuilder sb = new StringBuilder();
            foreach (OrderByConstraint constr in OrderByConstraints)
            {
                if (sb.Length > 0) sb.Append(" ,");
				sb.Append(constr.ToStoreProcSql());
            }
            return sb.ToString();
        }

		List<SelectField> _SelectFields = new List<SelectField>();
		public List<SelectField> SelectFields
		{
			get { return _SelectFields; }
		}

		public SelectField AddNewSelectField()
		{
			SelectField newSelectField = new SelectField();
			_SelectFields.Add(newSelectField);
			return newSelectField;

		}


		string _SqlMinMaxProcedureName = null;
		public string SqlMinMaxProcedureName
		{
			get { return _SqlMinMaxProcedureName; }
			set { _SqlMinMaxProcedureName = value; }
		}


	}
}
