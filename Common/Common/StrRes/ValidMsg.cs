using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Validation messages, from the ValidMsg resource.
    /// </summary>
    public class ValidMsg
    {
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("ValidMsg");

        public static class Locking
        {
            public static StringResourceItem PendingBloodUnitTestExists(string bloodUnitId)
            {
                return SR.GetItem(_resourceManager, "Locking_PendingBloodUnitTestExists", bloodUnitId);
            }

            public static StringResourceItem PendingSpecimenTestExists(string specimenUid)
            {
                return SR.GetItem(_resourceManager, "Locking_PendingSpecimenTestExists", specimenUid);
            }
        }
    }
}
