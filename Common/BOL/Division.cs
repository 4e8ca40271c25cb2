using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A division (a blood bank) of the facility.
    /// </summary>
    public class Division
    {
        public Division(DataRow row)
        {
            DivisionCode = (string)row["DivisionCode"];
            ServiceTypeIndicator = (bool)row["ServiceTypeIndicator"];
        }

        /// <summary>
        /// The division's racks (RackName), by name.
        /// </summary>
        public static DataTable GetRacks(string divisionCode)
        {
            return StoredProcedure.GetDataTable("GetRacks", new[] { new SqlParameter("@DivisionCode", divisionCode) });
        }

        public string DivisionCode { get; private set; }

        /// <summary>
        /// True for a full-service division, which uses racks and automated instruments.
        /// </summary>
        public bool ServiceTypeIndicator { get; private set; }
    }
}
