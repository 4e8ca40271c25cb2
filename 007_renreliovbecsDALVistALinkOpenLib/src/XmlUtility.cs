/*
 * Reading helpers for the message and parameter parsers. Each one fetches a required element,
 * attribute or CDATA value and turns an absence or a mismatch into XmlParseException, so callers
 * need no null checks of their own.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// Helpers that read required parts of an XML element and throw XmlParseException when they
    /// are missing or wrong.
    /// </summary>
    public static class XmlUtility
    {
        public static XmlElement ParseGetRequiredElementByUniqueTagName(XmlElement root, string tagName)
        {
            // GetElementsByTagName searches every descendant, not only direct children, so a
            // same-named element at any depth counts against uniqueness.
            XmlNodeList found = root.GetElementsByTagName(tagName);
            if (found.Count == 0) throw new XmlParseException(SR.Exceptions.XmlParseRequiredElementNotFound(tagName));
            if (found.Count > 1) throw new XmlParseException(SR.Exceptions.XmlParseMoreThanOneElementWasFound(root.Name, tagName));
            return (XmlElement)found[0];
        }

        public static string ParseGetRequiredAttributeValue(XmlElement element, string attributeName)
        {
            XmlAttribute attribute = element.Attributes[attributeName];
            // An attribute that is present with an empty value returns "" and does not throw; only
            // a missing attribute fails.
            if (attribute == null) throw new XmlParseException(SR.Exceptions.XmlParseRequiredAttributeMissing(attributeName, element.Name));
            return attribute.Value;
        }

        public static void ParseCheckRequiredAttributeValue(XmlElement element, string attributeName, string expectedValue)
        {
            string actual = ParseGetRequiredAttributeValue(element, attributeName);
            if (actual != expectedValue)
                throw new XmlParseException(SR.Exceptions.XmlParseCheckAttributeValueMismatch(expectedValue, element.Name, attributeName, actual));
        }

        public static string ParseGetRequiredElementWithUniqueNameCDataValue(XmlElement parent, string childName)
        {
            XmlElement child = ParseGetRequiredElementByUniqueTagName(parent, childName);
            // Only the first child node is examined. Whitespace or a comment before the CDATA
            // section makes the read fail, and any content after that first section is ignored.
            var cdata = child.FirstChild as XmlCDataSection;
            if (cdata == null) throw new XmlParseException(SR.Exceptions.XmlParseCDataNotFoundWhereExpected(childName));
            return cdata.Value;
        }
    }
}
