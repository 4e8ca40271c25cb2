/*
 * Holds the logged-on user's DUZ and five name parts, set once through the constructor. No value
 * is checked, so nulls and empty strings are kept as given.
 */
namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The logged-on VistA user: DUZ and name parts.
    /// </summary>
    public class VistAUserInfo
    {
        public VistAUserInfo(string duz, string namePrefix, string firstName, string middleName, string lastName, string nameSuffix)
        {
            Duz = duz;
            NamePrefix = namePrefix;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            NameSuffix = nameSuffix;
        }

        public string Duz { get; }
        public string NamePrefix { get; }
        public string FirstName { get; }
        public string MiddleName { get; }
        public string LastName { get; }
        public string NameSuffix { get; }
    }
}
