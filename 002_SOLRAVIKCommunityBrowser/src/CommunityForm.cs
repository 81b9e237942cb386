using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace SOLRAVIK.CommunityBrowser
{
    public partial class CommunityForm : Form
    {
        /// <summary>
        /// Each flag becomes true only after a copy that leaves the destination file present;
        /// nothing in this class clears it, so resetting is left to callers through the property
        /// setters.
        /// </summary>
        private bool refreshCodeSnippetDialog = false, refreshScriptMenu = false, refreshLanguageMenu = false;
        /// <summary>
        /// appPath and settingsPath are joined directly with folder names such as "scripts\", so
        /// they must end with a directory separator; scriptPath starts equal to settingsPath and is
        /// only read as the script save dialog's starting folder.
        /// </summary>
        string appPath = string.Empty, settingsPath = string.Empty, scriptPath = string.Empty;

        /// <summary>
        /// A non-empty mode is added to the site root as a path segment plus a trailing slash.
        /// Navigation starts at once, so every handler must be wired before the Navigate call.
        /// </summary>
        public CommunityForm(string mode, Icon appIcon, string appPath, string settingsPath)
        {
            InitializeComponent();
            // This handler is wired here rather than in InitializeComponent, so status text
            // mirroring depends on this line.
            this.Browser.StatusTextChanged += new EventHandler(this.Browser_StatusTextChanged);
            this.Text = "community.example";
            this.appPath = appPath;
            this.settingsPath = settingsPath;
            this.scriptPath = settingsPath;
            this.Icon = appIcon;
            string target = "http://www.community.example/";
            if (!string.IsNullOrEmpty(mode))
                target += mode + "/";
            this.Browser.Navigate(target);

        }

        private void Browser_StatusTextChanged(object sender, EventArgs e)
        {
            this.tslStatus.Text = this.Browser.StatusText;
        }

        private void Browser_FileDownload(object sender, EventArgs e)
        {

        }

        private void Browser_LocationChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Three separate prefix checks, one per custom scheme. The prefixes differ, so a URL
        /// enters at most one block; any other URL is left alone and the browser navigates
        /// normally.
        /// </summary>
        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string url = e.Url.AbsoluteUri;
            if (url.StartsWith("snippet://", StringComparison.InvariantCultureIgnoreCase))
            {
                string tempFileName = string.Empty;
                try
                {
                    // Cancelling first keeps the browser from trying to open the custom scheme,
                    // even when the download or parsing below throws.
                    e.Cancel = true;
                    int pos = url.IndexOf("-");
                    // The temp name is stored before the download so the finally block can delete
                    // it whatever happens next.
                    tempFileName = Path.GetTempFileName();
                    string fileUrl = @"http://" + url.Substring(pos + 1);
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(fileUrl, tempFileName);
                        if (File.Exists(tempFileName))
                        {
                            string destFileName = this.settingsPath + @"codesnippets\" + GetFileNamePart(url.Substring(10, pos - 10)) + @"\";
                            XmlDocument doc = new XmlDocument();
                            doc.Load(tempFileName);
                            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
                            // The XPath query uses the x prefix, so the snippet schema namespace
                            // must be bound to it or the namespaced Title element would not match.
                            namespaceManager.AddNamespace("x", "http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet");
                            XmlNode titleNode = doc.SelectSingleNode(@"//x:CodeSnippets/x:CodeSnippet/x:Header/x:Title", namespaceManager);
                            // With no Title element, the file name is just ".snippet" inside the
                            // language folder.
                            if (titleNode != null)
                                destFileName += GetFileNamePart(titleNode.InnerText);
                            destFileName += ".snippet";
                            if (File.Exists(destFileName))
                            {
                                // Returning here still runs the finally block, so the temp file is
                                // removed when the user declines.
                                if (MessageBox.Show("The file already exists. Do you wish to overwrite it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                    return;
                            }
                            // Overwriting is allowed because the file is either absent or the user
                            // has just agreed to replace it.
                            File.Copy(tempFileName, destFileName, true);
                            if (File.Exists(destFileName))
                            {
                                MessageBox.Show("CodeSnippet saved and ready for use!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                this.refreshCodeSnippetDialog = true;
                            }
                            else
                                MessageBox.Show("The CodeSnippet could not be saved - please try again!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception ee)
                {
                    MessageBox.Show("The CodeSnippet could not be saved - please try again!\n\n" + ee.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // A failure inside GetTempFileName leaves tempFileName empty; File.Exists is
                    // then false and nothing is deleted.
                    if (File.Exists(tempFileName))
                        File.Delete(tempFileName);
                }
            }
            if (url.StartsWith("script://", StringComparison.InvariantCultureIgnoreCase))
            {
                string tempFileName = string.Empty;
                try
                {
                    e.Cancel = true;
                    int pos = url.IndexOf("://");
                    tempFileName = Path.GetTempFileName();
                    string fileUrl = @"http://" + url.Substring(pos + 3);
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(fileUrl, tempFileName);
                        if (File.Exists(tempFileName))
                        {
                            string destFileName = this.settingsPath + @"scripts\";
                            // The whole header text is searched, and the lazy group stops at the
                            // first text that matches the ".tss" pattern. The captured name goes
                            // through GetFileNamePart, so only its last path part is kept.
                            Regex reFileName = new Regex("filename=(.*?).tss", RegexOptions.IgnoreCase);
                            Match m = reFileName.Match(client.ResponseHeaders.ToString());
                            if (m.Success)
                                destFileName += GetFileNamePart(m.Groups[1].Value) + ".tss";
                            else
                            {
                                // With no file name in the headers, the user picks a path. That
                                // path is used as chosen, and cancelling the dialog returns
                                // through the finally block.
                                using (SaveFileDialog sfd = new SaveFileDialog())
                                {
                                    sfd.Filter = "SOLRAVIK Script File (*.tss)|*.tss";
                                    sfd.InitialDirectory = this.scriptPath;
                                    if (sfd.ShowDialog() == DialogResult.OK)
                                        destFileName = sfd.FileName;
                                    else
                                        return;
                                }
                            }
                            if (File.Exists(destFileName))
                            {
                                if (MessageBox.Show("The file already exists. Do you wish to overwrite it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                    return;
                            }
                            File.Copy(tempFileName, destFileName, true);
                            if (File.Exists(destFileName))
                            {
                                MessageBox.Show(string.Format("Script saved as \"{0}\". Use it from the Scripting menu.", Path.GetFileName(destFileName)), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                this.refreshScriptMenu = true;
                            }
                            else
                                MessageBox.Show("The script could not be saved - please try again!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception ee)
                {
                    MessageBox.Show("The script could not be saved - please try again!\n\n" + ee.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    if (File.Exists(tempFileName))
                        File.Delete(tempFileName);
                }
            }
            if (url.StartsWith("language://", StringComparison.InvariantCultureIgnoreCase))
            {
                string tempFileName = string.Empty;
                try
                {
                    e.Cancel = true;
                    int pos = url.IndexOf("://");
                    tempFileName = Path.GetTempFileName();
                    string fileUrl = @"http://" + url.Substring(pos + 3);
                    using (WebClient client = new WebClient())
                    {
                        // Only language downloads attach the progress handler.
                        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
                        client.DownloadFile(fileUrl, tempFileName);
                        if (File.Exists(tempFileName))
                        {
                            // Language files are saved under appPath, not settingsPath, and the
                            // save dialog starts there as well.
                            string destFileName = this.appPath + @"languages\";
                            Regex reFileName = new Regex("filename=(.*?).xml", RegexOptions.IgnoreCase);
                            Match m = reFileName.Match(client.ResponseHeaders.ToString());
                            if (m.Success)
                                destFileName += GetFileNamePart(m.Groups[1].Value) + ".xml";
                            else
                            {
                                using (SaveFileDialog sfd = new SaveFileDialog())
                                {
                                    sfd.Filter = "SOLRAVIK Language File (*.xml)|*.xml";
                                    sfd.InitialDirectory = this.appPath;
                                    if (sfd.ShowDialog() == DialogResult.OK)
                                        destFileName = sfd.FileName;
                                    else
                                        return;
                                }
                            }
                            if (File.Exists(destFileName))
                            {
                                if (MessageBox.Show("The file already exists. Do you wish to overwrite it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                    return;
                            }
                            File.Copy(tempFileName, destFileName, true);
                            if (File.Exists(destFileName))
                            {
                                MessageBox.Show(string.Format("Language file saved as \"{0}\". Use it from the language menu.", Path.GetFileName(destFileName)), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                this.refreshLanguageMenu = true;
                            }
                            else
                                MessageBox.Show("The language file could not be saved - please try again!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception ee)
                {
                    MessageBox.Show("The language file could not be saved - please try again!\n\n" + ee.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    if (File.Exists(tempFileName))
                        File.Delete(tempFileName);
                }
            }
        }

        /// <summary>
        /// Path.GetFileName keeps only the text after the last separator: "a\b\c.tss" gives
        /// "c.tss". A bare ".." has no separator and is returned whole, so it is rejected here. The
        /// exception reaches the caller's catch and shows up as a failed save.
        /// </summary>
        private static string GetFileNamePart(string name)
        {
            string fileName = Path.GetFileName(name);
            if (fileName == "..")
                throw new ArgumentException("Invalid file name: " + name);
            return fileName;
        }

        /// <summary>
        /// Shows the bar while bytes received are below the total. When the total is not larger,
        /// including a negative total, the bar is hidden. Both longs are cast to int for the bar.
        /// </summary>
        void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (e.BytesReceived < e.TotalBytesToReceive)
            {
                this.tspProgress.Visible = true;
                this.tspProgress.Maximum = (int)e.TotalBytesToReceive;
                this.tspProgress.Value = (int)e.BytesReceived;
            }
            else
                this.tspProgress.Visible = false;
        }

        private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            string href;
            Regex reSnippets = new Regex(@"codesnippets/([A-Za-z]*)/download/([0-9]*)[/]?", RegexOptions.IgnoreCase);            
            foreach (HtmlElement link in this.Browser.Document.Links)
            {
                href = link.GetAttribute("href");
                Match m = reSnippets.Match(href);
                if (m.Success)
                    link.SetAttribute("href", "snippet://" + m.Groups[1].Value + "-" + href.Substring(7));
            }
            reSnippets = new Regex(@"scripts/download/([0-9]*)[/]?", RegexOptions.IgnoreCase);            
            foreach (HtmlElement link in this.Browser.Document.Links)
            {
                href = link.GetAttribute("href");
                Match m = reSnippets.Match(href);
                if (m.Success)
                    link.SetAttribute("href", "script://" + href.Substring(7));
            }
            reSnippets = new Regex(@"localization/download/([0-9]*)[/]?", RegexOptions.IgnoreCase);
            foreach (HtmlElement link in this.Browser.Document.Links)
            {
                href = link.GetAttribute("href");
                Match m = reSnippets.Match(href);
                if (m.Success)
                    link.SetAttribute("href", "language://" + href.Substring(7));
            }
        }

        /// <summary>
        /// Any positive progress shows the bar. Math.Min keeps Value from exceeding Maximum, which
        /// the progress bar would reject with an exception. Zero or negative progress hides the
        /// bar.
        /// </summary>
        private void Browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (e.CurrentProgress > 0)
            {
                this.tspProgress.Visible = true;
                this.tspProgress.Maximum = (int)e.MaximumProgress;
                this.tspProgress.Value = (int)Math.Min(e.CurrentProgress, e.MaximumProgress);
            }
            else
                this.tspProgress.Visible = false;
        }

        /// <summary>
        /// True after a snippet has been saved. Callers can reset it to false through the setter.
        /// </summary>
        public bool RefreshCodeSnippetDialog
        {
            get
            {
                return this.refreshCodeSnippetDialog;
            }
            set
            {
                this.refreshCodeSnippetDialog = value;
            }
        }

        /// <summary>
        /// True after a script has been saved. The setter lets callers clear it.
        /// </summary>
        public bool RefreshScriptMenu
        {
            get
            {
                return this.refreshScriptMenu;
            }
            set
            {
                this.refreshScriptMenu = value;
            }
        }

        /// <summary>
        /// True after a language file has been saved. The setter lets callers clear it.
        /// </summary>
        public bool RefreshLanguageMenu
        {
            get
            {
                return this.refreshLanguageMenu;
            }
            set
            {
                this.refreshLanguageMenu = value;
            }
        }

        /// <summary>
        /// Sets the folder where the script save dialog opens. It is read only when the response
        /// headers give no file name.
        /// </summary>
        public string ScriptPath
        {
            get
            {
                return scriptPath;
            }
            set
            {
                scriptPath = value;
            }
        }
    }
}
