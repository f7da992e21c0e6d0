/*
 * Lists the machine's ODBC data sources by calling odbc32.dll directly and returns each as a
 * DataSourceName holding the source name and its driver description. ListODBCsources allocates an
 * ODBC environment handle, fetches the first system DSN and then the next ones until a call stops
 * returning success, and frees the handle. GetSchema returns a connection's schema collection.
 * Under Mono it falls back, through reflection, to an internal catalog-query method of
 * System.Data.Odbc.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace CrystalDelivery
{
    /// <summary>
    /// Holds one data source name and its driver description, exactly as SQLDataSources filled
    /// them.
    /// </summary>
    class DataSourceName
    {
        private String serverName;
        private String driverName;

        public DataSourceName(String serverName, String driverName)
        {
            this.serverName = serverName;
            this.driverName = driverName;
        }

        public String myServerName
        {
            get { return this.serverName; }
            set { this.serverName = value; }
        }

        public String myDriverName
        {
            get { return this.driverName; }
            set { this.driverName = value; }
        }
    }

    class dataodbc
    {

        public List<DataSourceName> ListODBCsources()
        {
            List<DataSourceName> dsnList = new List<DataSourceName>();

            IntPtr envHandle = IntPtr.Zero;
            // SQLAllocEnv is the ODBC 2.x call that creates the environment handle SQLDataSources
            // needs. A return of -1 (SQL_ERROR) skips enumeration and yields an empty list.
            int retVal = OdbcWrapper.SQLAllocEnv(ref envHandle);

            if (retVal != -1)
            {
                // The 1024-character buffers are reused for every call; ToString copies each
                // result out before the next call overwrites them.
                StringBuilder serverName = new StringBuilder(1024);
                StringBuilder driver = new StringBuilder(1024);
                int serverNameBufferLenOut = 0;
                int driverBufferLenOut = 0;

                // Direction 32 is ODBC's SQL_FETCH_FIRST_SYSTEM, so the list begins with, and is
                // limited to, system DSNs; the later calls pass 1, SQL_FETCH_NEXT.
                retVal = OdbcWrapper.SQLDataSources(envHandle, 32, serverName, serverName.Capacity, ref serverNameBufferLenOut, driver, driver.Capacity, ref driverBufferLenOut);
                // Only SQL_SUCCESS (0) continues the loop. SQL_NO_DATA (100) at the end, an error,
                // or SQL_SUCCESS_WITH_INFO (1, for example a truncated name) ends it.
                while (retVal == 0)
                {
                    DataSourceName newDSN = new DataSourceName(serverName.ToString(), driver.ToString());
                    dsnList.Add(newDSN);
                    retVal = OdbcWrapper.SQLDataSources(envHandle, 1, serverName, serverName.Capacity, ref serverNameBufferLenOut, driver, driver.Capacity, ref driverBufferLenOut);

                }
                OdbcWrapper.SQLFreeEnv(envHandle);
            }

            return dsnList;
        }

        /// <summary>
        /// The connection's TABLES or COLUMNS schema collection. Mono's System.Data.Odbc lacks the
        /// metadata its GetSchema reads ("Value cannot be null. Parameter name: xmlStream"); there the
        /// rows come from the ODBC catalog function (SQLTables, SQLColumns) that GetSchema runs for them.
        /// </summary>
        public static DataTable GetSchema(OdbcConnection connection, string collectionName, params string[] restrictionValues)
        {
            try
            {
                return connection.GetSchema(collectionName, restrictionValues);
            }
            catch (ArgumentNullException)
            {
                // The catalog call takes four restriction slots, and unused ones stay null. More
                // than four restrictions makes Array.Copy throw.
                object[] arguments = new object[4];
                Array.Copy(restrictionValues, arguments, restrictionValues.Length);
                // The enum member name is built from the collection name, so "Tables" becomes
                // SQLTABLES and "Columns" becomes SQLCOLUMNS; any other collection fails in
                // Enum.Parse.
                Type sqlApi = typeof(OdbcCommand).Assembly.GetType("System.Data.Odbc.ODBC32+SQL_API");
                MethodInfo catalogFunction = typeof(OdbcCommand).GetMethod("ExecuteReaderFromSQLMethod", BindingFlags.NonPublic | BindingFlags.Instance);
                DataTable schema = new DataTable();
                // The table is put into a DataSet with EnforceConstraints off so that constraint
                // checks are disabled while Load fills it from the catalog reader.
                new DataSet { EnforceConstraints = false }.Tables.Add(schema);
                using (OdbcCommand command = new OdbcCommand { Connection = connection })
                using (IDataReader reader = (IDataReader)catalogFunction.Invoke(command, new object[] { arguments, Enum.Parse(sqlApi, "SQL" + collectionName.ToUpperInvariant()) }))
                {
                    schema.Load(reader);
                }
                return schema;
            }
        }

        public static class OdbcWrapper
        {
            [DllImport("odbc32.dll")]
            public static extern int SQLDataSources(IntPtr EnvHandle, int Direction, StringBuilder ServerName, int ServerNameBufferLenIn, ref int ServerNameBufferLenOut, StringBuilder Driver, int DriverBufferLenIn, ref int DriverBufferLenOut);
            
            [DllImport("odbc32.dll")]
            public static extern int SQLAllocEnv(ref IntPtr EnvHandle);

            [DllImport("odbc32.dll")]
            public static extern int SQLFreeEnv(IntPtr EnvHandle);
        }
    }

}
