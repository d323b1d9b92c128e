/*
 * User control that writes the text named by its TextId attribute, looked up through the
 * StatisticsBasicPage that is its naming container.
 */
using System;
using System.Web.UI;

namespace Quaretix.InShop.Modules.Statistics
{
    public class GetText
        : System.Web.UI.UserControl
    {
        /// <summary>
        ///		Constructor of the GetText object.
        /// </summary>
        public GetText()
            : base()
        {
        }

        private string _textID = "";

        protected override void Render(HtmlTextWriter writer)
        {
            _textID = Func.asString(Attributes["TextId"]);

            // Any naming container other than a StatisticsBasicPage makes this cast throw
            // InvalidCastException.
            StatisticsBasicPage statPage = (StatisticsBasicPage)this.NamingContainer;

            string text = statPage.getLangText(_textID);

            writer.Write(text);
        }


    }
}
