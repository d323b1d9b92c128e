/*
 * Declares PageListing, a public class with no members.
 */
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls; 




namespace Quaretix.InShop.Modules
{
	public class PageListing
	{
	}
}
