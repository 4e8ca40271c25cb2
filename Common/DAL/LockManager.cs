using System;
using System.Data;
using System.Data.SqlClient;

namespace renrelio.vbecs.DAL
{
    /// <summary>
    /// Tells whether users hold application record locks (rows of the lock table) on the records that pending
    /// instrument results would be written against.
    /// </summary>
    public static class LockManager
    {
        /// <summary>
        /// True when a lock is held, in the division, on the blood unit (by guid, or any unit with that id) or on
        /// the ordered unit. An empty guid matches no lock.
        /// </summary>
        public static bool IsPendingBloodUnitTestLocked(Guid bloodUnitGuid, string bloodUnitId, Guid orderedUnitGuid, string divisionCode)
        {
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@BloodUnitGuid", SqlDbType.UniqueIdentifier),
                                                             new SqlParameter("@BloodUnitId", SqlDbType.VarChar),
                                                             new SqlParameter("@OrderedUnitGuid", SqlDbType.UniqueIdentifier),
                                                             new SqlParameter("@DivisionCode", SqlDbType.VarChar) };
            parameters[0].Value = bloodUnitGuid;
            parameters[1].Value = bloodUnitId;
            parameters[2].Value = orderedUnitGuid;
            parameters[3].Value = divisionCode;
            return StoredProcedure.GetDataTable("spGetPendingBloodUnitTestLocks", parameters).Rows.Count > 0;
        }

        /// <summary>
        /// True when a lock is held, in the division, on the patient specimen or on any ordered test of the
        /// comma-separated list of guids.
        /// </summary>
        public static bool IsPendingSpecimenTestLocked(Guid patientSpecimenGuid, string orderedTestGuidList, string divisionCode)
        {
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@PatientSpecimenGuid", SqlDbType.UniqueIdentifier),
                                                             new SqlParameter("@OrderedTestGuidList", SqlDbType.VarChar),
                                                             new SqlParameter("@DivisionCode", SqlDbType.VarChar) };
            parameters[0].Value = patientSpecimenGuid;
            parameters[1].Value = orderedTestGuidList;
            parameters[2].Value = divisionCode;
            return StoredProcedure.GetDataTable("spGetPendingSpecimenTestLocks", parameters).Rows.Count > 0;
        }
    }
}
