/*
 * Numeric codes for attribute column kinds: text, numbers, choice controls, image, date and
 * date-time, stored as explicit integers.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Quaretix.InShop.Modules.Aukro;

namespace Quaretix.InShop.Modules.Aukro
{
    public enum EnumAttributeColumnType
    {
        STRING = 1,
        INTEGER = 2,
        FLOAT = 3,
        COMBOBOX = 4,
        RADIOBUTTON = 5,
        CHECKBOX = 6,
        IMAGE = 7,
        TEXT = 8,
        DATETIME = 9,
        /// <summary>
        /// DATE is 13 after DATETIME at 9, so 10 to 12 have no member, and casting such a stored
        /// integer yields an unnamed enum value.
        /// </summary>
        DATE = 13
    }
}
