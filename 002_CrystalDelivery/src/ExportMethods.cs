/*
 * Turns a loaded Crystal Reports document into files on disk, prints it to printers listed in a
 * SQL Server Compact database, and pushes finished files to SFTP or FTP servers. ExportFile is the
 * single entry point for exports. It picks a format-specific helper by a format key, and each
 * helper passes the target path through timeConvert before writing, so the path it returns can
 * differ from the one passed in. RunPrintJobs reads printer rows for a report over a connection
 * the caller supplies, while UploadFile opens its own connection from application settings to look
 * up one file server. The public methods share only the static logger and the timeConvert
 * instance.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using FluentFTP;
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlServerCe;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Windows.Forms;


namespace CrystalDelivery
{
    /// <summary>
    /// Holds no per-call state besides timeConvert, since each export helper builds fresh option
    /// objects for every call.
    /// </summary>
    class ExportMethods
    {
        // Loggers
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        private frmMain m_Parent;

        /// <summary>
        /// Dispatches on an exact, case-sensitive format key such as "PDF" or "XLSW" and returns
        /// the path the chosen helper wrote, after timeConvert has resolved it. Only the PDF branch
        /// reads the password and permission arguments, and only the CSV branch reads delimiter,
        /// separator and the three mode strings; every other branch ignores them. Export failures
        /// are not caught here and reach the caller.
        /// </summary>
        public string ExportFile(string extension, string filename, ReportDocument reportDoc, string PDFPassword = null, string PDFUserPassword = null, bool allowPrint = false, bool allowAssemble = false, bool allowAnnotation = false, string delimeter = null, string separator = null, bool tab = false, string exportMode = null, string exportReport = null, string exportGroup = null)
        {
            string exportedFile = "";
            switch (extension)
            {
                case "PDF":
                    exportedFile = ExportToPDF_RD(reportDoc, filename, PDFPassword, PDFUserPassword, allowPrint, allowAssemble, allowAnnotation);
                    break;
                case "RPT":
                    exportedFile = ExportToRPT_RD(reportDoc, filename);
                    break;
                case "RPTR":
                    exportedFile = ExportToRPTR_RD(reportDoc, filename);
                    break;
                case "CSV":
                    exportedFile = ExportToCSV_RD(reportDoc, filename, delimeter, separator, tab, exportMode, exportReport, exportGroup);
                    break;
                case "XLS":
                    exportedFile = ExportToXLS_RD(reportDoc, filename);
                    break;
                case "XLSD":
                    exportedFile = ExportToXLSD_RD(reportDoc, filename);
                    break;
                case "XLSW":
                    exportedFile = ExportToXLSW_RD(reportDoc, filename);
                    break;
                case "WORD":
                    exportedFile = ExportToWord_RD(reportDoc, filename);
                    break;
                case "RTF":
                    exportedFile = ExportToRTF_RD(reportDoc, filename);
                    break;
                case "ERTF":
                    exportedFile = ExportToERTF_RD(reportDoc, filename);
                    break;
                case "XML":
                    exportedFile = ExportToXML_RD(reportDoc, filename);
                    break;
                case "TXT":
                    exportedFile = ExportToTXT_RD(reportDoc, filename);
                    break;
                case "HTML40":
                    exportedFile = ExportToHTML40_RD(reportDoc, filename);
                    break;
                case "HTML32":
                    exportedFile = ExportToHTML32_RD(reportDoc, filename);
                    break;
                case "TAB":
                    exportedFile = ExportToTAB_RD(reportDoc, filename);
                    break;
                // A key that matches no case shows a message box and leaves the result as an empty
                // string; for example "pdf" in lower case lands here, because string switches
                // compare ordinally. Callers should therefore read "" as no file written.
                default:
                    MessageBox.Show("Filetype '" + extension + "' is not supported.");
                    break;
            }

            return exportedFile;
        }

        /// <summary>
        /// Prints reportDoc once for each matching row for reportID. The connection must already be
        /// open because the command runs at once, and it stays open afterwards because only the
        /// reader is closed.
        /// </summary>
        public void RunPrintJobs(int reportID, SqlCeConnection dbConnection, ReportDocument reportDoc)
        {
            // Each returned row supplies both the printer's name and availability and the job's
            // copies, collation and orientation, read column by column below.
            SqlCeCommand dbPrintJobQuery = new SqlCeCommand("SELECT * FROM PRINTER LEFT JOIN PRINTER_JOB ON PRINTER.printer_id = PRINTER_JOB.printer_id WHERE report_id=@reportID", dbConnection);
            dbPrintJobQuery.Parameters.AddWithValue("@reportID", reportID);
            SqlCeDataReader dbPrintJobReader = dbPrintJobQuery.ExecuteReader();

            while (dbPrintJobReader.Read())
            {
                int printer_available;
                // TryParse leaves 0 when a column is NULL (ToString gives "") or not numeric. So a
                // missing availability counts as offline, and missing copies make the row skip
                // printing.
                int.TryParse(dbPrintJobReader["printer_available"].ToString(), out printer_available);
                int printer_job_copies;
                int.TryParse(dbPrintJobReader["printer_job_copies"].ToString(), out printer_job_copies);
                string printer_name = dbPrintJobReader["printer_name"].ToString();
                int printer_job_collate;
                int.TryParse(dbPrintJobReader["printer_job_collate"].ToString(), out printer_job_collate);
                string printer_job_orientation = dbPrintJobReader["printer_job_orientation"].ToString();

                bool printer_job_collate_bool;

                // Only the value 1 turns collation on; 0, NULL or any other number leaves it off.
                if (printer_job_collate == 1)
                {
                    printer_job_collate_bool = true;
                }
                else
                {
                    printer_job_collate_bool = false;
                }

                bool printer_job_orientation_bool;

                // Exact, case-sensitive match, so "landscape" or " Landscape" prints in portrait.
                if (printer_job_orientation == "Landscape")
                {
                    printer_job_orientation_bool = true;
                }
                else
                {
                    printer_job_orientation_bool = false;
                }

                // Rows with zero or negative copies, including unparsable ones, are skipped
                // without any log entry.
                if (printer_job_copies > 0)
                {
                    // Availability 1 prints and 0 logs the printer as offline. Any other value
                    // does neither, so that row passes silently.
                    if (printer_available == 1)
                    {
                        Logger.Info("PRINTER IS ONLINE.  PRINTING TO THIS PRINTER: " + printer_name);
                        // print to server printer
                        PrinterSettings printerSettings = new PrinterSettings();
                        printerSettings.PrinterName = printer_name;
                        // PrinterSettings.Copies is a short, so the parsed int is narrowed here;
                        // for example, 3 copies stays 3.
                        printerSettings.Copies = (short)printer_job_copies;
                        printerSettings.Collate = printer_job_collate_bool;
                        printerSettings.DefaultPageSettings.Landscape = printer_job_orientation_bool;

                        // Passes the page settings configured just above, so the landscape choice
                        // is applied to this job.
                        reportDoc.PrintToPrinter(printerSettings, printerSettings.DefaultPageSettings, false);

                        Logger.Info("PRINTER IS ONLINE.  PRINT JOB WAS SENT TO THIS PRINTER: " + printer_name);
                    }

                    if (printer_available == 0)
                    {
                        Logger.Info("PRINTER IS OFFLINE.  UNABLE TO PRINT TO THIS PRINTER: " + printer_name);
                    }
                }
            }
            // Closes only the reader; the caller keeps ownership of the connection.
            dbPrintJobReader.Close();
        }

        /// <summary>
        /// Looks up one FILE_SERVER row by id and uploads the local file there over SFTP or FTP. It
        /// returns true when no exception was raised. If the id matches no row, or the protocol is
        /// neither "SFTP" nor "FTP" exactly, nothing is sent and it still returns true. Any failure
        /// from the database, the connection or the transfer ends in false.
        /// </summary>
        public bool UploadFile(string filepath, string fileServerID)
        {
            try
            {
                // Uses its own connection built from application settings rather than one supplied
                // by the caller.
                SqlCeConnection dbConnection = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                SqlCeCommand dbCommand = new SqlCeCommand("SELECT TOP(1) file_server_protocol, file_server_host, file_server_port, file_server_directory, file_server_foldername, file_server_logontype, file_server_username, file_server_password FROM FILE_SERVER WHERE file_server_id=@fileServerID", dbConnection);
                dbCommand.Parameters.AddWithValue("@fileServerID", fileServerID);
                dbConnection.Open();

                SqlCeDataReader dbCommandReader = dbCommand.ExecuteReader();

                // Because of TOP(1), this loop body runs at most once.
                while (dbCommandReader.Read())
                {
                    string fsProtocol = dbCommandReader["file_server_protocol"].ToString();
                    string fsHost = dbCommandReader["file_server_host"].ToString();
                    string fsPort = dbCommandReader["file_server_port"].ToString();
                    string fsDirectory = dbCommandReader["file_server_directory"].ToString();
                    string fsFolderName = dbCommandReader["file_server_foldername"].ToString();
                    string fsLogOnType = dbCommandReader["file_server_logontype"].ToString();
                    string fsUsername = dbCommandReader["file_server_username"].ToString();
                    string fsPassword = dbCommandReader["file_server_password"].ToString();

                    int fsPortInt;
                    // An empty or unparsable port becomes 0. For example, "2222" gives 2222 and ""
                    // gives 0.
                    int.TryParse(fsPort, out fsPortInt);
                    string fsPortString = fsPortInt.ToString();

                    // Protocol names are matched exactly and case-sensitively, and each branch is
                    // checked independently.
                    if (fsProtocol == "SFTP") // if file transfer mode is SFTP
                    {
                        List<AuthenticationMethod> authenticationMethods = new List<AuthenticationMethod>();
                        authenticationMethods.Add(new PasswordAuthenticationMethod(fsUsername, fsPassword));

                        // Only password authentication is offered. fsPortInt is passed as it is,
                        // including 0 from an empty or unparsable port.
                        var connectionInfo = new Renci.SshNet.ConnectionInfo(fsHost, fsPortInt, fsUsername, authenticationMethods.ToArray());
                        using (var sftp = new SftpClient(connectionInfo))
                        {

                            sftp.Connect();
                            // If IsConnected is false after Connect, the upload is skipped without
                            // an error and the method still returns true.
                            if (sftp.IsConnected)
                            {
                                
                                // The base directory must already exist; only the optional
                                // subfolder beneath it is created on demand.
                                sftp.ChangeDirectory(fsDirectory);
                                if (!string.IsNullOrEmpty(fsFolderName)) // folder name
                                {
                                    // findDynamicTextFolder is called again for each use, and it
                                    // must return the same name each time for the exists check,
                                    // the create and the directory change to agree.
                                    if (!sftp.Exists(timeConvert.findDynamicTextFolder(fsFolderName)))
                                    {
                                        sftp.CreateDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                                        sftp.ChangeDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                                    }
                                    else
                                    {
                                        sftp.ChangeDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                                    }
                                }

                                // upload file
                                using (FileStream fs = new FileStream(filepath, FileMode.Open))
                                {
                                    sftp.BufferSize = 4 * 1024; // bypass Payload error large files
                                    // The true argument lets the upload replace an existing remote
                                    // file of the same name. Only the file name part of filepath
                                    // is used on the server.
                                    sftp.UploadFile(fs, Path.GetFileName(filepath), true);
                                }
                            }
                            // Runs only when nothing above threw; if something did, the using
                            // block still disposes the client.
                            sftp.Disconnect();
                        }
                    }

                    if (fsProtocol == "FTP") // if file transfer mode is FTP
                    {
                        FtpClient ftp = new FtpClient(fsHost);
                        // The port is applied only when the column is non-empty; otherwise the
                        // client keeps its default port.
                        if (!string.IsNullOrEmpty(fsPort))
                        {
                            ftp.Port = fsPortInt;
                        }
                        ftp.Credentials = new NetworkCredential(fsUsername, fsPassword);
                        ftp.Connect();
                        // As in the SFTP branch, the base directory must exist. If changing into
                        // it fails, the exception makes the method return false.
                        ftp.SetWorkingDirectory(fsDirectory);

                        if (!string.IsNullOrEmpty(fsFolderName)) // folder name
                        {
                            if (!ftp.DirectoryExists(timeConvert.findDynamicTextFolder(fsFolderName)))
                            {
                                ftp.CreateDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                                ftp.SetWorkingDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                            }
                            else
                            {
                                ftp.SetWorkingDirectory(timeConvert.findDynamicTextFolder(fsFolderName));
                            }
                        }

                        FileInfo localFilePathInfo = new FileInfo(filepath);
                        string fileName = localFilePathInfo.Name;

                        // With FtpVerify.Retry, the upload is checked after the transfer and
                        // repeated, up to this many attempts, while the check fails.
                        ftp.RetryAttempts = 3;
                        // FtpRemoteExists.Overwrite replaces a remote file of the same name, and true
                        // creates any missing remote directories in the target path.
                        ftp.UploadFile(filepath, fileName, FtpRemoteExists.Overwrite, true, FtpVerify.Retry);
                        ftp.Disconnect();
                    }

                }

                dbConnection.Close();



                // True means the lookup loop finished without an exception, not that a file was
                // necessarily sent.
                return true;

            }

            catch (FtpCommandException)
            {

                // Errors returned by the FTP server for a command end here. This catch must stay
                // above the general one, because C# rejects a specific catch placed after catch
                // (Exception).
                return false;

            }

            catch (Exception)
            {

                // Every other failure, including database, SFTP and local file errors, returns
                // false and discards the exception.
                return false;

            }

        }

        #region Export Crystal

        /// <summary>
        /// One resolver shared by every export helper, which turns the requested path into the
        /// final file path, and by UploadFile, which resolves the remote folder name.
        /// </summary>
        private DynamicConvert timeConvert = new DynamicConvert();

        /// <summary>
        /// Works in two passes: Crystal writes a plain PDF to the resolved path, then PdfSharp
        /// reopens that file, applies security settings and saves over it in place. Even when
        /// neither password is given, the file is still reopened and saved again.
        /// </summary>
        private string ExportToPDF_RD(ReportDocument reportDoc, string filepath, string PDFpassword, string PDFUserpassword, bool allowPrint, bool allowAssemble, bool allowAnnotation)
        {

            filepath = timeConvert.findDynamicText(filepath);

            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.PortableDocFormat;
            exportOpts.ExportFormatOptions = null;
            // The PDF must exist on disk before PdfReader.Open below can read it back.
            reportDoc.Export(exportOpts);

            string FileExt = Path.GetExtension(filepath);
            string FileName = Path.GetFileNameWithoutExtension(filepath);
            string actualFileName = Path.GetFileName(filepath);
            string actualFilePath = Path.GetDirectoryName(filepath);
            string sourcePath = filepath;
            string destinationPath = filepath;

            // Opens the document for modification, which the Save below needs in order to rewrite
            // it with security applied.
            PdfSharp.Pdf.PdfDocument pdfdocument = PdfSharp.Pdf.IO.PdfReader.Open(filepath);
            PdfSharp.Pdf.Security.PdfSecuritySettings pdfsecurity = pdfdocument.SecuritySettings;

            // Permissions are set only along with an owner password. Extraction, form filling,
            // full-quality print and modification are always denied, while print, assembly and
            // annotation follow the caller's flags. Without an owner password the permissions stay
            // at PdfSharp defaults, even if a user password is set.
            if (!String.IsNullOrWhiteSpace(PDFpassword))
            {
                pdfsecurity.OwnerPassword = PDFpassword;
                pdfsecurity.PermitAnnotations = allowAnnotation;
                pdfsecurity.PermitAssembleDocument = allowAssemble;
                pdfsecurity.PermitExtractContent = false;
                pdfsecurity.PermitFormsFill = false;
                pdfsecurity.PermitFullQualityPrint = false;
                pdfsecurity.PermitModifyDocument = false;
                pdfsecurity.PermitPrint = allowPrint;
            }

            if (!String.IsNullOrWhiteSpace(PDFUserpassword))
            {
                // A user password can be set alone, and opening the saved file then requires it.
                pdfsecurity.UserPassword = PDFUserpassword;
            }

            // Overwrites the file Crystal just exported, so the returned path names the secured
            // file.
            pdfdocument.Save(filepath);

            return filepath;
        }

        /// <summary>
        /// Follows the pattern of the simple helpers: resolve the path, point a disk destination at
        /// it, set the format type and export with no format options.
        /// </summary>
        private string ExportToRPT_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.CrystalReport;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }
        /// <summary>
        /// Identical to the RPT helper except for the RPTR format type.
        /// </summary>
        private string ExportToRPTR_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.RPTR;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Builds CSV options from the caller's strings. A blank mode or section string leaves the
        /// library default untouched, while an unrecognised non-blank one falls back to Standard or
        /// Export. For example, exportReport "ExportIsolated" selects isolated report sections, but
        /// "Isolated" falls to the default and selects Export.
        /// </summary>
        private string ExportToCSV_RD(ReportDocument reportDoc, string filepath, String delimeter, String separator, bool tab, string exportMode, string exportReport, string exportGroup)
        {
            filepath = timeConvert.findDynamicText(filepath);

            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.CharacterSeparatedValues;
            CharacterSeparatedValuesFormatOptions csvFormatOpts = ExportOptions.CreateCharacterSeparatedValuesFormatOptions();
            // Assigned even when null, unlike the separator, which is only set when it contains
            // visible characters.
            csvFormatOpts.Delimiter = delimeter;
            if (!string.IsNullOrWhiteSpace(separator))
            {
                csvFormatOpts.SeparatorText = separator;
            }

            if (!string.IsNullOrWhiteSpace(exportMode))
            {
                switch (exportMode)
                {
                    case "Standard":
                        csvFormatOpts.ExportMode = CsvExportMode.Standard;
                        break;
                    case "Legacy":
                        csvFormatOpts.ExportMode = CsvExportMode.Legacy;
                        break;
                    default:
                        csvFormatOpts.ExportMode = CsvExportMode.Standard;
                        break;
                }
            }

            // Report sections and group sections are mapped separately, so each can use a
            // different option.
            if (!string.IsNullOrWhiteSpace(exportReport))
            {
                switch (exportReport)
                {
                    case "Export":
                        csvFormatOpts.ReportSectionsOption = CsvExportSectionsOption.Export;
                        break;
                    case "DoNotExport":
                        csvFormatOpts.ReportSectionsOption = CsvExportSectionsOption.DoNotExport;
                        break;
                    case "ExportIsolated":
                        csvFormatOpts.ReportSectionsOption = CsvExportSectionsOption.ExportIsolated;
                        break;
                    default:
                        csvFormatOpts.ReportSectionsOption = CsvExportSectionsOption.Export;
                        break;
                }
            }

            if (!string.IsNullOrWhiteSpace(exportGroup))
            {
                switch (exportGroup)
                {
                    case "Export":
                        csvFormatOpts.GroupSectionsOption = CsvExportSectionsOption.Export;
                        break;
                    case "DoNotExport":
                        csvFormatOpts.GroupSectionsOption = CsvExportSectionsOption.DoNotExport;
                        break;
                    case "ExportIsolated":
                        csvFormatOpts.GroupSectionsOption = CsvExportSectionsOption.ExportIsolated;
                        break;
                    default:
                        csvFormatOpts.GroupSectionsOption = CsvExportSectionsOption.Export;
                        break;
                }
            }

            // The options object is attached only after all fields are filled, just before the
            // single export call.
            exportOpts.ExportFormatOptions = csvFormatOpts;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Plain Excel export. The XLSD and XLSW helpers below differ only in using ExcelRecord and
        /// ExcelWorkbook.
        /// </summary>
        private string ExportToXLS_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Excel;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        private string ExportToXLSD_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.ExcelRecord;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        private string ExportToXLSW_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.ExcelWorkbook;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Word export with default format options, resolved path returned like the other helpers.
        /// </summary>
        private string ExportToWord_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.WordForWindows;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// RTF and ERTF differ only in using RichText versus EditableRTF as the format type.
        /// </summary>
        private string ExportToRTF_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.RichText;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        private string ExportToERTF_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.EditableRTF;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// XML export with no format options; the resolved path is both the destination and the
        /// return value.
        /// </summary>
        private string ExportToXML_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Xml;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Plain-text export with default options. The TAB helper at the end uses the tab-separated
        /// format type instead.
        /// </summary>
        private string ExportToTXT_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.Text;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// HTML exports set no DiskFileDestinationOptions. Instead, the resolved path is split into
        /// folder and file name inside HTMLFormatOptions; for example, C:\out\r.htm gives base
        /// folder C:\out and file name r.htm. With separated pages and the page navigator turned
        /// off, the report goes out as one HTML document rather than one per page.
        /// </summary>
        private string ExportToHTML40_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            string dirname = Path.GetDirectoryName(filepath);
            string fname = Path.GetFileName(filepath);
            ExportOptions exportOpts = new ExportOptions();
            HTMLFormatOptions htmlOpts = new HTMLFormatOptions();
            htmlOpts.HTMLBaseFolderName = dirname;
            htmlOpts.HTMLFileName = fname;
            htmlOpts.HTMLEnableSeparatedPages = false;
            htmlOpts.HTMLHasPageNavigator = false;

            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportFormatType = ExportFormatType.HTML40;
            exportOpts.ExportFormatOptions = htmlOpts;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Same as the HTML40 helper apart from the HTML32 format type.
        /// </summary>
        private string ExportToHTML32_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            string dirname = Path.GetDirectoryName(filepath);
            string fname = Path.GetFileName(filepath);
            ExportOptions exportOpts = new ExportOptions();
            HTMLFormatOptions htmlOpts = new HTMLFormatOptions();
            htmlOpts.HTMLBaseFolderName = dirname;
            htmlOpts.HTMLFileName = fname;
            htmlOpts.HTMLEnableSeparatedPages = false;
            htmlOpts.HTMLHasPageNavigator = false;

            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportFormatType = ExportFormatType.HTML32;
            exportOpts.ExportFormatOptions = htmlOpts;
            reportDoc.Export(exportOpts);

            return filepath;
        }

        /// <summary>
        /// Tab-separated text export with no format options. Like every helper, it returns the path
        /// after timeConvert has resolved it.
        /// </summary>
        private string ExportToTAB_RD(ReportDocument reportDoc, string filepath)
        {
            filepath = timeConvert.findDynamicText(filepath);
            DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();
            diskOpts.DiskFileName = filepath;
            ExportOptions exportOpts = new ExportOptions();
            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;
            exportOpts.ExportDestinationOptions = diskOpts;
            exportOpts.ExportFormatType = ExportFormatType.TabSeperatedText;
            exportOpts.ExportFormatOptions = null;
            reportDoc.Export(exportOpts);

            return filepath;
        }
        #endregion
    }
}
