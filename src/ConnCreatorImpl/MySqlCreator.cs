/*
 * Implements ConnCreator for MySQL. Every call opens its own MySqlConnection from the string kept
 * at construction, and FreeConnection closes and disposes any connection the caller is done with.
 */
using System.Data;
using MySql.Data.MySqlClient;

namespace Brilator.KMS.DAO.ConnCreatorImpl
{
	/// <summary>
	/// Creates MySqlConnection object.
	/// </summary>
	public class MySqlCreator : ConnCreator
	{
		string connectionString;

		public MySqlCreator(string connectionString)
		{
			this.connectionString = connectionString;
		}

		#region ConnCreator 成员

		public System.Data.IDbConnection CreateConnection()
		{
            MySqlConnection conn = new MySqlConnection(connectionString);
            // Open runs before return, so a connection failure surfaces here rather than at first
            // use.
            conn.Open();
            return conn;
		}

        public static void FreeConnection(IDbConnection dbConn)
        {
            // Passing null throws NullReferenceException at Close.
            dbConn.Close();
            dbConn.Dispose();
        }

		#endregion
	}
}
