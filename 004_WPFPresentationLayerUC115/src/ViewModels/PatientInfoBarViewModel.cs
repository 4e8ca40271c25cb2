/*
 * Formats the reviewed patient's name, id, birth date, sex and ABO/Rh into one banner line.
 */
using renrelio.vbecs.BOL;
using renrelio.vbecs.GUI;

namespace WPF.PresentationLayer.UC115.ViewModels
{
    /// <summary>
    /// The banner naming the patient on review screens.
    /// </summary>
    public class PatientInfoBarViewModel
    {
        public PatientInfoBarViewModel(Patient patient, VbecsBaseForm form)
        {
            Patient = patient;
        }

        public Patient Patient { get; private set; }

        public string PatientInfo
        {
            get
            {
                // DOB uses the short date pattern of the current culture, and three spaces
                // separate the fields.
                return string.Format("{0}   ID: {1}   DOB: {2:d}   Sex: {3}   ABO/Rh: {4}", Patient.DisplayName, Patient.DisplayPatientID, Patient.DateOfBirth, Patient.SexCode, Patient.AboRh);
            }
        }
    }
}
