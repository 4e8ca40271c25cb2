/*
 * Backs one review tab. It holds the tab's rows and reacts to a row being checked: it limits the
 * other rows to the same validation status and runs the row's warning and override prompts. It
 * saves the checked rows as accepted or rejected. After a successful save, those rows leave the
 * list and a PendingTestReviewedEvent goes out through the shared Messenger, which the owning
 * specimen review uses to close its form once every tab is empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;
using WPF.PresentationLayer.Resources;
using WPF.PresentationLayer.UC115.Events;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// One tab of a patient specimen's review: its pending results of one kind, checked, then accepted or
    /// rejected together.
    /// </summary>
    public abstract class SpecimenTabViewModel : PendingTestViewModelBase
    {
        protected SpecimenTabViewModel(Patient patient, string specimenUid, VbecsBaseForm vbecsBaseForm, IEnumerable<SpecimenItemViewModel> pendingSpecimenTestList, StringResourceItem helpFileTopic)
            : base(vbecsBaseForm, helpFileTopic)
        {
            Patient = patient;
            SpecimenUid = specimenUid;
            PendingSpecimenList = pendingSpecimenTestList.ToObservableCollection();
            ItemSelectedCommand = new DelegateCommand<SpecimenItemViewModel>(OnItemSelectedCommand);
            AcceptCommand = new DelegateCommand(OnAcceptCommand);
            RejectCommand = new DelegateCommand(OnRejectCommand);
        }

        public Patient Patient { get; private set; }
        public string SpecimenUid { get; private set; }
        public ObservableCollection<SpecimenItemViewModel> PendingSpecimenList { get; private set; }
        public DelegateCommand<SpecimenItemViewModel> ItemSelectedCommand { get; private set; }
        public DelegateCommand AcceptCommand { get; private set; }
        public DelegateCommand RejectCommand { get; private set; }

        /// <summary>
        /// A checked row shows its warnings and asks for its overrides; without every override it is unchecked.
        /// </summary>
        protected void OnItemSelectedCommand(ISelectableTestViewModel selectableTest)
        {
            // Runs first, so the other rows' enabled state reflects this row's new checked state,
            // whether it was just checked or unchecked.
            ToggleCheckBoxesEnabledState(selectableTest, PendingSpecimenList);
            SpecimenItemViewModel item = selectableTest as SpecimenItemViewModel;
            // Prompts run only when a row becomes checked; unchecking needs nothing more.
            if (item == null || !item.IsSelected) return;
            item.PromptUserWithWarnings(VbecsBaseForm);
            item.PromptForExceptionOverrides(VbecsBaseForm);
            if (!item.AreAllExceptionOverridesProcessed())
            {
                item.IsSelected = false;
                // Runs again after the uncheck. If this was the only checked row, no row is
                // checked now and every row becomes selectable again.
                ToggleCheckBoxesEnabledState(item, PendingSpecimenList);
            }
        }

        private void OnAcceptCommand()
        {
            if (GuiMessenger.ShowMessageBox(ConfMsg.UC115.AcceptTest()) != DialogResult.Yes) return;
            // Copied to a list before saving, because Save removes these rows from
            // PendingSpecimenList.
            List<SpecimenItemViewModel> selected = PendingSpecimenList.Where(x => x.IsSelected).ToList();
            foreach (SpecimenItemViewModel test in selected)
            {
                test.PendingTestModel.ReviewComment = test.ReviewComment;
                // The row's edits go to the pending model as clones, so the saved model shares no
                // instances with the row.
                test.PendingTestModel.TestValidation = test.TestValidation == null ? null : test.TestValidation.Clone();
                SpecimenXMatchItemViewModel crossmatch = test as SpecimenXMatchItemViewModel;
                if (crossmatch != null) crossmatch.PendingSpecimenXMatchModel.BloodUnitModel = crossmatch.BloodUnitModel == null ? null : crossmatch.BloodUnitModel.Clone();
            }
            Save(selected, tests => PendingSpecimenTest.AcceptTests(LogonUser.LogonUserDivisionCode, tests));
        }

        private void OnRejectCommand()
        {
            List<SpecimenItemViewModel> selected = PendingSpecimenList.Where(x => x.IsSelected).ToList();
            // Every checked row needs a non-blank review comment before a reject. This check comes
            // before the confirmation, so no confirmation is asked while a comment is missing.
            if (selected.Any(x => string.IsNullOrWhiteSpace(x.ReviewComment)))
            {
                GuiMessenger.ShowMessageBox(ValidMsg.UC115.ReviewCommentRequired());
                return;
            }
            if (GuiMessenger.ShowMessageBox(ConfMsg.UC115.RejectTest()) != DialogResult.Yes) return;
            // A reject carries only the review comment to the pending model; validation and unit
            // edits stay on the row.
            foreach (SpecimenItemViewModel test in selected) test.PendingTestModel.ReviewComment = test.ReviewComment;
            Save(selected, tests => PendingSpecimenTest.RejectTests(LogonUser.LogonUserDivisionCode, tests));
        }

        /// <summary>
        /// Saves the review, removes the reviewed rows and tells the other screens.
        /// </summary>
        private void Save(List<SpecimenItemViewModel> selected, System.Action<List<IPendingSpecimenTestModel>> save)
        {
            List<IPendingSpecimenTestModel> tests = selected.Select(x => x.PendingSpecimenTestModel).ToList();
            try
            {
                save(tests);
            }
            catch (RowVersionException)
            {
                // On a row version conflict nothing is removed and the checked rows stay as they
                // are, so the user sees the message over an unchanged list.
                GuiMessenger.ShowMessageBox(VbecsBaseForm, SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
                return;
            }
            foreach (SpecimenItemViewModel test in selected) PendingSpecimenList.Remove(test);
            UncheckAll(PendingSpecimenList);
            // Send calls each handler at once, so the specimen review may close its form before
            // Save returns.
            Messenger.Default.Send(new PendingTestReviewedEvent(tests, false));
        }

        public bool IsDirty()
        {
            return PendingSpecimenList.Any(x => x.IsDirty());
        }
    }
}
