/*
 * Subclass of LocalizableObject that only passes the object type to its base.
 */
using System;

namespace SOLRAVIK.Localization
{
    public class InstanceSpecificLocalizableControl : LocalizableObject
    {
        public InstanceSpecificLocalizableControl(System.Type controlType) : base(controlType)
        {

        }
    }
}
