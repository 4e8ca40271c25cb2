using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using VBECS.Shared.Contracts.VistALink;

namespace renrelio.vbecs.DAL.VistALink.OpenLibrary
{
    /// <summary>
    /// The parameters of one RPC request, one per position, kept in position order.
    /// </summary>
    public class RpcParameterCollection : IRpcRequestParameters, IEnumerable<RpcParameter>
    {
        private readonly SortedList<int, RpcParameter> _parameters = new SortedList<int, RpcParameter>();

        /// <exception cref="ArgumentException">If a parameter already stands at this position.</exception>
        public void Add(RpcParameter parameter)
        {
            if (parameter == null) throw new ArgumentNullException("parameter");
            if (_parameters.ContainsKey(parameter.Position.Position))
                throw new ArgumentException(SR.Exceptions.RpcParameterCollectionDuplicateParameterPosition(parameter.Position.Position), "parameter");
            _parameters.Add(parameter.Position.Position, parameter);
        }

        /// <summary>
        /// Adds a string parameter at the given position.
        /// </summary>
        public void Add(int position, string value)
        {
            Add(new RpcStringParameter(position, value));
        }

        /// <summary>
        /// Reads the parameter elements directly under the Request element.
        /// </summary>
        /// <exception cref="XmlParseException">If a parameter is unknown, malformed or repeats a position.</exception>
        public static RpcParameterCollection Parse(XmlElement requestNode, RpcParameterXmlFactory factory)
        {
            var result = new RpcParameterCollection();
            foreach (XmlNode node in requestNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element || node.Name != RpcParameter.XMLCONSTS_PARAMETER_NODE_NAME) continue;
                try
                {
                    result.Add(factory.CreateRpcParameter((XmlElement)node));
                }
                catch (ArgumentException ae)
                {
                    throw new XmlParseException(ae.Message, ae);
                }
            }
            return result;
        }

        public void WriteCollectionToXml(XmlWriter writer)
        {
            foreach (RpcParameter parameter in _parameters.Values)
                parameter.WriteParameterToXml(writer);
        }

        public IEnumerator<RpcParameter> GetEnumerator()
        {
            return _parameters.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
