/*
 * Collects the settings for installing a new SQL Server instance: instance name, administrator
 * password, data-store name and a sharing flag. The instance-name box is filtered on every key
 * press and cleaned up again when focus leaves it. Text changes re-evaluate the wizard buttons, so
 * the last UpdateWizardButtons argument is true only while both name and password are non-empty.
 * GetNextPageIndex checks for a duplicate store and a strong password, and only then writes the
 * collected values into the wizard's internal parameters. Wizard and Infrastructure must be set
 * before the page is shown.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.ServiceProcess;
using Quaretix.InShop.Designer.Codebooks;
using Microsoft.SqlServer.Management.Smo;
using System.Runtime.CompilerServices;

namespace Quaretix.InShop.Designer.WizardPages
{
  public partial class WizardPage3 : UserControl, IWizardPage
  {
    const string DEFAULT_INSTANCE_NAME="INSHOPSERVER";
    const string STRONG_SA_PASSWORD="<SA_PASSWORD>";
    /// <summary>
    /// Characters refused as they are typed. Pasted text is not filtered here, but the Leave
    /// handler keeps only A–Z and 0–9 anyway.
    /// </summary>
    const string FORBIDDENCHARS=@"\,:;'&@";
    /// <summary>
    /// The list starts and ends with a space, so Contains(" " + name + " ") matches whole words
    /// only: "ADD" is found, "AD" is not.
    /// </summary>
    const string FORBIDDENWORDS=" ADD EXCEPT PERCENT ALL EXEC PLAN ALTER EXECUTE PRECISION AND EXISTS PRIMARY ANY EXIT PRINT AS FETCH PROC ASC FILE PROCEDUREAUTHORIZATION FILLFACTOR PUBLIC BACKUP FOR RAISERROR BEGIN FOREIGN READ BETWEEN FREETEXT READTEXT BREAK FREETEXTTABLE RECONFIGURE BROWSE FROM REFERENCES BULK FULL REPLICATION BY FUNCTIONRESTORE CASCADE GOTO RESTRICT CASE GRANT RETURN CHECK GROUP REVOKE CHECKPOINT HAVING RIGHT CLOSE HOLDLOCK ROLLBACK CLUSTERED IDENTITY ROWCOUNT COALESCE IDENTITY_INSERT ROWGUIDCOL COLLATEIDENTITYCOL RULE COLUMN IF SAVE COMMIT IN SCHEMA COMPUTE INDEX SELECT CONSTRAINT INNER SESSION_USER CONTAINS INSERT SET CONTAINSTABLE INTERSECT SETUSER CONTINUE INTO SHUTDOWN CONVERT ISSOME CREATE JOIN STATISTICS CROSS KEY SYSTEM_USER CURRENT KILL TABLE CURRENT_DATE LEFT TEXTSIZE CURRENT_TIME LIKE THEN CURRENT_TIMESTAMP LINENO TO CURRENT_USER LOAD TOP CURSOR NATIONALTRAN DATABASE NOCHECK TRANSACTION DBCC NONCLUSTERED TRIGGER DEALLOCATE NOT TRUNCATE DECLARE NULL TSEQUAL DEFAULT NULLIF UNION DELETE OF UNIQUE DENY OFF UPDATE DESC OFFSETS UPDATETEXT DISKON USE DISTINCT OPEN USER DISTRIBUTED OPENDATASOURCE VALUES DOUBLE OPENQUERY VARYING DROP OPENROWSET VIEW DUMMY OPENXML WAITFOR DUMP OPTION WHEN ELSE OR WHERE END ORDER WHILE ERRLVL OUTERWITH ESCAPE OVER WRITETEXT MSSQLSERVER ";

    public WizardPage3()
    {
      InitializeComponent();
    }

    #region IWizardPage Members

    private DesignerInfrastructure infrastructure;
    private Wizard wizard;

    public DesignerInfrastructure Infrastructure
    {
      get { return this.infrastructure; }
      set { this.infrastructure = value; }
    }

    public Wizard Wizard
    {
      get { return wizard; }
      set { wizard = value; }
    }

    public void PageShow(bool firstShow)
    {
      if (firstShow)
      {
        // Filled only on first show, so edits the user makes survive going back and forth.
        this.tbStoreName.Text = this.wizard.GetDefaultStoreName();
      }

      this.wizard.UpdateWizardButtons(true, true, this.tbInstanceName.Text != string.Empty && this.leAdminPassword.Text != string.Empty);
    }

    public void UpdateGUI()
    {
      this.lblInstanceName.Text = this.infrastructure.LanguageManager.GetString(1684);
      this.leAdminPassword.LabelText = this.infrastructure.LanguageManager.GetString(1685);
      this.lblInfo.Text = this.infrastructure.LanguageManager.GetString(1686);
      // Every UpdateGUI call resets both fields to their defaults, which raises TextChanged and
      // re-evaluates the buttons.
      this.tbInstanceName.Text = DEFAULT_INSTANCE_NAME;
      this.leAdminPassword.Text = STRONG_SA_PASSWORD;
      this.tbStoreName.LabelText = this.infrastructure.LanguageManager.GetString(2288); //Název datového skladu
      this.chbEnableStore.Text = this.infrastructure.LanguageManager.GetString(2621);
    }
    #endregion

    /// <summary>
    /// Comparisons ignore case. The password is rejected if it equals one of a few common words,
    /// the machine name or the user name, or if it is shorter than 8 characters. Otherwise it needs
    /// at least three of four character classes. For example, "Shop2024" has upper, lower and
    /// digit, so the count is 3 and it passes; "shopshop1" has lower and digit, so the count is 2
    /// and it fails.
    /// </summary>
    private bool IsStrongPassword(string pwd)
    {
      if (string.Compare("password", pwd, true) == 0 ||
          string.Compare("admin", pwd, true) == 0 ||
          string.Compare("administrator", pwd, true) == 0 ||
          string.Compare("sa", pwd, true) == 0 ||
          string.Compare("sysadmin", pwd, true) == 0 ||
          string.Compare(Environment.MachineName, pwd, true) == 0 ||
          string.Compare(Environment.UserName, pwd, true) == 0 ||
          pwd.Length < 8)
        return false;
      bool UpCaseFound = false;
      bool LowCaseFound = false;
      bool DigitFound = false;
      bool SpecCharFound = false;
      string UpCaseAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
      string LowCaseAlphabet = "abcdefghijklmnopqrstuvwxyz";
      string DigitAlphabet = "0123456789";
      // Only these characters count as special: a password whose only symbols are "_" or "?" gets
      // no credit for this class. Non-ASCII letters count in no class.
      string SpecCharAlphabet = "#%^.,!@$&*()-+";
      foreach (char c in pwd)
      {
        if (UpCaseAlphabet.IndexOf(c) > -1)
          UpCaseFound = true;
        if (LowCaseAlphabet.IndexOf(c) > -1)
          LowCaseFound = true;
        if (DigitAlphabet.IndexOf(c) > -1)
          DigitFound = true;
        if (SpecCharAlphabet.IndexOf(c) > -1)
          SpecCharFound = true;
      }
      int count = 0;
      if (UpCaseFound) count++;
      if (LowCaseFound) count++;
      if (DigitFound) count++;
      if (SpecCharFound) count++;
      return count >= 3; //povinna jsou alespon tri ze 4 pravidel
    }

    #region IWizardPage Members

    public int GetNextPageIndex(bool nextBottonPressed)
    {
      // Going back returns index 1 immediately, with no validation and nothing stored.
      if (!nextBottonPressed)
        return 1;

      // The duplicate-store check runs before the password check, and parameters are only stored
      // once both pass; a failed check stays on this page (2).
      Wizard.EnumDuplicateWareHouseReason reason;
      if (this.wizard.IsExistWareHouse(this.tbStoreName.Text, this.tbInstanceName.Text, string.Empty, true, out reason))
        return 2;

      if (!this.IsStrongPassword(this.leAdminPassword.Text))
      {
        // On a weak password the user is told, focus returns to the password box, and the wizard
        // stays on this page.
        StandardHTMLDialog.Show(
          this.Infrastructure.LanguageManager.GetString(1706),
          this.Infrastructure.LanguageManager.GetString(1707),
          MessageBoxButtons.OK,
          MessageBoxIcon.Hand,
          this.Infrastructure.LanguageManager);

        this.leAdminPassword.Focus();
        return 2;
      }

      this.Wizard.AddToInternalParameters("WA", true);
      this.Wizard.AddToInternalParameters("InstanceName", this.tbInstanceName.Text);
      // The server name combines the local machine with the instance, for example a machine "PC1"
      // and instance "INSHOP" give "PC1\INSHOP".
      this.Wizard.AddToInternalParameters("ServerName", Environment.MachineName + "\\" + this.tbInstanceName.Text);
      this.Wizard.AddToInternalParameters("EnableStore", this.chbEnableStore.Checked);
      // The login is always "sa", paired with the password entered on this page.
      this.Wizard.AddToInternalParameters("UID", "sa");
      this.Wizard.AddToInternalParameters("PWD", this.leAdminPassword.Text);
      this.Wizard.AddToInternalParameters("StoreName", this.tbStoreName.Text);
      return 7;
    }

    #endregion

    private void cbServers_Format(object sender, ListControlConvertEventArgs e)
    {
      e.Value = ((SQLServerInstanceInfo)e.ListItem).FullName;
    }

    private void leAdminPassword_TextChanged(object sender, EventArgs e)
    {
      // Shared by both text boxes, so changing either one re-runs the enable check for the last
      // UpdateWizardButtons argument.
      this.wizard.UpdateWizardButtons(true, true, this.tbInstanceName.Text != string.Empty && this.leAdminPassword.Text != string.Empty);
    }
    private void tbInstanceName_KeyPress(object sender, KeyPressEventArgs e)
    {
      string s = FORBIDDENCHARS;
      if (s.Contains(e.KeyChar.ToString()))
      {
        // Setting Handled drops the keystroke. Keys not in the list, including Backspace, pass
        // through.
        e.Handled = true;
      }
    }
    private void tbInstanceName_KeyUp(object sender, KeyEventArgs e)
    {

    }
    private void tbInstanceName_Leave(object sender, EventArgs e)
    {
      // The check uses the upper-cased name before any filtering. On a match the user is warned
      // and the box cleared, so the fallback below supplies the default name.
      if (FORBIDDENWORDS.Contains(" " + tbInstanceName.Text.ToUpper() + " "))
      {
        StandardHTMLDialog.Show(this.infrastructure.LanguageManager.GetString(0)
          , this.infrastructure.LanguageManager.GetString(3507)
          , MessageBoxButtons.OK
          , MessageBoxIcon.Asterisk);
        this.tbInstanceName.Text = string.Empty;
      }
      string s = this.tbInstanceName.Text.Trim();
      // Empty or whitespace-only input becomes DEFAULT_INSTANCE_NAME. Input that is not empty but
      // loses every character in the filter, such as "---", ends up empty.
      if (s == string.Empty)
        s = DEFAULT_INSTANCE_NAME;
      string s1 = string.Empty;

      foreach (char c in s)
      {
        // Only A–Z and 0–9 are kept: "SHOP-01" becomes "SHOP01".
        if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789".IndexOf(c) >= 0)
          s1 += c;
      }
      // Assigning the text raises TextChanged, which updates the wizard buttons again.
      this.tbInstanceName.Text = s1;
    }
  }
}
