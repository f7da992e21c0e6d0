/*
 * Turns a Crystal Reports document into files, printed copies and remote uploads, and builds
 * Quartz cron strings from stored schedule fields. ExportFile chooses one ExportTo…_RD method by a
 * format code. Each of those methods checks the target with IsFileLocked, resolves the path
 * through timeConvert.findDynamicText, fills Crystal ExportOptions, calls reportDoc.Export and
 * returns the path. PDF output is then reopened with PdfSharp to add passwords and permissions.
 * RunPrintJobs sends the same document to each printer row tied to a report, and UploadFile sends
 * a finished file to a file server row over SFTP or FTP. Apart from RunPrintJobs, the public
 * methods catch exceptions and log them through the shared NLog logger, so callers get an empty
 * string, a path or false instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.IO;
using Topshelf;
using System.ServiceProcess;
using Quartz;
using Quartz.Impl;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDeliveryService.Properties;
using System.Diagnostics.Eventing.Reader;
using System.Net.Mail;
using MailBee.SmtpMail;
using NLog;
using NLog.Config;
using NLog.Extensions.Logging;
using Quartz.Logging;
using System.Xml;
using Renci.SshNet;
using FluentFTP;
using Microsoft.Extensions.Logging;
using MailBee;
using System.ServiceModel;
using Microsoft.Extensions.Logging.Abstractions;
using CrystalDelivery;

namespace CrystalDeliveryService
{
    /// <summary>
    /// Besides the converter and logger fields it keeps no state. Every export method takes the
    /// ReportDocument from its caller and never closes or disposes it, so the caller owns the
    /// document's lifetime.
    /// </summary>
    internal class ExportMethods
    {
        /// <summary>
        /// Shared by the exporters and by UploadFile. Exports pass the target path through
        /// findDynamicText and uploads pass the remote folder name through findDynamicTextFolder,
        /// and the text those calls return is what reaches the disk or the server.
        /// </summary>
        private DynamicConvert timeConvert = new DynamicConvert();

        /// <summary>
        /// One static logger for the class, named after it by GetCurrentClassLogger. Most methods
        /// report their failures here instead of throwing to the caller.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Takes the five schedule fields as text and returns a six-field Quartz expression whose
        /// leading seconds field is always 0. The fields are joined without any check, so min, hr
        /// and mon must already be valid Quartz text when they arrive.
        /// </summary>
        public string getCron(string min, string hr, string day, string mon, string dow)
        {
            // Stays empty if anything in the try block throws, so an empty return means no
            // expression was built.
            string cronExp = "";

            try
            {
                // Builds a Quartz cron string with seconds fixed to 0. Quartz rejects expressions
                // where both day-of-month and day-of-week are set, so one of them becomes "?".
                // Example: min "30", hr "8", day "*", dow "2" gives "0 30 8 ? * 2" when mon is
                // "*". A stored "?" (no specific value) counts as "*", so it is not kept beside a
                // second "?".
                day = day == "?" ? "*" : day;
                dow = dow == "?" ? "*" : dow;
                // Both day and dow name specific values, so day of month is kept and day of week
                // is replaced by "?". Example: min "0", hr "6", day "15", mon "*", dow "2" gives
                // "0 0 6 15 * ?", and the weekday is dropped.
                if (day != "" && day != "*" && dow != "" && dow != "*")
                {
                    cronExp = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else if (day != "" && day == "*" && dow != "" && dow != "*")
                {
                    // Only a weekday is set, so day of month becomes "?". Example: min "0", hr
                    // "7", day "*", mon "*", dow "1-5" gives "0 0 7 ? * 1-5".
                    cronExp = "0 " + min + " " + hr + " ? " + mon + " " + dow;
                }
                else if (day != "" && day == "*" && dow != "" && dow == "*")
                {
                    // Neither field is specific, so day keeps "*" and dow becomes "?". The trigger
                    // fires every day: min "0", hr "0" with mon "*" gives "0 0 0 * * ?".
                    cronExp = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else if (day != "" && day != "*" && dow != "" && dow == "*")
                {
                    // Only day of month is specific, so the weekday becomes "?". The first, third
                    // and fourth branches build the same string and differ only in which inputs
                    // reach them.
                    cronExp = "0 " + min + " " + hr + " " + day + " " + mon + " ?";
                }
                else
                {
                    // Reached only when day or dow is empty, because every pair of non-empty
                    // values is matched above. The fields are then joined as they stand.
                    cronExp = "0 " + min + " " + hr + " " + day + " " + mon + " " + dow;
                }

            }
            catch (Exception ex)
            {
                // Logs only the message text, and the caller receives the empty cronExp.
                Logger.Error("getCron: {0}", ex.Message.ToString());
            }

            return cronExp;
        }

        /// <summary>
        /// Dispatches on an upper-case format code. The match is exact and case-sensitive, so "pdf"
        /// falls to the default branch. Only PDF uses the password and permission arguments, only
        /// CSV uses the delimiter, separator, mode and section arguments, and every other code
        /// ignores them.
        /// </summary>
        public string ExportFile(string extension, string filename, ReportDocument reportDoc, string PDFPassword = null, string PDFUserPassword = null, bool allowPrint = false, bool allowAssemble = false, bool allowAnnotation = false, string delimeter = null, string separator = null, bool tab = false, string exportMode = null, string exportReport = null, string exportGroup = null)
        {
            Logger.Debug("CALLED TO EXPORT PDF");
            // Stays empty for an unknown code, so an empty return tells the caller that nothing
            // was exported. For a known code the chosen method returns a path even when its export
            // failed.
            string filepath = "";
            switch (extension)
            {
                // filename is a path template here, not a bare name. Each ExportTo method resolves
                // it and returns the resolved path, which is the path a later UploadFile call
                // needs.
                case "PDF":
                    filepath = ExportToPDF_RD(reportDoc, filename, PDFPassword, PDFUserPassword, allowPrint, allowAssemble, allowAnnotation);
                    break;
                case "RPT":
                    filepath = ExportToRPT_RD(reportDoc, filename);
                    break;
                case "RPTR":
                    filepath = ExportToRPTR_RD(reportDoc, filename);
                    break;
                case "CSV":
                    // CSV is the only branch that passes format options on. exportMode,
                    // exportReport and exportGroup are text names that ExportToCSV_RD matches
                    // against fixed values.
                    filepath = ExportToCSV_RD(reportDoc, filename, delimeter, separator, tab, exportMode, exportReport, exportGroup);
                    break;
                case "XLS":
                    filepath = ExportToXLS_RD(reportDoc, filename);
                    break;
                case "XLSD":
                    filepath = ExportToXLSD_RD(reportDoc, filename);
                    break;
                case "XLSW":
                    filepath = ExportToXLSW_RD(reportDoc, filename);
                    break;
                case "WORD":
                    filepath = ExportToWord_RD(reportDoc, filename);
                    break;
                case "RTF":
                    filepath = ExportToRTF_RD(reportDoc, filename);
                    break;
                case "ERTF":
                    filepath = ExportToERTF_RD(reportDoc, filename);
                    break;
                case "XML":
                    filepath = ExportToXML_RD(reportDoc, filename);
                    break;
                case "TXT":
                    filepath = ExportToTXT_RD(reportDoc, filename);
                    break;
                case "HTML40":
                    filepath = ExportToHTML40_RD(reportDoc, filename);
                    break;
                case "HTML32":
                    filepath = ExportToHTML32_RD(reportDoc, filename);
                    break;
                case "TAB":
                    filepath = ExportToTAB_RD(reportDoc, filename);
                    break;
                default:
                    // There is no throw here, so an unknown code only leaves this error line in
                    // the log and an empty filepath.
                    Logger.Error("ExportFile: Unknown Filetype");
                    break;
            }
            return filepath;
        }

        /// <summary>
        /// The caller owns dbConnection and must open it beforehand. The reader and command are
        /// closed here once every printer row is read.
        /// </summary>
        public void RunPrintJobs(int reportID, SqlCeConnection dbConnection, ReportDocument reportDoc)
        {
            // Selects every printer row joined to a job row for the report. The report ID goes in
            // as a parameter, so the query text never changes.
            SqlCeCommand cmd = new SqlCeCommand("SELECT * FROM PRINTER LEFT JOIN PRINTER_JOB ON PRINTER.printer_id = PRINTER_JOB.printer_id WHERE report_id=@reportID", dbConnection);
            cmd.Parameters.AddWithValue("@reportID", reportID);
            // Rows are read one at a time while dbConnection stays open. Printing happens inside
            // the loop, so the reader holds the connection for the whole print run.
            SqlCeDataReader rd = cmd.ExecuteReader();
            while (rd.Read())
            {
                // TryParse leaves 0 when a column is null or not a number. A row without job data
                // therefore reads as zero copies and is skipped below.
                int.TryParse(rd["printer_available"].ToString(), out int printer_available);
                int.TryParse(rd["printer_job_copies"].ToString(), out int printer_job_copies);
                string printer_name = rd["printer_name"].ToString();
                int.TryParse(rd["printer_job_collate"].ToString(), out int printer_job_collate);
                string printer_job_orientation = rd["printer_job_orientation"].ToString();
                bool collate;
                // Only the value 1 turns collation on; 0, any other number and text that does not
                // parse all mean uncollated.
                if (printer_job_collate == 1)
                {
                    collate = true;
                }
                else { collate = false; }
                bool orientation;
                // The match is exact and case-sensitive. Only "Landscape" turns landscape on, and
                // anything else, including "landscape", prints in portrait.
                if (printer_job_orientation == "Landscape")
                {
                    orientation = true;
                }
                else { orientation = false; }

                // A row with zero or negative copies sends nothing and logs nothing.
                if (printer_job_copies > 0)
                {
                    // Only printer_available equal to 1 prints. The value 0 writes the offline
                    // line below, and any other value passes without a log line.
                    if (printer_available == 1)
                    {
                        Logger.Info("PRINTER IS ONLINE.  PRINTING TO THIS PRINTER: " + printer_name);

                        // Each row gets a fresh PrinterSettings, so the copies, collation and
                        // orientation of one printer never carry over to the next.
                        System.Drawing.Printing.PrinterSettings printerSetting = new System.Drawing.Printing.PrinterSettings();
                        printerSetting.PrinterName = printer_name;
                        // The copy count is narrowed to short because PrinterSettings.Copies has
                        // that type.
                        printerSetting.Copies = (short)printer_job_copies;
                        printerSetting.Collate = collate;
                        printerSetting.DefaultPageSettings.Landscape = orientation;
                        // The printer's page settings carry the orientation chosen above. The
                        // false argument means the job is not collated by Crystal Reports itself.
                        reportDoc.PrintToPrinter(printerSetting, printerSetting.DefaultPageSettings, false);

                        Logger.Info("PRINTER IS ONLINE.  PRINT JOB WAS SENT TO THIS PRINTER: " + printer_name);
                    }
                    if (printer_available == 0)
                    {
                        Logger.Info("PRINTER IS OFFLINE.  UNABLE TO PRINT TO THIS PRINTER: " + printer_name);
                    }
                }
            }
            // The reader is closed before the command is disposed. dbConnection stays open for the
            // caller to close.
            rd.Close();
            cmd.Dispose();
        }

        /// <summary>
        /// Looks up the file server by ID in the local SQL Server Compact database named in
        /// Settings, then sends the file over SFTP or FTP. It returns false only when an exception
        /// is caught. If no row matches, or the protocol is neither SFTP nor FTP, it still returns
        /// true and nothing is sent.
        /// </summary>
        public bool UploadFile(string filepath, string fileServerID)
        {
            try
            {
                // Unlike RunPrintJobs, which uses the connection its caller passes, this method
                // opens and closes its own connection.
                SqlCeConnection dbConnection = new SqlCeConnection(Settings.Default.ConnectionString);
                // TOP(1) limits the loop below to at most one server row, even if an ID appears
                // more than once.
                SqlCeCommand cmd = new SqlCeCommand("SELECT TOP(1) file_server_protocol, file_server_host, file_server_port, file_server_directory, file_server_foldername, file_server_logontype, file_server_username, file_server_password FROM FILE_SERVER WHERE file_server_id=@fileServerID", dbConnection);
                cmd.Parameters.AddWithValue("@fileServerID", fileServerID);
                dbConnection.Open();
                SqlCeDataReader rd = cmd.ExecuteReader();
                while (rd.Read())
                {
                    string file_server_protocol = rd["file_server_protocol"].ToString();
                    string file_server_host = rd["file_server_host"].ToString();
                    string file_server_port = rd["file_server_port"].ToString();
                    string file_server_directory = rd["file_server_directory"].ToString();
                    string file_server_foldername = rd["file_server_foldername"].ToString();
                    string file_server_logontype = rd["file_server_logontype"].ToString();
                    string file_server_username = rd["file_server_username"].ToString();
                    string file_server_password = rd["file_server_password"].ToString();
                    // A missing or non-numeric port leaves portNumber at 0. SFTP always passes
                    // that number on, while FTP sets it only when the port text is not empty.
                    int.TryParse(file_server_port, out int portNumber);
                    string portText = portNumber.ToString();

                    // The protocol text must be exactly "SFTP" or "FTP". The two tests are
                    // separate ifs, and a single row can match at most one of them.
                    if (file_server_protocol == "SFTP")
                    {
                        // Login is by password only, using one PasswordAuthenticationMethod built
                        // from the stored user name and password.
                        var authMethods = new List<AuthenticationMethod>();
                        authMethods.Add(new PasswordAuthenticationMethod(file_server_username, file_server_password));
                        using (var client = new SftpClient(new Renci.SshNet.ConnectionInfo(file_server_host, portNumber, file_server_username, authMethods.ToArray())))
                        {
                            // If Connect fails it throws, the general catch handles it and the
                            // method returns false. The IsConnected test then guards the directory
                            // changes and the upload.
                            client.Connect();
                            if (client.IsConnected)
                            {
                                // The base directory is entered first, so the optional folder
                                // below is created and entered inside it.
                                client.ChangeDirectory(file_server_directory);
                                if (!String.IsNullOrEmpty(file_server_foldername))
                                {
                                    // The folder name is resolved through findDynamicTextFolder
                                    // each time it is used. The folder is created if it is missing
                                    // and then entered either way, so the upload always lands
                                    // inside it.
                                    if (!client.Exists(timeConvert.findDynamicTextFolder(file_server_foldername)))
                                    {
                                        client.CreateDirectory(timeConvert.findDynamicTextFolder(file_server_foldername));
                                        client.ChangeDirectory(timeConvert.findDynamicTextFolder(file_server_foldername));
                                    }
                                    else { client.ChangeDirectory(timeConvert.findDynamicTextFolder(file_server_foldername)); }
                                }
                                // FileMode.Open throws if the local file is missing, and that
                                // error reaches the general catch.
                                using (var fileStream = new FileStream(filepath, System.IO.FileMode.Open))
                                {
                                    client.BufferSize = 4 * 1024; // bypass Payload error large files
                                    // Only the file name is sent, so the remote copy is placed in
                                    // the current directory. The third argument lets it overwrite
                                    // an existing file of the same name.
                                    client.UploadFile(fileStream, Path.GetFileName(filepath), true);
                                }
                            }
                            client.Disconnect();
                        }
                    }
                    if (file_server_protocol == "FTP")
                    {
                        // The client is built with the host only. The port and credentials are set
                        // below, before Connect needs them.
                        var client = new FluentFTP.FtpClient(file_server_host);
                        if (!String.IsNullOrEmpty(file_server_port))
                        {
                            client.Port = portNumber;
                        }
                        client.Credentials = new NetworkCredential(file_server_username, file_server_password);
                        client.Connect();
                        // The client moves into the base directory first, so the dynamic folder
                        // below is created inside it, as in the SFTP branch.
                        client.SetWorkingDirectory(file_server_directory);
                        if (!String.IsNullOrEmpty(file_server_foldername))
                        {
                            if (!client.DirectoryExists(timeConvert.findDynamicTextFolder(file_server_foldername)))
                            {
                                client.CreateDirectory(timeConvert.findDynamicTextFolder(file_server_foldername));
                                client.SetWorkingDirectory(timeConvert.findDynamicTextFolder(file_server_foldername));
                            }
                            else { client.SetWorkingDirectory(timeConvert.findDynamicTextFolder(file_server_foldername)); }
                        }
                        // FileInfo.Name gives the bare file name, so the remote name drops the
                        // local directory, just as Path.GetFileName does for SFTP.
                        FileInfo f = new FileInfo(filepath);
                        string fileName = f.Name;
                        // RetryAttempts is set before UploadFile because FtpVerify.Retry uses it:
                        // when a transfer fails verification, it is sent again up to this many
                        // times.
                        client.RetryAttempts = 3;
                        // FtpRemoteExists.Overwrite replaces a remote file with the same name, and
                        // the true argument lets FluentFTP create the remote path when it is
                        // missing.
                        client.UploadFile(filepath, fileName, FtpRemoteExists.Overwrite, true, FtpVerify.Retry);
                        client.Disconnect();
                    }
                }
                // Reached only when nothing threw, so the true returned below means only that no
                // exception occurred.
                dbConnection.Close();
                return true;
            }
            catch (FtpCommandException ex)
            {
                //Write to log
                Logger.Error("UploadFile: FTP Command Error {0}", ex.Message.ToString());
                // Failures of FTP commands on the server end here and the caller gets false. This
                // catch must stay before the general Exception catch, because C# rejects a
                // specific catch placed after a more general one.
                return false;
            }
            catch (Exception e)
            {
                //Write to log
                Logger.Error("UploadFile: {0}", e.Message.ToString());
                // Every other failure ends here with false, whether it came from the database
                // lookup, the local file or the SFTP session.
                return false;
            }
        }

        /// <summary>
        /// Exports with Crystal first, then reopens the written file with PdfSharp to add security
        /// and saves it over itself. The path is returned in every case, so a caller cannot tell
        /// from the return value whether the file was written.
        /// </summary>
        public string ExportToPDF_RD(ReportDocument reportDoc, string filepath, string PDFpassword, string PDFUserpassword, bool allowPrint, bool allowAssemble, bool allowAnnotation)
        {
            try
            {
                // IsFileLocked is given the path as passed in, and findDynamicText runs only after
                // it. A locked file is logged and skipped, and that unresolved path is returned.
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--PDF Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    // filepath is reassigned, so the export, the PdfSharp steps and the returned
                    // value all use the resolved path.
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath; //Set the PDF file path :
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.PortableDocFormat;
                    // No format options are set, so Crystal writes the PDF with its defaults and
                    // PdfSharp adds all protection afterwards.
                    exportOpts.ExportFormatOptions = null;
                    //Export the options to PDF File
                    reportDoc.Export(exportOpts);

                    string fileextension = Path.GetExtension(filepath);
                    string filenameOnly = Path.GetFileNameWithoutExtension(filepath);
                    string filename = Path.GetFileName(filepath);
                    string directoryName = Path.GetDirectoryName(filepath);

                    // The Crystal output is read back from disk, so Export must have finished
                    // writing the file before this line runs.
                    PdfSharp.Pdf.PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(filepath);
                    PdfSharp.Pdf.Security.PdfSecuritySettings securitySettings = document.SecuritySettings;
                    // Permissions are set only when there is an owner password. Printing then
                    // follows allowPrint but never at full quality, annotations and page assembly
                    // follow their flags, and content extraction, form filling and modification
                    // are all refused.
                    if (!String.IsNullOrWhiteSpace(PDFpassword))
                    {
                        securitySettings.OwnerPassword = PDFpassword;
                        securitySettings.PermitAnnotations = allowAnnotation;
                        securitySettings.PermitAssembleDocument = allowAssemble;
                        securitySettings.PermitExtractContent = false;
                        securitySettings.PermitFormsFill = false;
                        securitySettings.PermitFullQualityPrint = false;
                        securitySettings.PermitModifyDocument = false;
                        securitySettings.PermitPrint = allowPrint;
                    }
                    // The user password has its own test, so it can be set with or without an
                    // owner password. When it is set, a reader must enter it to open the file.
                    if (!String.IsNullOrWhiteSpace(PDFUserpassword))
                    {
                        securitySettings.UserPassword = PDFUserpassword;
                    }
                    // Saving to the same path replaces the Crystal output. This also runs when
                    // neither password is set.
                    document.Save(filepath);
                    Logger.Debug("--Exported Report as PDF: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToPDF_RD: {0}", e.Message.ToString());
                // If IsFileLocked threw, the returned path is still the template; if a later step
                // threw, it is the resolved path.
                return filepath;
            }
        }

        /// <summary>
        /// Follows the same steps as the other exporters, with the CrystalReport format and no PDF
        /// security. It has no access modifier, so it is private and can be reached only through
        /// ExportFile.
        /// </summary>
        string ExportToRPT_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--RPT Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.CrystalReport;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as RPT: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToRPT_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the RPTR format through the same disk-file steps. Like every exporter here, it
        /// returns the path even after a logged failure.
        /// </summary>
        public string ExportToRPTR_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--RPTR Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.RPTR;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as RPTR: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToRPTR_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// The only exporter that builds its own format options. A blank option text leaves the
        /// library's default in place, while a non-blank text that matches no name falls back to
        /// the default chosen in each switch.
        /// </summary>
        public string ExportToCSV_RD(ReportDocument reportDoc, string filepath, string delimeter, string separator, bool tab, string exportMode, string exportReport, string exportGroup)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--CSV Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.CharacterSeparatedValues;
                    CharacterSeparatedValuesFormatOptions CSVopt = ExportOptions.CreateCharacterSeparatedValuesFormatOptions();
                    // The delimiter is assigned whatever the caller passed, null and blank
                    // included. The separator below is assigned only when it has text.
                    CSVopt.Delimiter = delimeter;
                    if (!String.IsNullOrWhiteSpace(separator))
                    {
                        CSVopt.SeparatorText = separator;
                    }
                    if (!String.IsNullOrWhiteSpace(exportMode))
                    {
                        // The names are exact and case-sensitive, so "standard" in lower case, or
                        // any other text, falls to the default and becomes Standard.
                        switch (exportMode)
                        {
                            case "Standard":
                                CSVopt.ExportMode = CsvExportMode.Standard;
                                break;
                            case "Legacy":
                                CSVopt.ExportMode = CsvExportMode.Legacy;
                                break;
                            default:
                                CSVopt.ExportMode = CsvExportMode.Standard;
                                break;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(exportReport))
                    {
                        // Report sections accept the names Export, DoNotExport and ExportIsolated.
                        // Any other non-blank text means Export.
                        switch (exportReport)
                        {
                            case "Export":
                                CSVopt.ReportSectionsOption = CsvExportSectionsOption.Export;
                                break;
                            case "DoNotExport":
                                CSVopt.ReportSectionsOption = CsvExportSectionsOption.DoNotExport;
                                break;
                            case "ExportIsolated":
                                CSVopt.ReportSectionsOption = CsvExportSectionsOption.ExportIsolated;
                                break;
                            default:
                                CSVopt.ReportSectionsOption = CsvExportSectionsOption.Export;
                                break;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(exportGroup))
                    {
                        // Group sections use the same three names and fall back to Export in the
                        // same way as the report sections above.
                        switch (exportGroup)
                        {
                            case "Export":
                                CSVopt.GroupSectionsOption = CsvExportSectionsOption.Export;
                                break;
                            case "DoNotExport":
                                CSVopt.GroupSectionsOption = CsvExportSectionsOption.DoNotExport;
                                break;
                            case "ExportIsolated":
                                CSVopt.GroupSectionsOption = CsvExportSectionsOption.ExportIsolated;
                                break;
                            default:
                                CSVopt.GroupSectionsOption = CsvExportSectionsOption.Export;
                                break;
                        }
                    }

                    // Attached only after every switch has run, so all the chosen settings travel
                    // together in this one options object.
                    exportOpts.ExportFormatOptions = CSVopt;

                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as CSV: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToCSV_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the Excel format with no ExportFormatOptions, so Crystal uses its defaults for
        /// that format.
        /// </summary>
        public string ExportToXLS_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--XLS Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.Excel;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as XLS: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToXLS_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the ExcelRecord format through the same disk-file steps; the XLSD code in
        /// ExportFile selects it.
        /// </summary>
        public string ExportToXLSD_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--XLSD Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.ExcelRecord;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as XLSD: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToXLSD_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the ExcelWorkbook format, selected by the XLSW code. The lock check, path
        /// resolution and return rules are the same as in the other exporters.
        /// </summary>
        public string ExportToXLSW_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--XLSW Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.ExcelWorkbook;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as XLSW: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToXLSW_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the WordForWindows format with default options, selected by the WORD code.
        /// </summary>
        public string ExportToWord_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--Word Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.WordForWindows;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as Word: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToWord_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the RichText format, selected by the RTF code; the ERTF code below writes
        /// EditableRTF instead.
        /// </summary>
        public string ExportToRTF_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--RTF Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.RichText;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as RTF: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToRTF_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the EditableRTF format with default options, selected by the ERTF code.
        /// </summary>
        public string ExportToERTF_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--ERTF Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.EditableRTF;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as ERTF: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToERTF_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes Crystal's Xml format with default options, selected by the XML code.
        /// </summary>
        public string ExportToXML_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--XML Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath; //Set the XML file path :
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.Xml;
                    exportOpts.ExportFormatOptions = null;
                    //Export the options to XML File
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as XML: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToXML_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the Text format with default options, selected by the TXT code; the TAB code at
        /// the end writes tab-separated text instead.
        /// </summary>
        public string ExportToTXT_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--TXT Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.Text;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as TXT: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToTXT_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Puts the target location in HTMLFormatOptions instead of DiskFileDestinationOptions. It
        /// shares the lock check and the return rules with the disk-file exporters.
        /// </summary>
        public string ExportToHTML40_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--HTML40 Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    // HTML export writes into a base folder under a file name. No disk destination
                    // options are set, so the folder and name come from the resolved path.
                    string htmlbasefolder = Path.GetDirectoryName(filepath);
                    string htmlfilename = Path.GetFileName(filepath);

                    ExportOptions exportOpts = new ExportOptions();
                    HTMLFormatOptions htmlOpts = new HTMLFormatOptions();
                    htmlOpts.HTMLBaseFolderName = htmlbasefolder;
                    htmlOpts.HTMLFileName = htmlfilename;

                    // With separated pages off, the whole report goes into one HTML file, and with
                    // no page navigator no paging links are added.
                    htmlOpts.HTMLEnableSeparatedPages = false;
                    htmlOpts.HTMLHasPageNavigator = false;
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportFormatType = ExportFormatType.HTML40;
                    exportOpts.ExportFormatOptions = htmlOpts;

                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as HTML40: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToHTML40_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Follows the same steps as ExportToHTML40_RD; the two differ only in ExportFormatType.
        /// </summary>
        public string ExportToHTML32_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--HTML32 Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    string htmlbasefolder = Path.GetDirectoryName(filepath);
                    string htmlfilename = Path.GetFileName(filepath);

                    ExportOptions exportOpts = new ExportOptions();
                    HTMLFormatOptions htmlOpts = new HTMLFormatOptions();
                    htmlOpts.HTMLBaseFolderName = htmlbasefolder;
                    htmlOpts.HTMLFileName = htmlfilename;
                    htmlOpts.HTMLEnableSeparatedPages = false;
                    htmlOpts.HTMLHasPageNavigator = false;
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportFormatType = ExportFormatType.HTML32;
                    exportOpts.ExportFormatOptions = htmlOpts;

                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as HTML32: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToHTML32_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Writes the TabSeperatedText format with default options, selected by the TAB code.
        /// </summary>
        public string ExportToTAB_RD(ReportDocument reportDoc, string filepath)
        {
            try
            {
                if (IsFileLocked(filepath))
                {
                    Logger.Error("--TAB Export FILE LOCKED: {0}", Path.GetFileName(filepath));
                }
                else
                {
                    filepath = timeConvert.findDynamicText(filepath);
                    DiskFileDestinationOptions diskOpt = new DiskFileDestinationOptions();
                    diskOpt.DiskFileName = filepath;
                    ExportOptions exportOpts = new ExportOptions();
                    exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
                    exportOpts.ExportDestinationOptions = diskOpt;
                    exportOpts.ExportFormatType = ExportFormatType.TabSeperatedText;
                    exportOpts.ExportFormatOptions = null;
                    reportDoc.Export(exportOpts);
                    Logger.Debug("Exported Report as TAB: {0}", Path.GetFileName(filepath));
                }
                return filepath;
            }
            catch (Exception e)
            {
                Logger.Error("ExportToTAB_RD: {0}", e.Message.ToString());
                return filepath;
            }
        }

        /// <summary>
        /// Tries to open the file with ReadWrite access and FileShare.None. Only an IOException,
        /// such as a sharing violation caused by another open handle, counts as locked. Other
        /// errors, such as UnauthorizedAccessException or an invalid path, are not caught here and
        /// go to the calling exporter's catch. The method is protected and virtual, so a subclass
        /// can replace the check.
        /// </summary>
        protected virtual bool IsFileLocked(String inputfile)
        {
            FileInfo file = new FileInfo(inputfile);
            FileStream stream = null;

            try
            {
                // A missing file is never opened and so reports false, which lets the export
                // create it.
                if (file.Exists)
                {
                    // The stream is opened only to test access and is closed in finally at once;
                    // nothing is read or written.
                    stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                // Runs on every path, including the return true from the catch, so the test leaves
                // no handle open.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            //file is not locked
            return false;
        }
    }
}
