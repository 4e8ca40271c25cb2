using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A supplier that blood units are received from.
    /// </summary>
    public class LocalSupplier
    {
        public Guid LocalSupplierGuid { get; set; }
        public string Name { get; set; }
        public string FdaRegistrationNumber { get; set; }

        /// <summary>
        /// The supplier, or null when there is none with that GUID.
        /// </summary>
        public static LocalSupplier GetLocalSupplier(Guid localSupplierGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("GetLocalSupplier",
                new[] { new SqlParameter("@LocalSupplierGuid", SqlDbType.UniqueIdentifier) { Value = localSupplierGuid } });
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new LocalSupplier { LocalSupplierGuid = localSupplierGuid, Name = (string)row["SupplierName"], FdaRegistrationNumber = (string)row["FdaRegistrationNumber"] };
        }
    }
}
