using System.Collections.Generic;
using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A pending antibody screen: the result of each screening cell, null for a cell that was not tested.
    /// </summary>
    public class PendingSpecimenAbsModel : PendingSpecimenTestModel
    {
        public PendingSpecimenAbsModel(IList<DataRow> rows) : base(rows) { }

        public string SC1 { get { return GetResult("SC1"); } }
        public string SC2 { get { return GetResult("SC2"); } }
        public string SC3 { get { return GetResult("SC3"); } }
        public string SC4 { get { return GetResult("SC4"); } }
        public string SC5 { get { return GetResult("SC5"); } }
        public string Interpretation { get { return GetResult("ABSInterp"); } }
    }
}
