/*
 * Edits the SMTP settings kept as item/value rows in the CONFIG table of the local SQL Server
 * Compact database. Load fills the fields through GetMailSettings. Save writes every field back
 * through SetMailSettings and then closes, while Close only closes. The two checkboxes are stored
 * as the text "1" or "0". A failure in either method is shown in a message box instead of being
 * thrown.
 */
using System;
using System.Data.SqlServerCe;
using System.Windows.Forms;

namespace CrystalDelivery
{
    public partial class frmMailSettings : Form
    {
        public frmMailSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only btnSave writes the fields back; closing by btnClose or the title bar discards the
        /// edits.
        /// </summary>
        private void frmMailSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Reads every CONFIG row whose item matches 'SMTP_%' and copies each known item into its
        /// control. Rows with other items pass through the switch unchanged. Controls with no row
        /// keep their designer defaults, so HTML stays checked.
        /// </summary>
        public void GetMailSettings()
        {
            try
            {
                SqlCeConnection sqlCeConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand sqlCeCommand = new SqlCeCommand("SELECT config_item, config_value " +
                    " FROM CONFIG " +
                    " WHERE config_item LIKE 'SMTP_%'", sqlCeConnection);

                // Open connection
                sqlCeConnection.Open();
                SqlCeDataReader sqlCeDataReader = sqlCeCommand.ExecuteReader();

                while (sqlCeDataReader.Read())
                {
                    string tmpItem = sqlCeDataReader["config_item"].ToString();
                    string tmpValue = sqlCeDataReader["config_value"].ToString();

                    switch (tmpItem)
                    {
                        case "SMTP_Server":
                            txtServer.Text = tmpValue;
                            break;
                        case "SMTP_Port":
                            txtPort.Text = tmpValue;
                            break;
                        case "SMTP_SSL":
                            // Only the exact text "1" checks the box; "0", an empty value or
                            // anything else unchecks it.
                            if (tmpValue == "1")
                            {
                                cbSSL.Checked = true;
                            } else {
                                cbSSL.Checked = false;
                            }
                            break;
                        case "SMTP_HTML":
                            if (tmpValue == "1")
                            {
                                cbHTML.Checked = true;
                            } else {
                                cbHTML.Checked = false;
                            }
                            break;
                        case "SMTP_Username":
                            txtUsername.Text = tmpValue;
                            break;
                        case "SMTP_Password":
                            txtPassword.Text = tmpValue;
                            break;

                    }
                }

                // Close connection
                sqlCeConnection.Close();

            }
            catch (Exception e) {
                // The message is prefixed with the method name so a load failure can be told from
                // a save failure.
                MessageBox.Show("GetMailSettings: " + e.Message);
            }
        }

        /// <summary>
        /// Writes all six fields with UPDATE statements keyed on config_item, so the rows must
        /// already exist: a missing item matches no row and nothing is inserted. The port is stored
        /// as the typed text with no check that it is a number.
        /// </summary>
        public void SetMailSettings()
        {
            try
            {
                string tmpServer = txtServer.Text;
                string tmpPort = txtPort.Text;
                string tmpSSL;
                string tmpHTML;
                string tmpUsername = txtUsername.Text;
                string tmpPassword = txtPassword.Text;

                // Mirrors the read side: checked becomes "1" and unchecked "0", matching the test
                // in GetMailSettings.
                if (cbSSL.Checked == true)
                {
                    tmpSSL = "1";
                }
                else {
                    tmpSSL = "0";
                }

                if (cbHTML.Checked == true)
                {
                    tmpHTML = "1";
                }
                else
                {
                    tmpHTML = "0";
                }

                SqlCeConnection sqlConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                sqlConnection.Open();
                SqlCeCommand sqlCommand = new SqlCeCommand();
                sqlCommand.Connection = sqlConnection;

                // All six parameters are bound once on the shared command; each statement below
                // only changes CommandText and uses the one parameter it names.
                sqlCommand.Parameters.AddWithValue("@smtpServer", tmpServer);
                sqlCommand.Parameters.AddWithValue("@smtpPort", tmpPort);
                sqlCommand.Parameters.AddWithValue("@smtpSSL", tmpSSL);
                sqlCommand.Parameters.AddWithValue("@smtpHTML", tmpHTML);
                sqlCommand.Parameters.AddWithValue("@smtpUsername", tmpUsername);
                sqlCommand.Parameters.AddWithValue("@smtpPassword", tmpPassword);

                /* Update Server */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpServer WHERE config_item='SMTP_Server'";
                // The six updates run separately without a transaction; if one throws, the updates
                // before it stay written and the rest are skipped.
                sqlCommand.ExecuteNonQuery();
                /* Update Port */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpPort WHERE config_item='SMTP_Port'";
                sqlCommand.ExecuteNonQuery();
                /* Update SSL */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpSSL WHERE config_item='SMTP_SSL'";
                sqlCommand.ExecuteNonQuery();
                /* Update HTML */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpHTML WHERE config_item='SMTP_HTML'";
                sqlCommand.ExecuteNonQuery();
                /* Update Username */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpUsername WHERE config_item='SMTP_Username'";
                sqlCommand.ExecuteNonQuery();
                /* Update Password */
                sqlCommand.CommandText = "UPDATE CONFIG SET config_value=@smtpPassword WHERE config_item='SMTP_Password'";
                sqlCommand.ExecuteNonQuery();

                sqlConnection.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("SetMailSettings: " + e.Message);
            }
        }

        private void frmMailSettings_Load(object sender, EventArgs e)
        {
            // Fields are filled before the form is first shown, so the user starts from the stored
            // values.
            GetMailSettings();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // SetMailSettings catches its own errors, so the form closes after the save attempt
            // even when the message box reported a failure.
            SetMailSettings();
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
