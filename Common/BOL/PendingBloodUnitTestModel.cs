using System;
using System.Collections.Generic;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending result set on a blood unit; its unit is the one the interface resolved, or the one the reviewer
    /// chose.
    /// </summary>
    public class PendingBloodUnitTestModel : PendingTestModel, IPendingBloodUnitTestModel
    {
        public PendingBloodUnitTestModel(IList<DataRow> rows) : base(rows)
        {
            BloodUnitId = rows[0]["BloodUnitId"] as string ?? "";
            if (rows[0]["BloodUnitGuid"] != DBNull.Value) BloodUnitModel = new BloodUnitModel(rows[0]);
            TestValidation = Validate(BloodUnitModel);
        }

        public string BloodUnitId { get; private set; }
        public BloodUnitModel BloodUnitModel { get; set; }

        internal override BloodUnitModel ReviewedBloodUnit { get { return BloodUnitModel; } }
    }
}
