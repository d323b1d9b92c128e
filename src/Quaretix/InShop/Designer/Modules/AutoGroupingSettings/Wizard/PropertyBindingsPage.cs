/*
 * A wizard page that lets the user edit up to three property bindings of the grouping rule held by
 * the parent wizard. Shown resets the three binding controls, loads the rule's first three
 * bindings into them and marks the page as initialized. Validate, which ValidAndSave only calls,
 * first rebuilds the rule's binding list from the checked controls. It then collects messages for
 * checked controls that report themselves invalid. Page texts come from the language manager under
 * this page's key prefix, and both next-page keys lead to OptionsPage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.WizardModule;
using Quaretix.InShop.Modules.Custom.AutoGrouping;

namespace Quaretix.InShop.Designer.Modules.AutoGroupingSettings.Wizard {
	[LocalisationAttribute(ControlName = "AGSettingsWizard.PropertyBindingsPage")]
	public class PropertyBindingsPage : UserControl, IWizardPage {
		private DefaultWizard _wizard = null;
		private PropertyBindingControl propertyBindingControl3;
		private PropertyBindingControl propertyBindingControl2;
		private PropertyBindingControl propertyBindingControl1;
		private Panel panel1;
		private Label label1;


		/// <summary>
		/// Set by Shown; until then Validate skips acceptData, so validating an unshown page leaves
		/// the rule's bindings untouched.
		/// </summary>
		public bool _initialized = false;

		private IContainer components = null;

		public PropertyBindingsPage()
			: base() {
			this.InitializeComponent();
			UpdateGUI();
		}
		
		private void UpdateGUI() {
			if (InstanceInfo.Infrastructure != null && InstanceInfo.Infrastructure.LanguageManager != null)
				InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
		}

		/// <summary>
		/// Zpracovávané pravidlo
		/// </summary>
		public GroupingRule Rule {
			// Null when no wizard has been assigned; Shown and acceptData dereference Rule, so
			// Wizard must be set before either runs.
			get {
				if (_wizard != null)
					return (_wizard as GroupingRuleWizard).Rule;
				else
					return null;
			}
		}

		public static string Key {
			get {
				return "PropertyBindingsPage";
			}
		}

		public string PageKey {
			get {
				return Key;
			}
		}

		/// <summary>
		/// Klíč následující hlavní stránky v posloupnosti stránek
		/// </summary>
		public string MainNextPageKey {
			get {
				return OptionsPage.Key;
			}
		}

		/// <summary>
		/// Klíč následující stránky v posloupnosti stránek
		/// </summary>
		public string NextPageKey {
			get {
				return OptionsPage.Key;
			}
		}

		/// <summary>
		/// "Rodičovský" wizard
		/// </summary>
		public DefaultWizard Wizard {
			get {
				return _wizard;
			}
			set {
				_wizard = value;
			}
		}

		/// <summary>
		/// Popisek v nabídce
		/// </summary>
		public string PageCaption {
			get {
				return getText("PageCaption");
			}
		}

		/// <summary>
		/// Popisek v titulku
		/// </summary>
		public string NavigatorCaption {
			get {
				return getText("NavigatorCaption");
			}
		}

		public bool CanClose {
			get {
				return true;
			}
		}

		public string HelpKeyword {
			get {
				return "GroupingValue";
			}
		}

		/// <summary>
		/// Validace a uložení změn
		/// </summary>
		public ValidationResult ValidAndSave() {
			// Saving happens inside Validate, which writes the controls back into the rule before
			// checking them.
			ValidationResult result = Validate();

			return result;
		}

		public ValidationResult Validate() {
			ValidationResult result = new ValidationResult();
			if (_initialized)
				acceptData();

			result.ResultMsg = String.Empty;
			// Unchecked controls are never validated. A failing control adds a header formatted
			// with its 1-based position, then each of its own error strings.
			if (propertyBindingControl1.IsChecked && !propertyBindingControl1.IsValid) {
				result.Result = false;
				appendErrorMessage(result, "errPropertyBindingWithErrors", 1);
				appendErrorMessages(result, propertyBindingControl1.Err);
			}
			if (propertyBindingControl2.IsChecked && !propertyBindingControl2.IsValid) {
				result.Result = false;
				appendErrorMessage(result, "errPropertyBindingWithErrors", 2);
				appendErrorMessages(result, propertyBindingControl2.Err);
			}
			if (propertyBindingControl3.IsChecked && !propertyBindingControl3.IsValid) {
				result.Result = false;
				appendErrorMessage(result, "errPropertyBindingWithErrors", 3);
				appendErrorMessages(result, propertyBindingControl3.Err);
			}

			return result;
		}

		private void appendErrorMessages(ValidationResult result, List<string> list) {
			foreach (string err in list) {
				appendErrorMessage(result, err);
			}
		}

		/// <summary>
		/// msgKey is also the fallback text, so a missing translation shows the key itself.
		/// Messages are joined with "\n" and no separator comes before the first, e.g. "A" then "B"
		/// gives "A\nB".
		/// </summary>
		private void appendErrorMessage(ValidationResult result, string msgKey, params object[] args) {
			if (!String.IsNullOrEmpty(result.ResultMsg))
				result.ResultMsg += "\n";

			result.ResultMsg += String.Format(getText(msgKey, msgKey), args);
		}

		public void Shown() {
			propertyBindingControl1.IsChecked = false; 
			propertyBindingControl2.IsChecked = false;
			propertyBindingControl3.IsChecked = false;
			propertyBindingControl1.PropertyBinding = null;
			propertyBindingControl2.PropertyBinding = null;
			propertyBindingControl3.PropertyBinding = null;

			// Bindings past index 2 are not loaded. Because acceptData clears the list and adds at
			// most three, those extra bindings are dropped on the next Validate.
			if (Rule.PropertyBindings != null) {
				if (Rule.PropertyBindings.Count > 0) {
					propertyBindingControl1.IsChecked = true; 
					Rule.PropertyBindings[0].CopyTo(propertyBindingControl1.PropertyBinding); 
					propertyBindingControl1.PropertyBinding = propertyBindingControl1.PropertyBinding;
				}
				if (Rule.PropertyBindings.Count > 1) {
					propertyBindingControl2.IsChecked = true; 
					Rule.PropertyBindings[1].CopyTo(propertyBindingControl2.PropertyBinding); 
					propertyBindingControl2.PropertyBinding = propertyBindingControl2.PropertyBinding;
				}
				if (Rule.PropertyBindings.Count > 2) {
					propertyBindingControl3.IsChecked = true; 
					Rule.PropertyBindings[2].CopyTo(propertyBindingControl3.PropertyBinding); 
					propertyBindingControl3.PropertyBinding = propertyBindingControl3.PropertyBinding;
				}
			}
			_initialized = true;
		}

		public void WizardClosing(object sender, FormClosingEventArgs e) {
		}

		private void acceptData() {
			// The list is rebuilt in control order 1, 2, 3 from new PropertyValueBinding instances
			// filled by CopyTo, rather than from the controls' own binding objects.
			if (Rule.PropertyBindings == null) Rule.PropertyBindings = new List<PropertyValueBinding>();
			Rule.PropertyBindings.Clear();
			if (propertyBindingControl1.IsChecked) {
				PropertyValueBinding de = new PropertyValueBinding();
				propertyBindingControl1.PropertyBinding.CopyTo(de);
				Rule.PropertyBindings.Add(de);
			}
			if (propertyBindingControl2.IsChecked) {
				PropertyValueBinding de = new PropertyValueBinding();
				propertyBindingControl2.PropertyBinding.CopyTo(de);
				Rule.PropertyBindings.Add(de);
			}
			if (propertyBindingControl3.IsChecked) {
				PropertyValueBinding de = new PropertyValueBinding();
				propertyBindingControl3.PropertyBinding.CopyTo(de);
				Rule.PropertyBindings.Add(de);
			}
		}

		private string getText(string key) {
			return getText(key, String.Empty);
		}
		/// <summary>
		/// The key is prefixed with "AGSettingsWizard.PropertyBindingsPage.". A null or empty
		/// lookup result, or no language manager at all, returns def; the one-argument overload
		/// uses an empty default.
		/// </summary>
		private string getText(string key, string def) {
			if (InstanceInfo.Infrastructure.LanguageManager != null) {
				string ret = InstanceInfo.Infrastructure.LanguageManager.GetString("AGSettingsWizard.PropertyBindingsPage." + key);
				if (String.IsNullOrEmpty(ret))
					ret = def;

				return ret;
			} else
				return def;
		}

		/// <summary>
		/// Disposes the designer's component container, if one was created, before the base
		/// control.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Locations 0, 97 and 194 stack control 1 above 2 above 3 in the panel, and only the last
		/// hides its bottom line. Each control starts with a fresh binding whose definition has
		/// CreateMissingEnabled set, so no control begins with a null PropertyBinding.
		/// </summary>
		private void InitializeComponent() {
			PropertyValueBinding propertyValueBinding1 = new PropertyValueBinding();
			PropertyDefinition propertyDefinition1 = new PropertyDefinition();
			PropertyValueBinding propertyValueBinding2 = new PropertyValueBinding();
			PropertyDefinition propertyDefinition2 = new PropertyDefinition();
			PropertyValueBinding propertyValueBinding3 = new PropertyValueBinding();
			PropertyDefinition propertyDefinition3 = new PropertyDefinition();
			this.panel1 = new Panel();
			this.label1 = new Label();
			this.propertyBindingControl3 = new PropertyBindingControl();
			this.propertyBindingControl2 = new PropertyBindingControl();
			this.propertyBindingControl1 = new PropertyBindingControl();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.panel1.Controls.Add(this.propertyBindingControl3);
			this.panel1.Controls.Add(this.propertyBindingControl2);
			this.panel1.Controls.Add(this.propertyBindingControl1);
			this.panel1.Location = new Point(25, 37);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(528, 295);
			this.panel1.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
			this.label1.Location = new Point(27, 15);
			this.label1.Name = "label1";
			this.label1.Size = new Size(169, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Vytvářet vazbu na vlastnosti";
			// 
			// propertyBindingControl3
			// 
			this.propertyBindingControl3.BottomLineVisible = false;
			this.propertyBindingControl3.Caption = "3. vlastnost";
			this.propertyBindingControl3.Dock = DockStyle.Top;
			this.propertyBindingControl3.IsChecked = false;
			this.propertyBindingControl3.Location = new Point(0, 194);
			this.propertyBindingControl3.MainCheckVisible = true;
			this.propertyBindingControl3.Name = "propertyBindingControl3";
			this.propertyBindingControl3.Padding = new Padding(0, 1, 0, 1);
			propertyValueBinding1.CodeTable = null;
			propertyDefinition1.CreateMissingEnabled = true;
			propertyValueBinding1.PropertyDefinition = propertyDefinition1;
			propertyValueBinding1.PropertyValueField = null;
			propertyValueBinding1.UseValueAsCode = false;
			this.propertyBindingControl3.PropertyBinding = propertyValueBinding1;
			this.propertyBindingControl3.Size = new Size(528, 95);
			this.propertyBindingControl3.TabIndex = 2;
			// 
			// propertyBindingControl2
			// 
			this.propertyBindingControl2.BottomLineVisible = true;
			this.propertyBindingControl2.Caption = "2. vlastnost";
			this.propertyBindingControl2.Dock = DockStyle.Top;
			this.propertyBindingControl2.IsChecked = false;
			this.propertyBindingControl2.Location = new Point(0, 97);
			this.propertyBindingControl2.MainCheckVisible = true;
			this.propertyBindingControl2.Name = "propertyBindingControl2";
			this.propertyBindingControl2.Padding = new Padding(0, 1, 0, 1);
			propertyValueBinding2.CodeTable = null;
			propertyDefinition2.CreateMissingEnabled = true;
			propertyValueBinding2.PropertyDefinition = propertyDefinition2;
			propertyValueBinding2.PropertyValueField = null;
			propertyValueBinding2.UseValueAsCode = false;
			this.propertyBindingControl2.PropertyBinding = propertyValueBinding2;
			this.propertyBindingControl2.Size = new Size(528, 97);
			this.propertyBindingControl2.TabIndex = 1;
			// 
			// propertyBindingControl1
			// 
			this.propertyBindingControl1.BottomLineVisible = true;
			this.propertyBindingControl1.Caption = "1. vlastnost";
			this.propertyBindingControl1.Dock = DockStyle.Top;
			this.propertyBindingControl1.IsChecked = false;
			this.propertyBindingControl1.Location = new Point(0, 0);
			this.propertyBindingControl1.MainCheckVisible = true;
			this.propertyBindingControl1.Name = "propertyBindingControl1";
			this.propertyBindingControl1.Padding = new Padding(0, 1, 0, 1);
			propertyValueBinding3.CodeTable = null;
			propertyDefinition3.CreateMissingEnabled = true;
			propertyValueBinding3.PropertyDefinition = propertyDefinition3;
			propertyValueBinding3.PropertyValueField = null;
			propertyValueBinding3.UseValueAsCode = false;
			this.propertyBindingControl1.PropertyBinding = propertyValueBinding3;
			this.propertyBindingControl1.Size = new Size(528, 97);
			this.propertyBindingControl1.TabIndex = 0;
			// 
			// PropertyBindingsPage
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.Name = "PropertyBindingsPage";
			this.Size = new Size(578, 335);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}
}
