/*
 * Builds validation message texts from the ValidMsg resource, for record locks held on pending
 * tests and for checks of automated test and unit data. Each method passes its arguments, in
 * order, to SR.GetItem for the key named after its nested class and itself.
 */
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
            /// <summary>
            /// bloodUnitId fills {0} of the Locking_PendingBloodUnitTestExists text; a null id
            /// prints as empty.
            /// </summary>
            public static StringResourceItem PendingBloodUnitTestExists(string bloodUnitId)
            {
                return SR.GetItem(_resourceManager, "Locking_PendingBloodUnitTestExists", bloodUnitId);
            }

            public static StringResourceItem PendingSpecimenTestExists(string specimenUid)
            {
                return SR.GetItem(_resourceManager, "Locking_PendingSpecimenTestExists", specimenUid);
            }
        }

        public static class UC115
        {
            public static StringResourceItem ReviewCommentRequired()
            {
                return SR.GetItem(_resourceManager, "UC115_ReviewCommentRequired");
            }

            /// <summary>
            /// expirationDate is boxed into the argument list. A date is formatted by the current
            /// culture unless the text gives a format such as {1:d}, and a null date prints as
            /// empty.
            /// </summary>
            public static StringResourceItem UnitExpired(string unitId, System.DateTime? expirationDate)
            {
                return SR.GetItem(_resourceManager, "UC115_UnitExpired", unitId, expirationDate);
            }

            /// <summary>
            /// The three values fill {0} to {2} in the order unit id, interpretation, labeled
            /// ABO/Rh. Swapping two of them would print each in the other's place without any
            /// error.
            /// </summary>
            public static StringResourceItem UnitAboRhDiscrepancy(string unitId, string interpretation, string labeledAboRh)
            {
                return SR.GetItem(_resourceManager, "UC115_UnitAboRhDiscrepancy", unitId, interpretation, labeledAboRh);
            }

            public static StringResourceItem IncompatibleCrossmatch(string unitId, string specimenUid)
            {
                return SR.GetItem(_resourceManager, "UC115_IncompatibleCrossmatch", unitId, specimenUid);
            }

            public static StringResourceItem SpecimenLocked(string specimenUid)
            {
                return SR.GetItem(_resourceManager, "UC115_SpecimenLocked", specimenUid);
            }
        }

        public static class UC026
        {
            public static StringResourceItem BR21TargetDateRange(string unitId, string productType)
            {
                return SR.GetItem(_resourceManager, "UC026_BR21TargetDateRange", unitId, productType);
            }

            public static StringResourceItem BR28ExpirationDateOutOfRange(string unitId, string productType)
            {
                return SR.GetItem(_resourceManager, "UC026_BR28ExpirationDateOutOfRange", unitId, productType);
            }
        }
    }
}
