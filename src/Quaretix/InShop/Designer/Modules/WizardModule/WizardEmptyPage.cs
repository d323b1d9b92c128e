/*
 * Placeholder wizard page that keeps its own key, captions and fallback next key, and can host
 * another page control that fills it. SetDisplayPage swaps the hosted page in or out. While a page
 * is hosted, validation, saving, the next key, the caption, close checks and closing events all go
 * to it. Otherwise neutral defaults are returned and EmptyPage reports true. The wizard reference
 * is handed to the hosted page when SetDisplayPage runs, so Wizard should be set before that call.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.Modules.WizardModule
{
	public partial class WizardEmptyPage : UserControl, IWizardPageEmpty
	{
		private string _pageKey = string.Empty;
		private string _pageCaption = string.Empty;
		private string _navigatorCaption = string.Empty;
		private string _mainNextPageKey = string.Empty;
		private DefaultWizard _wizard = null;

		private IWizardPageExtend _iwpeDisplayPage = null;
		private System.Windows.Forms.UserControl _ucDisplayPage = null;

		private bool _emptyPage = true;

		/// <summary>
		/// Copies only the key, the captions and the main next key from the given page; that page
		/// is not hosted.
		/// </summary>
		public WizardEmptyPage(IWizardPageExtend iwpe) : this(iwpe.PageKey, iwpe.PageCaption,iwpe.NavigatorCaption, iwpe.MainNextPageKey){}

		public WizardEmptyPage(string pageKey, string pageCaption, string navigatorCaption, string mainNextPageKey)
		{
			InitializeComponent();

			_pageKey = pageKey;
			_pageCaption = pageCaption;
			_navigatorCaption = navigatorCaption;
			_mainNextPageKey = mainNextPageKey;			
		}


		/// <summary>
		/// Removes any previously hosted control first. Both arguments must be non-null to host a
		/// page; otherwise the placeholder becomes empty again.
		/// </summary>
		public void SetDisplayPage(IWizardPageExtend iwpe, UserControl uc)
		{
			if (_ucDisplayPage != null)
			{
				Controls.Remove(_ucDisplayPage);
			}
			
			if ((iwpe != null) && (uc != null))
			{
				_iwpeDisplayPage = iwpe;
				_ucDisplayPage = uc;
				_emptyPage = false;

				// A later change to Wizard is not passed on to a page that is already hosted.
				_iwpeDisplayPage.Wizard = _wizard;

				_ucDisplayPage.Dock = DockStyle.Fill;

				Controls.Add(_ucDisplayPage);
			}
			else
			{
				_iwpeDisplayPage = null;
				_ucDisplayPage = null;
				_emptyPage = true;
			}
		}

		#region Implements IWizardPage
		public string HelpKeyword
		{
			get { return string.Empty; }
		}

		public string PageKey
		{
			get { return _pageKey; }
		}

		public string PageCaption
		{
			get { return getPageCaption();}
		}

		public string NavigatorCaption
		{
			get { return _navigatorCaption; }
		}

		public string MainNextPageKey
		{
			get { return _mainNextPageKey; }
		}

		public string NextPageKey
		{
			// NaviPanel chains pages through this key, so hosting a page can redirect which pages
			// are jumped over.
			get
			{
				if (_iwpeDisplayPage != null)
				{
					return _iwpeDisplayPage.NextPageKey;
				}
				else return MainNextPageKey ;
			}
		}

		public DefaultWizard Wizard
		{
			get { return _wizard; }
			set { _wizard = value; }
		}

		public ValidationResult Validate()
		{
			if (_iwpeDisplayPage != null)
			{
				return _iwpeDisplayPage.Validate();
			}
			else
			{
				// With nothing hosted, validation and saving both return a fresh default
				// ValidationResult.
				return new ValidationResult();
			}
		}

		private string getPageCaption()
		{
			if (_iwpeDisplayPage != null)
			{
				// Falls back to the placeholder's own caption when the hosted caption is null or
				// empty.
				if (!String.IsNullOrEmpty(_iwpeDisplayPage.PageCaption)) return _iwpeDisplayPage.PageCaption;
			}
			return _pageCaption;
		}

		#endregion

		#region Implements IWizardPageExtend
		public ValidationResult ValidAndSave()
		{
			if (_iwpeDisplayPage != null)
			{
				return _iwpeDisplayPage.ValidAndSave();
			}
			else
			{
				return new ValidationResult();
			}
		}
		#endregion


		public void Shown()
		{
			if (_iwpeDisplayPage != null)
			{
				_iwpeDisplayPage.Shown();
			}
		}


		#region Implements IWizardPageExtend2

		/// <summary>
		/// An empty placeholder never blocks closing.
		/// </summary>
		public bool CanClose
		{
			get
			{
				if (_iwpeDisplayPage != null)
				{
					return _iwpeDisplayPage.CanClose;
				}
				else return true;
			}
		}

		public void WizardClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (_iwpeDisplayPage != null)
			{
				_iwpeDisplayPage.WizardClosing(sender, e);
			}
		}

		#endregion


		/// <summary>
		/// Both save flags are false while nothing is hosted.
		/// </summary>
		public bool CallSaveOnNextPage
		{
			get
			{
				if (_iwpeDisplayPage != null && _iwpeDisplayPage != null)
				{
					return _iwpeDisplayPage.CallSaveOnNextPage;
				}
				else return false;
			}
		}

		public bool NotCallSaveOnCloseWizard
		{
			get
			{
				if (_iwpeDisplayPage != null && _iwpeDisplayPage != null)
				{
					return _iwpeDisplayPage.NotCallSaveOnCloseWizard;
				}
				else return false;
			}
		}
		#region IWizardPageEmpty Membres

		/// <summary>
		/// Read by NaviPanel.AreAllPagesVisited so that an unreached empty placeholder does not
		/// block completion.
		/// </summary>
		public bool EmptyPage
		{
			get { return _emptyPage;}
		
		}

		#endregion
}
}
