using System.Collections.Generic;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending crossmatch of a unit assigned to the patient specimen's orders.
    /// </summary>
    public class PendingSpecimenXMatchModel : PendingBloodUnitTestModel, IPendingSpecimenTestModel
    {
        public PendingSpecimenXMatchModel(IList<DataRow> rows) : base(rows) { }
    }
}
