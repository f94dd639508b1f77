/*
 * Creates a throwaway Firebird database with one row, backs it up through DbExecute.BackupDB,
 * restores it with RestoreDB, then reads the row back from the restored copy. Both calls report
 * progress through a callback whose messages the test collects. A second test expects that
 * restoring a backup file that doesn't exist throws FileNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Brilator.KMS.DAO.ConnCreatorImpl;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Remoting;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// Back up and restore a Firebird database through DbExecute. KMS_FB_DIR is a folder the Firebird server may write
    /// (ServerConfigOperate names it too), KMS_FB_USER / KMS_FB_PASSWORD its SYSDBA login.
    /// </summary>
    public class BackupRestoreTests
    {
        /// <summary>
        /// The Firebird server writes the database and backup files here, so the folder must be
        /// writable by that server.
        /// </summary>
        private static readonly string dir = Environment.GetEnvironmentVariable("KMS_FB_DIR") ?? "/var/lib/firebird/3.0/data/kms";

        /// <summary>
        /// UTF8 charset lets the Chinese text in NAME survive the round trip.
        /// </summary>
        private static string ConnString(string file)
        {
            return new FbConnectionStringBuilder
            {
                DataSource = "localhost",
                Database = file,
                UserID = Environment.GetEnvironmentVariable("KMS_FB_USER") ?? "SYSDBA",
                Password = Environment.GetEnvironmentVariable("KMS_FB_PASSWORD") ?? "masterkey",
                Charset = "UTF8"
            }.ToString();
        }

        [Fact]
        public void FirebirdDatabaseIsBackedUpAndRestored()
        {
            // The "N" format gives a hyphen-free unique name, so repeated runs never share a file.
            string source = Path.Combine(dir, "kms_backup_" + Guid.NewGuid().ToString("N") + ".fdb");
            string backup = Path.ChangeExtension(source, ".fbk");
            FbConnection.CreateDatabase(ConnString(source));
            IExecuteSql db = new DbExecute(new FirebirdConnCreator(ConnString(source)).CreateConnection());
            List<string> messages = new List<string>();
            try
            {
                db.ExecuteUpdateDB("CREATE TABLE T_BACKUP (ID INTEGER, NAME VARCHAR(20))");
                db.ExecuteNonQuery("INSERT INTO T_BACKUP (ID, NAME) VALUES (7, '备份')", null);

                // Zero is the success code; the callback's message argument is kept so the test
                // can assert that progress was reported.
                Assert.Equal(0, db.BackupDB(backup, (total, current, message, detail) => messages.Add(message)));
                Assert.NotEmpty(messages);
                messages.Clear();
                Assert.Equal(0, db.RestoreDB(backup, (total, current, message, detail) => messages.Add(message)));
                Assert.NotEmpty(messages);
            }
            finally
            {
                // Closing the connection and clearing the pools first releases every attachment;
                // DropDatabase cannot remove the file while one is still held.
                db.GetConn().Close();
                FbConnection.ClearAllPools();
                FbConnection.DropDatabase(ConnString(source));
                File.Delete(backup);
            }

            // The restored database is expected at RestoreDB/HWATT.GDB under the folder, not at
            // the dropped source path.
            IDbConnection restored = new FirebirdConnCreator(ConnString(Path.Combine(dir, "RestoreDB", "HWATT.GDB"))).CreateConnection();
            IDataReader dr;
            new DbExecute(restored).ExcuteQuery("SELECT ID, NAME FROM T_BACKUP", out dr);
            Assert.True(dr.Read());
            Assert.Equal(7, Convert.ToInt32(dr["ID"]));
            Assert.Equal("备份", dr["NAME"]);
            dr.Close();
            restored.Close();
        }

        [Fact]
        public void RestoreOfAMissingFileIsRefused()
        {
            // The connection points at a database the test never creates, and no callback is
            // passed.
            IExecuteSql db = new DbExecute(new FbConnection(ConnString(Path.Combine(dir, "none.fdb"))));
            Assert.Throws<FileNotFoundException>(() => db.RestoreDB(Path.Combine(dir, "no_such_backup.fbk"), null));
        }
    }
}
