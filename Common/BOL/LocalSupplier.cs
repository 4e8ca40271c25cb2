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
            return Load("GetLocalSupplier", new SqlParameter("@LocalSupplierGuid", SqlDbType.UniqueIdentifier) { Value = localSupplierGuid });
        }

        /// <summary>
        /// The supplier the unit came from, or null.
        /// </summary>
        public static LocalSupplier GetLocalSupplierOfBloodUnit(Guid bloodUnitGuid)
        {
            return Load("GetBloodUnitLocalSupplier", new SqlParameter("@BloodUnitGuid", SqlDbType.UniqueIdentifier) { Value = bloodUnitGuid });
        }

        private static LocalSupplier Load(string storedProcedureName, SqlParameter parameter)
        {
            DataTable table = StoredProcedure.GetDataTable(storedProcedureName, new[] { parameter });
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new LocalSupplier { LocalSupplierGuid = (Guid)row["LocalSupplierGuid"], Name = (string)row["SupplierName"], FdaRegistrationNumber = (string)row["FdaRegistrationNumber"] };
        }
    }
}
