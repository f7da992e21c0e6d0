/*
 * Register trims both text boxes and hands the key and name to License.ValidateKey, then branches
 * on the returned code. Only code 0 writes to the registry, under a key named after
 * frmMain.version, and closes the dialog; other codes just show a message and leave the dialog
 * open.
 */
using System;
using System.Windows.Forms;

namespace CrystalDelivery
{
    /// <summary>
    /// Registration: License.ValidateKey checks the name and key (0 valid, 1 invalid, 3 a key of
    /// another major version). A valid key is stored as the Serial value that "Check for
    /// Updates" reads; nothing else is stored.
    /// </summary>
    public partial class frmLicensing : Form
    {
        /// <summary>
        /// The path must be a compile-time constant, so frmMain.version has to be a const as well.
        /// </summary>
        private const string registryPath = @"SOFTWARE\WOW6432Node\Dalrefen Automation, LLC.\Crystal Delivery " + frmMain.version;

        public frmLicensing()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            License license = new License();
            // Key goes first, then name; the same trimmed key is stored below.
            switch (license.ValidateKey(txtKey.Text.Trim(), txtName.Text.Trim()))
            {
                case 0:
                    // If opening or writing the key throws, Close is skipped, so the user can
                    // retry.
                    try
                    {
                        using (Microsoft.Win32.RegistryKey cdRegKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(registryPath))
                        {
                            cdRegKey.SetValue("Serial", txtKey.Text.Trim());
                        }
                        MessageBox.Show("Thank you for registering Crystal Delivery.", "Crystal Delivery");
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("The key is valid but could not be stored: " + ex.Message, "Crystal Delivery");
                    }
                    break;
                case 3:
                    MessageBox.Show("This key belongs to another major version of Crystal Delivery.", "Crystal Delivery");
                    break;
                // Code 1 and any other unexpected code land here.
                default:
                    MessageBox.Show("The name and key do not match. Please check both and try again.", "Crystal Delivery");
                    break;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
