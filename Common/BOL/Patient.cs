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

        public Guid PatientGuid { get; private set; }

        /// <summary>
        /// "Last, First".
        /// </summary>
        public string DisplayName { get; private set; }
    }
}
