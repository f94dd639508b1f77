using System;
using System.Runtime.Serialization;

namespace Brilator.RCS.DBCommon
{
    /// <summary>
    /// 数据访问异常
    /// </summary>
    [Serializable]
    public class RCSException : Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RCSException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 反序列化构造函数
        /// </summary>
        protected RCSException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
