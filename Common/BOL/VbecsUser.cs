using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A user of the program, with the role they have in the division they work in.
    /// </summary>
    public class VbecsUser
    {
        private VbecsUser(DataRow row)
        {
            VbecsUserId = (string)row["VbecsUserId"];
            UserName = (string)row["UserName"];
            UserDuz = row["UserDuz"] as string;
            CurrentDivisionRole = new DivisionRole(row);
        }

        /// <summary>
        /// The user whose login id is vbecsUserId, with their role in that division; null when the division has no such user.
        /// </summary>
        public static VbecsUser GetVbecsUser(string vbecsUserId, string divisionCode)
        {
            DataTable table = StoredProcedure.GetDataTable("GetVbecsUser", new[] { new SqlParameter("@VbecsUserId", vbecsUserId), new SqlParameter("@DivisionCode", divisionCode) });
            return table.Rows.Count == 0 ? null : new VbecsUser(table.Rows[0]);
        }

        /// <summary>
        /// The division's users (VbecsUserId, UserName), by name.
        /// </summary>
        public static DataTable GetVbecsUsers(string divisionCode)
        {
            return StoredProcedure.GetDataTable("GetVbecsUsers", new[] { new SqlParameter("@DivisionCode", divisionCode) });
        }

        public string VbecsUserId { get; private set; }

        public string UserName { get; private set; }

        /// <summary>
        /// The user's DUZ on the VistA server, which a VistALink logon must give back.
        /// </summary>
        public string UserDuz { get; private set; }

        public DivisionRole CurrentDivisionRole { get; private set; }
    }
}
