/*
 * Runs one transfusion reaction workup as a sequence of saved stages. The constructor reads the
 * order, workup and lookup lists, then uses the workup's PartialSaveId to decide which pages to
 * show and which are editable. Each save calls the business object, then LoadInitialObjects to
 * read everything again and retake the lock. The implicated-unit panel writes into objects held in
 * _transfusionReactions and _implicatedUnitComments, but only while _patientTransfusion is set.
 * The crossmatch combos in pnlPreXM and pnlPostXM are built per unit, and their index matches the
 * unit's index in _implicatedTransfusionRecords.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI.controls;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// The transfusion reaction workup of one TRW order. Its steps (specimen, implicated units, symptoms,
    /// serologic tests) open one after another as each is saved; a saved step is shown read-only.
    /// </summary>
    public partial class FrmTransfusionReactionWorkup
    {
        /// <summary>
        /// LoadInitialObjects replaces this with a freshly read instance and carries over only its
        /// OrderedTestGuid.
        /// </summary>
        private OrderedTest _orderedTest;
        private PatientTransfusionReaction _patientTransfusionReaction;
        /// <summary>
        /// Starts as the workup's saved reactions. GetTransfusionReaction appends a new one for
        /// every unit loaded into the panel, even if that unit is never added to the list.
        /// </summary>
        private ArrayList _transfusionReactions;
        private TransfusionReaction _transfusionReaction;
        private PatientTransfusion _patientTransfusion;
        private ArrayList _patientTransfusions;
        /// <summary>
        /// Holds one BloodUnit per reaction, in the order the reactions were read. That index is
        /// also the row index of the crossmatch combos, and SaveTests pairs units and combos by it.
        /// </summary>
        private ArrayList _implicatedTransfusionRecords;
        private ArrayList _patientTransfusionReactionComments;
        /// <summary>
        /// Holds the TC and TB comments per unit, created blank on demand by GetUnitComment.
        /// LoadInitialObjects does not reset this list, so it keeps entries across saves.
        /// </summary>
        private ArrayList _implicatedUnitComments = new ArrayList();
        private ArrayList _hemolysisInspections;
        /// <summary>
        /// This and the next field point into _implicatedUnitComments for the unit in the panel.
        /// Both are null while no unit is loaded or while the panel is being filled.
        /// </summary>
        private PatientTransfusionComment _implicatedUnitClericalCheckComment;
        private PatientTransfusionComment _implicatedUnitBagNotReturnedComment;
        private DataTable _clericalCheckComments;
        private DataTable _bagNotReturnedComments;
        private DataTable _testComments;
        private ArrayList _patientSymptoms;
        /// <summary>
        /// Stays -1 when the symptom list has no entry named exactly "Other".
        /// </summary>
        private int _otherSymptomIndex;
        private bool _isSymptomCommentRequired;
        /// <summary>
        /// Starts empty and is handed to SaveSerologicTests unchanged by this code.
        /// </summary>
        private ArrayList _alWorkloadProcessIds = new ArrayList();
        /// <summary>
        /// Set by EnableImplicatedUnitControls to the opposite of its argument. It is read by the
        /// list's check handler and when a unit is loaded into the panel.
        /// </summary>
        private bool _implicatedUnitsReadOnly;
        /// <summary>
        /// Guards against re-entry: setting Checked inside the ItemChecked handler raises
        /// ItemChecked again.
        /// </summary>
        private bool _restoringCheck;

        /// <summary>
        /// Opens the workup of the TRW order, each saved step filled in and the next one open for entry.
        /// </summary>
        public FrmTransfusionReactionWorkup(OrderedTest orderedTest)
        {
            InitializeComponent();
            vbecsLogo1.Title = "Transfusion Reaction Workup";
            _orderedTest = orderedTest;
            // These buttons stay disabled until later handlers or stages enable them.
            btnUnitsOK.EnabledButton = false;
            btnFinalizePrint.EnabledButton = false;
            btnInvalidateTRW.EnabledButton = false;

            // Must run first, because everything below reads _patientTransfusionReaction.
            LoadInitialObjects();
            LoadLookupLists();

            // Setting these check boxes can raise their change handlers, which is one reason
            // IsDirty is reset at the end.
            cbPreSpecimenNotAvailable.Checked = _patientTransfusionReaction.PreSpecimenNotAvailableIndicator;
            cbPostSpecimenNotAvailable.Checked = _patientTransfusionReaction.PostSpecimenNotAvailableIndicator;
            // The specimen step stays open only while nothing has been saved. The >= comparisons
            // here and below rely on the stages being ordered by value: None, SpecimenSaved,
            // ImplicatedUnitListSaved, then later stages.
            EnableSpecimenControls(_patientTransfusionReaction.PartialSaveId == PatientTransfusionPartialSaveId.None);
            lblCompleteMessage1.Visible = _patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.SpecimenSaved;
            // For example, SpecimenSaved adds the units page open for entry.
            // ImplicatedUnitListSaved also loads the saved units and makes the list read-only.
            if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.SpecimenSaved)
            {
                AddTabPage(pageImplicatedUnits);
                // Clearing first leaves _patientTransfusion null, so EnableImplicatedUnitControls
                // keeps the detail panel disabled until a unit is loaded.
                ClearImplicatedUnit();
                if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.ImplicatedUnitListSaved)
                {
                    LoadSavedImplicatedUnits();
                    // After this call, any check mark the user changes on the saved list is put
                    // back by lvImplicatedUnits_ItemChecked.
                    EnableImplicatedUnitControls(false);
                    lblCompleteMessage2.Visible = true;
                }
                else
                {
                    EnableImplicatedUnitControls(true);
                }
            }
            PopulateSymptomsTab();
            PopulateSerologicTestsTab();

            // SetLocks sets LockingConflict inside LoadInitialObjects. On a conflict the data
            // stays on screen, but every step is disabled after it has been set up.
            if (LockController.LockingConflict)
            {
                EnableSpecimenControls(false);
                EnableImplicatedUnitControls(false);
                EnableSymptomsControls(false);
                EnableSerologicTestControls(false);
                GuiMessenger.ShowMessageBox(StrRes.SysErrMsg.Common.RecordLockedByAnotherUser());
            }
            // Reset last, because filling the controls above can raise handlers that set IsDirty;
            // a freshly opened form therefore starts clean.
            IsDirty = false;
        }

        /// <summary>
        /// Reads the order, the workup, the patient's transfusions, the saved units and comments again, and locks
        /// the order for this form (LockController.LockingConflict when another user holds it).
        /// </summary>
        private void LoadInitialObjects()
        {
            // The order is read again from its guid, so after a save the form works on the stored
            // state rather than on the instance it was given.
            _orderedTest = new OrderedTest(_orderedTest.OrderedTestGuid);
            _patientTransfusionReaction = new PatientTransfusionReaction(_orderedTest);
            _patientTransfusions = PatientTransfusion.GetPatientTransfusions(_orderedTest.Patient.PatientGuid);
            _transfusionReactions = _patientTransfusionReaction.GetTransfusionReactions();
            _implicatedTransfusionRecords = new ArrayList();
            // The units are read in the same order as the reactions, which keeps the two lists
            // aligned by index.
            foreach (TransfusionReaction transfusionReaction in _transfusionReactions)
            {
                _implicatedTransfusionRecords.Add(new BloodUnit(transfusionReaction.BloodUnitGuid));
            }
            _patientTransfusionReactionComments = _patientTransfusionReaction.GetPatientTransfusionComments();
            // The lock is taken again after every reload, and the callers check LockingConflict
            // right after this method.
            SetLocks(_orderedTest.OrderedTestGuid);
        }

        /// <summary>
        /// Fills the hemolysis, comment, symptom, user, rack and interpretation lists; each list's order is its combo's order.
        /// </summary>
        private void LoadLookupLists()
        {
            // Each inspection is an ArrayList: item [1] is shown in the combo, and item [0] is the
            // code compared with BagHemolysisInspectionCode. The combo index equals the list
            // index.
            _hemolysisInspections = PatientTransfusionReaction.GetHemolysisInspections();
            foreach (ArrayList hemolysisInspection in _hemolysisInspections)
            {
                cmbUnitHemolysis.Items.Add(hemolysisInspection[1]);
            }
            // The codes TC, TB and TS also serve as CommentCategoryCode values. Each table's row
            // order is its combo's item order, so a row index and a SelectedIndex are
            // interchangeable.
            _clericalCheckComments = CannedComment.GetCannedComments("TC");
            _bagNotReturnedComments = CannedComment.GetCannedComments("TB");
            _testComments = CannedComment.GetCannedComments("TS");
            AddItems(cmbBagComment, _clericalCheckComments, "CannedCommentText");
            AddItems(cmbBagNotReturnedComment, _bagNotReturnedComments, "CannedCommentText");
            AddItems(cmbTestComment, _testComments, "CannedCommentText");
            AddItems(cmbTestedBy, VbecsUser.GetVbecsUsers(LogonUser.LogonUserDivisionCode), "UserName");
            AddItems(cmbRack, Division.GetRacks(LogonUser.LogonUserDivisionCode), "RackName");
            _patientSymptoms = PatientTransfusionReaction.GetTransfusionReactionSymptoms();
            _otherSymptomIndex = -1;
            foreach (ArrayList symptom in _patientSymptoms)
            {
                int index = clbSymptoms.Items.Add(symptom[1]);
                // The match is exact and case-sensitive. If several entries are named "Other", the
                // last one wins.
                if ((string)symptom[1] == "Other")
                {
                    _otherSymptomIndex = index;
                }
            }
            LoadInterps();
        }

        /// <summary>
        /// Items are added one by one rather than data-bound, so an item's index is its row index
        /// in the table.
        /// </summary>
        private static void AddItems(ComboBox comboBox, DataTable table, string column)
        {
            foreach (DataRow row in table.Rows)
            {
                comboBox.Items.Add(row[column]);
            }
        }

        /// <summary>
        /// Shows the step's page (once) and brings it to the front.
        /// </summary>
        private void AddTabPage(TabPage page)
        {
            // The Contains check keeps repeated calls, such as a later save, from adding the page
            // twice.
            if (!tabWorkup.TabPages.Contains(page))
            {
                tabWorkup.TabPages.Add(page);
            }
            tabWorkup.SelectedTab = page;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A save met another row version: no step can be saved any more.
        /// </summary>
        private void ShowRowVersionViolation()
        {
            // The row-version flag is set on all four step buttons, not only on the step that
            // failed.
            btnSymptomsOK.RowVersionException = true;
            btnUnitsOK.RowVersionException = true;
            btnSpecimenOK.RowVersionException = true;
            btnTestsOK.RowVersionException = true;
            GuiMessenger.ShowMessageBox(StrRes.SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
        }

        #region Specimen

        /// <summary>
        /// The specimens' availability is entered once, before any other step of the workup is saved.
        /// </summary>
        private void EnableSpecimenControls(bool enable)
        {
            cbPreSpecimenNotAvailable.Enabled = enable;
            cbPostSpecimenNotAvailable.Enabled = enable;
            btnSpecimenOK.Enabled = enable;
            btnSpecimenOK.EnabledButton = enable;
        }

        private void SpecimenChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Saves the specimens' availability (creating the workup), then opens Implicated Units for entry.
        /// </summary>
        private void SaveSpecimen(object sender, EventArgs e)
        {
            // Any answer other than Yes cancels without touching the form.
            if (GuiMessenger.ShowMessageBox(StrRes.ConfMsg.Common.OKToSave("specimen")) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                using (new WaitCursor())
                {
                    // When the save returns false, the form is left unchanged, so the user can try
                    // again.
                    if (!_patientTransfusionReaction.SaveSpecimen(cbPreSpecimenNotAvailable.Checked, cbPostSpecimenNotAvailable.Checked, _orderedTest))
                    {
                        GuiMessenger.ShowMessageBox(StrRes.SysErrMsg.Common.DataNotSaved("specimen"));
                        return;
                    }

                    // The workup now exists, so it is read back and the lock is taken again before
                    // the next step opens.
                    LoadInitialObjects();
                    // On a lock conflict this returns before the step is closed. The using block
                    // still restores the cursor.
                    if (LockController.LockingConflict) return;

                    EnableSpecimenControls(false);
                    lblCompleteMessage1.Visible = true;
                    IsDirty = false;

                    AddTabPage(pageImplicatedUnits);
                    // Clear runs before Enable so that _patientTransfusion is null and the detail
                    // panel starts disabled.
                    ClearImplicatedUnit();
                    EnableImplicatedUnitControls(true);
                }
            }
            catch (RowVersionException)
            {
                ShowRowVersionViolation();
            }
        }

        #endregion

        #region Implicated Units

        private void ImplicatedUnitsIdentifiedChanged(object sender, EventArgs e)
        {
            EnableImplicatedUnitControls(true);
            // OK becomes available when "none identified" is chosen or at least one listed unit is
            // checked.
            btnUnitsOK.EnabledButton = rdoNoImplicatedUnitsIdentified.Checked || lvImplicatedUnits.CheckedItems.Count > 0;
            IsDirty = true;
        }

        /// <summary>
        /// Unit entry, the list and the detail panel work only while implicated units are being identified. A saved
        /// list stays selectable, to show each unit's details, but its check marks no longer change.
        /// </summary>
        private void EnableImplicatedUnitControls(bool enable)
        {
            _implicatedUnitsReadOnly = !enable;
            rdoImplicatedUnitsIdentified.Enabled = enable;
            rdoNoImplicatedUnitsIdentified.Enabled = enable;
            // Unit entry needs both an editable step and the "identified" radio. For example,
            // choosing "none identified" disables the unit ID box and Add Unit.
            bool identifying = enable && rdoImplicatedUnitsIdentified.Checked;
            txtUnitID.Enabled = identifying;
            btnAddUnit.Enabled = identifying;
            grpUnitDetails.Enabled = identifying && _patientTransfusion != null;
            // The list's enabled state ignores enable, which is why a saved list stays selectable.
            // It is disabled only when "none identified" is checked.
            lvImplicatedUnits.Enabled = !rdoNoImplicatedUnitsIdentified.Checked;
            btnUnitsOK.Enabled = enable;
        }

        /// <summary>
        /// A check mark changed on a saved list is put back.
        /// </summary>
        private void lvImplicatedUnits_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Example: the user unchecks a saved item, and Checked becomes false. This handler
            // sets it back to true, and the nested ItemChecked call sees _restoringCheck and does
            // nothing.
            if (_implicatedUnitsReadOnly && !_restoringCheck)
            {
                _restoringCheck = true;
                e.Item.Checked = !e.Item.Checked;
                _restoringCheck = false;
            }
        }

        /// <summary>
        /// A unit ID of one of the patient's transfusions loads that unit into the detail panel.
        /// </summary>
        private void txtUnitID_TextChanged(object sender, EventArgs e)
        {
            foreach (PatientTransfusion patientTransfusion in _patientTransfusions)
            {
                // The typed ID is trimmed and compared ignoring case. The guid test skips the unit
                // already loaded, so setting txtUnitID.Text inside LoadImplicatedUnit does not
                // load the same unit again.
                if (string.Equals(patientTransfusion.EyeReadableUnitId, txtUnitID.Text.Trim(), StringComparison.OrdinalIgnoreCase)
                    && (_patientTransfusion == null || _patientTransfusion.PatientTransfusionGuid != patientTransfusion.PatientTransfusionGuid))
                {
                    LoadImplicatedUnit(patientTransfusion);
                    return;
                }
            }
        }

        private void btnAddUnit_Click(object sender, EventArgs e)
        {
            // Add Unit is enabled only when CheckImplicatedUnitValid finds a unit loaded, so
            // _patientTransfusion is set here.
            AddImplicatedUnit(_patientTransfusion);
            IsDirty = true;
            // The panel is emptied so the next unit can be entered from a blank state.
            ClearImplicatedUnit();
        }

        /// <summary>
        /// Lists the unit, checked (or checks it again when it is listed already).
        /// </summary>
        private void AddImplicatedUnit(PatientTransfusion patientTransfusion)
        {
            // Units are matched by transfusion guid, so the same transfusion is never listed
            // twice; adding it again only checks it.
            ListViewItem item = FindListedUnit(patientTransfusion);
            if (item == null)
            {
                // This makes sure the unit has a reaction in _transfusionReactions before it is
                // listed.
                GetTransfusionReaction(patientTransfusion);
                // The columns are start, end, ABO/Rh, location and unit ID. The Tag holds the
                // transfusion that FindListedUnit compares.
                item = new ListViewItem(new[] { FormatDateTime(patientTransfusion.TransfusionStartDateTime), FormatDateTime(patientTransfusion.TransfusionEndDateTime),
                                                patientTransfusion.AboRh, patientTransfusion.TransfusionLocation, patientTransfusion.EyeReadableUnitId });
                item.Tag = patientTransfusion;
                lvImplicatedUnits.Items.Add(item);
            }
            item.Checked = true;
        }

        private static string FormatDateTime(DateTime? dateTime)
        {
            // A missing time gives an empty cell; otherwise the time is shown to the minute on a
            // 24-hour clock.
            return dateTime.HasValue ? dateTime.Value.ToString("yyyy-MM-dd HH:mm") : string.Empty;
        }

        private ListViewItem FindListedUnit(PatientTransfusion patientTransfusion)
        {
            foreach (ListViewItem item in lvImplicatedUnits.Items)
            {
                // Tag must hold a PatientTransfusion, as AddImplicatedUnit sets it; the cast fails
                // otherwise.
                if (((PatientTransfusion)item.Tag).PatientTransfusionGuid == patientTransfusion.PatientTransfusionGuid)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The unit's reaction in _transfusionReactions, added there if it has none yet.
        /// </summary>
        private TransfusionReaction GetTransfusionReaction(PatientTransfusion patientTransfusion)
        {
            // A reaction created here carries only the transfusion guid, so its other fields keep
            // the defaults of TransfusionReaction.
            foreach (TransfusionReaction transfusionReaction in _transfusionReactions)
            {
                if (transfusionReaction.PatientTransfusionGuid == patientTransfusion.PatientTransfusionGuid)
                {
                    return transfusionReaction;
                }
            }
            TransfusionReaction added = new TransfusionReaction(patientTransfusion.PatientTransfusionGuid);
            _transfusionReactions.Add(added);
            return added;
        }

        /// <summary>
        /// The unit's comment of the category in _implicatedUnitComments, added there (blank) if it has none yet.
        /// </summary>
        private PatientTransfusionComment GetUnitComment(PatientTransfusion patientTransfusion, string categoryCode)
        {
            foreach (PatientTransfusionComment comment in _implicatedUnitComments)
            {
                // The key is the transfusion guid plus the category. Entries are added only when
                // no match is found, so each pair has at most one comment.
                if (comment.PatientTransfusionGuid == patientTransfusion.PatientTransfusionGuid && comment.CommentCategoryCode == categoryCode)
                {
                    return comment;
                }
            }
            PatientTransfusionComment added = new PatientTransfusionComment(patientTransfusion.PatientTransfusionGuid, categoryCode);
            _implicatedUnitComments.Add(added);
            return added;
        }

        /// <summary>
        /// Shows the unit in the detail panel: a listed unit with its answers, any other unit blank.
        /// </summary>
        private void LoadImplicatedUnit(PatientTransfusion patientTransfusion)
        {
            // While the panel is filled, the change handlers leave the unit's objects alone.
            _patientTransfusion = null;
            _implicatedUnitClericalCheckComment = null;
            _implicatedUnitBagNotReturnedComment = null;
            // These lookups create the unit's reaction and comments if they do not exist, so the
            // steps below always have objects to read.
            _transfusionReaction = GetTransfusionReaction(patientTransfusion);
            PatientTransfusionComment clericalCheckComment = GetUnitComment(patientTransfusion, "TC");
            PatientTransfusionComment bagNotReturnedComment = GetUnitComment(patientTransfusion, "TB");
            bool listed = FindListedUnit(patientTransfusion) != null;
            // A unit that is not listed has its answers wiped. Example: unit X is loaded, Returned
            // is chosen, and Y is loaded without adding X. Loading X again clears its answers,
            // because X is not listed.
            if (!listed)
            {
                _transfusionReaction.BagReturnedIndicator = false;
                _transfusionReaction.BagHemolysisInspectionCode = string.Empty;
                clericalCheckComment.CannedCommentGuid = bagNotReturnedComment.CannedCommentGuid = Guid.Empty;
                clericalCheckComment.PatientTransfusionCommentText = bagNotReturnedComment.PatientTransfusionCommentText = string.Empty;
            }
            bool returned = _transfusionReaction.BagReturnedIndicator;
            bool clericalChecksOk = _transfusionReaction.BagClericalChecksOkIndicator;

            // Example: a listed unit with returned true and clericalChecksOk false checks Returned
            // and Check Fail. An unlisted unit checks none of the four radios.
            rdoBloodBagReturned.Checked = listed && returned;
            rdoBloodBagNotReturned.Checked = listed && !returned;
            rdoBagCheckOK.Checked = listed && returned && clericalChecksOk;
            rdoBagCheckFail.Checked = listed && returned && !clericalChecksOk;
            cmbUnitHemolysis.SelectedIndex = -1;
            // There is no break, so if several codes match the last one wins. No match leaves the
            // combo with no selection.
            for (int i = 0; i < _hemolysisInspections.Count; i++)
            {
                if (((ArrayList)_hemolysisInspections[i])[0].ToString() == _transfusionReaction.BagHemolysisInspectionCode)
                {
                    cmbUnitHemolysis.SelectedIndex = i;
                }
            }
            // A guid that matches no row gives -1, which shows no selection.
            cmbBagComment.SelectedIndex = IndexOfCannedComment(_clericalCheckComments, clericalCheckComment.CannedCommentGuid);
            txtBagComment.Text = clericalCheckComment.PatientTransfusionCommentText;
            cmbBagNotReturnedComment.SelectedIndex = IndexOfCannedComment(_bagNotReturnedComments, bagNotReturnedComment.CannedCommentGuid);
            txtBagNotReturnedComment.Text = bagNotReturnedComment.PatientTransfusionCommentText;

            // The unit and its comments are assigned only after the controls are filled. The
            // change handlers raised while filling saw null and did not write the displayed values
            // back.
            _implicatedUnitClericalCheckComment = clericalCheckComment;
            _implicatedUnitBagNotReturnedComment = bagNotReturnedComment;
            _patientTransfusion = patientTransfusion;
            // This raises txtUnitID_TextChanged, but that handler finds the same guid as
            // _patientTransfusion and does not reload.
            txtUnitID.Text = patientTransfusion.EyeReadableUnitId;
            // A read-only list lets a unit be viewed, but its details cannot be edited.
            grpUnitDetails.Enabled = !_implicatedUnitsReadOnly;
            // The comment handlers are called by hand so they run once more now that the unit and
            // its comments are set.
            BagClericalCheckCommentChanged(this, EventArgs.Empty);
            BagNotReturnedCommentChanged(this, EventArgs.Empty);
            CheckImplicatedUnitValid();
        }

        private static int IndexOfCannedComment(DataTable cannedComments, Guid cannedCommentGuid)
        {
            for (int i = 0; i < cannedComments.Rows.Count; i++)
            {
                // The cast expects a Guid in every row's CannedCommentGuid column. The returned
                // row index doubles as the combo index.
                if ((Guid)cannedComments.Rows[i]["CannedCommentGuid"] == cannedCommentGuid)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A returned bag is inspected (hemolysis, clerical checks); for a bag not returned a comment says why.
        /// </summary>
        private void BagReturnedChanged(object sender, EventArgs e)
        {
            // The indicator is written only when a unit is loaded and one radio is on. Clearing
            // both radios, as ClearImplicatedUnit does, leaves it unchanged.
            if (_patientTransfusion != null && (rdoBloodBagReturned.Checked || rdoBloodBagNotReturned.Checked))
            {
                _transfusionReaction.BagReturnedIndicator = rdoBloodBagReturned.Checked;
                IsDirty = true;
            }
            // The two groups follow the radios whether or not a unit is loaded.
            grpBagReturned.Enabled = rdoBloodBagReturned.Checked;
            grpBagNotReturned.Enabled = rdoBloodBagNotReturned.Checked;
            CheckImplicatedUnitValid();
        }

        /// <summary>
        /// Add Unit is available exactly when its tooltip finds nothing missing.
        /// </summary>
        private void CheckImplicatedUnitValid()
        {
            // A unit must be loaded and must have a blood unit guid before anything else counts.
            bool valid = _patientTransfusion != null && _patientTransfusion.BloodUnitGuid != Guid.Empty;
            if (rdoBloodBagReturned.Checked)
            {
                // Example: Returned with a hemolysis code and Check Fail, but the comment is OTHER
                // and the details are blank, stays invalid until details are typed. Check OK needs
                // no comment.
                valid = valid && _transfusionReaction.BagHemolysisInspectionCode.Length > 0
                        && (rdoBagCheckOK.Checked || (rdoBagCheckFail.Checked && IsCommentComplete(cmbBagComment, txtBagComment)));
            }
            else
            {
                // With neither radio checked, this branch requires Not Returned, so the unit is
                // invalid.
                valid = valid && rdoBloodBagNotReturned.Checked && IsCommentComplete(cmbBagNotReturnedComment, txtBagNotReturnedComment);
            }
            btnAddUnit.EnabledButton = valid;
        }

        /// <summary>
        /// A canned comment is chosen and, for OTHER, details are given.
        /// </summary>
        private bool IsCommentComplete(ComboBox cannedComment, TextBox details)
        {
            // Only the displayed text OTHER, in any case, demands details; any other chosen
            // comment is enough alone.
            return cannedComment.SelectedIndex > -1 && (cannedComment.Text.ToUpper() != "OTHER" || details.Text.Trim().Length > 0);
        }

        /// <summary>
        /// Empties the detail panel; no unit is loaded afterwards.
        /// </summary>
        private void ClearImplicatedUnit()
        {
            _patientTransfusion = null;
            _implicatedUnitClericalCheckComment = null;
            _implicatedUnitBagNotReturnedComment = null;
            // The radios are cleared while _transfusionReaction is still set: ClericalCheckChanged reads it.
            rdoBloodBagReturned.Checked = false;
            rdoBloodBagNotReturned.Checked = false;
            rdoBagCheckOK.Checked = false;
            rdoBagCheckFail.Checked = false;
            _transfusionReaction = null;
            // Clearing the ID raises TextChanged, which searches the transfusions with an empty
            // ID.
            txtUnitID.Text = string.Empty;
            cmbUnitHemolysis.SelectedIndex = -1;
            cmbBagComment.SelectedIndex = -1;
            cmbBagNotReturnedComment.SelectedIndex = -1;
            txtBagComment.Text = string.Empty;
            txtBagNotReturnedComment.Text = string.Empty;
            lblBagComment.Text = "Comment";
            lblBagDetails.Text = "Details";
            lblBagNotReturnedDetails.Text = "Details";
            lvImplicatedUnits.SelectedItems.Clear();
            grpUnitDetails.Enabled = false;
            // The radios are cleared and _patientTransfusion is null, so the check takes the else
            // branch, never reads the null _transfusionReaction, and disables Add Unit.
            CheckImplicatedUnitValid();
        }

        #endregion

        /// <summary>
        /// The symptom details, as a comment on the whole workup.
        /// </summary>
        private PatientTransfusionComment GetTransfusionComment(string categoryCode, Guid cannedCommentGuid, string text)
        {
            // SaveTests uses this for the TS test comment. The empty transfusion guid ties the
            // comment to the workup rather than to one unit.
            PatientTransfusionComment comment = new PatientTransfusionComment(Guid.Empty, categoryCode);
            comment.CannedCommentGuid = cannedCommentGuid;
            comment.PatientTransfusionCommentText = text;
            return comment;
        }

        #region Serologic Tests

        private void LoadInterps()
        {
            // Items are cleared first, so a second call does not duplicate them. Saved values are
            // matched by text, so the order affects only what is shown.
            SetItems(new[] { cmbPreABOInterp, cmbPostABOInterp }, "A", "B", "AB", "O");
            SetItems(new[] { cmbPreRhInterp, cmbPostRhInterp }, "Pos", "Neg");
            SetItems(new[] { cmbPreABSInterp, cmbPostABSInterp, cmbPreDATInterp, cmbPostDATInterp }, "Neg", "Pos");
        }

        private static void SetItems(ComboBox[] comboBoxes, params object[] items)
        {
            foreach (ComboBox comboBox in comboBoxes)
            {
                comboBox.Items.Clear();
                comboBox.Items.AddRange(items);
            }
        }

        /// <summary>
        /// One crossmatch row per implicated unit: its unit ID, then the pre- and post-transfusion interpretation.
        /// </summary>
        private void DisplaySerologicTestsForImplicatedUnits(ArrayList implicatedUnits)
        {
            // The rows are rebuilt from scratch. Each unit's combo index in both panels equals its
            // index in implicatedUnits.
            pnlXMLabels.Controls.Clear();
            pnlPreXM.Controls.Clear();
            pnlPostXM.Controls.Clear();
            int top = 0;
            foreach (BloodUnit implicatedUnit in implicatedUnits)
            {
                Label unitId = new Label();
                unitId.AutoSize = true;
                unitId.Location = new Point(0, top + 3);
                unitId.Text = implicatedUnit.EyeReadableUnitId;
                pnlXMLabels.Controls.Add(unitId);
                pnlPreXM.Controls.Add(NewCrossmatchInterp(top));
                pnlPostXM.Controls.Add(NewCrossmatchInterp(top));
                // Rows are 26 pixels apart, so three units sit at tops 0, 26 and 52. Each label is
                // 3 pixels lower to line up with its combo's text.
                top += 26;
            }
        }

        private static ComboBox NewCrossmatchInterp(int top)
        {
            ComboBox interp = new ComboBox();
            // DropDownList allows only the two listed values, and SelectedItem stays null until
            // one is chosen.
            interp.DropDownStyle = ComboBoxStyle.DropDownList;
            interp.Location = new Point(0, top);
            interp.Width = 130;
            interp.Items.AddRange(new object[] { "Compatible", "Incompatible" });
            return interp;
        }

        /// <summary>
        /// The specimen tests: each test's name, its check box and its pre- and post-transfusion interpretation.
        /// </summary>
        private (string TestName, CheckBox Test, ComboBox Pre, ComboBox Post)[] SpecimenTests()
        {
            // ABO and Rh share cbABORh, so one check box saves two tests. LoadSavedTestInterps
            // finds entries by TestName.
            return new[]
            {
                ("ABO", cbABORh, cmbPreABOInterp, cmbPostABOInterp), ("Rh", cbABORh, cmbPreRhInterp, cmbPostRhInterp),
                ("ABS", cbABS, cmbPreABSInterp, cmbPostABSInterp), ("DAT", cbDAT, cmbPreDATInterp, cmbPostDATInterp),
            };
        }

        /// <summary>
        /// The implicated unit's row of crossmatch interpretations (its index in _implicatedTransfusionRecords).
        /// </summary>
        private int IndexOfImplicatedUnit(Guid bloodUnitGuid)
        {
            // FindIndex returns -1 when no implicated unit has the guid.
            return _implicatedTransfusionRecords.Cast<BloodUnit>().ToList().FindIndex(unit => unit.BloodUnitGuid == bloodUnitGuid);
        }

        /// <summary>
        /// Shows the saved results: the checked tests with their interpretations, who tested them when and on what, the comment.
        /// </summary>
        private void LoadSavedTestInterps()
        {
            // All tests are unchecked first, so only saved tests end up checked.
            cbABORh.Checked = false;
            cbABS.Checked = false;
            cbDAT.Checked = false;
            cbXM.Checked = false;
            foreach (TransfusionReactionTest test in _patientTransfusionReaction.GetSerologicTests())
            {
                // The testing details are written for every saved test, so the screen shows the
                // values of the last one read.
                dtpDateTested.Value = test.TestDate;
                cmbTestedBy.Text = test.TestedBy;
                cmbRack.Text = test.RackName;
                cbAutomatedInstrument.Checked = test.InstrumentName != null;
                txtInstrumentName.Text = test.InstrumentName;
                ComboBox pre, post;
                // An empty blood unit guid marks a specimen test; any other guid is the crossmatch
                // of that unit.
                if (test.BloodUnitGuid == Guid.Empty)
                {
                    CheckBox checkBox;
                    (_, checkBox, pre, post) = SpecimenTests().First(specimenTest => specimenTest.TestName == test.TestName);
                    checkBox.Checked = true;
                }
                else
                {
                    int index = IndexOfImplicatedUnit(test.BloodUnitGuid);
                    cbXM.Checked = true;
                    // This relies on the crossmatch panels having been built from
                    // _implicatedTransfusionRecords in the same order.
                    pre = (ComboBox)pnlPreXM.Controls[index];
                    post = (ComboBox)pnlPostXM.Controls[index];
                }
                // A null interpretation becomes "", which is not an item, so IndexOf returns -1
                // and nothing is selected.
                pre.SelectedIndex = pre.Items.IndexOf(test.PreTransfusionInterp ?? "");
                post.SelectedIndex = post.Items.IndexOf(test.PostTransfusionInterp ?? "");
            }
            foreach (PatientTransfusionComment comment in _patientTransfusionReactionComments)
            {
                // Only TS comments apply here; if several exist, the last one sets the combo and
                // text.
                if (comment.CommentCategoryCode == "TS")
                {
                    cmbTestComment.SelectedIndex = IndexOfCannedComment(_testComments, comment.CannedCommentGuid);
                    txtTestDetails.Text = comment.PatientTransfusionCommentText;
                }
            }
        }

        private void TestChecked(object sender, EventArgs e)
        {
            // This recomputes every test's enabled state from all the check boxes, not only from
            // the one that changed.
            EnableTestingDetailsControls(true);
            IsDirty = true;
        }

        private void cbAutomatedInstrument_CheckedChanged(object sender, EventArgs e)
        {
            // The instrument name can be edited only before the workup is complete, and only while
            // the box is checked.
            grpAutomatedInstrument.Enabled = _patientTransfusionReaction.PartialSaveId < PatientTransfusionPartialSaveId.Complete && cbAutomatedInstrument.Checked;
        }

        /// <summary>
        /// A test as entered: its chosen interpretations (null when none is chosen) and the testing details.
        /// </summary>
        private TransfusionReactionTest NewTest(string testName, Guid bloodUnitGuid, ComboBox pre, ComboBox post)
        {
            TransfusionReactionTest test = new TransfusionReactionTest(testName, bloodUnitGuid);
            // With nothing chosen, SelectedItem is null, and the test carries a null
            // interpretation.
            test.PreTransfusionInterp = (string)pre.SelectedItem;
            test.PostTransfusionInterp = (string)post.SelectedItem;
            test.TestDate = dtpDateTested.Value;
            test.TestedBy = cmbTestedBy.Text;
            // An empty rack is stored as null; the instrument is null whenever the box is
            // unchecked.
            test.RackName = cmbRack.Text.Length > 0 ? cmbRack.Text : null;
            test.InstrumentName = cbAutomatedInstrument.Checked ? txtInstrumentName.Text : null;
            return test;
        }

        /// <summary>
        /// Saves the checked tests (the crossmatch of each implicated unit) and the comment, which completes the workup.
        /// </summary>
        private void SaveTests(object sender, EventArgs e)
        {
            if (GuiMessenger.ShowMessageBox(StrRes.ConfMsg.Common.OKToSave("serologic test")) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                using (new WaitCursor())
                {
                    ArrayList specimenTests = new ArrayList();
                    // Only checked tests are saved; checking ABO/Rh adds two entries.
                    foreach (var specimenTest in SpecimenTests().Where(specimenTest => specimenTest.Test.Checked))
                    {
                        specimenTests.Add(NewTest(specimenTest.TestName, Guid.Empty, specimenTest.Pre, specimenTest.Post));
                    }
                    ArrayList unitTests = new ArrayList();
                    // cbXM.Checked is part of the loop condition, so an unchecked crossmatch gives
                    // an empty list. Otherwise unit i uses combo row i.
                    for (int i = 0; cbXM.Checked && i < _implicatedTransfusionRecords.Count; i++)
                    {
                        unitTests.Add(NewTest("XM", ((BloodUnit)_implicatedTransfusionRecords[i]).BloodUnitGuid, (ComboBox)pnlPreXM.Controls[i], (ComboBox)pnlPostXM.Controls[i]));
                    }
                    // The combo index maps back to the same row of _testComments, and no selection
                    // gives Guid.Empty.
                    Guid cannedComment = cmbTestComment.SelectedIndex > -1 ? (Guid)_testComments.Rows[cmbTestComment.SelectedIndex]["CannedCommentGuid"] : Guid.Empty;
                    // One TS comment is always sent, even when it is blank.
                    ArrayList testComments = new ArrayList { GetTransfusionComment("TS", cannedComment, txtTestDetails.Text) };

                    if (!_patientTransfusionReaction.SaveSerologicTests(specimenTests, unitTests, testComments, _orderedTest, null, _alWorkloadProcessIds))
                    {
                        GuiMessenger.ShowMessageBox(StrRes.SysErrMsg.Common.DataNotSaved("serologic tests"));
                        return;
                    }

                    // After a save, the workup is read back and the tab is refilled from the
                    // stored results.
                    LoadInitialObjects();
                    if (LockController.LockingConflict) return;

                    PopulateSerologicTestsTab();
                    IsDirty = false;
                }
            }
            catch (RowVersionException)
            {
                ShowRowVersionViolation();
            }
        }

        /// <summary>
        /// Prints the completed workup (report TransfusionReactionWorkup): the patient and specimen, the implicated units,
        /// the symptoms and the serologic tests.
        /// </summary>
        private void btnFinalizePrint_Click(object sender, EventArgs e)
        {
            using (VbecsReportViewer viewer = new VbecsReportViewer())
            {
                // The report definition is an embedded resource of Reports.dll in the
                // application's base directory.
                Assembly reports = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports.dll"));
                viewer.LocalReport.LoadReportDefinition(reports.GetManifestResourceStream("veldania.med.vbecs.reports.TransfusionReactionWorkup.TransfusionReactionWorkup.rdlc"));
                viewer.LocalReport.DataSources.Add(new ReportDataSource { Name = "ReportHeaderDataSet", Value = VbecsReport.GetReportHeader(ThisUser.UserName).Tables[0] });
                DataSet workup = _patientTransfusionReaction.GetWorkupReport();
                // The data sets are bound by position: table i of GetWorkupReport becomes
                // dataSets[i]. For example, Tables[2] feeds SymptomsDataSet.
                string[] dataSets = { "WorkupDataSet", "UnitsDataSet", "SymptomsDataSet", "TestsDataSet", "CommentsDataSet" };
                for (int i = 0; i < dataSets.Length; i++)
                {
                    viewer.LocalReport.DataSources.Add(new ReportDataSource { Name = dataSets[i], Value = workup.Tables[i] });
                }
                viewer.RefreshReport();
                // Printing goes through the viewer's dialog, and the viewer is disposed when the
                // using block ends.
                viewer.PrintDialog();
            }
        }

        /// <summary>
        /// Each test's interpretations can be entered only while its test is checked.
        /// </summary>
        private void EnableTestingDetailsControls(bool enable)
        {
            // ABO and Rh panels both follow cbABORh; the crossmatch panels follow cbXM.
            pnlABO.Enabled = enable && cbABORh.Checked;
            pnlRh.Enabled = enable && cbABORh.Checked;
            cmbPreABSInterp.Enabled = enable && cbABS.Checked;
            cmbPostABSInterp.Enabled = enable && cbABS.Checked;
            cmbPreDATInterp.Enabled = enable && cbDAT.Checked;
            cmbPostDATInterp.Enabled = enable && cbDAT.Checked;
            pnlPreXM.Enabled = enable && cbXM.Checked;
            pnlPostXM.Enabled = enable && cbXM.Checked;
        }

        #endregion
    }
}
