/*
 * Loads a patient's transfusions from the GetPatientTransfusions procedure, making one read-only
 * PatientTransfusion per returned row and handing them back in an untyped ArrayList.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A blood unit transfused to a patient.
    /// </summary>
    public class PatientTransfusion
    {
        /// <summary>
        /// The constructor is private, so instances come only from GetPatientTransfusions.
        /// </summary>
        private PatientTransfusion(DataRow row)
        {
            PatientTransfusionGuid = (Guid)row["PatientTransfusionGuid"];
            BloodUnitGuid = (Guid)row["BloodUnitGuid"];
            // The two GUIDs and the unit id are cast directly, so a database null in any of them
            // throws InvalidCastException, while AboRh and TransfusionLocation fall back to empty
            // strings.
            EyeReadableUnitId = (string)row["EyeReadableUnitId"];
            AboRh = row["AboRh"] as string ?? string.Empty;
            TransfusionStartDateTime = row["TransfusionStartDateTime"] as DateTime?;
            TransfusionEndDateTime = row["TransfusionEndDateTime"] as DateTime?;
            TransfusionLocation = row["TransfusionLocation"] as string ?? string.Empty;
        }

        /// <summary>
        /// The patient's transfusions, earliest first.
        /// </summary>
        public static ArrayList GetPatientTransfusions(Guid patientGuid)
        {
            // Every item is a PatientTransfusion that callers must cast, and the list is empty
            // when the procedure returns no rows.
            ArrayList transfusions = new ArrayList();
            foreach (DataRow row in StoredProcedure.GetDataTable("GetPatientTransfusions", new[] { new SqlParameter("@PatientGuid", patientGuid) }).Rows)
            {
                transfusions.Add(new PatientTransfusion(row));
            }
            return transfusions;
        }

        public Guid PatientTransfusionGuid { get; private set; }

        public Guid BloodUnitGuid { get; private set; }

        public string EyeReadableUnitId { get; private set; }

        public string AboRh { get; private set; }

        /// <summary>
        /// Null when the row holds no start time, and likewise for the end time below.
        /// </summary>
        public DateTime? TransfusionStartDateTime { get; private set; }

        public DateTime? TransfusionEndDateTime { get; private set; }

        public string TransfusionLocation { get; private set; }
    }
}
