/*
 * An ASP.NET Web Forms server control that builds on InshopBaseCollectionItemProvider and holds
 * three settings for a URL reference, each set from markup attributes or code. Every setter stores
 * its value unchanged, with no validation.
 */
using System.Web.UI;
using System.ComponentModel;
using static Quaretix.InShop.BusinessLayer.URLReference;
using System.Web;


namespace Quaretix.InShop.Modules{
/// <summary>
/// When the control is dropped from the toolbox, the designer replaces {0} with the tag prefix to
/// make a self-closing server tag.
/// </summary>
[ToolboxData("<{0}:GetUrlReference runat=server />")]
public class GetUrlReference : InshopBaseCollectionItemProvider {

    /// <summary>
    /// Defaults to DEFAULT, so a tag that omits LinkDisplayType keeps that display mode.
    /// </summary>
    private EnumLinkDisplayType linkDisplayType = EnumLinkDisplayType.DEFAULT;
    [Bindable(true)]
    [Category("Data")]
    public EnumLinkDisplayType LinkDisplayType
    {
         get
         {
              return linkDisplayType;
         }
         set
         {
             linkDisplayType = value;
         }
    }


    /// <summary>
    /// False unless the markup sets RenderAsTable.
    /// </summary>
    private bool renderAsTable = false;
    [Bindable(true)]
    [Category("Data")]
    public bool RenderAsTable
    {
         get
         {
              return renderAsTable;
         }
         set
         {
             renderAsTable = value;
         }
    }

    /// <summary>
    /// Has no initializer, so Description stays null until it is assigned.
    /// </summary>
    private string description;
    public string Description
    {
        get { return this.description; }
        set { this.description = value; }
    }
}

}
