/*
 * Renders numeric data from a DataSet, DataView or other enumerable as a bar, line, stalk or pie
 * chart bitmap, writes it to the file mapped from Url, and emits an img tag with an optional HTML
 * image map. Property setters store options and flag reprocessing through PChanged. ProcessData
 * reads the source, clamps the view window, measures text, sizes the plot area and fills the
 * shared data1, data2, data3 and label arrays. DrawImage then calls DrawNormalChart or
 * DrawPieChart, which rerun ProcessData when flagged and paint into the shared bitmap while
 * filling _mapAreas. Render draws only when the image file is missing, then builds or reloads the
 * map beside it.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace NorteMex
{
    /// <summary>
    /// Instance fields carry state from ProcessData to the drawing methods (plot size, scale, view
    /// window and per-slot arrays), so anything that draws must run after ProcessData has run for
    /// the same settings.
    /// </summary>
    [ToolboxData("<{0}:ValletraChart runat=\"server\"></{0}:ValletraChart>")]
    public class ValletraChart : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Signature for OnGetXCaption. getXCaption builds the arguments from the X column name and
        /// its formatted caption, then uses the caption the handler leaves behind, so a handler can
        /// rewrite axis and pie captions.
        /// </summary>
        public delegate void GetXCaptionEventHandler(object sender, GetXCaptionEventArgs e);
        /// <summary>
        /// Signature for ViewChanged, which ProcessData raises with the clamped view index and
        /// length whenever they differ from the pair it reported last time.
        /// </summary>
        public delegate void ViewChangedEventHandler(object sender, ViewEventArgs e);

        /// <summary>
        /// Maps legend position text without regard to case. Empty text, "incircle" and "inchart"
        /// give InCircle, and any unknown word gives None. A null argument throws, because ToLower
        /// is called on it.
        /// </summary>
        public static PieLegendPositionEnum PieLegendFromString(string value)
        {
            //None, InCircle, Down, Left, Right
            switch (value.ToLower())
            {
                case "down":
                    return PieLegendPositionEnum.Down;
                case "left":
                    return PieLegendPositionEnum.Left;
                case "right":
                    return PieLegendPositionEnum.Right;
                case "":
                case "incircle":
                case "inchart":
                    return PieLegendPositionEnum.InCircle;
                default:
                    return PieLegendPositionEnum.None;
            }
        }

        /// <summary>
        /// Static tints used as defaults: VeryLightBlue seeds the pie background gradient and
        /// VeryLightYellow fills the boxes behind value labels.
        /// </summary>
        private static Color VeryLightSmoke = Color.FromArgb(240, 240, 240);
        private static Color VeryLightBlue = Color.FromArgb(235, 240, 255);
        private static Color VeryLightYellow = Color.FromArgb(255, 255, 230);

        private object dataSource;
        private bool autoScale;
        private bool drawPoints;
        private bool drawStalks;
        private bool drawBars;
        private bool drawLines;
        private bool drawVerticalAxisMarks;
        private bool drawHorizontalAxisMarks;
        private bool drawVerticalAxisLines;
        private bool drawVerticalAxisText;
        private bool drawHorizontalAxisText;
        private bool borderEnabled;
        private bool innerBorderEnabled;
        private Color pointsColor;
        private Color stalksColor;
        private Color innerPointsColor;
        private Color[] linesColors;
        private Color backColor;
        private Color marksColor;
        private Color textColor;
        private Color frameColor;
        private Color innerFrameColor;
        private Color axisColor;
        private Color barLinesColor;
        /// <summary>
        /// Per-slot X data. In per-item mode it holds each item's x offset in pixels from the
        /// plot's left edge. In aggregated mode (more items than pixel columns) it holds the
        /// largest value falling into each pixel column, or NaN where no item falls.
        /// </summary>
        private double[] data1;
        /// <summary>
        /// Per-slot Y data of the first row: the item value in per-item mode, or the smallest value
        /// of each pixel column in aggregated mode. The pie code reads it as the slice values.
        /// </summary>
        private double[] data2;
        /// <summary>
        /// Values of the additional Y rows, indexed [slot, row - 1]. It is allocated only when more
        /// than one Y field is configured.
        /// </summary>
        private double[,] data3;
        /// <summary>
        /// Pixels per data unit on the Y axis, equal to viewH2 / yRange. A value v is drawn at y =
        /// -v * zkoef relative to the zero line.
        /// </summary>
        private double zkoef;
        /// <summary>
        /// Y column names split from YColFields. It stays null until that property is set, and in
        /// that case GetObjectValue falls back to the first numeric column.
        /// </summary>
        private string[] dataCols;
        private string[] dataColCaptions;
        private string[] dataColFormats;
        /// <summary>
        /// X captions per slot. The array is allocated once, when XColField is non-empty, with the
        /// plot width known at that moment.
        /// </summary>
        private string[] _xLabels;
        /// <summary>
        /// Largest absolute value the Y axis has to show. ProcessData replaces zero by 0.1 so that
        /// zkoef never divides by zero.
        /// </summary>
        private double yRange;
        private double dataMinValue;
        private double dataMaxValue;
        /// <summary>
        /// Number of items enumerated from the source, including items skipped because they are
        /// nested enumerables.
        /// </summary>
        private int dataLength;
        private double viewMinValue;
        private double viewMaxValue;
        /// <summary>
        /// Requested window of items. ProcessData clamps both values to the data and treats a
        /// length of 0 as the whole data.
        /// </summary>
        private int viewIndex;
        private int viewLength;
        /// <summary>
        /// Last window reported through ViewChanged, kept so the event is raised only on a change.
        /// </summary>
        private int _viewIndex;
        private int _viewLength;
        /// <summary>
        /// Plot area width and height in pixels after border, margin, padding, axis text and legend
        /// are taken off. viewH2 is the height above the zero line, which is half the plot when
        /// zeroYInCenter is set.
        /// </summary>
        private int viewW;
        private int viewH;
        private int viewH2;
        private int elViewH;
        private int centerLineY;
        private int marginX;
        private int marginY;
        private int paddingX;
        private int paddingY;
        /// <summary>
        /// Width of the widest formatted Y value and height of one text line. ProcessData measures
        /// them, and they reserve room for axis labels and size the legends.
        /// </summary>
        private int fontMaxWidth;
        private int fontMaxHeight;
        /// <summary>
        /// Colour names given by PieColors. getPieColor uses them before the built-in palette.
        /// </summary>
        private string[] _pieColors;
        /// <summary>
        /// Opaque copy of each slice's colour, indexed by slot, so the legend swatches match the
        /// drawn slices.
        /// </summary>
        private Color[] _pieUsedColors;
        /// <summary>
        /// Caption per pie slot: the X label or the 1-based position, plus the others caption at
        /// _PieOthersIndex.
        /// </summary>
        private string[] _pieCaptions;
        /// <summary>
        /// Count of legend entries: slices with a positive share, plus one others entry when one is
        /// added.
        /// </summary>
        private int _pieValuesCount;
        /// <summary>
        /// Sum of all values not shown as their own slice. It is 0 when the others entry only
        /// stands for zero-valued items.
        /// </summary>
        private double _pieOthersValue;
        /// <summary>
        /// Legend box size and cell size in pixels. PreparePieLegend or PrepareNormalLegend sets
        /// them, and the legend drawing code reads them.
        /// </summary>
        private int LegendHeight;
        private int LegendWidth;
        private int LegendColWidth;
        private int LegendRowHeight;
        /// <summary>
        /// Drawing surface reused across calls. It is recreated only when the requested size
        /// changes and is disposed with the control.
        /// </summary>
        private Bitmap bitmap;
        private Font font;
        /// <summary>
        /// The sequence ProcessData actually walks: the source itself when it is enumerable, or the
        /// default view of a DataSet's first table.
        /// </summary>
        private IEnumerable dataEnumInterface;
        private int width;
        private int height;
        private string name;

        private int pointSize = 2;
        /// <summary>
        /// Encoding used when saving. The Url setter switches it to GIF for a .gif path.
        /// </summary>
        private ImageFormat _format = ImageFormat.Png;

        /// <summary>
        /// This field is static, so every instance shares one timestamp and the old-file cleanup
        /// runs at most once per period for all charts together.
        /// </summary>
        private static DateTime _timeLastChecked = DateTime.MinValue;
        /// <summary>
        /// Cached result of checkFileExists. The Url setter clears _fileChecked so that a new path
        /// is checked again.
        /// </summary>
        private bool _fileExists = false;
        private bool _fileChecked = false;
        /// <summary>
        /// Set by WriteImage so that ProcessData draws even when the target file may already exist.
        /// </summary>
        private bool _drawing = false;
        private Random _rnd = null;

        /// <summary>
        /// When false, map areas are written without href even if they carry a link.
        /// </summary>
        private bool _detailLinksEnabled = false;
        /// <summary>
        /// When false, items with value 0 get no detail link.
        /// </summary>
        private bool _detailLinkForZero = false;
        private ChartStyle _style = ChartStyle.Bars;
        private int downViewMargin = 0;
        /// <summary>
        /// A value of 0 shows every label. A value n shows labels and value texts only on slots
        /// whose counter is a multiple of n + 1.
        /// </summary>
        private int _XLabelsSkipping = 0;
        /// <summary>
        /// Becomes true once any X value is a DateTime. From then on label rotation is switched off
        /// and the today cut-off in DrawNormalChart applies.
        /// </summary>
        private bool _XisDate = false;
        /// <summary>
        /// Enumeration index of the item dated today. The large starting value keeps every slot
        /// drawn until such an item is found.
        /// </summary>
        private int _todayIndex = 10000;
        private Color valueBgColor = VeryLightYellow;
        private bool innerPointsAsLines = false;
        /// <summary>
        /// Sum of the first row over all items, not just the view. Pie shares are value /
        /// _valuesSum.
        /// </summary>
        private double _valuesSum = 0;
        /// <summary>
        /// Semicolon-separated Y field names. getFirstNumField also tries the initial text as a
        /// single whole column name.
        /// </summary>
        private string _YcolFields = "VisitsCount";
        private string _YcolCaptions = "Návštěvy";
        private string _YcolFormats = "";
        private string[] _detailLinkMasks = null;
        private string _XcolField = "";
        private string _XIDField = "";
        private string _title = "";
        /// <summary>
        /// Cached ordinal of the fallback Y column: -2 means not looked up yet, and -1 means no
        /// column was found.
        /// </summary>
        private int defDataColIndex = -2;
        private string firstNumFieldName = "";
        private bool _isDataset = false;
        private bool _isDataview = false;
        /// <summary>
        /// When set, the zero line sits in the middle of the plot and viewH2 is half the height.
        /// </summary>
        private bool zeroYInCenter = false;
        /// <summary>
        /// Bar width as a percentage of its slot width.
        /// </summary>
        private int barWidth = 75;
        private bool valueOnBar = true;
        private bool valueOnPoint = true;
        private bool _clockWise = true;
        private bool _centerFirstPie = true;
        /// <summary>
        /// After this many slices the remainder becomes one others slice. A value of 0 or less
        /// disables the count limit.
        /// </summary>
        private int _maxPieValuesCount = 30;
        /// <summary>
        /// Percentage of the total after which the remaining values become one others slice.
        /// </summary>
        private double _maxPiePart = 95;
        private PieLegendPositionEnum _pieLegendPosition = PieLegendPositionEnum.Right;
        private LegendPositionEnum _normalLegendPosition = LegendPositionEnum.Down;
        private bool _pieLegendByRows = false;
        /// <summary>
        /// Percentage by which getPieColor lightens every colour. The value 20 multiplies each
        /// channel by 1.2, capped at 255.
        /// </summary>
        private int _PieBrightness = 20;
        private bool _PieShowRelValues = true;
        private bool _PieShowAbsValues = true;
        private bool _PieShowValuesInCircle = true;
        private string _strAllValuesAreZero = "Všechny hodnoty jsou nulové";
        /// <summary>
        /// Composite format for DateTime X values. In the default, the slash stands for the
        /// culture's date separator.
        /// </summary>
        private string _dateFormat = "{0:d/M/}";
        /// <summary>
        /// Slot holding the others slice, or -1 when there is none.
        /// </summary>
        private int _PieOthersIndex = -1;
        /// <summary>
        /// Height in pixels of the rim drawn below the pie ellipse to give it depth.
        /// </summary>
        private int _pieShift = 16;
        private int LegendCols = 1;
        private int LegendRows = 1;
        /// <summary>
        /// Set by setters that affect data or layout. The draw methods call ProcessData first when
        /// it is set.
        /// </summary>
        private bool processDataNeed = true;
        private string url = "";
        private string bgImg = "";
        private bool bgImgWithFill = false;
        /// <summary>
        /// Background image opacity in percent, clamped to 0..100 by its property.
        /// </summary>
        private int bgOpacity = 30;
        private Color bgDarkColor = VeryLightBlue;
        private Color bgWhiteColor = Color.White;
        private Color bgInnerDarkColor = Color.Navy;
        private Color bgInnerWhiteColor = Color.White;
        private Color barDarkColor = Color.Navy;
        private Color[] barDarkColors = null;
        private Color barWhiteColor = Color.White;
        private bool barFillEnabled = true;
        private int _rowsCount = 1;
        /// <summary>
        /// Percentage by which bars of different rows overlap within one slot. 0 puts them side by
        /// side and 100 stacks them in one place.
        /// </summary>
        private int _rowsOverlay = 25;
        /// <summary>
        /// When true, the first row's bar is drawn last, on top, at the far offset of its group.
        /// </summary>
        private bool _inverseRowsOrder = true;

        /// <summary>
        /// The default image is 350 x 250. With margin 6 and padding 12, each side loses 1 + 6 + 1
        /// + 12 + 1 = 21 pixels, leaving a 308 x 208 plot before axis text and legend. The
        /// control's Width and Height override the size in ProcessData.
        /// </summary>
        public ValletraChart()
        {
            width = 350;
            height = 250;
            marginX = marginY = 6;
            paddingX = paddingY = 12;
            drawPoints = true;
            drawLines = true;
            drawStalks = true;
            drawHorizontalAxisText = true;
            drawHorizontalAxisMarks = true;
            drawVerticalAxisText = true;
            drawVerticalAxisMarks = true;
            drawVerticalAxisLines = true;
            borderEnabled = true;
            innerBorderEnabled = false;
            backColor = Color.White;
            pointsColor = Color.Black;
            innerPointsColor = Color.White;
            stalksColor = Color.DarkBlue;
            marksColor = Color.Black;
            barLinesColor = Color.Black;
            textColor = Color.Black;
            frameColor = Color.Black;
            innerFrameColor = Color.Gray;
            axisColor = Color.Gray;
            processDataNeed = true;
        }

        /// <summary>
        /// Splits the names on ';' and sets _rowsCount to their number, so "A;B;C" gives three
        /// rows. Null or empty input changes nothing. Set this before captions and formats, because
        /// those are sized from _rowsCount.
        /// </summary>
        private void setYcolFields(string value)
        {
            if (value != "" && value != null)
            {
                _YcolFields = value;
                dataCols = _YcolFields.Split(';');
                if (dataCols != null && dataCols.Length > 0)
                    _rowsCount = dataCols.Length;
                else
                    _rowsCount = 1;
            }
        }
        /// <summary>
        /// A list with at least _rowsCount captions is kept as it is. A shorter list is copied into
        /// an array of _rowsCount entries whose tail stays null, so for three rows and "X;Y" the
        /// third caption is null.
        /// </summary>
        private void setYcolCaptions(string value)
        {
            if (value != "" && value != null)
            {
                _YcolCaptions = value;
                string[] parts = _YcolCaptions.Split(';');
                if (!(parts.Length < _rowsCount))
                    dataColCaptions = parts;
                else
                {
                    dataColCaptions = new string[_rowsCount];
                    for (int i = 0; i < parts.Length; i++)
                    {
                        dataColCaptions[i] = parts[i];
                    }
                }
            }
        }
        /// <summary>
        /// Sized the same way as the captions. A null or empty format makes formatValue use plain
        /// ToString for that row.
        /// </summary>
        private void setYcolFormats(string value)
        {
            if (value != "" && value != null)
            {
                _YcolFormats = value;
                string[] parts = _YcolFormats.Split(';');
                if (!(parts.Length < _rowsCount))
                    dataColFormats = parts;
                else
                {
                    dataColFormats = new string[_rowsCount];
                    for (int i = 0; i < parts.Length; i++)
                    {
                        dataColFormats[i] = parts[i];
                    }
                }
            }
        }
        /// <summary>
        /// Entry k is the bar colour of row k + 1. Row 0 uses BarDarkColor.
        /// </summary>
        private void setOtherBarsDarkColors(Color[] value)
        {
            barDarkColors = value;
        }

        #region Properties
        [Description("Occurs when view is changed.")]
        [Category("Misc")]
        public event ViewChangedEventHandler ViewChanged;

        [Description("Graph name.")]
        [DefaultValue("Graph")]
        [Category("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string OtherItemsCaption
        {
            get { return _otherItemsCaption; }
            set { _otherItemsCaption = value; }
        }
        /// <summary>
        /// Virtual path of the image, resolved with MapPathSecure; the map file is the same path
        /// plus ".map". A path ending in .gif switches the encoder to GIF, and other endings leave
        /// the current format. Setting it forces a new file existence check.
        /// </summary>
        [Description("Url for saving image.")]
        [DefaultValue("graph.png")]
        [Category("Url")]
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                if (url.ToLower().EndsWith(".gif")) _format = ImageFormat.Gif;
                _fileChecked = false;
            }
        }
        /// <summary>
        /// getMapCode overwrites this with the control's UniqueID plus "$map" whenever it builds
        /// map markup.
        /// </summary>
        [DefaultValue("map")]
        [Category("Behavior")]
        [Description("Name of image map.")]
        public string MapName
        {
            get { return _mapName; }
            set { _mapName = value; }
        }
        /// <summary>
        /// The backing field starts as true.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Usage of image map is enabled.")]
        public bool MapEnabled
        {
            get { return _mapEnabled; }
            set { _mapEnabled = value; }
        }
        /// <summary>
        /// dataEnumInterface is cleared first. A value that is neither enumerable nor a DataSet
        /// with a table therefore leaves nothing to walk, and ProcessData then stops before
        /// measuring or drawing.
        /// </summary>
        [Category("Data")]
        [Description("Input data.")]
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataEnumInterface = null;
                assignDataSource(value);
            }
        }
        /// <summary>
        /// Column read for X captions and dates. A non-empty name also makes ProcessData allocate
        /// _xLabels and _xIDValues. Captions are read only for DataSet and DataView sources.
        /// </summary>
        [Category("Data")]
        [Description("Field for X data.")]
        [DefaultValue("Date1")]
        public string XColField
        {
            get { return _XcolField; }
            set
            {
                _XcolField = value;
                PChanged(true);
            }
        }
        /// <summary>
        /// Column whose value replaces {x} in the first detail link mask.
        /// </summary>
        [DefaultValue("intIDLevel")]
        [Category("Data")]
        [Description("Field for ID of X data (typically intIDLevel).")]
        public string XIDField
        {
            get { return _XIDField; }
            set
            {
                _XIDField = value;
                PChanged(true);
            }
        }
        public bool detailLinksEnabled
        {
            get { return _detailLinksEnabled; }
            set { _detailLinksEnabled = value; }
        }
        /// <summary>
        /// Forces reprocessing, because the row count and the arrays sized from it change.
        /// </summary>
        [Category("Data")]
        [DefaultValue("VisitsCount")]
        [Description("Field(s) for Y data.")]
        public string YColFields
        {
            get { return _YcolFields; }
            set
            {
                setYcolFields(value);
                PChanged(true);
            }
        }
        [DefaultValue("Návštěvy")]
        [Description("Caption(s) for Y data.")]
        [Category("Data")]
        public string YColCaptions
        {
            get { return _YcolCaptions; }
            set
            {
                setYcolCaptions(value);
                PChanged(true);
            }
        }
        [Category("Data")]
        [Description("Format string(s) for Y data.")]
        [DefaultValue("")]
        public string YColFormats
        {
            get { return _YcolFormats; }
            set
            {
                setYcolFormats(value);
                PChanged(true);
            }
        }
        [Description("Returns count of data rows.")]
        [Category("Data")]
        [DefaultValue(1)]
        public int RowsCount
        {
            get { return _rowsCount; }
        }
        /// <summary>
        /// Only changes bar placement and map order, so it does not force reprocessing of the data.
        /// </summary>
        [Description("Inverse order of bars for data rows")]
        [Category("Appearance")]
        public bool InverseRowsOrder
        {
            get { return _inverseRowsOrder; }
            set
            {
                _inverseRowsOrder = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// When true, the Y scale follows the largest absolute value inside the view. Otherwise it
        /// follows the whole data, rounded by roundMaxValue.
        /// </summary>
        [Description("Automatically sets scale of actual view.")]
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool AutoScale
        {
            get { return autoScale; }
            set
            {
                autoScale = value;
                PChanged(true);
            }
        }
        /// <summary>
        /// Applies the style's fixed combination of bars, lines, stalks and points. This overrides
        /// earlier DrawBars, DrawLines, DrawStalks and DrawPoints settings, so set those after
        /// MainStyle to change them.
        /// </summary>
        [Description("Main style.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public ChartStyle MainStyle
        {
            get { return _style; }
            set
            {
                setChartStyle(value);
                PChanged(false);
            }
        }
        /// <summary>
        /// Names resolved with Color.FromName and used for the first slice colours, before the
        /// built-in palette.
        /// </summary>
        [Category("Appearance")]
        [Description("Color names of pie sectors")]
        public string[] PieColors
        {
            get { return _pieColors; }
            set
            {
                _pieColors = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Show relative values on pie chart")]
        public bool PieShowRelativeValues
        {
            get { return _PieShowRelValues; }
            set
            {
                _PieShowRelValues = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// Unlike the neighbouring setters, this one does not flag reprocessing; the value is read
        /// only while drawing.
        /// </summary>
        [Description("Show values right in circle of pie chart")]
        [Category("Appearance")]
        public bool PieShowValuesInCircle
        {
            get { return _PieShowValuesInCircle; }
            set { _PieShowValuesInCircle = value; }
        }
        [Description("Show absolute values on pie chart")]
        [Category("Appearance")]
        public bool PieShowAbsoluteValues
        {
            get { return _PieShowAbsValues; }
            set
            {
                _PieShowAbsValues = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Text to show on pie chart when all values are zero")]
        public string Text_AllValuesAreZero
        {
            get { return _strAllValuesAreZero; }
            set
            {
                _strAllValuesAreZero = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Format for dates")]
        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }
        [Description("Chart title")]
        [Category("Appearance")]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// The field starts at 30. A value of 0 disables the count limit.
        /// </summary>
        [Description("Max count of values in pie chart, other values will be drawn as \"others\" part")]
        [DefaultValue(10)]
        [Category("Behavior")]
        public int MaxPieValuesCount
        {
            get { return _maxPieValuesCount; }
            set
            {
                _maxPieValuesCount = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// Percentage limit: once the slices drawn so far reach it, the rest becomes others. For
        /// values 50, 30, 15, 5 and a limit of 95, the third slice reaches 95 % and the value 5
        /// becomes the others slice.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(95)]
        [Description("Max part of pie chart to draw \"others\" part")]
        public double MaxPiePart
        {
            get { return _maxPiePart; }
            set
            {
                _maxPiePart = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// With a value of 2, labels and value texts appear on slots 0, 3, 6 and so on.
        /// </summary>
        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("Set skipping of labels at X-axis when values are too near to each other")]
        public int XLabelsSkipping
        {
            get { return _XLabelsSkipping; }
            set { _XLabelsSkipping = value; }
        }
        /// <summary>
        /// Only the first mask is used. {x} is replaced by the X ID value, so "a{x}b" with ID 17
        /// gives "a17b".
        /// </summary>
        [Description("Mask(s) for detail link url")]
        [Category("Behavior")]
        public string[] detailLinkMasks
        {
            get { return _detailLinkMasks; }
            set { _detailLinkMasks = value; }
        }
        [Description("Position of legend on the pie chart")]
        [DefaultValue(PieLegendPositionEnum.Down)]
        [Category("Appearance")]
        public PieLegendPositionEnum PieLegendPosition
        {
            get { return _pieLegendPosition; }
            set
            {
                _pieLegendPosition = value;
                PChanged(false);
            }
        }
        [DefaultValue(95)]
        [Category("Appearance")]
        [Description("")]
        public LegendPositionEnum NormalLegendPosition
        {
            get { return _normalLegendPosition; }
            set
            {
                _normalLegendPosition = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Draw points.")]
        [DefaultValue(true)]
        public bool DrawPoints
        {
            get { return drawPoints; }
            set
            {
                drawPoints = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Draw stalks.")]
        public bool DrawStalks
        {
            get { return drawStalks; }
            set
            {
                drawStalks = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Draw bars.")]
        [DefaultValue(true)]
        public bool DrawBars
        {
            get { return drawBars; }
            set
            {
                drawBars = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// With the default of 75, a 30-pixel slot gets a bar of Math.Round(22.5) = 22 pixels,
        /// leaving 4 pixels of space on its left.
        /// </summary>
        [DefaultValue(true)]
        [Description("Bar's width in percent.")]
        [Category("Appearance")]
        public int BarWidth
        {
            get { return barWidth; }
            set
            {
                barWidth = value;
                PChanged(false);
            }
        }
        [Description("On the top of each bar is value.")]
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool ValueOnBar
        {
            get { return valueOnBar; }
            set
            {
                valueOnBar = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("On the top of each point is value.")]
        [DefaultValue(true)]
        public bool ValueOnPoint
        {
            get { return valueOnPoint; }
            set
            {
                valueOnPoint = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// Clamped to 0..100.
        /// </summary>
        [Category("Appearance")]
        [Description("Bars of other rows for each value are overlayed (percent)")]
        public int BarsOverlayForRows
        {
            get { return _rowsOverlay; }
            set
            {
                _rowsOverlay = value;
                if (_rowsOverlay > 100) _rowsOverlay = 100;
                if (_rowsOverlay < 0) _rowsOverlay = 0;
                PChanged(false);
            }
        }
        [Description("Draw lines.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool DrawLines
        {
            get { return drawLines; }
            set
            {
                drawLines = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// Virtual path mapped with MapPathSecure. The image is drawn unscaled behind the plot, or
        /// inside the pie ellipse.
        /// </summary>
        [DefaultValue("")]
        [Description("background image.")]
        [Category("Appearance")]
        public string BackgroundImage
        {
            get { return bgImg; }
            set
            {
                bgImg = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("background image and fill together.")]
        public bool BackgroundImageWithFill
        {
            get { return bgImgWithFill; }
            set { bgImgWithFill = value; }
        }
        /// <summary>
        /// Clamped to 0..100. fillInnerFrame and DrawPieChart turn it into the alpha of an overlay
        /// or of the slices.
        /// </summary>
        [DefaultValue(30)]
        [Category("Appearance")]
        [Description("Opacity of background image.")]
        public int BackgroundImageOpacity
        {
            get { return bgOpacity; }
            set
            {
                bgOpacity = value;
                if (bgOpacity > 100) bgOpacity = 100;
                if (bgOpacity < 0) bgOpacity = 0;
                PChanged(false);
            }
        }
        [Description("Dark color (top-left) for background fill.")]
        [Category("Appearance")]
        public Color BackgroundDarkColor
        {
            get { return bgDarkColor; }
            set
            {
                bgDarkColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("White color (bottom-right] for background fill.")]
        public Color BackgroundWhiteColor
        {
            get { return bgWhiteColor; }
            set
            {
                bgWhiteColor = value;
                PChanged(false);
            }
        }
        [Description("Dark color (top-left) for background fill.")]
        [Category("Appearance")]
        public Color InnerBackgroundDarkColor
        {
            get { return bgInnerDarkColor; }
            set
            {
                bgInnerDarkColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("White color (bottom-right] for background fill.")]
        public Color InnerBackgroundWhiteColor
        {
            get { return bgInnerWhiteColor; }
            set
            {
                bgInnerWhiteColor = value;
                PChanged(false);
            }
        }
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Linear fill of bars is enabled")]
        public bool BarFillEnabled
        {
            get { return barFillEnabled; }
            set
            {
                barFillEnabled = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Dark color for column fill.")]
        public Color BarDarkColor
        {
            get { return barDarkColor; }
            set
            {
                barDarkColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("White color for column fill.")]
        public Color BarWhiteColor
        {
            get { return barWhiteColor; }
            set
            {
                barWhiteColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Dark color for other columns fill.")]
        public Color[] BarDarkColors
        {
            get { return barDarkColors; }
            set
            {
                setOtherBarsDarkColors(value);
                PChanged(false);
            }
        }
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Border around picture")]
        public bool BorderEnabled
        {
            get { return borderEnabled; }
            set
            {
                borderEnabled = value;
                PChanged(false);
            }
        }
        [DefaultValue(true)]
        [Description("Second border around picture")]
        [Category("Appearance")]
        public bool InnerBorderEnabled
        {
            get { return innerBorderEnabled; }
            set
            {
                innerBorderEnabled = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// ProcessData clamps this into the data range, so the stored value may change after
        /// processing.
        /// </summary>
        [Category("Behavior")]
        [Description("Origin of view.")]
        public int ViewIndex
        {
            get { return viewIndex; }
            set
            {
                viewIndex = value;
                PChanged(true);
            }
        }
        [Description("Length of view.")]
        [Category("Behavior")]
        public int ViewLength
        {
            get { return viewLength; }
            set
            {
                viewLength = value;
                PChanged(true);
            }
        }
        [Category("Misc")]
        [Description("Y-axis values range.")]
        public double YRange
        {
            get { return yRange; }
        }
        [Description("Draw text on vertical axis.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool DrawVerticalAxisText
        {
            get { return drawVerticalAxisText; }
            set
            {
                drawVerticalAxisText = value;
                PChanged(true);
            }
        }
        [Description("Draw text on horizontal axis.")]
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool DrawHorizontalAxisText
        {
            get { return drawHorizontalAxisText; }
            set
            {
                drawHorizontalAxisText = value;
                PChanged(true);
            }
        }
        [Category("Appearance")]
        [Description("Draw marks on vertical axis.")]
        [DefaultValue(true)]
        public bool DrawVerticalAxisMarks
        {
            get { return drawVerticalAxisMarks; }
            set
            {
                drawVerticalAxisMarks = value;
                PChanged(false);
            }
        }
        [Description("Draw horizontal lines on vertical axis.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool DrawVerticalAxisLines
        {
            get { return drawVerticalAxisLines; }
            set
            {
                drawVerticalAxisLines = value;
                PChanged(false);
            }
        }
        [Description("Draw marks on horizontal axis.")]
        [Category("Appearance")]
        [DefaultValue(true)]
        public bool DrawHorizontalAxisMarks
        {
            get { return drawHorizontalAxisMarks; }
            set
            {
                drawHorizontalAxisMarks = value;
                PChanged(false);
            }
        }
        [Description("Color of points.")]
        [Category("Appearance")]
        public Color PointsColor
        {
            get { return pointsColor; }
            set
            {
                pointsColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Point size.")]
        public int PointSize
        {
            get { return pointSize; }
            set
            {
                pointSize = value;
                PChanged(false);
            }
        }
        [Description("Color of stalks.")]
        [Category("Appearance")]
        public Color StalksColor
        {
            get { return stalksColor; }
            set
            {
                stalksColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Color of point inner.")]
        public Color InnerPointsColor
        {
            get { return innerPointsColor; }
            set
            {
                innerPointsColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Inner color of points is the same as line.")]
        public bool InnerPointsAsLines
        {
            get { return innerPointsAsLines; }
            set
            {
                innerPointsAsLines = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Color of lines.")]
        public Color[] LinesColors
        {
            get { return linesColors; }
            set
            {
                linesColors = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Color of background.")]
        public new Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                PChanged(false);
            }
        }
        [Description("Color of marks.")]
        [Category("Appearance")]
        public Color MarksColor
        {
            get { return marksColor; }
            set
            {
                marksColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Color of lines around of bars.")]
        public Color BarLinesColor
        {
            get { return barLinesColor; }
            set
            {
                barLinesColor = value;
                PChanged(false);
            }
        }
        [Category("Appearance")]
        [Description("Color of text.")]
        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                PChanged(false);
            }
        }
        [Description("Background color of text values on chart.")]
        [Category("Appearance")]
        public Color ValueBackgroundColor
        {
            get { return valueBgColor; }
            set
            {
                valueBgColor = value;
                PChanged(false);
            }
        }
        [Description("Color of lines.")]
        [Category("Appearance")]
        public Color FrameColor
        {
            get { return frameColor; }
            set
            {
                frameColor = value;
                PChanged(false);
            }
        }
        [Description("Color of inner frame.")]
        [Category("Appearance")]
        public Color InnerFrameColor
        {
            get { return innerFrameColor; }
            set
            {
                innerFrameColor = value;
                PChanged(false);
            }
        }
        [Description("Color of axis.")]
        [Category("Appearance")]
        public Color AxisColor
        {
            get { return axisColor; }
            set
            {
                axisColor = value;
                PChanged(false);
            }
        }
        /// <summary>
        /// Each value is subtracted twice, once per side, from the width and height when the plot
        /// size is computed.
        /// </summary>
        public Size Margin
        {
            get { return new Size(marginX, marginY); }
            set
            {
                marginX = value.Width;
                marginY = value.Height;
                PChanged(true);
            }
        }
        public Size Padding
        {
            get { return new Size(paddingX, paddingY); }
            set
            {
                paddingX = value.Width;
                paddingY = value.Height;
                PChanged(true);
            }
        }
        [Category("Misc")]
        [Description("Occurs when XCaption is needed.")]
        public event GetXCaptionEventHandler OnGetXCaption;
        #endregion

        /// <summary>
        /// Sets the draw flags for the style. Points go through the DrawPoints property, which also
        /// calls PChanged, while the other flags are set directly. Pie clears all four, because the
        /// pie drawing does not read them.
        /// </summary>
        private void setChartStyle(ChartStyle value)
        {
            _style = value;
            switch (_style)
            {
                case ChartStyle.Bars:
                    drawBars = true;
                    drawLines = false;
                    drawStalks = false;
                    DrawPoints = false;
                    break;
                case ChartStyle.Lines:
                    drawBars = false;
                    drawLines = true;
                    drawStalks = false;
                    DrawPoints = true;
                    break;
                case ChartStyle.Stalks:
                    drawBars = false;
                    drawLines = false;
                    drawStalks = true;
                    DrawPoints = true;
                    break;
                case ChartStyle.Pie:
                    drawBars = false;
                    drawLines = false;
                    drawStalks = false;
                    DrawPoints = false;
                    break;
            }
        }
        /// <summary>
        /// A DataView or an array is walked as it is. A DataSet, which is not enumerable, is walked
        /// through the default view of its first table. _isDataset and _isDataview later decide
        /// whether X captions and IDs are read.
        /// </summary>
        private void assignDataSource(object value)
        {
            dataSource = value;
            _isDataset = false;
            _isDataview = false;
            if (dataSource is IEnumerable)
            {
                dataEnumInterface = (IEnumerable)dataSource;
                _isDataview = dataSource is DataView;
            }
            else
            {
                if (dataSource is DataSet && dataSource != null)
                {
                    _isDataset = true;
                    DataSet ds = (DataSet)dataSource;
                    if (ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables[0];
                        dataEnumInterface = dt.DefaultView;
                    }
                }
            }
            PChanged(true);
        }
        /// <summary>
        /// Only raises processDataNeed and never clears it. At run time the work waits for the next
        /// DrawNormalChart or DrawPieChart, while in the designer it reprocesses at once so the
        /// preview follows property edits.
        /// </summary>
        private void PChanged(bool forceProcessData)
        {
            if (forceProcessData)
            {
                processDataNeed = forceProcessData;
            }
            if (this.DesignMode && processDataNeed) ProcessData();
        }
        /// <summary>
        /// Releases the cached bitmap and font together with the control.
        /// </summary>
        public override void Dispose()
        {
            if (bitmap != null) bitmap.Dispose();
            if (font != null) font.Dispose();
            base.Dispose();
        }
        /// <summary>
        /// In the designer the chart shows the sample values -3 to 3, so the control is visible
        /// without data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.DesignMode)
            {
                DataSource = new int[] { -3, -2, -1, 0, 1, 2, 3 };
            }
        }

        #region Web-map
        private bool _mapEnabled = true;
        private String _mapName = "map";
        private String _otherItemsCaption = "Ostatní";

        /// <summary>
        /// Map areas built for the current drawing, one per item and row. Null means nothing was
        /// drawn in this instance, and getMapCode then reloads the saved map file instead.
        /// </summary>
        private MapArea[] _mapAreas = null;
        /// <summary>
        /// Returns the markup saved next to the image, or an empty string when the file is missing
        /// or unreadable; Render then writes no map.
        /// </summary>
        protected string loadMapCode()
        {
            String path = MapPathSecure(url) + ".map";
            string pathDir = System.IO.Path.GetDirectoryName(path);
            try
            {
                return System.IO.File.ReadAllText(path);
            }
            catch (Exception)
            {
                return "";
            }            
        }
        /// <summary>
        /// Saves the markup next to the image so that later renders which reuse the existing image
        /// can reuse the map too. Write errors are ignored.
        /// </summary>
        protected void saveMapCode(String mapCode)
        {
            String path = MapPathSecure(url) + ".map";
            string pathDir = System.IO.Path.GetDirectoryName(path);
            try
            {
                System.IO.File.WriteAllText(path, mapCode);
            }
            catch (Exception)
            { }

        }
        /// <summary>
        /// Builds one polygon area per entry of _mapAreas from the coordinates MapArea produces.
        /// The map name is reset to the control's UniqueID plus "$map" so it matches the usemap
        /// attribute Render writes. Markup is saved and returned only when at least one area
        /// exists; otherwise an empty string is returned.
        /// </summary>
        protected String getMapCode()
        {
            if (_mapEnabled)
            {
                _mapName = this.UniqueID + "$map";
                string mapCode = "";
                bool mapFilled = false;
                if (_mapAreas != null)
                {                   
                    mapCode = string.Format("<map name=\"{0}\">", _mapName);
                    foreach (MapArea area in _mapAreas)
                    {
                        string strLink;
                        // An area gets an href only when detail links are enabled and the area
                        // carries a link. Link and title are attribute-encoded.
                        if (_detailLinksEnabled && !String.IsNullOrEmpty(area.link))
                        {
                            strLink = "<area href=\"{0}\" shape=\"poly\" coords=\"{1}\" title=\"{2}\" alt=\"{2}\"/>";
                            string url = HttpUtility.HtmlAttributeEncode(area.link);
                            strLink = string.Format(strLink, url, area.coords, HttpUtility.HtmlAttributeEncode(area.title));
                        }
                        else
                        {
                            // The nohref variant has no {0} placeholder, so the empty url argument
                            // is ignored.
                            strLink = "<area nohref=\"nohref\" shape=\"poly\" coords=\"{1}\" title=\"{2}\" alt=\"{2}\"/>";
                            string url = "";
                            strLink = string.Format(strLink, url, area.coords, HttpUtility.HtmlAttributeEncode(area.title));
                        }
                        mapCode += strLink;
                        mapFilled = true;                        
                    }
                    mapCode += "</map>";
                    if (mapFilled)
                    { 
                        saveMapCode(mapCode);
                    }
                }
                else
                {
                    // No areas means this instance did not draw, for example because the image
                    // already existed, so the map saved by the earlier drawing is reused.
                    mapCode = loadMapCode();
                    mapFilled = true;
                }
                if (mapFilled)
                {
                    return mapCode;
                }    
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Rotation in degrees for X labels. ProcessData sets it to 15 when labels are wider than
        /// their slot and the X values are not dates.
        /// </summary>
        private float horizontalAxisTextAngle = 0;

        /// <summary>
        /// Writes nothing without a Url. The image is drawn only outside the designer and only when
        /// the file does not exist yet. That drawing must come before getMapCode, because it fills
        /// the areas the map is built from.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (url != null && url != "")
            {
                if (!DesignMode && !checkFileExists())
                {
                    WriteImage();
                }
                String mapHtml = "";
                if (_mapEnabled)
                {
                    String mapCode = getMapCode();
                    if (mapCode != "")
                    {
                        writer.Write(mapCode);
                        mapHtml = string.Format(" usemap=\"#{0}\"", _mapName);
                    }
                }
                // usemap refers to the map written just above, and alt carries the chart Name.
                writer.Write(string.Format("<img src=\"{0}\" alt=\"{1}\"{2}/>", url, name, mapHtml));
            }
        }

        #region Output methods

        #region Basic output methods
        /// <summary>
        /// Creates the target directory when it is missing and overwrites the file. _drawing makes
        /// ProcessData skip its file-exists shortcut, so the chart is really drawn.
        /// </summary>
        public void WriteImage()
        {
            String path = MapPathSecure(url);
            string pathDir = System.IO.Path.GetDirectoryName(path);
            if (!Directory.Exists(pathDir)) Directory.CreateDirectory(pathDir);
            using (Stream fs = new StreamWriter(path).BaseStream)
            {
                _drawing = true;
                WriteImageToStream(fs);
            }
        }
        #endregion

        #region Basic output methods - other than files
        /// <summary>
        /// Draws the chart into memory and copies the bytes to the response stream.
        /// </summary>
        public void WriteImageToRespose(HttpResponse response)
        {
            response.ContentType = "image/png";
            MemoryStream ms = new MemoryStream();
            WriteImageToStream(ms);
            ms.WriteTo(response.OutputStream);
        }
        /// <summary>
        /// Returns the first installed encoder with the PNG MIME type, or null when none is found.
        /// </summary>
        private ImageCodecInfo getPngCodec()
        {
            ImageCodecInfo pngEncoder = null;
            ImageCodecInfo[] NativeCodecs = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo CodecInfo in NativeCodecs)
            {
                if (CodecInfo.MimeType == "image/png")
                {
                    pngEncoder = CodecInfo;
                    break;
                }
            }
            return pngEncoder;
        }
        /// <summary>
        /// DrawImage returns null when no bitmap could be made, and then nothing is written.
        /// Otherwise the image is saved straight into stream in the current format.
        /// </summary>
        public void WriteImageToStream(Stream stream)
        {
            Bitmap bmp = DrawImage();
            if (bmp != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Save to the output stream.
                    bmp.Save(stream, _format);
                    ms.WriteTo(stream);
                }
               
            }
        }
        /// <summary>
        /// Sets the window and reprocesses. ProcessData clamps out-of-range values.
        /// </summary>
        public void Display(int index, int length)
        {
            viewIndex = index;
            viewLength = length;
            ProcessData();
        }
        /// <summary>
        /// Halves the window with integer division and keeps at least one item: 7 gives 3, and 1
        /// gives 0, which then becomes 1.
        /// </summary>
        public void ZoomIn()
        {
            viewLength /= 2;
            if (viewLength == 0) viewLength = 1;
            ProcessData();
        }
        /// <summary>
        /// Doubles the window. ProcessData cuts it back to the items left after viewIndex.
        /// </summary>
        public void ZoomOut()
        {
            viewLength *= 2;
            ProcessData();
        }
        /// <summary>
        /// Declared without override or new, so it hides the base DataBind. It only processes the
        /// data.
        /// </summary>
        public void DataBind()
        {
            ProcessData();
        }
        #endregion
        #endregion

        #region Data processing methods
        /// <summary>
        /// Finds the Y column when no field list was parsed. It first looks up the whole YColFields
        /// text as a column name. Otherwise it takes the first column that is neither string nor
        /// DateTime, whose name does not start with intid, id or norm, and is not haschildren. For
        /// columns Date1 (DateTime), intIDLevel (int) and VisitsCount (int) that is ordinal 2.
        /// dataEnumInterface must be a DataView.
        /// </summary>
        private int getFirstNumField()
        {
            int i = -1;
            DataView dv = (DataView)dataEnumInterface;
            DataTable dt = dv.Table;
            if (_YcolFields != "")
            {
                i = dt.Columns.IndexOf(_YcolFields);
                if (i != -1) return i;
            }
            foreach (DataColumn dc in dt.Columns)
            {
                i++;
                if (!dc.DataType.Equals(typeof(string)) && !dc.DataType.Equals(typeof(DateTime)))
                {
                    if (!dc.ColumnName.ToLower().StartsWith("intid") && !dc.ColumnName.ToLower().StartsWith("id") && !dc.ColumnName.ToLower().StartsWith("norm") && !dc.ColumnName.ToLower().Equals("haschildren"))
                    {
                        firstNumFieldName = dc.ColumnName;
                        return i;
                    }
                }
            }
            // Reached when no column qualifies. i then holds the last column's ordinal, or -1 for
            // a table without columns.
            return i;
        }
        private double GetObjectValue(object o)
        {
            return GetObjectValue(o, 0);
        }
        /// <summary>
        /// For a DataRowView it reads the column named dataCols[index], or the cached fallback
        /// column when no names were parsed, and converts that cell by recursion. The fallback path
        /// ignores index. Boxed numeric types and char convert to double; DBNull, strings and any
        /// other type give 0.
        /// </summary>
        private double GetObjectValue(object o, int index)
        {
            double ret = 0;
            if (o is DataRowView)
            {
                DataRowView drv = (DataRowView)o;
                object ov;
                if (dataCols != null && dataCols.Length > 0 && dataCols[0] != "")
                {
                    ov = drv[dataCols[index]];
                    ret = GetObjectValue(ov);
                    return ret;
                }
                else
                {
                    // The lookup runs once, and later calls reuse the cached ordinal.
                    if (defDataColIndex == -2)  defDataColIndex = getFirstNumField();
                    if ( defDataColIndex >= 0)
                    {
                        ov = drv[defDataColIndex];
                        ret = GetObjectValue(ov);
                        return ret;
                    }
                }
            }
            if (o is byte) ret = (byte)o;
            else if (o is sbyte) ret = (sbyte)o;
            else if (o is ushort) ret = (ushort)o;
            else if (o is short) ret = (short)o;
            else if (o is uint) ret = (uint)o;
            else if (o is int) ret = (int)o;
            else if (o is ulong) ret = (ulong)o;
            else if (o is long) ret = (long)o;
            else if (o is float) ret = (float)o;
            else if (o is double) ret = (double)o;
            else if (o is decimal) ret = (double)(decimal)o;
            else if (o is char) ret = (char)o;
            return ret;
        }
        /// <summary>
        /// Rounds log10(value) - 0.5, which gives the exponent of the leading power of ten for most
        /// values: 250 gives round(1.898) = 2.
        /// </summary>
        private double getExponent(double value)
        {
            if (value <= 1) return 1; else return Math.Round(Math.Log10(value) - 0.5);
        }
        /// <summary>
        /// Rounds a maximum up to an easy axis end. Below 1 gives 1, exactly 1 gives 2, up to 5
        /// gives 5, up to 10 gives 10, up to 50 gives the next multiple of ten (37 gives 40, 40
        /// stays 40), and up to 100 gives 100. Above that the mantissa picks 2, 3, 5 or 10 times
        /// the power of ten: 250 gives 300 and 4200 gives 5000.
        /// </summary>
        private double roundMaxValue(double value)
        {
            if (value < 1) return 1;
            if (value == 1) return 2;
            if (value <= 5) return 5;
            if (value <= 10) return 10;
            if (value <= 50)
            {
                // Integer division truncates. 45.5 rounds to 46 (halves go to even), 46 / 10 = 4,
                // and since 40 differs from 45.5 the result is 50.
                int tens = (int)Math.Round(value) / 10;
                if (tens * 10 == value) return value; else return (tens + 1) * 10;
            }
            if (value <= 100) return 100;
            double ex = getExponent(value);
            double zn =  Math.Pow(10,ex);
            double mant = value / zn;
            if (mant < 2) return 2* zn;
            if (mant < 3) return 3 * zn;
            if (mant < 5) return 5 * zn;
            if (mant < 10) return 10 * zn;
            return value;
        }
 
        /// <summary>
        /// DateTime values are formatted with DateFormat and switch _XisDate on for the rest of the
        /// instance's life; other values use ToString. The OnGetXCaption handler, when attached,
        /// has the last word. Anything other than a DataRowView, or an empty X field, gives an
        /// empty caption.
        /// </summary>
        private string getXCaption(object o)
        {
            if (o is DataRowView && _XcolField != "")
            {
                DataRowView drv = (DataRowView)o;
                object xValue = drv[_XcolField];
                string caption;
                if (xValue is DateTime)
                {
                    DateTime dt = (DateTime)xValue;
                    caption = string.Format(_dateFormat, dt);
                    _XisDate = true;
                }
                else
                {
                    caption = drv[_XcolField].ToString();
                    if (caption == null) caption = "";
                }
                if (OnGetXCaption != null)
                {
                    GetXCaptionEventArgs x = new GetXCaptionEventArgs(_XcolField,caption);
                    OnGetXCaption(this, x);
                    caption = x.caption;
                }
                return caption;
            }
            else
                return "";
        }
        /// <summary>
        /// DateTime.MinValue stands for no date, so that result never equals DateTime.Today.
        /// </summary>
        private DateTime getXDate( object o)
        {
            DateTime dt = DateTime.MinValue;
            if ( o is DataRowView && _XcolField != "")
            {
                DataRowView drv = (DataRowView)o;
                object xValue = drv[_XcolField];
                if (xValue is DateTime)
                {
                    dt = (DateTime)xValue;
                }
            }
            return dt;
        }
        /// <summary>
        /// X ID per slot, filled alongside _xLabels and used for pie detail links.
        /// </summary>
        private object []_xIDValues;
        /// <summary>
        /// Returns null when the item is not a DataRowView or no ID field is set.
        /// </summary>
        private object getXIDValue(object o)
        {
            object v = null;
            if (o != null && o is DataRowView && _XIDField != "")
            {
                DataRowView drv = (DataRowView)o;
                object xValue = drv[_XIDField];
                v = xValue;
            }
            return v;
        }
        private void SortData()
        {
        }
        /// <summary>
        /// Substitutes the X ID into the first mask, and an empty string means no link. ToString is
        /// called on the ID, so with a mask present the ID must not be null.
        /// </summary>
        private string getMapLinkUrl(object xValue)
        {
            if (_detailLinkMasks != null && _detailLinkMasks.Length > 0)
            {
                if ( !String.IsNullOrEmpty(_detailLinkMasks[0]) )
                {
                    return _detailLinkMasks[0].Replace("{x}", xValue.ToString());
                }
            }

            return "";
        }
        /// <summary>
        /// An index beyond the ID array, or a missing array, gives no link.
        /// </summary>
        private string getMapLinkUrlForIndex(int x)
        {
            if (_xIDValues != null && x < _xIDValues.Length)
            {
                object xValue = _xIDValues[x];
                return getMapLinkUrl(xValue);
            }
            else
                return "";
        }
        private string getMapLinkUrlForRow(object o)
        {
            object xValue = getXIDValue(o);
            return getMapLinkUrl(xValue);
        }
        /// <summary>
        /// Prepares pie captions, legend sizes, map areas and the others slot from data2. It walks
        /// the slots in order, measuring captions, until the count or share limit is reached. A
        /// remainder above 1e-6 of the total becomes an others slot holding the total minus the
        /// values walked. Shares are taken against _valuesSum, the sum over all items rather than
        /// only the view. It ends by sizing the legend, which may shrink viewW or viewH.
        /// </summary>
        private void PreparePieChart()
        {
            SortData();
            // The slots cover one item past the view when such an item exists, matching
            // ProcessData's per-item pass.
            int end = viewIndex + viewLength < dataLength ? viewLength + 1 : viewLength;
            int i = 0;
            bool others = false;
            _PieOthersIndex = -1;
            _pieCaptions = new string[end + 1];
            _pieValuesCount = 0;
            // Allocated here only when ProcessData did not already create the array.
            if (_mapEnabled && _mapAreas == null)
            {
                _mapAreas = new MapArea[end * _rowsCount + 1];
            }
            int MaxPieName = 0;
            int MaxPieName2 = 0;
            double relSum = 0;
            double valSumFull = 0;
            Graphics g = Graphics.FromImage(bitmap);
            try
            {
                while (i < end)
                {
                    double rel = data2[i] / _valuesSum;
                    valSumFull += data2[i];
                    // Only positive shares count as legend entries. Zero-valued items get a
                    // caption but no entry.
                    if (rel > 0) _pieValuesCount++;

                    string pieCaptionFull = "";
                    if (_xLabels != null)
                        pieCaptionFull = _xLabels[i];
                    else pieCaptionFull = (i + 1).ToString();
                    _pieCaptions[i] = pieCaptionFull;
                    string strValue;
                    // Value and percentage are appended only when both display flags are on. The
                    // percentage is rounded to one decimal: 0.1234 gives round(123.4) / 10 = 12.3.
                    if (_PieShowRelValues && _PieShowAbsValues)
                    {
                        strValue = formatValue((object)data2[i],0);
                        pieCaptionFull += " (" + strValue;
                        if (_PieShowRelValues) pieCaptionFull += " - " + string.Format("{0:1g} %", Math.Round(rel * 1000) / 10);
                        pieCaptionFull +=  ")";
                    }

                    SizeF pieCaptionSize = g.MeasureString(pieCaptionFull, font);
                    if (pieCaptionSize.Width > MaxPieName) MaxPieName = (int)pieCaptionSize.Width;
                    // Widest caption among the first half of the slots. It becomes the minimum
                    // column width of a Down legend.
                    if (pieCaptionSize.Width > MaxPieName2 && i < end / 2)
                    {
                        MaxPieName2 = (int)pieCaptionSize.Width;
                    }

                    if ( _mapEnabled )
                    {
                        _mapAreas[i] = new MapArea();
                        _mapAreas[i].title = pieCaptionFull;
                        // Zero-valued slices get an empty link unless links for zero are enabled.
                        if ( _detailLinkForZero || data2[i] !=0)
                            _mapAreas[i].link = getMapLinkUrlForIndex(i);
                        else _mapAreas[i].link = "";

                    }

                    relSum += rel;
                    i++;
                    // Stops after _maxPieValuesCount slots, or when the cumulative share reaches
                    // _maxPiePart percent. With values 50, 30, 15, 5 and 95 %, relSum reaches 0.95
                    // after three slices. The remaining 0.05 exceeds 1e-6, so slot 3 becomes
                    // others with value 100 - 95 = 5.
                    if ( i  > _maxPieValuesCount - 1 && _maxPieValuesCount > 0  ||  _maxPiePart >0 && relSum >= _maxPiePart/100 )
                    {
                        if (1 - relSum > 0.000001)
                        {
                            others = true;
                            pieCaptionFull = _otherItemsCaption;
                            _pieCaptions[i] = pieCaptionFull;
                            _PieOthersIndex = i;
                            _pieOthersValue = _valuesSum - valSumFull;
                            _pieValuesCount++;
                            if (_mapEnabled)
                            {
                                _mapAreas[i] = new MapArea();
                                _mapAreas[i].title = pieCaptionFull;
                            }
                        }
                        break;
                    }
                }
            }
            finally
            {
                g.Dispose();
            }

            // When zero-valued items left fewer positive entries than slots and no others slot
            // exists yet, an others entry with value 0 is added at the stop position. The legend
            // draws its swatch white.
            if (_pieValuesCount < end && !others)
            {
                _pieCaptions[i] = _otherItemsCaption;
                _pieValuesCount++;
                others = true;
                _PieOthersIndex = i;
                _pieOthersValue  =0;
            }
            PreparePieLegend(MaxPieName, MaxPieName2);
        }

        /// <summary>
        /// Lays out the pie legend beside or below the pie. Each cell is the widest caption plus 24
        /// pixels for swatch and gap, and a row is the font height plus 2, with rows drawn 2 pixels
        /// further apart. The chosen layout shrinks viewH for Down, or viewW for Left and Right,
        /// and DrawPieChart uses the result as the ellipse box.
        /// </summary>
        private void PreparePieLegend(int maxItemWidth, int maxItemWidth2)
        {
            LegendHeight = viewH - 2 * paddingY;
            LegendWidth = viewW - 2 * paddingX;
            LegendCols = 1;
            LegendRows = 1;
            int h = fontMaxHeight+2;
            int w = maxItemWidth;
            int w2 = maxItemWidth2;
            w += 24;
            w2 += 24;
            LegendColWidth = w;
            LegendRowHeight = h + 2;
            if (_pieLegendPosition == PieLegendPositionEnum.Down)
            {
                int cols = 1;
                int rows = 1;
                cols = LegendWidth / w;
                if (cols == 0) cols = 1;
                // Adding 0.49 before rounding rounds most fractions up: 7 entries in 3 columns
                // give round(2.82) = 3 rows.
                rows = (int)Math.Round(_pieValuesCount / (double)cols + 0.49);
                LegendHeight = h * rows;
                LegendCols = cols;
                if (LegendCols > _pieValuesCount && _pieValuesCount > 0) LegendCols = _pieValuesCount;
                LegendRows = rows;
                if (LegendRows > 0)
                {
                    // Recomputes the columns from the row count, rounding up, so no column stays
                    // empty: 7 entries over 3 rows need 3 columns.
                    cols = _pieValuesCount / LegendRows;
                    if (cols * LegendRows < _pieValuesCount) cols++;
                    // A single column with more than five entries is split into two columns, which
                    // halves the legend height.
                    if (cols == 1 && _pieValuesCount > 5)
                    {
                        cols = 2;
                        rows = (int)Math.Round(_pieValuesCount / (double)cols + 0.49);
                        LegendRows = rows;
                        LegendHeight = h * rows;
                    }
                    LegendCols = cols;
                    // The legend height is taken from the pie area, and twice the padding is added
                    // back to it.
                    viewH -= LegendHeight;
                    viewH += 2 * paddingY;

                    LegendColWidth = LegendWidth / LegendCols;
                    // Columns are not made narrower than the widest caption of the first half plus
                    // 24 pixels.
                    if (LegendColWidth < w2) LegendColWidth = w2;
                }
            }
            if (_pieLegendPosition == PieLegendPositionEnum.Right || _pieLegendPosition == PieLegendPositionEnum.Left)
            {
                int rows = _pieValuesCount;
                int cols = 1;
                LegendWidth = w;
                // A side legend taller than the pie area wraps into more columns: 20 entries of 14
                // pixels against 208 pixels give round(1.35 + 0.49) = 2 columns of 10 rows.
                if (rows * h > viewH)
                {
                    cols = (int)Math.Round((double)(h * _pieValuesCount) / viewH + 0.49);
                    LegendWidth = cols * w;
                }
                if (cols > 0)
                {
                    rows = _pieValuesCount / cols;
                    if (rows * cols < _pieValuesCount) rows++;
                }
                LegendCols = cols;
                LegendRows = rows;
                if (LegendRows > _pieValuesCount) LegendRows = _pieValuesCount;
                viewW -= LegendWidth;

            }
        }

        /// <summary>
        /// Width in pixels of the widest configured row caption, measured with the chart font on
        /// the bitmap.
        /// </summary>
        private int getMaxYCaptionWidth()
        {
            int maxYCaptionWidth = 0;
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                for (int i=0; i < _rowsCount; i++)
                {
                    if (dataColCaptions != null && dataColCaptions.Length > i)
                    {
                        string yCaption = dataColCaptions[i];
                        int w = (int)g.MeasureString(yCaption, font).Width;
                        if (w > maxYCaptionWidth )maxYCaptionWidth = w;
                    }
                }
            }
            return maxYCaptionWidth;
        }
        /// <summary>
        /// Makes sure every row has a caption and that the format array exists. Missing tail
        /// entries get a default caption ending in the 1-based row number, so a third row without a
        /// caption ends in 3. Entries already present are kept, including null ones padded in by
        /// setYcolCaptions.
        /// </summary>
        private void initDataColCaptions()
        {
            int l0 = -1;
            if (dataColCaptions == null)
            {
                dataColCaptions = new string[_rowsCount];
            }
            else
            {
                l0 = dataColCaptions.Length - 1;
                if (dataColCaptions.Length < _rowsCount) Array.Resize(ref dataColCaptions, _rowsCount);
            }
            for (int i = l0+1; i < _rowsCount; i++)
            {
                dataColCaptions[i] = "Řada " + (i + 1);
            }
            if (dataColFormats == null)
            {
                dataColFormats = new string[_rowsCount];
            }

        }
        /// <summary>
        /// Lays out the row legend for bars, lines and stalks. Cells are the widest caption plus 20
        /// pixels for the swatch, and rows are the font height plus 3. A Down legend takes its
        /// height from viewH, and a side legend takes its width from viewW. Nothing happens when
        /// the position is None.
        /// </summary>
        private void PrepareNormalLegend()
        {
            if (_normalLegendPosition == LegendPositionEnum.None) return;
            initDataColCaptions();

            int maxYCaptionWidth = getMaxYCaptionWidth();
            LegendHeight = viewH - 2 * paddingY;
            LegendWidth = viewW - 2 * paddingX;
            LegendCols = 1;
            LegendRows = 1;
            int h = fontMaxHeight + 3;
            int w = maxYCaptionWidth;
            int rows = _rowsCount;
            w += 20;
            LegendColWidth = w;
            LegendRowHeight = h + 3;
            if (_normalLegendPosition == LegendPositionEnum.Down)
            {
                int cols = 1;
                int rows1 = 1;
                cols = LegendWidth / w;
                // Math.Round rounds halves to even, so three captions in two columns give
                // round(1.5) = 2 rows.
                rows1 = (int)Math.Round(rows / (double)cols);
                LegendHeight = h * rows1;
                LegendCols = cols;
                LegendRows = rows1;
                // On a low chart, two captions are placed side by side in one row instead of one
                // above the other.
                if (LegendRows == 2 && _rowsCount == 2 && viewH< 180) /* condition for case, when rows are not near to each other */
                {
                    LegendCols = 2;
                    LegendRows = 1;
                    LegendHeight = h;
                }
                if (LegendRows > 0)
                {
                    // The columns are recomputed from the rows, rounding up, so the entries spread
                    // evenly over the rows.
                    cols = rows / LegendRows;
                    if (cols * LegendRows < rows) cols++;
                    LegendCols = cols;
                    viewH -= LegendHeight;

                    LegendColWidth = LegendWidth / LegendCols;
                }
            }
            if (_normalLegendPosition == LegendPositionEnum.Right || _normalLegendPosition == LegendPositionEnum.Left)
            {
                int rows1 = rows;
                int cols = 1;
                LegendWidth = w;
                // Wraps into more columns only when one column would be taller than the plot,
                // rounding most fractions up as in the pie legend.
                if (rows1 * h > viewH)
                {
                    cols = (int)Math.Round((double)(h * rows) / viewH + 0.49);
                    LegendWidth = cols * w;
                }
                if (cols > 0)
                {
                    rows1 = rows / cols;
                    if (rows1 * cols < rows) rows1++;
                }
                LegendCols = cols;
                LegendRows = rows1;
                if (LegendRows > rows) LegendRows = rows;
                viewW -= LegendWidth;

            }


        }
        /// <summary>
        /// Deletes files matching the mask whose creation time lies further back than older.
        /// </summary>
        private void deleteOldFilesInDir(string path, string mask, TimeSpan older)
        {
            string[] sfns = System.IO.Directory.GetFiles(path, mask);
            foreach (string sfn in sfns)
            {
                string fn = sfn;
                DateTime ct = System.IO.File.GetCreationTime(fn);
                TimeSpan fileage = DateTime.Now - ct;
                if (fileage.CompareTo(older) > 0) System.IO.File.Delete(fn);
            }
        }
        /// <summary>
        /// Works in the image's directory. Files starting with 0- are removed after 15 minutes, and
        /// files starting with 1- after one day.
        /// </summary>
        private void deleteOldFiles()
        {
            string path = MapPathSecure(url);
            string pathDir = System.IO.Path.GetDirectoryName(path);
            if (!Directory.Exists(pathDir)) return;
            deleteOldFilesInDir(pathDir, "0-*.*", new TimeSpan(0, 15, 0));
            deleteOldFilesInDir(pathDir, "1-*.*", new TimeSpan(1,0,0,0));
        }
        /// <summary>
        /// Compares the TimeSpan components, so cleanup runs when the minutes part exceeds 15 or
        /// any hour or day has passed: 15 minutes 59 seconds does not trigger it, but 16 minutes
        /// does. The first call triggers because the static start value is DateTime.MinValue.
        /// </summary>
        private void checkDeleteOldFiles()
        {
            TimeSpan ts = DateTime.Now - _timeLastChecked;
            if (ts.Days > 0 || ts.Hours >0 || ts.Minutes > 15)
            {
                _timeLastChecked = DateTime.Now;
                deleteOldFiles();
            }
        }
        /// <summary>
        /// Checks the mapped Url once per instance and caches the answer. The first check also
        /// gives the cleanup a chance to run, so a file it has just deleted counts as missing.
        /// </summary>
        private bool checkFileExists()
        {
            if (_fileChecked) return _fileExists;
            else
            {
                string path = MapPathSecure(url);
                checkDeleteOldFiles();
                _fileExists = System.IO.File.Exists(path);
                _fileChecked = true;
                return _fileExists;
            }
        }
        /// <summary>
        /// Reads the data and computes everything the draw methods need: global and view extremes,
        /// the clamped window, font sizes, plot size, legend layout, per-slot arrays, X label
        /// rotation and the Y scale. Pie style then calls PreparePieChart. The source is enumerated
        /// several times, so each pass must yield the same items in the same order.
        /// </summary>
        private void ProcessData()
        {
            // Cleared first, so a call that returns early does not run again on every draw until a
            // setter flags it.
            processDataNeed = false;
            // When the image file already exists and no drawing was requested, nothing needs
            // computing, because Render only references the file.
            if (!_drawing && checkFileExists()) return;
            // Positive unit values of the control's Width and Height replace the default size.
            if (Width.Value > 0) width = (int)Width.Value;
            if (Height.Value > 0) height = (int)Height.Value;
            _valuesSum = 0;
            // Default font, created once and reused. Its metrics drive all of the layout.
            if (font == null)
            {
                font = new Font(FontFamily.GenericSansSerif, 8.0f, FontStyle.Regular);
            }
            // The bitmap is kept between calls and replaced only when the size changes. A
            // non-positive size leaves no bitmap and ends processing.
            if (bitmap == null || bitmap.Width != width || bitmap.Height != height)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                    bitmap = null;
                }
                if (width > 0 && height > 0) bitmap = new Bitmap(width, height);
            }

            if (bitmap == null) return;
            if (dataEnumInterface == null) return;
            double data;
            int i = 0;
            // First pass: min, max and sum over the first row, plus the maximum over the other
            // rows, whose minimum is not tracked. Items that are themselves enumerable are not
            // read but are still counted.
            foreach (var dataItem in dataEnumInterface)
            {
                object o = dataItem;
                if (o is IEnumerable)
                {
                    Console.WriteLine("prvek je enumerovatelny");
                }
                else
                {
                    data = (double)GetObjectValue(o);
                    if (i == 0)
                    {
                        dataMinValue = dataMaxValue = data;
                    }
                    if (data > dataMaxValue) dataMaxValue = data;
                    if (data < dataMinValue) dataMinValue = data;
                    _valuesSum += data;
                    if (_rowsCount > 1)
                    {
                        for (int k = 0; k < _rowsCount - 1; k++)
                        {
                            double data1 = (double)GetObjectValue(o, k + 1);
                            if (data1 > dataMaxValue) dataMaxValue = data1;
                        }

                    }
                }
                i++;
            }
            // The maximum is rounded up for the axis, and the result is at least 1.
            dataMaxValue = roundMaxValue(dataMaxValue);
            dataLength = i;
            if (dataEnumInterface == null) return;
            if (_mapEnabled)
            {
                // One map area slot per item and row, filled in the per-item pass and by the
                // drawing code.
                _mapAreas = new MapArea[dataLength * _rowsCount];
            }
            int maxIndex = 0;

            int mi = 0;
            // Clamps the window. With 10 items, index 12 and length 5 become index 9 and length 1.
            // A negative or zero length becomes the whole data from index 0, so empty data gives
            // length 0 and the "no data" text.
            if (viewIndex < 0) viewIndex = 0;
            if (viewIndex > dataLength - 1) viewIndex = dataLength - 1;
            if (viewLength < 0) viewLength = 0;
            if (viewLength > dataLength - viewIndex) viewLength = dataLength - viewIndex;
            if (viewLength == 0)
            {
                viewIndex = 0;
                viewLength = dataLength;
            }
            // The event fires only when the clamped window differs from the last one reported.
            if (viewIndex != _viewIndex || viewLength != _viewLength)
            {
                if (ViewChanged != null) ViewChanged(this, new ViewEventArgs(viewIndex, viewLength));
                _viewIndex = viewIndex;
                _viewLength = viewLength;
            }
            fontMaxWidth = 0;
            fontMaxHeight = 0;

            Graphics g = Graphics.FromImage(bitmap);
            try
            {
                int j = 0;
                // viewW here still holds the width computed by the previous call (0 on the first
                // call), because this call computes the plot size further down.
                if (viewLength > viewW)
                {
                    foreach (object dataItem in dataEnumInterface)
                    {
                        object o = dataItem;
                        data = (double)GetObjectValue(o);
                        if (j >= viewIndex && j < viewIndex + viewLength)
                        {
                            string value = formatValue((object)data,0);
                            SizeF s = g.MeasureString(value, font);
                            if ((int)s.Width > fontMaxWidth) fontMaxWidth = (int)s.Width;
                            if ((int)s.Height > fontMaxHeight) fontMaxHeight = (int)s.Height;
                        }
                        j++;
                    }
                }
                else
                {
                    foreach (object dataItem in dataEnumInterface)
                    {
                        object o = dataItem;
                        data = (double)GetObjectValue(o);
                        if (j >= viewIndex && j < viewIndex + viewLength)
                        {
                            string value = formatValue((object)data,0);
                            SizeF s = g.MeasureString(value, font);
                            if ((int)s.Width > fontMaxWidth) fontMaxWidth = (int)s.Width;
                        }
                        j++;
                    }

                }
                // The line height comes from a single digit. The rounded maximum's text can be
                // wider than any data value, so it is measured too.
                fontMaxHeight = (int)g.MeasureString("0", font).Height;
                int maxTextWidth = (int)g.MeasureString(dataMaxValue.ToString(), font).Width;
                if (maxTextWidth > fontMaxWidth) fontMaxWidth = maxTextWidth;
            }
            finally
            {
                g.Dispose();
            }

            // Each side loses three 1-pixel frame lines, the margin and the padding: 350 - 2 * (1
            // + 6 + 1 + 12 + 1) = 308.
            viewW = width - 2 * (1 + marginX + 1 + paddingX + 1);
            viewH = height - 2 * (1 + marginY + 1 + paddingY + 1);
            // The row legend takes its space before axis text is reserved. The pie legend is sized
            // later, in PreparePieChart.
            if (!(_style==ChartStyle.Pie))
                PrepareNormalLegend();

            viewH2 = viewH;
            if (zeroYInCenter) viewH2 /= 2;

            // Vertical axis labels need the widest value's width on the left and half a line above
            // and below.
            if (drawVerticalAxisText)
            {
                viewH -= fontMaxHeight;
                viewW -= fontMaxWidth;
                viewH2 -= fontMaxHeight;
            }
            if (drawHorizontalAxisText)
            {
                // With vertical axis text, half a line is already reserved, so X labels need only
                // the other half; otherwise they need a full line.
                downViewMargin = drawVerticalAxisText ? fontMaxHeight / 2 : fontMaxHeight;
                viewH -= downViewMargin;
                viewH2 -= downViewMargin;
            }

            // A plot with negative width ends processing before the arrays are touched.
            if (viewW < 0) return;
            // The arrays hold viewW + 2 slots. Aggregated mode uses columns 0..viewW - 1. Per-item
            // mode uses at most viewLength + 2 slots (one item before and one after the view), and
            // there viewLength does not exceed viewW.
            if (data1 == null || data1.Length != viewW + 2)
            {
                data1 = new double[viewW + 2];
                data2 = new double[viewW + 2];
                if (_rowsCount > 1) data3 = new double[viewW + 2, _rowsCount - 1];
            }
            // Created only once, so their length follows the plot width at the first call.
            if (_XcolField != "" && _xLabels == null)
            {
                _xLabels = new string[viewW + 2];
                _xIDValues = new object[viewW + 2];
            }

            int index = 0;

            // Aggregated mode: more items than pixel columns. Each item falls into column viewW *
            // mi / viewLength, so with 300 columns and 1200 items, item 7 lands in column 2100 /
            // 1200 = 1. Each column keeps its largest value in data1 and its smallest in data2.
            // For the extra rows, the last value of a column wins.
            if (viewLength > viewW)
            {
                for (i = 0; i < data1.Length; i++)
                {
                    // NaN marks columns that no item reaches, and the drawing code skips them.
                    data1[i] = double.NaN;
                    data2[i] = double.NaN;
                    if (_xLabels != null) _xLabels[i] = String.Empty;
                    if (_rowsCount > 1)
                    {
                        for (int k = 0; k < _rowsCount - 1; k++)
                            data3[i, k] = Double.NaN;

                    }
                }
                i = 0;
                mi = 0;
                foreach (var dataItem in dataEnumInterface)
                {
                    object o = dataItem;
                    if (i >= viewIndex && i < viewIndex + viewLength)
                    {
                        data = (double)GetObjectValue(o);
                        if (i == 0)
                        {
                            viewMinValue = viewMaxValue = data;
                        }
                        if (data > viewMaxValue) viewMaxValue = data;
                        if (data < viewMinValue) viewMinValue = data;
                        index = viewW * mi / viewLength;
                        if (double.IsNaN(data1[index]))
                        {
                            data1[index] = data;
                            data2[index] = data;
                        }
                        else
                        {
                            if (data > data1[index])
                                data1[index] = data;
                            if (data < data2[index])
                                data2[index] = data;
                        }
                        if (_rowsCount > 1)
                        {
                            for (int k = 1; k < _rowsCount; k++)
                            {
                                data = (double)GetObjectValue(o, k);
                                data3[index, k - 1] = data;
                                if (data > viewMaxValue) viewMaxValue = data;

                            }

                        }
                        mi++;
                    }
                    i++;
                }
                viewMaxValue = roundMaxValue(viewMaxValue);
            }
            else
            {
                // Per-item mode. The pass also reads the item just before and the item just after
                // the view, so lines can run to the plot edges. Slot 0 holds the preceding item
                // whenever viewIndex > 0.
                i = 0;
                mi = 0;
                foreach (var dataItem in dataEnumInterface)
                {
                    object o = dataItem;
                    if (i >= viewIndex - 1 && i <= viewIndex + viewLength)
                    {
                        // Captions and IDs are read only for DataSet and DataView sources, whose
                        // items are DataRowView.
                        if (_XcolField != "" && (_isDataset || _isDataview))
                        {
                            _xLabels[mi] = getXCaption(o);
                            _xIDValues[mi] = getXIDValue(o);
                            if (_XisDate)
                            {
                                DateTime dt = getXDate(o);
                                if (dt == DateTime.Today)
                                {
                                    // Stores the enumeration index of today's item for the date
                                    // cut-off in DrawNormalChart.
                                    _todayIndex = i;
                                }
                            }
                        }
                        data = (double)GetObjectValue(o);
                        // View extremes come only from items inside the view, not from the
                        // neighbouring items.
                        if (i >= viewIndex && i < viewIndex + viewLength)
                        {

                            if (i == viewIndex)
                            {
                                viewMinValue = viewMaxValue = data;
                            }
                            if (data > viewMaxValue) viewMaxValue = data;
                            if (data < viewMinValue) viewMinValue = data;
                        }

                        // x offset of the item within the plot. With a 300-pixel plot and 10
                        // items, the view's fourth item (i - viewIndex = 3) gets 90 and the
                        // preceding neighbour gets -30.
                        data1[mi] = (double)(viewW * (i - viewIndex)) / viewLength;
                        data2[mi] = data;
                        // Map areas follow item order, with the rows of one item next to each
                        // other. Only the first row gets a detail link.
                        if (_mapEnabled)
                        {
                            _mapAreas[maxIndex] = new MapArea();
                            _mapAreas[maxIndex].title = formatValue((object)data,0);
                            if ( _detailLinkForZero || data != 0)
                                _mapAreas[maxIndex].link = getMapLinkUrlForRow(o);

                            maxIndex++;
                        }

                        if (_rowsCount > 1)
                        {
                            for (int k = 0; k < _rowsCount - 1; k++)
                            {
                                data = (double)GetObjectValue(o, k + 1);
                                data3[mi, k] = (data);
                                if (data > viewMaxValue)
                                {
                                    viewMaxValue = data;
                                }
                                if (_mapEnabled)
                                {
                                    _mapAreas[maxIndex] = new MapArea();
                                    _mapAreas[maxIndex].title = formatValue((object)data,k+1);

                                    maxIndex++;
                                }

                            }

                        }

                        mi++;
                    }
                    i++;
                }
                viewMaxValue = roundMaxValue(viewMaxValue);
            }
            // Measures the X labels of the view to decide on rotation.
            if (DrawHorizontalAxisText)
            {
                g = Graphics.FromImage(bitmap);
                try
                {
                    i = 0;
                    int maxWX = 0;
                    if (viewLength > viewW)
                    {
                        foreach (object dataItem in dataEnumInterface)
                        {
                            if (i >= viewIndex && i < viewIndex + viewLength && _xLabels != null)
                            {
                                string xLabel = _xLabels[viewW * (i - viewIndex) / viewLength];
                                SizeF csLabel = g.MeasureString(xLabel, font);

                                if (csLabel.Width > maxWX) maxWX = (int)csLabel.Width;

                            }
                            i++;
                        }

                    }
                    else
                    {
                        foreach ( var dataItem in dataEnumInterface )
                        {
                            if ( i >= viewIndex && i < viewIndex + viewLength && _xLabels != null)
                            {
                                // Slot index of item i, shifted by one when slot 0 holds the
                                // preceding item.
                                string xLabel = _xLabels[i - viewIndex + (viewIndex > 0 ? 1 : 0)];
                                SizeF csLabel = g.MeasureString(xLabel, font);
                                if ((int)csLabel.Width > maxWX) maxWX = (int)csLabel.Width;
                            }
                            i++;
                        }

                    }
                    // When the widest label exceeds the slot width, for example 40 pixels against
                    // 300 / 10 = 30, labels are rotated 15 degrees unless X is a date, and two
                    // extra lines are reserved below the plot.
                    if (viewLength > 0 && maxWX > viewW / viewLength && !_XisDate)
                        horizontalAxisTextAngle = 15;
                    if (horizontalAxisTextAngle > 0  )
                    {
                        downViewMargin += 2 * fontMaxHeight;
                        viewH -= 2 * fontMaxHeight;
                        viewH2 -= 2 * fontMaxHeight;
                    }
                }
                finally
                {
                    g.Dispose();
                }
            }

            // Scales by the largest absolute value, so negative data fits as well.
            if (autoScale)
            {
                yRange = Math.Max(Math.Abs(viewMaxValue), Math.Abs(viewMinValue));
            }
            else
            {
                yRange = Math.Max(Math.Abs(dataMaxValue), Math.Abs(dataMinValue));
            }
            // An all-zero range would make zkoef infinite, so a small range is used instead.
            if (yRange == 0) yRange = 0.1;
            // With viewH2 = 150 and yRange = 300, zkoef is 0.5, so a value of 120 is drawn 60
            // pixels above the zero line.
            zkoef = (double)viewH2 / yRange;
            if (zeroYInCenter)
            {
                centerLineY = viewH2;
            }
            else
            {
                centerLineY = 0;
            }
            // Pie layout runs last, because it needs the final plot size and the filled data2.
            if (_style == ChartStyle.Pie)
            {
                PreparePieChart();
            }
        }
        #endregion
        #region - Drawing methods -
        #region - Drawing methods - Normal Chart
        /// <summary>
        /// Paints the plot background at the current origin, clipped to the plot rectangle. An
        /// image is drawn unscaled from the top-left corner. Without combined fill, the image is
        /// faded by a white overlay with alpha 255 - round(255 * opacity / 100), so opacity 30
        /// gives 255 - 76 = 179. The gradient covers a larger rectangle so its end colours fall
        /// outside the visible part. The clip is left set, and the caller restores it.
        /// </summary>
        private void fillInnerFrame(Graphics g)
        {
            Rectangle aReg = new Rectangle(0, 0, viewW + 2, viewH + 2);
            Rectangle bigReg = new Rectangle(-100, -100, viewW + 120, viewH + 120);
            Region clp = new Region(aReg);
            g.Clip = clp;
            if (bgImg != "")
            {
                string ppath = MapPathSecure(bgImg);
                if (System.IO.File.Exists(ppath))
                {
                    System.Drawing.Image img = System.Drawing.Image.FromFile(ppath);

                    g.DrawImageUnscaledAndClipped(img, aReg);
                    if (bgOpacity != 100 && (!bgImgWithFill || bgImg == ""))
                    {
                        int alpha = 255 - (int)Math.Round(255 * bgOpacity / 100.0);
                        SolidBrush b = new SolidBrush(Color.FromArgb(alpha, Color.White));
                        g.FillRectangle(b, aReg);
                    }
                }
            }
            // With an image present, the gradient gets the same alpha as the overlay, so the image
            // shows through.
            if (bgImg == "" || bgImgWithFill)
            {
                int alpha = 255;
                if (bgImg != "")
                {
                    alpha = 255 - (int)Math.Round(255 * bgOpacity / 100.0);
                }
                Color dc = Color.FromArgb(alpha, bgInnerDarkColor);
                Color wc = Color.FromArgb(alpha, bgInnerWhiteColor);
                LinearGradientBrush b = new LinearGradientBrush(bigReg, dc, wc, LinearGradientMode.ForwardDiagonal);
                g.FillRectangle(b, bigReg);
            }
        }
        /// <summary>
        /// Number of grid steps for a rounded maximum: 5 gives 5, 10 gives 5, 20 gives 4, 30 gives
        /// 3, 50 gives 5, 100 gives 5, and 200 and 400 give 4. Any other larger value gives 5, and
        /// up to 1 gives 0, meaning no grid.
        /// </summary>
        private int getStepCount(double maxVal)
        {
            if (maxVal <= 1) return 0;
            if (maxVal <= 5) return (int)Math.Round(maxVal);
            if (maxVal <= 10) return (int)Math.Round(maxVal) / 2;
            if (maxVal == 20) return 4;
            if (maxVal <= 50) return (int)Math.Round(maxVal) / 10;
            if (maxVal <= 100) return (int)Math.Round(maxVal) / 20;
            if (maxVal == 200 || maxVal == 400) return 4;
            return 5;
        }
        /// <summary>
        /// Step between grid lines: 300 / 5 = 60 and 40 / 4 = 10. A result of 0 disables the
        /// intermediate marks.
        /// </summary>
        private double getYMarkStep()
        {
            double maxVal = viewMaxValue;
            int widthMax = (int)(maxVal * zkoef);
            int stepCount = getStepCount(maxVal);
            if (stepCount == 0) return 0;
            double markStep = maxVal / (double)stepCount;
            return markStep;
        }
        /// <summary>
        /// Pie style draws the pie, and every other style draws the normal chart.
        /// </summary>
        public Bitmap DrawImage()
        {
            if (!(_style == ChartStyle.Pie))
            {
                return DrawNormalChart();
            }
            else
            {
                return DrawPieChart();
            }
        }
        /// <summary>
        /// Ensures one line colour per row, taking missing colours from the pie palette. When some
        /// colours are given, the extra rows take palette entries offset by the given count, so
        /// with one given colour and three rows, rows 1 and 2 use palette entries 2 and 3.
        /// </summary>
        private void initLinesColors()
        {
            if (linesColors == null)
            {
                linesColors = new Color[_rowsCount];
                for (int i = 0; i < _rowsCount; i++)
                {
                    linesColors[i] = getPieColor(i, 100);
                }
            }
            else
            {
                if (linesColors.Length < _rowsCount)
                {
                    Color[] newLinesColors = new Color[_rowsCount];
                    for (int i = 0; i < linesColors.Length; i++)
                    {
                        newLinesColors[i] = linesColors[i];
                    }
                    for (int i = linesColors.Length; i < newLinesColors.Length; i++)
                    {
                        newLinesColors[i] = getPieColor(i+linesColors.Length, 100);
                    }
                    linesColors = newLinesColors;
                }

            }
        }

        /// <summary>
        /// Format strings are composite formats such as {0:0}, which turns 2.36 into 2. An empty or
        /// missing format uses ToString. When formats exist, row must lie within the array.
        /// </summary>
        private string formatValue(object value, int row)
        {
            string strFormat = "";
            if (dataColFormats != null && !string.IsNullOrEmpty(dataColFormats[row])) strFormat = dataColFormats[row];
            if (!string.IsNullOrEmpty(strFormat)) return string.Format(strFormat, value); else return value.ToString();
        }
        /// <summary>
        /// Draws bars, lines, stalks and points for the normal styles. The origin moves step by
        /// step: margin (with inner border), padding, vertical label space, one pixel inside the
        /// frame, and finally down to the zero line, so values are drawn at negative y. startX and
        /// startY mirror each translation, so map rectangles can be stored in image coordinates.
        /// </summary>
        private Bitmap DrawNormalChart()
        {
            // Brings the arrays, scale and layout up to date before any of them is read.
            if (processDataNeed) ProcessData();
            if (bitmap == null) return null;

            Graphics g = null;
            Brush backBrush = null;
            Brush bgInnerBrush = null;
            Brush textBrush = null;
            Brush stalkBrush = null;
            Brush barBrush = null;
            Brush[] otherBarsBrushes = null;
            Pen pointsPen = null;
            Pen marksPen = null;
            Pen barLinesPen = null;
            Pen stalksPen = null;
            Pen linesPen = null;
            Pen framePen = null;
            Pen innerFramePen = null;
            Pen axisPen = null;

            try
            {
                backBrush = new SolidBrush(backColor);
                textBrush = new SolidBrush(textColor);
                stalkBrush = new SolidBrush(stalksColor);
                // Rows beyond the first need their own brushes. When no colours are set, palette
                // colours are generated and stored in barDarkColors, so later calls reuse them.
                if (_rowsCount > 1)
                {
                    otherBarsBrushes = new Brush[_rowsCount - 1];
                    bool haveBarColors = false;
                    if (barDarkColors == null)
                    {
                        barDarkColors = new Color[_rowsCount - 1];
                        haveBarColors = false;
                    }
                    else
                    {
                        haveBarColors = barDarkColors.Length > 0;
                    }
                    if (!haveBarColors)
                        for (int k = 0; k < _rowsCount - 1; k++)
                        {
                            barDarkColors[k] = Color.FromArgb(255, getPieColor(k, 100));
                        }
                }
                if (barFillEnabled)
                {
                    // This gradient runs from the light colour at the zero line up over the whole
                    // image height. Bars with non-negative values later replace it with one
                    // spanning only their own height.
                    barBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, -height), BarWhiteColor, BarDarkColor);
                    if (_rowsCount > 1)
                        for (int k = 0; k < _rowsCount - 1; k++)
                        {
                            otherBarsBrushes[k] = new LinearGradientBrush(new Point(0, 0), new Point(0, -height), barWhiteColor, barDarkColors[k]);
                        }

                }
                else
                {
                    barBrush = new SolidBrush(BarDarkColor);
                    if (_rowsCount > 1)
                        for (int k = 0; k < _rowsCount - 1; k++)
                        {
                            otherBarsBrushes[k] = new SolidBrush(barDarkColors[k]);
                        }

                }
                bgInnerBrush = new SolidBrush(innerPointsColor);
                marksPen = new Pen(marksColor);
                barLinesPen = new Pen(barLinesColor);
                pointsPen = new Pen(pointsColor);
                stalksPen = new Pen(stalksColor);
                initLinesColors();
                linesPen = new Pen(linesColors[0]);
                framePen = new Pen(frameColor);
                innerFramePen = new Pen(innerFrameColor);
                axisPen = new Pen(axisColor);

                // Cumulative translation of the drawing origin, in image pixels.
                int startX = 0, startY = 0;
                int x = 0;
                g = Graphics.FromImage(bitmap);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.Clear(backColor);
                if (borderEnabled)
                {
                    g.DrawRectangle(framePen, 0, 0, width - 1, height - 1);
                }
                // The unrestricted clip, restored after each step that clips to the plot.
                Region aReg = g.Clip;
                // Empty data still gets the frame and title before the method returns further
                // down.
                if (viewLength == 0)
                {
                    StringFormat sf = StringFormat.GenericTypographic;
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString("no data", font, textBrush, width / 2, height / 2, sf);
                }
                if (!String.IsNullOrEmpty(_title))
                {
                    StringFormat sf = StringFormat.GenericTypographic;
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    Font titleFont = new Font(font, System.Drawing.FontStyle.Bold);
                    g.DrawString(_title, titleFont, textBrush, width / 2, 3, sf);
                }

                if (innerBorderEnabled)
                {
                    // In the normal chart the origin is shifted by the margin only when the inner
                    // border is enabled.
                    g.TranslateTransform(marginX + 1, marginY + 1);
                    startX += marginX + 1;
                    startY += marginY + 1;
                    g.DrawRectangle(framePen, 0, 0, width - 2 * (marginX + 1) - 1, height - 2 * (marginY + 1) - 1);
                }

                if (viewLength == 0) return bitmap;

                if (viewW < 1 || viewH < 1) return bitmap;

                g.TranslateTransform(paddingX + 1, paddingY + 1);
                startX += paddingX + 1;
                startY += paddingY + 1;
                if (drawVerticalAxisText)
                {
                    // Leaves the widest value's width on the left and half a line on top, so the
                    // top axis label is not cut off.
                    g.TranslateTransform(fontMaxWidth, fontMaxHeight / 2);
                    startX += fontMaxWidth;
                    startY += fontMaxHeight / 2;
                }

                fillInnerFrame(g);

                g.Clip = aReg;

                g.DrawRectangle(innerFramePen, 0, 0, viewW + 1, viewH + 1);

                g.Clip = aReg;
                // Moves one pixel inside the frame and then down by viewH2, which puts the origin
                // on the zero line.
                g.TranslateTransform(1, 1);
                startX += 1;
                startY += 1;
                g.TranslateTransform(0, viewH2);
                startY += viewH2;
                g.DrawLine(axisPen, 0, 0, viewW - 1, 0);
                int y0 = 0;
                int y1 = 0;
                int start = viewIndex > 0 ? 1 : 0;

                StringFormat sf1 = StringFormat.GenericTypographic;
                sf1.Alignment = StringAlignment.Far;
                sf1.LineAlignment = StringAlignment.Center;
                int fH2 = fontMaxHeight / 2;
                int permHY = (int)(viewMaxValue * zkoef - fH2);
                if (drawVerticalAxisText || drawVerticalAxisMarks || drawVerticalAxisLines)
                {
                    // Occupancy per pixel row for the vertical labels. The maximum and minimum
                    // labels each reserve fH2 rows above and below, and the minimum is skipped
                    // when it would overlap the maximum. Rows are counted from the bottom, or from
                    // the middle when zero is centred.
                    bool[] permY = new bool[viewH + 2 + 2 * fH2];
                    bool vLines = false;

                    y0 = (int)Math.Round(viewMaxValue * zkoef);
                    int yy;
                    if (zeroYInCenter) yy = (permY.Length / 2) - y0; else yy = (permY.Length) - y0;
                    if ((yy - fH2 >= 0) && (yy + fH2 < permY.Length))
                        if (!permY[yy - fH2] && !permY[yy + fH2])
                        {
                            for (int i = -fH2; i <= fH2; i++) permY[yy + i] = true;
                            if (drawVerticalAxisText) g.DrawString(viewMaxValue.ToString(), font, textBrush, -5, -y0, sf1);
                            if (drawVerticalAxisMarks) g.DrawLine(marksPen, -3, -y0, 1, -y0);
                        }
                    y0 = (int)Math.Round(viewMinValue * zkoef);
                    if (zeroYInCenter) yy = (permY.Length / 2) - y0; else yy = (permY.Length) - y0;
                    if ((yy - fH2 >= 0) && (yy + fH2 < permY.Length))
                        if (!permY[yy - fH2] && !permY[yy + fH2])
                        {
                            for (int i = -fH2; i <= fH2; i++) permY[yy + i] = true;
                            if (drawVerticalAxisText) g.DrawString(viewMinValue.ToString(), font, textBrush, -5, -y0, sf1);
                            if (drawVerticalAxisMarks) g.DrawLine(marksPen, -3, -y0, 1, -y0);
                        }

                    // Intermediate marks run from one step up to below the maximum: with maximum
                    // 300 and step 60 they are 60, 120, 180 and 240, each with an optional grid
                    // line across the plot.
                    double ys = getYMarkStep();
                    if (ys > 0)
                        for (double s = ys; s < viewMaxValue; s += ys)
                        {
                            int ys1 = (int)Math.Round(s * zkoef);
                            String ss = s.ToString();
                            if (drawVerticalAxisText) g.DrawString(ss, font, textBrush, -5, -ys1, sf1);
                            if (drawVerticalAxisMarks) g.DrawLine(marksPen, -3, -ys1, 1, -ys1);
                            if (drawVerticalAxisLines) g.DrawLine(marksPen, 0, -ys1, viewW, -ys1);
                        }
                }
                // Plot rectangle relative to the zero line, used to clip the data drawing.
                Region r2 = new Region(new Rectangle(0, -viewH2, viewW, viewH));
                try
                {
                    sf1.Alignment = StringAlignment.Center;
                    sf1.LineAlignment = StringAlignment.Near;
                    int y = 0;
                    int yLastShift = 0;
                    // Aggregated drawing, one pixel column per slot: a stalk from zero to the
                    // column's maximum and minimum, and line segments joining neighbouring
                    // columns' ranges.
                    if (viewLength > viewW)
                    {
                        y1 = 0;
                        int x0 = 0;
                        start = 0;
                        while (start < data1.Length)
                        {
                            double dvh = data1[start];
                            double dvl = data2[start];
                            if (!Double.IsNaN(dvh) && !double.IsNaN(dvl))
                            {

                                int x1 = x0;
                                int y11 = y1;
                                // Here x0 and y1 hold the pixel heights of the column's maximum
                                // and minimum, and x1 and y11 hold the previous column's.
                                x0 = -(int)Math.Round(data1[start] * zkoef);
                                y1 = -(int)Math.Round(data2[start] * zkoef);
                                g.Clip = r2;
                                if (drawBars || drawStalks)
                                {
                                    if (x0 == 0 && y1 == 0)
                                        g.FillRectangle(stalkBrush, start, 0, 1, 1);
                                    else
                                    {
                                        g.DrawLine(stalksPen, start, 0, start, x0);
                                        g.DrawLine(stalksPen, start, 0, start, y1);
                                    }
                                }
                                if (drawLines)
                                    if (start != 0)
                                    {
                                        g.DrawLine(linesPen, start, x0, start, y1);
                                        if (x1 < y1)
                                            g.DrawLine(linesPen, start - 1, x1, start, y1);
                                        if (y11 > x0)
                                            g.DrawLine(linesPen, start - 1, y11, start, x0);
                                    }
                                g.Clip = aReg;
                            }
                            if (drawHorizontalAxisText || drawHorizontalAxisMarks)
                            {
                                string val;
                                if (_XcolField != "")
                                    val = _xLabels[start].ToString();
                                else
                                    val = data1[start].ToString();
                                // Half the label width. A label is drawn only when it starts right
                                // of the previous label's end and fits in the plot.
                                int d = (int)((g.MeasureString(val, font).Width - 2) / 2);
                                if (start - d > yLastShift && start + d <= viewW)
                                {
                                    if (drawHorizontalAxisText)
                                    {
                                        g.TranslateTransform(start, y + 3);
                                        g.RotateTransform(10);
                                        g.DrawString(val, font, textBrush, start, y + 3, sf1);
                                        g.RotateTransform(-10);
                                        g.TranslateTransform(-start, -y - 3);
                                    }
                                    if (drawHorizontalAxisMarks)
                                        g.DrawLine(marksPen, start, y - 2, start, y + 3);
                                    yLastShift = start + d;
                                }
                            }

                            start++;

                        }

                    }
                    else
                    {
                        // Per-item drawing. barW2 is half a slot: with 300 pixels and 10 items it
                        // is 15, so item centres fall at 15, 45, 75 and so on.
                        int barW2 = viewW / (2 * viewLength);
                        int x0 = barW2;
                        y1 = 0;
                        int start1 = 0;
                        int xPrev = 0;
                        int xEnd = 0;

                        // Starts at -1 when slot 0 holds the preceding item, which is then drawn
                        // left of the plot and clipped. The loop includes the following item when
                        // one exists.
                        start = viewIndex > 0 ? -1 : 0;
                        int count = viewIndex + viewLength < dataLength ? viewLength + 1 : viewLength;
                        while (start < count)
                        {
                            int x1 = x0;
                            int y11 = y1;
                            // Centre and height of this slot. x1 and y11 keep the previous slot's
                            // values for lines and points.
                            x0 = (int)data1[start1] + barW2;
                            y1 = -(int)Math.Round(data2[start1] * zkoef);
                            int xPrev1 = xPrev;
                            int xEnd1 = xEnd;
                            if (_rowsCount <= 0) _rowsCount = 1;
                            Rectangle[] pointValueRects = new Rectangle[_rowsCount];
                            for (int j = 0; j < _rowsCount; j++)
                            {
                                pointValueRects[j] = Rectangle.Empty;
                            }
                            // Slot bounds are the midpoints to the neighbouring centres, with 0
                            // and viewW at the ends: for centres 45, 75 and 105, the middle slot
                            // spans 60 to 90.
                            if (start == 0)
                                xPrev = 0;
                            else
                                xPrev = (x0 + x1) / 2;
                            if (start == viewLength) xPrev = viewW;
                            if (start == viewLength - 1)
                                xEnd = viewW;
                            else if (start < viewLength)
                                xEnd = (x0 + (int)data1[start1 + 1] + barW2) / 2;

                            g.Clip = r2;


                            // With dates on X, nothing is drawn for slots after _todayIndex, and
                            // the today slot is skipped when its value truncates to 0. The
                            // comparison uses the slot counter start against the stored
                            // enumeration index.
                            bool drawDataForVNow = true;
                            if (_XisDate)
                            {
                                if (start > _todayIndex)
                                {
                                    drawDataForVNow = false;
                                }
                            }
                            if (drawDataForVNow && _XisDate && start == _todayIndex && (int)data2[start1] == 0)
                            {
                                drawDataForVNow = false;
                            }

                            int dx = 0;
                            int barWX = 0;
                            int yAdd2 = 0;
                            int yAdd = 0;
                            if (drawBars && drawDataForVNow)
                            {
                                // Bar width as a share of the slot, centred by dx.
                                barWX = (int)Math.Round((xEnd - xPrev) * ((double)barWidth / 100.0));

                                dx = (xEnd - xPrev - barWX) / 2;

                                // When several rows share the slot, each bar is narrowed so the
                                // group, offset by (1 - overlap) of a bar per row, still fits. For
                                // 22 pixels, 25 % overlap and 3 rows: 22 / (1 + 0.75 * 2) = 8.8,
                                // cut to 8, with offsets of 8 * 75 / 100 = 6 pixels.
                                if (_rowsCount > 1)
                                {
                                    double o = (double)_rowsOverlay / 100;
                                    if (_rowsOverlay < 100)
                                    {
                                        barWX = (int)(barWX / (1.0 + (1 - o) * (_rowsCount - 1)));
                                    }
                                }

                                // A zero value gets a 3-pixel stub, so it stays visible and has a
                                // map rectangle.
                                if (y1 == 0) y1 = -3;
                                int step = 0;
                                // Non-negative values rise above the zero line and get an outline.
                                // Negative values are filled downward without one.
                                if (y1 <= 0)
                                {

                                    step = barWX * (100 - _rowsOverlay) / (100);

                                    // In inverse order the first row is drawn after the others, at
                                    // the last offset, so it lies on top.
                                    if (_inverseRowsOrder && _rowsCount > 1) yAdd2 = (_rowsCount - 1) * step;
                                    // A gradient spanning just this bar, so every bar shows the
                                    // full colour range.
                                    barBrush = new LinearGradientBrush(new Point(0, 0), new Point(0, y1), BarWhiteColor, BarDarkColor);
                                    if (!_inverseRowsOrder || _rowsCount <= 1)
                                    {
                                        g.FillRectangle(barBrush, xPrev + dx + yAdd2, y1, barWX, -y1);
                                        g.DrawRectangle(barLinesPen, xPrev + dx + yAdd2, y1, barWX, -y1);
                                        pointValueRects[0] = new Rectangle(xPrev + dx + yAdd2 + startX, y1 + startY, barWX, -y1);
                                        // Horizontal shift passed to the value label, moving it
                                        // toward the middle of the group.
                                        if (_rowsCount > 1) yAdd = -(step * _rowsCount) / 2;
                                    }
                                    if (_rowsCount > 1)
                                    {
                                        for (int j = 0; j < _rowsCount - 1; j++)
                                        {
                                            int jj = j;
                                            // jj picks the data row, reversed in inverse order.
                                            // jj2 is the bar's position within the group; in
                                            // normal order it moves one to the right, because the
                                            // first row sits at position 0.
                                            if (_inverseRowsOrder) jj = _rowsCount - 2 - j;
                                            int myY1 = -(int)Math.Round(data3[start1, jj] * zkoef);
                                            if (myY1 == 0) myY1 = -3;
                                            int jj2 = j;
                                            if (!_inverseRowsOrder) jj2++;
                                            // The previous brush for this row is released before
                                            // the new one is made.
                                            if (otherBarsBrushes[j] != null) { otherBarsBrushes[j].Dispose(); otherBarsBrushes[j] = null; }
                                            otherBarsBrushes[j] = new LinearGradientBrush(new Point(0, 0), new Point(0, myY1), barWhiteColor, barDarkColors[jj]);
                                            g.FillRectangle(otherBarsBrushes[j], xPrev + dx + step * jj2, myY1, barWX, -myY1);
                                            g.DrawRectangle(barLinesPen, xPrev + dx + step * jj2, myY1, barWX, -myY1);
                                            pointValueRects[j + 1] = new Rectangle(xPrev + dx + step * jj2 + startX, myY1 + startY, barWX, -myY1);
                                        }

                                    }
                                    if (_inverseRowsOrder && _rowsCount > 1)
                                    {
                                        g.FillRectangle(barBrush, xPrev + dx + yAdd2, y1, barWX, -y1);
                                        g.DrawRectangle(barLinesPen, xPrev + dx + yAdd2, y1, barWX, -y1);
                                        pointValueRects[0] = new Rectangle(xPrev + dx + yAdd2 + startX, y1 + startY, barWX, -y1);
                                        yAdd = step * _rowsCount / 2;
                                    }
                                }
                                else
                                {
                                    g.FillRectangle(barBrush, xPrev + dx, 0, barWX, y1);
                                    pointValueRects[0] = new Rectangle(xPrev + dx + startX, startY, barWX, y1);
                                }

                                // Adds each bar's rectangle to the map area of its item and row.
                                // Areas created by ProcessData are reused when present, keeping
                                // their links, while their titles are rewritten. In normal order
                                // the rows go into the areas in reverse, and in inverse order
                                // directly. x advances by the row count for each drawn item.
                                if (_mapEnabled)
                                {
                                    int xm = x;
                                    int xl = xm;
                                    string sTempTitle = "";
                                    for (int j = 0; j < _rowsCount; j++)
                                    {
                                        if (_mapAreas[x] == null) _mapAreas[x] = new MapArea();
                                        if (j > 0)
                                        {
                                            int jj = j - 1;
                                            if (_inverseRowsOrder) jj = _rowsCount - 1 - j;
                                            xl = xm + j;
                                            if (!_inverseRowsOrder) xl = xm + _rowsCount - 1 - j;
                                            sTempTitle = formatValue((object)data3[start1, jj],jj+1);
                                        }
                                        else
                                        {
                                            xl = xm;
                                            xl = xm + _rowsCount - 1;
                                            if (_inverseRowsOrder) xl = xm;
                                            sTempTitle = formatValue((object)data2[start1],0);

                                        }

                                        _mapAreas[xl].title = sTempTitle;
                                        _mapAreas[xl].addRect(pointValueRects[j]);
                                        x++;
                                    }
                                }

                                // Value labels follow the X label skipping. A label of another row
                                // is lifted by one text height plus 4 pixels when it does not fit
                                // the visible part of its bar and the bar tops are closer than one
                                // text height plus 2.
                                if (valueOnBar)
                                {
                                    bool showLabel = true;
                                    if (_XLabelsSkipping > 0)
                                    {
                                        showLabel = ((start) % (_XLabelsSkipping + 1) == 0);
                                    }
                                    if (showLabel)
                                    {
                                        g.Clip = aReg;
                                        string valBar = formatValue((object)data2[start1],0);
                                        drawBarValueText(g, x0, y1, yAdd, valBar, font, textBrush);
                                        if (_rowsCount > 1)
                                        {
                                            int yPrevBar = y1;
                                            step = barWX * (100 - _rowsOverlay) / (100);
                                            for (int j = 0; j < _rowsCount - 1; j++)
                                            {
                                                int jj = j;
                                                if (_inverseRowsOrder) jj = _rowsCount - 2 - j;
                                                valBar = formatValue((object)data3[start1, jj], jj + 1);
                                                int myY1 = -(int)Math.Round(data3[start1, jj] * zkoef);
                                                if (myY1 == 0) myY1 = -3;
                                                if (myY1 == 0) myY1 = -3;
                                                int jj2 = j + 1;
                                                if (!_inverseRowsOrder)
                                                {
                                                    jj2++;
                                                }
                                                else
                                                {
                                                    jj2 -= _rowsCount;
                                                }
                                                // Horizontal shift relative to the middle of the
                                                // group, using integer division of the row count.
                                                int myYAdd = step * (jj2 - _rowsCount / 2);
                                                SizeF size1 = g.MeasureString(valBar, font);
                                                int width1 = (int)Math.Round(size1.Width);
                                                int height1 = (int)Math.Round(size1.Height);
                                                int diffHeight = Math.Abs(myY1 - yPrevBar);
                                                if (width1 < barWX - step || diffHeight > height1 + 2)
                                                {
                                                    drawBarValueText(g, x0, myY1, myYAdd, valBar, font, textBrush);
                                                }
                                                else
                                                {
                                                    drawBarValueText(g, x0, myY1 - height1 - 4, myYAdd, valBar, font, textBrush);
                                                }
                                                yPrevBar = myY1;
                                            }
                                        }
                                        g.Clip = r2;
                                    }
                                }

                            }
                            // Stalk from the zero line to the value.
                            if (drawStalks && drawDataForVNow)
                            {
                                g.DrawLine(stalksPen, x0, 0, x0, y1);
                            }
                            // Lines join the previous centre to this one, so the first slot draws
                            // none. Each extra row uses its own colour from linesColors.
                            if (drawLines && drawDataForVNow)
                            {
                                if (start1 != 0)
                                {

                                    g.DrawLine(linesPen, x1, y11, x0, y1);

                                    if (_rowsCount > 1)
                                    {
                                        for (int j = 0; j < _rowsCount - 1; j++)
                                        {
                                            Pen pen = new Pen(linesColors[j + 1]);
                                            int myY1 = -(int)Math.Round(data3[start1, j] * zkoef);
                                            int myYPrev = 0;
                                            if (start1 > 0)
                                            {
                                                myYPrev = -(int)Math.Round(data3[start1 - 1, j] * zkoef);
                                            }
                                            g.DrawLine(pen, x1, myYPrev, x0, myY1);

                                            pen.Dispose();
                                        }

                                    }
                                }
                            }
                            // Points and labels are not clipped to the plot, so they stay whole at
                            // its edges; drawOnePoint does its own bounds check.
                            g.Clip = aReg;
                            if (drawPoints && drawDataForVNow)
                            {
                                if (_rowsCount > 1)
                                {
                                    for (int j = 0; j < _rowsCount - 1; j++)
                                    {
                                        int myY1 = -(int)Math.Round(data3[start1, j] * zkoef);
                                        int myYPrev = 0;
                                        if (start1 > 0)
                                        {
                                            myYPrev = -(int)Math.Round(data3[start1 - 1, j] * zkoef);
                                        }
                                        // 6 x 6 rectangle around the point, in image coordinates,
                                        // for the map.
                                        pointValueRects[j + 1] = new Rectangle(x0 - 3 + startX, myY1 - 3 + startY, 6, 6);
                                        drawOnePoint(g, j + 1, x1, myYPrev, x0, myY1, xPrev1, xEnd1, xPrev, xEnd);

                                        if (valueOnPoint)
                                        {
                                            g.Clip = aReg;
                                            // Labels of the extra rows are drawn only when they
                                            // are more than a text line away from the first row's
                                            // point.
                                            if (Math.Abs(myY1 - y1) > g.MeasureString("0", font).Height + 4)
                                            {
                                                drawPointValueText(g, start1, j + 1, x0, myY1, font, textBrush);
                                            }
                                            g.Clip = r2;
                                        }
                                    }
                                }
                                drawOnePoint(g, 0, x1, y11, x0, y1, xPrev1, xEnd1, xPrev, xEnd);
                                pointValueRects[0] = new Rectangle(x0 - 3 + startX, y1 - 3 + startY, 6, 6);


                                // Point rectangles are added to the map areas in direct row order.
                                if (_mapEnabled)
                                {
                                    for (int j = 0; j < _rowsCount; j++)
                                    {
                                        if (_mapAreas[x] == null) _mapAreas[x] = new MapArea();
                                        _mapAreas[x].addRect(pointValueRects[j]);
                                        if (j > 0)
                                        {
                                            int jj = j - 1;
                                            _mapAreas[x].title = formatValue((object)data3[start1, jj],jj+1);

                                        }
                                        else
                                        {
                                            _mapAreas[x].title = formatValue((object)data2[start1],0);

                                        }
                                        x++;
                                    }
                                }

                                // The previous point's label is drawn first. When it was already
                                // drawn in the last step, drawPointValueText's overlap test finds
                                // the identical rectangle and skips it.
                                if (valueOnPoint)
                                {
                                    g.Clip = aReg;
                                    bool showLabel1;
                                    if (start1 > 0)
                                    {
                                        showLabel1 = true;
                                        if (_XLabelsSkipping > 0)
                                        {
                                            showLabel1 = ((start - 1) % (_XLabelsSkipping + 1) == 0);
                                        }
                                        if (showLabel1) drawPointValueText(g, start1 - 1, 0, x1, y11, font, textBrush);
                                    }
                                    showLabel1 = true;
                                    if (_XLabelsSkipping > 0)
                                    {
                                        showLabel1 = ((start) % (_XLabelsSkipping + 1) == 0);
                                    }
                                    if (showLabel1)
                                        drawPointValueText(g, start1, 0, x0, y1, font, textBrush);
                                    g.Clip = r2;
                                }



                            }

                            // The X label is the X caption when a field is set, otherwise the
                            // absolute item number viewIndex + start.
                            if (drawHorizontalAxisText || drawHorizontalAxisMarks)
                            {
                                g.Clip = aReg;
                                string val;
                                if (_XcolField != "")
                                    val = _xLabels[start1].ToString();
                                else
                                {
                                    val = (viewIndex + start).ToString();
                                }
                                // chars divides the half width used for spacing, which lets
                                // rotated or skipped labels sit closer: 4 when rotated, or n + 1
                                // when skipping n.
                                int chars = horizontalAxisTextAngle > 0 ? 4 : 1;
                                if (_XLabelsSkipping > 0)
                                {
                                    chars = _XLabelsSkipping + 1;
                                }
                                int d = (int)((g.MeasureString(val, font).Width - 2) / 2) / chars;
                                // A label that would overlap the previous one or run past the plot
                                // is shortened one character at a time, down to four characters.
                                while ((x0 - d < yLastShift || x0 + d > viewW) && val.Length > 4)
                                {
                                    val = val.Substring(0, val.Length - 1);
                                    d = (int)((g.MeasureString(val, font).Width - 2) / 2) / chars;
                                }
                                if (x0 - d >= yLastShift && x0 + d <= viewW)
                                {
                                    if (drawHorizontalAxisText)
                                    {
                                        bool showLabel = true;
                                        if (_XLabelsSkipping > 0)
                                        {
                                            showLabel = ((start) % (_XLabelsSkipping + 1) == 0);
                                        }
                                        if (showLabel)
                                        {

                                            // A rotated label is drawn by translating to its
                                            // anchor and rotating, then undoing both. Odd slots
                                            // use gray and even slots black.
                                            if (horizontalAxisTextAngle > 0)
                                            {
                                                float angle = horizontalAxisTextAngle;
                                                g.TranslateTransform(x0, y + 3);
                                                g.RotateTransform(angle);
                                                StringFormat sf2 = new StringFormat(sf1);
                                                sf2.Alignment = StringAlignment.Near;
                                                sf2.LineAlignment = StringAlignment.Near;
                                                Brush ojBrush = null;
                                                if ((start) % 2 != 0)
                                                    ojBrush = new SolidBrush(Color.Gray);
                                                else ojBrush = new SolidBrush(Color.Black);
                                                g.DrawString(val, font, ojBrush, 0, 0, sf2);
                                                sf2.Dispose();
                                                g.RotateTransform(-angle);
                                                g.TranslateTransform(-x0, -y - 3);
                                            }
                                            else
                                                g.DrawString(val, font, textBrush, x0, y + 3, sf1);
                                        }
                                    }
                                    if (drawHorizontalAxisMarks)
                                        g.DrawLine(marksPen, x0, y - 2, x0, y + 3);
                                    // Right edge of the last label, which is the left limit for
                                    // the next one.
                                    yLastShift = x0 + d;
                                }
                            }

                            start++;
                            start1++;


                        }


                    }
                }
                finally
                {
                    if (r2 != null) r2.Dispose();
                }
                g.Clip = aReg;
                // The legend is drawn with the origin still on the zero line, which its position
                // arithmetic assumes.
                drawNormalLegend(g);
            }
            finally
            {
                if (g != null) g.Dispose();
                if (otherBarsBrushes != null)
                {
                    foreach (Brush oBrush in otherBarsBrushes)
                    {
                        oBrush.Dispose();
                    }
                }
                if (backBrush != null) backBrush.Dispose();
                if (textBrush != null) textBrush.Dispose();
                if (stalkBrush != null) stalkBrush.Dispose();
                if (barBrush != null) barBrush.Dispose();
                if (bgInnerBrush != null) bgInnerBrush.Dispose();
                if (marksPen != null) marksPen.Dispose();
                if (pointsPen != null) pointsPen.Dispose();
                if (stalksPen != null) stalksPen.Dispose();
                if (linesPen != null) linesPen.Dispose();
                if (framePen != null) framePen.Dispose();
                if (innerFramePen != null) innerFramePen.Dispose();
                if (axisPen != null) axisPen.Dispose();
            }
            return bitmap;
        }
        /// <summary>
        /// Draws a boxed label centred at x + shiftX / 2, with its top one text height plus 3
        /// pixels above y. The box is one pixel wider than the text on each side.
        /// </summary>
        private void drawBarValueText(Graphics g, int x, int y, int shiftX, string sValue, Font font, Brush textBrush)
        {
            PointF p = new PointF();
            p.X = x + shiftX / 2;
            p.Y = y - 3 - g.MeasureString("0", font).Height;
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;

            SizeF s = g.MeasureString(sValue, font);
            Rectangle bg = new Rectangle();
            bg.X = (int)(p.X - s.Width / 2) - 1;
            bg.Y = (int)p.Y - 2;
            bg.Width = ((int)s.Width) + 2;
            bg.Height = ((int)s.Height) + 1;
            var b = new SolidBrush(valueBgColor);
            var p1 = new Pen(Color.Black);
            g.DrawRectangle(p1, bg);
            g.FillRectangle(b, bg);
            p1.Dispose();
            b.Dispose();
            g.DrawString(sValue, font, textBrush, p, sf);
        }

        /// <summary>
        /// Draws one swatch and caption per row. Positions are relative to the current origin on
        /// the zero line: Down starts below it by the padding, the margin, 3 pixels and the X label
        /// space, while Left and Right start near the plot top. The swatch colour follows the
        /// style: bar colours for Bars, line colours for Lines, and the stalk colour otherwise.
        /// Down fills rows left to right, and side legends fill columns top to bottom.
        /// </summary>
        private void drawNormalLegend(Graphics g)
        {
            if (_normalLegendPosition == LegendPositionEnum.None) return;
            Pen p = new Pen(Color.Black);
            Brush b = new SolidBrush(textColor);


            if (!(_normalLegendPosition == LegendPositionEnum.None))
            {
                int start = 0;
                int end = _rowsCount;
                int i = 0;
                int y0 = 0;
                int x0 = 0;
                int x1 = 0;
                int y1 = 0;
                switch (_normalLegendPosition)
                {
                    case LegendPositionEnum.Down:
                        x1 = 0;
                        y1 = paddingY + marginY + 3 + downViewMargin;
                        break;
                    case LegendPositionEnum.Left:
                        x1 = paddingX;
                        y1 = -viewH + paddingY + marginY;
                        break;
                    case LegendPositionEnum.Right:
                        x1 = viewW + 2 * paddingX;
                        y1 = -viewH + paddingY;
                        break;
                }
                y0 = y1;
                x0 = x1;
                int rows = 0;
                int cols = 0;
                while (start < end)
                {
                    Color c;
                    switch (MainStyle)
                    {
                        case ChartStyle.Bars:
                            if (start == 0)
                                c = BarDarkColor;
                            else
                                c = barDarkColors[start - 1];
                            break;
                        case ChartStyle.Lines:
                            c = LinesColors[start];
                            break;
                        default:
                            c = stalksColor;
                            break;
                    }
                    Brush b1 = new SolidBrush(c);
                    Pen p1 = new Pen(c);
                    Rectangle r = new Rectangle(x0, y0, 2 * pointSize, 2 * pointSize);
                    if (drawLines)
                    {
                        g.DrawLine(p1, x0 - 5, y0 + pointSize, x0 + 2 * pointSize + 5, y0 + pointSize);
                    }
                    g.FillRectangle(b1, r);
                    g.DrawRectangle(p, r);
                    // The captions were filled by initDataColCaptions during PrepareNormalLegend.
                    string txt = dataColCaptions[start];
                    g.DrawString(txt, font, b, x0 + 10 + 3, y0 - 3);
                    b1.Dispose();
                    p1.Dispose();
                    i++;
                    if (!(i < _rowsCount))
                    {
                        break;
                    }
                    if (_normalLegendPosition == LegendPositionEnum.Down)
                    {
                        x0 += LegendColWidth;
                        cols++;
                        if (!(cols < LegendCols))
                        {
                            rows++;
                            cols = 0;
                            x0 = x1;
                            y0 += LegendRowHeight;
                        }
                    }
                    if (_normalLegendPosition == LegendPositionEnum.Left || _normalLegendPosition == LegendPositionEnum.Right)
                    {
                        y0 += LegendRowHeight;
                        rows++;
                        if (!(rows < LegendRows))
                        {
                            cols++;
                            rows = 0;
                            y0 = y1;
                            x0 += LegendColWidth;
                        }
                    }

                    start++;

                }
            }
        }
        /// <summary>
        /// Draws square points of side 2 * pointSize at the current point (x, y) and at the
        /// previous one (_x, _y). Each is drawn only inside the plot and only when its slot (x1..x2
        /// or _x1.._x2) is at least pointSize wide, so crowded views show no points. The fill is
        /// the row's line colour or the inner point colour.
        /// </summary>
        private void drawOnePoint(Graphics g, int row, int _x, int _y, int x, int y, int _x1, int _x2, int x1, int x2)
        {

            SolidBrush bgInnerBrush;
            Pen pointsPen = new Pen(pointsColor);
            if (innerPointsAsLines) bgInnerBrush = new SolidBrush(linesColors[row]); else bgInnerBrush = new SolidBrush(innerPointsColor);
            try
            {
                if (x >= 0 && x < viewW && y >= -viewH && y <= viewH2 + 1 && pointSize <= x2 - x1)
                {
                    g.FillRectangle(bgInnerBrush, x - pointSize, y - pointSize, 2 * pointSize, 2 * pointSize);
                    g.DrawRectangle(pointsPen, x - pointSize, y - pointSize, 2 * pointSize, 2 * pointSize);
                }
                if (_x >= 0 && _x < viewW && _y >= -viewH && _y <= viewH2 + 1 && pointSize <= _x2 - _x1)
                {
                    g.FillRectangle(bgInnerBrush, _x - pointSize, _y - pointSize, 2 * pointSize, 2 * pointSize);
                    g.DrawRectangle(pointsPen, _x - pointSize, _y - pointSize, 2 * pointSize, 2 * pointSize);
                }

            }
            finally
            {
                bgInnerBrush.Dispose();
                pointsPen.Dispose();
            }
        }
        /// <summary>
        /// Last label box drawn per row, used to skip a label that would overlap it. The entries
        /// start as empty rectangles.
        /// </summary>
        Rectangle[] _prevValueRect = null;
        /// <summary>
        /// Draws the value of row row at slot index in a box whose top is one text height plus 6
        /// pixels above the point. The label is skipped unless the row's previous box lies fully to
        /// its left, fully below it or fully above it.
        /// </summary>
        private void drawPointValueText(Graphics g, int index, int row, int x, int y, Font font, Brush brush)
        {
            string val;
            object o;
            if (row == 0)
            {
                o = data2[index];
            }
            else
            {
                o = data3[index, row - 1];
            }
            val = formatValue(o,row);
            if (_prevValueRect == null) _prevValueRect = new Rectangle[_rowsCount];
            PointF p = new PointF();
            p.X = x;
            p.Y = y - 3 - g.MeasureString("0", font).Height - 3;
            SizeF s = g.MeasureString(val, font);
            Rectangle bg = new Rectangle();
            bg.X = (int)(p.X - s.Width / 2) - 1;
            bg.Y = (int)p.Y - 2;
            bg.Width = ((int)s.Width) + 2;
            bg.Height = ((int)s.Height) + 2;
            Rectangle rPrior = _prevValueRect[row];

            if (_prevValueRect[row].Right < bg.Left || _prevValueRect[row].Top > bg.Bottom || _prevValueRect[row].Bottom < bg.Top)
            {
                var b = new SolidBrush(valueBgColor);
                var p1 = new Pen(Color.Black);
                g.DrawRectangle(p1, bg);
                g.FillRectangle(b, bg);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                g.DrawString(val, font, brush, p, sf);
                _prevValueRect[row] = bg;
            }
        }
        #endregion

        #region - Drawing methods - Pie Chart
        /// <summary>
        /// Draws the pie: mirrored gradient background, frame, title, the ellipse with a darker rim
        /// below it, then slices, values and legend. Slice boundaries are walked as fractions of a
        /// full circle (mr) and converted by getPieAngleRel into GDI+ angles on the ellipse (mf),
        /// so the shares stay correct on a flattened pie.
        /// </summary>
        private System.Drawing.Bitmap DrawPieChart()
        {

            if (processDataNeed) ProcessData();
            if (bitmap == null) return null;

            Graphics g = null;
            Brush bgBrush = null;
            Brush bgInnerBrush = null;
            Brush textBrush = null;
            Brush stalkBrush = null;
            Brush barBrush = null;

            Pen pointsPen = null;
            Pen marksPen = null;
            Pen stalksPen = null;
            Pen linesPen = null;
            Pen framePen = null;
            Pen innerFramePen = null;
            Pen axisPen = null;

            try
            {
                textBrush = new SolidBrush(textColor);
                stalkBrush = new SolidBrush(stalksColor);
                bgInnerBrush = new SolidBrush(innerPointsColor);
                marksPen = new Pen(marksColor);
                pointsPen = new Pen(pointsColor);
                stalksPen = new Pen(stalksColor);
                initLinesColors();
                linesPen = new Pen(linesColors[0]);
                framePen = new Pen(frameColor);
                innerFramePen = new Pen(innerFrameColor);
                axisPen = new Pen(axisColor);

                int startX = 0, startY = 0;
                g = Graphics.FromImage(bitmap);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g.Clear(backColor);
                Region aReg = g.Clip;
                if (viewLength == 0)
                {
                    StringFormat sf = StringFormat.GenericTypographic;
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString("no data", font, textBrush, width / 2, height / 2, sf);
                }
                /* gradient backround */
                Point pA;
                Point pB;
                Point pC;
                // Background: two mirrored horizontal gradients meeting in the middle, covered
                // there by a 6-pixel strip of the light colour.
                pA = new Point(0, 0);
                pB = new Point(width / 2 + 2, 0);
                pC = new Point(width / 2 - 1, 0);
                bgBrush = new LinearGradientBrush(pA, pB, bgDarkColor, bgWhiteColor);
                Rectangle r1 = new Rectangle();
                r1.X = -1;
                r1.Y = -1;
                r1.Width = width / 2 + 2;
                r1.Height = height + 1;
                g.FillRectangle(bgBrush, r1);
                r1.X = width / 2 - 2;
                r1.Width += 2;
                bgBrush = new LinearGradientBrush(pA, pB, bgWhiteColor, bgDarkColor);
                g.FillRectangle(bgBrush, r1);
                Rectangle r = new Rectangle(width / 2 - 3, 0, 6, height);
                g.FillRectangle(new SolidBrush(bgWhiteColor), r);

                if (borderEnabled)
                {
                    g.ResetClip();
                    g.DrawRectangle(framePen, 0, 0, width - 1, height - 1);
                }
                if (!String.IsNullOrEmpty(_title))
                {
                    StringFormat sf = StringFormat.GenericTypographic;
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Near;
                    Font titleFont = new Font(font, System.Drawing.FontStyle.Bold);
                    g.DrawString(_title, titleFont, textBrush, width / 2, 3, sf);
                }

                // Unlike in the normal chart, the margin is always translated here.
                g.TranslateTransform(marginX + 1, marginY + 1);
                startX += marginX + 1;
                startY += marginY + 1;

                if (innerBorderEnabled)
                {
                    g.DrawRectangle(framePen, 0, 0, width - 2 * (marginX + 1) - 1, height - 2 * (marginY + 1) - 1);
                }

                if (viewLength == 0) return bitmap;

                if (viewW < 1 || viewH < 1) return bitmap;


                g.TranslateTransform(paddingX + 1, paddingY + 1);
                startX += paddingX + 1;
                startY += paddingY + 1;


                // The ellipse is shorter than the area by the rim height, and the rim is drawn
                // below it.
                int pieHeightShift = _pieShift;
                elViewH = viewH - pieHeightShift;
                // An odd width gives the ellipse a centre pixel. This changes viewW itself, so 308
                // becomes 309.
                if (!(viewW % 2 == 1)) viewW++;
                // Height-to-width ratio of the ellipse, used to map circle fractions onto it.
                double Yfaktor = (double)elViewH / (double)viewW;
                // Puts the origin at the ellipse centre. A left legend pushes it further right by
                // the legend width.
                g.TranslateTransform(viewW / 2, elViewH / 2);
                startX += viewW / 2;
                startY += elViewH / 2;
                if (_pieLegendPosition == PieLegendPositionEnum.Left)
                {
                    g.TranslateTransform(LegendWidth, 0);
                    startX += LegendWidth;
                }
                Rectangle elRect = new Rectangle(-viewW / 2, -elViewH / 2, viewW, elViewH);
                g.DrawEllipse(linesPen, elRect);
                // Slice opacity in percent. With a background image it becomes 100 - opacity, so
                // an opacity of 30 gives 70 % opaque slices.
                int alpha = 100;
                if (bgImg != "")
                {
                    drawBgImageToEllipse(g, elRect);
                    g.Clip = aReg;
                    alpha = 100 - bgOpacity;
                }



                float mrAngleEnd, mrAngleStart;
                mrAngleStart = 0;
                mrAngleEnd = mrAngleStart;
                float mfAngleEnd, mfAngleStart;
                mfAngleStart = getPieAngleRel(Yfaktor, mrAngleEnd);
                mfAngleEnd = mfAngleStart;
                int start = 0;
                double relSum = 0;
                // The rim band below the ellipse, filled with navy. Slices on the front half
                // darken their part of it later.
                Region EllipseFrontReg = getPieFrontRegion(elRect, pieHeightShift);
                g.FillRegion(new SolidBrush(Color.Navy), EllipseFrontReg);
                StringFormat sfPie = new StringFormat();
                sfPie.Alignment = StringAlignment.Center;
                sfPie.LineAlignment = StringAlignment.Center;

                if (_valuesSum > 0)
                {
                    int colorsI = 0;
                    start = 0;
                    // Same slot range as in PreparePieChart.
                    int end = viewIndex + viewLength < dataLength ? viewLength + 1 : viewLength;
                    _pieUsedColors = new Color[end + 1];
                    bool firstRun = true;
                    while (start < end)
                    {
                        double rel = data2[start] / _valuesSum;
                        // The first slice is centred on angle 0, at the right: a 20 % first slice
                        // spans -0.1 to 0.1 of the circle.
                        if (_centerFirstPie && firstRun)
                        {
                            mrAngleStart = (float)-rel / 2;
                            mrAngleEnd = mrAngleStart;
                            mfAngleEnd = getPieAngleRel(Yfaktor, mrAngleEnd);
                            mfAngleStart = mfAngleEnd;
                            firstRun = false;
                        }

                        string pieCaption = "";
                        if (_PieShowRelValues) pieCaption += string.Format("{0:g} %", Math.Round(rel * 1000) / 10);
                        if (_pieLegendPosition == PieLegendPositionEnum.InCircle)
                        {
                            pieCaption += "\n" + _pieCaptions[start];
                            if (_PieShowAbsValues)
                            {
                                pieCaption += "\n(" + data2[start].ToString() + ')';
                            };
                        }
                        else
                        {
                            pieCaption = "[ " + (start + 1).ToString() + " ]\n" + pieCaption;
                        }

                        // The sweep in ellipse angles is the converted end fraction minus the
                        // converted start, so both edges meet the ellipse where the circle
                        // fractions point.
                        float pieSweep = getPieAngleRel(Yfaktor, mrAngleEnd + rel);
                        pieSweep -= mfAngleEnd;

                        // Zero shares take no colour, so colour indices stay consecutive over the
                        // drawn slices. drawPieValues counts the same way.
                        if (rel > 0)
                        {
                            SolidBrush br = new SolidBrush(getPieColor(colorsI, alpha));
                            colorsI++;
                            _pieUsedColors[start] = Color.FromArgb(255, br.Color);
                            g.FillPie(br, elRect, mfAngleEnd * 360, pieSweep * 360);
                            Pen p1 = new Pen(getDarkenColor(br.Color, 20));
                            p1.Alignment = PenAlignment.Inset;

                            g.DrawPie(p1, elRect, mfAngleEnd * 360, pieSweep * 360);
                            p1.Dispose();
                            br.Dispose();
                            // Map areas use the same slot index as in PreparePieChart, and their
                            // base is the ellipse centre in image coordinates.
                            if (_mapEnabled)
                            {
                                int mnew = start;
                                _mapAreas[mnew].setBase(startX, startY);
                                _mapAreas[mnew].title = _pieCaptions[start] + '\n' + data2[start].ToString();
                                _mapAreas[mnew].addPie(elRect, Yfaktor, mrAngleEnd, (float)rel);
                            }

                            // With y growing downward, fractions 0 to 0.5 lie on the lower, front
                            // half. A slice touching it, or passing 1 in clockwise order, gets its
                            // part of the rim darkened by 30 %.
                            double mf1 = mrAngleEnd;
                            double mf2 =  mrAngleEnd + rel;
                            bool showShift = false;
                            if (!_clockWise)
                            {
                                showShift = !(mf2 >= 0 && mf2 < .5 && mf1 >=0  &&  mf1 <= 0.5);
                            }
                            else
                                showShift = (mf1 >= 0 && mf1 <= 0.5) || (mf2 >= 0 && mf2 <=0.5) || mf2 > 1;

                            if (showShift)
                            {
                                // Clones the rim and keeps only the strip below the slice's
                                // horizontal extent.
                                Region shiftReg = EllipseFrontReg.Clone();
                                Rectangle valueShiftRect = getPieValueShiftRectangle(mrAngleEnd, rel + mrAngleEnd, pieHeightShift);
                                shiftReg.Intersect(valueShiftRect);
                                SolidBrush b = new SolidBrush(getDarkenColor(br.Color, 30));
                                g.FillRegion(b, shiftReg);
                                b.Dispose();
                            }
                        }
                        PointF p = getPieValueLegendPoint(mrAngleEnd + rel / 2);

                        mrAngleEnd += (float)rel;
                        mfAngleEnd += pieSweep;

                        relSum += rel;
                        start++;
                        // Same stop rule as in PreparePieChart. Here a remainder above 0.5 % is
                        // drawn as one slice that closes the ellipse back to the start angle, with
                        // sweep 1 + mfAngleStart - mfAngleEnd.
                        if ( start  > _maxPieValuesCount - 1 && _maxPieValuesCount > 0  ||  _maxPiePart >0 && relSum >= _maxPiePart/100 )
                        {
                            if (1 - relSum > 0.005)
                            {
                                SolidBrush br = new SolidBrush(getPieColor(colorsI, alpha));
                                _pieUsedColors[start] = Color.FromArgb(255, br.Color);
                                float rel2 = 1 + mfAngleStart - mfAngleEnd;
                                g.FillPie(br, elRect, mfAngleEnd * 360, rel2 * 360);
                                Pen p1 = new Pen(getDarkenColor(br.Color, 50));
                                p1.Alignment = PenAlignment.Inset;

                                g.DrawPie(p1, elRect, mfAngleEnd * 360, rel2 * 360);
                                p1.Dispose();
                                br.Dispose();
                                pieCaption = string.Format("{0:g} %", Math.Round((1 - relSum) * 1000) / 10);
                                if (_pieLegendPosition == PieLegendPositionEnum.InCircle) pieCaption += "\nOstatní";
                                p = getPieValueLegendPoint(mrAngleEnd + ((1 - relSum) / 2));

                            }
                            break;
                        }
                    }
                    // Values are drawn after all slices, and the legend comes last.
                    if (_PieShowValuesInCircle)
                    {
                        drawPieValues(g);
                    }

                    drawPieLegend(g);
                }
                else
                {
                    // All-zero data gives a plain ellipse with the configured message at its
                    // centre.
                    Brush br = new SolidBrush(getPieColor(0, alpha));
                    g.FillEllipse(br, elRect);
                    g.DrawString(_strAllValuesAreZero, font, textBrush, 0, 0, sfPie);
                }

                return bitmap;
            }

            finally
            {
                if (g != null) g.Dispose();
                if (bgBrush != null) bgBrush.Dispose();
                if (textBrush != null) textBrush.Dispose();
                if (stalkBrush != null) stalkBrush.Dispose();
                if (barBrush != null) barBrush.Dispose();
                if (bgInnerBrush != null) bgInnerBrush.Dispose();
                if (marksPen != null) marksPen.Dispose();
                if (pointsPen != null) pointsPen.Dispose();
                if (stalksPen != null) stalksPen.Dispose();
                if (linesPen != null) linesPen.Dispose();
                if (framePen != null) framePen.Dispose();
                if (innerFramePen != null) innerFramePen.Dispose();
                if (axisPen != null) axisPen.Dispose();

            }
        }
        /// <summary>
        /// Places the slice texts by replaying DrawPieChart's angle walk with the same centring and
        /// stop rule. Each text sits at the mid-angle of its slice, at 65 % of the radii. The
        /// percentage appears only for shares above 5 %, and any text only above 1 %. InCircle adds
        /// caption and value lines, while other positions prefix the 1-based slot number in
        /// brackets.
        /// </summary>
        private void drawPieValues(Graphics g)
        {
            double Yfaktor = (double)elViewH / (double)viewW;

            Rectangle elRect = new Rectangle(-viewW / 2, -elViewH / 2, viewW, elViewH);
            Brush textBrush = null;
            int pieHeightShift = _pieShift;
            textBrush = new SolidBrush(textColor);
            float mrAngleEnd, mrAngleStart;
            mrAngleStart = 0;
            mrAngleEnd = mrAngleStart;
            float mfAngleEnd, mfAngleStart;
            mfAngleStart = getPieAngleRel(Yfaktor, mrAngleEnd);
            mfAngleEnd = mfAngleStart;
            int myStart = 0;
            float pieSweep;
            double relSum = 0;
            PointF p;
            StringFormat sfPie = new StringFormat();
            sfPie.Alignment = StringAlignment.Center;
            sfPie.LineAlignment = StringAlignment.Center;

            if (_valuesSum > 0)
            {
                int colorsI = 0;
                myStart = 0;
                int myEnd = viewIndex + viewLength < dataLength ? viewLength + 1 : viewLength;
                bool firstRun = true;

                while (myStart < myEnd)
                {
                    double rel = data2[myStart] / _valuesSum;
                    if (_centerFirstPie && firstRun)
                    {
                        mrAngleStart = (float)-rel / 2;
                        mrAngleEnd = mrAngleStart;
                        mfAngleEnd = getPieAngleRel(Yfaktor, mrAngleEnd);
                        mfAngleStart = mfAngleEnd;
                        firstRun = false;
                    }

                    string pieCaption = "";
                    // Rounded to one decimal of a percent: 0.237 gives 23.7.
                    if (_PieShowRelValues && rel > 0.05) pieCaption += string.Format("{0:g} %", Math.Round(rel * 1000) / 10);
                    if (_pieLegendPosition == PieLegendPositionEnum.InCircle)
                    {
                        pieCaption += "\n" + _pieCaptions[myStart];
                        if (_PieShowAbsValues)
                        {
                            pieCaption += "\n(" + data2[myStart].ToString() + ')';
                        };
                    }
                    else
                    {
                        pieCaption = "[ " + (myStart + 1).ToString() + " ]\n" + pieCaption;
                    }

                    pieSweep = getPieAngleRel(Yfaktor, mrAngleEnd + rel);
                    pieSweep -= mfAngleEnd;
                    if (rel > 0)
                    {
                        colorsI++;
                    }
                    p = getPieValueLegendPoint(mrAngleEnd + rel / 2);
                    if (rel > .01)
                        g.DrawString(pieCaption, font, textBrush, p, sfPie);

                    mrAngleEnd += (float)rel;
                    mfAngleEnd += pieSweep;

                    relSum += rel;
                    myStart++;
                    if ( myStart  > _maxPieValuesCount - 1 && _maxPieValuesCount > 0  ||  _maxPiePart >0 && relSum >= _maxPiePart/100 )
                    {
                        if (1 - relSum > 0.005)
                        {
                            pieCaption = string.Format("[ " + (myStart + 1).ToString() + " ]\n{0:g} %", Math.Round((1 - relSum) * 1000) / 10);
                            if (_pieLegendPosition == PieLegendPositionEnum.InCircle) pieCaption += "\nOstatní";
                            p = getPieValueLegendPoint(mrAngleEnd + ((1 - relSum) / 2));
                            g.DrawString(pieCaption, font, textBrush, p, sfPie);

                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Draws the pie legend unless the values are shown in the circle. Entries exist for
        /// positive slices and for the others slot. Each shows the slot's colour, its 1-based
        /// number and caption, and value and share when both flags are on. The walk stops after
        /// _pieValuesCount entries. Down legends fill columns top to bottom, or rows when
        /// _pieLegendByRows is set; side legends fill columns.
        /// </summary>
        private void drawPieLegend(Graphics g)
        {
            Pen p = new Pen(marksColor);
            Brush b = new SolidBrush(textColor);

            if (!(_pieLegendPosition == PieLegendPositionEnum.InCircle))
            {

                int start = 0;
                int end = viewIndex + viewLength < dataLength ? viewLength + 1 : viewLength;
                double rel;
                int i = 0;
                int x0 = 0;
                int x1 = 0;
                int y0 = 0;
                int y1 = 0;
                // Start positions relative to the ellipse centre: below the rim for Down, and at
                // the ellipse top for Left and Right.
                switch (_pieLegendPosition)
                {
                    case PieLegendPositionEnum.Down:
                        x1 = -viewW / 2;
                        y1 = elViewH / 2 + _pieShift + paddingY + marginY;
                        break;
                    case PieLegendPositionEnum.Left:
                        x1 = -viewW / 2;
                        y1 = -elViewH / 2;
                        break;
                    case PieLegendPositionEnum.Right:
                        x1 = viewW / 2 + 2 * paddingX;
                        y1 = -elViewH / 2 + paddingY;
                        break;
                }
                y0 = y1;
                x0 = x1;
                int rows = 0;
                int cols = 0;
                while (start < end)
                {
                    rel = data2[start] / _valuesSum;
                    if (rel > 0 || start == _PieOthersIndex)
                    {
                        // An others slot that only stands for zero values has no drawn slice, so
                        // its swatch is white.
                        if (start == _PieOthersIndex && _pieOthersValue == 0) _pieUsedColors[start] = Color.White;
                        Brush b1 = new SolidBrush(_pieUsedColors[start]);
                        Rectangle r = new Rectangle(x0, y0, 10, 10);
                        g.FillEllipse(b1, r);
                        g.DrawEllipse(p, r);
                        string txt = (start + 1).ToString() + " - " + _pieCaptions[start];
                        if (_PieShowRelValues && _PieShowAbsValues)
                        {
                            if (!(_PieOthersIndex == start))
                            {
                                txt += " (" + data2[start];
                                if (_PieShowRelValues)
                                {
                                    txt += " - " + string.Format("{0:g} %", Math.Round(rel * 1000) / 10);
                                }
                                txt += ")";
                            }
                            else
                            {
                                txt += " (" + _pieOthersValue.ToString() + ")";
                            }
                        }
                        g.DrawString(txt, font, b, x0 + 10 + 3, y0);
                        b1.Dispose();
                        i++;
                        if (!(i < _pieValuesCount))
                        {
                            break;
                        }
                        if (_pieLegendPosition == PieLegendPositionEnum.Down)
                        {
                            if (_pieLegendByRows)
                            {
                                x0 += LegendColWidth;
                                cols++;
                                if (!(cols < LegendCols))
                                {
                                    rows++;
                                    cols = 0;
                                    x0 = x1;
                                    y0 += LegendRowHeight;
                                }
                            }
                            else
                            {
                                y0 += LegendRowHeight;
                                rows++;
                                if (!(rows < LegendRows))
                                {
                                    cols++;
                                    rows = 0;
                                    y0 = y1;
                                    x0 += LegendColWidth;
                                }
                            }
                        }
                        if (_pieLegendPosition == PieLegendPositionEnum.Left || _pieLegendPosition == PieLegendPositionEnum.Right)
                        {
                            y0 += LegendRowHeight;
                            rows++;
                            if (!(rows < LegendRows))
                            {
                                cols++;
                                rows = 0;
                                y0 = y1;
                                x0 += LegendColWidth;
                            }
                        }
                    }
                    start++;

                }
            }
            p.Dispose();
            b.Dispose();

        }
        /// <summary>
        /// Clips to the ellipse and draws the image unscaled from its top-left corner; the caller
        /// restores the clip. Image.FromFile throws when the mapped file is missing.
        /// </summary>
        private void drawBgImageToEllipse(Graphics g, Rectangle elRect)
        {
            GraphicsPath gipom = new GraphicsPath();
            gipom.AddEllipse(elRect);
            Region ereg = new Region(gipom);
            g.Clip = ereg;
            string ppath = MapPathSecure(bgImg);
            System.Drawing.Image img = System.Drawing.Image.FromFile(ppath);

            g.DrawImageUnscaled(img, elRect);

        }
        /// <summary>
        /// Scales each channel by (100 - darken) % and keeps alpha. A negative value brightens,
        /// with a cap at 255: darken 20 turns 200 into 160, and darken -20 turns 230 into 276,
        /// which is capped to 255.
        /// </summary>
        private Color getDarkenColor(Color col, int darken)
        {
            int r = col.R * (100 - darken) / 100;
            int g = col.G * (100 - darken) / 100;
            int b = col.B * (100 - darken) / 100;
            if (r > 255) r = 255;
            if (g > 255) g = 255;
            if (b > 255) b = 255;
            return Color.FromArgb((int)col.A, r, g, b);
        }
        /// <summary>
        /// Returns the strip under the front part of a slice, in ellipse-centre coordinates from y
        /// = 0 down past the rim, given the slice's start and end circle fractions. A slice that
        /// starts in front and ends beyond 0.5 runs from the left edge to its start point. A slice
        /// fully in front spans between its end points. A slice that starts behind and ends in
        /// front runs from its end point rightwards. Unmatched cases give an empty rectangle. For
        /// 0.1 to 0.3 on a 309-pixel ellipse, the points lie at x 124.6 and -47.6, giving X -47 and
        /// width 173, widened to 174.
        /// </summary>
        private Rectangle getPieValueShiftRectangle(double relAngle1, double relAngle2, int shift)
        {
            Rectangle r;
            r = new Rectangle();
            bool returned;
            returned = false;
            if (relAngle1 >= 0 && relAngle1 < 0.5 && relAngle2 > 0.5 && relAngle2 <= 1)
            {
                PointF p = getPieValuePoint(relAngle1);
                r.X = -viewW / 2;
                r.Y = 0;
                r.Width = (int)Math.Round((double)viewW / 2);
                r.Width += (int)Math.Round((double)p.X);
                if (r.Width < 0) r.Width = -r.Width;
                r.Height = viewH / 2 + shift;
                returned = true;
            }
            if (relAngle1 >= 0 && relAngle1 < 0.5 && relAngle2 > 0.5 && relAngle2 > 1 && relAngle2 < 1.5)
            {
                PointF p2 = getPieValuePoint(relAngle1);
                r.X = -viewW / 2;
                r.Y = 0;
                r.Width = (int)Math.Round((double)viewW / 2);
                r.Width += (int)Math.Round((double)(p2.X));
                if (r.Width < 0) r.Width = -r.Width;
                r.Height = viewH / 2 + shift;
                returned = true;
            }
            if (!returned)
                if (relAngle1 <= 0.5 && relAngle1 >= 0 && relAngle2 <= 0.5 && relAngle2 >= 0)
                {
                    PointF p1 = getPieValuePoint(relAngle1);
                    PointF p2 = getPieValuePoint(relAngle2);
                    r.X = (int)Math.Min(p1.X, p2.X);
                    r.Y = 0;
                    r.Width = (int)Math.Abs(Math.Round((double)(p2.X)) - Math.Round((double)(p1.X)));
                    r.Height = elViewH / 2 + shift;
                    returned = true;
                }
            if (!returned)
                if ((relAngle1 >= 0.5 && relAngle1 < 1 && relAngle2 > 1) || (relAngle1 < 0 && relAngle2 > 0 && relAngle2 <= 0.5))
                {
                    PointF p2 = getPieValuePoint(relAngle2);
                    r.X = (int)(Math.Round((double)p2.X));
                    r.Y = 0;
                    r.Width = viewW;
                    r.Height = elViewH / 2 + shift;
                    returned = true;
                }
            if (!returned)
                if (relAngle1 < 0 && relAngle2 >= 0.5)
                {
                    r.X = -viewW / 2;
                    r.Y = 0;
                    r.Width = viewW;
                    r.Height = (int)Math.Round((double)(elViewH / 2f)) + shift;
                    returned = true;

                }

            // One-pixel widening, so the strip reaches the slice edges after rounding.
            if (r.X > 0 && r.Width > 0)
            {
                r.X += 1;
            }
            if (r.X + r.Width >= 0)
            {
                r.Width += 1;
            }
            if (r.X + r.Width < 0)
            {
                r.Width += 1;
            }
            return r;

        }
        /// <summary>
        /// Builds the rim: the ellipse moved down by shift, plus the band between the two centre
        /// lines, minus the ellipse itself. What remains is the visible side of the pie below it.
        /// </summary>
        private Region getPieFrontRegion(Rectangle ellipseRectangle, int shift)
        {
            Rectangle r1 = new Rectangle(ellipseRectangle.X, ellipseRectangle.Y + shift, ellipseRectangle.Width, ellipseRectangle.Height);
            Rectangle r2 = new Rectangle(ellipseRectangle.X, 0, ellipseRectangle.Width + 1, shift);
            GraphicsPath stripePath = new GraphicsPath();
            GraphicsPath stripePath2 = new GraphicsPath();
            stripePath.AddEllipse(ellipseRectangle);
            stripePath2 = new GraphicsPath();
            stripePath2.AddEllipse(r1);
            Region stripeRegion = new Region(stripePath);
            Region stripeRegion2 = new Region(stripePath2);
            stripeRegion2.Union(r2);
            stripeRegion2.Exclude(stripeRegion);
            return stripeRegion2;

        }
        /// <summary>
        /// Point on the ellipse at a circle fraction: 0 is the right end and 0.25 the bottom, since
        /// y grows downward.
        /// </summary>
        private PointF getPieValuePoint(double relValue)
        {
            float x = (float)((double)(viewW / 2) * Math.Cos((relValue) * 2 * Math.PI));
            float y = (float)((double)(elViewH / 2) * Math.Sin((relValue) * 2 * Math.PI));
            return new PointF(x, y);
        }
        /// <summary>
        /// Same as getPieValuePoint scaled to 39/60 = 0.65 of the radii, where slice texts are
        /// centred.
        /// </summary>
        private PointF getPieValueLegendPoint(double relValue)
        {
            float x = (float)((double)(viewW / 2) * Math.Cos((relValue) * 2 * Math.PI) * (39.0f / 60f));
            float y = (float)((double)(elViewH / 2) * Math.Sin((relValue) * 2 * Math.PI) * (39.0f / 60f));
            return new PointF(x, y);
        }
        /// <summary>
        /// Built-in palette, used after any PieColors names.
        /// </summary>
        internal static Color[] defPieColors = new Color[]{
            Color.SkyBlue,
            Color.SandyBrown,
            Color.SeaGreen,
            Color.PaleVioletRed,
            Color.PeachPuff,
            Color.Plum,
            Color.MediumAquamarine
        };
        /// <summary>
        /// Returns the colour for slice index with alpha 255 * opacity / 100, so 70 gives 178. User
        /// colours come first, then the palette. Past both, the index wraps over their combined
        /// length and darkens by 20 * index / length percent, so with seven palette colours and no
        /// user colours, index 9 uses SeaGreen 25 % darker. Every result is finally lightened by
        /// _PieBrightness percent.
        /// </summary>
        private Color getPieColor(int index, int opacity)
        {
            int i = index;
            int alpha1 = 255 * opacity / 100;
            Color mycolor;
            if (i >= 0 && _pieColors != null && i < _pieColors.Length)
            {
                mycolor = Color.FromArgb(alpha1, Color.FromName(_pieColors[i]));
            }
            else
            {
                if (_pieColors != null)
                {
                    i -= _pieColors.Length;
                }
                if (i >= 0 && i < defPieColors.Length)
                    mycolor = Color.FromArgb(alpha1, defPieColors[i]);
                else
                {
                    int len = defPieColors.Length;
                    if (_pieColors != null) len += _pieColors.Length;
                    int i1 = index % len;
                    int d = 20 * index / len;
                    Color col = getPieColor(i1, 100);
                    col = getDarkenColor(col, d);
                    mycolor = Color.FromArgb(alpha1, col);
                }
            }
            if (_PieBrightness != 0)
            {
                mycolor = getDarkenColor(mycolor, -_PieBrightness);
            }
            return mycolor;
        }
        /// <summary>
        /// Converts a fraction of a circle into the fraction of 360 degrees that GDI+ uses for the
        /// same direction on an ellipse with height/width ratio Yfaktor. The asin expression yields
        /// the angle whose tangent is Yfaktor times the tangent of the input, between -0.25 and
        /// 0.25, and the branches move it into the input's quadrant. With Yfaktor 0.5, 0.125 (45
        /// degrees) becomes 0.0738 (26.6 degrees), and 0.375 becomes 0.5 - 0.0738 = 0.4262.
        /// </summary>
        private float getPieAngleRel(double Yfaktor, double circleAngle)
        {
            double rad = circleAngle * 2 * Math.PI;
            float angle = (float)circleAngle * 360;
            double x;
            x = rad;
            double cosx = Math.Cos(x);
            double sinx = Math.Sin(x);
            double Yfaktor1 = Yfaktor;
            double Yfaktor2 = Yfaktor1 * Yfaktor1;
            float xx = (float)(Math.Asin(Yfaktor1 * sinx / Math.Sqrt(cosx * cosx + Yfaktor2 * sinx * sinx)) / Math.PI / 2);
            if (circleAngle >= -0.5 && circleAngle < -0.25)
                xx = -0.5f + (float)(Math.Abs(xx));
            if (circleAngle > 0.25 && circleAngle <= 0.5)
                xx = 0.5f - xx;
            if (circleAngle > 0.5 && circleAngle <= 0.75)
                xx = 0.5f + (float)(Math.Abs(xx));
            if (circleAngle > 0.75 && circleAngle <= 1)
                xx = 1 - Math.Abs(xx);
            if (circleAngle > 1)
                xx = Math.Abs(xx) + 1;

            double yy = xx * 360;

            return xx;
        }
        #endregion
        #endregion
    }
}
