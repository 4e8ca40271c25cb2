using System;
using System.Linq;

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
            return Load("GetLocalSupplier", "@LocalSupplierGuid", localSupplierGuid);
        }

        /// <summary>
        /// The supplier the unit came from, or null.
        /// </summary>
        public static LocalSupplier GetLocalSupplierOfBloodUnit(Guid bloodUnitGuid)
        {
            return Load("GetBloodUnitLocalSupplier", "@BloodUnitGuid", bloodUnitGuid);
        }

        private static LocalSupplier Load(string storedProcedureName, string parameterName, Guid value)
        {
            return ProcedureRows.Get(storedProcedureName, parameterName, value, row => new LocalSupplier
            {
                LocalSupplierGuid = (Guid)row["LocalSupplierGuid"],
                Name = (string)row["SupplierName"],
                FdaRegistrationNumber = (string)row["FdaRegistrationNumber"]
            }).FirstOrDefault();
        }
    }
}
