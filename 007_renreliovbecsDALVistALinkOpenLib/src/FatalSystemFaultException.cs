namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// A system fault the server marked as fatal: the link cannot be used any more.
    /// </summary>
    public class FatalSystemFaultException : SystemFaultException
    {
        public FatalSystemFaultException(FaultInfo faultInfo)
            : base(faultInfo, true)
        {
        }
    }
}
