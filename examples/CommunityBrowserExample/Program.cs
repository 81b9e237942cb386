/*
 * Opens the community browser as a modal dialog for the three arguments and, once it closes,
 * prints the three refresh flags it set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRAVIK.CommunityBrowser;

namespace CommunityBrowserExample
{
    static class Program
    {
        // Does the host program's part: CommunityBrowserExample.exe mode appPath settingsPath
        [STAThread]
        static void Main(string[] args)
        {
            // Needs at least three arguments; with fewer, the array index throws before the form
            // exists.
            using (CommunityForm form = new CommunityForm(args[0], SystemIcons.Application, args[1], args[2]))
            {
                form.ShowDialog();
                Console.WriteLine("RefreshCodeSnippetDialog: " + form.RefreshCodeSnippetDialog);
                Console.WriteLine("RefreshScriptMenu: " + form.RefreshScriptMenu);
                Console.WriteLine("RefreshLanguageMenu: " + form.RefreshLanguageMenu);
            }
        }
    }
}
