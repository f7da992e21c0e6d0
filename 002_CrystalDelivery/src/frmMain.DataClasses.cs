/*
 * Declares, inside the partial frmMain form, a shared logger and several plain holder classes for
 * report parameter settings, e-mail fields and a report id/name pair. The classes hold no logic
 * and do no validation, so every value stays whatever string or array the caller assigns.
 */
using System.Data.Sql;
using System.Data.SqlClient;
using System.Management;
using System.ServiceProcess;
using System.ServiceModel;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDelivery.CrystalDeliveryService;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.WindowsAPICodePack.Shell;
using NLog;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Quartz;
using Renci.SshNet;
using Renci.SshNet.Common;


namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {
        /// <summary>
        /// Static, so one logger is shared by every frmMain instance and every part of the partial
        /// class; GetCurrentClassLogger names it after the enclosing class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Has the same nine members as Parameters, differing only in where Subreport and Multiple
        /// are declared; type, flags and both bounds are all kept as strings.
        /// </summary>
        public class ParameterData
        {
            public string DFparameterType { get; set; }
            public string DFparameterOptional { get; set; }
            public string DFparameterSource { get; set; }
            public string DFparameterName { get; set; }
            public string DFparameterValue1 { get; set; }
            public string DFparameterValue2 { get; set; }
            public string DFparameterSubreport { get; set; }
            public string DFparameterMultiple { get; set; }
            /// <summary>
            /// Holds a list of values beside the single Value1/Value2 pair; nothing here keeps the
            /// two in step.
            /// </summary>
            public string[] DFparameterValues { get; set; }
        }

        /// <summary>
        /// Has Dynamic in place of the Optional and Source members that ParameterData carries.
        /// </summary>
        public class ParameterDataValue
        {
            public string DVparameterType { get; set; }
            public string DVparameterName { get; set; }
            public string DVparameterValue1 { get; set; }
            public string DVparameterValue2 { get; set; }
            public string DVparameterDynamic { get; set; }
            public string DVparameterSubreport { get; set; }
            public string DVparameterMultiple { get; set; }
            public string[] DVparameterValues { get; set; }
        }

        public class Parameters
        {
            public string DFparameterType { get; set; }
            public string DFparameterOptional { get; set; }
            public string DFparameterSource { get; set; }
            public string DFparameterName { get; set; }
            public string DFparameterValue1 { get; set; }
            public string DFparameterValue2 { get; set; }
            public string DFparameterMultiple { get; set; }
            public string DFparameterSubreport { get; set; }
            public string[] DFparameterValues { get; set; }
        }

        /// <summary>
        /// Same member shape as ParameterData under a different prefix.
        /// </summary>
        public class staticParameters
        {
            public string staticParameterType { get; set; }
            public string staticParameterOptional { get; set; }
            public string staticParameterSource { get; set; }
            public string staticParameterName { get; set; }
            public string staticParameterValue1 { get; set; }
            public string staticParameterValue2 { get; set; }
            public string staticParameterSubreport { get; set; }
            public string staticParameterMultiple { get; set; }
            public string[] staticParameterValues { get; set; }
        }

        public class emailValues
        {
            /// <summary>
            /// The only numeric member among these classes; it is 0 until assigned.
            /// </summary>
            public int emailID { get; set; }
            public string emailFrom { get; set; }
            /// <summary>
            /// To, CC and BCC are each one string, and nothing here splits several addresses apart.
            /// </summary>
            public string emailTo { get; set; }
            public string emailCC { get; set; }
            public string emailBCC { get; set; }
            public string emailSubject { get; set; }
            public string emailMessage { get; set; }
        }
        /// <summary>
        /// Private, unlike the other nested classes, and uses public fields rather than properties,
        /// so code that finds members only through properties will not see reportID or reportName.
        /// </summary>
        private class dgvData
        {
            public string reportID;
            public string reportName;
        }
    }
}
