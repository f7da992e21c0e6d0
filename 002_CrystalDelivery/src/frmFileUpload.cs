/*
 * Keeps the FILE_SERVER rows of the SQL Server Compact database in one dialog: a list of servers
 * beside an edit form. selectedServerID ties the two together. It is 0 while the fields describe a
 * new server and otherwise holds the id of the row loaded from the list; Save inserts or updates
 * by it and Delete removes by it. After each change getServers rebinds the list with its selection
 * handler detached, so rebinding never reloads the fields. Each database step opens its own
 * connection from the settings' connection string, and any exception is logged and shown in a
 * message box.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using NLog;

namespace CrystalDelivery
{
    /// <summary>
    /// The upload servers (FILE_SERVER rows) that export destinations pick and UploadFile reads:
    /// add, change and remove FTP and SFTP servers. The folder name may hold the dynamic date
    /// tokens that findDynamicTextFolder resolves at upload time.
    /// </summary>
    public partial class frmFileUpload : Form
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private int selectedServerID;

        public frmFileUpload()
        {
            InitializeComponent();
        }

        private void frmFileUpload_Load(object sender, EventArgs e)
        {
            // These are the only items; clearFields and the list handler pick among them by their
            // exact text, so stored protocol and logon values must match these strings.
            cbProtocol.Items.AddRange(new object[] { "FTP", "SFTP" });
            cbLogonType.Items.AddRange(new object[] { "Normal", "Anonymous" });
            // Lists every server with none selected; clearFields then leaves the form ready for a
            // new one.
            getServers(0);
            clearFields();
        }

        /// <summary>
        /// Lists the servers by name and selects the one with serverID, if any.
        /// </summary>
        private void getServers(int serverID)
        {
            try
            {
                DataTable servers = new DataTable();
                using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    SqlCeDataAdapter adapter = new SqlCeDataAdapter("SELECT file_server_id, file_server_name FROM FILE_SERVER ORDER BY file_server_name", conn);
                    adapter.Fill(servers);
                }
                // Detached so that rebinding and the selection below do not fire the handler and
                // reload a row; it is attached again at the end.
                lbServers.SelectedIndexChanged -= lbServers_SelectedIndexChanged;
                // Clearing the old binding first lets the display and value members be set before
                // the new table is bound.
                lbServers.DataSource = null;
                lbServers.DisplayMember = "file_server_name";
                lbServers.ValueMember = "file_server_id";
                lbServers.DataSource = servers;
                // A bound ListBox selects its first row, so the selection is cleared before the
                // wanted server, if any, is picked.
                lbServers.SelectedIndex = -1;
                if (serverID > 0)
                {
                    lbServers.SelectedValue = serverID;
                }
                lbServers.SelectedIndexChanged += lbServers_SelectedIndexChanged;
            }
            catch (Exception ex)
            {
                Logger.Error("getServers: {0}", ex.Message.ToString());
                MessageBox.Show("Error: " + ex.Message.ToString());
            }
        }

        private void lbServers_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is null when nothing is selected, for example after btnNew clears the
            // selection while this handler is attached.
            if (lbServers.SelectedValue == null)
            {
                return;
            }
            // Text that does not parse leaves serverID 0; no row matches, so the fields stay as
            // they were.
            int.TryParse(lbServers.SelectedValue.ToString(), out int serverID);
            try
            {
                using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    conn.Open();
                    SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM FILE_SERVER WHERE file_server_id=@fileServerID", conn);
                    cmd.Parameters.AddWithValue("@fileServerID", serverID);
                    SqlCeDataReader rdr = cmd.ExecuteReader();
                    // With no matching row, selectedServerID and the fields keep their previous
                    // values.
                    if (rdr.Read())
                    {
                        selectedServerID = serverID;
                        txtName.Text = rdr["file_server_name"].ToString();
                        // Setting the protocol fires cbProtocol_SelectedIndexChanged, which may
                        // rewrite the port. The stored port is therefore written after it and
                        // wins. The logon type likewise comes before the stored username and
                        // password, which replace what its handler sets.
                        cbProtocol.SelectedItem = rdr["file_server_protocol"].ToString();
                        txtHost.Text = rdr["file_server_host"].ToString();
                        txtPort.Text = rdr["file_server_port"].ToString();
                        txtDirectory.Text = rdr["file_server_directory"].ToString();
                        txtFolderName.Text = rdr["file_server_foldername"].ToString();
                        cbLogonType.SelectedItem = rdr["file_server_logontype"].ToString();
                        txtUsername.Text = rdr["file_server_username"].ToString();
                        txtPassword.Text = rdr["file_server_password"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("lbServers_SelectedIndexChanged: {0}", ex.Message.ToString());
                MessageBox.Show("Error: " + ex.Message.ToString());
            }
        }

        private void clearFields()
        {
            selectedServerID = 0;
            txtName.Text = "";
            // Protocol before port for the same reason as in the list handler: the port ends as
            // "21" whatever the protocol handler wrote.
            cbProtocol.SelectedItem = "FTP";
            txtHost.Text = "";
            txtPort.Text = "21";
            txtDirectory.Text = "/";
            txtFolderName.Text = "";
            cbLogonType.SelectedItem = "Normal";
            txtUsername.Text = "";
            txtPassword.Text = "";
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // Clearing the selection fires the list handler, which returns at once on the null
            // value.
            lbServers.SelectedIndex = -1;
            clearFields();
            txtName.Focus();
        }

        /// <summary>
        /// Inserts the server when it is new, else updates its row; the list then shows it selected.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only name, host and protocol are required; port, directory, folder name and
            // credentials are saved as given.
            if (string.IsNullOrWhiteSpace(txtName.Text) || string.IsNullOrWhiteSpace(txtHost.Text) || cbProtocol.SelectedItem == null)
            {
                MessageBox.Show("A server needs a name, a protocol and a host.", "File Servers");
                return;
            }
            try
            {
                using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    conn.Open();
                    // After New, selectedServerID is 0, so this is an INSERT; a server loaded from
                    // the list, id 5 for example, gets an UPDATE of row 5.
                    SqlCeCommand cmd = new SqlCeCommand(selectedServerID == 0
                        ? "INSERT INTO FILE_SERVER (file_server_name, file_server_protocol, file_server_host, file_server_port, file_server_directory, file_server_foldername, file_server_logontype, file_server_username, file_server_password) VALUES (@name, @protocol, @host, @port, @directory, @folderName, @logonType, @username, @password)"
                        : "UPDATE FILE_SERVER SET file_server_name=@name, file_server_protocol=@protocol, file_server_host=@host, file_server_port=@port, file_server_directory=@directory, file_server_foldername=@folderName, file_server_logontype=@logonType, file_server_username=@username, file_server_password=@password WHERE file_server_id=@fileServerID", conn);
                    cmd.Parameters.AddWithValue("@name", txtName.Text.Trim());
                    cmd.Parameters.AddWithValue("@protocol", cbProtocol.SelectedItem.ToString());
                    cmd.Parameters.AddWithValue("@host", txtHost.Text.Trim());
                    cmd.Parameters.AddWithValue("@port", txtPort.Text.Trim());
                    cmd.Parameters.AddWithValue("@directory", txtDirectory.Text.Trim());
                    cmd.Parameters.AddWithValue("@folderName", txtFolderName.Text.Trim());
                    // A missing logon type is stored as "Normal".
                    cmd.Parameters.AddWithValue("@logonType", cbLogonType.SelectedItem == null ? "Normal" : cbLogonType.SelectedItem.ToString());
                    // Username and password are stored as typed, without trimming.
                    cmd.Parameters.AddWithValue("@username", txtUsername.Text);
                    cmd.Parameters.AddWithValue("@password", txtPassword.Text);
                    // Only the UPDATE text has a @fileServerID placeholder.
                    if (selectedServerID != 0)
                    {
                        cmd.Parameters.AddWithValue("@fileServerID", selectedServerID);
                    }
                    cmd.ExecuteNonQuery();
                    if (selectedServerID == 0)
                    {
                        // Run on the same open connection right after the insert, this returns the
                        // new row's id. Keeping it means a second Save updates that row rather
                        // than inserting a duplicate.
                        cmd.CommandText = "SELECT @@IDENTITY";
                        selectedServerID = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                // Reselects the saved server; with the handler detached, the fields keep what was
                // just saved.
                getServers(selectedServerID);
            }
            catch (Exception ex)
            {
                Logger.Error("btnSave_Click: {0}", ex.Message.ToString());
                MessageBox.Show("Error: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Removes the server; destinations that uploaded to it are set back to no upload (0).
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // A server that was never saved has no row to delete.
            if (selectedServerID == 0)
            {
                return;
            }
            if (MessageBox.Show("Are you sure you want to delete the \"" + txtName.Text + "\" server?", "Confirm delete", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                using (SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    conn.Open();
                    SqlCeCommand cmd = new SqlCeCommand("DELETE FROM FILE_SERVER WHERE file_server_id=@fileServerID", conn);
                    cmd.Parameters.AddWithValue("@fileServerID", selectedServerID);
                    cmd.ExecuteNonQuery();
                    // Reuses the @fileServerID parameter already on the command; destinations that
                    // pointed at the removed server now point at 0.
                    cmd.CommandText = "UPDATE EXPORT_DIRECTORY SET file_server_id=0 WHERE file_server_id=@fileServerID";
                    cmd.ExecuteNonQuery();
                }
                getServers(0);
                clearFields();
            }
            catch (Exception ex)
            {
                Logger.Error("btnDelete_Click: {0}", ex.Message.ToString());
                MessageBox.Show("Error: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// A port still at the other protocol's default follows the protocol (FTP 21, SFTP 22).
        /// </summary>
        private void cbProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only an empty or default port is replaced. With "21" and SFTP chosen it becomes
            // "22"; a custom port such as "2222" is kept.
            if (txtPort.Text == "" || txtPort.Text == "21" || txtPort.Text == "22")
            {
                txtPort.Text = (string)cbProtocol.SelectedItem == "SFTP" ? "22" : "21";
            }
        }

        /// <summary>
        /// Anonymous FTP logs on as "anonymous" with no password.
        /// </summary>
        private void cbLogonType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching back to Normal enables the fields again but leaves "anonymous" in the
            // username.
            bool anonymous = (string)cbLogonType.SelectedItem == "Anonymous";
            if (anonymous)
            {
                txtUsername.Text = "anonymous";
                txtPassword.Text = "";
            }
            txtUsername.Enabled = !anonymous;
            txtPassword.Enabled = !anonymous;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
