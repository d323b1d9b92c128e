/*
 * Provides the base for an exchange action. RunAction calls Load, which raises OnInitAction, then
 * the overridable ProcessAction, and keeps its result as FinishState. It calls UnLoad, which
 * raises OnFinishAction, whether ProcessAction returns or throws. An exception from ProcessAction
 * is not rethrown: it becomes ErrorFinish and is stored in Error. Subclasses report progress
 * through Progress, ProgressPreloading, Next, RunNext and SetCount. Each of these asks the
 * subscribed handler about cancelling through an out flag, which stays false when nobody is
 * subscribed.
 */
using System;


namespace Quaretix.InShop.DataExchange
{
   	#region Base object and functions
	public class BaseExchangeAction
	{
		#region Public variables
		public delegate void CheckResult(BaseExchangeAction Action);
		public delegate void FinishAction(BaseExchangeAction sender);
		public delegate void FinishSubAction(BaseExchangeAction sender, EnumFinishState State);
		public delegate void InitAction(BaseExchangeAction sender);
		/// <summary>
		/// Handlers receive the cancel flag before the count, which is the reverse of the order
		/// RunNext, Next and SetCount take them in.
		/// </summary>
		public delegate void NextSubAction(BaseExchangeAction sender, string ActionName, out bool Cancel,long Count,EnumFinishState previousstate);
		public delegate void Preloading(BaseExchangeAction sender, long Position, long maxCount, string Description, out bool Cancel);
		public delegate void Processing(BaseExchangeAction sender, long Position, string Description, object Details, out bool Cancel);

		public ProtocolWriter Protocol;
		public event InitAction OnInitAction;
		public event FinishAction OnFinishAction;
		public event FinishSubAction OnFinishSubAction;
		public event CheckResult OnCheckResult;
		public event Processing OnProcessing;
		public event Preloading OnPreloading;
		public readonly ProtocolNotes Notes = new ProtocolNotes();
		#endregion
		#region Public properties
		public Exception Error
		{
			get
			{
				return _Error;
			}
			set
			{
				_Error = value;
			}
		}		
		public string LastPhase { get; set; }
		public bool Cancel
		{
			get
			{
				return _Cancel;
			}
			set
			{
				_Cancel = value;
			}
		}
		public int Count
		{
			get
			{
				return _Count;
			}
		}
		public Guid Guid
		{
			get
			{
				return _Guid;
			}
			set
			{
				_Guid = value;
			}
		}
		public Guid CurrentGuid
		{
			get
			{
				return _CurrentGuid;
			}
			set
			{
				_CurrentGuid = value;
			}
		}
		public int Cursor
		{
			get
			{
				return _Cursor;
			}
		}
		public EnumFinishState FinishState
		{
			get
			{
				return _FinishState;
			}
		}
		public event NextSubAction OnNext;
		public bool RunInExThread
		{
			get
			{
				return _RunInExThread;
			}
			set
			{
				_RunInExThread = value;
			}
		}
		public bool WaitToFinishThread
		{
			get
			{
				return _WaitToFinishExThread;
			}
			set
			{
				_WaitToFinishExThread = value;
			}
		}
		#endregion
		#region Private and protected variables
		protected bool _IsRunning = false;
		protected bool _Cancel;		
		/// <summary>
		/// Starts at -1 so that the first Next call makes it 0, the index of the current
		/// sub-action.
		/// </summary>
		protected int _Cursor = -1;
		/// <summary>
		/// Set by subclasses, for example in their Load override, and exposed read-only through
		/// Count.
		/// </summary>
		protected int _Count;
		protected EnumFinishState _FinishState;
		protected Guid _CurrentGuid;		
		private Exception _Error;
		private Guid _Guid;		
		private bool _RunInExThread;
		private bool _WaitToFinishExThread;
		#endregion


		public void RunAction()
		{
			_IsRunning = true;
			// Load runs before the try, so an exception from it or from an OnInitAction handler
			// reaches the caller and UnLoad is not called.
			Load();
			try
			{			
				_FinishState = ProcessAction(); 
			}
			catch (Exception exc)
			{
				_FinishState = EnumFinishState.ErrorFinish;
                // Records the local time of the failure as a string in the exception's Data, so
                // handlers of OnFinishAction can read when it happened.
                exc.Data.Add("Time", DateTime.Now.ToString());
				Error = exc;				
			}
			finally
			{
				_IsRunning = false;
				UnLoad();
			}		
		}

		public void RunFinishSubAction(EnumFinishState state = EnumFinishState.Unknown)
		{
			if (OnFinishSubAction!=null)
				OnFinishSubAction(this, state);
		}

		protected virtual EnumFinishState ProcessAction()
		{
			// A subclass that does not override this finishes with a warning rather than normally.
			return EnumFinishState.WarningFinish;
		}

		protected virtual void Load()
		{
			if (OnInitAction!=null)
				OnInitAction(this);
		}

		protected virtual void UnLoad()
		{
            if (OnFinishAction!=null)
				OnFinishAction(this);
		}

	

		protected void Progress(long position, string description, out bool cancel)
		{
			Progress(position, description, null, out cancel);
		}

		protected void Progress(long position, string description, Object details, out bool cancel)
		{
			// Cleared first so the out value is defined when no OnProcessing handler is
			// subscribed.
			cancel = false;
			if (OnProcessing != null)
				OnProcessing(this, position, description, details, out cancel);
		}

		protected void ProgressPreloading(long position, long maxCount, string description, out bool cancel)
		{
			cancel = false;
			if (OnPreloading != null)
				OnPreloading(this, position, maxCount, description, out cancel);
		}

		public void RunCheckResult()
		{
			if (OnCheckResult!=null)
				OnCheckResult(this);
		}
		/// <summary>
		/// Raises OnNext like Next does, but leaves Cursor unchanged.
		/// </summary>
		protected void RunNext(String actionName, long count,out bool cancel, EnumFinishState state)
		{
			
			cancel = false;
			if (OnNext != null)
				OnNext(this, actionName,out cancel,count,state);
		}
		/// <summary>
		/// Advances Cursor before raising OnNext, so handlers already see the index of the
		/// sub-action being started. Callers can pass a field such as _Cancel as the out argument,
		/// and the handler's answer then lands directly in Cancel.
		/// </summary>
		protected  virtual void Next(String actionName, long count, out bool cancel, EnumFinishState previousState = EnumFinishState.Unknown)
		{
			
			cancel = false;
			_Cursor++;
			if (OnNext != null)
				OnNext(this, actionName,out cancel,count, previousState);			
		}		

		/// <summary>
		/// Raises OnNext without moving Cursor. The count goes only to the handler, and _Count is
		/// left as it is.
		/// </summary>
		protected virtual void SetCount(string actionName,long count,out bool cancel,EnumFinishState previousState)
		{
			cancel = false;
			if (OnNext != null)
				OnNext(this, actionName,out cancel,count, previousState);
		}
	}
    #endregion
}
