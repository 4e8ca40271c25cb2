/*
 * Tab view model for the ABO/Rh tab that adds no behaviour of its own: it only hands the patient,
 * specimen, form, test list and its help topic to the shared base.
 */
using System.Collections.Generic;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class PatientABORhViewModel : SpecimenTabViewModel
    {
        public PatientABORhViewModel(Patient patient, string specimentUid, VbecsBaseForm vbecsBaseForm, IEnumerable<SpecimenItemViewModel> patientAboRhTestList)
            : base(patient, specimentUid, vbecsBaseForm, patientAboRhTestList, StrRes.HelpFiles.UC115.AutomatedTestingPatientAboRhTab())
        {
        }
    }
}
