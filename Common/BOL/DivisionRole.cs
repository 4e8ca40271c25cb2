using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// The role a user has in one division.
    /// </summary>
    public class DivisionRole
    {
        public DivisionRole(DataRow row)
        {
            Division = new Division(row);
            UserRoleId = (int)row["UserRoleId"];
        }

        public Division Division { get; private set; }

        public int UserRoleId { get; private set; }
    }
}
