using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A patient of the blood bank.
    /// </summary>
    public class Patient
    {
        public Patient(Guid patientGuid)
        {
            DataRow row = StoredProcedure.GetDataTable("GetPatient", new[] { new SqlParameter("@PatientGuid", patientGuid) }).Rows[0];
            PatientGuid = patientGuid;
            DisplayName = string.Format("{0}, {1}", row["PatientLastName"], row["PatientFirstName"]);
        }

        /// <summary>
        /// From a row with the columns PatientGuid, PatientLastName, PatientFirstName, DisplayPatientId,
        /// DateOfBirth, SexCode and AboRh.
        /// </summary>
        public Patient(DataRow row)
        {
            PatientGuid = (Guid)row["PatientGuid"];
            LastName = row["PatientLastName"] as string ?? "";
            DisplayName = string.Format("{0}, {1}", LastName, row["PatientFirstName"]);
            DisplayPatientID = row["DisplayPatientId"] as string ?? "";
            DateOfBirth = row["DateOfBirth"] as DateTime?;
            SexCode = row["SexCode"] as string;
            AboRh = row["AboRh"] as string;
        }

        public Guid PatientGuid { get; private set; }

        /// <summary>
        /// "Last, First".
        /// </summary>
        public string DisplayName { get; private set; }

        public string LastName { get; private set; }

        /// <summary>
        /// The patient id as it is shown, with dashes (123-45-6789).
        /// </summary>
        public string DisplayPatientID { get; private set; }

        public DateTime? DateOfBirth { get; private set; }

        public string SexCode { get; private set; }

        /// <summary>
        /// The ABO/Rh on the patient's record, from earlier testing.
        /// </summary>
        public string AboRh { get; private set; }

        public string GetPatientHistoricABORhForTooltip()
        {
            return "Historic ABO/Rh: " + (string.IsNullOrEmpty(AboRh) ? "none on record" : AboRh);
        }
    }
}
