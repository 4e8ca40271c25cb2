using System;

namespace renrelio.vbecs.BOL.Models.Modify
{
    /// <summary>
    /// A blood product that a modification can produce from a unit.
    /// </summary>
    public interface ITargetProduct
    {
        Guid BloodProductGUID { get; }
        string ProductCode { get; }
        string ProductShortName { get; }
        string CodeAndShortName { get; }
    }
}
