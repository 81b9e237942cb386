/*
 * Reads and writes the translation XML for one Windows Forms form. Localize finds the element
 * named after the form under a Localization element and sets the form title from its Text child.
 * From its Controls child, it then localizes the registered instance-specific items, then the
 * form's controls, then its non-control components. ToXml emits the same three groups inside a
 * form element with Text and Controls children, which is the shape Localize reads. Both gather
 * controls and components by reflecting over the form's own fields, ask the singleton
 * LocalizationController which objects to handle and which plugin handles each, and skip controls
 * whose names are in the exclusion list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.ComponentModel;

namespace SOLRAVIK.Localization
{
    public class LocalizableForm
    {
        /// <summary>
        /// Form serialized by ToXml. The one-argument constructor leaves it null, so ToXml needs
        /// the two-argument constructor; Localize ignores this field and works on the form passed
        /// to it.
        /// </summary>
        private Form instance;
        private System.Type formType;
        /// <summary>
        /// Optional ToolTip. While it is null, tooltips are neither read from the XML nor written
        /// to it.
        /// </summary>
        private ToolTip toolTipControl = null;
        /// <summary>
        /// Extra localizable items that are not found through the form's fields. Localize hands
        /// each one the whole Controls node, and ToXml adds each one's own element.
        /// </summary>
        private List<InstanceSpecificLocalizableControl> instanceSpecificControls = new List<InstanceSpecificLocalizableControl>();
        /// <summary>
        /// Control names, matched exactly and case-sensitively, that both Localize and ToXml leave
        /// out.
        /// </summary>
        private List<string> excludedControls = new List<string>();


        /// <summary>
        /// Enough for Localize, which receives the form as an argument, but not for ToXml, which
        /// reads the instance field.
        /// </summary>
        public LocalizableForm(System.Type formType)
        {
            this.formType = formType;
        }

        public LocalizableForm(System.Type formType, Form instance)
        {
            this.formType = formType;
            this.instance = instance;
        }

        public void AddControl(InstanceSpecificLocalizableControl control)
        {
            instanceSpecificControls.Add(control);
        }

        public void AddControls(InstanceSpecificLocalizableControl[] controls)
        {
            // A null array is ignored instead of raising an error.
            if (controls != null)
                instanceSpecificControls.AddRange(controls);
        }

        /// <summary>
        /// Nothing changes if doc has no element for the form's Name; if that element has no
        /// Controls child, only the title is set.
        /// </summary>
        public void Localize(XmlDocument doc,  Form formInstance)
        {
            // The XPath //Localization/<FormName> matches a child named after the form under any
            // Localization element, and the first match is used.
            XmlNode formNode = doc.SelectSingleNode("//Localization/" + formInstance.Name);
            if (formNode != null)
            {
                XmlNode controlsNode = null;
                // Only direct children are read. A later Controls element replaces an earlier one,
                // and any other element name is ignored.
                foreach (XmlNode node in formNode)
                {
                    switch (node.Name)
                    {
                        case "Text":
                            formInstance.Text = node.InnerText;
                            break;

                        case "Controls":
                            controlsNode = node;
                            break;

                        default:
                            break;
                    }
                }

                if (controlsNode != null)
                {
                    LocalizationController ctrlLocalizer = LocalizationController.GetInstance();

                    //Localize instanceSpecificControls
                    foreach (InstanceSpecificLocalizableControl control in instanceSpecificControls)
                    {
                        // Instance-specific items get the whole Controls node and pick their own
                        // children out of it.
                        control.Localize(controlsNode);
                    }

                    List<Control> simpleControlList = new List<Control>();
                    Dictionary<string, Component> componentList = new Dictionary<string, Component>();
                    // Fills both collections from the form's declared fields, already filtered by
                    // the exclusion list (controls only) and by ShouldLocalizeControl.
                    GetFormControlsAndComponents(formInstance, ref simpleControlList, ref componentList);

                    //localize simple controls
                    foreach (Control ctrl in simpleControlList)
                    {
                        LocalizableControl plugin = ctrlLocalizer.GetLocalizableControl(ctrl.GetType());
                        if (plugin != null)
                        {
                            // Looked up as a direct child of Controls by Control.Name; a control
                            // with no matching element keeps its current text.
                            XmlNode ctrlNode = controlsNode.SelectSingleNode(ctrl.Name);
                            if (ctrlNode != null)
                            {
                                plugin.Localize(ctrlNode, ctrl);

                                //Localize ToolTips
                                if (toolTipControl != null)
                                {
                                    // The ToolTip text sits as a child of the control's own
                                    // element, the same place ToXml writes it.
                                    XmlNode toolTip = ctrlNode.SelectSingleNode("ToolTip");
                                    if (toolTip != null)
                                    {
                                        this.toolTipControl.SetToolTip(ctrl, toolTip.InnerText);
                                    }
                                }
                            }
                        }
                    }

                    //localize components
                    foreach (KeyValuePair<string, Component> componentData in componentList)
                    {
                        // Components are matched by the name of the field that holds them, which
                        // is also the element name ToXml gives them.
                        LocalizableControl plugin = ctrlLocalizer.GetLocalizableControl(componentData.Value.GetType());
                        if (plugin != null)
                        {
                            XmlNode ctrlNode = controlsNode.SelectSingleNode(componentData.Key);
                            if (ctrlNode != null)
                                plugin.Localize(ctrlNode, componentData.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks every descendant of parent and looks each one up at xPath followed by its Name
        /// anywhere in xmlDoc. Children of an excluded control are still visited, because the
        /// recursion below runs regardless of the exclusion check.
        /// </summary>
        private void LocalizeSimpleControls(Control parent, XmlDocument xmlDoc, string xPath)
        {
            LocalizableControl plugin;
            foreach (Control ctrl in parent.Controls)
            {
                if (!IsControlExcluded(ctrl.Name))
                {                                    
                    plugin = LocalizationController.GetInstance().GetLocalizableControl(ctrl.GetType());
                    if (plugin != null)
                    {
                        XmlNode localizationNode = xmlDoc.SelectSingleNode(xPath + ctrl.Name);
                        if (localizationNode != null)
                        {
                            plugin.Localize(localizationNode, ctrl);

                            //Localize ToolTips
                            if (toolTipControl != null)
                            {
                                XmlNode toolTip = localizationNode.SelectSingleNode("ToolTip");
                                if (toolTip != null)
                                    this.toolTipControl.SetToolTip(ctrl, toolTip.InnerText);
                            }
                        }
                    }
                }

                if (ctrl.HasChildren)
                    LocalizeSimpleControls(ctrl, xmlDoc, xPath);
            }
        }

        /// <summary>
        /// Collects, depth-first, every descendant of parent that LocalizationController accepts,
        /// without consulting the exclusion list.
        /// </summary>
        private void GetFormControls(Control parent, ref List<Control> controlsToTranslate)
        {
            Type t = null;
            LocalizationController lp = LocalizationController.GetInstance();
            foreach (Control ctrl in parent.Controls)
            {
                t = ctrl.GetType();

                if (lp.ShouldLocalizeControl(ctrl))
                    controlsToTranslate.Add(ctrl);

                if (ctrl.HasChildren)
                    GetFormControls(ctrl, ref controlsToTranslate);
            }
        }


        /// <summary>
        /// Only fields declared on the form's runtime class itself are inspected, public or not,
        /// instance only. Fields of base classes, and controls reachable only through a Controls
        /// collection, are not gathered. Null fields match neither branch below and are skipped.
        /// </summary>
        private void GetFormControlsAndComponents(Form instance, ref List<Control> controlList, ref Dictionary<string, Component> componentList)
        {
            LocalizationController lp = LocalizationController.GetInstance();

            //foreach field search
            MemberInfo[] mi = instance.GetType().FindMembers(
                MemberTypes.Field,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                null, null);
            foreach (MemberInfo m in mi)
            {
                FieldInfo fi = (FieldInfo)m;
                Object fo = fi.GetValue(instance);

                if (fo is Control)
                {
                    if (!IsControlExcluded(((Control)fo).Name))
                    {
                        if (lp.ShouldLocalizeControl(fo))
                        {
                            // Two fields pointing at the same control add it only once.
                            if (!controlList.Contains((Control)fo))
                                controlList.Add((Control)fo);
                        }
                    }
                }
                else if (fo is Component)
                {
                    //get value from component
                    if (lp.ShouldLocalizeControl(fo))
                        componentList.Add(m.Name, (Component)fo);

                }
            }
        }


        /// <summary>
        /// Builds the form element in doc's context and returns it without appending it to doc; the
        /// caller places it, for example under a Localization element.
        /// </summary>
        public XmlNode ToXml(XmlDocument doc)
        {
            // The element is named after the form's Name, which is the name Localize looks up.
            XmlNode formNode = doc.CreateElement(this.instance.Name);
            LocalizationUtils.AppendAttribute(doc, formNode, "Type", "Form");
            LocalizationUtils.AppendXmlNode(doc, formNode, "Text", this.instance.Text);

            XmlNode controlsNode = doc.CreateElement("Controls");
            formNode.AppendChild(controlsNode);

            //get controls and components
            LocalizationController lp = LocalizationController.GetInstance();
            List<Control> simpleControlList = new List<Control>();
            Dictionary<string, Component> componentList = new Dictionary<string, Component>();
            GetFormControlsAndComponents(this.instance, ref simpleControlList, ref componentList);

            //localize simple controls
            foreach (Control ctrl in simpleControlList)
            {
                if (!IsControlExcluded(ctrl.Name))
                {
                    Type controlType = ctrl.GetType();
                    LocalizableControl localizer = lp.GetLocalizableControl(controlType);
                    if (localizer != null)
                    {
                        // The plugin builds the control's element, and the tooltip and Type
                        // attribute are added to it afterwards.
                        XmlNode ctrlNode = localizer.ToXml(doc, ctrl);

                        //localize ToolTips
                        if (toolTipControl != null)
                        {
                            string toolTip = this.toolTipControl.GetToolTip(ctrl);
                            if(!string.IsNullOrEmpty(toolTip))
                                LocalizationUtils.AppendXmlNode(doc, ctrlNode, "ToolTip", toolTip);
                        }

                        // Type holds the runtime class name, e.g. Button. As an attribute it does
                        // not count toward HasChildNodes below.
                        LocalizationUtils.AppendAttribute(doc, ctrlNode, "Type", ctrl.GetType().Name);

                        // A control whose element has no child nodes (no text and no tooltip) is
                        // left out of the output.
                        if(ctrlNode.HasChildNodes)
                            controlsNode.AppendChild(ctrlNode);

                    }
                }
            }

            //localize components
            foreach (KeyValuePair<string, Component> componentData in componentList)
            {
                LocalizableControl localizer = lp.GetLocalizableControl(componentData.Value.GetType());
                if (localizer != null)
                {
                    XmlNode ctrlNode = localizer.ToXml(doc, componentData.Value);

                    // Components that produced no child content are skipped.
                    if (ctrlNode.FirstChild != null)
                    {
                        // The plugin's element is rebuilt under the field name so that Localize's
                        // lookup by field name finds it. Attributes and children are cloned,
                        // because appending the originals would move them out of ctrlNode while
                        // its collections are being enumerated.
                        XmlNode root = doc.CreateElement(componentData.Key);

                        foreach (XmlAttribute attribute in ctrlNode.Attributes)
                            root.Attributes.Append((XmlAttribute)attribute.Clone());

                        foreach (XmlNode node in ctrlNode.ChildNodes)
                            root.AppendChild(node.Clone());

                        controlsNode.AppendChild(root);
                    }
                }
            }

            //Include the instance specific controls
            foreach (InstanceSpecificLocalizableControl control in instanceSpecificControls)
            {
                // Each instance-specific item builds its own element, tagged with its ObjectType
                // name, and is kept only if it has child nodes.
                XmlNode controlNode = control.ToXml(doc);
                LocalizationUtils.AppendAttribute(doc, controlNode, "Type", control.ObjectType.Name);
                if(controlNode.HasChildNodes)
                    controlsNode.AppendChild(controlNode);
            }

            return formNode;
        }

        public System.Type FormType
        {
            get { return formType; }
        }

        public void ExcludeControls(params string[] controlNames)
        {
            // Names are added as given; a duplicate has no effect because only Contains is used.
            excludedControls.AddRange(controlNames);
        }

        public System.Windows.Forms.ToolTip ToolTipControl
        {
            get { return toolTipControl; }
            set { toolTipControl = value; }
        }

        public List<InstanceSpecificLocalizableControl> InstanceSpecificControls
        {
            get { return instanceSpecificControls; }
            // Replacing the list changes what later Localize and ToXml calls iterate.
            set { instanceSpecificControls = value; }
        }

        public List<string> ExcludedControls
        {
            get { return excludedControls; }
            set { excludedControls = value; }
        }

        public bool IsControlExcluded(string controlName)
        {
            // Exact, case-sensitive string comparison.
            return (excludedControls.Contains(controlName));
        }
    }
}
