using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A supply lot used on a blood unit; an empty lot number stands for no supply.
    /// </summary>
    public class Supply
    {
        public string LotNumber { get; set; } = string.Empty;
        public string SupplyName { get; set; }
        public string ManufacturerName { get; set; }
        public DateTime LotExpirationDate { get; set; }

        public static List<Supply> GetSuppliesForBloodUnit(Guid bloodUnitGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("GetBloodUnitSupplies",
                new[] { new SqlParameter("@BloodUnitGuid", SqlDbType.UniqueIdentifier) { Value = bloodUnitGuid } });
            return table.Rows.Cast<DataRow>().Select(row => new Supply
            {
                LotNumber = (string)row["LotNumber"],
                SupplyName = (string)row["SupplyName"],
                ManufacturerName = (string)row["ManufacturerName"],
                LotExpirationDate = (DateTime)row["LotExpirationDate"]
            }).ToList();
        }
    }
}
