namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Where a panel draws its background image.
    /// </summary>
    public enum ImageAlign
    {
        TopLeft,
        Left,
        Center,
        Northeast,
        ImageAlignTopLeft = TopLeft
    }

    /// <summary>
    /// Side of the edit on which its caption label is placed.
    /// </summary>
    public enum LabelPosition
    {
        Above,
        Left,
        Right,
        Under,
        Top = Above,
        lpTop = Above
    }

    public enum SortDirection
    {
        None,
        Ascending,
        Descending,
        DESC = Descending
    }

    public enum WarningPanelStyle
    {
        Default,
        DefaultCloseOthers
    }

    public enum IconSize
    {
        R16,
        R32,
        R48
    }

    public enum ArrowsLayout
    {
        None,
        Left,
        Right,
        Both
    }

    /// <summary>
    /// Themed colour elements of the Designer's windows (see ThemeColorManager).
    /// </summary>
    public enum ColorElement
    {
        PanelText,
        FormPanelBackground,
        ToolStripBackground,
        DataGridViewEvenRow,
        dgOdd,
        dgTabMikro,
        colBook,
        colBookRow_Overing,
        eSubSegment,
        TagProperties_DataGrid,
        TagProperties_DataGridAlternate,
        Order_Accepted,
        Order_Error,
        Order_Executed,
        Order_Issued,
        Order_PartiallyExecuted,
        Order_Processing,
        Order_Sent,
        Order_Stopped,
        Order_Waiting,
        MAXCHARCOUNT
    }
}
