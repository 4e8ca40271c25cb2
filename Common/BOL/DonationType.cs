namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// How a unit was donated; its one-letter code is part of a Codabar product code.
    /// </summary>
    public class DonationType
    {
        public string DonationTypeCode { get; set; }
    }
}
