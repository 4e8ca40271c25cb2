using System;
using System.Data;
using System.Data.SqlClient;
using renrelio.vbecs.DAL;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A test ordered on a patient's specimen (a transfusion reaction workup is one).
    /// </summary>
    public class OrderedTest
    {
        public OrderedTest(Guid orderedTestGuid)
        {
            DataRow row = StoredProcedure.GetDataTable("GetOrderedTest", new[] { new SqlParameter("@OrderedTestGuid", orderedTestGuid) }).Rows[0];
            OrderedTestGuid = orderedTestGuid;
            Patient = new Patient((Guid)row["PatientGuid"]);
            RowVersion = (byte[])row["RowVersion"];
        }

        public Guid OrderedTestGuid { get; private set; }

        public Patient Patient { get; private set; }

        public byte[] RowVersion { get; private set; }
    }
}
