using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.ContentPanel
{
	internal class HistoryItem
	{
		public Guid ModuleId;
		public int TreeItemId;
		public string Action;

		override public bool Equals(object obj)
		{
			if (obj is HistoryItem)
			{
				HistoryItem item = (HistoryItem)obj;
				return ((ModuleId.Equals(item.ModuleId)) && (TreeItemId == item.TreeItemId) && (Action == item.Action));
			}	
			return false;
		}
	}

	internal class AgendHistory
	{
		private Stack<HistoryItem> undoStack;
		private Stack<HistoryItem> redoStack;
		
		//události 
		public event EventHandler OnUndoRedo;

		public AgendHistory()
		{
			//inicializace zásobníků
			undoStack = new Stack<HistoryItem>();
			redoStack = new Stack<HistoryItem>();
		}

		public bool CanUndo
		{
			get
			{
				// The top item is the screen now shown, so stepping back needs a second item below
				// it.
				return undoStack.Count > 1;
			}
		}

		public bool CanRedo
		{
			get
			{	
				return redoStack.Count > 0;
			}
		}

		public HistoryItem Current
		{
			get
			{
				// While the stack is empty this returns null; otherwise the top item is the one
				// on screen.
				if (undoStack.Count > 0)
					return undoStack.Peek();
				else
					return null;
			}
		}

		//vrací je v případě že lze udělat undo
		public HistoryItem Undo()
		{
			if (CanUndo)
			{
				HistoryItem pom = undoStack.Pop();  //vyber poslední agendu z undo zásobníku
				redoStack.Push(pom);                  // a přidej ji na redo zásobník
				// After the pop, the top of the undo stack is the screen to show; at least one
				// item always stays there because CanUndo needs two.
				pom = undoStack.Peek();                      //první poslední položka z undo zásobníku bude zobrazena
				RaiseUndoRedo();
				return pom;
			}
			else
				return null;
		}

        //pokud je tak vrací předešlou položkou, používá se pro zobrazní v dialogu
        public HistoryItem PrevItem
        {
            get
            {
                if (CanUndo)
                {
                    // Stack.ToArray lists items from the top down, so index 1 is the screen just
                    // before the current one.
                    HistoryItem[] pom = undoStack.ToArray();
                    if (pom.Length > 1)
                        return pom[1];
                }
                return null;
            }
        }

		//pokud je tak vrací nasledujícím obrazovkou, používá se pro zobrazní v toolstripu 
		public HistoryItem NextItem
        {
            get
            {
				if (CanRedo)
				{
					return redoStack.Peek();
				}
				else
					return null;
			}
		}

		//vrací je v případě že lze udělat redo
		public HistoryItem Redo()
		{
			if (CanRedo)
			{
				HistoryItem pom = redoStack.Pop(); //vyber první položku z redo zásobníku
				// The redone item becomes the new top, so it is both returned and now current.
				undoStack.Push(pom);               // a přidej ji na undo zásobník
				RaiseUndoRedo();
				return pom;
			}
			else
				return null;
		}

		//přidavání prvku do zásobníku
		private void Add(HistoryItem item)
		{
			undoStack.Push(item);
			// A new visit starts a new branch, so forward steps from the old branch can no longer
			// be reached.
			redoStack.Clear(); //při přídání nového prvku se vyčistí všechny předchozí zpět kroky
		}

		//pročištení zásobníků
		public void Clear()
		{
			undoStack.Clear();
			redoStack.Clear();
		}

		//vyvolá udalost o změně zásobníkův
		private void RaiseUndoRedo()
		{
			if (OnUndoRedo != null)
				OnUndoRedo(this, EventArgs.Empty);
		}

		internal bool Add(Guid moduleid, int treeItemId, string action)
		{
			HistoryItem itm = new HistoryItem();
			itm.ModuleId = moduleid;
			itm.TreeItemId = treeItemId;
			// A null action is stored as empty so that Equals treats null and empty as the same
			// screen.
			if (action != null)
				itm.Action = action;
			else
				itm.Action = string.Empty;
			// Visiting the screen already on top is not recorded again; false tells the caller
			// nothing was added.
			if ((this.Current == null) || (!this.Current.Equals(itm)))
			{
				this.Add(itm);
				return true;
			}
			else
				return false;
		}
	}

    internal class InstanceInfo
    {
		public const int GoodsTreeItemId = 111003;
        public const int OrdersTreeItemId = 700100;
        public const int CustomersTreeItemId = 1002;
        public const int ServerConfigTagsTreeItemId = 600100200;
        public static int ServerUserTextsTreeItemId = 600100300;
        public const int CurrenciesTreeItemId = 2003;
        public const int CountriesTreeItemId = 2002;
        public const int LanguagesTreeItemId = 2001;
        public const int PriceListsTreeItemId = 500000100;
        public const int VatRatesTreeItemId = 2007;
        public const int PaymentsTreeItemId = 600000100;
        public const int DeliveryMethodsTreeItemId = 600000200;
        public const int ProcessingReasonKindsItemId = 888000200;
        public const int SettingsOrdersTreeItemId = 900120;
        public const int SettingsCommunicationTreeItemId = 900100;
        public const int SettingsGDPRTreeItemId = 900200;

        public static ContentPanelControl Instance;
        public static InterModuleMethodInvoker Invoker;
        public static DesignerInfrastructure Infrastructure;

        public static IDesignerModule ModuleInstance;

        public static string GetSQLConfigModuleSectionName()
        {
            // ModuleInstance must be set before this call; a ModuleName of "Shop" gives
            // "Modules.Shop".
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }
}
