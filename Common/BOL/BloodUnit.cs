/*
 * Loads one blood unit's row through the GetBloodUnit procedure in the constructor and exposes its
 * fields read-only; nothing is written back.
 */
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
            // The GUID must name an existing unit, because an empty result makes Rows[0] throw.
            DataRow row = StoredProcedure.GetDataTable("GetBloodUnit", new[] { new SqlParameter("@BloodUnitGuid", bloodUnitGuid) }).Rows[0];
            BloodUnitGuid = bloodUnitGuid;
            EyeReadableUnitId = (string)row["EyeReadableUnitId"];
            // Any value other than exactly "CODABAR", including a database null, maps to ISBT128.
            BarcodeType = row["BarcodeType"] as string == "CODABAR" ? BarcodeType.CODABAR : BarcodeType.ISBT128;
            DonationType = new DonationType { DonationTypeCode = row["DonationTypeCode"] as string };
            UnitDivisionId = row["UnitDivisionId"] as string;
            // A database null expiration date becomes DateTime.MinValue, and on the next line a
            // null product GUID becomes Guid.Empty. Callers therefore test for those values, not
            // for null.
            BloodUnitMedia = new BloodUnitMedia { UnitExpirationDate = row["UnitExpirationDate"] as DateTime? ?? DateTime.MinValue };
            BloodProductGuid = row["BloodProductGuid"] as Guid? ?? Guid.Empty;
            ProductType = new ProductType { ProductTypeText = row["ProductTypeText"] as string };
        }

        public Guid BloodUnitGuid { get; private set; }

        /// <summary>
        /// The unit id as printed on the label.
        /// </summary>
        public string EyeReadableUnitId { get; private set; }

        public BarcodeType BarcodeType { get; private set; }

        public DonationType DonationType { get; private set; }

        /// <summary>
        /// The division part of a Codabar unit's product code.
        /// </summary>
        public string UnitDivisionId { get; private set; }

        public BloodUnitMedia BloodUnitMedia { get; private set; }

        public Guid BloodProductGuid { get; private set; }

        public ProductType ProductType { get; private set; }
    }
}
