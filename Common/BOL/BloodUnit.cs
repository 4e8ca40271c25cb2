using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A blood unit.
    /// </summary>
    public class BloodUnit
    {
        public BloodUnit(Guid bloodUnitGuid)
        {
            DataRow row = StoredProcedure.GetDataTable("GetBloodUnit", new[] { new SqlParameter("@BloodUnitGuid", bloodUnitGuid) }).Rows[0];
            BloodUnitGuid = bloodUnitGuid;
            EyeReadableUnitId = (string)row["EyeReadableUnitId"];
        }

        public Guid BloodUnitGuid { get; private set; }

        /// <summary>
        /// The unit id as printed on the label.
        /// </summary>
        public string EyeReadableUnitId { get; private set; }
    }
}
