/*
 * Business object for a nest, loadable by primary key or by an identity string through the nest
 * module's ReadNestDataByIdentify call. The constructors that take no ObjectData create
 * NestAttributes up front, and CreateAttributes creates it only while it is still null. Attributes
 * therefore hands back the shared field directly.
 */
using Quaretix.InShop.MicroCore.Bases;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary> Nest </summary>
	public partial class Nest : BaseBusinessObject
	{
        internal Nest(BusinessCore inBussinesCore, string NestIdentity) : base(inBussinesCore)
        {
			_BusinessCore = inBussinesCore;
			_SaveState = EnumSaveState.UNREAD;
			_Attributes = new NestAttributes();
			LoadByIdentity(NestIdentity);
		}

        public Nest(BusinessCore inBussinesCore, int PrimaryKey)
            : base(inBussinesCore, PrimaryKey)
        {
            _Attributes = new NestAttributes();
            LoadByPrimaryKey(PrimaryKey);
        }

        internal Nest(BusinessCore inBussinesCore)
            : base(inBussinesCore)
        {
            _Attributes = new NestAttributes();
        }

        public Nest(BusinessCore inBusinessCore, ObjectData objData, string propertyName) : base(inBusinessCore, objData, propertyName){}

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new NestAttributes();
        }
        
        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

		protected override BaseModule Get_Module()
		{
			return _BusinessCore.MicroCore.Bases.Nest;
		}

		/// <summary>
		/// Reads through the procedure registered as "Identity". On OK it maps the tables, derives
		/// the data prefix and sets the primary key. Any other result throws the exception the core
		/// maps to that result.
		/// </summary>
		protected void LoadByIdentity(string NestIdentity)
		{
			RESULT_STATE result;
			BaseData data = AssignDataToMicroCore();
			SimpleProcedure procedure = GetProcedure("Identity");
			result = ((NestModule) Get_Module()).ReadNestDataByIdentify(NestIdentity, ref data, procedure.SqlName);

			if (result == RESULT_STATE.OK)
			{
				data.Data.Tables = procedure.MappedTables;
				_Prefix = GetDataPrefix(data);
				SetPrimaryKey(data.Data);
			}
            else throw (_BusinessCore.GetExceptionByResult( result));
		}
	}
}
