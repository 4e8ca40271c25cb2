using System;
using System.Collections.Generic;

namespace renrelio.vbecs.BOL.Models.Modify
{
    /// <summary>
    /// One row of the target products a unit's blood product can be modified into; a product
    /// comes once for each modification method that makes it.
    /// </summary>
    public class GetTargetProductsDao : ITargetProduct
    {
        public Guid BloodProductGUID { get; set; }
        public string ProductCode { get; set; }
        public string ProductShortName { get; set; }
        public string CodeAndShortName => ProductCode + " - " + ProductShortName;

        public static List<GetTargetProductsDao> GetTargetProducts(Guid bloodProductGuid)
        {
            return ProcedureRows.Get("GetTargetProducts", "@BloodProductGuid", bloodProductGuid, row => new GetTargetProductsDao
            {
                BloodProductGUID = (Guid)row["BloodProductGuid"],
                ProductCode = (string)row["ProductCode"],
                ProductShortName = (string)row["ProductShortName"]
            });
        }
    }
}
