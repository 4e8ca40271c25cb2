/*
 * Drives three stages of a transfusion reaction workup form: choosing the implicated blood units,
 * recording the patient's symptoms, and opening the serologic tests tab. Each stage has handlers
 * that keep its OK button's enabled state and its hover tooltip in step with what has been
 * entered, and a save method that asks for confirmation, calls the matching save on
 * _patientTransfusionReaction, reloads through LoadInitialObjects and then adds and fills the next
 * tab. The reaction's PartialSaveId decides whether a tab is shown read-only with saved values,
 * shown editable and reset, or not added. A RowVersionException from any save flags all four OK
 * buttons and shows a message instead of moving on.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI.controls;

namespace renrelio.vbecs.GUI
{
    /// <summary>
    /// Summary description for FrmTransfusionReactionWorkup.
    /// </summary>
    public partial class FrmTransfusionReactionWorkup : renrelio.vbecs.GUI.VbecsBaseForm
    {
        #region Implicated Units

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still holds the old set.
        /// Checked items are drawn in normal text and unchecked ones greyed.
        /// </summary>
        private void lvImplicatedUnits_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            ListViewItem lvi = lvImplicatedUnits.Items[e.Index];
            if (e.NewValue == CheckState.Checked)
            {
                lvi.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            }
            else
            {
                lvi.ForeColor = Color.FromKnownColor(KnownColor.GrayText);
            }

            // The OK button stays enabled if this item is being checked, or if more than one item
            // was checked before, so at least one remains after this uncheck. Example: two
            // checked, one unchecked gives a count of 2, which is over 1, so the button stays on;
            // one checked and then unchecked gives 1, so it turns off.
            if (e.NewValue == CheckState.Checked || lvImplicatedUnits.CheckedItems.Count > 1)
            {
                btnUnitsOK.EnabledButton = true;
            }
            else
            {
                btnUnitsOK.EnabledButton = false;
            }
        }

        /// <summary>
        /// Restores the unit list from saved records: any saved implicated unit selects the
        /// "identified" radio button, and none selects "not identified".
        /// </summary>
        private void LoadSavedImplicatedUnits()
        {
            if (_implicatedTransfusionRecords != null && _implicatedTransfusionRecords.Count > 0)
            {
                rdoImplicatedUnitsIdentified.Checked = true;

                foreach (renrelio.vbecs.BOL.BloodUnit implicatedUnit in _implicatedTransfusionRecords)
                {
                    foreach (renrelio.vbecs.BOL.PatientTransfusion patientTransfusion in _patientTransfusions)
                    {
                        // Matches a saved unit to the patient's transfusion by BloodUnitGuid and
                        // stops at the first match, so one unit yields at most one entry in the
                        // list.
                        if (patientTransfusion.BloodUnitGuid == implicatedUnit.BloodUnitGuid)
                        {
                            // Reaction comments tied to this transfusion are copied into
                            // _implicatedUnitComments, where SaveImplicatedUnits later looks for
                            // them.
                            foreach (PatientTransfusionComment comment in _patientTransfusionReactionComments)
                            {
                                if (comment.PatientTransfusionGuid == patientTransfusion.PatientTransfusionGuid)
                                {
                                    _implicatedUnitComments.Add(comment);
                                }
                            }

                            AddImplicatedUnit(patientTransfusion);
                            break;
                        }
                    }
                }
            }
            else
            {
                rdoNoImplicatedUnitsIdentified.Checked = true;
            }
        }

        private void cmbUnitHemolysis_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_patientTransfusion != null && _transfusionReaction != null)
            {
                // Each entry of _hemolysisInspections is an ArrayList whose element 0 is the
                // inspection code. The entry is picked by the combo's position, so both must be in
                // the same order.
                if (cmbUnitHemolysis.SelectedIndex > -1)
                {
                    _transfusionReaction.BagHemolysisInspectionCode = ((ArrayList)_hemolysisInspections[cmbUnitHemolysis.SelectedIndex])[0].ToString();
                }
                else
                {
                    // An empty code means no hemolysis result, which the Add Unit tooltip reports
                    // as a missing hemolysis entry.
                    _transfusionReaction.BagHemolysisInspectionCode = "";
                }
            }
            CheckImplicatedUnitValid();
        }

        /// <summary>
        /// A failed clerical check adds an asterisk to the comment label to mark the comment as
        /// required. If neither radio button is checked, the indicator is left as it was and only
        /// validation runs.
        /// </summary>
        private void ClericalCheckChanged(object sender, System.EventArgs e)
        {
            if (rdoBagCheckOK.Checked)
            {
                _transfusionReaction.BagClericalChecksOkIndicator = true;
                IsDirty = true;
                lblBagComment.Text = "Comment";
            }
            else if (rdoBagCheckFail.Checked)
            {
                _transfusionReaction.BagClericalChecksOkIndicator = false;
                IsDirty = true;
                lblBagComment.Text = "Comment*";
            }
            CheckImplicatedUnitValid();
        }

        private void lvImplicatedUnits_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Column 4 is sorted as a mix of strings and numbers; every other column uses the
            // sorter's default ordering.
            if (e.Column == 4)
            {
                renrelio.vbecs.GUI.controls.ColumnClickSorter.ColumnClickHandler(sender, e, lvImplicatedUnits.CheckBoxes, renrelio.vbecs.GUI.controls.ColumnClickSorter.ColumnSortType.StringNumberMix);
            }
            else
            {
                renrelio.vbecs.GUI.controls.ColumnClickSorter.ColumnClickHandler(sender, e, lvImplicatedUnits.CheckBoxes);
            }
        }

        private void lvImplicatedUnits_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Selecting an item loads the PatientTransfusion held in its Tag into the unit detail
            // controls; clearing the selection leaves them unchanged.
            if (lvImplicatedUnits.SelectedItems.Count > 0)
            {
                LoadImplicatedUnit((renrelio.vbecs.BOL.PatientTransfusion)lvImplicatedUnits.SelectedItems[0].Tag);
            }
        }

        /// <summary>
        /// Saves the implicated unit list, or an empty list when "no implicated units" is chosen,
        /// then moves the form on to the symptoms tab.
        /// </summary>
        private void SaveImplicatedUnits(object sender, System.EventArgs e)
        {
            if (GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.ConfMsg.Common.OKToSave("implicated unit")) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                bool dataSaved;
                using (new WaitCursor())
                {
                    if (rdoNoImplicatedUnitsIdentified.Checked)
                    {
                        // Empty lists and a null exception table record that no unit was
                        // implicated.
                        dataSaved = _patientTransfusionReaction.SaveImplicatedBloodUnits(new ArrayList(), new ArrayList(), null);
                        if (!dataSaved)
                        {
                            GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataNotSaved("implicated units"));
                            return;
                        }
                    }
                    else
                    {
                        // For each checked unit this gathers its transfusion reaction, the
                        // comments to save with it, and an exception row for each returned bag
                        // with a clerical comment whose checks failed.
                        ArrayList implicatedTransfusionReactions = new ArrayList(lvImplicatedUnits.CheckedItems.Count);
                        ArrayList implicatedUnitBagNotReturnedComments = new ArrayList();
                        // Stays null unless at least one clerical check failure is found.
                        DataTable clericalCheckExceptions = null;
                        foreach (ListViewItem lvi in lvImplicatedUnits.CheckedItems)
                        {
                            PatientTransfusion patientTransfusion = (PatientTransfusion)lvi.Tag;
                            foreach (TransfusionReaction transfusionReaction in _transfusionReactions)
                            {
                                // Only the first reaction whose PatientTransfusionGuid matches the
                                // unit's transfusion is used; the break below ends the search.
                                if (transfusionReaction.PatientTransfusionGuid == patientTransfusion.PatientTransfusionGuid)
                                {
                                    implicatedTransfusionReactions.Add(transfusionReaction);
                                    foreach (PatientTransfusionComment comment in _implicatedUnitComments)
                                    {
                                        if (comment.PatientTransfusionGuid == transfusionReaction.PatientTransfusionGuid)
                                        {
                                            // A comment counts only if it has a canned comment or
                                            // non-empty free text; blank placeholder comments are
                                            // left out.
                                            if (comment.CannedCommentGuid != Guid.Empty || comment.PatientTransfusionCommentText.Length > 0)
                                            {
                                                // "TB" comments are kept only when the bag was not
                                                // returned, and "TC" comments only when it was
                                                // returned, so a comment left over from switching
                                                // the returned answer is not saved. The list gathers
                                                // both kinds.
                                                if (comment.CommentCategoryCode == "TB" && !transfusionReaction.BagReturnedIndicator)
                                                {
                                                    implicatedUnitBagNotReturnedComments.Add(comment);
                                                }
                                                else if (comment.CommentCategoryCode == "TC" && transfusionReaction.BagReturnedIndicator)
                                                {
                                                    implicatedUnitBagNotReturnedComments.Add(comment);
                                                    // A returned bag whose clerical checks failed
                                                    // produces an exception report whose comment joins
                                                    // the canned and free-text parts.
                                                    if (!transfusionReaction.BagClericalChecksOkIndicator)
                                                    {
                                                        ExceptionReport er = new ExceptionReport(ExceptionType.TRW_UNIT_CLERICAL_CHECKS_FAILED,
                                                                BOL.CannedComment.CombinedComment(comment.CannedCommentGuid, comment.PatientTransfusionCommentText),
                                                                LogonUser.LogonUserName);
                                                        er.GenerateExceptionTrwUnitClericalCheckFailed(_patientTransfusionReaction,
                                                                _orderedTest.Patient, new BloodUnit(patientTransfusion.BloodUnitGuid), transfusionReaction);
                                                        if (clericalCheckExceptions == null)
                                                        {
                                                            // The table's schema is cloned from the first
                                                            // report, and each report's row values are then
                                                            // appended, so every row shares that schema.
                                                            clericalCheckExceptions = er.ExceptionData.Table.Clone();
                                                        }
                                                        clericalCheckExceptions.Rows.Add(er.ExceptionData.ItemArray);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        dataSaved = _patientTransfusionReaction.SaveImplicatedBloodUnits(implicatedTransfusionReactions, implicatedUnitBagNotReturnedComments, clericalCheckExceptions);
                        if (!dataSaved)
                        {
                            GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataNotSaved("implicated units"));
                            return;
                        }
                    }

                    // The reload runs before anything else because the later steps read the
                    // freshly saved state. A locking conflict found during the reload stops the
                    // method before the form moves on.
                    LoadInitialObjects();
                    if (LockController.LockingConflict) return;

                    ClearImplicatedUnit();
                    EnableImplicatedUnitControls(false);
                    IsDirty = false;

                    AddTabPage(pageSymptoms);
                    PopulateSymptomsTab();
                }
            }
            catch (RowVersionException)
            {
                btnSymptomsOK.RowVersionException = true;
                btnUnitsOK.RowVersionException = true;
                btnSpecimenOK.RowVersionException = true;
                btnTestsOK.RowVersionException = true;
                GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
            }
        }

        /// <summary>
        /// Builds a tooltip listing what is still missing before the units can be saved; if nothing
        /// is missing, it shows the standard OK-to-save text.
        /// </summary>
        private void btnUnitsOK_MouseHover(object sender, System.EventArgs e)
        {
            StringBuilder tt = new StringBuilder();
            if (rdoImplicatedUnitsIdentified.Checked)
            {
                // When units are said to be identified, at least one must be checked.
                if (lvImplicatedUnits.CheckedItems.Count < 1)
                {
                    tt.Append(StrRes.Tooltips.UC021.IndicateImplicatedUnit().ResString + "\n");
                }
            }
            else if (!rdoNoImplicatedUnitsIdentified.Checked)
            {
                tt.Append(StrRes.Tooltips.UC021.ImplicatedUnits().ResString + "\n");
            }

            if (tt.Length == 0)
            {
                tt.Append(renrelio.vbecs.Common.StrRes.Tooltips.Common.OKToSave().ResString);
            }
            btnUnitsOK.SetToolTip(tt.ToString());
        }

        /// <summary>
        /// Lists each unmet requirement for adding a unit: a unit picked, the bag-returned question
        /// answered, and for a returned bag a hemolysis result, a clerical check answer, and a
        /// comment if the check failed; a bag that was not returned needs its own comment.
        /// </summary>
        private void btnAddUnit_MouseHover(object sender, System.EventArgs e)
        {
            StringBuilder tt = new StringBuilder();
            if ((_patientTransfusion == null) || (_patientTransfusion.BloodUnitGuid == Guid.Empty))
            {
                tt.Append(StrRes.Tooltips.UC021.ImplicatedUnitID().ResString + "\n");
            }

            if (!rdoBloodBagNotReturned.Checked && !rdoBloodBagReturned.Checked)
            {
                tt.Append(StrRes.Tooltips.UC021.ImplicatedUnitBagReturned().ResString + "\n");
            }

            if (rdoBloodBagReturned.Checked)
            {
                // Reads _transfusionReaction without a null check, so this branch assumes a unit's
                // reaction is loaded whenever the returned radio button is checked.
                if (_transfusionReaction.BagHemolysisInspectionCode.Length == 0)
                {
                    tt.Append(StrRes.Tooltips.UC021.ImplicatedUnitHemolysis().ResString + "\n");
                }

                if (!rdoBagCheckOK.Checked && !rdoBagCheckFail.Checked)
                {
                    tt.Append(StrRes.Tooltips.UC021.ImplicatedUnitClericalChecks().ResString + "\n");
                }

                if (rdoBagCheckFail.Checked)
                {
                    if (!IsCommentComplete(cmbBagComment, txtBagComment))
                    {
                        tt.Append(StrRes.Tooltips.UC021.BagClericalCheckFailComment().ResString + "\n");
                    }
                }
            }

            if (rdoBloodBagNotReturned.Checked)
            {
                if (!IsCommentComplete(cmbBagNotReturnedComment, txtBagNotReturnedComment))
                {
                    tt.Append(StrRes.Tooltips.UC021.ImplicatedUnitNoBagComment().ResString + "\n");
                }
            }

            if (tt.Length == 0)
            {
                tt.Append(renrelio.vbecs.Common.StrRes.Tooltips.Common.OKToSave().ResString);
            }
            btnAddUnit.SetToolTip(tt.ToString());
        }

        /// <summary>
        /// Copies the clerical check comment controls into _implicatedUnitClericalCheckComment. It
        /// does nothing until that object exists, which also stops it acting on events raised while
        /// controls are being filled.
        /// </summary>
        private void BagClericalCheckCommentChanged(object sender, System.EventArgs e)
        {
            if (_implicatedUnitClericalCheckComment != null)
            {
                // The "OTHER" canned comment needs free-text details, but only when the check
                // failed; the asterisk marks this.
                if (rdoBagCheckFail.Checked && cmbBagComment.SelectedIndex > -1 && cmbBagComment.Text.ToUpper() == "OTHER")
                {
                    lblBagDetails.Text = "Details*";
                }
                else
                {
                    lblBagDetails.Text = "Details";
                }

                if (cmbBagComment.SelectedIndex > -1)
                {
                    // The canned comment GUID comes from the row of _clericalCheckComments at the
                    // combo's selected index, so the combo's items must be in the same order as
                    // that table's rows.
                    _implicatedUnitClericalCheckComment.CannedCommentGuid = (Guid)_clericalCheckComments.Rows[cmbBagComment.SelectedIndex]["CannedCommentGuid"];
                }
                else
                {
                    _implicatedUnitClericalCheckComment.CannedCommentGuid = Guid.Empty;
                }
                _implicatedUnitClericalCheckComment.PatientTransfusionCommentText = txtBagComment.Text;

                CheckImplicatedUnitValid();
            }
        }

        /// <summary>
        /// Same flow as the clerical check comment handler, but for the comment explaining why the
        /// bag was not returned.
        /// </summary>
        private void BagNotReturnedCommentChanged(object sender, System.EventArgs e)
        {
            if (_implicatedUnitBagNotReturnedComment != null)
            {
                // "OTHER" needs details only when the bag is marked as not returned.
                if (rdoBloodBagNotReturned.Checked && cmbBagNotReturnedComment.SelectedIndex > -1 && cmbBagNotReturnedComment.Text.ToUpper() == "OTHER")
                {
                    lblBagNotReturnedDetails.Text = "Details*";
                }
                else
                {
                    lblBagNotReturnedDetails.Text = "Details";
                }

                if (cmbBagNotReturnedComment.SelectedIndex > -1)
                {
                    // The combo's index is used as the row index into _bagNotReturnedComments, so
                    // both must be in the same order.
                    _implicatedUnitBagNotReturnedComment.CannedCommentGuid = (Guid)_bagNotReturnedComments.Rows[cmbBagNotReturnedComment.SelectedIndex]["CannedCommentGuid"];
                }
                else
                {
                    _implicatedUnitBagNotReturnedComment.CannedCommentGuid = Guid.Empty;
                }
                _implicatedUnitBagNotReturnedComment.PatientTransfusionCommentText = txtBagNotReturnedComment.Text;

                CheckImplicatedUnitValid();
            }
        }
        #endregion

        #region Symptoms

        /// <summary>
        /// The OK button is always disabled here, even when enabling the tab, so it turns on only
        /// after CheckSymptomsValid passes.
        /// </summary>
        private void EnableSymptomsControls(bool enable)
        {
            rdoNoSymptomsIdentified.Enabled = enable;
            rdoSymptomsIdentified.Enabled = enable;
            clbSymptoms.Enabled = enable;
            txtSymptomDetails.ReadOnly = !enable;
            btnSymptomsOK.Enabled = enable;
            btnSymptomsOK.EnabledButton = false;
        }

        /// <summary>
        /// Clears both radio buttons, the details text and every checked symptom so the tab starts
        /// blank.
        /// </summary>
        private void ResetSymptoms()
        {
            rdoNoSymptomsIdentified.Checked = false;
            rdoSymptomsIdentified.Checked = false;
            txtSymptomDetails.Text = "";
            foreach (int index in clbSymptoms.CheckedIndices)
            {
                clbSymptoms.SetItemChecked(index, false);
            }
        }

        /// <summary>
        /// PartialSaveId values are compared as ordered stages. Symptoms saved or later shows the
        /// saved symptoms read-only; a saved unit list with no symptoms yet shows an empty editable
        /// tab; an earlier stage does not add the tab.
        /// </summary>
        private void PopulateSymptomsTab()
        {
            if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.SymptomsSaved)
            {
                AddTabPage(pageSymptoms);
                LoadSavedSymptoms();
                EnableSymptomsControls(false);
            }
            else if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.ImplicatedUnitListSaved)
            {
                AddTabPage(pageSymptoms);
                EnableSymptomsControls(true);
                ResetSymptoms();
            }

            // The completion message is shown only at exactly Complete, and hidden otherwise.
            lblCompleteMessage3.Visible = _patientTransfusionReaction.PartialSaveId == PatientTransfusionPartialSaveId.Complete;
        }

        /// <summary>
        /// Checks the saved symptoms in the list and restores the free-text details from the first
        /// "T4" comment.
        /// </summary>
        private void LoadSavedSymptoms()
        {
            ArrayList symptoms = _patientTransfusionReaction.GetSymtoms();
            if (symptoms != null && symptoms.Count > 0)
            {
                rdoSymptomsIdentified.Checked = true;
                foreach (ArrayList symptomValues in symptoms)
                {
                    // Element 0 of each saved symptom is its id. The matching position in
                    // _patientSymptoms is checked in clbSymptoms, so that list and the checked
                    // list box must be in the same order.
                    Int16 id = Convert.ToInt16(symptomValues[0]);
                    for (int i = 0; i < _patientSymptoms.Count; i++)
                    {
                        ArrayList patientSymptom = (ArrayList)_patientSymptoms[i];
                        Int16 listId = Convert.ToInt16(patientSymptom[0]);
                        if (listId == id)
                        {
                            clbSymptoms.SetItemChecked(i, true);
                            break;
                        }
                    }
                }
            }

            if (_patientTransfusionReactionComments != null)
            {
                foreach (PatientTransfusionComment comment in _patientTransfusionReactionComments)
                {
                    if (comment.CommentCategoryCode == "T4")
                    {
                        txtSymptomDetails.Text = comment.PatientTransfusionCommentText;
                        break;
                    }
                }
            }

            // Setting checks and text above raises change handlers that can enable the button, so
            // it is disabled again to keep the saved tab from being re-saved.
            btnSymptomsOK.EnabledButton = false;
        }

        private void SymptomDetailsChanged(object sender, System.EventArgs e)
        {
            IsDirty = true;
            CheckSymptomsValid();
        }

        private void SymptomsChecked(object sender, System.EventArgs e)
        {
            grpSymptoms.Visible = rdoSymptomsIdentified.Checked;
            IsDirty = true;
            CheckSymptomsValid();
        }

        /// <summary>
        /// Valid only when one radio button is chosen; "identified" also needs at least one checked
        /// symptom and, if "other" is checked, non-blank details.
        /// </summary>
        private void CheckSymptomsValid()
        {
            if (!rdoSymptomsIdentified.Checked && !rdoNoSymptomsIdentified.Checked)
            {
                btnSymptomsOK.EnabledButton = false;
                return;
            }

            if (rdoSymptomsIdentified.Checked)
            {
                if (_isSymptomCommentRequired && txtSymptomDetails.Text.Trim().Length == 0)
                {
                    btnSymptomsOK.EnabledButton = false;
                    return;
                }

                if (clbSymptoms.CheckedItems.Count == 0)
                {
                    btnSymptomsOK.EnabledButton = false;
                    return;
                }
            }

            btnSymptomsOK.EnabledButton = true;
        }

        /// <summary>
        /// Runs before the check state changes. Checking the item at _otherSymptomIndex makes
        /// details required; unchecking it removes the requirement.
        /// </summary>
        private void PatientSymptomsChanging(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (e.Index == _otherSymptomIndex)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    lblSymptomDetails.Text = "Other Details*";
                    _isSymptomCommentRequired = true;
                }
                else
                {
                    lblSymptomDetails.Text = "Other Details";
                    _isSymptomCommentRequired = false;
                }
            }

            // As with the unit list, CheckedItems still holds the old set: a new check, or more
            // than one old check, means at least one symptom stays checked. Example: one checked
            // and being unchecked gives a count of 1, so the button turns off.
            if (e.NewValue == CheckState.Checked || clbSymptoms.CheckedItems.Count > 1)
            {
                if (_isSymptomCommentRequired && txtSymptomDetails.Text.Trim().Length == 0)
                {
                    btnSymptomsOK.EnabledButton = false;
                }
                else
                {
                    btnSymptomsOK.EnabledButton = true;
                }
            }
            else
            {
                btnSymptomsOK.EnabledButton = false;
            }
        }

        /// <summary>
        /// Saves the checked symptoms and details, then opens the serologic tests tab. When there
        /// is nothing to test, it also saves empty test results and completes the workup.
        /// </summary>
        private void SaveSymptoms(object sender, System.EventArgs e)
        {
            if (GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.ConfMsg.Common.OKToSave("symptom")) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                bool dataSaved;
                using (new WaitCursor())
                {
                    ArrayList symptoms = new ArrayList(clbSymptoms.CheckedItems.Count);
                    // Checked positions index straight into _patientSymptoms, relying on the same
                    // ordering as the list box.
                    foreach (int index in clbSymptoms.CheckedIndices)
                    {
                        symptoms.Add(_patientSymptoms[index]);
                    }

                    // The details text is saved as a "T4" comment with no canned comment.
                    PatientTransfusionComment comment = GetTransfusionComment("T4", Guid.Empty, txtSymptomDetails.Text);

                    dataSaved = _patientTransfusionReaction.SaveSymptoms(symptoms, comment);
                    if (!dataSaved)
                    {
                        GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataNotSaved("symptoms"));
                        return;
                    }

                    LoadInitialObjects();
                    if (LockController.LockingConflict) return;

                    LoadInterps();

                    EnableSymptomsControls(false);
                    IsDirty = false;

                    AddTabPage(pageSerolgicTests);
                    // With no implicated units and neither pre- nor post-reaction specimen
                    // available, no tests can be run. Empty serologic results are saved at once,
                    // together with _alWorkloadProcessIds.
                    if (_implicatedTransfusionRecords.Count == 0 && _patientTransfusionReaction.PreSpecimenNotAvailableIndicator && _patientTransfusionReaction.PostSpecimenNotAvailableIndicator)
                    {
                        dataSaved = _patientTransfusionReaction.SaveSerologicTests(new ArrayList(), new ArrayList(), new ArrayList(), _orderedTest, null, _alWorkloadProcessIds);
                        if (!dataSaved)
                        {
                            GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataNotSaved("TRW task status"));
                            return;
                        }

                        LoadInitialObjects();
                        if (LockController.LockingConflict) return;

                        // After this automatic save the tests tab is read-only, finalize/print is
                        // enabled, invalidation is disabled, and both completion messages show.
                        EnableSerologicTestControls(false);
                        btnFinalizePrint.EnabledButton = true;
                        btnInvalidateTRW.EnabledButton = false;
                        lblCompleteMessage3.Visible = lblCompleteMessage4.Visible = true;
                    }
                    else
                    {
                        PopulateSerologicTestsTab();
                    }
                }
            }
            catch (RowVersionException)
            {
                btnSymptomsOK.RowVersionException = true;
                btnUnitsOK.RowVersionException = true;
                btnSpecimenOK.RowVersionException = true;
                btnTestsOK.RowVersionException = true;
                GuiMessenger.ShowMessageBox(renrelio.vbecs.Common.StrRes.SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
            }
        }

        /// <summary>
        /// Builds a tooltip of what is missing before symptoms can be saved, or the OK-to-save text
        /// if nothing is missing.
        /// </summary>
        private void btnSymptomsOK_MouseHover(object sender, System.EventArgs e)
        {
            StringBuilder tt = new StringBuilder();
            if (rdoSymptomsIdentified.Checked)
            {
                if (clbSymptoms.CheckedItems.Count < 1)
                {
                    tt.Append(StrRes.Tooltips.UC021.Symptoms().ResString + "\n");
                }

                if (_isSymptomCommentRequired && txtSymptomDetails.Text.Trim().Length == 0)
                {
                    tt.Append(StrRes.Tooltips.UC021.FreeTextSymptom().ResString + "\n");
                }
            }
            else if (!rdoNoSymptomsIdentified.Checked)
            {
                tt.Append(StrRes.Tooltips.UC021.IndicateSymptoms().ResString + "\n");
            }

            if (tt.Length == 0)
            {
                tt.Append(renrelio.vbecs.Common.StrRes.Tooltips.Common.OKToSave().ResString);
            }
            btnSymptomsOK.SetToolTip(tt.ToString());
        }

        #endregion

        #region Serologic Tests

        /// <summary>
        /// Enables or disables the serologic test inputs.
        /// </summary>
        private void EnableSerologicTestControls(bool enable)
        {
            dtpDateTested.Enabled = enable;
            cmbTestedBy.Enabled = enable;

            // Rack and automated instrument inputs are used only when the division's
            // ServiceTypeIndicator is set; otherwise they stay disabled whatever enable is.
            if (ThisUser.CurrentDivisionRole.Division.ServiceTypeIndicator)
            {
                cmbRack.Enabled = enable;
                cbAutomatedInstrument.Enabled = enable;
                // The instrument group follows the checkbox and the completion state, not the
                // enable argument, so it stays off once the workup is Complete.
                grpAutomatedInstrument.Enabled = _patientTransfusionReaction.PartialSaveId < PatientTransfusionPartialSaveId.Complete && cbAutomatedInstrument.Checked;
            }
            else
            {
                cmbRack.Enabled = false;
                cbAutomatedInstrument.Enabled = false;
                grpAutomatedInstrument.Enabled = false;
            }

            cmbTestComment.Enabled = enable;
            txtTestDetails.Enabled = enable;
            cbABORh.Enabled = enable;
            pnlABO.Enabled = enable;
            pnlRh.Enabled = enable;
            cbABS.Enabled = enable;
            cmbPreABSInterp.Enabled = enable;
            cmbPostABSInterp.Enabled = enable;
            cbDAT.Enabled = enable;
            cmbPreDATInterp.Enabled = enable;
            cmbPostDATInterp.Enabled = enable;
            cbXM.Enabled = enable;
            pnlPreXM.Enabled = enable;
            pnlPostXM.Enabled = enable;
            btnTestsOK.Enabled = enable;
            btnTestsOK.EnabledButton = enable;
        }

        /// <summary>
        /// Clears all interpretation selections and sets the test date and tester to the current
        /// division time and user.
        /// </summary>
        private void ResetSerologicTests()
        {
            DateTime currentTime = VBECSDateTime.GetDivisionCurrentDateTime();
            // MaxDate is set before Value so the new value lies inside the allowed range, and no
            // later date can be picked.
            dtpDateTested.MaxDate = currentTime;
            dtpDateTested.Value = currentTime;
            cmbTestedBy.Text = ThisUser.UserName;
            cmbRack.Text = "";
            // Both Text and SelectedIndex are cleared so neither typed text nor a selected item is
            // left behind.
            cmbRack.SelectedIndex = -1;
            txtInstrumentName.Text = "";
            cbABORh.Checked = false;
            cmbPreABOInterp.Text = "";
            cmbPreABOInterp.SelectedIndex = -1;
            cmbPreRhInterp.Text = "";
            cmbPreRhInterp.SelectedIndex = -1;
            cmbPostABOInterp.Text = "";
            cmbPostABOInterp.SelectedIndex = -1;
            cmbPostRhInterp.Text = "";
            cmbPostRhInterp.SelectedIndex = -1;
            cbABS.Checked = false;
            cmbPreABSInterp.Text = "";
            cmbPreABSInterp.SelectedIndex = -1;
            cmbPostABSInterp.Text = "";
            cmbPostABSInterp.SelectedIndex = -1;
            cbDAT.Checked = false;
            cmbPreDATInterp.Text = "";
            cmbPreDATInterp.SelectedIndex = -1;
            cmbPostDATInterp.Text = "";
            cmbPostDATInterp.SelectedIndex = -1;
            cbXM.Checked = false;
            EnableTestingDetailsControls(false);
        }

        private void XMPanelResized(object sender, System.EventArgs e)
        {
            // Gives the middle panel half of the width left after the labels. Example: pnlXM 500
            // wide with labels 100 gives 200.
            pnlXMMiddle.Width = (pnlXM.Width - pnlXMLabels.Width) / 2;
        }

        private void PopulateSerologicTestsTab()
        {
            // Complete is checked first because it also passes the SymptomsSaved test below. A
            // complete workup shows the saved interpretations read-only with finalize/print
            // enabled.
            if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.Complete)
            {
                AddTabPage(pageSerolgicTests);
                LoadInterps();
                DisplaySerologicTestsForImplicatedUnits(_implicatedTransfusionRecords);
                LoadSavedTestInterps();
                EnableSerologicTestControls(false);
                btnFinalizePrint.EnabledButton = true;
            }
            else if (_patientTransfusionReaction.PartialSaveId >= PatientTransfusionPartialSaveId.SymptomsSaved)
            {
                AddTabPage(pageSerolgicTests);
                DisplaySerologicTestsForImplicatedUnits(_implicatedTransfusionRecords);
                EnableSerologicTestControls(true);
                ResetSerologicTests();
            }

            lblCompleteMessage4.Visible = _patientTransfusionReaction.PartialSaveId == PatientTransfusionPartialSaveId.Complete;
        }

        #endregion
    }
}
