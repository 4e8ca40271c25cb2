using System;
using System.Collections.Generic;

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
            return ProcedureRows.Get("GetBloodUnitSupplies", "@BloodUnitGuid", bloodUnitGuid, row => new Supply
            {
                LotNumber = (string)row["LotNumber"],
                SupplyName = (string)row["SupplyName"],
                ManufacturerName = (string)row["ManufacturerName"],
                LotExpirationDate = (DateTime)row["LotExpirationDate"]
            });
        }
    }
}
