/*
 * Writes one configured path as text, chosen case-insensitively by the control's PathId attribute
 * and read anew at each render.
 */
using System;
using System.Web.UI;

namespace Quaretix.InShop.Modules.Statistics
{
    /// <summary>
    /// Writes an application path chosen by the PathId attribute, with '~' replaced by the
    /// application path; an unknown id writes nothing.
    /// </summary>
    public class GetPath
        : System.Web.UI.UserControl
    {
        /// <summary>
        ///		Constructor of the GetPath object.
        /// </summary>
        public GetPath()
            : base()
        {
        }

        private string _pathID = "";

        protected override void Render(HtmlTextWriter writer)
        {
            _pathID = Func.asString(Attributes["PathId"]);

            string text="";

            // "stat" and "stats" give the same path, as do "approot" and "~".
            switch (_pathID.ToLower())
            {
                case ("stat"):
                    text = Constants.statsPath;
                    break;
                case ("stats"):
                    text = Constants.statsPath;
                    break;
                case ("texts"):
                    text = Constants.textsPath;
                    break;
                case ("images"):
                    text = Constants.imagesPath;
                    break;
                case ("tmpimages"):
                    text = Constants.tmpChartImagesPath;
                    break;
                case ("approot"):
                    text = "~/";
                    break;
                case ("~"):
                    text = "~/";
                    break;
                case ("approotwithdomain"):
                    // Uses the host only, without the port, with a scheme taken from whether the
                    // current request is secure.
                    System.Uri myUri = System.Web.HttpContext.Current.Request.Url;
                    string worldDomainPath = myUri.Host;
                    if (System.Web.HttpContext.Current.Request.IsSecureConnection)
                    {
                        text = "https://"+worldDomainPath+"~/";
                    }
                    else
                    {
                        text = "http://" + worldDomainPath + "~/";
                        break;
                    }
                    break;
            }

            // Every '~' is replaced by the application path without its trailing '/': with
            // application path "/shop", "~/" becomes "/shop/", and at the site root "/" is trimmed
            // to "", so "~/" becomes "/".
            writer.Write(text.Replace("~", Page.Request.ApplicationPath.TrimEnd('/')));
        }


    }
}
