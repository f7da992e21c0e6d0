/*
 * Exercises the SqlCE update manager against a scratch database: a full schema run repeated on the
 * same database, an update whose command fails, and calls made unconfigured or with a bad
 * configuration. The tests share the Database collection because each TestDatabase repoints the
 * AppDomain-wide DataDirectory, and xUnit does not run tests of one collection in parallel.
 */
using System;
using SqlCEHelper.Exceptions;
using SqlCEHelper.Updates;
using Xunit;

namespace CrystalDelivery.Tests
{
    [Collection("Database")]
    public class SqlCEHelperTests
    {
        [Fact]
        public void SchemaIsAppliedOnceAndLogged()
        {
            // applySchema: false leaves the folder empty, so the first ProcessUpdates run has to
            // create every table itself.
            using (var db = new TestDatabase(applySchema: false))
            {
                var updater = TestDatabase.Updater();
                int performed = 0;
                bool upToDate = false;
                updater.PerformedUpdate += (s, a) => performed++;
                updater.DbIsUptoDate += (s, a) => upToDate = true;
                updater.ProcessUpdates(TestDatabase.SchemaXml);

                // The expected count is read from the same XML, so the assertions track the schema
                // file as updates are added to it.
                var updates = XmlSerializer.Deserialize<DatabaseUpdates>(TestDatabase.SchemaXml).Updates;
                Assert.Equal(updates.Count, performed);
                // DbIsUptoDate is not raised on a run that performs updates.
                Assert.False(upToDate);
                // Each performed update leaves one UPDATE_LOG row.
                Assert.Equal(updates.Count, db.Scalar("SELECT COUNT(*) FROM UPDATE_LOG"));
                foreach (var table in new[] { "REPORT", "CONNECTION", "PARAMETER", "PARAMETER_DEFAULT", "PARAMETER_VALUE", "DATA", "DATA_FIELD", "EMAIL", "CONTACT", "EXPORT_DIRECTORY", "EXPORT_OPTION", "PRINTER", "PRINTER_JOB", "FILE_SERVER", "CONFIG" })
                {
                    // WHERE 1 = 0 returns a count of zero yet still fails if the table is missing,
                    // so this only checks that each table exists.
                    Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM " + table + " WHERE 1 = 0"));
                }
                // The schema seeds the TrayOnStart row with the text False.
                Assert.Equal("False", db.Scalar("SELECT TOP (1) config_value FROM CONFIG WHERE config_item = 'TrayOnStart'"));

                // A second run on the same database applies nothing, raises the up-to-date event
                // and adds no log rows.
                performed = 0;
                updater.ProcessUpdates(TestDatabase.SchemaXml);
                Assert.Equal(0, performed);
                Assert.True(upToDate);
                Assert.Equal(updates.Count, db.Scalar("SELECT COUNT(*) FROM UPDATE_LOG"));
            }
        }

        [Fact]
        public void FailingCommandIsReportedAndItsUpdateNotLogged()
        {
            using (var db = new TestDatabase())
            {
                // Update 99's first command is valid; its second targets a table that does not
                // exist.
                const string xml = "<DatabaseUpdates><Updates><Update><Number>99</Number><Commands>" +
                    "<Command>CREATE TABLE T99 (x INT)</Command><Command>INSERT INTO NO_SUCH_TABLE VALUES (1)</Command>" +
                    "</Commands><Comments>broken</Comments></Update></Updates></DatabaseUpdates>";
                var ex = Assert.Throws<SqlCEHelperUpdateException>(() => TestDatabase.Updater().ProcessUpdates(xml));
                Assert.Equal("INSERT INTO NO_SUCH_TABLE VALUES (1)", ex.ErroredCommand);
                // The failing Update is carried in the exception's Data under key 0.
                Assert.Equal(99, ((Update)ex.Data[0]).Number);
                Assert.Equal(0, db.Scalar("SELECT COUNT(*) FROM UPDATE_LOG WHERE UPDATE_NUMBER = 99"));
            }
        }

        [Fact]
        public void MisuseIsRefused()
        {
            // A manager that was never configured throws from ProcessUpdates, and Configure
            // rejects an empty log table name.
            var updater = new UpdateManager();
            Assert.Throws<SqlCEHelperException>(() => updater.ProcessUpdates("<DatabaseUpdates/>"));
            Assert.Throws<SqlCEHelperException>(() => updater.Configure(new Configuration { ConnectionString = TestDatabase.ConnectionString, DbUpdatesLogTableName = "" }));
        }
    }
}
