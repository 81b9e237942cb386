/*
 * Tests that the community browser saves downloaded snippets, scripts and language files into the
 * right folders. Each test gets a fresh form and a local HTTP listener serving the files
 * dictionary. Navigate raises the browser's navigating event for a custom-scheme link, and
 * Dialogs.Answer records the message boxes this opens and answers them. The assertions then read
 * the temporary folders and the form's three refresh flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SOLRAVIK.CommunityBrowser;
using Xunit;

namespace SOLRAVIK.Tests
{
    public class CommunityBrowserTests : IDisposable
    {
        // Stands in for the community site: a listener on 127.0.0.1, which the links name as their host.
        // Each path maps to a Content-Disposition filename (or null) and a body.
        HttpListener site = new HttpListener();
        /// <summary>
        /// host:port of the listener, inserted between a link's scheme prefix and its path.
        /// </summary>
        string host;
        Dictionary<string, string[]> files = new Dictionary<string, string[]>();
        /// <summary>
        /// Temporary folder unique to each test instance, holding the app and settings trees the
        /// form writes into.
        /// </summary>
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        CommunityForm form;

        public CommunityBrowserTests()
        {
            // Binding to port 0 lets the system pick a free port, which is read back and released
            // for the HTTP listener to take.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            host = "127.0.0.1:" + port;
            site.Prefixes.Add("http://" + host + "/");
            site.Start();
            // Starts the accept loop; Serve re-arms it for each request.
            site.BeginGetContext(Serve, null);

            Directory.CreateDirectory(Path.Combine(root, "app", "languages"));
            Directory.CreateDirectory(Path.Combine(root, "settings", "scripts"));
            Directory.CreateDirectory(Path.Combine(root, "settings", "codesnippets", "php"));
            // Both paths end in a backslash because they are joined by plain concatenation.
            form = new CommunityForm("phpcoder", SystemIcons.Application, root + "\\app\\", root + "\\settings\\");
        }

        public void Dispose()
        {
            form.Dispose();
            site.Close();
        }

        void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                // Throws once the listener has been closed in Dispose, which ends the loop by
                // returning without re-arming.
                context = site.EndGetContext(result);
            }
            catch (Exception)
            {
                return;
            }
            // Re-armed before the response is written, so the next request can already be
            // accepted.
            site.BeginGetContext(Serve, null);
            string[] file;
            if (files.TryGetValue(context.Request.Url.AbsolutePath, out file))
            {
                // A null filename sends no Content-Disposition header, which the script test uses
                // to make the form ask for a name.
                if (file[0] != null)
                    context.Response.AddHeader("Content-Disposition", "attachment; filename=" + file[0]);
                byte[] body = Encoding.UTF8.GetBytes(file[1]);
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
                context.Response.StatusCode = 404;
            context.Response.Close();
        }

        // Raises the browser's Navigating event as the engine does for a link that Browser_DocumentCompleted
        // rewrote, such as snippet://php-www.community.example/codesnippets/php/download/12.
        string Navigate(string link, string path, params string[] answers)
        {
            Uri url = new Uri(link + host + path);
            Control browser = form.Controls["Browser"];
            // OnNavigating is protected, so it is reached through reflection; the dialog texts are
            // joined with a bar, as in "first|second".
            MethodInfo onNavigating = typeof(WebBrowser).GetMethod("OnNavigating", BindingFlags.NonPublic | BindingFlags.Instance);
            return string.Join("|", Dialogs.Answer(() => onNavigating.Invoke(browser, new object[] { new WebBrowserNavigatingEventArgs(url, "") }), answers));
        }

        static string Snippet(string title)
        {
            return "<CodeSnippets xmlns=\"http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet\"><CodeSnippet><Header><Title>"
                + title + "</Title></Header></CodeSnippet></CodeSnippets>";
        }

        [Fact]
        public void InstallsACodeSnippetUnderItsLanguageAndTitle()
        {
            files["/codesnippets/php/download/12"] = new string[] { null, Snippet("For Loop") };
            string saved = Path.Combine(root, "settings", "codesnippets", "php", "For Loop.snippet");

            Assert.Equal("CodeSnippet saved and ready for use!", Navigate("snippet://php-", "/codesnippets/php/download/12"));
            Assert.Equal(Snippet("For Loop"), File.ReadAllText(saved));
            Assert.True(form.RefreshCodeSnippetDialog);

            // Changing the served body and answering No to the overwrite question must leave the
            // first download in place; a single returned text means no success message followed.
            files["/codesnippets/php/download/12"][1] = Snippet("For Loop") + "<!-- changed -->";
            Assert.Equal("The file already exists. Do you wish to overwrite it?", Navigate("snippet://php-", "/codesnippets/php/download/12", "No"));
            Assert.Equal(Snippet("For Loop"), File.ReadAllText(saved));
        }

        [Fact]
        public void InstallsAScriptUnderTheNameTheSiteGives()
        {
            files["/scripts/download/5"] = new string[] { "hello.tss", "print('hello')" };

            Assert.Equal("Script saved as \"hello.tss\". Use it from the Scripting menu.", Navigate("script://", "/scripts/download/5"));
            Assert.Equal("print('hello')", File.ReadAllText(Path.Combine(root, "settings", "scripts", "hello.tss")));
            Assert.True(form.RefreshScriptMenu);
        }

        [Fact]
        public void InstallsALanguageFileIntoTheApplicationsLanguagesFolder()
        {
            files["/localization/download/3"] = new string[] { "deutsch.xml", "<Localization />" };

            Assert.Equal("Language file saved as \"deutsch.xml\". Use it from the language menu.", Navigate("language://", "/localization/download/3"));
            Assert.Equal("<Localization />", File.ReadAllText(Path.Combine(root, "app", "languages", "deutsch.xml")));
            Assert.True(form.RefreshLanguageMenu);
        }

        [Fact]
        public void FailedOrRefusedDownloadsSaveNothing()
        {
            // A snippet titled ".." is expected to fail to save, and the unnamed script is
            // answered with Cancel below.
            files["/codesnippets/php/download/13"] = new string[] { null, Snippet("..") };
            files["/scripts/download/6"] = new string[] { null, "print('unnamed')" };

            // The 404 comes from Serve, since no entry exists for this path.
            Assert.StartsWith("The language file could not be saved", Navigate("language://", "/localization/download/404"));
            Assert.StartsWith("The CodeSnippet could not be saved", Navigate("snippet://php-", "/codesnippets/php/download/13"));
            // Without a filename the user is asked for one, and cancels.
            Navigate("script://", "/scripts/download/6", "Cancel");

            // All three folders stay empty and no refresh flag is set; xUnit builds a new
            // instance, and so a new form, for each test, so earlier tests cannot set them.
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "app", "languages")));
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "settings", "codesnippets", "php")));
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "settings", "scripts")));
            Assert.False(form.RefreshLanguageMenu || form.RefreshCodeSnippetDialog || form.RefreshScriptMenu);
        }
    }
}
