using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A blood product, with whether it is active for one supplier.
    /// </summary>
    public class BloodProduct
    {
        public Guid BloodProductGuid { get; set; }
        public string ProductCode { get; set; }
        public string ProductShortName { get; set; }
        public ProductType ProductType { get; set; } = new ProductType();
        public bool ActiveIndicator { get; set; }

        /// <summary>
        /// The product as that supplier has it, or null when there is no product with that GUID.
        /// </summary>
        public static BloodProduct GetBloodProduct(Guid bloodProductGuid, Guid localSupplierGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("GetBloodProduct", new[] {
                new SqlParameter("@BloodProductGuid", SqlDbType.UniqueIdentifier) { Value = bloodProductGuid },
                new SqlParameter("@LocalSupplierGuid", SqlDbType.UniqueIdentifier) { Value = localSupplierGuid } });
            if (table.Rows.Count == 0)
                return null;
            DataRow row = table.Rows[0];
            return new BloodProduct
            {
                BloodProductGuid = bloodProductGuid,
                ProductCode = (string)row["ProductCode"],
                ProductShortName = (string)row["ProductShortName"],
                ProductType = new ProductType { ProductTypeCode = (string)row["ProductTypeCode"], ProductTypeText = (string)row["ProductTypeText"] },
                ActiveIndicator = (bool)row["ActiveIndicator"]
            };
        }

        /// <summary>
        /// Saves whether the product is active for the supplier.
        /// </summary>
        public void SaveActivation(Guid localSupplierGuid)
        {
            StoredProcedure.GetDataTable("UpdateLocalSupplierBloodProduct", new[] {
                new SqlParameter("@LocalSupplierGuid", SqlDbType.UniqueIdentifier) { Value = localSupplierGuid },
                new SqlParameter("@BloodProductGuid", SqlDbType.UniqueIdentifier) { Value = BloodProductGuid },
                new SqlParameter("@ActiveIndicator", SqlDbType.Bit) { Value = ActiveIndicator } });
        }
    }
}
