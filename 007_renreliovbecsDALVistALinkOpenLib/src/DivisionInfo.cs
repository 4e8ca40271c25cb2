/*
 * Holds one division as three strings and moves it to and from a Division XML element, whose three
 * attributes the XML constructor reads as required before running the same checks as the string
 * constructor.
 */
using System;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// One VistA division: its IEN, name and station number (the division code).
    /// Written as &lt;Division ien="…" name="…" number="…"/&gt;.
    /// </summary>
    public class DivisionInfo
    {
        internal const string XMLCONSTS_DIVISION_NODE_NAME = "Division";

        public DivisionInfo(string ien, string name, string number)
        {
            // Only the IEN must be non-blank, because the collection finds and rejects duplicates
            // by IEN; name and number may be null or blank.
            if (string.IsNullOrWhiteSpace(ien)) throw new ArgumentException(SR.Exceptions.ParameterCannotBeBlankOrSpacesOnly("ien"), "ien");
            Ien = ien;
            Name = name;
            Number = number;
        }

        /// <exception cref="XmlParseException">If a required attribute is missing.</exception>
        public DivisionInfo(XmlElement divisionElement)
            : this(XmlUtility.ParseGetRequiredAttributeValue(divisionElement, "ien"),
                   XmlUtility.ParseGetRequiredAttributeValue(divisionElement, "name"),
                   XmlUtility.ParseGetRequiredAttributeValue(divisionElement, "number"))
        {
        }

        public string Ien { get; }
        public string Name { get; }
        /// <summary>
        /// Logon matches this against the local user's division code and stores it as the current
        /// division.
        /// </summary>
        public string Number { get; }

        public void WriteToXml(XmlWriter writer)
        {
            // Writes a single empty element with no wrapper, so the caller provides any parent
            // element.
            writer.WriteStartElement(XMLCONSTS_DIVISION_NODE_NAME);
            writer.WriteAttributeString("ien", Ien);
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("number", Number);
            writer.WriteEndElement();
        }
    }
}
