/*
 * Base for localization handlers that keep the type they handle in objectType. It offers two pairs
 * of hooks: ToXml and Localize, each either without an instance or with the object to write to or
 * read from. Every base hook throws, so a derived handler works only for the hooks it overrides.
 */
using System;
using System.Xml;

namespace SOLRAVIK.Localization
{
    public class LocalizableObject
    {
        protected System.Type objectType;

        public LocalizableObject()
        {

        }

        /// <summary>
        /// Lets a handler be created already bound to the type it serves.
        /// </summary>
        public LocalizableObject(System.Type controlType)
        {
            objectType = controlType;
        }


        public virtual XmlNode ToXml(XmlDocument doc)
        {
            throw new Exception("ToXml method not implemented for specific object!");
        }

        public virtual XmlNode ToXml(XmlDocument doc, object instance)
        {
            throw new Exception("ToXml method not implemented for specific object!");
        }

        public virtual void Localize(XmlNode source)
        {
            throw new Exception("Localize method not implemented for specific object!");
        }

        public virtual void Localize(XmlNode source, object instance)
        {
            throw new Exception("Localize method not implemented for specific object!");
        }

        public System.Type ObjectType
        {
            get { return objectType; }
            set { objectType = value; }
        }
    }
}
