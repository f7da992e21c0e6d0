using System;
using System.Collections.Specialized;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Net.Mail;
using System.ServiceProcess;
using System.Windows.Forms;
using CrystalDelivery.CrystalDeliveryService;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Microsoft.Win32;
using NCrontab.Advanced;
using NLog;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Matchers;

namespace CrystalDelivery
{
	public partial class frmMain : Form, ICrystalDeliveryProcessCallback
	{
		public void copyReport(int reportID, int num)
		{
			try
			{
				//Prevent free from going above three.
				if (getVersion == "Free" && (this.gridView1.RowCount + num) > 3)
				{
					MessageBox.Show(@"This free version is limited to 3 reports.  Remove the additional reports and restart the program.  Please consider buying the unlimited reports version.", @"Crystal Delivery");
					return;
				}

				//Get our scheduler
				IScheduler localScheduler = new StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
				var props = new NameValueCollection();
				props["quartz.jobStore.misfireThreshold"] = "5000";
				props["quartz.scheduler.makeSchedulerThreadDaemon"] = "true";

				// This scheduler replaces the one fetched just above and is built with the
				// properties given here. The misfire threshold is 5000 ms, and daemon threads do
				// not keep the process alive on exit.
				localScheduler = new StdSchedulerFactory(props).GetScheduler().GetAwaiter().GetResult();
				// The export job listener is attached to every job group, so jobs in any group
				// reach it.
				localScheduler.ListenerManager.AddJobListener(new ExportJob(),GroupMatcher<JobKey>.AnyGroup());

				//Open database connection
				var cn = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
				cn.Open();

				//Open parent original report's details
				var comm = new SqlCeCommand("SELECT TOP(1) * FROM REPORT WHERE report_id=@reportID", cn);
				comm.Parameters.AddWithValue("@reportID", reportID);
				var reader = comm.ExecuteReader();
				// Only the first row is read. This reader stays open for the whole loop, so every
				// copy takes the same source values.
				reader.Read();

				//Loop through to create the copies
				for (var x = 0; x < num; x++)
				{
					//create a new report entry
					var commReport = new SqlCeCommand("INSERT INTO REPORT (report_name, report_description, report_source_file, report_allow_export, report_cron_format, report_export_minute, report_export_hour, report_export_dayofmonth, report_export_month, report_export_dayofweek, md5filehash) VALUES (@reportName, @reportDesc, @reportSrc, @reportExport, @reportCron, @reportExpMin, @reportExpHr, @reportExpDom, @reportExpMon, @reportExpDow, @md5Hash)", cn);
					commReport.Parameters.AddWithValue("@reportName", reader["report_name"].ToString());
					commReport.Parameters.AddWithValue("@reportDesc", reader["report_description"].ToString());
					commReport.Parameters.AddWithValue("@reportSrc", reader["report_source_file"].ToString());

					if (string.IsNullOrEmpty(reader["report_allow_export"].ToString()))
					{
						commReport.Parameters.AddWithValue("@reportExport", DBNull.Value);
					}
					else
					{
						commReport.Parameters.AddWithValue("@reportExport", 0);
					}

					commReport.Parameters.AddWithValue("@reportCron", reader["report_cron_format"].ToString());
					commReport.Parameters.AddWithValue("@reportExpMin", reader["report_export_minute"].ToString());
					commReport.Parameters.AddWithValue("@reportExpHr", reader["report_export_hour"].ToString());
					commReport.Parameters.AddWithValue("@reportExpDom", reader["report_export_dayofmonth"].ToString());
					commReport.Parameters.AddWithValue("@reportExpMon", reader["report_export_month"].ToString());
					commReport.Parameters.AddWithValue("@reportExpDow", reader["report_export_dayofweek"].ToString());
					commReport.Parameters.AddWithValue("@md5Hash", reader["md5filehash"].ToString());

					//execute and create
					commReport.ExecuteNonQuery();

					//grab the new report id from the database handler
					commReport.CommandText = "SELECT @@IDENTITY";

					// SELECT @@IDENTITY runs on the same connection right after the insert, so it
					// returns the report_id just generated. Every child row below is keyed to this
					// value.
					var newReportID = Convert.ToInt32(commReport.ExecuteScalar());

					//Now to change the scheduled delivery if it is enabled
					if (getVersion == version)
					{
						string cron = "";

						var name = reader["report_name"].ToString();
						var desc = reader["report_description"].ToString();
						var report = reader["report_source_file"].ToString();

						// If report_allow_export is empty or not a number, exportAllow stays 0.
						int.TryParse(reader["report_allow_export"].ToString(),out var exportAllow);

						var format = reader["report_cron_format"].ToString();
						var last = reader["report_last_run"].ToString();
						var minute = reader["report_export_minute"].ToString();
						var hour = reader["report_export_hour"].ToString();
						var day = reader["report_export_dayofmonth"].ToString();
						var month = reader["report_export_month"].ToString();
						var dayOfWeek = reader["report_export_dayofweek"].ToString();

						//Clause prevents errors if user doesn't use anything but Run once or export.
						if(format != "")
						{
							cron = format;
						}
						else if(minute != "" && hour != "" && day != "" && month != "" && dayOfWeek != "") 
						{
                            cron = getCron(minute, hour, day, month, dayOfWeek);
                        }
                        else
						{
							cron = "";
                        }

						if (cron != "")
						{
							// The job is registered under the new report id, so each copy gets its
							// own schedule, separate from the source report.
							client.ServiceRescheduleScheduleJob(newReportID, name, desc, report, exportAllow, cron);
						}
					}

					//Find the matching report id reportID
					var connectionsCommand = new SqlCeCommand("SELECT * FROM CONNECTION WHERE report_id=@reportID", cn);
					// Child rows are always read from the source reportID and written under
					// newReportID. Each copy therefore gets its own set and does not share rows
					// with the source.
					connectionsCommand.Parameters.AddWithValue("@reportID", reportID);
					var connectionsReader = connectionsCommand.ExecuteReader();

					//If a record is returned record
					while (connectionsReader.Read())
					{
						//Connection table requires that we get the new report id so that datatable handles the new ids properly
						var copyConnection = new SqlCeCommand("INSERT INTO CONNECTION (report_id, connection_db, connection_server, connection_username, connection_password, connection_integratedsecurity) VALUES (@newReportID, @connectionDB, @connectionServer, @connectionUser, @connectionPass, @connectionSec)", cn);

						copyConnection.Parameters.AddWithValue("@newReportID", newReportID);
						copyConnection.Parameters.AddWithValue("@connectionDB", connectionsReader["connection_db"].ToString());
						copyConnection.Parameters.AddWithValue("@connectionServer", connectionsReader["connection_server"].ToString());
						copyConnection.Parameters.AddWithValue("@connectionUser", connectionsReader["connection_username"].ToString());
						copyConnection.Parameters.AddWithValue("@connectionPass", connectionsReader["connection_password"].ToString());
						// Convert.ToInt32 throws on a DBNull value here, which ends the whole copy
						// run in the catch below.
						copyConnection.Parameters.AddWithValue("@connectionSec", Convert.ToInt32(connectionsReader["connection_integratedsecurity"]));

						copyConnection.ExecuteNonQuery();
					}

					//Find the matching report id reportID
					var dataCommand = new SqlCeCommand("SELECT * FROM DATA WHERE report_id=@reportID", cn);
					dataCommand.Parameters.AddWithValue("@reportID", reportID);
					var dataReader = dataCommand.ExecuteReader();

					//If a record is returned record
					while (dataReader.Read())
					{
						//Data set table requires that we get the dataID from the original entry to copy its fields.
						var dataID = Convert.ToInt32(dataReader["data_id"]);

						//Data table requires that we get the new report id so that datatable handles the new ids properly
						var copyData = new SqlCeCommand("INSERT INTO DATA (report_id, data_dsn_localglobal, data_dsn_groupname, data_dsn_datasource, data_dsn_username, data_dsn_password, data_dsn_integratedsecurity, data_dsn_query) VALUES (@newReportID, @dataDsnLocalglobal, @dataDsnGroupname, @dataDsnDatasource, @dataDsnUsername, @dataDsnPassword, @dataDsnIntegratedsecurity, @dataDsnQuery)", cn);

						copyData.Parameters.AddWithValue("@newReportID", newReportID);
						copyData.Parameters.AddWithValue("@dataDsnLocalglobal", dataReader["data_dsn_localglobal"].ToString());
						copyData.Parameters.AddWithValue("@dataDsnGroupname", dataReader["data_dsn_groupname"].ToString());
						copyData.Parameters.AddWithValue("@dataDsnDatasource", dataReader["data_dsn_datasource"].ToString());
						copyData.Parameters.AddWithValue("@dataDsnUsername", dataReader["data_dsn_username"].ToString());
						copyData.Parameters.AddWithValue("@dataDsnPassword", dataReader["data_dsn_password"].ToString());
						copyData.Parameters.AddWithValue("@dataDsnIntegratedsecurity", dataReader["data_dsn_integratedsecurity"] ?? DBNull.Value);
						copyData.Parameters.AddWithValue("@dataDsnQuery", dataReader["data_dsn_query"].ToString());

						copyData.ExecuteNonQuery();

						//grab the new data id from the database handler
						copyData.CommandText = "SELECT @@IDENTITY";

						// The new data id links the copied fields to the copied data set rather
						// than the source one.
						var newDataID = Convert.ToInt32(copyData.ExecuteScalar());

						//Find the matching data id and report id
						var fieldsCommand = new SqlCeCommand("SELECT * FROM DATA_FIELD WHERE data_id=@dataID AND report_id=@reportID", cn);
						fieldsCommand.Parameters.AddWithValue("@dataID", dataID);
						fieldsCommand.Parameters.AddWithValue("@reportID", reportID);
						var fieldReader = fieldsCommand.ExecuteReader();

						//If a record is returned record
						while (fieldReader.Read())
						{
							//Data Field table requires that we get the new data id so that datatable handles the new ids properly
							var copyData_Field = new SqlCeCommand("INSERT INTO DATA_FIELD (data_id, report_id, data_field_name) VALUES (@newDataID, @newReportID, @dataFieldName)", cn);

							copyData_Field.Parameters.AddWithValue("@newDataID", newDataID);
							copyData_Field.Parameters.AddWithValue("@newReportID", newReportID);
							copyData_Field.Parameters.AddWithValue("@dataFieldName", fieldReader["data_field_name"].ToString());

							copyData_Field.ExecuteNonQuery();
						}
					}

					//Find the matching report id reportID
					var parametersCommand = new SqlCeCommand("SELECT * FROM PARAMETER WHERE report_id=@reportID", cn);
					parametersCommand.Parameters.AddWithValue("@reportID", reportID);
					var parametersReader = parametersCommand.ExecuteReader();

					//If a record is returned record
					while (parametersReader.Read())
					{
						//Parameter table requires that we get the parameterID from the original entry to copy its defaults.
						var parameterID = Convert.ToInt32(parametersReader["parameter_id"]);

						// A missing or non-numeric parameter_optional value is stored as 0.
						int.TryParse(parametersReader["parameter_optional"].ToString(), out var parameterOptional);

						var copyParam = new SqlCeCommand("INSERT INTO PARAMETER (report_id, parameter_type, parameter_value_type, parameter_name, parameter_value1, parameter_value2, parameter_optional, parameter_source, parameter_allow_multiple,parameter_report_name, parameter_allow_custom, parameter_edit_mask, parameter_min_start, parameter_max_end, parameter_allow_discrete,parameter_allow_range) VALUES (@newReportID, @parameterType, @parameterValueType, @parameterName, @parameterValue1, @parameterValue2, @parameterOptional, @parameterSource, @parameterMultiple,@parameterReportName, @parameterAllowCustom, @parameterEditMask, @parameterMinStart, @parameterMaxEnd, @parameterAllowDiscrete, @parameterAllowRange)", cn);

						copyParam.Parameters.AddWithValue("@newReportID", newReportID);
						copyParam.Parameters.AddWithValue("@parameterType", parametersReader["parameter_type"].ToString());
						copyParam.Parameters.AddWithValue("@parameterValueType", parametersReader["parameter_value_type"].ToString());
						copyParam.Parameters.AddWithValue("@parameterName", parametersReader["parameter_name"].ToString());
						copyParam.Parameters.AddWithValue("@parameterValue1", parametersReader["parameter_value1"].ToString());
						copyParam.Parameters.AddWithValue("@parameterValue2", parametersReader["parameter_value2"].ToString());
						copyParam.Parameters.AddWithValue("@parameterOptional", parameterOptional);
						copyParam.Parameters.AddWithValue("@parameterSource", parametersReader["parameter_source"].ToString());
						copyParam.Parameters.AddWithValue("@parameterMultiple", parametersReader["parameter_allow_multiple"] ?? DBNull.Value);
						copyParam.Parameters.AddWithValue("@parameterReportName", parametersReader["parameter_report_name"].ToString());
						copyParam.Parameters.AddWithValue("@parameterAllowCustom", parametersReader["parameter_allow_custom"] ?? DBNull.Value);
						copyParam.Parameters.AddWithValue("@parameterEditMask", parametersReader["parameter_edit_mask"].ToString());
						copyParam.Parameters.AddWithValue("@parameterMinStart", parametersReader["parameter_min_start"].ToString());
						copyParam.Parameters.AddWithValue("@parameterMaxEnd", parametersReader["parameter_max_end"].ToString());
						copyParam.Parameters.AddWithValue("@parameterAllowDiscrete", parametersReader["parameter_allow_discrete"] ?? DBNull.Value);
						copyParam.Parameters.AddWithValue("@parameterAllowRange", parametersReader["parameter_allow_range"] ?? DBNull.Value);

						copyParam.ExecuteNonQuery();

						//grab the new parameter id from the database handler
						copyParam.CommandText = "SELECT @@IDENTITY";

						// The new parameter id links the copied defaults to the copied parameter.
						var newParameterID = Convert.ToInt32(copyParam.ExecuteScalar());

						//Find the matching parameter id and report id
						var defaultComm = new SqlCeCommand("SELECT * FROM PARAMETER_DEFAULT WHERE parameter_id=@parameterID AND report_id=@reportID", cn);
						defaultComm.Parameters.AddWithValue("@parameterID", parameterID);
						defaultComm.Parameters.AddWithValue("@reportID", reportID);
						var defaultParamReader = defaultComm.ExecuteReader();

						//If a record is returned record
						while (defaultParamReader.Read())
						{
							//Data table requires that we get the new report id so that datatable handles the new ids properly
							var copyDefault = new SqlCeCommand("INSERT INTO PARAMETER_DEFAULT (parameter_id, report_id, parameter_default_value, parameter_default_batch) VALUES (@newParameterID, @newReportID, @parameterDefaultValue, @parameterDefaultBatch)", cn);

							copyDefault.Parameters.AddWithValue("@newParameterID", newParameterID);
							copyDefault.Parameters.AddWithValue("@newReportID", newReportID);
							copyDefault.Parameters.AddWithValue("@parameterDefaultValue", defaultParamReader["parameter_default_value"].ToString());
							copyDefault.Parameters.AddWithValue("@parameterDefaultBatch", defaultParamReader["parameter_default_batch"] ?? DBNull.Value);

							copyDefault.ExecuteNonQuery();
						}
					}

					//Find the matching report id reportID
					var exportsCommand = new SqlCeCommand("SELECT * FROM EXPORT_DIRECTORY WHERE report_id=@reportID", cn);
					exportsCommand.Parameters.AddWithValue("@reportID", reportID);
					var exportsReader = exportsCommand.ExecuteReader();

					//If a record is returned record
					while (exportsReader.Read())
					{
						//Export directory table requires that we get the new report id so that datatable handles the new ids properly
						var copyExports = new SqlCeCommand("INSERT INTO EXPORT_DIRECTORY (report_id, export_directory_path, export_allow_email, export_file_type, file_server_id) VALUES (@newReportID, @exportDirectory, @exportAllowEmail, @exportFileType, @exportFileServer)", cn);

						copyExports.Parameters.AddWithValue("@newReportID", newReportID);
						copyExports.Parameters.AddWithValue("@exportDirectory", exportsReader["export_directory_path"].ToString());
						copyExports.Parameters.AddWithValue("@exportAllowEmail", Convert.ToInt32(exportsReader["export_allow_email"].ToString()));
						copyExports.Parameters.AddWithValue("@exportFileType", exportsReader["export_file_type"].ToString());
						copyExports.Parameters.AddWithValue("@exportFileServer", exportsReader["file_server_id"] ?? DBNull.Value);

						copyExports.ExecuteNonQuery();

						//grab the new directory id from the database handler
						copyExports.CommandText = "SELECT @@IDENTITY";

						// Export options are keyed to this new directory id as well as to the new
						// report id.
						var newExportDirectoryID = Convert.ToInt32(copyExports.ExecuteScalar());

						// Options are selected by the source directory, so each PDF directory copy
						// receives that directory's option rows, and other file types receive none.
						var exportsOptionCommand = new SqlCeCommand("SELECT * FROM EXPORT_OPTION WHERE export_directory_id=@directoryID", cn);
						exportsOptionCommand.Parameters.AddWithValue("@directoryID", exportsReader["export_directory_id"]);
						var exportsOptionReader = exportsOptionCommand.ExecuteReader();

						//If a record is returned record
						while (exportsOptionReader.Read())
						{
							//Data table requires that we get the new report id so that datatable handles the new ids properly
							if (exportsReader["export_file_type"].ToString() == "PDF")
							{
								var copyExportOption = new SqlCeCommand("INSERT INTO EXPORT_OPTION (report_id, export_directory_id, export_option_type, export_option_item, export_option_value) VALUES (@newReportID, @exportDirectoryID, @exportOptionType, @exportOptionItem, @exportOptionValue)", cn);

								copyExportOption.Parameters.AddWithValue("@newReportID", newReportID);
								copyExportOption.Parameters.AddWithValue("@exportDirectoryID", newExportDirectoryID);
								copyExportOption.Parameters.AddWithValue("@exportOptionType", exportsOptionReader["export_option_type"].ToString());
								copyExportOption.Parameters.AddWithValue("@exportOptionItem", exportsOptionReader["export_option_item"].ToString());
								copyExportOption.Parameters.AddWithValue("@exportOptionValue", exportsOptionReader["export_option_value"].ToString());

								copyExportOption.ExecuteNonQuery();
							}
						}
					}

					//Find the matching report id reportID
					var printerCommand = new SqlCeCommand("SELECT * FROM PRINTER_JOB WHERE report_id=@reportID", cn);
					printerCommand.Parameters.AddWithValue("@reportID", reportID);
					var printerReader = printerCommand.ExecuteReader();

					//If a record is returned record
					while (printerReader.Read())
					{
						//Printer job table requires that we get the new report id so that datatable handles the new ids properly
						var copyPrinterJob = new SqlCeCommand("INSERT INTO PRINTER_JOB (printer_id, report_id, printer_job_copies, printer_job_orientation, printer_job_collate) VALUES (@printerID, @newReportID, @copies, @orientation, @collate)", cn);

						// printer_id is copied unchanged, so the copy points to the same printer
						// as the source.
						copyPrinterJob.Parameters.AddWithValue("@printerID", printerReader["printer_id"]);
						copyPrinterJob.Parameters.AddWithValue("@newReportID", newReportID);
						// Copies and collate are parsed from text, so an empty value throws and
						// ends the run.
						copyPrinterJob.Parameters.AddWithValue("@copies", Convert.ToInt32(printerReader["printer_job_copies"].ToString()));
						copyPrinterJob.Parameters.AddWithValue("@orientation", printerReader["printer_job_orientation"].ToString());
						copyPrinterJob.Parameters.AddWithValue("@collate", Convert.ToInt32(printerReader["printer_job_collate"].ToString()));

						copyPrinterJob.ExecuteNonQuery();
					}

					//Find the matching report id reportID
					var emailCommand = new SqlCeCommand("SELECT * FROM EMAIL WHERE report_id=@reportID", cn);
					emailCommand.Parameters.AddWithValue("@reportID", reportID);
					var emailReader = emailCommand.ExecuteReader();

					//If a record is returned record
					while (emailReader.Read())
					{
						//Email table requires that we get the new report id so that datatable handles the new ids properly
						var copyEmail = new SqlCeCommand("INSERT INTO EMAIL (report_id, email_name, email_from, email_to, email_cc, email_bcc, email_subject, email_message) VALUES (@newReportID, @emailName, @emailFrom, @emailTo, @emailCC, @emailBCC, @emailSubject, @emailMessage)", cn);

						copyEmail.Parameters.AddWithValue("@newReportID", newReportID);
						copyEmail.Parameters.AddWithValue("@emailName", emailReader["email_name"].ToString());
						copyEmail.Parameters.AddWithValue("@emailFrom", emailReader["email_from"].ToString());
						copyEmail.Parameters.AddWithValue("@emailTo", emailReader["email_to"].ToString());
						copyEmail.Parameters.AddWithValue("@emailCC", emailReader["email_cc"].ToString());
						copyEmail.Parameters.AddWithValue("@emailBCC", emailReader["email_bcc"].ToString());
						copyEmail.Parameters.AddWithValue("@emailSubject", emailReader["email_subject"].ToString());
						copyEmail.Parameters.AddWithValue("@emailMessage", emailReader["email_message"].ToString());

						copyEmail.ExecuteNonQuery();
					}

					// "Not Set" is only shown in the grid; the database keeps the empty
					// description that was copied.
					var reportDesc = "";

					//Check to see if the description is null, if it is replace with not set
					if (reader["report_description"].ToString() == "")
					{
						reportDesc = "Not Set";
					}
					else
					{
						reportDesc = reader["report_description"].ToString();
					}

					//Build the schedule interval text shown in the grid.
					var exportInterval = getCronFormat(reader["report_cron_format"].ToString(), reader["report_export_minute"].ToString(), reader["report_export_hour"].ToString(), reader["report_export_dayofmonth"].ToString(), reader["report_export_month"].ToString(), reader["report_export_dayofweek"].ToString());

					//Time to add to the list and update the grid
					gridView1.AddNewRow();

					// After AddNewRow the focused row is the new row, so all cell values below go
					// to it.
					var rowHandle = gridView1.FocusedRowHandle;

					//Hide the new item row
					gridView1.OptionsView.NewItemRowPosition = NewItemRowPosition.None;

					//Set data column
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_id"], newReportID);
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_name"], reader["report_name"].ToString());
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_description"], reportDesc);
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["exportInterval"], exportInterval);
					// Copies are listed as disabled and never run, whatever the state of the
					// source report.
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["IsEnabled"], false);
					gridView1.SetRowCellValue(rowHandle, gridView1.Columns["report_last_run"], null);

					//Update the the grid's current row
					gridView1.UpdateCurrentRow();
				}
				//Concludes the copy report section
				cn.Close();
			}
			catch (Exception ex)
			{
				// Any exception stops the remaining copies. Reports and child rows already
				// inserted stay in the database and are not rolled back.
				MessageBox.Show(@"copyReport: " + ex);
				Logger.Error("copyReport: {0}", ex.Message);
			}
		}

		#region User events

		private void singleCopyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// One copy is made for each selected report.
				var copyNum = 1;

				int reportID;

				//Retrieve the selected row RowHandle
				var selectedRows = gridView1.GetSelectedRows();

				foreach (var rowHandle in selectedRows)
				{
					// Negative row handles belong to grid rows that are not data rows, such as
					// group rows, and they carry no report_id.
					if (rowHandle >= 0)
					{
						// If the report_id cannot be parsed, reportID is 0 and the copy is looked
						// up by that id.
						int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out reportID);

						//Call function to copy our report
						copyReport(reportID, copyNum);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures here are logged at debug level only and are not shown to the user.
				Logger.Debug("singleCopyToolStripMenuItem_Click: {0}", ex.Message);
			}
		}

		private void multipleCopyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				int reportID;

				//Retrieve the selected row RowHandle
				var selectedRows = gridView1.GetSelectedRows();

				foreach (var rowHandle in selectedRows)
				{
					if (rowHandle >= 0)
					{
						int.TryParse(gridView1.GetRowCellValue(rowHandle, gridView1.Columns["report_id"]).ToString(), out reportID);

						//Ask how many copies of the report to make
						var Frm = new frmCopy(this,reportID){StartPosition = FormStartPosition.CenterParent};

						// A modal dialog opens for each selected report, so several selected rows
						// mean several dialogs in turn.
						Frm.ShowDialog(this);
					}
				}
			}
			catch (Exception ex)
			{
				// Only the message is logged; the user is not shown this error.
				Logger.Error("multipleCopyToolStripMenuItem_Click: {0}", ex.Message);
			}
		}

		private void registerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var uf = new frmLicensing();
			// The licensing form is shown without an owner window.
			uf.ShowDialog();
		}
		#endregion
	}
}
