/*
 * Supplies the help topic of each automated testing and report screen. Every method returns,
 * through SR.GetItem, the HelpFiles resource text under the key built from its nested class and
 * its name, with no arguments. A missing key therefore yields the generic retrieval failure text
 * instead of an exception.
 */
using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Help file topics of the screens, from the HelpFiles resource.
    /// </summary>
    public class HelpFiles
    {
        /// <summary>
        /// Created with the outer class and read by both nested classes; the items it yields carry
        /// HelpFiles as their MessageClass.
        /// </summary>
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("HelpFiles");

        public static class UC085
        {
            public static StringResourceItem FrmUnitDataReport()
            {
                return SR.GetItem(_resourceManager, "UC085_FrmUnitDataReport");
            }
        }

        /// <summary>
        /// Holds one topic per tab of the automated testing screens, for patient and blood unit
        /// results. A new tab needs both a method here and a matching UC115_ key in the resource.
        /// </summary>
        public static class UC115
        {
            public static StringResourceItem AutomatedTestingPatientAbsTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientAbsTab");
            }

            public static StringResourceItem AutomatedTestingPatientAboRhTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientAboRhTab");
            }

            public static StringResourceItem AutomatedTestingPatientAntigenTypingTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientAntigenTypingTab");
            }

            public static StringResourceItem AutomatedTestingPatientDatTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientDatTab");
            }

            public static StringResourceItem AutomatedTestingPatientXMatchTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientXMatchTab");
            }

            public static StringResourceItem AutomatedTestingPatientSelectPendingOrders()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingPatientSelectPendingOrders");
            }

            public static StringResourceItem AutomatedTestingBloodUnitAboRhTab()
            {
                return SR.GetItem(_resourceManager, "UC115_AutomatedTestingBloodUnitAboRhTab");
            }
        }
    }
}
