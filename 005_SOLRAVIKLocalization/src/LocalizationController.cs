/*
 * Holds a single, lazily created registry that maps base types to the shared LocalizableControl
 * handling them, seeded with Control and ToolStripItem. Lookups climb the base-type chain, so any
 * subclass of those two resolves to its base's entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SOLRAVIK.Localization
{
    public class LocalizationController
    {
        private static LocalizationController instance;
        private Dictionary<System.Type, LocalizableControl> localizableControls = new Dictionary<System.Type, LocalizableControl>();

        private LocalizationController()
        {
            localizableControls.Add(typeof(Control), new LocalizableControl(typeof(Control)));
            localizableControls.Add(typeof(ToolStripItem), new LocalizableControl(typeof(ToolStripItem)));
        }

        public static LocalizationController GetInstance()
        {
            if (instance == null)
                instance = new LocalizationController();
            return instance;
        }

        public LocalizableControl GetLocalizableControl(System.Type type)
        {
            // Walks from the type itself up to object, so the most derived registered type wins.
            // For example, Button reaches Control through ButtonBase, while ColumnHeader, which is
            // outside both hierarchies, ends at null.
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                if (localizableControls.ContainsKey(t))
                    return localizableControls[t];
            }
            return null;
        }

        public bool ShouldLocalizeControl(object control)
        {
            return GetLocalizableControl(control.GetType()) != null;
        }
    }
}
