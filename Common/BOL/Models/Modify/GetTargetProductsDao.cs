using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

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
            DataTable table = StoredProcedure.GetDataTable("GetTargetProducts",
                new[] { new SqlParameter("@BloodProductGuid", SqlDbType.UniqueIdentifier) { Value = bloodProductGuid } });
            return table.Rows.Cast<DataRow>().Select(row => new GetTargetProductsDao
            {
                BloodProductGUID = (Guid)row["BloodProductGuid"],
                ProductCode = (string)row["ProductCode"],
                ProductShortName = (string)row["ProductShortName"]
            }).ToList();
        }
    }
}
