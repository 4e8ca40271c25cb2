using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// Where a patient is now: the ward and the room and bed.
    /// </summary>
    public class PatientLocation
    {
        public string LocationName { get; private set; }
        public string RoomBed { get; private set; }

        /// <summary>
        /// Null when the patient has no current location.
        /// </summary>
        public static PatientLocation GetCurrentPatientLocation(Guid patientGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("getcurrentpatientlocation", new[] { new SqlParameter("@patientguid", patientGuid) });
            if (table.Rows.Count == 0) return null;
            return new PatientLocation { LocationName = (string)table.Rows[0]["LocationName"], RoomBed = table.Rows[0]["RoomBed"] as string };
        }

        public static string GetName(PatientLocation location)
        {
            return location == null ? "" : location.LocationName;
        }

        public static string GetToolTip(PatientLocation location)
        {
            return location == null ? "No current location" : string.Format("Location: {0}\nRoom-Bed: {1}", location.LocationName, location.RoomBed);
        }
    }
}
