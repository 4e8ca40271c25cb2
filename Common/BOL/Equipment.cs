using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A piece of equipment used on a blood unit.
    /// </summary>
    public class Equipment
    {
        public string SerialNumber { get; set; }
        public string EquipmentName { get; set; }
        public string ManufacturerName { get; set; }
        public string LocalIdentifier { get; set; }

        public static List<Equipment> GetEquipmentForBloodUnit(Guid bloodUnitGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("GetBloodUnitEquipment",
                new[] { new SqlParameter("@BloodUnitGuid", SqlDbType.UniqueIdentifier) { Value = bloodUnitGuid } });
            return table.Rows.Cast<DataRow>().Select(row => new Equipment
            {
                SerialNumber = (string)row["SerialNumber"],
                EquipmentName = (string)row["EquipmentName"],
                ManufacturerName = (string)row["ManufacturerName"],
                LocalIdentifier = row["LocalIdentifier"] as string
            }).ToList();
        }
    }
}
