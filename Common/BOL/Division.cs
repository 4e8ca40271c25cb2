using System.Data;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A division (a blood bank) of the facility.
    /// </summary>
    public class Division
    {
        public Division(DataRow row)
        {
            DivisionCode = (string)row["DivisionCode"];
            ServiceTypeIndicator = (bool)row["ServiceTypeIndicator"];
        }

        public string DivisionCode { get; private set; }

        /// <summary>
        /// True for a full-service division, which uses racks and automated instruments.
        /// </summary>
        public bool ServiceTypeIndicator { get; private set; }
    }
}
