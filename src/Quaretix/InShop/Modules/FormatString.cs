using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
	/// <summary>
	/// Umouzuje formatovat text.
	/// </summary>
	[ToolboxData("<{0}:FormatString runat=server />")]
	public class FormatString : InShopBaseTagProvider
    {
        #region " Properties "
        /// <summary>
        /// The five arguments correspond to the placeholders {0} to {4}. More than five cannot be
        /// supplied.
        /// </summary>
        private string _Arg0;
		private string _Arg1;
		private string _Arg2;
		private string _Arg3;
		private string _Arg4;
		
		/// <summary>
		/// RW - První argument formátování {0}
		/// </summary>
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Arg0
		{
			get
			{
				return _Arg0;
			}
			
			set
			{
				_Arg0 = value;
			}
		}
		
		/// <summary>
		/// RW - Druhý argument formátování {1}
		/// </summary>
		[Bindable( true )]
		[Category("Data")]
		[ParsingType( ParseType.Date )]
		public string Arg1
		{
			get
			{
				return _Arg1;
			}
			
			set
			{
				_Arg1 = value;
			}
		}
		
		/// <summary>
		/// RW - Třetí argument formátování {2}
		/// </summary>
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Arg2
		{
			get
			{
				return _Arg2;
			}
			
			set
			{
				_Arg2 = value;
			}
		}
		
		/// <summary>
		/// RW - Čtvrtý argument formátování {3}
		/// </summary>
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Arg3
		{
			get
			{
				return _Arg3;
			}
			
			set
			{
				_Arg3 = value;
			}
		}
		
		/// <summary>
		/// RW - Pátý argument formátování {4}
		/// </summary>
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Arg4
		{
			get
			{
				return _Arg4;
			}
			
			set
			{
				_Arg4 = value;
			}
		}
        #endregion
    }
}
