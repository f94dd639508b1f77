using System.Data;

namespace Brilator.KMS.DAO.ConnCreatorImpl
{
    /// <summary>
    /// 数据库连接创建类
    /// </summary>
    public interface ConnCreator
    {
        /// <summary>
        /// 创建数据库连接
        /// </summary>
        /// <returns>数据库连接</returns>
        IDbConnection CreateConnection();
    }
}
