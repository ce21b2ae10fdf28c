using System;
using System.Xml;

namespace Zalvazo.Helpers.Serialization
{
    /// <summary>
    /// A feature is stored as an element named after the feature with its value in a "Value"
    /// attribute, e.g. &lt;Width Value="10"/&gt;.
    /// </summary>
    public class Xml
    {
        private const string XML_VALUE_ATTRIBUTE = "Value";

        /// <summary>
        /// Adds a feature node to an existing parent node.
        /// </summary>
        /// <param name="xmlDoc">Xml document root.</param>
        /// <param name="parentNode">Parent node used to append featureNode to.</param>
        /// <param name="featureName">XmlTag/featureName for the node.</param>
        /// <param name="value">Value attribute that will sit inside the xmlTag/featureName main node.</param>
        /// <returns>The resulting XmlNode for the main featureNode.</returns>
        static public XmlNode AddFeatureNode(XmlDocument xmlDoc, XmlNode parentNode, string featureName, string value)
        {
            // CreateElement throws if featureName is not a valid XML name.
            XmlNode featureNode = xmlDoc.CreateElement(featureName);
            AddAttribute(xmlDoc, featureNode, XML_VALUE_ATTRIBUTE, value);
            parentNode.AppendChild(featureNode);

            return featureNode;
        }

        /// <summary>
        /// Retrieves a feature node tagname and its value attribute.
        /// </summary>
        /// <param name="node">Node to retrieve feature and value from.</param>
        /// <param name="xmlTag">XmlTag/featureName output for the node.</param>
        /// <param name="value">Value attribute Output, inside the xmlTag/featureName main node.</param>
        /// <returns>true/false if value found for passed node.</returns>
        static public bool GetFeatureNode(XmlNode node, out string xmlTag, out string value)
        {
            bool foundValue = false;

            // Out parameters must be assigned on every path. Value stays empty when the attribute
            // is missing.
            xmlTag = string.Empty;
            value = string.Empty;

            xmlTag = node.Name;
            // The node must be an element, since Attributes is null for other node types. This
            // lookup is case-sensitive, unlike FindNode.
            XmlAttribute attribute = node.Attributes[XML_VALUE_ATTRIBUTE];

            if (attribute != null)
            {
                value = attribute.Value;
                foundValue = true;
            }

            return foundValue;
        }

        /// <summary>
        /// Helper to find a node with a case insenstive comparison.
        /// </summary>
        /// <param name="parentNode">Node to search within.</param>
        /// <param name="nodeName">Name of the node to search for.</param>
        /// <param name="node">Resulting node, null if not found.</param>
        /// <returns>true if found, false otherwise.</returns>
        static public bool FindNode(XmlNode parentNode, string nodeName, out XmlNode node)
        {
            bool foundNode = false;
            node = null;

            try
            {
                foreach (XmlNode xn in parentNode.ChildNodes)
                {
                    // The name match ignores case using invariant culture. Only the first matching
                    // direct child in document order is returned.
                    if (string.Compare(xn.Name, nodeName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        node = xn;
                        foundNode = true;
                        break;
                    }
                }
            }
            catch { }

            // Exceptions during the scan, such as a null parentNode, are swallowed, so the result
            // is false with node null.
            return foundNode;
        }

        #region Attribute Methods

        /// <summary>
        /// Adds a name-value pair to an XML Node.
        /// </summary>
        /// <param name="xmlDoc">xml Document root.</param>
        /// <param name="parentNode">Parent node to append attribute to.</param>
        /// <param name="name">Name of the attribute.</param>
        /// <param name="value">Value of the attribute.</param>
        /// <returns>Resulting XmlNode.</returns>
        static public XmlAttribute AddAttribute(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlAttribute attribute = xmlDoc.CreateAttribute(name);
            // Setting InnerText stores the raw value. Escaping happens only when the document is
            // written.
            attribute.InnerText = value;
            // Append replaces any existing attribute with the same name, so the last value wins.
            parentNode.Attributes.Append(attribute);
            return attribute;
        }

        #endregion
    }
}
