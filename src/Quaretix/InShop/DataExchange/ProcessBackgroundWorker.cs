/*
 * Runs exchange actions one after another on an inner MyBackgroundWorker and turns their callbacks
 * into progress reports and XML protocol entries. RunBackgroundWorker starts the first action.
 * worker_DoWork subscribes that action's events to the inner worker's action_* handlers and runs
 * the action on the background thread. worker_RunWorkerCompleted then takes the next action off
 * the front of ExActions and restarts the same worker, until the list is empty or a timeout or
 * exception stops the chain. The action_* handlers write to ProtocolWriter and report per-stage
 * MainExchanger argument objects. worker_ProgressChanged writes ProtocolWriterSec and forwards
 * those arguments, while Continue, FinishState, Error and ExThreadRun carry the chain's outcome to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Quaretix.InShop.DataExchange
{
		public class ProcessBackgroundWorker : BackgroundWorker
		{
				#region "Public Members"
				// class which is used for async processing - intended for processing
				// of 2 and more export\import actions in 1 call
				public bool ExThreadRun
				{
						get
						{
								return _ExThreadRun;
						}
						set
						{
								_ExThreadRun = value;
						}
				}
				public List<BaseExchangeAction> ExActions
				{
						get
						{
								return _ExActions;
						}
						set
						{
								_ExActions = value;
						}
				}
				/// <summary>
				/// Actions still to run after the current one. worker_RunWorkerCompleted removes
				/// and starts them from index 0, so list order is execution order; the action
				/// passed to RunBackgroundWorker is not taken from this list.
				/// </summary>
				private List<BaseExchangeAction> _ExActions = new List<BaseExchangeAction>();
				public bool Continue
				{
						get
						{
								return _Continue;
						}
						set
						{
								_Continue = value;
						}
				}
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
				public String LastPhase
				{
						get { return Phase; }
						set { Phase = value; }
				}
				private String Phase;
				public EnumFinishState FinishState
				{
						get
						{
								return _FinishState;
						}
						set
						{
								_FinishState = value;
						}
				}
				public bool WriteProtocolToDbEnabled
				{
						get
						{
								return _WriteProtocolToDbEnabled;
						}
						set
						{
								_WriteProtocolToDbEnabled = value;
						}
				}
				/// <summary>
				/// True from the moment an action is started until the completion handler finds no
				/// further action to run, so callers can poll it to learn that the whole chain has
				/// ended.
				/// </summary>
				private bool _ExThreadRun;
				/// <summary>
				/// Starts true and is cleared by the completion handler on a Timeout or Exception
				/// finish, which leaves any remaining queued actions unstarted; nothing here sets
				/// it back to true.
				/// </summary>
				private bool _Continue = true;
				/// <summary>
				/// Starts as Completed and is overwritten only by Timeout, Exception or Error
				/// results, so an Error from an early action stays visible unless a later action
				/// ends with Timeout or Exception.
				/// </summary>
				private EnumFinishState _FinishState = EnumFinishState.Completed;
				private bool _WriteProtocolToDbEnabled;
				public System.ComponentModel.BackgroundWorker ExtWorker
				{
						get
						{
								return _ExtWorker;
						}
				}
				/// <summary>
				/// Replaced by the newly created inner worker on each RunBackgroundWorker call.
				/// </summary>
				private System.ComponentModel.BackgroundWorker _ExtWorker;
				public ProtocolWriter ProtocolWriter
				{
						get
						{
								return _ProtocolWriter;
						}
						set
						{
								_ProtocolWriter = value;
						}
				}
				private ProtocolWriter _ProtocolWriter;
				public ProtocolWriter ProtocolWriterSec
				{
						get { return _ProtocolWriterSec; }
						set { _ProtocolWriterSec = value; }
				}
				/// <summary>
				/// Written by worker_ProgressChanged, while the action_* handlers write to the
				/// primary ProtocolWriter.
				/// </summary>
				private ProtocolWriter _ProtocolWriterSec;
				/// <summary>
				/// Set only when an action finished with Exception; other outcomes leave it
				/// unchanged.
				/// </summary>
				private Exception _Error;
				#endregion

				#region "Private Members"
				#region "Internal behavior functions"
				/// <summary>
				/// Announces the start of an action: builds InitActionArgs with the action's Guid,
				/// Count as maximum and its Table as UserData, opens an action element in the
				/// protocol, reports the args, then blocks up to 2000 ms for the listener to set
				/// InitFinishedSignal.
				/// </summary>
				public void action_OnInitAction(BaseExchangeAction sender)
				{
						MainExchanger.InitActionArgs eventArg = null;
						// arg constructor - not passed actual position, its set initial
						eventArg = new MainExchanger.InitActionArgs();
						eventArg.GuidAction = sender.Guid;
						eventArg.MaxValue = sender.Count;

						if (sender is LocalExportAction)
								eventArg.UserData = (sender as LocalExportAction).Table;
						if (sender is RemoteExportAction)
								eventArg.UserData = (sender as RemoteExportAction).Table;
						if (sender is RemoteImportAction)
								eventArg.UserData = (sender as RemoteImportAction).Table;
						if (sender is LocalImportAction)
								eventArg.UserData = (sender as LocalImportAction).Table;
						if (sender is XslTransformAction)
								eventArg.UserData = (sender as XslTransformAction).Table;

						ProtocolWriter.AddActionElement(sender.GetType().Name);
						// Reset before reporting so that the wait below succeeds only on a Set
						// made after this report.
						eventArg.InitFinishedSignal.Reset();
						ReportProgress(0, eventArg);
						// ReportProgress posts the argument to the progress listener rather than
						// running it inline, so this wait gives the listener time to finish its
						// setup before the action continues; after 2000 ms the action goes on
						// regardless.
						bool finished = eventArg.InitFinishedSignal.WaitOne(2000, false);
						// Copied back whether or not the wait succeeded, so a GuidAction assigned
						// by the listener becomes the action's Guid and later appears as
						// ParentGuid in the sub-action events.
						sender.Guid = eventArg.GuidAction;

						// A missed signal is only recorded as a note, which action_OnFinishAction
						// later writes into the protocol.
						if (!finished)
						{
								sender.Notes.Add("WARNING!: Akce typu " + (sender.GetType().Name) + " neobdrzela signal dokonceni inicializace");
						}

				}
				/// <summary>
				/// Closes an action: reports FinishActionArgs, writes the result, state-specific
				/// error detail, notes and any invalid-item lists into the action element opened by
				/// action_OnInitAction, then ends and flushes that element.
				/// </summary>
				public void action_OnFinishAction(BaseExchangeAction sender)
				{
						MainExchanger.FinishActionArgs eventArg = new MainExchanger.FinishActionArgs(sender.FinishState, sender.Guid);
						if (sender.Error != null)
								eventArg.Description = sender.Error.Message;

						ReportProgress(0, eventArg);

						ProtocolWriter.WriteResult((sender.FinishState).ToString());
						// Exception writes the exception, Error writes an error entry plus the
						// exception, Timeout only an error entry, and Aborted or Completed add
						// nothing.
						switch (sender.FinishState)
						{
								case EnumFinishState.Exception:
										ProtocolWriter.WriteException(sender.Error);
										break;
								case EnumFinishState.Timeout:
										ProtocolWriter.WriteError(EnumFinishState.Timeout.ToString(), String.Empty);
										break;
								case EnumFinishState.Aborted:
										break;
								case EnumFinishState.Error:
										ProtocolWriter.WriteError(EnumFinishState.Error.ToString(), String.Empty);
										ProtocolWriter.WriteException(sender.Error);
										break;
						}

						ProtocolWriter.WriteNotes(sender.Notes);

						// Finish download and upload actions append their ErrorTable rows;
						// WriteErrorTable ends a sub-action element before writing them.
						if (sender is FinishDownloadAction)
								WriteErrorTable((sender as FinishDownloadAction).UserData.ErrorTable);

						if (sender is FinishUploadAction)
								WriteErrorTable((sender as FinishUploadAction).UserData.ErrorTable);

						// Each InValidData entry becomes an ITEM holding its identifying fields,
						// the exception type name and the exception itself.
						if (sender is UploadDBFilesAction)
						{
								ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
								for (int index = 0; index < (sender as UploadDBFilesAction).InValidData.Count; index++)
								{
										UploadDBFilesAction.ErrorData data = (sender as UploadDBFilesAction).InValidData[index];
										ProtocolWriter.Writer.WriteStartElement("ITEM");
										ProtocolWriter.WriteSingleNode("ExternalID", data.ExternalID);
										ProtocolWriter.WriteSingleNode("IDISObjectType", data.IDISObjectType);
										ProtocolWriter.WriteSingleNode("Path", data.Path);
										ProtocolWriter.WriteSingleNode("Property", data.Property);
										ProtocolWriter.WriteSingleNode("ErrorName", data.Error.GetType().Name);
										ProtocolWriter.WriteException(data.Error);
										ProtocolWriter.Writer.WriteEndElement();
								}
						}

						ProtocolWriter.EndActionElement();
						ProtocolWriter.Flush();
				}
				/// <summary>
				/// Starts a sub-action for the row at sender.Cursor: reports NextActionArgs linked
				/// to the action by ParentGuid, keeps the row's guid as sender.CurrentGuid and
				/// opens a sub-action protocol element when the count is known.
				/// </summary>
				public void action_OnNext(BaseExchangeAction sender, string ActionName, out bool Cancel, long Count, EnumFinishState previousstate)
				{
						// arg constructor - not passed actual position, its set initial
						MainExchanger.NextActionArgs eventArg = new MainExchanger.NextActionArgs();
						eventArg.Action = ActionName;
						eventArg.MaxActionValue = Count;
						eventArg.ParentGuid = sender.Guid;
						eventArg.PreviousState = previousstate;

						// extract guid of transferred entry
						if (sender is LocalExportAction)
								eventArg.Guid = (sender as LocalExportAction).Table[sender.Cursor].guid;
						if (sender is RemoteImportAction)
								eventArg.Guid = (sender as RemoteImportAction).Table[sender.Cursor].Guid;
						if (sender is RemoteExportAction)
								eventArg.Guid = (sender as RemoteExportAction).Table[sender.Cursor].guid;
						if (sender is LocalImportAction)
								eventArg.Guid = (sender as LocalImportAction).Table[sender.Cursor].Guid;
						if (sender is XslTransformAction)
								eventArg.Guid = (sender as XslTransformAction).Table[sender.Cursor].guid;
						// if there is no guid, create new
						if (eventArg.Guid == Guid.Empty)
								eventArg.Guid = Guid.NewGuid();

						// By this point Guid is non-empty: a row without a guid, or a sender of
						// none of the listed types, has been given a fresh one, so listeners can
						// key the sub-action on it.
						ReportProgress(0, eventArg);

						// Stored so that action_OnProcessing, action_OnPreloading and
						// action_FinishSubAction report against this same sub-action guid.
						sender.CurrentGuid = eventArg.Guid;
						// Cancel tells the action to stop once CancelAsync has been requested on
						// this worker.
						Cancel = this.CancellationPending;

						if (eventArg.MaxActionValue < 0) return; // pokud neznam jeste pocet, nevypisuju do protokolu

						// PROTOCOL ADD SUBACTION

						ProtocolWriter.AddSubActionElement(eventArg.Action, (int)eventArg.MaxActionValue);
						ProtocolWriter.Flush();
				}

				/// <summary>
				/// Ends the sub-action opened by action_OnNext. It reports at 100 percent with the
				/// stored CurrentGuid, writes error detail, notes, per-row counters and the result,
				/// then closes the sub-action element. Unlike action_OnFinishAction, an Error state
				/// writes no exception here.
				/// </summary>
				public void action_FinishSubAction(BaseExchangeAction sender, EnumFinishState State)
				{
						MainExchanger.FinishSubActionArgs eventArg = new MainExchanger.FinishSubActionArgs();
						eventArg.ParentGuid = sender.Guid;
						eventArg.State = State;
						eventArg.Guid = sender.CurrentGuid;

						ReportProgress(100, eventArg);

						switch (State)
						{
								case EnumFinishState.Exception:
										ProtocolWriter.WriteException(sender.Error);
										break;
								case EnumFinishState.Timeout:
										ProtocolWriter.WriteError(EnumFinishState.Timeout.ToString(), String.Empty);
										break;
								case EnumFinishState.Aborted:
										break;
								case EnumFinishState.Error:
										ProtocolWriter.WriteError(EnumFinishState.Error.ToString(), String.Empty);
										break;
						}

						ProtocolWriter.WriteNotes(sender.Notes);

						// Import rows record planned insert and update counts next to the
						// successful ones. Export rows write their position under EXPORTED, and
						// any other sender writes no counters.
						if (sender is LocalImportAction)
						{
								MainExchanger.ImportObjectTable data = (sender as LocalImportAction).Table[sender.Cursor];
								ProtocolWriter.WriteSingleNode("COUNTFORINSERT", data.CountForInsert);
								ProtocolWriter.WriteSingleNode("COUNTFORUPDATE", data.CountForUpdate);

								ProtocolWriter.WriteSingleNode("SuccessUpdate", data.SuccessUpdate);
								ProtocolWriter.WriteSingleNode("SuccessInserted", data.SuccessInserted);
						}
						else if (sender is RemoteImportAction)
						{
								MainExchanger.ImportObjectTable data = (sender as RemoteImportAction).Table[sender.Cursor];
								ProtocolWriter.WriteSingleNode("COUNTFORINSERT", data.CountForInsert);
								ProtocolWriter.WriteSingleNode("COUNTFORUPDATE", data.CountForUpdate);

								ProtocolWriter.WriteSingleNode("SuccessUpdate", data.SuccessUpdate);
								ProtocolWriter.WriteSingleNode("SuccessInserted", data.SuccessInserted);
						}
						else if (sender is LocalExportAction)
						{
								LocalExportAction localExportAction = (sender as LocalExportAction);
								MainExchanger.ObjectTable data = localExportAction.Table[sender.Cursor];
								ProtocolWriter.WriteSingleNode("EXPORTED", data.position);
						}
						else if (sender is RemoteExportAction)
						{
								RemoteExportAction remoteExportAction = (sender as RemoteExportAction);
								MainExchanger.ObjectTable data = remoteExportAction.Table[sender.Cursor];
								ProtocolWriter.WriteSingleNode("EXPORTED", data.position);
						}

						ProtocolWriter.WriteResult((State).ToString());

						ProtocolWriter.EndSubActionElement();
						ProtocolWriter.Flush();
				}

				/// <summary>
				/// Writes each row of errorTable as an ITEM inside INVALIDITEMS, with one child per
				/// non-null cell named after its column. It always ends one sub-action element
				/// first, even when the table is null or empty. DBNull cells are not null, so they
				/// are still written.
				/// </summary>
				private void WriteErrorTable(DataTable errorTable)
				{
						_ProtocolWriter.EndSubActionElement();
						if (errorTable != null && errorTable.Rows.Count > 0)
						{
								_ProtocolWriter.Writer.WriteStartElement("INVALIDITEMS");
								for (int rowIndex = 0; rowIndex < errorTable.Rows.Count; rowIndex++)
								{
										_ProtocolWriter.Writer.WriteStartElement("ITEM");
										for (int columnIndex = 0; columnIndex < errorTable.Columns.Count; columnIndex++)
										{
												if (errorTable.Rows[rowIndex][columnIndex] != null)
														_ProtocolWriter.WriteSingleNode(errorTable.Columns[columnIndex].ColumnName, errorTable.Rows[rowIndex][columnIndex].ToString());
										}
										_ProtocolWriter.Writer.WriteEndElement();
								}
								_ProtocolWriter.Writer.WriteEndElement();
						}
				}

				#endregion

				/// <summary>
				/// Forwards a position update for the current sub-action, identified by
				/// CurrentGuid, and returns this worker's CancellationPending as Cancel.
				/// </summary>
				public void action_OnProcessing(BaseExchangeAction sender, long Position, string Description, object Details, out bool Cancel)
				{
						Cancel = false;
						MainExchanger.ProgressActionArgs eventArg = new MainExchanger.ProgressActionArgs();
						eventArg.Description = Description;
						eventArg.Position = Position;
						eventArg.Guid = sender.CurrentGuid;
						eventArg.Details = Details;

						ReportProgress(0, eventArg);
						Cancel = this.CancellationPending;
				}

				/// <summary>
				/// Works like action_OnProcessing, but for a preloading phase, and also passes on
				/// its maximum count.
				/// </summary>
				public void action_OnPreloading(BaseExchangeAction sender, long Position, long maxCount, string Description, out bool Cancel)
				{
						Cancel = false;
						MainExchanger.ProgressPreloadingActionArgs eventArg = new MainExchanger.ProgressPreloadingActionArgs();
						eventArg.Description = Description;
						eventArg.Position = Position;
						eventArg.MaxCount = maxCount;
						eventArg.Guid = sender.CurrentGuid;

						ReportProgress(0, eventArg);
						Cancel = this.CancellationPending;
				}

				/// <summary>
				/// Creates a new inner worker, records it as ExtWorker and wires its DoWork,
				/// ProgressChanged and RunWorkerCompleted to this instance. It then starts the
				/// worker with the action wrapped in an ActionStructure; the worker argument is
				/// replaced by the new instance, which is returned.
				/// </summary>
				internal MyBackgroundWorker RunBackgroundWorker(MyBackgroundWorker worker, BaseExchangeAction action)
				{
						worker = new MyBackgroundWorker();
						_ExtWorker = worker;
						worker.WorkerReportsProgress = true;
						worker.WorkerSupportsCancellation = true;

						worker.DoWork += new DoWorkEventHandler(worker_DoWork);
						worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
						worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

						ActionStructure structure = new ActionStructure();
						structure._Action = action;
						// Set before RunWorkerAsync so that a caller polling ExThreadRun cannot
						// see false between the start and the completion handler.
						ExThreadRun = true;
						worker.RunWorkerAsync(structure);

						return worker;
				}
				/// <summary>
				/// Handles progress from the inner worker. It expects UserState to be an
				/// ActionStructure carrying both the action and one of the MainExchanger argument
				/// types. It writes the matching entries to the secondary protocol, then re-raises
				/// the argument through this worker's own ReportProgress.
				/// </summary>
				public void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
				{
						BaseExchangeAction action = (e.UserState as ActionStructure)._Action;
						ProtocolWriter writeProtocol = _ProtocolWriterSec;
						EventArgs eventArg = (e.UserState as ActionStructure).EventArgs;
						// NextActionArgs opens a sub-action, FinishSubActionArgs closes it,
						// InitActionArgs opens an action element and FinishActionArgs closes it,
						// matching what the action_* handlers write to the primary protocol.
						if (eventArg is MainExchanger.NextActionArgs)
						{
								// PROTOCOL ADD STEPUP
								writeProtocol.AddSubActionElement((eventArg as MainExchanger.NextActionArgs).Action, (int)(eventArg as MainExchanger.NextActionArgs).MaxActionValue);
								writeProtocol.Flush();
						}
						else if (eventArg is MainExchanger.FinishSubActionArgs)
						{
								EnumFinishState State = (eventArg as MainExchanger.FinishSubActionArgs).State;
								switch (State)
								{
										case EnumFinishState.Exception:
												writeProtocol.WriteException(action.Error);
												break;
										case EnumFinishState.Timeout:
												writeProtocol.WriteError(EnumFinishState.Timeout.ToString(), String.Empty);
												break;
										case EnumFinishState.Aborted:
												break;
										case EnumFinishState.Error:
												writeProtocol.WriteError(EnumFinishState.Error.ToString(), String.Empty);
												if (action.Error != null)
														writeProtocol.WriteException(action.Error);
												break;
								}
								writeProtocol.WriteNotes(action.Notes);
								writeProtocol.WriteResult((State).ToString());
								writeProtocol.EndSubActionElement();

								writeProtocol.Flush();
						}
						else if (eventArg is MainExchanger.FinishActionArgs)
						{
								ProtocolWriter.WriteResult((action.FinishState).ToString());
								switch (action.FinishState)
								{
										case EnumFinishState.Exception:
												writeProtocol.WriteException(action.Error);
												break;
										case EnumFinishState.Timeout:
												writeProtocol.WriteError(EnumFinishState.Timeout.ToString(), String.Empty);
												break;
										case EnumFinishState.Aborted:
												break;
										case EnumFinishState.Error:
												writeProtocol.WriteError(EnumFinishState.Error.ToString(), String.Empty);
												if (action.Error != null)
														writeProtocol.WriteException(action.Error);
												break;
								}
								writeProtocol.WriteNotes(action.Notes);
								if (action is UploadDBFilesAction)
								{
										writeProtocol.Writer.WriteStartElement("INVALIDITEMS");
										for (int index = 0; index < (action as UploadDBFilesAction).InValidData.Count; index++)
										{
												UploadDBFilesAction.ErrorData data = (action as UploadDBFilesAction).InValidData[index];
												writeProtocol.Writer.WriteStartElement("ITEM");
												writeProtocol.WriteSingleNode("ExternalID", data.ExternalID);
												writeProtocol.WriteSingleNode("IDISObjectType", data.IDISObjectType);
												writeProtocol.WriteSingleNode("Path", data.Path);
												writeProtocol.WriteSingleNode("Property", data.Property);
												writeProtocol.WriteSingleNode("ErrorName", data.Error.GetType().Name);
												writeProtocol.WriteException(data.Error);
												writeProtocol.Writer.WriteEndElement();
										}
								}
								writeProtocol.EndActionElement();
								writeProtocol.Flush();
						}
						else if (eventArg is MainExchanger.InitActionArgs)
						{
								writeProtocol.AddActionElement(action.GetType().Name);
						}


						// Forwards the unwrapped argument, so outer listeners receive the
						// MainExchanger argument itself rather than the ActionStructure, always
						// with 0 percent.
						ReportProgress(0, eventArg);
						// Passes a cancellation requested on this worker on to the inner worker
						// that raised the event.
						if (CancellationPending)
								(sender as BackgroundWorker).CancelAsync();
				}
				/// <summary>
				/// Subscribes the action's six events to the inner worker's own handlers, stores
				/// the action on that worker, and runs the action synchronously, so DoWork ends
				/// when the action does.
				/// </summary>
				public void worker_DoWork(object sender, DoWorkEventArgs e)
				{
						ActionStructure structure = e.Argument as ActionStructure;
						structure._Action.OnInitAction += new BaseExchangeAction.InitAction((sender as MyBackgroundWorker).action_OnInitAction);
						structure._Action.OnFinishAction += new BaseExchangeAction.FinishAction((sender as MyBackgroundWorker).action_OnFinishAction);
						structure._Action.OnNext += new BaseExchangeAction.NextSubAction((sender as MyBackgroundWorker).action_OnNext);
						structure._Action.OnProcessing += new BaseExchangeAction.Processing((sender as MyBackgroundWorker).action_OnProcessing);
						structure._Action.OnPreloading += new BaseExchangeAction.Preloading((sender as MyBackgroundWorker).action_OnPreloading);
						structure._Action.OnFinishSubAction += new BaseExchangeAction.FinishSubAction((sender as MyBackgroundWorker).action_FinishSubAction);

						(sender as MyBackgroundWorker).Action = structure._Action;
						structure._Action.RunAction();
				}
				/// <summary>
				/// Called after each action ends: folds the action's FinishState into this worker's
				/// state and, unless Continue has been cleared, starts the next queued action on
				/// the same inner worker.
				/// </summary>
				public void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
				{
						// Timeout and Exception stop the chain, Error is recorded but the chain
						// goes on, and Completed or Aborted change nothing. For example, with B
						// and C queued, an Error in A sets FinishState to Error and starts B,
						// while a Timeout in A leaves B and C queued and sets ExThreadRun to
						// false.
						switch ((sender as MyBackgroundWorker).Action.FinishState)
						{
								case EnumFinishState.Timeout:
										_Continue = false;
										_FinishState = EnumFinishState.Timeout;
										break;
								case EnumFinishState.Exception:
										_FinishState = EnumFinishState.Exception;
										_Error = (sender as MyBackgroundWorker).Action.Error;
										_Continue = false;
										break;
								case EnumFinishState.Error:
										_FinishState = EnumFinishState.Error;
										break;
						}
						// call another thread - only if were in normal state 
						if (Continue && ExActions.Count > 0)
						{
								// Taken from the front and removed before starting, so each queued
								// action runs once, in list order. IsBusy is already false when
								// RunWorkerCompleted is raised, which lets the same worker be
								// restarted here.
								BaseExchangeAction action = ExActions[0];
								ExActions.Remove(action);

								ActionStructure structure = new ActionStructure();
								structure._Action = action;
								ExThreadRun = true;
								(sender as System.ComponentModel.BackgroundWorker).RunWorkerAsync(structure);
						}
						else // is finished
								ExThreadRun = false;
				}
				#endregion
		}
}
