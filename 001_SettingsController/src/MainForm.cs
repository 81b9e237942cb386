using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace SettingsController
{
	// ****************************************************************
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
	  #region Class Fields
			
		// Declare members
		string appName = string.Empty;
		// Application path
		string appPath = string.Empty;
		// Where settings and layout are stored (default: local appdata, portable: as appPath)
		string appUserSettingsPath = string.Empty;
		// Makes it easier to access settings path
		string appSettingsPath = string.Empty;
		// Makes it easier to access temp path
		string appTempPath = string.Empty;

		#endregion Class Fields
		#region Windows Form Designer

		private System.Windows.Forms.Button btnShowSettingsDir;
		private System.Windows.Forms.Button btnMakeBackupOfSettings;
		private System.Windows.Forms.FolderBrowserDialog FolderBrowserDialog;
		private System.Windows.Forms.Button btnDeleteSettingsFolder;
		private System.Windows.Forms.Label lblAppName;
		private System.Windows.Forms.PictureBox pbIcon;
		private System.Windows.Forms.Button btnDeleteLayoutFiles;
		private System.Windows.Forms.Button btnShowApplicationDir;

		#endregion Windows Form Designer generated code

		#region Required Methods

		// ****************************************************************
		public MainForm(string[] args)
		{
			// Required for Windows Form Designer 
			InitializeComponent();

      // If the number of arguments are larger than zero, then the program must have been started to
      // gather information about the application queued. Adjust some things accordingly.
      if (args.Length > 0 && Directory.Exists(args[0]))
      {
        // Only a first argument that names an existing folder is taken as the product folder. The
        // trailing backslash lets file names be appended directly.
        appPath = EnsureEndingSlash(args[0]);
      }
      // If no application has been found, then the default startup path must be used...
      if (appPath == string.Empty)
      {
        // Otherwise the helper's own folder is searched for a product executable.
        appPath = EnsureEndingSlash(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath));
      }

      // Set relevant directory stuff
      SetRelevantDirectories();
		}

		#endregion Required Methods
		#region Custom Methods

		// ****************************************************************
    public void SetRelevantDirectories()
    {
      // If the user is using SOLRAVIK PhpCoder, then use relevant settings
      if (File.Exists(appPath + "SOLRAVIK PhpCoder.exe"))
      {
        // Set icon and image
        if (File.Exists(appPath + "phpcoder.ico"))
        {
          this.Icon = new Icon(appPath + "phpcoder.ico");
          // The picture box shows the same icon as the title bar.
          this.pbIcon.Image = this.Icon.ToBitmap();
        }

        // Set application name
        this.appName = "SOLRAVIK phpCoder 2008";
        // Display application name
        this.lblAppName.Text = appName;

        // If the file no_lua.dat exist, then the settings and layout directory
        // must be the one where the application path is located (portable).
        // Otherwise, the settings must be fetched from local appdata.
        if (File.Exists(appPath + "no_lua.dat"))
        {
          // Portable mode: the marker file puts settings\ and temp\ beside the program, under
          // appPath.
          this.appUserSettingsPath = appPath;
        }
        else
        {
          // GetFolderPath returns no trailing backslash, hence the leading one in the suffix, e.g.
          // ...\AppData\Local + \SOLRAVIK\PhpCoder 2008\.
          this.appUserSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + "\\SOLRAVIK\\PhpCoder 2008\\";
        }
        this.appUserSettingsPath = EnsureEndingSlash(this.appUserSettingsPath);

        // Set settings and temp path
        this.appSettingsPath = appUserSettingsPath + "settings\\";
        this.appTempPath = appUserSettingsPath + "temp\\";
      }

      // If the user is using SOLRAVIK WebCoder, then use relevant settings
      if (File.Exists(appPath + "SOLRAVIK WebCoder.exe"))
      {
        // Set icon and image
        if (File.Exists(appPath + "webcoder.ico"))
        {
          this.Icon = new Icon(appPath + "webcoder.ico");
          this.pbIcon.Image = this.Icon.ToBitmap();
        }

        // Set application name
        this.appName = "SOLRAVIK WebCoder 2009";
        // Display application name
        this.lblAppName.Text = appName;

        // If the file no_lua.dat exist, then the settings and layout directory
        // must be the one where the application path is located (portable).
        // Otherwise, the settings must be fetched from local appdata.
        if (File.Exists(appPath + "no_lua.dat"))
        {
          this.appUserSettingsPath = appPath;
        }
        else
        {
          this.appUserSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + "\\SOLRAVIK\\WebCoder 2009\\";
        }
        this.appUserSettingsPath = EnsureEndingSlash(this.appUserSettingsPath);

        // Set settings and temp path
        this.appSettingsPath = appUserSettingsPath + "settings\\";
        this.appTempPath = appUserSettingsPath + "temp\\";
      }

      // If the user is using SOLRAVIK SiteSync, then use relevant settings
      if (File.Exists(appPath + "SOLRAVIK SiteSync.exe"))
      {
        // Set icon and image
        if (File.Exists(appPath + "sitesync.ico"))
        {
          this.Icon = new Icon(appPath + "sitesync.ico");
          this.pbIcon.Image = this.Icon.ToBitmap();
        }

        // Set application name
        this.appName = "SOLRAVIK SiteSync 2.0";
        // Display application name
        this.lblAppName.Text = appName;

        // If the file no_lua.dat exist, then the settings and layout directory
        // must be the one where the application path is located (portable).
        // Otherwise, the settings must be fetched from local appdata.
        if (File.Exists(appPath + "no_lua.dat"))
        {
          // These checks are independent. With several product executables in one folder, the last
          // match, SiteSync, decides the name, icon and paths.
          this.appUserSettingsPath = appPath;
        }
        else
        {
          this.appUserSettingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
            + "\\SOLRAVIK\\SiteSync 2.0\\";
        }
        this.appUserSettingsPath = EnsureEndingSlash(this.appUserSettingsPath);

        // Set settings and temp path
        this.appSettingsPath = appUserSettingsPath + "settings\\";
        this.appTempPath = appUserSettingsPath + "temp\\";

        // Disable layout button as SiteSync has no layout settings files
        this.btnDeleteLayoutFiles.Enabled = false;
      }
    }

    // ****************************************************************
    public string EnsureEndingSlash(string path)
    {
      // Make sure the input string is not null or empty
      if (string.IsNullOrEmpty(path))
      {
        // Null or empty is returned unchanged rather than becoming a bare backslash, which would
        // mean the root of the current drive.
        return path;
      }

      // Ensure string being parsed end with a backslash
      if (!path.EndsWith("\\"))
        {
          // Example: C:\Apps\Coder becomes C:\Apps\Coder\, while a path already ending in a
          // backslash is left as is.
          path += "\\";
        }

      // Return the formatted string
      return path;
    }

    // ****************************************************************
    private void btnShowSettingsDir_Click(object sender, System.EventArgs e)
    {
			// Make sure the settings path exists. Then open it.
      if (!string.IsNullOrEmpty(this.appSettingsPath) && Directory.Exists(this.appSettingsPath))
      {
        ExecuteUrl(this.appSettingsPath);
      }
      else
      {
        // Also reached when no known product executable was found, because appSettingsPath then
        // stays empty.
        MessageBox.Show("The settings path could not be found!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }

    }

    // ****************************************************************
    private void ExecuteUrl(string url)
    {
      try
      {
        // Given a folder path, the shell opens it in Explorer. Failures are shown to the user, not
        // thrown.
        Process.Start(url);
      }
      catch (Exception ex)
      {
        MessageBox.Show("Could not start: " + url + "\n\nError: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

    // ****************************************************************
    /// <summary>
    /// Copies a complete directory and all subdirectories to a new path
    /// </summary>
    /// <param name="source">Directory to copy</param>
    /// <param name="target">Destination</param>
    public void CopyDirectory(DirectoryInfo source, DirectoryInfo target)
    {
      // The target is created first so the copies below have a destination, and so an empty source
      // still yields the folder.
      if (!Directory.Exists(target.FullName))
      {
        Directory.CreateDirectory(target.FullName);
      }

      // Copy files
      foreach (FileInfo fi in source.GetFiles())
      {
        // Files of the same name already in the target are overwritten.
        fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
      }

      // Copy files of subdirectories, by calling ourself recursively.
      foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
      {
        // CreateSubdirectory returns the folder if it already exists, so repeated backups into one
        // place merge.
        DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
        CopyDirectory(diSourceSubDir, nextTargetSubDir);
      }

    }

    // ****************************************************************
    private void btnMakeBackupOfSettings_Click(object sender, System.EventArgs e)
    {
      // Make sure that the settings directory exist
      if (Directory.Exists(this.appSettingsPath))
      {    
        // Ask user for destination path where the folder should be copied
        if (FolderBrowserDialog.ShowDialog() == DialogResult.OK)
        {
          // Copy folder and subfolders
          try
          {
            // The copy goes into a settings subfolder of the chosen folder, e.g. D:\Backup gives
            // D:\Backup\settings\. An earlier backup there is merged into and overwritten, not
            // cleared.
            CopyDirectory(new DirectoryInfo(this.appSettingsPath), new DirectoryInfo(EnsureEndingSlash(FolderBrowserDialog.SelectedPath) + "settings\\"));
            // Check to see if the result path is there
            if(Directory.Exists(EnsureEndingSlash(FolderBrowserDialog.SelectedPath) + "settings\\"))
            {
              // Success is only reported when the target folder exists afterwards.
              MessageBox.Show("Your settings were copied to the following path:\n\n" + EnsureEndingSlash(FolderBrowserDialog.SelectedPath) + "settings\\", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
          }
          catch (Exception ex)
          {
            MessageBox.Show("The directory could not be copied. Error:\n\n" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
        }

      }
      // No settings folder was found
      else
      {
        MessageBox.Show("The settings folder could not be found!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

    // ****************************************************************
    private void btnDeleteSettingsFolder_Click(object sender, EventArgs e)
    {
      // Make sure that the settings directory exist
      if (Directory.Exists(this.appSettingsPath))
      {
        // Ask user if he is sure
        if (MessageBox.Show("Are you sure that you wish to delete your settings folder? The following path and all its subfolders and files will be deleted:\n\n"
                            + this.appSettingsPath + "\n\nPlease make sure that " + this.appName + " is closed, before proceeding."
          , this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          // Attempt to delete settings folder
          try
          {
            // Removes the whole settings folder recursively. Nothing checks that the product is
            // closed. A locked file raises an error, and files removed before it stay removed.
            Directory.Delete(this.appSettingsPath, true);
            MessageBox.Show("Your settings has now been deleted. They will be re-built the next time you start " + this.appName + ".",
                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          catch (Exception ex)
          {
            MessageBox.Show("The directory could not be deleted. Error:\n\n" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
        }
      }
      // No settings folder was found
      else
      {
        MessageBox.Show("The settings folder could not be found!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

    // ****************************************************************
    private void btnDeleteLayoutFiles_Click(object sender, EventArgs e)
    {
      // Make sure that the userpath/layout directory exist
      if (Directory.Exists(this.appSettingsPath + "layout\\"))
      {
        // Ask user if he is sure
        if (MessageBox.Show("Are you sure that you wish to delete your layout settings?\n" +
                            "This will return toolbars and tool windows to their original position.\n\n" +
                            "Please make sure that " + this.appName + " is closed, before proceeding.",
                            this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
          // Attempt to delete layout files
          try
          {
            // Each layout file is deleted only if present, so a partly reset layout still ends in
            // the success message.
            if (File.Exists(this.appSettingsPath + "layout\\toolbars.xml"))
            {
              File.Delete(this.appSettingsPath + "layout\\toolbars.xml");
            }
            if (File.Exists(this.appSettingsPath + "layout\\toolwindows.xml"))
            {
              File.Delete(this.appSettingsPath + "layout\\toolwindows.xml");
            }

            MessageBox.Show("Your layout has now been reset.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
          }
          catch (Exception ex)
          {
            MessageBox.Show("The directory could not be copied. Error:\n\n" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          }
        }
      }
      // No layout folder was found
      else
      {
        // A missing layout folder is treated as a layout that is already reset, hence the
        // information icon.
        MessageBox.Show("The layout settings files could not be found. The layout should be reset now.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
    }

    private void btnShowApplicationDir_Click(object sender, EventArgs e)
    {
      // Make sure the application path exists. Then open it.
      if (!string.IsNullOrEmpty(this.appPath) && Directory.Exists(this.appPath))
      {
        // appPath is the folder from the command line or this helper's own folder.
        ExecuteUrl(this.appPath);
      }
      else
      {
        MessageBox.Show("The application path could not be found!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }

		#endregion Custom Methods

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion Dispose

		#region Form Designer Code

		/// <summary>
		/// Creates the label, picture box and buttons that SetRelevantDirectories writes to, so the
		/// constructor must call this first.
		/// </summary>
		private void InitializeComponent()
		{
      this.btnShowSettingsDir = new System.Windows.Forms.Button();
      this.btnMakeBackupOfSettings = new System.Windows.Forms.Button();
      this.FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.btnDeleteSettingsFolder = new System.Windows.Forms.Button();
      this.lblAppName = new System.Windows.Forms.Label();
      this.pbIcon = new System.Windows.Forms.PictureBox();
      this.btnDeleteLayoutFiles = new System.Windows.Forms.Button();
      this.btnShowApplicationDir = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // btnShowSettingsDir
      // 
      this.btnShowSettingsDir.Location = new System.Drawing.Point(62, 102);
      this.btnShowSettingsDir.Name = "btnShowSettingsDir";
      this.btnShowSettingsDir.Size = new System.Drawing.Size(175, 23);
      this.btnShowSettingsDir.TabIndex = 0;
      this.btnShowSettingsDir.Text = "Show settings folder...";
      this.btnShowSettingsDir.UseVisualStyleBackColor = true;
      this.btnShowSettingsDir.Click += new System.EventHandler(this.btnShowSettingsDir_Click);
      // 
      // btnMakeBackupOfSettings
      // 
      this.btnMakeBackupOfSettings.Location = new System.Drawing.Point(62, 142);
      this.btnMakeBackupOfSettings.Name = "btnMakeBackupOfSettings";
      this.btnMakeBackupOfSettings.Size = new System.Drawing.Size(175, 23);
      this.btnMakeBackupOfSettings.TabIndex = 1;
      this.btnMakeBackupOfSettings.Text = "Backup settings folder...";
      this.btnMakeBackupOfSettings.UseVisualStyleBackColor = true;
      this.btnMakeBackupOfSettings.Click += new System.EventHandler(this.btnMakeBackupOfSettings_Click);
      // 
      // btnDeleteSettingsFolder
      // 
      this.btnDeleteSettingsFolder.Location = new System.Drawing.Point(62, 182);
      this.btnDeleteSettingsFolder.Name = "btnDeleteSettingsFolder";
      this.btnDeleteSettingsFolder.Size = new System.Drawing.Size(175, 23);
      this.btnDeleteSettingsFolder.TabIndex = 2;
      this.btnDeleteSettingsFolder.Text = "Delete settings folder...";
      this.btnDeleteSettingsFolder.UseVisualStyleBackColor = true;
      this.btnDeleteSettingsFolder.Click += new System.EventHandler(this.btnDeleteSettingsFolder_Click);
      // 
      // lblAppName
      // 
      this.lblAppName.AutoSize = true;
      this.lblAppName.Font = new System.Drawing.Font("Trebuchet MS", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lblAppName.Location = new System.Drawing.Point(58, 12);
      this.lblAppName.Name = "lblAppName";
      this.lblAppName.Size = new System.Drawing.Size(207, 24);
      this.lblAppName.TabIndex = 3;
      this.lblAppName.Text = "SOLRAVIK Application 2008";
      // 
      // pbIcon
      // 
      this.pbIcon.Location = new System.Drawing.Point(9, 8);
      this.pbIcon.Name = "pbIcon";
      this.pbIcon.Size = new System.Drawing.Size(37, 32);
      this.pbIcon.TabIndex = 4;
      this.pbIcon.TabStop = false;
      // 
      // btnDeleteLayoutFiles
      // 
      this.btnDeleteLayoutFiles.Location = new System.Drawing.Point(62, 222);
      this.btnDeleteLayoutFiles.Name = "btnDeleteLayoutFiles";
      this.btnDeleteLayoutFiles.Size = new System.Drawing.Size(175, 23);
      this.btnDeleteLayoutFiles.TabIndex = 0;
      this.btnDeleteLayoutFiles.Text = "Reset application layout...";
      this.btnDeleteLayoutFiles.UseVisualStyleBackColor = true;
      this.btnDeleteLayoutFiles.Click += new System.EventHandler(this.btnDeleteLayoutFiles_Click);
      // 
      // btnShowApplicationDir
      // 
      this.btnShowApplicationDir.Location = new System.Drawing.Point(62, 62);
      this.btnShowApplicationDir.Name = "btnShowApplicationDir";
      this.btnShowApplicationDir.Size = new System.Drawing.Size(175, 23);
      this.btnShowApplicationDir.TabIndex = 0;
      this.btnShowApplicationDir.Text = "Show application folder...";
      this.btnShowApplicationDir.UseVisualStyleBackColor = true;
      this.btnShowApplicationDir.Click += new System.EventHandler(this.btnShowApplicationDir_Click);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 274);
      this.Controls.Add(this.pbIcon);
      this.Controls.Add(this.lblAppName);
      this.Controls.Add(this.btnDeleteSettingsFolder);
      this.Controls.Add(this.btnMakeBackupOfSettings);
      this.Controls.Add(this.btnDeleteLayoutFiles);
      this.Controls.Add(this.btnShowApplicationDir);
      this.Controls.Add(this.btnShowSettingsDir);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.MaximizeBox = false;
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "SOLRAVIK Settings controller";
      ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

		}


		#endregion Form Designer Code
	}
}
