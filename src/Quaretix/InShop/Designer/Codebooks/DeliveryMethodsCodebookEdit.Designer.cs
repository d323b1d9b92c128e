#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;

#endregion

namespace Quaretix.InShop.Designer.Codebooks
{
    public partial class DeliveryMethodsCodebookEdit : UserControl, IMasterEditControl
    {
        #region instance method

        private void CalculatePackingIntervals()
        {
            try
            {
                dgPackingIntervals.CancelEdit();
                if (ActualItemObject.PackingIntervals.Count > 0)
                {
                    ActualItemObject.PackingIntervals[0].Minimum = 0;
                    if (ActualItemObject.PackingIntervals[0].Maximum <= ActualItemObject.PackingIntervals[0].Minimum)
                        ActualItemObject.PackingIntervals[0].Maximum = ActualItemObject.PackingIntervals[0].Minimum + 1;
                    for (var i = 1; i <= ActualItemObject.PackingIntervals.Count - 1; i++)
                    {
                        if (ActualItemObject.PackingIntervals[i - 1].Maximum != ActualItemObject.PackingIntervals[i].Minimum)
                            ActualItemObject.PackingIntervals[i].Minimum = ActualItemObject.PackingIntervals[i - 1].Maximum;
                        if (ActualItemObject.PackingIntervals[i].Minimum >= ActualItemObject.PackingIntervals[i].Maximum)
                            ActualItemObject.PackingIntervals[i].Maximum = ActualItemObject.PackingIntervals[i].Minimum + 1;
                    }
                }
                dgPackingIntervals.Invalidate();
            }
            catch (System.Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        private void dgPostageIntervals_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Window;
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnRemovePostageInterval_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (dgPostageIntervals.SelectedCells.Count > 0)
                {
                    var i = dgPostageIntervals.SelectedCells[0].RowIndex;
                    if (i < ActualItemObject.PostageIntervals.Count - 1)
                    {
                        ActualItemObject.PostageIntervals.RemoveAt(i);
                        CalculateIntervals();
                        ShowPostageIntervals();
                        dgPostageIntervals.Invalidate();
                    }
                    dataChanged = true;
                    if (!IsEventsLocked()) masterEditForm.DataChanged();
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPostageIntervals_SelectionChanged(object sender, System.EventArgs e)
        {
            if (ActualItemObject == null) return;

            try
            {
                if (dgPostageIntervals.SelectedCells.Count > 0)
                {
                    var i = dgPostageIntervals.SelectedCells[0].RowIndex;
                    btnRemovePostageInterval.Enabled = i < ActualItemObject.PostageIntervals.Count - 1;
                    btnSetPostagePriceForCountries.Enabled = i >= 0 &&
                                                             i <= ActualItemObject.PostageIntervals.Count - 1;
                }
                else
                {
                    btnRemovePostageInterval.Enabled = false;
                    btnSetPostagePriceForCountries.Enabled = dgPostageIntervals.SelectedCells.Count > 0;
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnSetPostagePriceForCountries_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (
                    var wif = new WeightIntervals
                                  {
                                      Infrastructure = infrastructure,
                                      PostageInterval = ActualItemObject.PostageIntervals[dgPostageIntervals.SelectedCells[0].RowIndex],
                                      DisableIntervals = ActualItemObject.PostageIntervalsBy == 1
                                  }
                    )
                {
                    wif.PrepareData();
                    dgPostageIntervals.Invalidate();
                    if (wif.ShowDialog() == DialogResult.OK)
                    {
                        if (wif.PostageInterval.WeightIntervals.Count >= 1)
                        {
                            bool bUseWeightIntervals = false;
                            for (var i = 0; i <= wif.PostageInterval.WeightIntervals.Count - 1; i++)
                            {
                                if (wif.PostageInterval.WeightIntervals[i].DefaultPrice != int.MinValue ||
                                    wif.PostageInterval.WeightIntervals[i].DefaultPriceWithVAT != int.MinValue)
                                {
                                    bUseWeightIntervals = true;
                                    break;
                                }

                                if (wif.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries.Count > 0)
                                {
                                    for (var j = 0; j <= wif.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries.Count - 1; j++)
                                    {
                                        if (wif.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries[j].Price != int.MinValue ||
                                            wif.PostageInterval.WeightIntervals[i].WeightIntervalPriceToCountries[j].PriceWithVAT != int.MinValue)
                                        {
                                            bUseWeightIntervals = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            wif.PostageInterval.AlwaysUseLumpPrice = !bUseWeightIntervals;

                            if (!bUseWeightIntervals && wif.PostageInterval.WeightIntervals.Count == 1)
                                wif.PostageInterval.WeightIntervals.Clear();
                        }
                        else
                        {
                            wif.PostageInterval.AlwaysUseLumpPrice = true;
                        }

                        dataChanged = true;
                        if (!IsEventsLocked()) masterEditForm.DataChanged();
                    }
                }
                dgPostageIntervals.Invalidate();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region checklist

        private bool ContainsPaymentMethod(PaymentMethod method)
        {
            bool bResult;
            try
            {
                bResult = false;
                for (var i = 0; i <= ActualItemObject.PaymentDeliveryCombos.Count - 1; i++)
                    if (ActualItemObject.PaymentDeliveryCombos[i].IDPaymentMethod == method.IDPaymentMethod)
                    {
                        bResult = true;
                        break;
                    }
                return bResult;
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            return false;
        }

        private void ShowDeliveryCombos()
        {
            cbDeliveryCombos.HighlightedItems.Clear();
            cbDeliveryCombos.BeginUpdate();
            try
            {
                cbDeliveryCombos.Items.Clear();
                var pms = infrastructure.BusinessCore.GetPayments(false);
                foreach (PaymentMethod pm in pms)
                {
                    var i = cbDeliveryCombos.Items.Add(pm, ContainsPaymentMethod(pm));
                    if (!pm.UsageEnabled) cbDeliveryCombos.HighlightedItems.Add(i);
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            finally
            {
                cbDeliveryCombos.EndUpdate();
            }
        }

        private void cbDeliveryCombos_Format(object sender, ListControlConvertEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(((PaymentMethod)e.ListItem).Name))
                {
                    if (string.IsNullOrEmpty(((PaymentMethod)e.ListItem).ISObject.TextID))
                        e.Value = ((PaymentMethod)e.ListItem).UniqueID;
                    else
                        e.Value = ((PaymentMethod)e.ListItem).ISObject.TextID;
                }
                else
                {
                    e.Value = ((PaymentMethod)e.ListItem).Name;
                }
            }
            catch
            {
                e.Value = ((PaymentMethod)e.ListItem).ISObject.TextID;
            }
        }

        private void cbDeliveryCombos_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            try
            {
                if (e.NewValue == CheckState.Checked)
                {
                    ActualItemObject.AddPaymentMethod(cbDeliveryCombos.Items[e.Index] as PaymentMethod);
                }
                else
                {
                    ActualItemObject.RemovePaymentMethod(cbDeliveryCombos.Items[e.Index] as PaymentMethod);
                }
                dataChanged = true;
                if (!IsEventsLocked()) masterEditForm.DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        #endregion

        // PRIVATE STUFF

        private void cbDisable_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                chbDealer.Enabled = cbEnableUse.Checked;
                chbEndCustomer.Enabled = cbEnableUse.Checked;
                chbFirm.Enabled = cbEnableUse.Checked;
                if (!IsEventsLocked())
                {
                    ActualItemObject.UsageEnabled = cbEnableUse.Checked;
                    dataChanged = true;
                    masterEditForm.DataChanged();
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void tbDescription_Leave(object sender, System.EventArgs e)
        {
            try
            {
                if (actualItem == null)
                    return;
                tbDescription.Text = tbDescription.Text.Trim();
                var la = (LanguageAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID());
                if (la != null) la.Description = tbDescription.Text;
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #region Package
        private void ShowPostageIntervalsBy()
        {
            try
            {
                cbPostageIntervalsType.SelectedIndex = ActualItemObject.PostageIntervalsBy;
                ShowPostageIntervals();
            }
            catch (System.Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        private void ShowPackingIntervalsBy()
        {
            try
            {
                cbPackageIntervalsBy.SelectedIndex = ActualItemObject.PackingIntervalsBy;
                ShowPackingIntervals();
            }
            catch (System.Exception e)
            {
                ProtocolSender.Instance.LogException(e, infrastructure);
            }
        }

        private void SelectPackageVATRatesButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                List<BaseBusinessObject> list = CodebookHelper.ShowCodebookForSelection(false, new VATRatesCodebook(), infrastructure, null);
                if (list.Count == 1)
                {
                    ActualItemObject.PackingVATRate = (VATRate) list[0];
                    tbVATRate.Text = tbVATRate2.Text = ActualItemObject.PackingVATRate.Description;
                    dataChanged = true;
                    if (!IsEventsLocked()) masterEditForm.DataChanged();
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPackingIntervals_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = false;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.InfoText;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Info;

            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        private void dgPackingIntervals_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Window;
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        private void dgPackingIntervals_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    double tmp = 0;
                    bool bReset = false;

                    bReset = e.Value.ToString().Trim() == string.Empty;
                    if (bReset || double.TryParse(RemoveAlphabetFromString(e.Value.ToString()), out tmp))
                    {
                        var pi = ActualItemObject.PackingIntervals[e.RowIndex];
                        switch (e.ColumnIndex)
                        {
                            case 1: //maximum
                                if (!bReset)
                                {
                                    pi.Maximum = tmp;
                                    if (ActualItemObject.PackingIntervals.Count > 1) CalculatePackingIntervals();
                                }
                                break;
                            case 2: //without VAT
                                if (bReset) tmp = int.MinValue;
                                pi.LumpPrice = tmp;
                                break;
                            case 3: //with VAT
                                if (bReset) tmp = int.MinValue;
                                pi.LumpPriceWithVAT = tmp;
                                break;
                        }
                        e.ParsingApplied = true;
                        dataChanged = true;
                        if (!IsEventsLocked()) masterEditForm.DataChanged();
                    }
                    else
                    {
                        e.ParsingApplied = false;
                    }
                    dgPackingIntervals.Invalidate();
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }

        }

        private void dgPackingIntervals_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                var pi = ActualItemObject.PackingIntervals[e.RowIndex];
                var isInEditMode = dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode;
                switch (e.ColumnIndex)
                {
                    default:
                        e.Value = FormatPackingWeight(pi.Minimum);
                        break;
                    case 1:
                        if (!isInEditMode)
                        {
                            if ((pi.Maximum == double.MaxValue))
                            {
                                e.Value = infrastructure.LanguageManager.GetString(623);
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.MenuText;
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.MenuBar;
                            }
                            else
                            {
                                e.Value = FormatPackingWeight(pi.Maximum);
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = SystemColors.Window;
                            }
                        }
                        else e.Value = pi.Maximum.ToString();
                        break;
                    case 2:
                        if (!isInEditMode)
                        {
                            e.Value = FormatPrice(pi.LumpPrice, PackingCurrencySymbol);
                            if (pi.LumpPrice == int.MinValue)
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.GrayText;
                            else
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
                        }
                        else e.Value = (pi.LumpPrice == int.MinValue ? string.Empty : pi.LumpPrice.ToString());
                        break;
                    case 3:
                        if (!isInEditMode)
                        {
                            e.Value = FormatPrice(pi.LumpPriceWithVAT, PackingCurrencySymbol);
                            if (pi.LumpPriceWithVAT == int.MinValue)
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.GrayText;
                            else
                                dgPackingIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor = SystemColors.ControlText;
                        }
                        else e.Value = (pi.LumpPriceWithVAT == int.MinValue ? string.Empty : pi.LumpPriceWithVAT.ToString());
                        break;
                    case 4:
                        if (pi.SinglePackagePrice != int.MinValue ||
                            pi.SinglePackagePriceWithVAT != int.MinValue ||
                            pi.SingleUnitPrice != int.MinValue ||
                            pi.SingleUnitPriceWithVAT != int.MinValue)
                            e.Value = ilImages.Images[0];
                        else
                            e.Value = ilImages.Images[1];
                        break;
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPackingIntervals_SelectionChanged(object sender, System.EventArgs e)
        {
            if (actualItem == null) return;

            try
            {
                if (dgPackingIntervals.SelectedCells.Count > 0)
                {
                    var i = dgPackingIntervals.SelectedCells[0].RowIndex;
                    btnRemovePackingInterval.Enabled = i < ActualItemObject.PackingIntervals.Count - 1;
                }
                else
                {
                    btnRemovePackingInterval.Enabled = false;
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void ceLumpPrice_Leave(object sender, System.EventArgs e)
        {
            if (actualItem == null) return;

            try
            {
                PackingInterval i = null;
                if (ActualItemObject.PackingIntervals.Count > 1) ActualItemObject.PackingIntervals.ClearItems();
                if (ActualItemObject.PackingIntervals.Count == 0)
                    i = ActualItemObject.AddNewPackingInterval(0, double.MaxValue);
                else if (ActualItemObject.PackingIntervals.Count == 1) i = ActualItemObject.PackingIntervals[0];
                i.AlwaysUseLumpPrice = true;
                i.LumpPrice = ceLumpPrice.Value;
                i.LumpPriceWithVAT = ceLumpPriceWithVAT.Value;
                ActualItemObject.PackingLumpPrice = ceLumpPrice.Value;
                ActualItemObject.PackingLumpPriceWithVAT = ceLumpPriceWithVAT.Value;
                ActualItemObject.AlwaysUsePackingLumpPrice = true;
                dataChanged = true;
                if (!IsEventsLocked()) masterEditForm.DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void cbPackageIntervalsBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                ActualItemObject.PackingIntervalsBy = (short)cbPackageIntervalsBy.SelectedIndex;
                ShowPackingIntervals();
                dataChanged = true;
                if (!IsEventsLocked()) masterEditForm.DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void cbPackingPriceType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (cbPackingPriceType.SelectedIndex == 0)
                {
                    tcPacking.TabPages.Remove(tpPackingInterval);
                    if (tcPacking.TabPages.IndexOf(tpPackingLump) == -1) tcPacking.TabPages.Add(tpPackingLump);
                    ActualItemObject.AlwaysUsePackingLumpPrice = true;
                }
                else
                {
                    tcPacking.TabPages.Remove(tpPackingLump);
                    ShowPackingIntervalsBy();
                    if (tcPacking.TabPages.IndexOf(tpPackingInterval) == -1) tcPacking.TabPages.Add(tpPackingInterval);
                    ActualItemObject.AlwaysUsePackingLumpPrice = false;
                }
                tcPacking.SelectedIndex = 0;
                dataChanged = true;
                if (!IsEventsLocked()) masterEditForm.DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnAddPackingInterval_Click(object sender, System.EventArgs e)
        {
            try
            {
                double minimum = 0;

                if (ActualItemObject.PackingIntervals.Count > 1)
                    minimum = ActualItemObject.PackingIntervals[ActualItemObject.PackingIntervals.Count - 2].Maximum;
                var i = ActualItemObject.CreateNewPackingInterval();
                i.Minimum = minimum;
                i.Maximum = minimum + 1;
                i.LumpPrice = int.MinValue;
                i.LumpPriceWithVAT = int.MinValue;
                ActualItemObject.PackingIntervals.Insert(i, ActualItemObject.PackingIntervals.Count - 1);

                CalculatePackingIntervals();
                ShowPackingIntervals();
                dataChanged = true;
                if (!IsEventsLocked()) masterEditForm.DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnRemovePackingInterval_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (dgPackingIntervals.SelectedCells.Count > 0)
                {
                    var i = dgPackingIntervals.SelectedCells[0].RowIndex;
                    if (i < ActualItemObject.PackingIntervals.Count - 1)
                    {
                        ActualItemObject.PackingIntervals.RemoveAt(i);
                        CalculatePackingIntervals();
                        ShowPackingIntervals();
                        dgPackingIntervals.Invalidate();
                    }
                    dataChanged = true;
                    if (!IsEventsLocked()) masterEditForm.DataChanged();
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void btnSetPackingPrice_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (var pf = new SinglePackingPriceForm())
                {
                    var pi = ActualItemObject.PackingIntervals[dgPackingIntervals.SelectedCells[0].RowIndex];
                    pf.Infrastructure = infrastructure;

                    pf.SinglePackingPrice.Value = pi.SinglePackagePrice;
                    pf.SinglePackingPrice.UpdateValue();

                    pf.SinglePackingPriceVAT.Value = pi.SinglePackagePriceWithVAT;
                    pf.SinglePackingPriceVAT.UpdateValue();

                    pf.SingleUnitPrice.Value = pi.SingleUnitPrice;
                    pf.SingleUnitPrice.UpdateValue();

                    pf.SingleUnitPriceVAT.Value = pi.SingleUnitPriceWithVAT;
                    pf.SingleUnitPriceVAT.UpdateValue();

                    if (pf.ShowDialog() == DialogResult.OK)
                    {
                        pi.SinglePackagePrice = pf.SinglePackingPrice.Value;
                        pi.SinglePackagePriceWithVAT = pf.SinglePackingPriceVAT.Value;
                        pi.SingleUnitPrice = pf.SingleUnitPrice.Value;
                        pi.SingleUnitPriceWithVAT = pf.SingleUnitPriceVAT.Value;
                        dgPackingIntervals.Invalidate();

                        dataChanged = true;
                        if (!IsEventsLocked()) masterEditForm.DataChanged();
                    }
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        #endregion

        private void dgPostageIntervals_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                var pi = ActualItemObject.PostageIntervals[e.RowIndex];
                var isInEditMode = dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].IsInEditMode;
                switch (e.ColumnIndex)
                {
                    default:
                        e.Value = FormatWeight(pi.Minimum);
                        break;
                    case 1:
                        if (!isInEditMode)
                        {
                            if ((pi.Maximum == double.MaxValue))
                            {
                                e.Value = infrastructure.LanguageManager.GetString(623);
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.MenuText;
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor =
                                    SystemColors.MenuBar;
                            }
                            else
                            {
                                e.Value = FormatWeight(pi.Maximum);
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.ControlText;
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor =
                                    SystemColors.Window;
                            }
                        }
                        else e.Value = pi.Maximum.ToString();
                        break;
                    case 2:
                        if (!isInEditMode)
                        {
                            e.Value = FormatPrice(pi.DefaultPrice, PostageCurrencySymbol);
                            if (pi.DefaultPrice == int.MinValue)
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.GrayText;
                            else
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.ControlText;
                        }
                        else
                            e.Value = (pi.DefaultPrice == int.MinValue
                                           ? string.Empty
                                           : pi.DefaultPrice.ToString());
                        break;
                    case 3:
                        if (!isInEditMode)
                        {
                            e.Value = FormatPrice(pi.DefaultPriceWithVAT, PostageCurrencySymbol);
                            if (pi.DefaultPriceWithVAT == int.MinValue)
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.GrayText;
                            else
                                dgPostageIntervals.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.ForeColor =
                                    SystemColors.ControlText;
                        }
                        else
                            e.Value = (pi.DefaultPriceWithVAT == int.MinValue
                                           ? string.Empty
                                           : pi.DefaultPriceWithVAT.ToString());
                        break;
                    case 4:
                        if (pi.WeightIntervals.Count > 0) e.Value = ilImages.Images[0];
                        else e.Value = ilImages.Images[1];
                        break;
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void ceLumpPriceWithVAT_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void ceLumpPrice_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void cePostageLumpPrice_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void cePostageLumpPriceVAT_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                DataChanged();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void leMaxWeight_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!IsEventsLocked())
                {
                    if (ActualItemObject != null)
                    {
                        ActualItemObject.MaxWeight = ((CurrencyEdit) leMaxWeight).Value;

                        dataChanged = true;
                        masterEditForm.DataChanged();
                        DataChanged();
                    }
                    else
                        ProtocolSender.Instance.LogEvent(
                            "DeliveryMethodsCodebookEdit > leMaxWeight_TextChanged(object sender, EventArgs e) > ActualItemObject was NULL!", infrastructure);
                }
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        #endregion

        #region language attributes
        // LANGUAGE STUFF

        private void AddLangAttrs(Language lang)
        {
            try
            {
                (actualItem as DeliveryMethod).AddLanguageAttrs(lang);
                tbLangAttrs.RefreshLanguages((actualItem as DeliveryMethod).LanguageAttrs);
                tbLangAttrs.SelectLanguage(lang.IDLanguage);
                UpdateGUIData();
                leName.Focus();
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        #endregion
    }
}
