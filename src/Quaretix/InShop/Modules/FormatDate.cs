/*
 * Holds the input value and the format text of a date-formatting tag as string properties. Both
 * start as empty strings rather than null, and both carry ParsingType(ParseType.Date).
 */
using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Umoznuje formatovat datum.
    /// </summary>
	[ToolboxData("<{0}:FormatString runat=server />")]
	public class FormatDate : InShopBaseTagProvider
	{
		private string _Value = string.Empty;
		private string _Format = string.Empty;
		
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Value
		{
			get
			{
                return _Value;
			}
			
			set
			{
				_Value = value;
			}
		}
		
		[Bindable( true )]
		[Category( "Data" )]
		[ParsingType( ParseType.Date )]
		public string Format
		{
			get
			{
				return _Format;
			}
			
			set
			{
				_Format = value;
			}
		}
	}
}
