// STAND-IN, not the real library: SQL-DMO (sqldmo.dll) is a Windows COM library that ships with old SQL Server
// client tools, and no SQL Server runs on this machine. This file only gives MssqlExecute's backup and restore
// the members they call, so that the code compiles and runs: connecting always fails, as it does on a machine
// without SQL-DMO, and MssqlExecute then reports the failure (-1) as it is written to do.
using System.Runtime.InteropServices;

namespace SQLDMO
{
    public enum SQLDMO_BACKUP_TYPE { SQLDMOBackup_Database = 0 }

    public enum SQLDMO_RESTORE_TYPE { SQLDMORestore_Database = 0 }

    public interface QueryResults
    {
        int Columns { get; }
        int Rows { get; }
        string get_ColumnName(int column);
        int GetColumnLong(int row, int column);
        string GetColumnString(int row, int column);
    }

    public interface SQLServer
    {
        void Connect(object serverName, object login, object password);
        void DisConnect();
        QueryResults EnumProcesses(object login);
        void KillProcess(int processId);
    }

    public class SQLServerClass : SQLServer
    {
        public void Connect(object serverName, object login, object password)
        {
            throw new COMException("SQL-DMO (sqldmo.dll) is not installed: cannot connect to " + serverName);
        }

        public void DisConnect()
        {
        }

        public QueryResults EnumProcesses(object login)
        {
            throw new COMException("SQL-DMO (sqldmo.dll) is not installed");
        }

        public void KillProcess(int processId)
        {
            throw new COMException("SQL-DMO (sqldmo.dll) is not installed");
        }
    }

    public interface Backup
    {
        SQLDMO_BACKUP_TYPE Action { get; set; }
        bool Initialize { get; set; }
        string Files { get; set; }
        string Database { get; set; }
        void SQLBackup(SQLServer server);
    }

    public class BackupClass : Backup
    {
        public SQLDMO_BACKUP_TYPE Action { get; set; }
        public bool Initialize { get; set; }
        public string Files { get; set; }
        public string Database { get; set; }

        public void SQLBackup(SQLServer server)
        {
            throw new COMException("SQL-DMO (sqldmo.dll) is not installed");
        }
    }

    public interface Restore
    {
        SQLDMO_RESTORE_TYPE Action { get; set; }
        string Files { get; set; }
        string Database { get; set; }
        bool ReplaceDatabase { get; set; }
        void SQLRestore(SQLServer server);
    }

    public class RestoreClass : Restore
    {
        public SQLDMO_RESTORE_TYPE Action { get; set; }
        public string Files { get; set; }
        public string Database { get; set; }
        public bool ReplaceDatabase { get; set; }

        public void SQLRestore(SQLServer server)
        {
            throw new COMException("SQL-DMO (sqldmo.dll) is not installed");
        }
    }
}
