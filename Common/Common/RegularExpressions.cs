using System.Text.RegularExpressions;

namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The patterns user input is checked against (upper-case input).
    /// </summary>
    public static class RegularExpressions
    {
        /// <summary>
        /// One letter (the last name's initial) and the last four digits of the patient id, e.g. S1234.
        /// </summary>
        public static Regex PatientInitialAndLastFour()
        {
            return new Regex(@"^[A-Z]\d{4}$");
        }

        /// <summary>
        /// A patient id, or part of one: digits, with or without the dashes of its display form.
        /// </summary>
        public static Regex PatientId()
        {
            return new Regex(@"^\d[\d-]*$");
        }

        /// <summary>
        /// The start of a last name.
        /// </summary>
        public static Regex PatientName()
        {
            return new Regex(@"^[A-Z][A-Z' -]*$");
        }
    }
}
