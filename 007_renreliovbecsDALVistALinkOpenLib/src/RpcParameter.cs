/*
 * Holds one RPC parameter's type name, position and value, and reads or writes it as a Param
 * element. A subclass passes its own type name to one of two constructors: the one used to build a
 * request takes an already checked ParameterPosition, while the one used to read XML checks the
 * element's type attribute against that name, parses and range-checks the position, then has the
 * subclass parse the value. WriteParameterToXml writes the element and its two attributes, then
 * lets the subclass write the value inside it.
 */
using System;
using System.Globalization;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// One RPC parameter: its type name, position and value. Written as
    /// &lt;Param type="…" position="…"&gt;value&lt;/Param&gt; inside the Request element.
    /// </summary>
    public abstract class RpcParameter
    {
        internal const string XMLCONSTS_PARAMETER_NODE_NAME = "Param";
        internal const string XMLCONSTS_TYPE_ATTRIBUTE_NAME = "type";
        internal const string XMLCONSTS_POSITION_ATTRIBUTE_NAME = "position";

        private readonly string _paramTypeName;
        private object _baseValue;

        protected RpcParameter(string paramTypeName, ParameterPosition paramPosition, object paramValue)
        {
            if (paramPosition == null) throw new ArgumentNullException("paramPosition");
            _paramTypeName = paramTypeName;
            Position = paramPosition;
            _baseValue = paramValue;
        }

        /// <exception cref="XmlParseException">If the node is not a parameter of this type.</exception>
        protected RpcParameter(string paramTypeName, XmlNode parameterNode)
        {
            var element = parameterNode as XmlElement;
            if (element == null) throw new ArgumentNullException("parameterNode");
            // Throws XmlParseException when the type attribute is missing or differs from this
            // subclass's name, so an element handed to the wrong parameter class fails here.
            XmlUtility.ParseCheckRequiredAttributeValue(element, XMLCONSTS_TYPE_ATTRIBUTE_NAME, paramTypeName);
            int position;
            string positionText = XmlUtility.ParseGetRequiredAttributeValue(element, XMLCONSTS_POSITION_ATTRIBUTE_NAME);
            // NumberStyles.None rejects signs, spaces and separators, so "+5" or " 5" fail to
            // parse. "0" and "100" parse but fall outside 1..99. Both cases become
            // XmlParseException instead of the ArgumentOutOfRangeException that ParameterPosition
            // would throw.
            if (!int.TryParse(positionText, NumberStyles.None, CultureInfo.InvariantCulture, out position) || !ParameterPosition.IsValidParameterPosition(position))
                throw new XmlParseException(SR.Exceptions.InvalidRpcParameterPosition(GetType().Name, positionText, ParameterPosition.MinPosition + ".." + ParameterPosition.MaxPosition));
            _paramTypeName = paramTypeName;
            Position = new ParameterPosition(position);
            // This virtual call runs inside the base constructor, so the subclass override
            // executes before that subclass's own constructor body.
            _baseValue = ParseParameterValue(element);
        }

        public ParameterPosition Position { get; }

        protected object BaseValue
        {
            get { return _baseValue; }
        }

        protected void SetBaseValue(object value)
        {
            _baseValue = value;
        }

        /// <summary>
        /// Returns type of the parameter value as a .NET System.Type
        /// </summary>
        public abstract Type BaseType { get; }

        protected abstract void WriteParameterValue(XmlWriter writer);

        protected abstract object ParseParameterValue(XmlElement parameterElement);

        /// <summary>
        /// Writes the parameter element into the open Request element.
        /// </summary>
        public void WriteParameterToXml(XmlWriter writer)
        {
            writer.WriteStartElement(XMLCONSTS_PARAMETER_NODE_NAME);
            writer.WriteAttributeString(XMLCONSTS_TYPE_ATTRIBUTE_NAME, _paramTypeName);
            // The invariant culture keeps the position as plain digits whatever the thread culture
            // is.
            writer.WriteAttributeString(XMLCONSTS_POSITION_ATTRIBUTE_NAME, Position.Position.ToString(CultureInfo.InvariantCulture));
            WriteParameterValue(writer);
            writer.WriteEndElement();
        }
    }
}
