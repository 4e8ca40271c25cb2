using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL.Models
{
    /// <summary>
    /// One antigen typing result of a blood unit, as the consistency check reads it.
    /// </summary>
    public class GetAntigenTypingForConsistencyCheckDao
    {
        public string AntigenTypeName { get; set; }
        /// <summary>
        /// 1 when the antigen tested positive.
        /// </summary>
        public int Positive { get; set; }

        public static List<GetAntigenTypingForConsistencyCheckDao> GetAntigenTyping(Guid bloodUnitGuid)
        {
            DataTable table = StoredProcedure.GetDataTable("GetAntigenTypingForConsistencyCheck",
                new[] { new SqlParameter("@BloodUnitGuid", SqlDbType.UniqueIdentifier) { Value = bloodUnitGuid } });
            return table.Rows.Cast<DataRow>().Select(row => new GetAntigenTypingForConsistencyCheckDao
            {
                AntigenTypeName = (string)row["AntigenTypeName"],
                Positive = (int)row["Positive"]
            }).ToList();
        }
    }
}
