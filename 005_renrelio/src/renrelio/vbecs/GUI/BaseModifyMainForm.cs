/*
 * Supplies shared helpers for modification forms. It fills list views with antigen typings,
 * equipment and supplies, and shows candidate target blood products in either a combo box or a
 * text box. It opens the blood product edit dialog only for users allowed to edit blood products.
 * It also decides which expiration date a target unit may keep. Every list-filling method clears
 * its list first and resizes columns afterwards, so a repeated call replaces the rows rather than
 * appending to them. The expiration date method writes straight to the target unit's new unit and
 * records or clears an extension exception, so callers should treat its return value as the date
 * the unit now holds.
 */
using renrelio.vbecs.BOL;
using renrelio.vbecs.BOL.Models;
using renrelio.vbecs.BOL.Models.Modify;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI.common;
using renrelio.vbecs.GUI.controls;
using VBECS.Shared.Extensions;
using VBECS.Shared.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VBECS.Shared.AppServices;

namespace renrelio.vbecs.GUI
{
    public class BaseModifyMainForm : VbecsBaseForm
    {
        /// <summary>
        /// Rows are sorted by antigen type name. A Positive value of 1 shows "POS" and any other
        /// value, including 0, shows "NEG".
        /// </summary>
        protected void PopulateAntigenListview(ListView antigenListView, IList<GetAntigenTypingForConsistencyCheckDao> unitAnigens)
        {
            antigenListView.Items.Clear();

            foreach (var unitAntigen in unitAnigens.OrderBy(o => o.AntigenTypeName).ToList())
            {
                var item = new ListViewItem(unitAntigen.AntigenTypeName);
                item.SubItems.Add(unitAntigen.Positive == 1 ? "POS" : "NEG");
                antigenListView.Items.Add(item);
            }

            VbecsFunction.SetColumnWidths(antigenListView);
        }

        /// <summary>
        /// Each row's main text is left empty, so the serial number lands in the first subitem
        /// column. Rows start checked and carry the Equipment object in Tag for later retrieval.
        /// </summary>
        protected void PopulateEquipmentList(ListView equipmentListView, List<Equipment> selectedEquipment)
        {
            equipmentListView.Items.Clear();

            foreach (var equipment in selectedEquipment)
            {
                var item = new ListViewItem();
                item.Tag = equipment;
                item.Checked = true;
                item.SubItems.Add(equipment.SerialNumber);
                item.SubItems.Add(equipment.EquipmentName);
                item.SubItems.Add(equipment.ManufacturerName);
                item.SubItems.Add(equipment.LocalIdentifier);

                equipmentListView.Items.Add(item);
            }

            VbecsFunction.SetColumnWidths(equipmentListView);
        }

        protected void PopulateSingleSupply(ListView singleSupplyListView, Supply selectedSupply)
        {
            singleSupplyListView.Items.Clear();

            // A supply whose lot number equals string.Empty adds no row, leaving the list empty
            // after the clear.
            if (selectedSupply.LotNumber != string.Empty)
            {
                singleSupplyListView.Items.Add(CreateSupplyListViewItem(selectedSupply));
            }

            VbecsFunction.SetColumnWidths(singleSupplyListView);
        }

        /// <summary>
        /// Shared by the single-supply and multi-supply lists. The lot number is the row text, the
        /// row starts checked, and Tag holds the Supply object.
        /// </summary>
        private ListViewItem CreateSupplyListViewItem(Supply supply)
        {
            var item = new ListViewItem();
            item.Checked = true;
            item.Tag = supply;
            item.Text = supply.LotNumber;
            item.SubItems.Add(supply.SupplyName);
            item.SubItems.Add(supply.ManufacturerName);
            item.SubItems.Add(supply.LotExpirationDate.FormatDateString());

            return item;
        }

        protected void PopulateSupplies(ListView suppliesListView, List<Supply> selectedSupplies)
        {
            suppliesListView.Items.Clear();

            selectedSupplies.ForEach(x => suppliesListView.Items.Add(CreateSupplyListViewItem(x)));

            VbecsFunction.SetColumnWidths(suppliesListView);
        }


        protected void PopulateTargetProductSelection(Control targetProductControl, TextBox noTargetsBox,
            BaseTargetUnit targetUnit, IEnumerable<GetTargetProductsDao> targetProducts)
        {
            try
            {
                var distinctTargets = new List<DisplayableTargetProduct>();
                // Grouping by BloodProductGUID keeps only the first row for each product. For
                // example, three rows carrying two distinct GUIDs yield two entries, in the order
                // each GUID first appears.
                targetProducts.GroupBy(g => g.BloodProductGUID).Select(s => s.FirstOrDefault()).ToList().ForEach(
                    x => distinctTargets.Add(new DisplayableTargetProduct(targetUnit.NewUnit, x)));

                bool noTargetFoundForDisposition = distinctTargets.Count == 0;

                // Exactly one of the two controls is visible: the no-targets box when nothing was
                // found, otherwise the product control.
                noTargetsBox.Visible = noTargetFoundForDisposition;
                targetProductControl.Visible = !noTargetFoundForDisposition;

                // A combo box receives every candidate and selects the unit's current product. A
                // text box shows only the first candidate, and only when the unit already has a
                // non-empty target product GUID.
                if (targetProductControl is ComboBox)
                {
                    var targetProductCombobox = targetProductControl as ComboBox;
                    targetProductCombobox.Items.Clear();
                    targetProductCombobox.Items.AddRange(distinctTargets.ToArray());
                    SetTargetProductComboboxSelection(targetProductCombobox, targetUnit.TargetBloodProduct.BloodProductGuid);
                }
                else if (targetProductControl is TextBox)
                {
                    // Returning here avoids indexing an empty candidate list below.
                    if (noTargetFoundForDisposition) return;
                    targetProductControl.Text = string.Empty;
                    if (targetUnit.TargetBloodProduct.BloodProductGuid != Guid.Empty)
                        targetProductControl.Text = distinctTargets[0].DisplayTargetProduct;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown as an error marker on the product control instead of
                // propagating to the caller.
                errError.SetVbecsError(targetProductControl, ex.Message);
            }
        }

        /// <summary>
        /// Performs a linear search for the matching GUID. An empty GUID, or no match, leaves the
        /// index at -1, which clears the selection.
        /// </summary>
        private void SetTargetProductComboboxSelection(ComboBox targetProductCombobox, Guid targetBloodProductGuid)
        {
            var listIndex = -1;
            targetProductCombobox.Text = string.Empty;

            if (targetBloodProductGuid != Guid.Empty)
            {
                for (var i = 0; i < targetProductCombobox.Items.Count; i++)
                {
                    var targetItem = (DisplayableTargetProduct)targetProductCombobox.Items[i];
                    if (targetItem.BloodProductGuid != targetBloodProductGuid)
                        continue;
                    listIndex = i;
                    break;
                }
            }

            targetProductCombobox.SelectedIndex = listIndex;
        }

        /// <summary>
        /// The combo box displays items through ToString, so the formatted text is what the user
        /// sees.
        /// </summary>
        private class DisplayableTargetProduct
        {
            public DisplayableTargetProduct(BloodUnit targetUnit, ITargetProduct targetProduct)
            {
                BloodProductGuid = targetProduct.BloodProductGUID;
                // For CODABAR units the text is product code, donation type code and unit division
                // id run together, then " - " and the short name. Other barcode types use the
                // product's combined code and short name.
                if (targetUnit.BarcodeType == BarcodeType.CODABAR)
                    DisplayTargetProduct = targetProduct.ProductCode + targetUnit.DonationType.DonationTypeCode + targetUnit.UnitDivisionId + " - " + targetProduct.ProductShortName;
                else
                    DisplayTargetProduct = targetProduct.CodeAndShortName;
            }

            public string DisplayTargetProduct { get; }
            public Guid BloodProductGuid { get; }

            public override string ToString()
            {
                return DisplayTargetProduct;
            }
        }


        /// <summary>
        /// Returns false when the user lacks permission, when the connection cannot be made
        /// available, or when the dialog is already aborted. Returns true only when the dialog
        /// closes with OK.
        /// </summary>
        protected bool ActivateBloodProduct(Guid bloodProductGuid, LocalSupplier localSupplier, bool isCodabar)
        {
            if (!IsCurrentUserAuthorizedForFunction(FunctionCode.EditLicensureOrBloodProduct))
            {
                GuiMessenger.ShowMessageBox(StrRes.SysErrMsg.Common.InsufficientSecurityPrivileges("edit blood product information"));
                return false;
            }

            //Ensure the connection is available.
            if (!VistaLinkConnectionContext.Instance().VistaLinkBroker.EnsureConnectionIsAvailableInteractive(null)) { return false; } 

            var frmBloodProductEdit = new FrmBloodProductEdit(bloodProductGuid, localSupplier, isCodabar);
            // The result is checked before showing the dialog because the constructor alone can
            // already leave it set to Abort.
            if (frmBloodProductEdit.DialogResult == DialogResult.Abort)
                return false;

            frmBloodProductEdit.ShowDialogFromLockedParent(this, true);

            return frmBloodProductEdit.DialogResult == DialogResult.OK;
        }

        protected DateTime AllowedUnitExpirationDate(BaseTargetUnit targetUnit, DateTime desiredValue)
        {
            // An unchanged date returns at once, with no write and no change to exceptions.
            if (desiredValue == targetUnit.NewUnit.BloodUnitMedia.UnitExpirationDate)
                return desiredValue;
            // A date at or before the calculated target limit is accepted outright, and any
            // earlier extension exception is cleared.
            if (desiredValue <= targetUnit.CalculatedTargetExpirationDate)
            {
                targetUnit.NewUnit.BloodUnitMedia.UnitExpirationDate = desiredValue;
                targetUnit.ClearExpirationDateExtensionException();
                return desiredValue;
            }

            // Keeps the current date so it can be restored or returned if the extension is
            // refused.
            var expirationDate = targetUnit.NewUnit.BloodUnitMedia.UnitExpirationDate;

            if (BaseTargetUnit.CanUserExtendTargetUnitExpirationDate(ThisUser))
            {
                // The new date is written before the override dialog opens; a cancelled dialog
                // restores the old one.
                targetUnit.NewUnit.BloodUnitMedia.UnitExpirationDate = desiredValue;
                var dialog =
                    new DlgConfirmOverride(targetUnit.NewUnit,
                        StrRes.ValidMsg.UC026.BR21TargetDateRange(targetUnit.NewUnit.EyeReadableUnitId, targetUnit.NewUnit.ProductType.ProductTypeText).ResString);

                //Activate safe Security Override and result
                if (dialog.ShowDialogFromLockedParent(this, false) != DialogResult.OK)
                    return targetUnit.NewUnit.BloodUnitMedia.UnitExpirationDate = expirationDate;

                // An accepted override is recorded on the target unit as a Code11 exception,
                // carrying the dialog comment and the logon user name.
                var exceptionReport = new ExceptionReport(ExceptionType.Code11, dialog.Comment, LogonUser.LogonUserName);
                targetUnit.AddExpirationDateExtensionException(exceptionReport);
                return desiredValue;
            }
            else
            {
                // Without extension rights the user is only warned, and the previous date saved
                // above is returned unchanged.
                GuiMessenger.ShowMessageBox(StrRes.ValidMsg.UC026.BR28ExpirationDateOutOfRange(targetUnit.NewUnit.EyeReadableUnitId, targetUnit.NewUnit.ProductType.ProductTypeText));
            }
            return expirationDate;
        }
    }
}
