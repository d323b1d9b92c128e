/*
 * Registers the start page module: one tree item that opens a DashBoardControl, made on first
 * activation and kept in the shared InstanceInfo.Current until disposed. The control lays out
 * three columns of tiles under a payment info bar; each tile goes into the column given by its
 * Position and is visible only while it reports something to show. Show and the Refresh method
 * both reload every tile, and each change in the page's visibility is passed on to every tile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.DashBoard
{
    /// <summary>
    /// The start page: the service account bar over the tiles in three columns.
    /// </summary>
    public class DashBoardModule : IDesignerModule
    {
        /// <summary>
        /// Item ID of the single tree entry added in CreateTreeItems.
        /// </summary>
        public const int DashBoardTreeItemID = 111151;

        public Guid ModuleUniqueID
        {
            get { return new Guid("{9A3C5E71-2B4D-4F60-8E1A-7C2D4B6F8E05}"); }
        }

        public string ModuleName
        {
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.InMainPanel; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Default; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Current.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Current.Infrastructure = infrastructure;
            InstanceInfo.Current.Invoker = invoker;
            InstanceInfo.Current.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            DesignerInfrastructure infrastructure = InstanceInfo.Current.Infrastructure;
            // The name and tooltip come from the language manager, so InitInfrastructure must have
            // run before this.
            treeItems.Items.Add(new TreeItemInfo(ModuleUniqueID, DashBoardTreeItemID, -1, 0,
                infrastructure.LanguageManager.GetString("DashBoard.AgendTreeItem.Name"), infrastructure.LanguageManager.GetString("DashBoard.AgendTreeItem.ToolTip"), (System.Drawing.Image)null));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // Created once; later activations reuse the same control.
            if (InstanceInfo.Current.Instance == null)
                InstanceInfo.Current.Instance = new DashBoardControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Every Show reloads the data of every tile.
            InstanceInfo.Current.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Current.Instance.LoadData();
            return true;
        }

        public bool DisposingInstance()
        {
            // Cleared after disposal so the next CreatingInstance builds a new control.
            if (InstanceInfo.Current.Instance != null)
            {
                InstanceInfo.Current.Instance.Dispose();
                InstanceInfo.Current.Instance = null;
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
    }

    public class MethodInvoker : ModuleMethodInvoker
    {
        public void Refresh()
        {
            // Does nothing while the page has not been created.
            if (InstanceInfo.Current.Instance != null)
                InstanceInfo.Current.Instance.LoadData();
        }
    }

    /// <summary>
    /// Module state; one object, read by the tiles through BasicWidgetControl.InstanceInfo.
    /// </summary>
    internal class InstanceInfo
    {
        /// <summary>
        /// A single static object holds the module's state, so the module and every tile read the
        /// same infrastructure.
        /// </summary>
        internal static readonly InstanceInfo Current = new InstanceInfo();

        public DashBoardControl Instance;
        public InterModuleMethodInvoker Invoker;
        public DesignerInfrastructure Infrastructure;
        public IDesignerModule ModuleInstance;
    }

    internal class DashBoardControl : UserControl
    {
        private PaymentInfoWidgetControl paymentInfo = new PaymentInfoWidgetControl();
        private TableLayoutPanel columns = new TableLayoutPanel();
        private List<IDashBoardWidget> widgets = new List<IDashBoardWidget>();

        public DashBoardControl()
        {
            columns.Dock = DockStyle.Fill;
            // Three equal columns of 100/3 percent, about 33.3 each, every one holding a top-down,
            // scrolling flow of tiles.
            columns.ColumnCount = 3;
            columns.RowCount = 1;
            for (int i = 0; i < 3; i++)
            {
                columns.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / 3));
                FlowLayoutPanel column = new FlowLayoutPanel();
                column.Dock = DockStyle.Fill;
                column.FlowDirection = FlowDirection.TopDown;
                column.AutoScroll = true;
                columns.Controls.Add(column, i, 0);
            }
            paymentInfo.Dock = DockStyle.Top;
            // The payment bar is added after the fill-docked columns, so WinForms docks it first
            // at the top and the columns fill the rest.
            Controls.Add(columns);
            Controls.Add(paymentInfo);
            showWhileNeeded(paymentInfo);

            widgets.Add(new CatalogueWidgetInfo());
            widgets.Add(new ServerWidgetInfo());
            foreach (IDashBoardWidget widget in widgets)
            {
                // Position is cast to a column index, so it must be 0, 1 or 2; the control at that
                // position is the column's flow panel.
                columns.GetControlFromPosition((int)widget.Position, 0).Controls.Add(widget.WidgetInstance);
                showWhileNeeded(widget.WidgetInstance);
            }
            VisibleChanged += new EventHandler(DashBoardControl_VisibleChanged);
        }

        /// <summary>
        /// A tile is shown only while it has something to show (BasicWidgetControl.NeedToShow).
        /// </summary>
        private static void showWhileNeeded(Control control)
        {
            BasicWidgetControl tile = control as BasicWidgetControl;
            if (tile == null)
                return;
            // Visibility is set now and again on each NeedToShowChanged; controls that are not a
            // BasicWidgetControl are left as they are.
            tile.Visible = tile.NeedToShow;
            tile.NeedToShowChanged += delegate { tile.Visible = tile.NeedToShow; };
        }

        public void LoadData()
        {
            // The payment bar loads first, then each tile in the order it was added.
            paymentInfo.LoadData();
            foreach (IDashBoardWidget widget in widgets)
                widget.LoadData();
        }

        private void DashBoardControl_VisibleChanged(object sender, EventArgs e)
        {
            // Passes the page's new visibility to the payment bar and to each tile.
            paymentInfo.DashboardVisibilityChanged(Visible);
            foreach (IDashBoardWidget widget in widgets)
                widget.DashboardVisibilityChanged(Visible);
        }
    }
}
