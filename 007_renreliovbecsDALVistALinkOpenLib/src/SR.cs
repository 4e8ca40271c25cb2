using System;
using System.Resources;
using System.Reflection;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Strongly-typed string retrieval class
    /// </summary>
    internal sealed class SR
    {
        /// <summary>
        /// A disallowed constructor - this prevents instantiation of this class
        /// because all of its methods and fields are static.
        /// </summary>
        private SR() { }

        /// <summary>
        /// Generic failure message thrown when string retrieval works incorrectly 
        /// </summary>
        public const string StringRetrievalFailureMessage = @"There was an error while retrieving string from application resources";

        /// <summary>
        /// Creates a resource manager instance from a given file
        /// </summary>
        /// <param name="resourceFileNameRoot">Resource file name root</param>
        /// <returns></returns>
        private static ResourceManager CreateResourceManagerInstance(string resourceFileNameRoot)
        {            
            // The resource base name is this namespace plus the root name, so "Exceptions" looks
            // up the embedded "renrelio.vbecs.DAL.VistALink.OpenLibrary.Exceptions" resources;
            // renaming the namespace or the resource file breaks every lookup.
            return new ResourceManager(string.Format("renrelio.vbecs.DAL.VistALink.OpenLibrary.{0}", resourceFileNameRoot), Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Returns a format result based on raw string found in a given cultural context.
        /// If raw string or the format is invalid will return StringRetrievalFailureMessage instead
        /// of throwing an exception.
        /// </summary>
        /// <param name="rawString"></param>
        /// <param name="args">Optional format arguments</param>
        private static string GetFormatString(string rawString, params object[] args)
        {
            //Now format and generate the requested value
            try
            {
                // If the key is missing, GetString returns null and string.Format throws; a
                // resource with more placeholders than args also throws. Both cases end in the
                // catch below.
                return string.Format(rawString, args);
            }
            catch //Making any and all exceptions with more specific handling get processed like this
            {
                // Every message accessor returns a string and never throws, so building an error
                // message can't hide the error being reported; the cost is that any lookup or
                // format failure collapses into this one generic text.
                return SR.StringRetrievalFailureMessage;
            }
        }

        /// <summary>
        /// Holds exceptions strings
        /// </summary>
        internal sealed class Exceptions
        {
            /// <summary>
            /// Contains resources requested by all operations
            /// </summary>
            static readonly ResourceManager _resourceManager;

            /// <summary>
            /// Disallowed constructor
            /// </summary>
            private Exceptions(){}

            /// <summary>
            /// Class constructor
            /// </summary>
            static Exceptions()
            {
                // The resource manager is created once, the first time any message in this class
                // is requested, and is then shared by all accessors.
                _resourceManager = CreateResourceManagerInstance("Exceptions");
            }


             /// <summary>
            ///   Looks up a localized string similar to {0} message submitted by Security has an invalid response status. Status must be one of accept or reject..
            /// </summary>
            public static string SecSetupAndInroInvalidResponseStatus(object arg0)
            {
                    // Each accessor passes exactly the arguments its resource string expects; a
                    // placeholder the args don't cover makes it return the generic failure text.
                    return GetFormatString(_resourceManager.GetString("SecSetupAndInroInvalidResponseStatus"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Invalid response status &quot;{0}&quot; encountered when parsing an VlSimpleResponseMessage instance. Status must be one of accept or reject..
            /// </summary>
            public static string VlSimpleResponseMsgWrongResponseStatus(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VlSimpleResponseMsgWrongResponseStatus"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to An XML CDATA element was expected to be the first child under node &quot;{0}&quot; but was not found..
            /// </summary>
            public static string XmlParseCDataNotFoundWhereExpected(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("XmlParseCDataNotFoundWhereExpected"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to the string to deobufscate is too short..
            /// </summary>
            public static string VistAObfuscatorStringToDeobufscateIsTooShort()
            {
                    // A message with no arguments is still sent through string.Format, so a
                    // literal brace in the resource text must be doubled.
                    return GetFormatString(_resourceManager.GetString("VistAObfuscatorStringToDeobufscateIsTooShort"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The handler node specified in close socket request with socket is not a vistalink.open handler instance. Handler class name: &quot;{0}&quot;. Node Id: &quot;{1}&quot;..
            /// </summary>
            public static string VistALinkCloseSocketRequestMsgIncorrectHandlerMode(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistALinkCloseSocketRequestMsgIncorrectHandlerMode"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to {0} message submitted by Security has an invalid response status. Status must be one of partial, session or rejected..
            /// </summary>
            public static string PartialSuccessInvalidResponseStatus(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("PartialSuccessInvalidResponseStatus"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The parameter set and its RPC-encoded serialized version cannot contain two entries with the same parameter position &quot;{0}&quot;..
            /// </summary>
            public static string RpcParameterCollectionDuplicateParameterPosition(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("RpcParameterCollectionDuplicateParameterPosition"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied string could not be deobufscated because it is invalid.
            /// </summary>
            public static string VistAObfuscatorStringToDeobufscateIsInvalid()
            {
                    return GetFormatString(_resourceManager.GetString("VistAObfuscatorStringToDeobufscateIsInvalid"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The Xml is not a valid VistALinkMessage xml. Expected root element of &quot;VistALinkMessage&quot;..
            /// </summary>
            public static string MalformedVistALinkMessageXmlString()
            {
                    return GetFormatString(_resourceManager.GetString("MalformedVistALinkMessageXmlString"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Access code{0}, verify code{1} are too short.  Total length must be at least 12 characters..
            /// </summary>
            public static string VistASecurityCodeInputStringIsTooShort(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistASecurityCodeInputStringIsTooShort"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Xml document element &quot;{0}&quot; is invalid. More than one instance of element &quot;{1}&quot; was found..
            /// </summary>
            public static string XmlParseMoreThanOneElementWasFound(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("XmlParseMoreThanOneElementWasFound"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The division list must contain at least two entries, one with the primary IEN and one with the sharing IEN.  They can be the same or different..
            /// </summary>
            public static string DivisionListAtLeastTwoEntriesRequired()
            {
                    return GetFormatString(_resourceManager.GetString("DivisionListAtLeastTwoEntriesRequired"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Supplied security string &quot;{0}&quot; is invalid.  The security string must be a valid 26 character lower case alpha (a-z) string with 2 semicolons..
            /// </summary>
            public static string VistASecurityCodeSuppliedSecurityStringWasInvalid(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VistASecurityCodeSuppliedSecurityStringWasInvalid"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The RPC parameter class &quot;{0}&quot; has a parameter position of &quot;{1}&quot;, which is outside the valid range of &quot;{2}&quot;..
            /// </summary>
            public static string InvalidRpcParameterPosition(object arg0, object arg1, object arg2)
            {
                    return GetFormatString(_resourceManager.GetString("InvalidRpcParameterPosition"), arg0, arg1, arg2);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The {0} message has an invalid inst_src IEN. Atleast 1 valid value is required..
            /// </summary>
            public static string SecDivisionRequestMessageInvalidIEN(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("SecDivisionRequestMessageInvalidIEN"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The fault message received indicated the RPC failed on the remote system. The fault message is: {0} The corresponding FaultInfo structure is: {1}.
            /// </summary>
            public static string FaultExceptionFaultMessageReceived(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("FaultExceptionFaultMessageReceived"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied &quot;{0}&quot; already exists in ServerConnectionInfoCollection. Supplied object:  &quot;{1}&quot;..
            /// </summary>
            public static string ServerConnectionInfoCollectionDuplicateHandle(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("ServerConnectionInfoCollectionDuplicateHandle"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The input string representing the timeout value was not an whole number..
            /// </summary>
            public static string TimeoutInputStringIsNotNumeric()
            {
                    return GetFormatString(_resourceManager.GetString("TimeoutInputStringIsNotNumeric"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The maximum number of RPC parameters supported by this collection is {0}..
            /// </summary>
            public static string MaxNumberOfRpcParametersReached(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("MaxNumberOfRpcParametersReached"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Deserialization of the object of type &quot;{0}&quot; failed within node &quot;{1}&quot; because the inner exception caused an abort of processing..
            /// </summary>
            public static string XmlDeserializationFailedDueToInnerException(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("XmlDeserializationFailedDueToInnerException"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The input string provided to object constructor &quot;{0}&quot; - is not a valid string representation of a version number..
            /// </summary>
            public static string VersionNumberIncorrectInputStringFormat(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VersionNumberIncorrectInputStringFormat"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The XmlMessage object name &quot;{0}&quot;, encountered an exception from the constructor used to initialize the object from xml.  The inner exception and its stack trace follow. The exception message was: &quot;{1}&quot;..
            /// </summary>
            public static string XmlMessageParseCausedExceptionInConstructor(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("XmlMessageParseCausedExceptionInConstructor"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to {0} message submitted by Security has an invalid response status. Status must be hrt or xu..
            /// </summary>
            public static string SecLogonSuccessRespMsgInvalidStatus(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("SecLogonSuccessRespMsgInvalidStatus"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The xml document element was expected to be &quot;{0}&quot; but was not found.  The xml may not be a VistALink message .
            /// </summary>
            public static string VistALinkMessageXmlDocumentElementNotFound(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VistALinkMessageXmlDocumentElementNotFound"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The parameter &quot;{0}&quot; cannot be blank or space-only.
            /// </summary>
            public static string ParameterCannotBeBlankOrSpacesOnly(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("ParameterCannotBeBlankOrSpacesOnly"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Object to compare to &quot;{0}&quot; is not an instance of &quot;{1}&quot;..
            /// </summary>
            public static string VersionNumberObjectToCompareIsOfWrongType(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VersionNumberObjectToCompareIsOfWrongType"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied value of &quot;{0}&quot; for the portNumber argument was not between &quot;{1}&quot; and 65534..
            /// </summary>
            public static string ServerConnectionInfoPortNumberIsOutOfRange(object arg0, object arg1)
            {
                    // ServerConnectionInfo passes the rejected port and the lowest port.
                    return GetFormatString(_resourceManager.GetString("ServerConnectionInfoPortNumberIsOutOfRange"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Disallowed character &quot;{0}&quot; found in input string &quot;{1}&quot;.  Access and verify codes may not contain the characters semicolon (;), carriage return, or line feed. Access and verify code must be at least 3 characters but may not exceed 12 characters each..
            /// </summary>
            public static string VistASecurityCodeDisallowedCharFoundInInputString(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistASecurityCodeDisallowedCharFoundInInputString"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The client version of &quot;{0}&quot; does not match the version of &quot;{1}&quot; sent by the server..
            /// </summary>
            public static string VistALinkSecurityVersionMismatch(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistALinkSecurityVersionMismatch"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The VistALinkMessageSourceXmlDoc instance does not preserve whitespace..
            /// </summary>
            public static string VistALinkMessageSourceXmlDocPreservesWhiteSpace()
            {
                    return GetFormatString(_resourceManager.GetString("VistALinkMessageSourceXmlDocPreservesWhiteSpace"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Client logon failed because the Security MGAPI returned results that indicate an invalid access and/or verify code. Raw Security MGAPI results string is &quot;{0}&quot;..
            /// </summary>
            public static string SecurityLogonRequestUnableToParseAccessCodes(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("SecurityLogonRequestUnableToParseAccessCodes"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The input string representing the timeout value cannot be null..
            /// </summary>
            public static string TimeoutInputStringIsNull()
            {
                    return GetFormatString(_resourceManager.GetString("TimeoutInputStringIsNull"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to An internal validation issue occurred while validating an RpcParameter instance. Detailed information: {0}..
            /// </summary>
            public static string RpcParametersCollectionInconsistencyFound(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("RpcParametersCollectionInconsistencyFound"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The number of attempts cannot be negative or equal to zero. Supplied number of attempts: {0}..
            /// </summary>
            public static string InvalidNumberOfAttempts(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("InvalidNumberOfAttempts"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to While deserializing an rpc string array, a duplicate index of &quot;{0}&quot; was found..
            /// </summary>
            public static string DuplicateIndexKeyDuringRpcArrayParameterDeserialization(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("DuplicateIndexKeyDuringRpcArrayParameterDeserialization"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied timeout value was found to be invalid.  The message representing the exceptional case follows: {0}.
            /// </summary>
            public static string TimeoutSuppliedValueIsInvalid(object arg0)
            {
                    // Used as a wrapper: the inner validation message from Timeout is inserted as
                    // the single argument.
                    return GetFormatString(_resourceManager.GetString("TimeoutSuppliedValueIsInvalid"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Supplied IP address {0} cannot be blank..
            /// </summary>
            public static string ServerConnectionInfoBlankIpString(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("ServerConnectionInfoBlankIpString"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The value of the RPC parameter of type &quot;{0}&quot; cannot be a null reference..
            /// </summary>
            public static string RpcParameterNullValuesAreNotAllowed(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("RpcParameterNullValuesAreNotAllowed"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The expected attribute value of &quot;{0}&quot; for node &quot;{1}&quot; on attribute &quot;{2}&quot; was not found. The actual value found was &quot;{3}&quot;..
            /// </summary>
            public static string XmlParseCheckAttributeValueMismatch(object arg0, object arg1, object arg2, object arg3)
            {
                    return GetFormatString(_resourceManager.GetString("XmlParseCheckAttributeValueMismatch"), arg0, arg1, arg2, arg3);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The fault message received indicated the RPC failed on the remote system, but the fault message received was itself corrupted..
            /// </summary>
            public static string FaultExceptionCorruptedFaultMessageReceived()
            {
                    return GetFormatString(_resourceManager.GetString("FaultExceptionCorruptedFaultMessageReceived"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to While processing the RPC parameter set, the xml assigned to parameter position &quot;{0}&quot; is of type &quot;{1}&quot; which is unknown to the RPC parameter class factory..
            /// </summary>
            public static string UnknownRpcParameterXmlFound(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("UnknownRpcParameterXmlFound"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The VistASecurityCode cannot be constructed from a null object..
            /// </summary>
            public static string VistASecurityCodeCannotBeConstructedFromNullObject()
            {
                    return GetFormatString(_resourceManager.GetString("VistASecurityCodeCannotBeConstructedFromNullObject"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Unable to find the xsd schema named &quot;{0}&quot; in the resources for this library..
            /// </summary>
            public static string UnableToFindXSDSchemaInResources(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("UnableToFindXSDSchemaInResources"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Required element &quot;{0}&quot; was not found..
            /// </summary>
            public static string XmlParseRequiredElementNotFound(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("XmlParseRequiredElementNotFound"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The expected response status of &quot;{0}&quot; on node &quot;{1}&quot; was not found.  The actual value found was &quot;{2}&quot;..
            /// </summary>
            public static string SecSimpleResponseMessageWrongResponseStatus(object arg0, object arg1, object arg2)
            {
                    return GetFormatString(_resourceManager.GetString("SecSimpleResponseMessageWrongResponseStatus"), arg0, arg1, arg2);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The fault message received indicated the RPC failed on the remote system, but no descriptive fault information is available from the remote system..
            /// </summary>
            public static string FaultExceptionNoFaultInfoAvailable()
            {
                    return GetFormatString(_resourceManager.GetString("FaultExceptionNoFaultInfoAvailable"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The client version of &quot;{0}&quot; does not match the version of the vistalink handler installed on the server, which is &quot;{1}&quot;..
            /// </summary>
            public static string RpcHandlerVersionMismatch(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("RpcHandlerVersionMismatch"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Required attribute &quot;{0}&quot; was not found on element &quot;{1}&quot;..
            /// </summary>
            public static string XmlParseRequiredAttributeMissing(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("XmlParseRequiredAttributeMissing"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to During encoding for xml transmission a Vistam Delimited Character-disallowed character was encountered.  The parameter at position &quot;{0}&quot; contains a &quot;{1}&quot; at an unknown location within the value, which must not contain this character..
            /// </summary>
            public static string VistAMFormatterDisallowedCharEncountered(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistAMFormatterDisallowedCharEncountered"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The value in the input string &quot;{0}&quot; representing the timeout value in seconds is too large.  It cannot be represented as an integer..
            /// </summary>
            public static string TimeoutValueInInputStringIsTooLarge(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("TimeoutValueInInputStringIsTooLarge"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Xml message schema could not be loaded..
            /// </summary>
            public static string UnableToLoadXSDSchema()
            {
                    return GetFormatString(_resourceManager.GetString("UnableToLoadXSDSchema"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The xml document element was expected to be &quot;{0}&quot; but was found to be &quot;{1}&quot;.  The xml may not a be a VistALink message.
            /// </summary>
            public static string VlMessageFormatIncorrectDocumentElement(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VlMessageFormatIncorrectDocumentElement"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied string contains an invalid character, &quot;{0}&quot;..
            /// </summary>
            public static string VistAObfuscatorInvalidCharacterInStringToObfuscate(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VistAObfuscatorInvalidCharacterInStringToObfuscate"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied DivisionInfo with IEN {0} already exists in DivisionInfoCollection..
            /// </summary>
            public static string DivisionInfoCollectionDuplicateIEN(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("DivisionInfoCollectionDuplicateIEN"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The xml is either missing distinguishing namespace information, or it is valid namespace information, but the xml document being validated has xml that is not in accordance with the schema rules defined in the &quot;{0}&quot; message XSD. The underlying cause of this problem is an XmlSchemaValidationException..
            /// </summary>
            public static string VistALinkMessageXmlCannotBeXsdValidated(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("VistALinkMessageXmlCannotBeXsdValidated"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The {0} message has invalid xml body. Atleast three valid nodes must exist under: &quot;&lt;results&gt;&lt;security&gt;&quot; - {1},{2},{3}..
            /// </summary>
            public static string SecGetUserDemoResponseMsg3ChildNodesAreRequired(object arg0, object arg1, object arg2, object arg3)
            {
                    return GetFormatString(_resourceManager.GetString("SecGetUserDemoResponseMsg3ChildNodesAreRequired"), arg0, arg1, arg2, arg3);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The input value representing the timeout is not a positive integer..
            /// </summary>
            public static string TimeoutInputValueIsNotPositiveInteger()
            {
                    return GetFormatString(_resourceManager.GetString("TimeoutInputValueIsNotPositiveInteger"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The response status for this message must be &quot;error&quot; or &quot;timeout&quot; or &quot;fatal&quot; when constructed via this constructor. The status was set to &quot;{0}&quot;..
            /// </summary>
            public static string SecurityResponseFailureMsgInvalidResponseStatus(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("SecurityResponseFailureMsgInvalidResponseStatus"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to Invalid response status &quot;{0}&quot; when parsing on &quot;{1}&quot;. Status must be one of &quot;{2}&quot;..
            /// </summary>
            public static string InvalidResponseStatusFoundDuringDeserialization(object arg0, object arg1, object arg2)
            {
                    return GetFormatString(_resourceManager.GetString("InvalidResponseStatusFoundDuringDeserialization"), arg0, arg1, arg2);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The value &quot;{0}&quot; is not a valid &quot;{1}&quot; enumeration.
            /// </summary>
            public static string StringEnumValueNotFound(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("StringEnumValueNotFound"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The value in the input string &quot;{0}&quot; representing the timeout value in seconds is too large.  It cannot be represented as an integer in milliseconds, since the max number of seconds represented as integral milliseconds is &quot;{1}&quot;..
            /// </summary>
            public static string TimeoutInputStringSecondsValueIsTooLarge(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("TimeoutInputStringSecondsValueIsTooLarge"), arg0, arg1);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The fault message received had an empty faultString property.  Fault messages must have a descriptive faultString property..
            /// </summary>
            public static string FaultMessageFaultStringCannotBeEmpty()
            {
                    return GetFormatString(_resourceManager.GetString("FaultMessageFaultStringCannotBeEmpty"));
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The supplied handle &quot;{0}&quot; was null..
            /// </summary>
            public static string ServerConnectionInfoCollectionNullHandle(object arg0)
            {
                    return GetFormatString(_resourceManager.GetString("ServerConnectionInfoCollectionNullHandle"), arg0);
            }                                                                       
            
            /// <summary>
            ///   Looks up a localized string similar to The VistALink protocol version being used by the client, &quot;{0}&quot;, does not match the protocol version being used by the VistALink server &quot;{1}&quot;..
            /// </summary>
            public static string VistaALinkProtocolVersionMismatch(object arg0, object arg1)
            {
                    return GetFormatString(_resourceManager.GetString("VistaALinkProtocolVersionMismatch"), arg0, arg1);
            }                                                                       
        }
    }
}
