/*
 * Runs a mailing job as numbered steps reported through Next: it either completes a mailing or
 * sends one, with an optional preview first. Load sets the step count from the preview setting,
 * and ProcessAction walks those steps, sending each request through the DataTransporter passed to
 * the constructor. The preview dialog runs on its own STA thread and this method waits for it. Its
 * answer either cancels the run or turns the send into a test send to the recipients chosen in the
 * dialog.
 */
namespace Quaretix.InShop.DataExchange
{
  using Quaretix.InShop.DataTransfer;
  using System.Collections;
  using System.Threading;
  using System.Windows.Forms;

  public class MailingAction : BaseExchangeAction
  {
    private DataTransporter _Transfer;
    private UserData _UserData;

    protected override void Load()
    {
      // The count is 3 when a preview step comes before login and send, and 2 otherwise.
      _Count = _UserData.WithPreview ? 3 : 2;
      base.Load();
    }

    public MailingAction(DataTransporter Transfer, UserData UserData)
    {
      _Transfer = Transfer;
      _UserData = UserData;
    }

    protected override EnumFinishState ProcessAction()
    {
      bool testsend = false;
      string recipients = string.Empty;
      if (!_UserData.CompleteMailing)
      {
        //Nahled rozesilky + pripadne odeslani testovacich mailu
        if (_UserData.WithPreview)
        {
          Next(EnumAction.MAILINGPREVIEW.ToString(), 1, out _Cancel, EnumFinishState.None);
          PreviewForm preview = new PreviewForm();
          preview.Url = _UserData.ConfigTable.WWWAddress;
          // The dialog runs on its own thread marked STA, as Windows Forms dialogs need, and Join
          // blocks this action until the dialog closes.
          ThreadStart showformfunction = new ThreadStart(preview.ShowPreviewForm);
          Thread showformthread = new Thread(showformfunction);
          showformthread.SetApartmentState(ApartmentState.STA);
          showformthread.Start();
          showformthread.Join();

          // OnlyTest is only set when the dialog returned OK. A closed or declined preview
          // therefore leaves Result false, and the check below returns Canceled.
          if (preview.OnlyTest)
          {
            testsend = true;
            recipients = preview.TestRecipients;
          }

          if (!preview.Result)
            return EnumFinishState.Canceled;
        }

        //Vlastni rozesilka mailu
        Next(EnumAction.LOGIN.ToString(), 2, out _Cancel, EnumFinishState.Succeeded);

        _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SIMPLELOGIN, null);

        if (!testsend)
        {
          Next(EnumAction.SENDMAILING.ToString(), 3, out _Cancel, EnumFinishState.Succeeded);

          // A null AccountGroups sends the general mailing. Otherwise the groups go as the
          // accountgroups parameter of a personalized mailing.
          if (_UserData.AccountGroups == null)
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SENDMAILING, null);
          else
          {
            Hashtable table = new Hashtable();
            table["accountgroups"] = _UserData.AccountGroups;
            _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.SENDPERSONALIZEMAILING, table);
          }
        }
        else
        {
          Next(EnumAction.TESTSENDMAILING.ToString(), 3, out _Cancel, EnumFinishState.Succeeded);
          Hashtable table = new Hashtable();
          table.Add("recipients", recipients);
          _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.TESTSENDMAILING, table);
        }

        RunFinishSubAction(EnumFinishState.Succeeded);

        return EnumFinishState.Succeeded;
      }
      else
      {
        Next(EnumAction.COMPLETEMAILING.ToString(), 2, out _Cancel, EnumFinishState.None);

        _Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.COMPLETEMAILING, null);

        RunFinishSubAction(EnumFinishState.Succeeded);

        return EnumFinishState.Succeeded;
      }
    }


  }
}
