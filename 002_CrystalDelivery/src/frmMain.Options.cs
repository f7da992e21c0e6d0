/*
 * Handles the main form's option toggles and its report export helpers. Each menu toggle flips its
 * own check state and then saves the new value through SetSetting, which updates a row in the
 * CONFIG table of a SQL Server Compact database. The XExportTo*_RD helpers take a loaded
 * ReportDocument and a path, rewrite the path with timeConvert.findDynamicText, export to one
 * fixed format with a disk-file destination and return the rewritten path. The copy button walks
 * the selected grid rows and calls copyReport with each row's report_id.
 */
using System;
using System.IO;
using System.Timers;
using System.Net.Mail;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Management;
using System.Diagnostics;
using System.ServiceModel;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using ZaldaRix;
using NLog;
using System.ServiceProcess;
using Microsoft.WindowsAPICodePack.Taskbar;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Data.Common;
using System.Xml;
using Renci.SshNet.Sftp;
using Renci.SshNet;
using FluentFTP;
using Quartz;
using MailBee.Mime;
using DevExpress.Data.Extensions;
using DevExpress.XtraEditors.Filtering;

namespace CrystalDelivery {
    public partial class frmMain : Form, CrystalDeliveryService.ICrystalDeliveryProcessCallback {
        #region MISC SETTINGS
        /// <summary>
        /// Writes one configuration value by matching config_item in the CONFIG table, using a new
        /// connection built from the ConnectionString setting. The statement is an UPDATE only, so
        /// a key with no existing row changes nothing and raises no error; the row must already
        /// exist. Any exception is logged with its message and not rethrown, so callers get no sign
        /// that the save failed.
        /// </summary>
        public void SetSetting(string configItem, string configValue) {
            try {
                SqlCeConnection sqlConn;
                sqlConn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                sqlConn.Open();
                // Both values go in as parameters rather than being joined into the SQL text, so a
                // value containing quotes is stored as it is.
                SqlCeCommand miscSettingsUpdate = new SqlCeCommand("UPDATE CONFIG SET config_value=@configValue WHERE config_item=@configItem", sqlConn);
                miscSettingsUpdate.Parameters.AddWithValue("@configItem", configItem);
                miscSettingsUpdate.Parameters.AddWithValue("@configValue", configValue);
                miscSettingsUpdate.ExecuteNonQuery();
                sqlConn.Close();
            } catch (Exception ex) {
                Logger.Error("SetSetting: {0}", ex.Message.ToString());
            }
        }
        /// <summary>
        /// The check state is flipped before the save. This key is stored as the words "True" or
        /// "False", unlike the "1"/"0" used by the other toggles in this file, so code that reads
        /// it back must compare against those words.
        /// </summary>
        private void sendToTrayOnStartToolStripMenuItem_Click(object sender, EventArgs e) {
            if (!sendToTrayOnStartToolStripMenuItem.Checked) {
                sendToTrayOnStartToolStripMenuItem.Checked = true;
                SetSetting("TrayOnStart", "True");
            } else if (sendToTrayOnStartToolStripMenuItem.Checked) {
                sendToTrayOnStartToolStripMenuItem.Checked = false;
                SetSetting("TrayOnStart", "False");
            }
        }
        private void websiteToolStripMenuItem_Click(object sender, EventArgs e) {
            // Process.Start with a URL hands it to the shell, which opens it in the user's default
            // browser.
            Process.Start("http://www.vendor-site.example");
        }
        #endregion
        #region ExportToX
        /// <summary>
        /// EXPORT REPORT TO PDF
        /// </summary>
        private string XExportToPDF_RD(ReportDocument reportDoc, string filepath) {
            // The path is first rewritten by timeConvert.findDynamicText. The rewritten value is
            // used as the disk file name and is also returned, so callers must use the return
            // value to find the written file, not the path they passed in.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);
            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
                // A null format-options object leaves the format settings at the library's PDF
                // defaults.
                CrExportOptions.ExportFormatOptions = null;
            }
            // No catch surrounds the export, so any exception thrown by Export propagates to the
            // caller.
            reportDoc.Export(CrExportOptions);
            return filepath;
        }

        /// <summary>
        /// EXPORT REPORT TO RPT
        /// </summary>
        private string XExportToRPT_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, and only the format differs: this one
            // writes a native Crystal Reports file.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.CrystalReport;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO CSV
        /// </summary>
        private string XExportToCSV_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper. The output is character-separated values,
            // and the null format options leave separator and quoting at the library defaults.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.CharacterSeparatedValues;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO XLS
        /// </summary>
        private string XExportToXLS_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with Excel as the export format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.Excel;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO WORD
        /// </summary>
        private string XExportToWord_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with Word as the export format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.WordForWindows;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO RTF
        /// </summary>
        private string XExportToRTF_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with rich text as the export format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.RichText;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO XML
        /// </summary>
        private string XExportToXML_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with XML as the export format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.Xml;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO TXT
        /// </summary>
        private string XExportToTXT_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with plain text as the export format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.Text;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }

        /// <summary>
        /// EXPORT REPORT TO HTM
        /// </summary>
        private string XExportToHTML_RD(ReportDocument reportDoc, string filepath) {
            // Unlike the other helpers, this one builds no DiskFileDestinationOptions. The
            // rewritten path is split into a folder and a file name, and both go to
            // HTMLFormatOptions instead. For example, C:\out\r.htm gives the base folder C:\out
            // and the file name r.htm.
            ExportOptions CrExportOptions;
            filepath = timeConvert.findDynamicText(filepath);
            string fileLoc = Path.GetDirectoryName(filepath);
            string fileName = Path.GetFileName(filepath);
            CrExportOptions = new ExportOptions();
            HTMLFormatOptions CrHTMLFormatOptions = new HTMLFormatOptions();
            CrHTMLFormatOptions.HTMLBaseFolderName = fileLoc;
            CrHTMLFormatOptions.HTMLFileName = fileName;
            // Turning off separated pages and the page navigator asks for the whole report as one
            // HTML document with no page-to-page links.
            CrHTMLFormatOptions.HTMLEnableSeparatedPages = false;
            CrHTMLFormatOptions.HTMLHasPageNavigator = false;
            CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
            CrExportOptions.ExportFormatType = ExportFormatType.HTML40;
            CrExportOptions.ExportFormatOptions = CrHTMLFormatOptions;
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        /// <summary>
        /// EXPORT REPORT TO TAB
        /// </summary>
        private string XExportToTAB_RD(ReportDocument reportDoc, string filepath) {
            // Follows the same steps as the PDF helper, with tab-separated text as the export
            // format.
            ExportOptions CrExportOptions;
            DiskFileDestinationOptions CrDiskFileDestinationOptions = new
                    DiskFileDestinationOptions();
            filepath = timeConvert.findDynamicText(filepath);

            CrDiskFileDestinationOptions.DiskFileName = filepath;
            CrExportOptions = new ExportOptions();
            {
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                CrExportOptions.ExportDestinationOptions = CrDiskFileDestinationOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.TabSeperatedText;
                CrExportOptions.ExportFormatOptions = null;
            }
            reportDoc.Export(CrExportOptions);
            return filepath;
        }
        #endregion
        #region VIEW REPORT PARAMETERS
        #region ViewParams
        /// <summary>
        /// Exposes the menu item so other code in the form can read its Checked state to decide
        /// whether parameters are used when viewing.
        /// </summary>
        public ToolStripMenuItem useParametersForView {
            get { return useParametersForViewToolStripMenuItem; }
        }
        private void useParametersForViewToolStripMenuItem_Click(object sender,
                EventArgs e) {
            // Flips the check and stores ViewParams as "1" when on or "0" when off.
            if (!useParametersForViewToolStripMenuItem.Checked) {
                useParametersForViewToolStripMenuItem.Checked = true;
                SetSetting("ViewParams", "1");
            } else if (useParametersForViewToolStripMenuItem.Checked) {
                useParametersForViewToolStripMenuItem.Checked = false;
                SetSetting("ViewParams", "0");
            }
        }
        #endregion
        #endregion
        #region EMAIL SENDING
        #region EMAIL SEND BEFORE
        private void askBeforeEmailSendToolStripMenuItem_Click(object sender,
                EventArgs e) {
            // Flips the check and stores EmailAsk as "1" when on or "0" when off.
            if (!askBeforeEmailSendToolStripMenuItem.Checked) {
                askBeforeEmailSendToolStripMenuItem.Checked = true;
                SetSetting("EmailAsk", "1");
            } else if (askBeforeEmailSendToolStripMenuItem.Checked) {
                askBeforeEmailSendToolStripMenuItem.Checked = false;
                SetSetting("EmailAsk", "0");
            }
        }
        private void printReportOnExportToolStripMenuItem_Click(object sender,
                EventArgs e) {
            // Persisted as "1"/"0" under PrintOnExport.
            if (!printReportOnExportToolStripMenuItem.Checked) {
                // The check state changes first, and then the matching value is saved, as in the
                // other toggles.
                printReportOnExportToolStripMenuItem.Checked = true;
                SetSetting("PrintOnExport", "1");
            } else if (printReportOnExportToolStripMenuItem.Checked) {
                printReportOnExportToolStripMenuItem.Checked = false;
                SetSetting("PrintOnExport", "0");
            }
        }
        #endregion
        #endregion
        #region MISC
        #region tsbcopy
        /// <summary>
        /// Copies every selected report in the grid, one copyReport call per selected data row.
        /// </summary>
        private void tsbCopy_Click(object sender, EventArgs e) {
            try {
                int reportID;
                // Commits any cell that is still being edited, so that the values read below
                // reflect what the user typed.
                gridView1.PostEditor();
                foreach (int rowHandle in gridView1.GetSelectedRows()) {
                    // In the DevExpress grid, negative row handles stand for group rows and the
                    // new-item row, which hold no report, so only data rows are copied.
                    if (rowHandle >= 0) {
                        // A row value that does not parse leaves reportID at 0, so copyReport
                        // is then called with id 0 rather than the row being skipped.
                        int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out reportID);
                        // The second argument is passed as 1 on every call from this button.
                        copyReport(reportID, 1);
                    }
                }
            } catch (Exception ex) {
                // An exception on one row ends the loop, so any later selected rows are not
                // copied. The error is only logged.
                Logger.Error("tsbCopy_Click: {0}", ex.Message.ToString());
            }
        }
        #endregion
        #endregion
    }

}
