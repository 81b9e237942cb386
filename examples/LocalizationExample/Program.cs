/*
 * Builds a small form whose named label, button and toolbar button hold the texts to translate,
 * then wraps it in a LocalizableForm. Main always prints the form's texts as XML under a
 * Localization root, and only afterwards applies a language file, so the printed XML shows the
 * untranslated texts.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using SOLRAVIK.Localization;

namespace LocalizationExample
{
    public class ExampleForm : Form
    {
        private Label lblGreeting = new Label();
        private Button btnOk = new Button();
        private ToolStrip toolStrip = new ToolStrip();
        private ToolStripButton tsbOpen = new ToolStripButton();
        /// <summary>
        /// Public so Main can hand it to the LocalizableForm, which then also covers the button's
        /// tooltip text.
        /// </summary>
        public ToolTip ToolTip = new ToolTip();

        public ExampleForm()
        {
            this.Name = "ExampleForm";
            this.Text = "Localization example";
            this.lblGreeting.Name = "lblGreeting";
            this.lblGreeting.Text = "Hello";
            this.lblGreeting.Top = 40;
            this.btnOk.Name = "btnOk";
            this.btnOk.Text = "OK";
            this.btnOk.Top = 70;
            this.ToolTip.SetToolTip(this.btnOk, "Closes the window");
            this.btnOk.Click += delegate { this.Close(); };
            this.toolStrip.Name = "toolStrip";
            this.tsbOpen.Name = "tsbOpen";
            this.tsbOpen.Text = "Open";
            this.toolStrip.Items.Add(this.tsbOpen);
            this.Controls.AddRange(new Control[] { this.lblGreeting, this.btnOk, this.toolStrip });
        }
    }

    static class Program
    {
        // Prints the form's texts as a language file; given a language file, applies it before the form is shown.
        [STAThread]
        static void Main(string[] args)
        {
            ExampleForm form = new ExampleForm();
            LocalizableForm localizableForm = new LocalizableForm(typeof(ExampleForm), form);
            localizableForm.ToolTipControl = form.ToolTip;

            XmlDocument doc = new XmlDocument();
            // Nests the form's node under a Localization root element before printing.
            doc.AppendChild(doc.CreateElement("Localization")).AppendChild(localizableForm.ToXml(doc));
            doc.Save(Console.Out);
            Console.WriteLine();

            if (args.Length > 0)
            {
                XmlDocument language = new XmlDocument();
                language.Load(args[0]);
                localizableForm.Localize(language, form);
            }
            // Localize runs before Application.Run, so the form is first shown with the translated
            // texts.
            Application.Run(form);
        }
    }
}
