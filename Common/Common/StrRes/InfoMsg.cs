/*
 * Gives the information message texts. Its one method returns the UC015_BR1502_NoWorkloadDefined
 * text of the InfoMsg resource through SR.GetItem, with InfoMsg as the MessageClass.
 */
using System.Resources;

namespace renrelio.vbecs.Common.StrRes
{
    /// <summary>
    /// Information messages, from the InfoMsg resource.
    /// </summary>
    public class InfoMsg
    {
        private static readonly ResourceManager _resourceManager = SR.CreateResourceManagerInstance("InfoMsg");

        public static class UC015
        {
            public static StringResourceItem BR1502_NoWorkloadDefined()
            {
                return SR.GetItem(_resourceManager, "UC015_BR1502_NoWorkloadDefined");
            }
        }
    }
}
