using System.ComponentModel;
using System.Web.UI;

namespace Quaretix.InShop.Modules
{
    /// <summary>
    /// Vrací délku řetězce znaků
    /// </summary>
    [ToolboxData("<{0}:TextLen runat=server />")]
    public class TextLen : InShopBaseTagProvider
	{
        /// <summary>
        /// The value stays null until the template supplies it.
        /// </summary>
        private string _Value;

		#region " Parameters "
        /// <summary>
        /// RW - Řetězec znaků
        /// </summary>
		[Bindable( true)]
		[Category( "Data" )]
		[ParsingType( ParseType.String )]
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
		#endregion
	}
}
