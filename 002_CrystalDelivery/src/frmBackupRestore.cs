/*
 * Lets the user copy the database file crystaldb.sdf into a timestamped file in a backups folder,
 * copy a chosen backup back over it, and open that folder in the shell. Every handler picks the
 * data folder from the parent form's getVersion. "Pro" uses the machine-wide CommonApplicationData
 * folder, and any other value uses the per-user ApplicationData folder, each with a Crystal
 * Delivery subfolder. Restore acts only for Pro: it stops the Windows service named Crystal
 * Delivery Service before the copy and starts it again afterwards. Every handler catches its
 * exceptions and reports them in a message box.
 */
#region References

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

using NLog;

using SqlCEHelper;

#endregion

namespace CrystalDelivery
{
    public class frmBackupRestore : Form
    {
        /// <summary>
        /// Owning main form. It is read only for its getVersion value, which selects the data
        /// folder in every handler.
        /// </summary>
        frmMain m_Parent;

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="p_Parent"></param>
        public frmBackupRestore(frmMain p_Parent)
        {
            this.InitializeComponent();

            m_Parent = p_Parent;
        }

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Designer container for components. InitializeComponent here never assigns it, so the
        /// null check in Dispose skips it.
        /// </summary>
        private IContainer components;
        private GroupBox gbBackup;
        private Button btnBackup;
        private GroupBox gbRestore;
        private Button btnRestore;
        private Label lblBackupFilename;
        private LinkLabel linkOpenBackups;
        private Label lblBackup;

        #endregion

        #region Event Handlers

        /// <summary>
        /// event - btnBackup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackup_Click(object sender, EventArgs e)
        {
            try
            {
                // create backups folder
                DateTime dtNow = DateTime.Now;
                String sAppDataPath = "";
                // The name is the fixed prefix plus the current time as
                // year.month.day.hour.minute.second, with a four-digit year and a 24-hour clock.
                // Every field is zero-padded to a fixed width, so sorting the names as text also
                // sorts them by time.
                String sBackupFilename = "crystaldb" + dtNow.ToString("yyyy.MM.dd.HH.mm.ss") + ".sdf";


                // copy db file and rename
                if (m_Parent.getVersion == "Pro")
                {
                    // Pro keeps the database under the all-users application data folder.
                    // CreateDirectory does nothing if the backups folder already exists, so
                    // repeated backups reuse it.
                    sAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery\";
                    System.IO.Directory.CreateDirectory(sAppDataPath + "backups");

                    String sOriginal = sAppDataPath + "crystaldb.sdf";
                    String sDestination = sAppDataPath + @"backups\" + sBackupFilename;


                    // Overwrite is true, so two backups taken within the same second replace each
                    // other instead of throwing.
                    System.IO.File.Copy(sOriginal, sDestination, true);
                    this.lblBackupFilename.Text = "Saved Backup File: " + sBackupFilename;
                }
                else
                {
                    // Any other version value uses the per-user application data folder with the
                    // same folder and file layout.
                    sAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Crystal Delivery\";
                    System.IO.Directory.CreateDirectory(sAppDataPath + "backups");

                    String sOriginal = sAppDataPath + "crystaldb.sdf";
                    String sDestination = sAppDataPath + @"backups\" + sBackupFilename;

                    System.IO.File.Copy(sOriginal, sDestination, true);
                    this.lblBackupFilename.Text = "Saved Backup File: " + sBackupFilename;
                }


            }
            catch (Exception exception)
            {
                // Any failure, such as a missing crystaldb.sdf or a folder that cannot be written,
                // leaves the label unchanged and shows the full exception text.
                MessageBox.Show("There was a problem taking a backup" + exception.ToString());
            }
        }

        /// <summary>
        /// event - btnRestore
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRestore_Click(object sender, EventArgs e)
        {
            try
            {
                String sAppDataPath = "";

                // copy db file and rename
                if (m_Parent.getVersion == "Pro")
                {
                    // Only this Pro branch restores, and for any other version the click does
                    // nothing. The backups folder is created first so the dialog can open in it
                    // even before the first backup.
                    sAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery\";
                    System.IO.Directory.CreateDirectory(sAppDataPath + "backups");

                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Title = "Select a Backup to Restore";
                    ofd.Filter = "Crystal Delivery DB (*.sdf)|*.sdf";
                    ofd.InitialDirectory = sAppDataPath + "backups";
                    // Cancelling the file dialog skips the copy and leaves the service untouched.
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        String sOriginal = ofd.FileName;
                        // The chosen file replaces the live database in place under the fixed name
                        // crystaldb.sdf.
                        String sDestination = sAppDataPath + "crystaldb.sdf";

                        // get the service status (only Windows has service control; elsewhere the
                        // service runs as a console program and is left as it is)
                        ServiceController controller = new ServiceController("Crystal Delivery Service");
                        bool serviceControl = Environment.OSVersion.Platform == PlatformID.Win32NT;

                        // stop the service if necessary
                        if (serviceControl && controller.Status.Equals(ServiceControllerStatus.Running))
                        {
                            controller.Stop();
                            // WaitForStatus is called without a timeout, so the form blocks until
                            // the service reports Stopped.
                            controller.WaitForStatus(ServiceControllerStatus.Stopped);
                        }

                        try
                        {
                            System.IO.File.Copy(sOriginal, sDestination, true);
                        }
                        finally
                        {
                            // start the service if necessary, also when the copy failed
                            if (serviceControl && controller.Status.Equals(ServiceControllerStatus.Stopped))
                            {
                                // The check looks at the current status, not at whether this
                                // handler stopped the service. A service that was already stopped
                                // before the restore is therefore started here as well.
                                controller.Start();
                                controller.WaitForStatus(ServiceControllerStatus.Running);
                            }
                            controller.Dispose();
                        }

                        // This line is reached only when the copy and the service calls succeed.
                        // An exception from any of them goes to the message box instead.
                        lblBackup.Text = "File has been restored.";
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("There was a problem restoring the backup" + exception.ToString());
            }
        }

        /// <summary>
        /// Overrides the dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBackupRestore));
            this.gbBackup = new System.Windows.Forms.GroupBox();
            this.linkOpenBackups = new System.Windows.Forms.LinkLabel();
            this.lblBackupFilename = new System.Windows.Forms.Label();
            this.btnBackup = new System.Windows.Forms.Button();
            this.gbRestore = new System.Windows.Forms.GroupBox();
            this.lblBackup = new System.Windows.Forms.Label();
            this.btnRestore = new System.Windows.Forms.Button();
            this.gbBackup.SuspendLayout();
            this.gbRestore.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbBackup
            // 
            this.gbBackup.Controls.Add(this.linkOpenBackups);
            this.gbBackup.Controls.Add(this.lblBackupFilename);
            this.gbBackup.Controls.Add(this.btnBackup);
            resources.ApplyResources(this.gbBackup, "gbBackup");
            this.gbBackup.Name = "gbBackup";
            this.gbBackup.TabStop = false;
            // 
            // linkOpenBackups
            // 
            resources.ApplyResources(this.linkOpenBackups, "linkOpenBackups");
            this.linkOpenBackups.Name = "linkOpenBackups";
            this.linkOpenBackups.TabStop = true;
            this.linkOpenBackups.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenBackups_LinkClicked);
            // 
            // lblBackupFilename
            // 
            resources.ApplyResources(this.lblBackupFilename, "lblBackupFilename");
            this.lblBackupFilename.Name = "lblBackupFilename";
            // 
            // btnBackup
            // 
            resources.ApplyResources(this.btnBackup, "btnBackup");
            this.btnBackup.Name = "btnBackup";
            this.btnBackup.UseVisualStyleBackColor = true;
            this.btnBackup.Click += new System.EventHandler(this.btnBackup_Click);
            // 
            // gbRestore
            // 
            this.gbRestore.Controls.Add(this.lblBackup);
            this.gbRestore.Controls.Add(this.btnRestore);
            resources.ApplyResources(this.gbRestore, "gbRestore");
            this.gbRestore.Name = "gbRestore";
            this.gbRestore.TabStop = false;
            // 
            // lblBackup
            // 
            resources.ApplyResources(this.lblBackup, "lblBackup");
            this.lblBackup.Name = "lblBackup";
            // 
            // btnRestore
            // 
            resources.ApplyResources(this.btnRestore, "btnRestore");
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.UseVisualStyleBackColor = true;
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // frmBackupRestore
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbRestore);
            this.Controls.Add(this.gbBackup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBackupRestore";
            this.gbBackup.ResumeLayout(false);
            this.gbBackup.PerformLayout();
            this.gbRestore.ResumeLayout(false);
            this.gbRestore.PerformLayout();
            this.ResumeLayout(false);

        }
        private void linkOpenBackups_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                String sAppDataPath = "";
                if (m_Parent.getVersion == "Pro")
                {
                    sAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Crystal Delivery\";
                    System.IO.Directory.CreateDirectory(sAppDataPath + "backups");

                   // Process.Start on a folder path opens it in the shell's file browser. The
                   // folder is created just before, so this works even before any backup exists.
                   System.Diagnostics.Process.Start(sAppDataPath + "backups");
                }
                else
                {
                    sAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Crystal Delivery\";
                    System.IO.Directory.CreateDirectory(sAppDataPath + "backups");

                    System.Diagnostics.Process.Start(sAppDataPath + "backups");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("There was a problem opening backup folder" + exception.ToString());
            }
        }

        #endregion
    }
}
