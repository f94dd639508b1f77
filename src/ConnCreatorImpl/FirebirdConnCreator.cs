/*
 * Implements ConnCreator for Firebird. It keeps the connection string given at construction and
 * opens a new FbConnection on each call.
 */
using System.Data;
using FirebirdSql.Data.FirebirdClient;


namespace Brilator.KMS.DAO.ConnCreatorImpl
{
	/// <summary>
	/// Summary description for FirebirdConnCreator.
	/// </summary>
	public class FirebirdConnCreator : ConnCreator
	{
		string connectionString;
        
		public FirebirdConnCreator(string connectionString)
		{
			this.connectionString = connectionString;
		}

		#region ConnCreator 成员

		public System.Data.IDbConnection CreateConnection()
		{
            FbConnection conn = new FbConnection(connectionString);
            // The connection is opened before it is returned, so the caller owns it and must close
            // it.
            conn.Open();
            return conn;
		}

		#endregion
	}
}
