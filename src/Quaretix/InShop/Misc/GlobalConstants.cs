namespace Quaretix.InShop.Misc
{
    public static class GlobalConstants
    {
        /// <summary>
        /// Where a template is used in the layout; the names are also the keys of the action
        /// result templates.
        /// </summary>
        public enum TemplatePosition
        {
            LAYOUT,
            Layout,
            MAINBAR,
            BEFOREMAINBAR,
            MAILS,
            ModTmpl,
            ActionTemplate,
            ActionContent,
            TemplateHeader,
            TemplateFooter,
            TemplateMenuLeft,
            TemplateMenuRight,
            TemplateMainBar,
            TemplateUserControl
        }
    }
}
