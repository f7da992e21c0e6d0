/*
 * Loads the email settings stored for a report and writes failures to an error log in the user's
 * application data folder. GetEmail queries the EMAIL table for the first row with the given
 * report_id, copies its columns into a frmMain.emailValues, and closes the connection in finally
 * whether it succeeds or fails. logError writes one timestamped line through the
 * TextWriterTraceListener field.
 */
using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Globalization;

namespace CrystalDelivery
{
    class Email
    {
        /// <summary>
        /// The log path is built when each Email instance is created: ApplicationData\Crystal
        /// Delivery\error.log.
        /// </summary>
        private TextWriterTraceListener td = new TextWriterTraceListener(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Crystal Delivery\\error.log");
        public frmMain.emailValues GetEmail(string reportID)
        {
            SqlCeConnection conn = null;
            try
            {
                conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                conn.Open();

                // TOP(1) without ORDER BY returns at most one row, with no defined choice if
                // several rows share the report_id.
                string GetQuery = "SELECT TOP(1) * FROM EMAIL WHERE report_id=@reportID";
                SqlCeCommand GetCmd = new SqlCeCommand(GetQuery, conn);
                GetCmd.Parameters.AddWithValue("@reportID", reportID);
                SqlCeDataReader GetReader = GetCmd.ExecuteReader();

                // The loop returns on its first row, so it runs at most once; with no matching
                // row, execution falls through to return null.
                while (GetReader.Read())
                {
                    int emailID = 0;
                    frmMain.emailValues emailValues = new frmMain.emailValues();
                    // An email_id that cannot be parsed stays 0.
                    int.TryParse(GetReader["email_id"].ToString(), out emailID);
                    emailValues.emailID = emailID;
                    emailValues.emailFrom = GetReader["email_from"].ToString();
                    emailValues.emailTo = GetReader["email_to"].ToString();
                    emailValues.emailCC = GetReader["email_cc"].ToString();
                    emailValues.emailBCC = GetReader["email_bcc"].ToString();
                    emailValues.emailSubject = GetReader["email_subject"].ToString();
                    emailValues.emailMessage = GetReader["email_message"].ToString();
                    return emailValues;
                }

                return null;
            }
            catch(Exception ex)
            {
                // Callers receive null both on failure and when no row matches, so null alone does
                // not tell the two apart.
                logError(ex, "GetEmail: reportID " + reportID.ToString());
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }


        public void logError(Exception ex, string method)
        {
            DateTime CrystalDeliveryDateTime = DateTime.Now;
            // TraceListener.WriteLine(message, category) writes "category: message". The category
            // here is a 12-hour timestamp with AM/PM, the method text and "Error".
            td.WriteLine(ex.Message, CrystalDeliveryDateTime.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture) + " " + method + " Error ");
            td.Flush();
            // The listener is closed after each entry.
            td.Close();
        }
    }
}
