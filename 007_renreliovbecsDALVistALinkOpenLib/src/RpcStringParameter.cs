using System;
using System.Xml;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// A type-specific RpcParameter object for RpcStringParameter 
    /// </summary>
    public class RpcStringParameter : RpcParameter
    {
        /// <summary>
        /// This type name is written to and matched against the parameter XML, so changing it
        /// breaks parsing of existing messages.
        /// </summary>
        private const string XMLCONSTS_PARAMETER_TYPE_NAME = "string";
        /// <summary>
        /// Shared by every instance, since the runtime type of the value is always string for this
        /// class.
        /// </summary>
        private static readonly Type _baseType = typeof(string);

        /// <summary>
        /// Construct an instance using the supplied parameter position and a null parameter value
        /// All parameter classes provide constructors with identical signatures.
        /// </summary>
        /// <param name="paramPosition">The position to assign to this parameter. This method will verify that paramPosition is a valid parameter position.</param>
        /// 
        /// <exception cref="ArgumentOutOfRangeException">If paramPostition
        /// is invalid (<see cref="ParameterPosition.IsValidParameterPosition"/>).
        /// </exception>
        public RpcStringParameter(int paramPosition)
            : this(paramPosition, null)
        {
        }

        /// <summary>
        /// Construct an instance. All parameter classes provide constructors with identical signatures.
        /// </summary>
        /// <param name="paramPosition">The position to assign to this parameter. This method will verify that paramPosition is a valid parameter position.</param>
        /// <param name="paramValue">The value assigned to this parameter</param>
        /// <exception cref="ArgumentOutOfRangeException">If paramPostition
        /// is invalid (<see cref="ParameterPosition.IsValidParameterPosition"/>). The param value may contain null or any
        /// other arbitrary type.
        /// </exception>
        public RpcStringParameter(int paramPosition, String paramValue)
            : base(XMLCONSTS_PARAMETER_TYPE_NAME, new ParameterPosition(paramPosition), paramValue)
        {

        }

        /// <summary>
        /// Used by <see cref="RpcParameterCollection"/> to instantiate this class.
        /// Not intended for external usage.
        /// 
        /// Uses the supplied XmlNode to instantiate this class.
        /// 
        /// All subclasses of RpcParameter must provide a constructor with identical signature.
        /// </summary>
        /// <param name="parameterNode">The xml node to use when instantiating this class.</param>
        /// <exception cref="ArgumentNullException">If parameterNode is null</exception>
        public RpcStringParameter(XmlNode parameterNode)
            : base(XMLCONSTS_PARAMETER_TYPE_NAME, parameterNode)
        {

        }

        /// <summary>
        /// Internal-use contructor for use by subclasses.
        /// We want to remove the type-name as an external argument
        /// to the constructor... it will be taken care of internally.
        /// </summary>
        /// <param name="paramTypeName"></param>
        /// <param name="paramPosition"></param>
        /// <param name="paramValue"></param>
        protected RpcStringParameter(string paramTypeName, ParameterPosition paramPosition, Object paramValue)
            : base(paramTypeName, paramPosition, paramValue)
        {
        }

        /// <summary>
        /// Internal-use constructor for use by subclasses.
        /// </summary>
        /// <param name="paramTypeName"></param>
        /// <param name="parameterNode"></param>
        protected RpcStringParameter(string paramTypeName, XmlNode parameterNode)
            : base(paramTypeName, parameterNode)
        {
        }

        /// <summary>
        /// Called by the parent class to write this parameter's value to Xml.
        /// 
        /// All subclasses of this type must provide an override of this method.
        /// </summary>
        /// <param name="writer">An XmlWriter in which to write this parameter's value.</param>
        /// <exception cref="ArgumentNullException">If writer is null</exception>
        protected override void WriteParameterValue(XmlWriter writer)
        {
            if (writer == null) throw new ArgumentNullException("writer");
            // The cast assumes the base value is a string or null; protected subclass constructors
            // accept any object, so they must keep to that.
            writer.WriteString((String)BaseValue);
        }

        /// <summary>
        /// Parse the given XmlElement containing the representation of this parameter's value.
        /// 
        /// All subclasses of this type must provide an override of this method.
        /// </summary>
        /// <param name="parameterElement">Xml Element representing this parameter's value</param>
        /// <returns>The parameter value</returns>
        /// <exception cref="ArgumentNullException">If parameterElement is null</exception>
        protected override Object ParseParameterValue(XmlElement parameterElement)
        {
            if (parameterElement == null) throw new ArgumentNullException("parameterElement");
            // InnerText joins all text under the element, so an element with no text gives an
            // empty string, not null.
            return parameterElement.InnerText;
        }

        /// <summary>
        /// Implicit conversion to String type
        /// </summary>
        /// <param name="src">Instance for which reference is being converterd to String type</param>
        /// <exception cref="NullReferenceException">If source object is null</exception>
        public static implicit operator String(RpcStringParameter src)
        {
            // A null src throws NullReferenceException here, as the XML doc states; a null value
            // converts to a null string.
            return (String)src.BaseValue;
        }

        /// <summary>
        /// Check if the given type name represents type name supported by this collection
        /// </summary>
        /// <param name="parameterTypeName"></param>
        /// <returns>True is parameterTypename matches type name of this parameter class</returns>
        public static bool DoesParameterTypeNameMatch(String parameterTypeName)
        {
            // The comparison is ordinal and case-sensitive, so "String" does not match.
            return (parameterTypeName == XMLCONSTS_PARAMETER_TYPE_NAME);
        }

        /// <summary>
        /// Walue of the string parameter.
        /// </summary>
        public String Value
        {
            get
            {
                return (String)BaseValue;
            }

            set
            {
                // The value goes through the base class setter, so any checks the base applies to
                // values run here too.
                SetBaseValue(value);
            }
        }

        /// <summary>
        /// Returns type of the RpcParameter.Value property as a .NET System.Type
        /// </summary>
        public override Type BaseType
        {
            get { return _baseType; }
        }
    }
}
