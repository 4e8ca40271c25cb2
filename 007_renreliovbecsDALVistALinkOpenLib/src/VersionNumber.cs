using System;
using System.Text;
using System.Text.RegularExpressions;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// This class represents a version number, i.e. an application version number.
    /// A version number can have numbers separated by dots. Each number must be a 
    /// positive number between 0 and 99999 and can be no longer then 5 digits.
    /// VersionNumber class class represents immutable version number. 
    /// Besides simple number it supports Minor[.Major[.Majorer[.etc....]]] notation, for example 1.0.1, 1.0.0.1.
    /// This structure can be compared.
    /// </summary>
    public class VersionNumber : IComparable
    {
        /// <summary>
        /// This regex is used to check the validity of the version string
        /// </summary>
        private static readonly Regex _versionNumberCheckRegex = new Regex(@"\A\d{1,5}(\.\d{1,5})*\Z");

        /// <summary>
        /// Separator between version groups
        /// </summary>
        private const char VersionGroupSeparator = '.';
        /// <summary>
        /// Holds one int per dot-separated group, in order from left to right; there is always at
        /// least one group.
        /// </summary>
        private readonly int[] _versionGroups;

        /// <summary>
        /// A constructor
        /// </summary>
        /// <param name="versionNumberAsString">Version number string representation - must be in the format
        /// Minor[.Major[.Majorer[.etc....]]]</param>
        /// <exception cref="ArgumentNullException">If version number is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">If version number is not in the Minor[.Major[.Majorer[.etc....]]] format</exception>
        public VersionNumber(string versionNumberAsString)
        {
            if (versionNumberAsString == null) throw new ArgumentNullException("versionNumberAsString");

            // Every group has 1 to 5 digits, at most 99999, so the int.Parse calls below cannot
            // overflow; empty groups like "1..2" are rejected.
            if (!_versionNumberCheckRegex.IsMatch(versionNumberAsString))
                throw new ArgumentOutOfRangeException(SR.Exceptions.VersionNumberIncorrectInputStringFormat(versionNumberAsString));

            // After the regex check, splitting on '.' yields only non-empty digit strings.
            var splitVersionNumber = versionNumberAsString.Split(VersionGroupSeparator);

            _versionGroups = new int[splitVersionNumber.Length];
            for (int i = 0; i < splitVersionNumber.Length; i++) 
                _versionGroups[i] = int.Parse(splitVersionNumber[i]);
        }

        /// <summary>
        /// Factory method. Factory method that returns VersionNumber instance if version number is valid.
        /// </summary>
        /// <param name="versionNumberString">String representing a version number in the format Minor[.Major[.Majorer[.etc....]]].
        /// Cannot be null.</param>
        /// <returns></returns>
        /// <exception cref="StringParseException">Input value doesn't match the format</exception>
        /// <exception cref="ArgumentNullException">Parameter value is null</exception>
        public static VersionNumber Parse(string versionNumberString)
        {
            if (versionNumberString == null) throw new ArgumentNullException("versionNumberString");

            try
            {
                // Null is already handled above, so only the format failure is translated into
                // StringParseException.
                return new VersionNumber(versionNumberString);
            }
            catch (ArgumentOutOfRangeException ae)
            {
                throw new StringParseException(ae.Message);
            }
        }

        /// <summary>
        /// Generates the string representation of a version number
        /// Minor[.Major[.Majorer[.etc....]]].
        /// </summary>
        /// <returns>Generated string value</returns>
        public override string ToString()
        {
            // Leading zeros are not kept, so "01.002" is written back as "1.2".
            StringBuilder resultStringBuilder = new StringBuilder();
            
            //Initialize the string with a minor version
            resultStringBuilder.Append(_versionGroups[0].ToString());

            for(var groupIndex = 1; groupIndex < _versionGroups.Length; groupIndex++)
            {
                resultStringBuilder.Append(VersionGroupSeparator);
                resultStringBuilder.Append(_versionGroups[groupIndex].ToString());
            }

            return resultStringBuilder.ToString();
        }

        /// <summary>
        /// CompareTo method implementation
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>Return value indicating ordering of "this" and obj</returns>
        public int CompareTo(object obj)
        {
            // Any version number ranks after null.
            if (obj == null) return 1;

            if (!(obj is VersionNumber))
                throw new ArgumentException(SR.Exceptions.VersionNumberObjectToCompareIsOfWrongType(this, GetType().Name));

            VersionNumber versionNumberToCompareTo = (VersionNumber) obj;

            // The same instance compares equal without walking the groups.
            if (this == versionNumberToCompareTo) return 0;

            // Only the shared prefix is compared group by group, numerically, so 1.2 ranks before
            // 1.10.
            int compareGroupsTo = (_versionGroups.Length < versionNumberToCompareTo._versionGroups.Length)
                                  ? _versionGroups.Length
                                  : versionNumberToCompareTo._versionGroups.Length;

            for (int groupIndex = 0; groupIndex < compareGroupsTo; groupIndex++)
            {
                int temporaryComparisonResult = _versionGroups[groupIndex].CompareTo(
                    versionNumberToCompareTo._versionGroups[groupIndex]);

                if (temporaryComparisonResult != 0) return temporaryComparisonResult;
            }

            //There is one more possible scenario: version 1.1.1 VS 1.1 or 1.1.0. Both versions can be considered equal,
            //we build a special method to deal with that
            if (_versionGroups.Length == versionNumberToCompareTo._versionGroups.Length) return 0;

            //1.1.1 VS 1.1
            if (_versionGroups.Length > versionNumberToCompareTo._versionGroups.Length) 
                return (DoesVersionNumberEndsWithNulls(_versionNumberGroupsToCheck: _versionGroups, startingIndex: compareGroupsTo))
                           ? 0
                           : 1;

            //1.1 VS 1.1.1
            return (DoesVersionNumberEndsWithNulls(_versionNumberGroupsToCheck: versionNumberToCompareTo._versionGroups, startingIndex: compareGroupsTo))
                       ? 0
                       : -1;
        }

        private static bool DoesVersionNumberEndsWithNulls(int[] _versionNumberGroupsToCheck, int startingIndex)
        {
            for (int versionGroupToCheckIndex = startingIndex; versionGroupToCheckIndex < _versionNumberGroupsToCheck.Length;
                 versionGroupToCheckIndex++)
            {
                if (_versionNumberGroupsToCheck[versionGroupToCheckIndex] != 0) return false;
            }

            return true;
        }
    }
}
