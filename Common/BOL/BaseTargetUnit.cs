using System;

namespace renrelio.vbecs.BOL
{
    /// <summary>
    /// A unit being made by a modification: the new unit, its target product, the expiration date the
    /// modification allows, and the exception report of an extension past that date.
    /// </summary>
    public class BaseTargetUnit
    {
        /// <summary>
        /// The lowest role id (supervisor) that may extend an expiration date past the calculated one.
        /// </summary>
        private const int LowestRoleAllowedToExtendExpirationDate = 5;

        public BaseTargetUnit(BloodUnit newUnit, BloodProduct targetBloodProduct, DateTime calculatedTargetExpirationDate)
        {
            NewUnit = newUnit;
            TargetBloodProduct = targetBloodProduct ?? new BloodProduct();
            CalculatedTargetExpirationDate = calculatedTargetExpirationDate;
        }

        public BloodUnit NewUnit { get; private set; }

        /// <summary>
        /// The product the unit becomes; its GUID is empty while none is chosen.
        /// </summary>
        public BloodProduct TargetBloodProduct { get; set; }

        public DateTime CalculatedTargetExpirationDate { get; private set; }

        /// <summary>
        /// The override that extends the expiration date past the calculated one; null while within it.
        /// </summary>
        public ExceptionReport ExpirationDateExtensionException { get; private set; }

        public void AddExpirationDateExtensionException(ExceptionReport exceptionReport)
        {
            ExpirationDateExtensionException = exceptionReport;
        }

        public void ClearExpirationDateExtensionException()
        {
            ExpirationDateExtensionException = null;
        }

        public static bool CanUserExtendTargetUnitExpirationDate(VbecsUser user)
        {
            return user != null && user.CurrentDivisionRole.UserRoleId >= LowestRoleAllowedToExtendExpirationDate;
        }
    }
}
