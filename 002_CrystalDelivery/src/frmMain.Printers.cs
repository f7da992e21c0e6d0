/*
 * Makes the local SQL Server Compact PRINTER table match the printers Windows reports as
 * installed. It reads the installed names into a list and loads every stored row into a
 * dictionary. It then sets availability on each stored row and inserts the installed names that
 * have no row; any failure is only logged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing.Printing;
using System.Windows.Forms;
using CrystalDelivery.CrystalDeliveryService;

namespace CrystalDelivery
{
    public partial class frmMain : Form, ICrystalDeliveryProcessCallback
    {
        /// <summary>
        /// Brings the PRINTER table in line with the printers installed on this machine: a new
        /// printer gets a row, a known one keeps its printer_id (PRINTER_JOB points at it) and its
        /// printer_available becomes 1 when installed and 0 when gone.
        /// </summary>
        public void populatePrinters()
        {
            try
            {
                // The names are copied into a list so that each stored row can be checked with
                // Contains against the same snapshot.
                List<string> installedPrinters = new List<string>();
                foreach (string printerName in PrinterSettings.InstalledPrinters)
                {
                    installedPrinters.Add(printerName);
                }

                using (SqlCeConnection con = new SqlCeConnection(Properties.Settings.Default.ConnectionString))
                {
                    con.Open();
                    // The dictionary is keyed by printer_id, so two rows with the same name are
                    // both kept and both updated, and ContainsValue still finds that name, so no
                    // further row is inserted for it.
                    Dictionary<int, string> knownPrinters = new Dictionary<int, string>();
                    SqlCeDataReader rdr = new SqlCeCommand("SELECT printer_id, printer_name FROM PRINTER", con).ExecuteReader();
                    while (rdr.Read())
                    {
                        knownPrinters[Convert.ToInt32(rdr["printer_id"])] = rdr["printer_name"].ToString();
                    }
                    // The reader is closed before the UPDATE and INSERT commands below run on the
                    // same connection.
                    rdr.Close();

                    foreach (KeyValuePair<int, string> printer in knownPrinters)
                    {
                        SqlCeCommand update = new SqlCeCommand("UPDATE PRINTER SET printer_available=@printerAvailable WHERE printer_id=@printerID", con);
                        // The match is an exact, case-sensitive string comparison. For example, a
                        // stored "HP LaserJet" with only "HP Laserjet" installed gets 0, and a new
                        // row is inserted for "HP Laserjet".
                        update.Parameters.AddWithValue("@printerAvailable", installedPrinters.Contains(printer.Value) ? 1 : 0);
                        update.Parameters.AddWithValue("@printerID", printer.Key);
                        update.ExecuteNonQuery();
                    }

                    foreach (string printerName in installedPrinters)
                    {
                        // ContainsValue scans all stored rows for each installed printer.
                        if (!knownPrinters.ContainsValue(printerName))
                        {
                            SqlCeCommand insert = new SqlCeCommand("INSERT INTO PRINTER (printer_name, printer_available) VALUES (@printerName, @printerAvailable)", con);
                            insert.Parameters.AddWithValue("@printerName", printerName);
                            insert.Parameters.AddWithValue("@printerAvailable", 1);
                            insert.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // No transaction wraps the commands, so an error partway through leaves the rows
                // already updated or inserted as they are. The caller gets no sign of the failure.
                Logger.Error("populatePrinters: {0}", ex.Message.ToString());
            }
        }
    }
}
