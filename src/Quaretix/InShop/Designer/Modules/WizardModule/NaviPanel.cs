/*
 * Side panel that lists wizard pages as link rows, each with a bullet picture, and tracks each
 * page's navigation state. LinksPrepared builds one LinkLabel and PictureBox per page in the given
 * order and wraps each pair in a NaviPage. refreshLinksState walks the pages in that order and
 * passes each one the NextPageKey of the last page that was not jumped over, so pages off that
 * chain are marked JUMP_OVER. AreAllPagesVisited and IsToSave read the resulting states, and link
 * clicks go to linkLabelClick.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Quaretix.InShop.Designer.Modules.WizardModule
{
	class NaviPanel : Panel
	{

		#region Local Classes

		public enum NaviPageStateEnum { VALID, ACTUAL, NOT_SET, NOT_VALID, JUMP_OVER };
		/// <summary>
		/// Ties one page to its label and bullet picture; each setAs method changes the state,
		/// bullet image, label colours, enabled flag and a localized tooltip together.
		/// </summary>
		private class NaviPage
		{
			LinkLabel Label;
			PictureBox Picture;
			public IWizardPage Page;
			public NaviPageStateEnum NaviPageState = NaviPageStateEnum.NOT_SET;
			/// <summary>
			/// Set once the page has been the current page; only after that does
			/// refreshNaviLinkState show it as valid or not valid.
			/// </summary>
			bool Activated = false;
			ToolTip toolTip = new ToolTip();

			public NaviPage(LinkLabel label, PictureBox picture, IWizardPage page)
			{
				Label = label;
				Picture = picture;
				Page = page;
				setAsNotSet();
			}

			public bool isValid()
			{
				return Page.Validate().Result;
			}

			private void SetToolTip(string toolTipTitle, string toolTipCaption)
			{
				toolTip.ShowAlways = true;
				toolTip.InitialDelay = 100;
				toolTip.AutoPopDelay = 10000;
				toolTip.ReshowDelay = 500;

				toolTip.SetToolTip(Picture, toolTipCaption);
			}
			
			/// <summary>
			/// Zpracuje vsechny stavy strankovace.
			/// </summary>
			/// <param name="CurrentPage">Aktualni page</param>
			/// <param name="lastNextPageKey">Posledni nextPageKey , to jest hodnota prevPageKey, pokud neni null and neni roven zadane page, je zadana page dosazena skokem</param>
			public ValidationResult refreshNaviLinkState(IWizardPage CurrentPage, string lastNextPageKey)
			{
				// Validate runs before the jump check, so even a jumped-over page is validated and
				// its result is returned.
				ValidationResult valRes = Page.Validate();
				// Example: with pages A (NextPageKey "C"), B and C, A gets an empty key and is
				// handled normally. B then gets "C", which differs from its key, so B is jumped
				// over. C gets "C" and is handled normally.
				if (lastNextPageKey != Page.PageKey & !String.IsNullOrEmpty(lastNextPageKey))
				{
					setAsJumpOver();
					return valRes;
				}
				if (Activated)
				{
					if (valRes.Result) setAsValid();
					else setAsNotValid(valRes.ResultMsg);
				}
				// Runs after the validity step, so the current page always shows the arrow bullet
				// and a disabled label. setAsActual keeps a VALID state but replaces NOT_VALID
				// with ACTUAL.
				if (CurrentPage.PageKey == Page.PageKey)
				{
					setAsActual();
					Activated = true;
				}
				return valRes;
			}

			public void setAsValid()
			{
				NaviPageState = NaviPageStateEnum.VALID;
				Label.Enabled = true;
				setLabelColor(Color.FromArgb(80, 80, 80));
				Picture.Image = global::WizardModule.Properties.Resources.bullet_ok;
				toolTip.SetToolTip(Picture, InstanceInfo.Infrastructure.LanguageManager.GetString(4540));
			}

			public void setAsActual()
			{
				if (NaviPageState != NaviPageStateEnum.VALID) NaviPageState = NaviPageStateEnum.ACTUAL;
				setLabelColor(Color.Black);
				Label.Enabled = false;
				Picture.Image = global::WizardModule.Properties.Resources.bullet_gray_arrow;
				toolTip.SetToolTip(Picture, InstanceInfo.Infrastructure.LanguageManager.GetString(4541));
			}                       


			private void setLabelColor(Color foreColor)
			{
				Label.ForeColor = foreColor;
				Label.LinkColor = foreColor;
				Label.VisitedLinkColor = foreColor;
				Label.ActiveLinkColor = foreColor;
			}
			
			
			public void setAsNotSet()
			{
				// Resets the font to regular and disables the link until the page is reached.
				Label.Font = new Font(Label.Font,FontStyle.Regular);
				Label.Enabled = false;
				setLabelColor(Color.FromArgb(80, 80, 80));
				Picture.Image = global::WizardModule.Properties.Resources.bullet_grey;
				NaviPageState = NaviPageStateEnum.NOT_SET;
				toolTip.SetToolTip(Picture, InstanceInfo.Infrastructure.LanguageManager.GetString(4543));
			}
			public void setAsNotValid(string msg)
			{
				Label.Enabled = true;
				setLabelColor(Color.FromArgb(80, 80, 80));
				Picture.Image = global::WizardModule.Properties.Resources.bullet_error;
				NaviPageState = NaviPageStateEnum.NOT_VALID;
				toolTip.SetToolTip(Picture, InstanceInfo.Infrastructure.LanguageManager.GetString(4542)+msg);
			}

			public void setAsJumpOver()
			{
				Label.Enabled = false;
				setLabelColor(Color.FromArgb(80, 80, 80));
				Picture.Image = global::WizardModule.Properties.Resources.bullet_empty;
				NaviPageState = NaviPageStateEnum.JUMP_OVER;
				toolTip.SetToolTip(Picture, InstanceInfo.Infrastructure.LanguageManager.GetString(4544));
			}	
		}

		#endregion

		public LinkLabelLinkClickedEventHandler linkLabelClick;

		#region Vytvoreni, zobrazeni stran

		/// <summary>
		/// Pri kazde anebo zmene vytvori tabulku stran.
		/// </summary>
		/// <param name="sortedPages"></param>
		public void LinksPrepared(List<IWizardPage> sortedPages)
		{
			int rowTop = 25;
			int iLWidth = 75;
			
			// Labels start at x=22 and leave a 3 pixel right margin, so a 200 pixel wide panel
			// gives 175 pixel wide labels; the initial 75 is always replaced.
			iLWidth = this.Width - 22 - 3;//+---------------------+
			//                          |	\ 3
			//                          |  \  +--------+
			//                          |/bullet| Link   +      
			//                          ---24---+--width-+-----
        
			LinkLabel label;
			PictureBox picture;
			foreach (IWizardPage page in sortedPages)
			{
				label = new LinkLabel();
				// The handler is attached only if it is set before the rows are built; setting
				// linkLabelClick later does not reach existing labels.
				if (this.linkLabelClick != null) label.LinkClicked += linkLabelClick;
				label.Font = new Font(label.Font.FontFamily, 9);
				label.Location = new Point(22, rowTop);
				label.AutoSize = false;
				label.LinkColor = Color.FromArgb(80, 80, 80);
				label.LinkBehavior = LinkBehavior.HoverUnderline;
				label.Height = 32;
				label.Width = iLWidth;
				label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				// The link carries PageKey as its LinkData, so a click handler can tell which page
				// was chosen.
				label.Links.Add(0, 100, page.PageKey);
				label.Text = page.NavigatorCaption;
				Controls.Add(label);

				picture = new PictureBox();
				picture.Image = global::WizardModule.Properties.Resources.bullet_arrow;
				picture.Location = new Point(3, rowTop);
				picture.Height = 18;
				picture.Width = 18;
				Controls.Add(picture);

				// Each row takes 44 pixels (a 32 pixel label plus spacing), starting 25 pixels
				// down.
				rowTop += 44;

				NaviPage navPage = new NaviPage(label, picture, page);
				// _NaviPages keeps the order of sortedPages; refreshLinksState and ReplacePage
				// rely on that order.
				_NaviPages.Add(navPage);
			}
		}



		/// <summary>
		/// Metoda projde vsechny naviStranky a obnovi jejich stav
		/// </summary>
		public ValidationResult refreshLinksState(IWizardPage CurrentPage)
		{
			// Starting empty means the first page is never jumped over.
			string lastNextPageKey = string.Empty;
			ValidationResult valRes = new ValidationResult();

			foreach (NaviPage navPage in _NaviPages)
			{
				valRes = navPage.refreshNaviLinkState(CurrentPage, lastNextPageKey);
				// Only pages on the chain pass their NextPageKey on; a skipped page leaves the
				// expected key unchanged for the pages after it.
				if (navPage.NaviPageState != NaviPageStateEnum.JUMP_OVER)
				{
					lastNextPageKey = navPage.Page.NextPageKey;
				}
			}
			// The result of the last page's Validate, or a new ValidationResult when there are no
			// pages.
			return valRes;
		}


		/// <summary>
		/// A NOT_SET page was never current and never jumped over. It blocks completion unless it
		/// is an IWizardPageEmpty whose EmptyPage is true. Pages in the JUMP_OVER, VALID, ACTUAL
		/// and NOT_VALID states all pass.
		/// </summary>
		public bool AreAllPagesVisited()
		{
			foreach (NaviPage page in _NaviPages)
			{
				if (page.NaviPageState == NaviPageStateEnum.NOT_SET)
				{
					// pokud je stranka ssetovana na stav not set, ale neni validni, existuji dve moznosti
					// je to prazdna stranka, ktera je volitelna
				    if (page.Page is IWizardPageEmpty) 
					{ 
						if (!(page.Page as IWizardPageEmpty).EmptyPage)
						{
							return false;
						}					
					}
					
					// anebo je to skutecne stranka, ktera musi byt validni
					else
					{						
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Setting from designer , combination with Finish button.
		/// </summary>
		public bool IsToSave()
		{
			// True as soon as one page is VALID, whether it got there through refreshLinksState or
			// SetPageAsFinished.
			foreach (NaviPage page in _NaviPages)
			{
				if (page.NaviPageState == NaviPageStateEnum.VALID)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Swaps the page behind an existing row but keeps its label, picture, state and Activated
		/// flag. The index follows the order given to LinksPrepared, and an index outside the list
		/// throws.
		/// </summary>
		public void ReplacePage(int index, IWizardPage page)
		{
			_NaviPages[index].Page = page;
		}

		#endregion
		List<NaviPage> _NaviPages = new List<NaviPage>();

		public NaviPanel()
		{
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Matches by PageKey, not by reference, and returns the first match or null.
		/// </summary>
		private NaviPage findNaviPage(IWizardPage page)
		{
			for (int i = 0; i < _NaviPages.Count; i++)
			{
				if (_NaviPages[i].Page.PageKey == page.PageKey) return _NaviPages[i];
				
			}
			return null;
		}

		/// <summary>
		/// Does nothing when no row has the page's key.
		/// </summary>
		internal void SetPageAsFinished(IWizardPage page)
		{
			NaviPage naviPage = findNaviPage(page);
			if (naviPage != null)
			{
				naviPage.setAsValid();
			}
		}
	
	}
}
