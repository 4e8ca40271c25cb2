using System;
using System.Text.RegularExpressions;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Immutable object for representing timeouts used by the API using 
    /// various underlying representations.
    /// </summary>
    public sealed class Timeout
    {
        /// <summary>
        /// Milliseconds to seconds multiplier
        /// </summary>
        private const int MsMultiplier = 1000;

        /// <summary>
        /// Regular expression that check if certain string represents
        /// a whole number
        /// </summary>
        private static readonly Regex _isNumber = new Regex(@"\A\d+\Z");

        /// <summary>
        /// Number timeout represents in ms
        /// </summary>
        private int _valueInMilliseconds;


        #region Constructors and Factory methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intervalInMilliseconds">Timeout value represented in milliseconds - must be larger then 0.</param>
        /// <exception cref="ArgumentOutOfRangeException">If intervalInMilliseconds is not a positive value</exception>
        public Timeout(int intervalInMilliseconds)
        {
            // The value is checked in milliseconds and must be positive; zero and negative values
            // throw.
            string error;
            //Check preconditions
            if (!IsValidTimeoutValueInMilliseconds(intervalInMilliseconds, out error))
                throw new ArgumentOutOfRangeException("intervalInMilliseconds", SR.Exceptions.TimeoutSuppliedValueIsInvalid(error));

            _valueInMilliseconds = intervalInMilliseconds;
        }

        /// <summary>
        /// Parse method
        /// </summary>
        /// <param name="intervalInSeconds">Input string - cannot be null</param>
        /// <returns>Timeout object</returns>
        /// <exception cref="ArgumentNullException">Parameter is null</exception>
        /// <exception cref="StringParseException">Input string not a valid whole number</exception>
        public static Timeout ParseStringInSeconds(string intervalInSeconds)
        {
            //Check for preconditions
            if (intervalInSeconds == null)
                throw new ArgumentNullException("intervalInSeconds", SR.Exceptions.TimeoutInputStringIsNull());

            // Validation runs before conversion so that bad input surfaces as StringParseException
            // and not as FormatException or OverflowException.
            string error;
            if (!IsValidTimeoutInSecondsString(intervalInSeconds, out error))
                throw new StringParseException(SR.Exceptions.TimeoutSuppliedValueIsInvalid(error));

            // After validation seconds * 1000 is below int.MaxValue, so the checked multiply does
            // not overflow; "30" gives 30000 ms.
            return new Timeout(checked(Convert.ToInt32(intervalInSeconds) * MsMultiplier));
        }

        #endregion

        #region isValid methods
        /// <summary>
        /// Returns true of false depending if the number given in
        /// milliseconds is a valid timeout value
        /// </summary>
        /// <param name="testTimeoutValueInMilliseconds">Value to test</param>
        /// <param name="errorMessage">If result is true errorMessage is set to null, otherwise it is set to
        /// validation error message and result is set to false.
        /// </param>
        /// <returns>True if input is valid, false otherwise</returns>
        public static bool IsValidTimeoutValueInMilliseconds(int testTimeoutValueInMilliseconds, out string errorMessage)
        {
            // Zero counts as invalid, so the smallest timeout is 1 ms.
            if (testTimeoutValueInMilliseconds <= 0)
            {
                errorMessage = SR.Exceptions.TimeoutInputValueIsNotPositiveInteger();
                return false;
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Returns true of false depending if the string passed by argument
        /// is a valid vistalink timeout
        /// </summary>
        /// <param name="testTimeoutInSecondsString"></param>
        /// <param name="errorMessage">Validation error message if string is not valid timeout. Null if string is valid timeout.</param>
        /// <returns>True if string is valid vistalink timeout.</returns>
        public static bool IsValidTimeoutInSecondsString(string testTimeoutInSecondsString, out string errorMessage)
        {
            // The regex accepts only unsigned digit strings, so "-5", "1.5" and " 5" are rejected
            // before conversion.
            if (!CanBeConvertedToNaturalNumber(testTimeoutInSecondsString, out errorMessage)) return false;

            int timeoutInSec;
            
            try
            {
                // Only overflow can happen here, since the digit check above has passed; for
                // example "99999999999" exceeds int.MaxValue.
                timeoutInSec = Convert.ToInt32(testTimeoutInSecondsString);
            }
            catch (OverflowException)
            {
                errorMessage = SR.Exceptions.TimeoutValueInInputStringIsTooLarge(testTimeoutInSecondsString);
                return false;
            }

            // The seconds value is passed to the millisecond check only to reuse its "must be
            // positive" rule, which rejects "0".
            if (!IsValidTimeoutValueInMilliseconds(timeoutInSec, out errorMessage)) return false;

            // Doubles are used so the product cannot overflow during the check; 2147484 seconds
            // gives 2147484000, which is rejected, while 2147483 is accepted.
            if (Convert.ToDouble(timeoutInSec) * Convert.ToDouble(MsMultiplier) >= Convert.ToDouble(int.MaxValue))
            {
                // The limit shown is int.MaxValue / 1000 = 2147483.647, which Convert.ToInt32
                // rounds to 2147484.
                errorMessage = SR.Exceptions.TimeoutInputStringSecondsValueIsTooLarge(testTimeoutInSecondsString,
                    Convert.ToInt32(Convert.ToDouble(int.MaxValue)/Convert.ToDouble(MsMultiplier)));
                return false;
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// Helper method that checks that string value is numeric
        /// </summary>
        private static bool CanBeConvertedToNaturalNumber(string testValueString, out string errorMessage)
        {
            if (testValueString == null)
            {
                errorMessage = SR.Exceptions.TimeoutInputStringIsNull();
                return false;
            }

            // \A and \Z anchor the whole string, so embedded non-digits fail; note that \Z also
            // allows one trailing newline.
            if (!_isNumber.IsMatch(testValueString))
            {
                errorMessage = SR.Exceptions.TimeoutInputStringIsNotNumeric();
                return false;
            }

            errorMessage = null;
            return true;
        }

        #endregion

        #region Output methods
        /// <summary>
        /// Returns the timeout represented in seconds, rounded to
        /// the nearest whole number.
        /// </summary>
        /// <returns></returns>
        public int ToInt32Seconds()
        {
            // Convert.ToInt32 rounds halves to even: 1500 ms gives 2 and 2500 ms also gives 2,
            // while 1400 ms gives 1.
            return Convert.ToInt32(Convert.ToDouble(_valueInMilliseconds)/Convert.ToDouble(MsMultiplier));
        }

        /// <summary>
        /// Returns a string in seconds
        /// </summary>
        /// <returns></returns>
        public string ToStringSeconds()
        {
            return ToInt32Seconds().ToString();
        }

        /// <summary>
        /// Returns the Timeout value in milliseconds
        /// </summary>
        /// <returns></returns>
        public int ToInt32Milliseconds()
        {
            return _valueInMilliseconds;
        }
        #endregion
    }
}
