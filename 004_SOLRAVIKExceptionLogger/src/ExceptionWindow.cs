/*
 * Shows a dialog for an exception and can send an error report for it. The constructor writes the
 * exception details, the application and Windows versions, the Internet Explorer version from the
 * registry and any extra details into the shared buffer, then hides the details box. The send
 * handler reads that buffer along with the application id and beta flag, all set by the
 * constructor. In beta mode it copies the details to the clipboard and opens the beta site.
 * Otherwise it posts the buffer as form data, adds the user's details if they give them, and then
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Net;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace SOLRAVIK.ExceptionLogger
{
  /// <summary>
  /// Interaction logic for ExceptionWindow.xaml
  /// </summary>
  public partial class ExceptionWindow
  {
    /// <summary>
    /// Holds the report that gets posted. The details box shows this text with a header in front,
    /// so the post uses this buffer and not the box.
    /// </summary>
    private StringBuilder sb;
    /// <summary>
    /// Initialises a new instance of the ExceptionWindow-class
    /// </summary>
    /// <param name="ex">Exception to display</param>
    /// <param name="appName">Application name</param>
    /// <param name="appId">Application id for the error log</param>
    /// <param name="appVersion">Application version string</param>
    /// <param name="appIcon">Application icon</param>
    /// <param name="extraDetails">Any extra details to log</param>
    /// <param name="isBetaVersion">Is this a beta version of an application?</param>
    public ExceptionWindow(Exception ex, string appName, int appId, string appVersion, ImageSource appIcon, string extraDetails, bool isBetaVersion) : this(ex, appName, appId, appVersion, appIcon, extraDetails, "support@errorreports.example", isBetaVersion) { }

    private int appId = 0;
    private bool inBetaMode = false;

    /// <summary>
    /// Initialises a new instance of the ExceptionWindow-class
    /// </summary>
    /// <param name="ex">Exception to display</param>
    /// <param name="appName">Application name</param>
    /// <param name="appId">Application id for the error log</param>
    /// <param name="appVersion">Application version string</param>
    /// <param name="appIcon">Application icon</param>
    /// <param name="extraDetails">Any extra details to log</param>
    /// <param name="mailAddress">Support e-mail for the application</param>
    /// <param name="isBetaVersion">Is this a beta version of an application?</param>
    public ExceptionWindow(Exception ex, string appName, int appId, string appVersion, ImageSource appIcon, string extraDetails, string mailAddress, bool isBetaVersion)
    {
      this.InitializeComponent();

      // Hide technical details:
      this.txtCollectedInformation.Visibility = Visibility.Collapsed;

      this.Icon = appIcon;
      this.appId = appId;
      this.inBetaMode = isBetaVersion;

      // Set description:
      if (isBetaVersion)
        this.lblSorry.Text = "An error has just occurred in this beta version of {0}, and it might be forced to shut down. We need your help to get this problem fixed for the final version, so please go to http://beta.errorreports.example/ and report this problem in the beta forum (or use the \"Send error report\" button). Please include a detailed description on how and when the error occured, including the complete error details below.";

      // {0} takes appName and {1} takes mailAddress. The beta text has only {0}. In non-beta mode
      // the label keeps its existing text, which goes through the same substitution.
      this.lblSorry.Text = String.Format(this.lblSorry.Text, appName, mailAddress);

      this.lblErrorMessage.Text = "Error: " + ex.Message;
      this.lblErrorMessage.ToolTip = this.lblErrorMessage.Text;

      // The details box is collapsed, so the window is shrunk by its height plus 20. Showing the
      // box later does not grow the window back.
      this.Height = this.Height - this.txtCollectedInformation.Height - 20d;

      sb = new StringBuilder();
      sb.Append("Message: " + ex.Message + "\r\n");
      sb.Append(appName + " version: " + appVersion + "\r\n");
      sb.Append("Windows version: " + System.Environment.OSVersion.VersionString + "\r\n");
      try
      {
        // OpenSubKey returns null when the key is missing. GetValue then throws, and the catch
        // writes the "Not detectable" line instead.
        RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer");
        sb.Append("IE version: " + rk.GetValue("Version") + "\r\n");
      }
      catch (Exception exc)
      {
        sb.Append("IE version: Not detectable (" + exc.Message + ")\r\n");
      }
      sb.Append("Exception type: " + ex.GetType().FullName + "\r\n");
      if (ex.TargetSite != null)
        sb.Append("Target site: " + ex.TargetSite.ToString() + "\r\n");
      if (string.IsNullOrEmpty(extraDetails) == false)
      {
        sb.Append(extraDetails + "\r\n");
      }
      // A null StackTrace adds nothing here, so the label is followed by an empty value.
      sb.Append("\r\nStacktrace: " + ex.StackTrace + "\r\n");
      // Only the first inner exception is recorded. Deeper inner exceptions are left out.
      if (ex.InnerException != null)
      {
        sb.Append("\r\n\r\n");
        sb.Append("Inner exception: " + ex.InnerException.Message + "\r\n");
        sb.Append("\r\nStacktrace: " + ex.InnerException.StackTrace + "\r\n");
      }

      this.txtCollectedInformation.Text = "When submitting this error, only the following details will be sent. No private information is included!\r\n\r\n" + sb.ToString();
    }

    private void btnShowDetails_Click(object sender, RoutedEventArgs e)
    {
      // Toggles the details box between shown and collapsed.
      this.txtCollectedInformation.Visibility = (this.txtCollectedInformation.Visibility == Visibility.Collapsed) ? Visibility.Visible : Visibility.Collapsed;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    private void btnSendErrorReport_Click(object sender, RoutedEventArgs e)
    {
      // This branch copies the details and opens the site, but leaves the window open.
      if (this.inBetaMode == true)
      {
        if (MessageBox.Show("Would you like to copy the error details below to your clipboard and open http://beta.errorreports.example/ to report this error now?", "Beta mode", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
          // Copies the on-screen text, so the header line is included.
          Clipboard.SetText(this.txtCollectedInformation.Text);
          try
          {
            Process.Start("http://beta.errorreports.example/#feedback");
          }
          catch { }
        }
      }
      else
      {
        try
        {
          // The finally block puts the cursor back, whether the post succeeds or fails.
          Cursor = Cursors.Wait;
          string msg = "The error has been logged and we will look into it as soon as possible.\n\nThank you very much!";
          // Construct request:
          HttpWebRequest wr = (HttpWebRequest)WebRequest.Create("http://www.errorreports.example/errorhandler.php");
          wr.Method = "POST";
          wr.ContentType = "application/x-www-form-urlencoded";
          Dictionary<string, string> pairs = new Dictionary<string, string>();
          pairs.Add("aid", appId.ToString());
          pairs.Add("error", this.sb.ToString());
          UserDetailsWindow wnd = new UserDetailsWindow();
          wnd.Icon = this.Icon;
          wnd.Topmost = true;
          wnd.Style = this.Style;
          // If the dialog is closed without OK, name, mail and description are left out, but the
          // report is still posted.
          if (wnd.ShowDialog() == true)
          {
            pairs.Add("name", wnd.txtName.Text);
            pairs.Add("mail", wnd.txtMail.Text);
            pairs.Add("description", wnd.txtDescription.Text);
          }
          StringBuilder data = new StringBuilder();
          foreach (KeyValuePair<string, string> pair in pairs)
          {
            if (data.Length > 0)
              data.Append("&");
            // Only values are escaped. For example, "a b&c" becomes "a%20b%26c", so a stray & or =
            // cannot split a field.
            data.Append(pair.Key + "=" + Uri.EscapeDataString(pair.Value));
          }

          // EscapeDataString output is ASCII and keys are joined as they are, so the character
          // count equals the byte count the writer sends.
          wr.ContentLength = data.Length;
          // Disposing the writer closes the request stream, and this must happen before
          // GetResponse is called.
          using (StreamWriter sw = new StreamWriter(wr.GetRequestStream()))
            sw.Write(data.ToString());
          // Get response and display message:
          WebResponse resp = wr.GetResponse();
          // GetResponse throws for error status codes, which sends those to the catch. The
          // response body is never read.
          HttpWebResponse httpResp = (HttpWebResponse)resp;
          httpResp.Close();
          MessageBox.Show(this, msg, "Error reporting", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        catch (Exception exc)
        {
          MessageBox.Show(this, "The error could not be logged. The following error was returned:\n\n" + exc.Message, "Error reporting", MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        finally
        {
          Cursor = null;
          // Runs whether or not the post succeeded, so the window always closes after a non-beta
          // send.
          this.Close();
        }
      }
    }
  }
}
