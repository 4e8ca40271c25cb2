using System;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Immutable class that encapsulates all the data that can be found within an RPC request
    /// </summary>
    public class RpcRequest : global::VBECS.Shared.Contracts.VistALink.IRpcRequest
    {
        /// <summary>
        /// All four fields are set once in the constructors and never reassigned, which is what
        /// keeps the request immutable.
        /// </summary>
        private readonly string _rpcName;
        private readonly string _rpcSecurityContext;
        private readonly Timeout _rpcTimeout;
        private readonly RpcParameterCollection _parameters;

        private const string XMLCONSTS_RPCREQUEST_NODE_NAME = "Request";
        private const string XMLCONSTS_RPCREQUEST_RPCNAME_ATTRIBUTE_NAME = "rpcName";

        private const string XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_NAME = "version";
        private const string XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_VALUE = "1.0";
        private const string XMLCONSTS_RPCREQUEST_RPC_CLIENT_TIMEOUT_ATTRIBUTE_NAME = "rpcClientTimeOut";
        private const string XMLCONSTS_RPCCONTEXT_NODE_NAME = "RpcContext";

        /// <summary>
        /// Public constructor with timeout set to the <see cref="GlobalConfig.DefaultRpcRequestTimeout">default RPC Request timeout</see>
        /// </summary>
        /// <param name="rpcName">RPC name</param>
        /// <param name="rpcSecurityContext">RPC security context</param>
        public RpcRequest(String rpcName, String rpcSecurityContext)
            : this(rpcName, rpcSecurityContext, null)
        {
        }

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="rpcName">RPC name. Cannot be null.</param>
        /// <param name="rpcSecurityContext">RPC security context. Cannot be null.</param>
        /// <param name="rpcTimeout">RPC timeout. If set to null, will be set to the value of
        /// the <see cref="GlobalConfig.DefaultRpcRequestTimeout">the default RPC request timeout</see>
        /// </param>
        /// <exception cref="ArgumentNullException">Cannot be instantianted with null reference values for any argument</exception>
        public RpcRequest(String rpcName, String rpcSecurityContext, Timeout rpcTimeout)
        {
            // Null is rejected here, but an empty name or context is accepted as-is.
            if (rpcName == null) throw new ArgumentNullException(XMLCONSTS_RPCREQUEST_RPCNAME_ATTRIBUTE_NAME);
            if (rpcSecurityContext == null) throw new ArgumentNullException("rpcSecurityContext");

            _rpcName = rpcName;
            _rpcSecurityContext = rpcSecurityContext;
            // A null timeout means "use the default", so callers never have to read GlobalConfig
            // themselves.
            if (rpcTimeout == null)
                _rpcTimeout = GlobalConfig.DefaultRpcRequestTimeout;
            else
                _rpcTimeout = rpcTimeout;

            // A request built in code starts with an empty parameter set; the XML constructor
            // fills its set from the parsed nodes instead.
            _parameters = new RpcParameterCollection();
        }

        /// <summary>
        /// Construct an RpcRequest from a given XmlElement
        /// </summary>
        /// <param name="rootElement">The XmlElement representing an RPC Request</param>
        /// <param name="parameterFactory">The RpcParameterXmlFactory used to create RpcParameter instances</param>
        ///
        /// <exception cref="ArgumentNullException">If rootElement is null, or 
        /// if the parameterFactory is null
        /// </exception>
        /// <exception cref="XmlParseException">If some problem is encountered while parsing 
        /// the xml into an RpcRequest instance. This includes encountering
        /// some Xml within the rootNode that can no longer be parsed by
        /// the given RpcParameterXmlFactoryFactory
        /// </exception>
        public RpcRequest(XmlElement rootElement, RpcParameterXmlFactory parameterFactory)
        {
            if (rootElement == null) throw new ArgumentNullException("rootElement");
            if (parameterFactory == null) throw new ArgumentNullException("parameterFactory");

            // Exactly one Request element must exist under the root; zero or several make this
            // helper fail.
            XmlElement rpcRequestNode = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, XMLCONSTS_RPCREQUEST_NODE_NAME);


            // The version attribute is checked before anything else is read, so XML of another
            // version fails before its content is parsed.
            XmlUtility.ParseCheckRequiredAttributeValue(rpcRequestNode, XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_NAME, XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_VALUE);
            _rpcName = XmlUtility.ParseGetRequiredAttributeValue(rpcRequestNode, XMLCONSTS_RPCREQUEST_RPCNAME_ATTRIBUTE_NAME);
            // On the wire the timeout is in whole seconds, so it goes through the seconds parser,
            // which multiplies by 1000 into milliseconds.
            _rpcTimeout = Timeout.ParseStringInSeconds(XmlUtility.ParseGetRequiredAttributeValue(rpcRequestNode, XMLCONSTS_RPCREQUEST_RPC_CLIENT_TIMEOUT_ATTRIBUTE_NAME));


            try
            {
                _rpcSecurityContext = VistAObfuscator.Deobfuscate(XmlUtility.ParseGetRequiredElementWithUniqueNameCDataValue(rpcRequestNode, XMLCONSTS_RPCCONTEXT_NODE_NAME));
            }
            catch (ArgumentException ae)
            {
                throw new XmlParseException(SR.Exceptions.XmlDeserializationFailedDueToInnerException(GetType().Name, XMLCONSTS_RPCCONTEXT_NODE_NAME), ae);
            }

            // Parameters are parsed last, after the Request element and its required attributes
            // have passed validation.
            _parameters = RpcParameterCollection.Parse(rpcRequestNode, parameterFactory);
        }

        /// <summary>
        /// Serialize RPC request using provided XmlWriter
        /// </summary>
        /// <param name="writer">An XmlWriter to use for writing RPC request to an output.</param>
        /// <exception cref="ArgumentNullException">If writer is null</exception>
        public void WriteRpcRequestToXml(XmlWriter writer)
        {
            //Check preconditions
            if (writer == null) throw new ArgumentNullException("writer");

            // The writer emits the same structure the XML constructor reads: a Request element
            // with its attributes, then RpcContext, then the parameters.
            writer.WriteStartElement(XMLCONSTS_RPCREQUEST_NODE_NAME);

            writer.WriteAttributeString(XMLCONSTS_RPCREQUEST_RPCNAME_ATTRIBUTE_NAME, _rpcName);
            writer.WriteAttributeString(XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_NAME, XMLCONSTS_RPCREQUEST_VERSION_ATTRIBUTE_VALUE);
            // Only whole seconds are written, at least one, so a timeout of 1500 ms is sent as "2"
            // and reads back as 2000 ms, and 400 ms is sent as "1".
            writer.WriteAttributeString(XMLCONSTS_RPCREQUEST_RPC_CLIENT_TIMEOUT_ATTRIBUTE_NAME, Math.Max(1, _rpcTimeout.ToInt32Seconds()).ToString());

            //We will be forced to obfuscate the security context.
            //The obfuscated value cannot contain any text that
            //might be interpreted as XML markup, so insert it
            //as a CDATA section.
            writer.WriteStartElement(XMLCONSTS_RPCCONTEXT_NODE_NAME);
            writer.WriteCData(VistAObfuscator.Obfuscate(_rpcSecurityContext));
            writer.WriteEndElement();

            // The parameter collection writes its own elements inside the still-open Request
            // element, so it must come before the closing call below.
            _parameters.WriteCollectionToXml(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// RPC name
        /// </summary>
        public String RpcName
        {
            get { return _rpcName; }
        }
        /// <summary>
        /// RPC security context
        /// </summary>
        public String RpcSecurityContext
        {
            get { return _rpcSecurityContext; }
        }
        /// <summary>
        /// RPC timeout
        /// </summary>
        public Timeout RpcTimeout
        {
            get { return _rpcTimeout; }
        }
        /// <summary>
        /// RPC parameters
        /// </summary>
        public RpcParameterCollection Parameters
        {
            get { return _parameters; }
        }

    }
}
