namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The base VistALink message API fault exception.
    /// This is the base type for all API exceptions that
    /// are thrown because a fault message was encountered back from a VistALink server
    /// </summary>
    public class VistALinkFaultException : VistALinkException
    {

        #region Const and field definitions
        //The fault information given back from the VistALink server
        private readonly FaultInfo _faultInfo;
        //Indicates if this is a fatal condition
        private readonly bool _fatalFlag;
        #endregion

        #region Constructor(s)
        #region Constructor: VistALinkFaultException(FaultInfo)
        /// <summary>
        /// Constructor. Creates a VistALinkFaultException with default fatal flag (false).
        /// </summary>
        /// <param name="faultInfo">Information about the fault</param>
        public VistALinkFaultException(FaultInfo faultInfo)
            :this(faultInfo, false)
        {

        }
        #endregion
        #region Constructor: VistALinkFaultException(FaultInfo, bool)
        /// <summary>
        /// Protected constructor for use by derived classes.
        /// </summary>
        /// <param name="faultInfo">Information about the fault</param>
        /// <param name="isFatal">True indicates the fault message was itself a fatal fault; false indicates a
        /// non-fatal condition.
        /// </param>
        protected VistALinkFaultException(FaultInfo faultInfo, bool isFatal)
            : base(PrepareExceptionMessageFromFaultInfo(faultInfo))
        {
            // The fault info may be null; the message helper then uses the "no fault info" text.
            _faultInfo = faultInfo;
            // The public constructor always passes false, so only derived types can mark a fault
            // as fatal.
            _fatalFlag = isFatal;
        }
        #endregion
        #region Private helper method: PrepareExceptionMessageFromFaultInfo(FaultInfo)
        /// <summary>
        /// Helper method that generates message used in exception
        /// </summary>
        /// <param name="faultInfo">Information about the fault in the receiving logic
        /// was sent the fault message (i.e server)</param>
        /// <returns></returns>
        private static string PrepareExceptionMessageFromFaultInfo(FaultInfo faultInfo)
        {
            // Runs before the constructor body, since its result is the base message; the
            // FaultInfo text therefore has to be ready when the exception is built.
            return (faultInfo == null) ? SR.Exceptions.FaultExceptionNoFaultInfoAvailable() : SR.Exceptions.FaultExceptionFaultMessageReceived(faultInfo.ErrorMessage, faultInfo.ToString());
        }
        #endregion
        #endregion

        #region Public Properties
        #region Property: FaultInfo
        /// <summary>
        /// The FaultInfo structure containing details about the exception.
        /// </summary>
        public FaultInfo FaultInfo
        {
            get
            {
                // May return null when the exception was created without fault information.
                return _faultInfo;
            }
        }
        #endregion
        #region Property: IsFatal
        /// <summary>
        /// Contains True if the fault was a "Fatal Fault" received back from the server,
        /// False otherwise.
        /// </summary>
        public bool IsFatal
        {
            get
            {
                return _fatalFlag;
            }
        }
        #endregion
        #endregion
    }
}
