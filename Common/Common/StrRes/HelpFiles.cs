using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Help file topics of the screens, from the HelpFiles resource.
    /// </summary>
    public class HelpFiles
    {
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("HelpFiles");

        public static class UC085
        {
            public static StringResourceItem FrmUnitDataReport()
            {
                return SR.GetItem(_resourceManager, "UC085_FrmUnitDataReport");
            }
        }
    }
}
