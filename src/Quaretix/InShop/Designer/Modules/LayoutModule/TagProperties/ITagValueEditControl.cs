using System;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties
{
    /// <summary>
    /// A control that edits the value of one tag property (hosted by TagValueEdit).
    /// </summary>
    public interface ITagValueEditControl
    {
        object TagValue { get; set; }
        Quaretix.InShop.LayoutModule.TagProperties TagProperty { get; set; }
        bool IsDefault { get; }
        void SetDefault();
    }

    /// <summary>
    /// An editor whose choices depend on the template set in use.
    /// </summary>
    public interface ITagValueEditControlEx : ITagValueEditControl
    {
        TemplateSet CurrentTemplateSet { get; set; }
    }

    /// <summary>
    /// An editor that holds a value per language.
    /// </summary>
    public interface ITagValueEditControlLangs
    {
        event EventHandler OnLanguageChanged;
        int IDLanguage { get; }
    }

    /// <summary>
    /// An editor that must finish its work when the dialog is confirmed.
    /// </summary>
    public interface ITagValueEditAccept
    {
        void Accept();
    }

    /// <summary>
    /// An editor that must clean up when the dialog closes.
    /// </summary>
    public interface ITagValueEditClose
    {
        void Closed();
    }
}
