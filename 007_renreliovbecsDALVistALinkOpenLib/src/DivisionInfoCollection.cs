using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The divisions a user may log on to, each IEN once, in the order given.
    /// </summary>
    public class DivisionInfoCollection : IEnumerable<DivisionInfo>
    {
        private readonly List<DivisionInfo> _divisions = new List<DivisionInfo>();

        /// <exception cref="ArgumentException">If a division with this IEN is already there.</exception>
        public void Add(DivisionInfo division)
        {
            if (division == null) throw new ArgumentNullException("division");
            if (this[division.Ien] != null)
                throw new ArgumentException(SR.Exceptions.DivisionInfoCollectionDuplicateIEN(division.Ien), "division");
            _divisions.Add(division);
        }

        /// <summary>
        /// The division with this IEN, or null.
        /// </summary>
        public DivisionInfo this[string ien]
        {
            get { return _divisions.Find(d => d.Ien == ien); }
        }

        /// <summary>
        /// Reads every Division element directly under the parent.
        /// </summary>
        public static DivisionInfoCollection Parse(XmlElement parent)
        {
            var result = new DivisionInfoCollection();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element || node.Name != DivisionInfo.XMLCONSTS_DIVISION_NODE_NAME) continue;
                try
                {
                    result.Add(new DivisionInfo((XmlElement)node));
                }
                catch (ArgumentException ae)
                {
                    throw new XmlParseException(ae.Message, ae);
                }
            }
            return result;
        }

        public void WriteToXml(XmlWriter writer)
        {
            foreach (DivisionInfo division in _divisions)
                division.WriteToXml(writer);
        }

        public IEnumerator<DivisionInfo> GetEnumerator()
        {
            return _divisions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
