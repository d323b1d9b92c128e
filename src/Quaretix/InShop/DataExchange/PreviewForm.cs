/*
 * Creates the preview dialog by type name from the MailingPreview assembly, shows it modally for
 * Url and copies its outcome into public fields. This lets a caller run ShowPreviewForm on another
 * thread and read the fields after that thread ends.
 */
namespace Quaretix.InShop.DataExchange
{
	using System;
	using System.Runtime.Remoting;
	using System.Windows.Forms;

  public class PreviewForm
	{
    public string Url;
    public bool Result = false;
    public bool OnlyTest = false;
    public string TestRecipients = String.Empty;

    public void ShowPreviewForm()
    {
      IMailingPreviewForm formPreview = null;
      ObjectHandle Handle = Activator.CreateInstance("MailingPreview","Quaretix.InShop.DataExchange.MailingPreviewForm");
      if (Handle != null)
        formPreview = Handle.Unwrap() as IMailingPreviewForm;

      formPreview.ShopUrl = Url;
      if (DialogResult.OK == formPreview.ShowDialog())
      {
        Result = true;
        if (formPreview.OnlyTest == true)
          {
          OnlyTest = true;
          TestRecipients = formPreview.TestRecipients;
          }
      }
    }

	}
}
