using System;
using System.Collections.Generic;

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
            return ProcedureRows.Get("GetAntigenTypingForConsistencyCheck", "@BloodUnitGuid", bloodUnitGuid, row => new GetAntigenTypingForConsistencyCheckDao
            {
                AntigenTypeName = (string)row["AntigenTypeName"],
                Positive = (int)row["Positive"]
            });
        }
    }
}
