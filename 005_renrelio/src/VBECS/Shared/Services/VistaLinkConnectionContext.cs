using renrelio.vbecs.GUI;

namespace VBECS.Shared.Services
{
    /// <summary>
    /// The desktop program's VistALink connection: the broker its start registers. It lives in the
    /// GUI assembly, which can reference the VistALink client (that client references VBECS.Shared).
    /// </summary>
    public class VistaLinkConnectionContext
    {
        private static readonly VistaLinkConnectionContext _instance = new VistaLinkConnectionContext();

        public static VistaLinkConnectionContext Instance()
        {
            return _instance;
        }

        public RpcBrokerInteractive VistaLinkBroker { get; set; }
    }
}
