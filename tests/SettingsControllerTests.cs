/*
 * Tests the settings tool's main form against throwaway product folders: which product it
 * recognises, where it looks for settings, and what each button does to the folders. Product
 * builds a folder and Shown opens the form on it. Click presses a named button while
 * Dialogs.Answer records and answers every message box, returning their texts joined by bars.
 * Field reads private fields through reflection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SettingsController;
using Xunit;

namespace SOLRAVIK.Tests
{
    public class SettingsControllerTests
    {
        static string TempDir()
        {
            // A new GUID per call keeps each folder apart from other tests and runs.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A product folder: the product's executable, the portable marker if asked for, and a settings
        // folder holding the two layout files.
        static string Product(string exe, bool portable)
        {
            string dir = TempDir();
            File.WriteAllText(Path.Combine(dir, exe), "");
            // The no_lua.dat marker makes the product portable, which keeps its settings inside
            // the product folder, as the first test checks.
            if (portable)
                File.WriteAllText(Path.Combine(dir, "no_lua.dat"), "");
            Directory.CreateDirectory(Path.Combine(dir, "settings", "layout"));
            File.WriteAllText(Path.Combine(dir, "settings", "layout", "toolbars.xml"), "<Toolbars />");
            File.WriteAllText(Path.Combine(dir, "settings", "layout", "toolwindows.xml"), "<ToolWindows />");
            return dir;
        }

        static MainForm Shown(string dir)
        {
            MainForm form = new MainForm(new string[] { dir });
            // The form is shown before clicking because PerformClick does nothing for a button
            // that cannot be selected, and selection needs a visible form.
            form.Show();
            return form;
        }

        static string Click(Form form, string button, params string[] answers)
        {
            // Joins the dialog texts with a bar, so a question followed by its result reads
            // "question|result".
            return string.Join("|", Dialogs.Answer(((Button)form.Controls[button]).PerformClick, answers));
        }

        static object Field(MainForm form, string name)
        {
            // Throws if the field does not exist, so a renamed private field makes the test fail
            // here.
            return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void RecognisesEachProductAndWhereItsSettingsLie()
        {
            string[,] products = {
                { "SOLRAVIK PhpCoder.exe", "phpcoder.ico", "SOLRAVIK phpCoder 2008", "PhpCoder 2008" },
                { "SOLRAVIK WebCoder.exe", "webcoder.ico", "SOLRAVIK WebCoder 2009", "WebCoder 2009" },
                { "SOLRAVIK SiteSync.exe", "sitesync.ico", "SOLRAVIK SiteSync 2.0", "SiteSync 2.0" } };
            string localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Runs every product both as portable and as installed, each time in a fresh folder
            // with the product's icon saved beside it.
            for (int p = 0; p < 3; p++)
            {
                foreach (bool portable in new bool[] { true, false })
                {
                    string dir = Product(products[p, 0], portable);
                    using (FileStream icon = File.Create(Path.Combine(dir, products[p, 1])))
                        SystemIcons.Application.Save(icon);
                    using (MainForm form = new MainForm(new string[] { dir }))
                    {
                        Assert.Equal(products[p, 2], form.Controls["lblAppName"].Text);
                        Assert.NotNull(((PictureBox)form.Controls["pbIcon"]).Image);
                        // Portable settings lie under the product folder, and installed ones under
                        // the local application data folder in a subfolder named after the
                        // product. Both paths end in a backslash.
                        string settings = portable ? dir + "\\settings\\" : localData + "\\SOLRAVIK\\" + products[p, 3] + "\\settings\\";
                        Assert.Equal(settings, Field(form, "appSettingsPath"));
                        // The layout reset button is enabled for the first two products only.
                        Assert.Equal(p != 2, form.Controls["btnDeleteLayoutFiles"].Enabled);
                    }
                }
            }

            // A folder with no known executable gives the default name and an empty settings path.
            using (MainForm form = new MainForm(new string[] { TempDir() }))
            {
                Assert.Equal("SOLRAVIK Application 2008", form.Controls["lblAppName"].Text);
                Assert.Equal("", Field(form, "appSettingsPath"));
            }
            // With no arguments, the form uses the folder of the running executable, with a
            // trailing backslash.
            using (MainForm form = new MainForm(new string[0]))
                Assert.Equal(Path.GetDirectoryName(Application.ExecutablePath) + "\\", Field(form, "appPath"));
        }

        [Fact]
        public void ShowApplicationFolderOpensItOrSaysItIsMissing()
        {
            string dir = Product("SOLRAVIK WebCoder.exe", true);
            using (MainForm form = Shown(dir))
            {
                // Mono has no shell to open a folder with, so the code's own failure message names it.
                Assert.StartsWith("Could not start: " + dir + "\\\n", Click(form, "btnShowApplicationDir"));
                // Removing the folder switches the same button to its not-found message.
                Directory.Delete(dir, true);
                Assert.Equal("The application path could not be found!", Click(form, "btnShowApplicationDir"));
            }
        }

        [Fact]
        public void ShowSettingsFolderOpensItOrSaysItIsMissing()
        {
            string dir = Product("SOLRAVIK PhpCoder.exe", true);
            using (MainForm form = Shown(dir))
            {
                Assert.StartsWith("Could not start: " + dir + "\\settings\\\n", Click(form, "btnShowSettingsDir"));
                Directory.Delete(Path.Combine(dir, "settings"), true);
                Assert.Equal("The settings path could not be found!", Click(form, "btnShowSettingsDir"));
            }
        }

        [Fact]
        public void BackupCopiesTheSettingsTreeIntoTheChosenFolder()
        {
            string dir = Product("SOLRAVIK WebCoder.exe", true);
            File.WriteAllText(Path.Combine(dir, "settings", "options.xml"), "<Options />");
            string target = TempDir();
            using (MainForm form = Shown(dir))
            {
                ((FolderBrowserDialog)Field(form, "FolderBrowserDialog")).SelectedPath = target;
                // The first text is the folder dialog's title, answered with OK so the
                // SelectedPath set above is taken; the copy lands in a settings folder inside the
                // target.
                Assert.Equal("Browse For Folder|Your settings were copied to the following path:\n\n" + target + "\\settings\\",
                    Click(form, "btnMakeBackupOfSettings"));
                Assert.Equal("<Options />", File.ReadAllText(Path.Combine(target, "settings", "options.xml")));
                // The nested layout folder is copied too, so the whole tree is copied and not just
                // the top-level files.
                Assert.True(File.Exists(Path.Combine(target, "settings", "layout", "toolwindows.xml")));

                Directory.Delete(Path.Combine(dir, "settings"), true);
                Assert.Equal("The settings folder could not be found!", Click(form, "btnMakeBackupOfSettings"));
            }
        }

        [Fact]
        public void DeleteSettingsRemovesTheFolderOnlyAfterYes()
        {
            string dir = Product("SOLRAVIK SiteSync.exe", true);
            using (MainForm form = Shown(dir))
            {
                // No leaves the folder in place; Yes deletes it, and the final message names the
                // product.
                Click(form, "btnDeleteSettingsFolder", "No");
                Assert.True(Directory.Exists(Path.Combine(dir, "settings")));
                Assert.EndsWith("Your settings has now been deleted. They will be re-built the next time you start SOLRAVIK SiteSync 2.0.",
                    Click(form, "btnDeleteSettingsFolder", "Yes"));
                Assert.False(Directory.Exists(Path.Combine(dir, "settings")));
            }
        }

        [Fact]
        public void ResetLayoutDeletesBothLayoutFilesAfterYes()
        {
            string dir = Product("SOLRAVIK PhpCoder.exe", true);
            using (MainForm form = Shown(dir))
            {
                // The question comes before the bar and the result after it.
                Assert.EndsWith("|Your layout has now been reset.", Click(form, "btnDeleteLayoutFiles", "Yes"));
                Assert.Empty(Directory.GetFiles(Path.Combine(dir, "settings", "layout")));

                // A plain Delete works here because the reset emptied the folder; without the
                // folder, the button reports a single message and asks nothing.
                Directory.Delete(Path.Combine(dir, "settings", "layout"));
                Assert.Equal("The layout settings files could not be found. The layout should be reset now.", Click(form, "btnDeleteLayoutFiles"));
            }
        }
    }
}
