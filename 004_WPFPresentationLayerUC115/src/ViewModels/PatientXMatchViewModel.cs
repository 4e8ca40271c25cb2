/*
 * Tab view model for the crossmatch tab. Besides handing its items and help topic to the shared
 * base, it offers a per-row command for choosing a different blood unit product code. After a
 * product code is picked, the row's unit is replaced. If the row's validation status then differs
 * from its status before the dialog, every row is unchecked and the edited row is selected again
 * through the base's selection handler.
 */
using System.Collections.Generic;
using System.Windows;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using renrelio.vbecs.GUI.WPF;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class PatientXMatchViewModel : SpecimenTabViewModel
    {
        public DelegateCommand<SpecimenXMatchItemViewModel> ProductCodeCommand { get; private set; }

        public PatientXMatchViewModel(Patient patient, string specimentUid, VbecsBaseForm vbecsBaseForm, IEnumerable<SpecimenXMatchItemViewModel> pendingSpecimenTestList)
            : base(patient, specimentUid, vbecsBaseForm, pendingSpecimenTestList, StrRes.HelpFiles.UC115.AutomatedTestingPatientXMatchTab())
        {
            // Bound per row; the row's view model arrives as the command parameter.
            ProductCodeCommand = new DelegateCommand<SpecimenXMatchItemViewModel>(OnProductCodeCommand);
    }


    private void OnProductCodeCommand(SpecimenXMatchItemViewModel selectedUnit)
    {
        PromptForBloodUnit(selectedUnit);
            }

        void PromptForBloodUnit(SpecimenXMatchItemViewModel selectedUnit)
        {
            // A null row is ignored.
            if (selectedUnit != null)
            {
                // Remember original validation status which is not available within the form instance
                var originalValidationStatus = TestValidationStatus.Pending;
                if (selectedUnit.TestValidation != null)
                {
                    originalValidationStatus = selectedUnit.TestValidation.TestValidationStatus;
                }

                var frmDlgBloodUnitProdCode = ViewConstructor.CreateFormAndView<Views.BloodUnitProductCodeView, FrmWPFContainer>();
                // The dialog starts from the row's blood unit ID, its specimen UID and its current
                // unit model.
                var dlgBloodUnitProductCodeViewModel = new BloodUnitProductCodeViewModel(selectedUnit.PendingSpecimenXMatchModel.BloodUnitId, selectedUnit.PendingSpecimenTestModel.SpecimenUid, selectedUnit.BloodUnitModel, frmDlgBloodUnitProdCode);
                dlgBloodUnitProductCodeViewModel.LogoHeaderText = "Select Product Code";
                frmDlgBloodUnitProdCode.WPFUserControl.DataContext = dlgBloodUnitProductCodeViewModel;

                // Shown modally from the locked parent; any result other than OK, or OK without a
                // selected unit, leaves the row unchanged.
                var dialogResult = frmDlgBloodUnitProdCode.ShowDialogFromLockedParent(VbecsBaseForm, false);

                if (dialogResult == System.Windows.Forms.DialogResult.OK && dlgBloodUnitProductCodeViewModel.SelectedBloodUnit != null)
                {
                    // The check below compares the row's validation after this assignment with the
                    // status captured before the dialog.
                    selectedUnit.BloodUnitModel = dlgBloodUnitProductCodeViewModel.SelectedBloodUnit.Clone();

                    // Check if validation has changed
                    if (selectedUnit.TestValidation == null || originalValidationStatus != selectedUnit.TestValidation.TestValidationStatus)
                    {
                        // Must uncheck all as unit change forces re-confirmation of all results in patient testing
                        UncheckAll(PendingSpecimenList);

                        // Delay select-check event until after ui grid has been updated
                        Application.Current.Dispatcher.BeginInvoke((System.Action)(() =>
                        {
                            selectedUnit.IsSelected = true;
                            OnItemSelectedCommand(selectedUnit);
                        }));
                    }
                }
            }
        }
    }
}
