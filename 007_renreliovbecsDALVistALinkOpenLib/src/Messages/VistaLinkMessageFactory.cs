using System;
using System.Reflection;
using System.Xml;
using renrelio.VBECS.Communication.Common;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// Turns one received message text into its typed VistALinkMessage: the root must be
    /// VistALinkMessage, its version the protocol's, and its type the name of a message class of
    /// this namespace, built through that class's XmlElement constructor.
    /// </summary>
    public class VistaLinkMessageFactory : IMessageFactory
    {
        /// <exception cref="XmlParseException">If the text is not a known, well-formed message.</exception>
        public IMessage Create(string xml)
        {
            var document = new XmlDocument { PreserveWhitespace = true };
            try
            {
                document.LoadXml(xml);
            }
            catch (XmlException xe)
            {
                throw new XmlParseException(SR.Exceptions.MalformedVistALinkMessageXmlString(), xe);
            }

            XmlElement root = document.DocumentElement;
            if (root.Name != VistALinkMessage.XMLCONSTS_ROOT_NODE_NAME)
                throw new XmlParseException(SR.Exceptions.VlMessageFormatIncorrectDocumentElement(VistALinkMessage.XMLCONSTS_ROOT_NODE_NAME, root.Name));

            string version = XmlUtility.ParseGetRequiredAttributeValue(root, VistALinkMessage.XMLCONSTS_VERSION_ATTRIBUTE_NAME);
            if (VersionNumber.Parse(version).CompareTo(VistALinkMessage.ProtocolVersion) != 0)
                throw new XmlParseException(SR.Exceptions.VistaALinkProtocolVersionMismatch(VistALinkMessage.ProtocolVersion, version));

            string typeName = XmlUtility.ParseGetRequiredAttributeValue(root, VistALinkMessage.XMLCONSTS_TYPE_ATTRIBUTE_NAME);
            Type type = typeof(VistALinkMessage).Assembly.GetType(typeof(VistALinkMessage).Namespace + "." + typeName);
            if (type == null || type.IsAbstract || !type.IsSubclassOf(typeof(VistALinkMessage)))
                throw new XmlParseException(SR.Exceptions.StringEnumValueNotFound(typeName, typeof(VistALinkMessage).Name));

            try
            {
                return (VistALinkMessage)Activator.CreateInstance(type, root);
            }
            catch (TargetInvocationException te)
            {
                throw new XmlParseException(SR.Exceptions.XmlMessageParseCausedExceptionInConstructor(typeName, te.InnerException.Message), te.InnerException);
            }
        }
    }
}
