using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Turns a parameter element into the RpcParameter class its type name names.
    /// </summary>
    public class RpcParameterXmlFactory
    {
        /// <exception cref="XmlParseException">If the type name is unknown.</exception>
        public virtual RpcParameter CreateRpcParameter(XmlElement parameterElement)
        {
            string typeName = XmlUtility.ParseGetRequiredAttributeValue(parameterElement, RpcParameter.XMLCONSTS_TYPE_ATTRIBUTE_NAME);
            if (RpcStringParameter.DoesParameterTypeNameMatch(typeName))
                return new RpcStringParameter(parameterElement);

            throw new XmlParseException(SR.Exceptions.UnknownRpcParameterXmlFound(parameterElement.GetAttribute(RpcParameter.XMLCONSTS_POSITION_ATTRIBUTE_NAME), typeName));
        }
    }
}
