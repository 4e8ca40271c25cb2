using System;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// What the unit's label carries.
    /// </summary>
    public class BloodUnitMedia
    {
        public DateTime UnitExpirationDate { get; set; }
    }
}
