/*
 * Opens a unit modification form for one blood unit. Run checks the arguments and looks up the
 * unit by ID in the current user's division. It then sets the static logon user and the shared
 * VistALink broker, and runs the form. The constructor builds the target unit from the unit and
 * its current expiration date, and loads the target products and local supplier. It fills four
 * list views and the target combo through the base form's Populate methods. _targetUnit is the
 * state the handlers share: the combo's selection sets its target product, the activate button
 * reads that product, and the expiration button passes the unit to AllowedUnitExpirationDate.
 */
using System;
using System.Collections.Generic;
using VBECS.Shared.AppServices;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.BOL.Models;
using renrelio.vbecs.BOL.Models.Modify;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL;
using renrelio.vbecs.GUI;
using VBECS.Shared.Services;

namespace vbecs.Examples
{
    /// <summary>
    /// A unit modification screen on BaseModifyMainForm: the unit's antigen typing, equipment, supplies and
    /// target products from the database, product activation and the new expiration date.
    /// </summary>
    internal class ModifyExample : BaseModifyMainForm
    {
        private readonly BaseTargetUnit _targetUnit;
        private readonly List<GetTargetProductsDao> _targets;
        private readonly LocalSupplier _supplier;
        private readonly ComboBox _cboTarget = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly TextBox _txtNoTargets = new TextBox { ReadOnly = true, Text = "No target products", Width = 300 };
        private readonly DateTimePicker _dtpExpiration = new DateTimePicker { Width = 200, Format = DateTimePickerFormat.Short };
        private readonly Label _lblStatus = new Label { AutoSize = true };

        internal static int Run(string[] args)
        {
            // args[0] is the "modify" verb from Program, so exactly three entries are needed:
            // verb, unit ID and user ID. Exit code 2 means usage and 1 means the unit was not
            // found.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: vbecs.Examples modify <unit id> <user id>");
                return 2;
            }
            // The division comes from the current VBECS user in the settings, not from the command
            // line; the same code is then given to LogonUser.
            string division = GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode;
            DataTable units = StoredProcedure.GetDataTable("dbo.spGetBloodUnitsByUnitId",
                new[] { new SqlParameter("@unitId", args[1]), new SqlParameter("@divisioncode", division) });
            if (units.Rows.Count == 0)
            {
                Console.Error.WriteLine("no unit {0} in division {1}", args[1], division);
                return 1;
            }
            // The static logon fields and the broker below are set before the form is constructed,
            // since the constructor already queries the database.
            LogonUser.LogonUserName = args[2];
            LogonUser.LogonUserDivisionCode = division;
            VistaLinkConnectionContext.Instance().VistaLinkBroker = new RpcBrokerInteractive();
            // Only the first matching row is used when the unit ID gives several.
            Application.Run(new ModifyExample(new BloodUnit((Guid)units.Rows[0]["BloodUnitGuid"])));
            return 0;
        }

        private ModifyExample(BloodUnit unit)
        {
            // The modification may keep the unit's own expiration date; a later one needs an override.
            _targetUnit = new BaseTargetUnit(unit, null, unit.BloodUnitMedia.UnitExpirationDate);
            // The list can hold the same product more than once; DistinctTargets collapses it when
            // a selection is looked up.
            _targets = GetTargetProductsDao.GetTargetProducts(unit.BloodProductGuid);
            _supplier = LocalSupplier.GetLocalSupplierOfBloodUnit(unit.BloodUnitGuid);
            vbecsLogo1.Title = string.Format("Modify unit {0} ({1})", unit.EyeReadableUnitId, unit.ProductType.ProductTypeText);
            Text = "VBECS - Modify Units (example)";
            ClientSize = new Size(760, 640);

            ListView antigens = NewListView("Antigen", "Result");
            ListView equipment = NewListView("", "Serial Number", "Equipment", "Manufacturer", "Local ID");
            ListView supply = NewListView("Lot Number", "Supply", "Manufacturer", "Lot Expiration");
            ListView supplies = NewListView("Lot Number", "Supply", "Manufacturer", "Lot Expiration");
            List<Supply> unitSupplies = Supply.GetSuppliesForBloodUnit(unit.BloodUnitGuid);
            PopulateAntigenListview(antigens, GetAntigenTypingForConsistencyCheckDao.GetAntigenTyping(unit.BloodUnitGuid));
            PopulateEquipmentList(equipment, Equipment.GetEquipmentForBloodUnit(unit.BloodUnitGuid));
            // With no supplies, an empty Supply is shown, so the single-supply call never gets
            // null.
            PopulateSingleSupply(supply, unitSupplies.FirstOrDefault() ?? new Supply());
            PopulateSupplies(supplies, unitSupplies);
            PopulateTargetProductSelection(_cboTarget, _txtNoTargets, _targetUnit, _targets);
            // The selected index is looked up in DistinctTargets, so item n of the combo must
            // correspond to the nth distinct product. Each selection replaces TargetBloodProduct
            // with a new BloodProduct that carries only that Guid.
            _cboTarget.SelectedIndexChanged += (sender, e) => _targetUnit.TargetBloodProduct =
                new BloodProduct { BloodProductGuid = DistinctTargets()[_cboTarget.SelectedIndex].BloodProductGUID };

            Button activate = new Button { Text = "Activate product", AutoSize = true };
            // With no selection, only a prompt is shown. Otherwise the chosen product is
            // activated, and the last argument is true only for Codabar-labelled units.
            activate.Click += (sender, e) => _lblStatus.Text = _cboTarget.SelectedIndex < 0 ? "Select a target product first." :
                "Activated: " + ActivateBloodProduct(_targetUnit.TargetBloodProduct.BloodProductGuid, _supplier, unit.BarcodeType == BarcodeType.CODABAR);
            _dtpExpiration.Value = unit.BloodUnitMedia.UnitExpirationDate;
            Button expire = new Button { Text = "Set expiration", AutoSize = true };
            expire.Click += (sender, e) =>
            {
                // The picked date is passed through AllowedUnitExpirationDate and the picker is
                // set to the date it returns. The label then reports whether the target unit now
                // holds an extension exception.
                _dtpExpiration.Value = AllowedUnitExpirationDate(_targetUnit, _dtpExpiration.Value);
                _lblStatus.Text = string.Format("Expiration {0:MM/dd/yyyy HH:mm}; extension exception: {1}", _dtpExpiration.Value,
                    _targetUnit.ExpirationDateExtensionException == null ? "none" : "recorded");
            };

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(8) };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Antigen typing", AutoSize = true }, antigens,
                new Label { Text = "Equipment", AutoSize = true }, equipment, new Label { Text = "Supply (first)", AutoSize = true }, supply,
                new Label { Text = "Supplies", AutoSize = true }, supplies, new Label { Text = "Target product", AutoSize = true }, _cboTarget, _txtNoTargets,
                activate, new Label { Text = "Expiration date", AutoSize = true }, _dtpExpiration, expire, _lblStatus });
            Controls.Add(panel);
            // Dock Fill takes the space left after the other docked controls only when the control
            // is docked last, and WinForms docks the front-most control last, so the panel is
            // brought to the front of the base form's controls.
            panel.BringToFront();
        }

        /// <summary>
        /// Keeps the first entry for each BloodProductGUID in first-seen order; for example,
        /// targets A, B, A give A, B.
        /// </summary>
        private List<GetTargetProductsDao> DistinctTargets()
        {
            return _targets.GroupBy(g => g.BloodProductGUID).Select(s => s.First()).ToList();
        }

        private static ListView NewListView(params string[] columns)
        {
            // An empty first header marks a checkbox list (only the equipment list here). At least
            // one column name is required, or columns[0] throws.
            ListView listView = new ListView { View = View.Details, CheckBoxes = columns[0] == "", Size = new Size(720, 70), FullRowSelect = true };
            foreach (string column in columns)
                listView.Columns.Add(column);
            return listView;
        }
    }
}
