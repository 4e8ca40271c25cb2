using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A blood unit as the review screens show and check it; BloodUnitStatusGuid is the record locked while a
    /// result on the unit is selected.
    /// </summary>
    public class BloodUnitModel
    {
        public Guid BloodUnitGuid { get; set; }
        public Guid BloodUnitStatusGuid { get; set; }
        public string EyeReadableUnitId { get; set; }
        public string ProductCode { get; set; }
        public string AboRh { get; set; }
        public DateTime? UnitExpirationDate { get; set; }

        public BloodUnitModel() { }

        internal BloodUnitModel(DataRow row)
        {
            BloodUnitGuid = (Guid)row["BloodUnitGuid"];
            BloodUnitStatusGuid = (Guid)row["BloodUnitStatusGuid"];
            EyeReadableUnitId = row["EyeReadableUnitId"] as string;
            ProductCode = row["ProductCode"] as string ?? "";
            AboRh = row["AboRh"] as string;
            UnitExpirationDate = row["UnitExpirationDate"] as DateTime?;
        }

        /// <summary>
        /// The units of the division carrying this eye-readable id, one per product code; with a specimen uid, only
        /// those assigned to an order of that specimen.
        /// </summary>
        public static IList<BloodUnitModel> GetBloodUnitsByUnitId(string eyeReadableUnitId, string divisionCode, string specimenUid = null)
        {
            DataTable table = StoredProcedure.GetDataTable("getreviewbloodunits", new[] { new SqlParameter("@eyereadableunitid", eyeReadableUnitId), new SqlParameter("@divisioncode", divisionCode),
                new SqlParameter("@specimenuid", (object)specimenUid) });
            return table.Rows.Cast<DataRow>().Select(r => new BloodUnitModel(r)).ToList();
        }

        public BloodUnitModel Clone()
        {
            return (BloodUnitModel)MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            BloodUnitModel other = obj as BloodUnitModel;
            return other != null && BloodUnitGuid == other.BloodUnitGuid && BloodUnitStatusGuid == other.BloodUnitStatusGuid
                && EyeReadableUnitId == other.EyeReadableUnitId && ProductCode == other.ProductCode && AboRh == other.AboRh
                && UnitExpirationDate == other.UnitExpirationDate;
        }

        public override int GetHashCode()
        {
            return BloodUnitGuid.GetHashCode();
        }
    }
}
