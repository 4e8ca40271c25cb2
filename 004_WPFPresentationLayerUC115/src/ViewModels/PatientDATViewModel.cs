/*
 * Tab view model for the DAT tab that adds no behaviour of its own: it only hands the patient,
 * specimen, form, pending test list and its help topic to the shared base.
 */
using System.Collections.Generic;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.GUI;
using WPF.PresentationLayer.UC115.ViewModels.SpecimenItemViewModels;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    public class PatientDATViewModel : SpecimenTabViewModel
    {
        public PatientDATViewModel(Patient patient, string specimentUid, VbecsBaseForm vbecsBaseForm, IEnumerable<SpecimenItemViewModel> pendingSpecimenTestList)
            : base(patient, specimentUid, vbecsBaseForm, pendingSpecimenTestList, StrRes.HelpFiles.UC115.AutomatedTestingPatientDatTab())
        {
        }
    }
}
