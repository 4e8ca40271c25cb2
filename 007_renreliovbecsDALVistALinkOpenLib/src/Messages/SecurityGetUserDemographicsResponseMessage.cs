/*
 * Reply carrying the user's DUZ and name parts in one VistAUserInfo, plus a DivisionInfo. It is
 * written as UserInfo, NameInfo and Division elements after the status attribute. Both reading and
 * writing tie the five name parts to NameAttributes by position.
 */
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary.Messages
{
    /// <summary>
    /// The logged-on user's demographics, in three nodes: &lt;UserInfo duz="…"/&gt;,
    /// &lt;NameInfo prefix="…" first="…" middle="…" last="…" suffix="…"/&gt; and &lt;Division …/&gt;.
    /// UserInfo and UserNameInfo are the same VistAUserInfo.
    /// </summary>
    public class SecurityGetUserDemographicsResponseMessage : BaseResponseMessage
    {
        /// <summary>
        /// Order matters: indexes 0 to 4 map to the VistAUserInfo constructor arguments in the
        /// parsing constructor and to the parts array in WriteMessageContent; reordering one side
        /// alone would swap name fields.
        /// </summary>
        private static readonly string[] NameAttributes = { "prefix", "first", "middle", "last", "suffix" };

        public SecurityGetUserDemographicsResponseMessage(VistAUserInfo userInfo, DivisionInfo userDivisionInfo)
            : base(ResponseStatus.Success)
        {
            UserInfo = userInfo;
            UserDivisionInfo = userDivisionInfo;
        }

        /// <exception cref="XmlParseException">If one of the three nodes is missing.</exception>
        public SecurityGetUserDemographicsResponseMessage(XmlElement rootElement)
            : base(rootElement)
        {
            XmlElement user = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, "UserInfo");
            XmlElement name = XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, "NameInfo");
            // GetAttribute returns an empty string for any missing name attribute, so absent parts
            // come back as empty strings, never null; only duz is required.
            string[] parts = System.Array.ConvertAll(NameAttributes, name.GetAttribute);
            UserInfo = new VistAUserInfo(XmlUtility.ParseGetRequiredAttributeValue(user, "duz"), parts[0], parts[1], parts[2], parts[3], parts[4]);
            UserDivisionInfo = new DivisionInfo(XmlUtility.ParseGetRequiredElementByUniqueTagName(rootElement, DivisionInfo.XMLCONSTS_DIVISION_NODE_NAME));
        }

        public VistAUserInfo UserInfo { get; }

        public VistAUserInfo UserNameInfo
        {
            get { return UserInfo; }
        }

        public DivisionInfo UserDivisionInfo { get; }

        protected override void WriteMessageContent(XmlWriter writer)
        {
            base.WriteMessageContent(writer);
            writer.WriteStartElement("UserInfo");
            writer.WriteAttributeString("duz", UserInfo.Duz);
            writer.WriteEndElement();
            writer.WriteStartElement("NameInfo");
            string[] parts = { UserInfo.NamePrefix, UserInfo.FirstName, UserInfo.MiddleName, UserInfo.LastName, UserInfo.NameSuffix };
            for (int i = 0; i < parts.Length; i++)
                writer.WriteAttributeString(NameAttributes[i], parts[i] ?? string.Empty);
            writer.WriteEndElement();
            // UserDivisionInfo must be non-null; the DivisionInfo writes its own element.
            UserDivisionInfo.WriteToXml(writer);
        }
    }
}
