/*
 * Tests that LocalizableForm writes a form's texts to XML and applies a language document back,
 * with one control excluded and a column header handled by a caller-supplied localizer.
 * Localizable builds the same setup for both tests, so their XML paths match. The last two tests
 * check LocalizationUtils helpers directly.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using SOLRAVIK.Localization;
using Xunit;

namespace SOLRAVIK.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// The fields cover a control, a control with a tooltip, an excluded control, a menu item
        /// outside Controls, and a column header that is not a control.
        /// </summary>
        class TestForm : Form
        {
            public Label lblName = new Label();
            public Button btnSave = new Button();
            public Label lblSecret = new Label();
            public ToolStripMenuItem mnuFile = new ToolStripMenuItem();
            public ToolTip toolTip = new ToolTip();
            public ColumnHeader colName = new ColumnHeader();

            public TestForm()
            {
                Name = "TestForm";
                Text = "Settings";
                lblName.Name = "lblName";
                lblName.Text = "Name";
                btnSave.Name = "btnSave";
                btnSave.Text = "Save";
                toolTip.SetToolTip(btnSave, "Saves the file");
                lblSecret.Name = "lblSecret";
                lblSecret.Text = "Secret";
                // The Name differs from the field name, and the assertions expect the element
                // mnuFile, so the field name is what the form writes.
                mnuFile.Name = "fileMenuItem";
                mnuFile.Text = "File";
                colName.Text = "Column";
                Controls.AddRange(new Control[] { lblName, btnSave, lblSecret });
            }
        }

        // A caller's own localizer for one column header, which the form's field search leaves out.
        class ColumnLocalizer : InstanceSpecificLocalizableControl
        {
            ColumnHeader column;

            public ColumnLocalizer(ColumnHeader column) : base(typeof(ColumnHeader))
            {
                this.column = column;
            }

            /// <summary>
            /// Overrides the overload that takes no instance and writes its own element, since
            /// ColumnHeader derives from neither Control nor ToolStripItem.
            /// </summary>
            public override XmlNode ToXml(XmlDocument doc)
            {
                XmlNode node = doc.CreateElement("colName");
                LocalizationUtils.AppendXmlNode(doc, node, "Text", column.Text);
                return node;
            }

            public override void Localize(XmlNode source)
            {
                // The path is relative to the node passed in, so this receives the parent of its
                // element; the value read is assigned even when empty.
                column.Text = LocalizationUtils.GetXmlNodeValue(source, "colName/Text");
            }
        }

        static LocalizableForm Localizable(TestForm form)
        {
            LocalizableForm localizable = new LocalizableForm(typeof(TestForm), form);
            localizable.ToolTipControl = form.toolTip;
            // Excluding by name keeps lblSecret out of both ToXml and Localize.
            localizable.ExcludeControls("lblSecret");
            // Added controls take part in both directions, alongside the ones the form finds
            // itself.
            localizable.AddControl(new ColumnLocalizer(form.colName));
            return localizable;
        }

        [Fact]
        public void ToXmlWritesTheFormsTextsAndLeavesOutExcludedControls()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = Localizable(new TestForm()).ToXml(doc);

            Assert.Equal("TestForm", node.Name);
            Assert.Equal("Settings", node.SelectSingleNode("Text").InnerText);
            Assert.Equal("Name", node.SelectSingleNode("Controls/lblName/Text").InnerText);
            Assert.Equal("Save", node.SelectSingleNode("Controls/btnSave/Text").InnerText);
            Assert.Equal("Saves the file", node.SelectSingleNode("Controls/btnSave/ToolTip").InnerText);
            // Each control element carries its type name in a Type attribute, such as Button for
            // btnSave.
            Assert.Equal("Button", node.SelectSingleNode("Controls/btnSave/@Type").Value);
            Assert.Equal("File", node.SelectSingleNode("Controls/mnuFile/Text").InnerText);
            Assert.Equal("ColumnHeader", node.SelectSingleNode("Controls/colName/@Type").Value);
            Assert.Equal("Column", node.SelectSingleNode("Controls/colName/Text").InnerText);
            Assert.Null(node.SelectSingleNode("Controls/lblSecret"));
        }

        [Fact]
        public void LocalizeAppliesALanguageDocumentAndLeavesExcludedControls()
        {
            TestForm form = new TestForm();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Localization><TestForm><Text>Einstellungen</Text><Controls>"
                + "<lblName><Text>Name:</Text></lblName>"
                + "<btnSave><Text>Speichern</Text><ToolTip>Speichert die Datei</ToolTip></btnSave>"
                + "<lblSecret><Text>Geheim</Text></lblSecret>"
                + "<mnuFile><Text>Datei</Text></mnuFile>"
                + "<colName><Text>Spalte</Text></colName>"
                + "</Controls></TestForm></Localization>");

            // The whole document is passed with its Localization root, and the TestForm element
            // lies beneath it.
            Localizable(form).Localize(doc, form);

            Assert.Equal("Einstellungen", form.Text);
            Assert.Equal("Name:", form.lblName.Text);
            Assert.Equal("Speichern", form.btnSave.Text);
            Assert.Equal("Speichert die Datei", form.toolTip.GetToolTip(form.btnSave));
            Assert.Equal("Datei", form.mnuFile.Text);
            Assert.Equal("Spalte", form.colName.Text);
            // lblSecret keeps its text although the document has a value for it, because it was
            // excluded.
            Assert.Equal("Secret", form.lblSecret.Text);
        }

        [Fact]
        public void TypedReadersFallBackToTheDefaultOnAMissingOrBadValue()
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.AppendChild(doc.CreateElement("Options"));
            // Builds Size as 12, Visible as maybe, and Color as an attribute value, then reads
            // them back with typed defaults.
            LocalizationUtils.AppendXmlNode(doc, root, "Size", "12");
            LocalizationUtils.AppendXmlNode(doc, root, "Visible", "maybe");
            LocalizationUtils.AppendXmlNodeWithAttrib(doc, root, "Color", "red");
            DateTime fallback = new DateTime(2008, 1, 2);

            // A parsable value is returned and a missing Width gives the default 7; unparsable
            // values also give the default, so maybe as a bool yields true and 12 as a date yields
            // the fallback.
            Assert.Equal(12, LocalizationUtils.GetXmlNodeValueAsInt(root, "Size", 0));
            Assert.Equal(7, LocalizationUtils.GetXmlNodeValueAsInt(root, "Width", 7));
            Assert.True(LocalizationUtils.GetXmlNodeValueAsBool(root, "Visible", true));
            Assert.Equal(fallback, LocalizationUtils.GetXmlNodeValueAsDateTime(root, "Size", fallback));
            // AppendXmlNodeWithAttrib stores the value in a value attribute rather than in the
            // element text.
            Assert.Equal("red", root.SelectSingleNode("Color/@value").Value);
        }

        [Fact]
        public void GetMD5HashGivesTheLowerCaseHexDigest()
        {
            // The expected string is the hexadecimal digest of abc, in lower case with no
            // separators.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", LocalizationUtils.GetMD5Hash("abc"));
        }
    }
}
