/*
 * Dialog for editing one order state. The constructor puts a UserTextControl on each tab page,
 * fills the combo with the EnumOrderState values and localizes the form. The caller then sets
 * LayoutModule, Mode and StateInfo; the StateInfo setter copies the given object into the form's
 * own instance and shows it. Choosing another state for a non-built-in state loads that state's
 * default texts from the layout module. OK writes the name and mail flag back and keeps the dialog
 * open while validation fails.
 */
using System;
using Quaretix.InShop.Designer.Modules.SMSSenderModule;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
	public partial class FormEditOrderState : Form
	{
	
		#region Lock mechanism

		/// <summary>
		/// Nesting counter: pair each lockEvents with one unlockEvents; unlockEvents never takes it
		/// below zero.
		/// </summary>
		private Int32 _eventsLock = 0;

		private void lockEvents()
		{
			++_eventsLock;
		}

		private void unlockEvents()
		{
			if (_eventsLock > 0) --_eventsLock;
		}

		private Boolean eventsLocked()
		{
			return _eventsLock > 0;
		}

		#endregion

		/// <summary>
		/// The form keeps this one instance for its whole life. The StateInfo setter copies into it
		/// rather than replacing it, and the getter returns it with the edits made by acceptValues.
		/// </summary>
		private OrderStateInfo _stateInfo = new OrderStateInfo();
		private EditorModes _mode = EditorModes.Edit;

		public FormEditOrderState()
		{
			InitializeComponent();

			_textInShop = new UserTextControl();
			tabControl1.TabPages[0].Controls.Add(_textInShop);
			_textInShop.Dock = DockStyle.Fill;
			_textInShop.Infrastructure = InstanceInfo.Infrastructure;

			_textInMail = new UserTextControl();
			tabControl1.TabPages[1].Controls.Add(_textInMail);
			_textInMail.Dock = DockStyle.Fill;
			_textInMail.Infrastructure = InstanceInfo.Infrastructure;

			fillBuiltInStates();

			// Mode is still Edit at this point, so this call only localizes; the New title is
			// applied when the Mode setter calls UpdateGUI again.
			UpdateGUI();
		}

		private InShop.LayoutModule.LayoutModule _layoutModule;

		public InShop.LayoutModule.LayoutModule LayoutModule
		{
			get { return _layoutModule; }
			set { _layoutModule = value; }
		}

		private UserTextControl _textInShop;
		private UserTextControl _textInMail;

		internal OrderStateInfo StateInfo
		{
			get { return _stateInfo; }
			set {
				if (value != null)
				{
					value.CopyTo(_stateInfo);
				}
				else
					throw new ArgumentNullException();

				showStateInfo();
			}
		}

		public EditorModes Mode
		{
			get { return _mode; }
			set { 
				_mode = value;
				UpdateGUI();
			}
		}

		/// <summary>
		/// Pushes _stateInfo into the controls. The state combo is disabled for built-in states.
		/// Each text editor is shown only when its text object is not null; a hidden editor keeps
		/// whatever Text it had before.
		/// </summary>
		private void showStateInfo()
		{
			lockEvents();
			try
			{
				cbBuiltInState.SelectedItem = _stateInfo.builtInState;
				cbBuiltInState.Enabled = !_stateInfo.IsBuiltIn;

				chkSendInfo.Checked = _stateInfo.SendMailInfo;
				eCustomName.Text = _stateInfo.CustomName;


				if (_stateInfo.TextInShop != null)
				{
					_textInShop.Text = _stateInfo.TextInShop;

				}
				_textInShop.Visible = _stateInfo.TextInShop != null;

				if (_stateInfo.TextInMail != null)
					_textInMail.Text = _stateInfo.TextInMail;
				_textInMail.Visible = _stateInfo.TextInMail != null;
			}
			finally
			{
				unlockEvents();
			}
		}

		#region Standard buttons

		private void FormEditOrderState_Load(object sender, EventArgs e)
		{

		}
		#endregion
		

		#region User interface

		private void UpdateGUI()
		{
			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);

			if (Mode == EditorModes.New)
				this.Text = getText("Text.NewState");
		}

		/// <summary>
		/// Keys are prefixed with the form's Name, so getText("Text.NewState") looks up
		/// "FormEditOrderState.Text.NewState". Without a language manager, that prefixed key is
		/// returned as the text.
		/// </summary>
		private String getText(String key)
		{
			key = this.Name + "." + key;

			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
				return InstanceInfo.Infrastructure.LanguageManager.GetString(key);


			return key;
			
		}
		#endregion


		#region States
		
		private void fillBuiltInStates()
		{
			cbBuiltInState.BeginUpdate();

			cbBuiltInState.Items.Clear();
			EnumOrderState[] states = (EnumOrderState[]) Enum.GetValues(typeof (EnumOrderState));
			foreach (EnumOrderState state in states)
			{
				cbBuiltInState.Items.Add(state);
			}

			cbBuiltInState.EndUpdate();

		}

		String getDefaultStateName(EnumOrderState state)
		{
			
				String defaultName = GetKnownOrderStatusText(state);

			return defaultName;
		}

        /// <summary>
        /// Nine states have their own numbered language string, and four are looked up by a key
        /// built from the state number. Any other value falls back to one shared string.
        /// </summary>
        private string GetKnownOrderStatusText(EnumOrderState state)
        {
            switch (state)
            {
                case EnumOrderState.ACCEPTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1317);
                case EnumOrderState.REACTION:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1318);
                case EnumOrderState.FINISHED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1319);
                case EnumOrderState.ISSUED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1320);
                case EnumOrderState.PARTIALLY_EXECUTED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1321);
                case EnumOrderState.SHIPPED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1322);
                case EnumOrderState.CANCELLED:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1323);
                case EnumOrderState.PROCESSING:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1324);
                case EnumOrderState.UNEXECUTABLE:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1958);
                case EnumOrderState.SUCCESSFULLY_DELIVERED:
                case EnumOrderState.UNDELIVERED:
                case EnumOrderState.RETURNED_TRIALPERIOD:
                case EnumOrderState.RETURNED_COMPLAINT:
                    // The key uses the state number, for example
                    // "OrdersCodebook.OrderState.CustomState10".
                    return InstanceInfo.Infrastructure.LanguageManager.GetString("OrdersCodebook.OrderState.CustomState" + (int)state);
                default:
                    return InstanceInfo.Infrastructure.LanguageManager.GetString(1364);
            }
        }

		/// <summary>
		/// Raised for each displayed item. e.Value arrives as the EnumOrderState item and is
		/// replaced by its localized name, while the stored item stays the enum value.
		/// </summary>
		private void cbBuiltInState_Format(object sender, ListControlConvertEventArgs e)
		{
			EnumOrderState state = (EnumOrderState) e.Value;
			e.Value = getDefaultStateName(state);
		}

		/// <summary>
		/// The custom name and mail flag are stored in _stateInfo before any check, so they stay
		/// changed even when false is returned. Only non-built-in states are checked. The mail text
		/// counts only when its editor is in use and mail sending is checked. Error entries are
		/// keys for getText.
		/// </summary>
		private Boolean acceptValues(out List<String> errors)
		{
			Boolean result = true;

			errors = new List<string>();

			_stateInfo.CustomName = eCustomName.Text;
			_stateInfo.SendMailInfo = chkSendInfo.Checked;

			if (!_stateInfo.IsBuiltIn)
			{
				if (String.IsNullOrEmpty(_stateInfo.CustomName))
				{
					errors.Add("errCustomNameIsEmpty");
					result = false;
				}

				if (_stateInfo.TextInShop != null && _textInShop.IsEmpty)
				{
					errors.Add("errTextInShopIsEmpty");
					result = false;
				}

				if (_stateInfo.TextInMail != null && _stateInfo.SendMailInfo && _textInMail.IsEmpty)
				{
					errors.Add("errTextInMailIsEmpty");
					result = false;
				}

			}

			return result;
		}

		/// <summary>
		/// btnOK carries DialogResult.OK, so the dialog closes after this handler unless it is
		/// reset. On failure, each error key is translated, wrapped in a paragraph for the HTML
		/// dialog, and DialogResult is set to None to keep the form open.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			List<String> errors;

			if (!acceptValues(out errors))
			{

				String errMsg = String.Empty;

				if (errors != null)
				{
					foreach (string error in errors)
					{
						errMsg += "<p>" + getText(error) + "</p>";
					}
				}

				String caption = getText("captionDataMissing");

				StandardHTMLDialog.Show(caption, errMsg, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				
				this.DialogResult = DialogResult.None;
			}
		}

		

		#endregion

		
		/// <summary>
		/// For non-built-in states only, this stores the picked state. When a LayoutModule is set,
		/// it copies the default shop and mail texts of that state's layout texts into the state's
		/// own text objects and re-binds both editors. Without a LayoutModule, only builtInState
		/// changes.
		/// </summary>
		private void cbBuiltInState_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_stateInfo.IsBuiltIn)
			{
				_stateInfo.builtInState = (EnumOrderState) cbBuiltInState.SelectedItem;

				String identifier = OrderStateInfo.getOrderStateTextIdentifier((Int16)_stateInfo.builtInState);

				if (this.LayoutModule != null)
				{
					UserText textInShop = LayoutModule.GetUserText(identifier);

					textInShop.CopyDefaultTextsTo(_stateInfo.TextInShop);

					_textInShop.Text = _stateInfo.TextInShop;

					identifier = OrderStateInfo.getOrderStateMailTextIdentifier((Int16) _stateInfo.builtInState);

					UserText textInMail = LayoutModule.GetUserText(identifier);

					textInMail.CopyDefaultTextsTo(_stateInfo.TextInMail);

					_textInMail.Text = _stateInfo.TextInMail;
				}
			}
		}
	}
}
