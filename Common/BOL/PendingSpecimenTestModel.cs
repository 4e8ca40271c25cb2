using System.Collections.Generic;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending result set on a patient specimen (ABO/Rh, DAT, antigen typing).
    /// </summary>
    public class PendingSpecimenTestModel : PendingTestModel, IPendingSpecimenTestModel
    {
        public PendingSpecimenTestModel(IList<DataRow> rows) : base(rows) { }
    }
}
