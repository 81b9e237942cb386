/*
 * Reads and writes a control's Text through reflection on the type given at construction, so one
 * class serves any type with string Name and Text properties. ToXml builds an element named after
 * the instance's Name, and Localize writes a Text value back.
 */
using System;
using System.Xml;

namespace SOLRAVIK.Localization
{
    public class LocalizableControl : LocalizableObject
    {
        public LocalizableControl(System.Type controlType) : base(controlType)
        {

        }

        public override XmlNode ToXml(XmlDocument doc, object instance)
        {
            XmlNode node = doc.CreateElement((string)objectType.GetProperty("Name").GetValue(instance, null));
            string text = (string)objectType.GetProperty("Text").GetValue(instance, null);
            // The Text child is written only when there is text, so an element can have no
            // children.
            if (!string.IsNullOrEmpty(text))
                LocalizationUtils.AppendXmlNode(doc, node, "Text", text);
            return node;
        }

        public override void Localize(XmlNode source, object instance)
        {
            string text = LocalizationUtils.GetXmlNodeValue(source, "Text");
            // An empty value leaves the control's current Text in place.
            if (text != string.Empty)
                objectType.GetProperty("Text").SetValue(instance, text, null);
        }
    }
}
