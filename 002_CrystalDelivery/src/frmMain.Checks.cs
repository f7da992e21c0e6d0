/*
 * Checks whether a report's saved parameters have values before it runs, and drives the toolbar
 * control that shows and changes the state of the Windows service named "Crystal Delivery
 * Service". checkParameters reads PARAMETER rows, and PARAMETER_VALUE rows for multi-select
 * parameters, from the SQL CE database. It collects the names of required parameters that are
 * blank, then fails with a message and a FAILED status, or passes. checkServiceRunning reads the
 * service state and builds the drop-down menu. The start, stop and restart handlers wired into
 * that menu change the service and rebuild the menu with handlers for the new state.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using CrystalDelivery.CrystalDeliveryService;

namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {
        /// <summary>
        /// Check Report Parameters.
        /// This check goes through parameters that have been added to ensure they are set.
        /// </summary>
        /// <returns>true if yes.</returns>
        public bool checkParameters(int reportID, string myMessage, bool paramsOnView, bool messageBox = true)
        {
            // Any exception while reading the configuration database is logged and passed to
            // ReportLastStatus as a FAILED status, and the method returns false, so callers cannot
            // tell a database error from a blank parameter.
            try
            {
                // Only the exact string "0" turns the check on; any other value returned for
                // AllowBlankParams skips the database entirely and returns true.
                string allowBlankParams = GetSetting("AllowBlankParams");
                if (allowBlankParams == "0")
                {
                    // blankParamCount decides pass or fail, and blankParams lists one name per
                    // line for the message. For example, a required DiscreteValue "StartDate" with
                    // no value and a required RangeValue "Range" with value1 "1" and value2 ""
                    // give "StartDate\nRange\n" and a count of 2.
                    int blankParamCount = 0;
                    string blankParams = "";
                    SqlCeConnection cfgCon = new SqlCeConnection(Properties.Settings.Default.ConnectionString);
                    cfgCon.Open();
                    SqlCeCommand selectCommand = new SqlCeCommand("SELECT * FROM PARAMETER WHERE report_id=@reportID", cfgCon);
                    selectCommand.Parameters.AddWithValue("@reportID", reportID);
                    SqlCeDataReader myReader = selectCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        string parameterID = myReader["parameter_id"].ToString();
                        string parameterType = myReader["parameter_type"].ToString();
                        string parameterValueType = myReader["parameter_value_type"].ToString();
                        string parameterName = myReader["parameter_name"].ToString();
                        string parameterValue1 = myReader["parameter_value1"].ToString();
                        string parameterValue2 = myReader["parameter_value2"].ToString();
                        // Only "1" marks a parameter as optional. Any other stored value,
                        // including an empty one, makes it required.
                        string parameterOptional = myReader["parameter_optional"].ToString();
                        string parameterOptionalNiceName = parameterOptional == "1" ? "Yes" : "No";
                        string parameterValueAllow = myReader["parameter_allow_multiple"].ToString();
                        List<string> myListOfParametersFromDB = new List<string>();
                        //
                        // Here we might have multiple selections we need to look at in another table
                        //
                        if (parameterValueAllow == "1") 
                        {
                            SqlCeCommand selectCommand2 = new SqlCeCommand("SELECT parameter_value FROM PARAMETER_VALUE WHERE report_id=@reportID AND parameter_id=@parameterID", cfgCon);
                            selectCommand2.Parameters.AddWithValue("@reportID", reportID);
                            selectCommand2.Parameters.AddWithValue("@parameterID", parameterID);
                            // The second reader runs on the same open connection while the outer
                            // reader is still positioned on the current PARAMETER row. It is
                            // closed before the outer loop moves on.
                            SqlCeDataReader myReader2 = selectCommand2.ExecuteReader();
                            while (myReader2.Read())
                            {
                                string parameterValueFromDB = myReader2["parameter_value"].ToString();
                                myListOfParametersFromDB.Add(parameterValueFromDB);
                            }
                            myReader2.Close();

                            if (parameterOptionalNiceName == "No" )
                            {
                                // A required multi-select parameter counts as blank only when it
                                // has no stored rows. A single row holding an empty string still
                                // counts as set.
                                if (myListOfParametersFromDB.Count == 0)
                                {
                                    blankParams += parameterName + "\n";
                                    blankParamCount += 1;
                                }
                            }                        
                        }
                        //
                        // Here we only have 1 value to worry about
                        //
                        else 
                        {
                            // Single-value parameters are checked only when their type is
                            // "DiscreteValue" or "RangeValue". A parameter of any other type is
                            // never counted as blank.
                            if (parameterType == "DiscreteValue")
                            {
                                if (parameterOptionalNiceName == "No")
                                {
                                    if (string.IsNullOrWhiteSpace(parameterValue1))
                                    {
                                        blankParams += parameterName + "\n";
                                        blankParamCount += 1;
                                    }                                  
                                }                               
                            }
                            else if (parameterType == "RangeValue")
                            {
                                if (parameterOptionalNiceName == "No")
                                {
                                    // A range needs both ends. Either bound being empty or
                                    // whitespace marks the whole parameter blank.
                                    if (string.IsNullOrWhiteSpace(parameterValue1) || string.IsNullOrWhiteSpace(parameterValue2))
                                    {
                                        blankParams += parameterName + "\n";
                                        blankParamCount += 1;
                                    }
                                }                                
                            }
                        }
                    }
                    // CLOSE THE CONNECTION BEFORE OPENING A NEW ONE
                    cfgCon.Close();
                    // When the caller says the parameters come from the view (paramsOnView true),
                    // blanks only fail the check if the useParametersForView checkbox is ticked.
                    // With the box unticked, this block and the next are both skipped and the
                    // method returns true despite blank parameters.
                    if (blankParamCount > 0 && useParametersForView.Checked)
                    {
                        if (paramsOnView)
                        {
                            string myResponse = "You must have a value set for these parameter(s): \n" + blankParams + "\nDouble-click the report and set the values on the \"Parameters\" tab.";
                            if (messageBox)
                            {
                                MessageBox.Show(myResponse, myMessage);
                            }                         
                            // Newlines are replaced with spaces so the stored status text stays on
                            // one line, unlike the message box text.
                            ReportLastStatus(reportID, "FAILED", myResponse.Replace("\n", " "));
                            return false;
                        }
                    }
                    // When parameters do not come from the view, any blank required parameter
                    // fails the check whatever the checkbox state.
                    if (blankParamCount > 0 && !paramsOnView)
                    {
                        string myResponse = "You must have a value set for these parameter(s): \n" + blankParams + "\nDouble-click the report and set the values on the \"Parameters\" tab.";
                        if (messageBox)
                        {
                            MessageBox.Show(myResponse, myMessage);
                        }                     
                        ReportLastStatus(reportID, "FAILED", myResponse.Replace("\n", " "));
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }                
            }
            catch (Exception ex)
            {
                Logger.Error("checkParameters: {0}", ex.Message.ToString());
                ReportLastStatus(reportID, "FAILED", ex.Message.ToString());
                return false;
            }
        }


        /// <summary>
        /// Stops the service only when it is Running. WaitForStatus has no timeout here, so the UI
        /// thread blocks until the service reports Stopped. The menu is then rebuilt with a single
        /// "Start Scheduler" item.
        /// </summary>
        private void stopService_Click(object sender, EventArgs e)
        {
            ServiceController sc = new ServiceController("Crystal Delivery Service");
            if (sc.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    toolStripDropDownServiceStatus.Image = Properties.Resources.redcircle;
                    toolStripDropDownServiceStatus.Text = "Schedule Service Stopped";
                    ToolStripItem subItem1 = new ToolStripMenuItem();
                    subItem1.Text = ("Start Scheduler");
                    subItem1.Click += new EventHandler(startService_Click);
                    // The menu is cleared before the new item is added, so items wired to the old
                    // state's handlers do not linger.
                    toolStripDropDownServiceStatus.DropDownItems.Clear();
                    toolStripDropDownServiceStatus.DropDownItems.Add(subItem1);
                }
                catch (System.InvalidOperationException ex)
                {
                    Logger.Error("stopService_Click: {0}", ex.Message.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Error("stopService_Click: {0}", ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Starts the service only when it is Stopped, blocking the UI thread with no timeout until
        /// it reports Running. The menu is then rebuilt so Restart appears above Stop, the same
        /// order checkServiceRunning uses.
        /// </summary>
        private void startService_Click(object sender, EventArgs e)
        {
            ServiceController sc = new ServiceController("Crystal Delivery Service");
            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                try
                {
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                    toolStripDropDownServiceStatus.Image = Properties.Resources.greencircle;
                    toolStripDropDownServiceStatus.Text = "Schedule Service Running";
                    ToolStripItem subItem2 = new ToolStripMenuItem();
                    ToolStripItem subItem3 = new ToolStripMenuItem();
                    subItem2.Text = ("Stop Scheduler");
                    subItem2.Click += new EventHandler(stopService_Click);

                    subItem3.Text = ("Restart Scheduler");
                    subItem3.Click += new EventHandler(restartService_Click);
                    toolStripDropDownServiceStatus.DropDownItems.Clear();
                    toolStripDropDownServiceStatus.DropDownItems.Add(subItem3);
                    toolStripDropDownServiceStatus.DropDownItems.Add(subItem2);
                }
                catch (System.InvalidOperationException ex)
                {
                    Logger.Error("startService_Click: {0}", ex.Message.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Error("startService_Click: {0}", ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Restart is offered only while Running. The stop phase waits at most 30000 ms. If the
        /// service is not Stopped by then, WaitForStatus throws a
        /// System.ServiceProcess.TimeoutException, which falls to the general catch and shows the
        /// "took too long" message. The start phase waits with no limit.
        /// </summary>
        private void restartService_Click(object sender, EventArgs e)
        {
            ServiceController sc = new ServiceController("Crystal Delivery Service");
            if (sc.Status == ServiceControllerStatus.Running)
            {
                try
                {
                    int millisec1 = Environment.TickCount;
                    TimeSpan timeout = TimeSpan.FromMilliseconds(30000);
                    sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    // The icon and text are set to the stopped state between the two phases.
                    // Because this code runs on the UI thread, the change may not be painted
                    // before the start phase.
                    toolStripDropDownServiceStatus.Image = Properties.Resources.redcircle;
                    toolStripDropDownServiceStatus.Text = "Schedule Service Stopped";
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                    toolStripDropDownServiceStatus.Image = Properties.Resources.greencircle;
                    toolStripDropDownServiceStatus.Text = "Schedule Service Running";
                    ToolStripItem subItem2 = new ToolStripMenuItem();
                    ToolStripItem subItem3 = new ToolStripMenuItem();
                    subItem2.Text = ("Stop Scheduler");
                    subItem2.Click += new EventHandler(stopService_Click);

                    subItem3.Text = ("Restart Scheduler");
                    subItem3.Click += new EventHandler(restartService_Click);
                    toolStripDropDownServiceStatus.DropDownItems.Clear();
                    toolStripDropDownServiceStatus.DropDownItems.Add(subItem3);
                    toolStripDropDownServiceStatus.DropDownItems.Add(subItem2);
                }
                catch (System.InvalidOperationException ex)
                {
                    Logger.Error("restartService_Click: {0}", ex.Message.ToString());
                }
                catch (Exception ex)
                {
                    Logger.Error("restartService_Click: {0}", ex.Message.ToString());
                    MessageBox.Show("Service took too long to restart.  Please restart via Windows Services.");
                }
            }
        }

        /// <summary>
        /// Returns a status text and, for the Running and Stopped states only, sets the toolbar
        /// icon, text, visibility and menu items. For Paused, pending or other states it returns
        /// text without touching the toolbar, so a previous icon and menu stay in place.
        /// </summary>
        public string checkServiceRunning()
        {
            try
            {
                // Checks first that the service is installed, because reading Status on a
                // ServiceController for a service that does not exist throws. The match on the
                // service name is exact and case-sensitive.
                bool isPresent = ServiceController.GetServices().Any(s => s.ServiceName == "Crystal Delivery Service");

                if (isPresent)
                {
                    Logger.Debug("CLIENT: SERVICE FOUND");
                    ServiceController sc = new ServiceController("Crystal Delivery Service");
                    // Three items are created up front. Only the ones the matching case needs are
                    // wired up and added, and the rest are discarded.
                    ToolStripItem subItem1 = new ToolStripMenuItem();
                    ToolStripItem subItem2 = new ToolStripMenuItem();
                    ToolStripItem subItem3 = new ToolStripMenuItem();
                    switch (sc.Status)
                    {
                        case ServiceControllerStatus.Running:
                            toolStripDropDownServiceStatus.Image = Properties.Resources.greencircle;
                            toolStripDropDownServiceStatus.Text = "Schedule Service Running";
                            toolStripDropDownServiceStatus.Visible = true;
                            subItem1.Text = ("Stop Scheduler");
                            subItem1.Click += new EventHandler(stopService_Click);

                            subItem2.Text = ("Restart Scheduler");
                            subItem2.Click += new EventHandler(restartService_Click);
                            toolStripDropDownServiceStatus.DropDownItems.Clear();
                            // Restart is added before Stop, so it is the first entry in the
                            // drop-down.
                            toolStripDropDownServiceStatus.DropDownItems.Add(subItem2);
                            toolStripDropDownServiceStatus.DropDownItems.Add(subItem1);
                            Logger.Debug("CLIENT: SERVICE IS RUNNING");
                            return "Schedule Service Running";
                        case ServiceControllerStatus.Stopped:
                            toolStripDropDownServiceStatus.Image = Properties.Resources.redcircle;
                            subItem3.Text = ("Start Scheduler");
                            subItem3.Click += new EventHandler(startService_Click);
                            toolStripDropDownServiceStatus.DropDownItems.Clear();
                            toolStripDropDownServiceStatus.DropDownItems.Add(subItem3);
                            toolStripDropDownServiceStatus.Text = "Schedule Service Stopped";
                            toolStripDropDownServiceStatus.Visible = true;
                            return "Schedule Service Stopped";
                        case ServiceControllerStatus.Paused:
                            return "Schedule Service Paused";
                        case ServiceControllerStatus.StopPending:
                            return "Schedule Service Stopping";
                        case ServiceControllerStatus.StartPending:
                            return "Schedule Service Starting";
                        // Covers ContinuePending, PausePending and any other state not listed
                        // above.
                        default:
                            return "Status Changing";
                    }
                }
                else
                {
                    Logger.Debug("CLIENT: SERVICE NOT FOUND");
                    return "Not Found";
                }
            }
            catch (Exception ex)
            {
                // Errors here, for example from enumerating services, are logged at Debug level
                // rather than Error, and the caller only gets the "Problem with Service" text.
                Logger.Debug("checkServiceRunning: {0}", ex.Message.ToString());
                return "Problem with Service";
            }
        }
    }
}
