/*
 * Implements ConnCreator for SQL Server. Each CreateConnection call opens a new SqlConnection from
 * the stored string, and the static FreeConnection closes and disposes any IDbConnection handed
 * back.
 */
using System.Data;

namespace Brilator.KMS.DAO.ConnCreatorImpl
{
	/// <summary>
	/// Creates SqlConnection object.
	/// </summary>
	public class MSSqlCreator : ConnCreator
	{
		string connectionString;

		public MSSqlCreator(string connectionString)
		{
			this.connectionString = connectionString;
		}

		#region ConnCreator 成员

		public System.Data.IDbConnection CreateConnection()
		{
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString);
            // If Open throws, the exception propagates and the new object is never returned.
            conn.Open();
            return conn;
		}

        public static void FreeConnection(IDbConnection dbConn)
        {
            // A null argument fails here with NullReferenceException.
            dbConn.Close();
            dbConn.Dispose();
        }

		#endregion
	}
}
