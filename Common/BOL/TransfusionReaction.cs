using System;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A unit implicated in a transfusion reaction, with what its returned bag showed.
    /// </summary>
    public class TransfusionReaction
    {
        public TransfusionReaction(Guid patientTransfusionGuid)
        {
            PatientTransfusionGuid = patientTransfusionGuid;
            BagHemolysisInspectionCode = string.Empty;
        }

        public TransfusionReaction(DataRow row) : this((Guid)row["PatientTransfusionGuid"])
        {
            BloodUnitGuid = (Guid)row["BloodUnitGuid"];
            BagReturnedIndicator = (bool)row["BagReturnedIndicator"];
            BagHemolysisInspectionCode = (string)row["BagHemolysisInspectionCode"];
            BagClericalChecksOkIndicator = (bool)row["BagClericalChecksOkIndicator"];
        }

        public Guid PatientTransfusionGuid { get; private set; }

        public Guid BloodUnitGuid { get; private set; }

        public bool BagReturnedIndicator { get; set; }

        /// <summary>
        /// The hemolysis inspection of the returned bag; empty until chosen.
        /// </summary>
        public string BagHemolysisInspectionCode { get; set; }

        public bool BagClericalChecksOkIndicator { get; set; }
    }
}
