/*
 * Language-aware business object for a legal title with a code and a flag saying whether users
 * must consent to it. Constructors that create a title or find one by code or external ID pass
 * module 12001 to the base, while those taking a primary key or ObjectData do not. Fields live in
 * a private attributes class reached through a typed cast of the base _Attributes.
 */
using System.Web;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
	public class LegalTitle : LangISObjectBase
	{
		private const int LegalTitleModuleID = 12001;

		protected override void CreateAttributes()
		{
			_Attributes = new LegalTitleAttributes();
		}

		/// <summary>
		/// Casts the base _Attributes, which CreateAttributes fills with a LegalTitleAttributes.
		/// </summary>
		private LegalTitleAttributes MyAttributes
		{
			get { return (LegalTitleAttributes)_Attributes; }
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
		}

		public LegalTitle(BusinessCore core) : base(LegalTitleModuleID, core)
		{
		}

		public LegalTitle(BusinessCore core, int PrimaryKey) : base(core, PrimaryKey)
		{
		}

		public LegalTitle(BusinessCore core, string code) : base(LegalTitleModuleID, core, code)
		{

		}

		public LegalTitle(BusinessCore core, ObjectData data, string Property) : base(core, data, Property)
		{
		}

		public LegalTitle(BusinessCore inBusinessCore,
			string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(LegalTitleModuleID, inBusinessCore,
																	 inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		public int IDLegalTitle
		{
			get { return MyAttributes.GetPrimaryKey(); }
		}

		public string Code
		{
			get
			{
				// The property name is passed to CheckAttributes before the field is read.
				CheckAttributes("Code");
				return MyAttributes.Code;
			}
			set { MyAttributes.Code = SetAttrribute(ref MyAttributes.Code, value); }
		}

		public bool UserConsentRequired
		{
			get
			{
				CheckAttributes("UserConsentRequired");
				return MyAttributes.UserConsentRequired;
			}
			set { MyAttributes.UserConsentRequired = SetAttrribute(ref MyAttributes.UserConsentRequired, value); }
		}

		private class LegalTitleAttributes : LangISObjectBaseAttributes
		{
			public int IDLegalTitle = int.MinValue;
			public string Code = string.Empty;
			/// <summary>
			/// New titles default to requiring user consent until set otherwise.
			/// </summary>
			public bool UserConsentRequired = true;

			public override int GetPrimaryKey()
			{
				return IDLegalTitle;
			}

			public override void SetPrimaryKey(int Value)
			{
				IDLegalTitle = Value;
			}
		}
	}
}
