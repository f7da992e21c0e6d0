/*
 * Rewrites stored paths that point at mapped network drives into UNC form, using the current
 * user's registry record of each mapped drive's remote path. The two conversion routines read
 * every row of REPORT or EXPORT_DIRECTORY from the local SQL CE database and skip paths that
 * already start with a double backslash. For each remaining path whose drive root DriveInfo
 * reports as a network drive, they write back the result of GetUNCPath. Failures are logged
 * through the shared static NLog logger; the conversion routines also show them in a message box.
 * ConvertMappedDrive only returns a fixed string.
 */
using NLog;
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Management;
using System.Windows.Forms;

namespace CrystalDelivery
{
    class CDMethods
    {
        public string ConvertMappedDrive()
        {
            try
            {
                return "converted";


            }
            catch (Exception ex)
            {
                Logger.Error("ConvertMappedDrive: {0}", ex.Message.ToString());
                return "error";
            }

        }

        /// <summary>
        /// Example: for "Z:\Reports\a.rpt", where HKCU\Network\Z has RemotePath "\\srv\share",
        /// Remove(0, 2) drops "Z:" and the result is "\\srv\share\Reports\a.rpt". UNC input and
        /// unmapped letters come back unchanged, so callers always get a usable path.
        /// </summary>
        public string GetUNCPath(string path)
        {
            try
            {
                if (!path.StartsWith(@"\\"))
                {
                    // Only the first character is taken as the drive letter; the second character
                    // is dropped without checking that it is a colon.
                    using (var networkKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Network\" + path[0]))
                    {
                        // If no key exists for the letter, the path is returned unchanged. An empty
                        // path, or a key without RemotePath, throws and is returned unchanged too.
                        if (networkKey != null)
                            return networkKey.GetValue("RemotePath").ToString() + path.Remove(0, 2).ToString();
                        else
                            return path;
                    }
                }
                else
                    return path;


            }
            catch (Exception ex)
            {
                // Any failure falls back to the original path, so a caller that writes the result
                // back leaves the row as it was.
                Logger.Error("ConvertMappedDrive: {0}", ex.Message.ToString());
                return path;
            }

        }


        /// <summary>
        /// Only REPORT.report_source_file is rewritten; rows are matched by report_id, and each
        /// network-drive row gets its own UPDATE on the same open connection while the reader is
        /// still positioned on it.
        /// </summary>
        public void RunUNCConversionReport()
        {
            try
            {
                SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                string GetQuery = "SELECT report_id, report_source_file FROM REPORT";
                SqlCeCommand GetCmd = new SqlCeCommand(GetQuery, conn);
                conn.Open();

                SqlCeDataReader GetReader = GetCmd.ExecuteReader();
                while (GetReader.Read())
                {
                    int reportID;
                    // A report_id that fails to parse leaves reportID at 0, and the UPDATE then
                    // targets id 0.
                    int.TryParse(GetReader["report_id"].ToString(), out reportID);
                    string sourceFile = GetReader["report_source_file"].ToString();
                    FileInfo fi = new FileInfo(sourceFile);
                    // FileInfo.ToString returns the path as given, so this test sees the raw
                    // stored text.
                    if (!fi.ToString().StartsWith(@"\\"))
                    {
                        // Example: "Z:\Reports\a.rpt" gives Directory "Z:\Reports" and Root "Z:\",
                        // so the drive type of Z: decides the case.
                        DriveInfo MyDI = new DriveInfo(fi.Directory.Root.FullName);

                        if (MyDI.DriveType == DriveType.Network)
                        {
                            // The message box appears once for each row being converted, before
                            // that row's UPDATE runs.
                            MessageBox.Show("Converted Mapped Drives to UNC Paths");
                            SqlCeCommand UpdateCmd = new SqlCeCommand("UPDATE REPORT SET report_source_file=@reportSourceFile WHERE report_id=@reportID", conn);

                            UpdateCmd.Parameters.AddWithValue("@reportID", reportID);
                            // If GetUNCPath finds no registry entry, it returns the same path, so
                            // the UPDATE rewrites the unchanged value.
                            UpdateCmd.Parameters.AddWithValue("@reportSourceFile", GetUNCPath(sourceFile));
                            UpdateCmd.ExecuteNonQuery();
                        }
                    }



                }

                conn.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
                Logger.Error("RunUNCConversionReport: {0}", ex.Message.ToString());

            }
        }

        /// <summary>
        /// Applies the same steps as RunUNCConversionReport to
        /// EXPORT_DIRECTORY.export_directory_path, keyed by export_directory_id, without the
        /// per-row message box.
        /// </summary>
        public void RunUNCConversionExport ()
        {
            try
            {
                SqlCeConnection conn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                string GetQuery = "SELECT export_directory_id, export_directory_path FROM EXPORT_DIRECTORY";
                SqlCeCommand GetCmd = new SqlCeCommand(GetQuery, conn);
                conn.Open();

                SqlCeDataReader GetReader = GetCmd.ExecuteReader();
                while (GetReader.Read())
                {
                    int directoryID;
                    int.TryParse(GetReader["export_directory_id"].ToString(), out directoryID);
                    string directoryPath = GetReader["export_directory_path"].ToString();
                    // The stored value is a directory, but FileInfo still resolves its parent and
                    // root; for "Z:\Out", Directory is "Z:\" and Root is "Z:\".
                    FileInfo fi = new FileInfo(directoryPath);
                    if (!fi.ToString().StartsWith(@"\\"))
                    {
                        DriveInfo MyDI = new DriveInfo(fi.Directory.Root.FullName);

                        if (MyDI.DriveType == DriveType.Network)
                        {
                            SqlCeCommand UpdateCmd = new SqlCeCommand("UPDATE EXPORT_DIRECTORY SET export_directory_path=@exportDirectoryPath WHERE export_directory_id=@exportDirectoryID", conn);

                            UpdateCmd.Parameters.AddWithValue("@exportDirectoryID", directoryID);
                            UpdateCmd.Parameters.AddWithValue("@exportDirectoryPath", GetUNCPath(directoryPath));
                            UpdateCmd.ExecuteNonQuery();
                        }
                    }



                }

                conn.Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.ToString());
                Logger.Error("RunUNCConversionReport: {0}", ex.Message.ToString());

            }
        }

        /// <summary>
        /// One static logger is shared by every CDMethods instance and serves all of its methods.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
