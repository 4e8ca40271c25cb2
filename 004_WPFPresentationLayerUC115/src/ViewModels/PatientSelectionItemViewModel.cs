using System;
using renrelio.vbecs.BOL;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// A row of the patient selection grid: a patient specimen with pending results.
    /// </summary>
    public class PatientSelectionItemViewModel
    {
        public PatientSelectionItemViewModel(PatientSpecimenModel patientWithSpecimen)
        {
            PatientWithSpecimen = patientWithSpecimen;
        }

        public PatientSpecimenModel PatientWithSpecimen { get; private set; }

        public Guid PatientGuid
        {
            get { return PatientWithSpecimen.Patient.PatientGuid; }
        }
    }
}
