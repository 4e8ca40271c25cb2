/*
 * Drives a tab of pending blood unit tests that a reviewer filters, checks and then accepts or
 * rejects in bulk. PendingBloodUnitFullList holds every pending item and PendingBloodUnitList
 * holds the shown, filtered subset; they are one and the same collection until the first search
 * replaces the shown list. Checking an item prompts for a missing unit, shows warnings and
 * exception overrides, and takes a lock on the unit's status guid. Unchecking, searching,
 * accepting and rejecting release those locks. Accept and reject save through
 * PendingBloodUnitTest, drop the handled items from both lists and announce them with a
 * PendingTestReviewedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using VBECS.Shared.AppServices;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;
using WPF.PresentationLayer.Resources;
using WPF.PresentationLayer.UC115.Events;
using WPF.PresentationLayer.UC115.Views;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class BloodUnitTabViewModel : PendingTestViewModelBase
    {
        /// <summary>
        /// A failed save caused by a row version conflict is logged both here and in the shared
        /// SystemEvents logger.
        /// </summary>
        private readonly ILogger _logger = LogManager.Instance().LoggerLocator.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ILogger _eventsLogger = LogManager.Instance().LoggerLocator.GetLogger("SystemEvents");
        private string _unitIdSearchText;
        private string _productCodeSearchText;
        private ObservableCollection<BloodUnitItemViewModel> _pendingBloodUnitList;

        public DelegateCommand<BloodUnitItemViewModel> ItemSelectedCommand { get; private set; }
        public DelegateCommand<BloodUnitItemViewModel> ProductCodeCommand { get; private set; }

        public DelegateCommand SearchCommand { get; private set; }
        public DelegateCommand ClearCommand { get; private set; }
        public DelegateCommand AcceptCommand { get; set; }
        public DelegateCommand RejectCommand { get; set; }

        public string UnitIdSearchText
        {
            get => _unitIdSearchText;

            set
            {
                _unitIdSearchText = value;
                RaisePropertyChanged(() => UnitIdSearchText);
            }
        }

        public string ProductCodeSearchText
        {
            get => _productCodeSearchText;

            set
            {
                _productCodeSearchText = value;
                RaisePropertyChanged(() => ProductCodeSearchText);
            }
        }

        /// <summary>
        /// Search always filters this list, not the shown one, so items hidden by an earlier filter
        /// come back when the filter is widened or cleared.
        /// </summary>
        public ObservableCollection<BloodUnitItemViewModel> PendingBloodUnitFullList { get; private set; }

        public ObservableCollection<BloodUnitItemViewModel> PendingBloodUnitList
        {
            get => _pendingBloodUnitList;

            set
            {
                _pendingBloodUnitList = value;
                RaisePropertyChanged(() => PendingBloodUnitList);
            }
        }

        public BloodUnitTabViewModel(VbecsBaseForm vbecsBaseForm,
                                IEnumerable<BloodUnitItemViewModel> pendingBloodUnitAboRhViewModel,
                                StringResourceItem helpFileTopic) :
                                base(vbecsBaseForm, helpFileTopic)
        {
            // Items are sorted by blood unit id, and the full list starts as the same instance;
            // OnSearchCommand later assigns a new shown collection.
            PendingBloodUnitList = pendingBloodUnitAboRhViewModel.OrderBy(x => x.PendingBloodUnitTestModel.BloodUnitId).ToObservableCollection();
            PendingBloodUnitFullList = PendingBloodUnitList;

            ItemSelectedCommand = new DelegateCommand<BloodUnitItemViewModel>(OnItemSelectedCommand);
            ProductCodeCommand = new DelegateCommand<BloodUnitItemViewModel>(OnProductCodeCommand);
            SearchCommand = new DelegateCommand(OnSearchCommand);
            ClearCommand = new DelegateCommand(OnClearCommand);
            AcceptCommand = new DelegateCommand(OnAcceptCommand);
            RejectCommand = new DelegateCommand(OnRejectCommand);
        }

        /// <summary>
        /// Refuses to reject while any checked item has a blank or whitespace-only review comment,
        /// then asks for confirmation; answering anything but Yes changes nothing.
        /// </summary>
        private void OnRejectCommand()
        {
            try
            {
                // This is a lazy query over the shown list, so it is re-evaluated by Any, the
                // foreach and the Select below.
                var selectedList = PendingBloodUnitList.Where(x => x.IsSelected);

                if (selectedList.Any(x => string.IsNullOrWhiteSpace(x.ReviewComment)))
                {
                    GuiMessenger.ShowMessageBox(ValidMsg.UC115.ReviewCommentRequired());
                    return;
                }

                var dialogResult = GuiMessenger.ShowMessageBox(ConfMsg.UC115.RejectTest());

                if (dialogResult == DialogResult.Yes)
                {
                    foreach (BloodUnitItemViewModel test in selectedList)
                    {
                        // The comment typed in the row is copied onto the test model so that
                        // RejectTests receives it.
                        test.PendingTestModel.ReviewComment = test.ReviewComment;
                    }

                    // ToList fixes the set of tests now, before the loop below removes those items
                    // and the lazy query would come back empty.
                    var tests = selectedList.Select(s => s.PendingBloodUnitTestModel).ToList();

                    PendingBloodUnitTest.RejectTests(tests);

                    // Walks by index because items are removed in place. With [A checked, B
                    // checked, C], removing A shifts B to index 0, and i-- makes the loop look at
                    // index 0 again instead of skipping B.
                    for (int i = 0; i < PendingBloodUnitList.Count; i++)
                    {
                        BloodUnitItemViewModel bloodUnitItemVm = PendingBloodUnitList[i];

                        if (bloodUnitItemVm.IsSelected)
                        {
                            if (bloodUnitItemVm != null && bloodUnitItemVm.BloodUnitModel != null)
                                VbecsBaseForm.ReleaseLocks(bloodUnitItemVm.BloodUnitModel.BloodUnitStatusGuid);

                            PendingBloodUnitList.Remove(bloodUnitItemVm);
                            // Until the first search both lists are the same instance, so this
                            // second Remove finds nothing left to remove.
                            PendingBloodUnitFullList.Remove(bloodUnitItemVm);
                            i--;
                        }
                    }

                    // After a save, the remaining rows are also unchecked and their locks
                    // released, so the tab starts with no selection.
                    UncheckAll(PendingBloodUnitList);
                    foreach (var item in PendingBloodUnitList)
                    {
                        if (item.BloodUnitModel != null) VbecsBaseForm.ReleaseLocks(item.BloodUnitModel.BloodUnitStatusGuid);
                    }

                    RaisePropertyChanged(() => PendingBloodUnitList);
                    RaisePropertyChanged(() => PendingBloodUnitFullList);

                    // Other views learn which tests left the pending state through this message;
                    // accept sends the same false flag.
                    Messenger.Default.Send(new PendingTestReviewedEvent(tests, false));
                }
            }
            catch (RowVersionException ex)
            {
                // The lists and selections are left as they were, so the user can retry.
                _logger.Error(ex);
                _eventsLogger.Error(ex);
                GuiMessenger.ShowMessageBox(VbecsBaseForm, SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
                return;
            }
        }

        /// <summary>
        /// Unlike reject, no review comment is required before accepting.
        /// </summary>
        private void OnAcceptCommand()
        {
            try
            {
                var selectedList = PendingBloodUnitList.Where(x => x.IsSelected);

                var dialogResult = GuiMessenger.ShowMessageBox(ConfMsg.UC115.AcceptTest());

                if (dialogResult == DialogResult.Yes)
                {
                    foreach (BloodUnitItemViewModel test in selectedList)
                    {
                        test.PendingTestModel.ReviewComment = test.ReviewComment;
                        // Clones of the unit and validation the row shows are attached to the test
                        // model, so AcceptTests saves the values chosen in this tab.
                        test.PendingBloodUnitTestModel.BloodUnitModel = test.BloodUnitModel.Clone();
                        test.PendingTestModel.TestValidation = test.TestValidation.Clone();
                    }

                    var tests = selectedList.Select(s => s.PendingBloodUnitTestModel).ToList();

                    bool addNoWorkLoadMessage = false;
                    PendingBloodUnitTest.AcceptTests(LogonUser.LogonUserDivisionCode, tests, ref addNoWorkLoadMessage);

                    // The flag is passed by ref and set by AcceptTests; the no-workload message is
                    // shown when it comes back true.
                    if (addNoWorkLoadMessage)
                    {
                        GuiMessenger.ShowMessageBox(InfoMsg.UC015.BR1502_NoWorkloadDefined());
                    }

                    // Same in-place removal, unchecking and lock release as in OnRejectCommand.
                    for (int i = 0; i < PendingBloodUnitList.Count; i++)
                    {
                        BloodUnitItemViewModel bloodUnitItemVm = PendingBloodUnitList[i];

                        if (bloodUnitItemVm.IsSelected)
                        {
                            if (bloodUnitItemVm != null && bloodUnitItemVm.BloodUnitModel != null)
                                VbecsBaseForm.ReleaseLocks(bloodUnitItemVm.BloodUnitModel.BloodUnitStatusGuid);

                            PendingBloodUnitList.Remove(bloodUnitItemVm);
                            PendingBloodUnitFullList.Remove(bloodUnitItemVm);
                            i--;
                        }
                    }

                    UncheckAll(PendingBloodUnitList);
                    foreach (var item in PendingBloodUnitList)
                    {
                        if (item.BloodUnitModel != null) VbecsBaseForm.ReleaseLocks(item.BloodUnitModel.BloodUnitStatusGuid);
                    }

                    RaisePropertyChanged(() => PendingBloodUnitList);
                    RaisePropertyChanged(() => PendingBloodUnitFullList);

                    Messenger.Default.Send(new PendingTestReviewedEvent(tests, false));
                }
            }
            catch (RowVersionException ex)
            {
                _logger.Error(ex);
                _eventsLogger.Error(ex);
                GuiMessenger.ShowMessageBox(VbecsBaseForm, SysErrMsg.Common.DataWasNotSavedBecauseOfRowversionViolation());
                return;
            }
        }

        /// <summary>
        /// Empty search fields make OnSearchCommand fall through to its last branch and show the
        /// full list again.
        /// </summary>
        private void OnClearCommand()
        {
            UnitIdSearchText = string.Empty;
            ProductCodeSearchText = string.Empty;
            OnSearchCommand();
        }

        /// <summary>
        /// Filters by case-insensitive substring match. Unit id "ab" matches "XAB12"; when both
        /// fields are filled, a row must match both.
        /// </summary>
        private void OnSearchCommand()
        {
            // Selections and locks on the currently shown rows are dropped first, because those
            // rows may not be in the new result.
            UncheckAll(PendingBloodUnitList);
            foreach (var item in PendingBloodUnitList)
            {
                if (item.BloodUnitModel != null) VbecsBaseForm.ReleaseLocks(item.BloodUnitModel.BloodUnitStatusGuid);
            }
            IEnumerable<BloodUnitItemViewModel> searchResult;

            // A field holding only whitespace counts as empty.
            if (!string.IsNullOrWhiteSpace(UnitIdSearchText) && !string.IsNullOrWhiteSpace(ProductCodeSearchText))
            {
                searchResult = PendingBloodUnitFullList.Where(x => x.PendingBloodUnitTestModel.BloodUnitId.IndexOf(UnitIdSearchText, StringComparison.InvariantCultureIgnoreCase) >= 0
                    && x.BloodUnitModel != null
                    && x.BloodUnitModel.ProductCode.IndexOf(ProductCodeSearchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
            }
            else if (!string.IsNullOrWhiteSpace(UnitIdSearchText))
            {
                searchResult = PendingBloodUnitFullList.Where(x => x.PendingBloodUnitTestModel.BloodUnitId.IndexOf(UnitIdSearchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
            }
            else if (!string.IsNullOrWhiteSpace(ProductCodeSearchText))
            {
                // Rows with no blood unit have no product code, so they never match a product code
                // search.
                searchResult = PendingBloodUnitFullList.Where(x => x.BloodUnitModel != null && x.BloodUnitModel.ProductCode.IndexOf(ProductCodeSearchText, StringComparison.InvariantCultureIgnoreCase) >= 0);
            }
            else
            {
                // With no criteria, every pending item is shown.
                searchResult = PendingBloodUnitFullList.ToList();
            }

            // Assigning a new collection raises PropertyChanged, so the view rebinds to the
            // filtered, sorted result.
            PendingBloodUnitList = searchResult.OrderBy(x => x.PendingBloodUnitTestModel.BloodUnitId).ToObservableCollection();
        }

        /// <summary>
        /// Runs both when a row is checked and when it is unchecked; IsSelected tells the two
        /// apart.
        /// </summary>
        public void OnItemSelectedCommand(ISelectableTestViewModel selectableTest)
        {
            // Checkbox enable states are refreshed first, before any prompt or early return.
            ToggleCheckBoxesEnabledState(selectableTest, PendingBloodUnitList);

            BloodUnitItemViewModel bloodUnitEntry = selectableTest as BloodUnitItemViewModel;
            if (bloodUnitEntry == null) return;

            // Prompt user if the blood unit is missing
            if (bloodUnitEntry != null && bloodUnitEntry.BloodUnitModel == null)
            {
                // If the user cancels the product code popup the row still has no unit, so it
                // cannot stay checked.
                PromptForBloodUnit(bloodUnitEntry);
                if (bloodUnitEntry.BloodUnitModel == null) UncheckSelectedTest(selectableTest);
            }

            // Prompt user with warnings if needed
            if (bloodUnitEntry != null && selectableTest.IsSelected)
            {
                // Warnings are only shown; declining an exception override, checked next, unchecks
                // the row.
                bloodUnitEntry.PromptUserWithWarnings(VbecsBaseForm);

                // Give user opportunity to override exceptions
                bloodUnitEntry.PromptForExceptionOverrides(VbecsBaseForm);
                if (!bloodUnitEntry.AreAllExceptionOverridesProcessed())
                {
                    UncheckSelectedTest(selectableTest); return;
                }
                // A lock that cannot be taken also unchecks the row, so a checked row always holds
                // its lock.
                if (!VbecsBaseForm.SetLocks(bloodUnitEntry.BloodUnitModel.BloodUnitStatusGuid))
                {
                    UncheckSelectedTest(selectableTest);
                }
            }
            else
            {
                // An unchecked row gives its lock back.
                if (bloodUnitEntry != null && bloodUnitEntry.BloodUnitModel != null)
                    VbecsBaseForm.ReleaseLocks(bloodUnitEntry.BloodUnitModel.BloodUnitStatusGuid);
            }
        }

        /// <summary>
        /// Used whenever a check must be undone: it clears the selection, releases any lock, and
        /// queues a second pass on the dispatcher.
        /// </summary>
        private void UncheckSelectedTest(ISelectableTestViewModel selectableTest)
        {
            // Need to uncheck and recheck the test to trigger the binding engine to update the list
            selectableTest.IsSelected = false;
            BloodUnitItemViewModel unit = selectableTest as BloodUnitItemViewModel;
            if (unit != null && unit.BloodUnitModel != null)
            {
                VbecsBaseForm.ReleaseLocks(unit.BloodUnitModel.BloodUnitStatusGuid);
            }
            // BeginInvoke runs after the current handler and binding update finish, so the
            // repeated false and the enable-state refresh reach the view.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                selectableTest.IsSelected = false;
                ToggleCheckBoxesEnabledState(selectableTest, PendingBloodUnitList);
            }));
        }

        private void OnProductCodeCommand(BloodUnitItemViewModel selectedUnit)
        {
            PromptForBloodUnit(selectedUnit);
        }

        /// <summary>
        /// Opens a modal product code picker for the row and stores a clone of the chosen unit; a
        /// null row, cancel or no selection leaves the row unchanged.
        /// </summary>
        private void PromptForBloodUnit(BloodUnitItemViewModel selectedUnit)
        {
            if (selectedUnit != null)
            {
                // Without an earlier validation, the default status is kept for the comparison
                // below.
                TestValidationStatus priorValidationStatus = default(TestValidationStatus);
                if (selectedUnit.TestValidation != null)
                {
                    priorValidationStatus = selectedUnit.TestValidation.TestValidationStatus;
                }
                var popup = ViewConstructor.CreateFormAndView<BloodUnitProductCodeView, FrmWPFContainer>();
                var viewModel = new BloodUnitProductCodeViewModel(selectedUnit.PendingBloodUnitTestModel.BloodUnitId, 
                                                                    selectedUnit.BloodUnitModel, 
                                                                    popup)
                {
                    LogoHeaderText = "Select Product Code",
                };

                popup.WPFUserControl.DataContext = viewModel;

                // The popup is shown modally over the locked parent form, so code below runs only
                // after it closes.
                DialogResult result = popup.ShowDialogFromLockedParent(VbecsBaseForm, false);

                if (result == DialogResult.OK && viewModel.SelectedBloodUnit != null)
                {
                    selectedUnit.BloodUnitModel = viewModel.SelectedBloodUnit.Clone();

                    // When validation is missing or its status differs after the new unit is set,
                    // the row's selection state is out of date, so all rows are unchecked and
                    // unlocked and the row is re-selected.
                    if (selectedUnit.TestValidation == null || priorValidationStatus != selectedUnit.TestValidation.TestValidationStatus)
                    {
                        UncheckAll(PendingBloodUnitList);
                        foreach (var item in PendingBloodUnitList)
                        {
                            if (item.BloodUnitModel != null) VbecsBaseForm.ReleaseLocks(item.BloodUnitModel.BloodUnitStatusGuid);
                        }
                        // Re-selecting through the dispatcher reruns OnItemSelectedCommand for the
                        // new unit: warnings, overrides and the lock are all evaluated again. The
                        // unit is now set, so no second popup appears.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            selectedUnit.IsSelected = true; OnItemSelectedCommand(selectedUnit);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Checks the full list, so edits in rows hidden by a search still count; an empty list is
        /// not dirty.
        /// </summary>
        public bool IsDirty()
        {
            foreach (var testItem in PendingBloodUnitFullList)
            {
                if (testItem.IsDirty())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
