/*
 * Reads the equipment recorded against a blood unit and turns each returned row into an Equipment
 * object.
 */
using System;
using System.Collections.Generic;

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
            // The first three columns are cast directly, so a database null in any of them throws
            // InvalidCastException, while a null LocalIdentifier becomes null through the as cast.
            return ProcedureRows.Get("GetBloodUnitEquipment", "@BloodUnitGuid", bloodUnitGuid, row => new Equipment
            {
                SerialNumber = (string)row["SerialNumber"],
                EquipmentName = (string)row["EquipmentName"],
                ManufacturerName = (string)row["ManufacturerName"],
                LocalIdentifier = row["LocalIdentifier"] as string
            });
        }
    }
}
