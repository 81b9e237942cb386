/*
 * Static helpers for building and reading the localization XML and for hashing a string. The
 * Append methods create an element or attribute through doc and attach it to the given parent or
 * owner. The GetXmlNodeValue family reads a child element's text and falls back to the caller's
 * default when the text is missing or cannot be parsed.
 */
using System;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

namespace SOLRAVIK.Localization
{
    public class LocalizationUtils
    {
        /// <summary>
        /// Stores value in a value attribute instead of as text; e.g. name Width and value 10 give
        /// &lt;Width value="10"/&gt;.
        /// </summary>
        public static void AppendXmlNodeWithAttrib(XmlDocument doc, XmlNode parent, string name, string value)
        {
            XmlNode node;

            node = doc.CreateElement(name);
            XmlAttribute attrib;
            attrib = doc.CreateAttribute("value");
            attrib.InnerText = value;
            node.Attributes.Append(attrib);

            parent.AppendChild(node);
        }

        public static XmlNode AppendXmlNode(XmlDocument doc, XmlNode parent, string name, string value)
        {
            XmlNode node;

            node = doc.CreateElement(name);
            
            // A null or empty value leaves the element without any child node.
            if (!string.IsNullOrEmpty(value)) 
                node.InnerText = value;

            parent.AppendChild(node);

            return node;
        }

        public static XmlAttribute AppendAttribute(XmlDocument doc, XmlNode owner, string name, string value)
        {
            XmlAttribute attribute = doc.CreateAttribute(name);
            attribute.InnerText = value;
            owner.Attributes.Append(attribute);
            return attribute;
        }

        /// <summary>
        /// nodeName is an XPath relative to node. Text is returned only when the match has exactly
        /// one child node, such as a single text node, so an empty element or one with nested
        /// elements gives an empty string.
        /// </summary>
        public static string GetXmlNodeValue(XmlNode node, string nodeName)
        {
            XmlNode valueNode = node.SelectSingleNode(nodeName);
            if(valueNode != null && valueNode.ChildNodes.Count == 1)
                return valueNode.InnerText;

            return string.Empty;
        }

        /// <summary>
        /// An empty result, or text bool.Parse rejects such as yes, yields defaultValue; True or
        /// false in any letter case parses.
        /// </summary>
        public static bool GetXmlNodeValueAsBool(XmlNode node, string nodeName, bool defaultValue)
        {
            string strValue = GetXmlNodeValue(node, nodeName);
            if (strValue != string.Empty)
            {
                try
                {
                    bool value = bool.Parse(strValue);
                    return value;
                }
                catch
                {
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Text like 12a, or a number outside the Int32 range, makes int.Parse throw, which is
        /// swallowed so defaultValue is returned.
        /// </summary>
        public static int GetXmlNodeValueAsInt(XmlNode node, string nodeName, int defaultValue)
        {
            string strValue = GetXmlNodeValue(node, nodeName);
            if (strValue != string.Empty)
            {
                try
                {
                    int value = int.Parse(strValue);
                    return value;
                }
                catch
                {
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, so the same text can read differently between
        /// cultures; any failure gives defaultValue.
        /// </summary>
        public static DateTime GetXmlNodeValueAsDateTime(XmlNode node, string nodeName, DateTime defaultValue)
        {
            string strValue = GetXmlNodeValue(node, nodeName);
            if (strValue != string.Empty)
            {
                try
                {
                    DateTime value = DateTime.Parse(strValue);
                    return value;
                }
                catch
                {
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Converts the string with Encoding.Default, hashes it with MD5 and returns the 16 hash
        /// bytes as 32 lowercase hex digits.
        /// </summary>
        public static string GetMD5Hash(string password)
        {
            byte[] keyBytes = Encoding.Default.GetBytes(password);

            try
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

                byte[] hash = md5.ComputeHash(keyBytes);

                String strHash = "";
                foreach (byte b in hash)
                {
                    // Bytes below 16 get a leading zero, e.g. 10 becomes 0a rather than a, so
                    // every byte takes two characters.
                    if (b < 16)
                        strHash += "0" + b.ToString("x");
                    else
                        strHash += b.ToString("x");
                }
                return strHash;
            }
            catch
            {
                throw;
            }
        }

    }
}
