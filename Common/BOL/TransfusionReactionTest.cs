using System;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A serologic test of a transfusion reaction workup: ABO, Rh, ABS or DAT of the specimens, or XM of an implicated unit,
    /// with its pre- and post-transfusion interpretations (null when not given).
    /// </summary>
    public class TransfusionReactionTest
    {
        public TransfusionReactionTest(string testName, Guid bloodUnitGuid)
        {
            TestName = testName;
            BloodUnitGuid = bloodUnitGuid;
        }

        public TransfusionReactionTest(DataRow row) : this((string)row["TestName"], row["BloodUnitGuid"] as Guid? ?? Guid.Empty)
        {
            PreTransfusionInterp = row["PreTransfusionInterp"] as string;
            PostTransfusionInterp = row["PostTransfusionInterp"] as string;
            TestDate = (DateTime)row["TestDate"];
            TestedBy = row["TestedBy"] as string;
            RackName = row["RackName"] as string;
            InstrumentName = row["InstrumentName"] as string;
        }

        public string TestName { get; private set; }

        /// <summary>
        /// The implicated unit of a crossmatch; empty for a specimen test.
        /// </summary>
        public Guid BloodUnitGuid { get; private set; }

        public string PreTransfusionInterp { get; set; }

        public string PostTransfusionInterp { get; set; }

        public DateTime TestDate { get; set; }

        public string TestedBy { get; set; }

        public string RackName { get; set; }

        public string InstrumentName { get; set; }
    }
}
