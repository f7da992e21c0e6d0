/*
 * Applies numbered SQL updates from an XML string to a SQL Server Compact database and records
 * each applied update in a log table, so later runs skip it. Configure must be called first;
 * ProcessUpdates then opens a connection from the stored settings and passes it to Process.
 * Process creates the log table if it is missing, deserializes the XML, and runs each unlogged
 * update's commands in order before writing its log row. Events fire before and after each applied
 * update, and once more when every update was already logged.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using SqlCEHelper.Exceptions;

namespace SqlCEHelper.Updates
{
    public delegate void UpdateAction(object sender, UpdateEventArgs args);

    public class UpdateManager
    {
        public event UpdateAction PerformingUpdate;
        public event UpdateAction PerformedUpdate;
        public event EventHandler DbIsUptoDate;

        private Configuration settings;
        private bool isConfigured;

        /// <summary>
        /// Rejects a null or empty log table name before storing the settings; the connection
        /// string is not checked here.
        /// </summary>
        public void Configure(Configuration configuration)
        {
            if (string.IsNullOrEmpty(configuration.DbUpdatesLogTableName))
            {
                throw new SqlCEHelperException("DbUpdatesLogTableName can not be empty or null string.");
            }

            settings = configuration;
            isConfigured = true;
        }

        public void ProcessUpdates(string xmlData)
        {
            if (!isConfigured)
            {
                throw new SqlCEHelperException("SqlCEHelper has not been configured. Please call Configure first.");   
            }

            using(var connection  = new SqlCeConnection())
            {
                connection.ConnectionString = settings.ConnectionString;
                connection.Open();

                Process(connection, xmlData);
            }
        }
        private  void Process(IDbConnection connection, string xmlData)
        {
            using var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = @"SELECT COUNT(*) AS Expr1 FROM 
                          INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = @table_name)";
            command.Parameters.Add(new SqlCeParameter("@table_name", settings.DbUpdatesLogTableName));

            // COUNT(*) comes back as an int; zero means the log table does not exist yet, so it is
            // created with an identity key, date, update number and comments.
            if ((int)command.ExecuteScalar() == 0)
            {
                command.Parameters.Clear();
                command.CommandText = string.Format(@"CREATE TABLE {0} (ID_PK INT IDENTITY NOT NULL,
                               DATE_APPLIED DATETIME NOT null, UPDATE_NUMBER INT NOT null,
                               COMMENTS NVARCHAR(500) null, primary key (ID_PK) )", settings.DbUpdatesLogTableName);
                command.ExecuteNonQuery();
            }
            // Drops @table_name so it is not carried into the statements that follow.
            command.Parameters.Clear();

            var updates = XmlSerializer.Deserialize<DatabaseUpdates>(xmlData);

            var updateCount = 0;

            foreach (var update in updates.Updates)
            {
                // With log table DbUpdates and Number 3, the text is SELECT COUNT(*) FROM
                // DbUpdates WHERE UPDATE_NUMBER = 3; a zero count means update 3 has not been
                // applied.
                command.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE UPDATE_NUMBER = {1}; ",
                                                  settings.DbUpdatesLogTableName, update.Number);
                if ((int)command.ExecuteScalar() == 0)
                {
                    if (PerformingUpdate != null)
                    {
                        PerformingUpdate(this, new UpdateEventArgs {Update = update});    
                    }

                    // Commands run in list order; the first failing one stops processing, and
                    // because no log row is written, the update is attempted again on the next
                    // call.
                    foreach (var query in update.Commands)
                    {
                        command.CommandText = query;

                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            var sqlCeHelperException = new SqlCEHelperUpdateException("An error occurred while performing database updates.", ex);
                            sqlCeHelperException.ErroredCommand = query;
                            // Key 0 of the exception's Data holds the Update being applied,
                            // alongside the failing command text.
                            sqlCeHelperException.Data.Add(0, update);
                            throw sqlCeHelperException;
                        }
                    }

                    command.CommandText =
                        string.Format(@"INSERT INTO [{0}] 
                        (DATE_APPLIED, UPDATE_NUMBER, COMMENTS) 
                        VALUES (@date_applied, @update_number, @comments)", settings.DbUpdatesLogTableName);
                    // Clearing first drops the three parameters left from the previous applied
                    // update, which would otherwise be added again under the same names.
                    command.Parameters.Clear();
                    command.Parameters.Add(new SqlCeParameter("@date_applied", DateTime.Now));
                    command.Parameters.Add(new SqlCeParameter("@update_number", update.Number));
                    command.Parameters.Add(new SqlCeParameter("@comments", update.Comments));
                    command.ExecuteNonQuery();

                    if (PerformedUpdate != null)
                    {
                        PerformedUpdate(this, new UpdateEventArgs { Update = update });
                    }
                }
                else
                {
                    // Counts updates already in the log; only these, not ones applied in this
                    // call, count toward DbIsUptoDate.
                    updateCount++;
                }
            }

            // Fires only when nothing was applied: with 4 updates all logged, 4 == 4; an empty
            // list gives 0 == 0 and also fires; the event args are null.
            if (DbIsUptoDate != null && updateCount == updates.Updates.Count)
            {
                DbIsUptoDate(this, null);     
            }
        }
    }
}
