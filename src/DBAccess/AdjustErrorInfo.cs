/*
 * Holds one error record as three values: a PeriodBase, an EmployeeShortInfo and a long error
 * code. The constructor sets all three, and each can be replaced later through its property.
 * Nothing checks the values, so any of the references may be null.
 */
using Brilator.KMS.Domain;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 调班单操作失败记录时记录错误对象和错误类型类
    /// </summary>
    class AdjustErrorInfo
    {
        private PeriodBase adjust;
        /// <summary>
        /// 记录错误的调班单
        /// </summary>
        public PeriodBase Adjust
        {
            get { return adjust; }
            set { adjust = value; }
        }

        private EmployeeShortInfo employee;
        /// <summary>
        /// 记录错误的员工
        /// </summary>
        public EmployeeShortInfo Employee
        {
            get { return employee; }
            set { employee = value; }
        }

        private long errorType;
        /// <summary>
        /// 记录调班单操作失败的类型
        /// </summary>
        public long ErrorType
        {
            get { return errorType; }
            set { errorType = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="adjust">调班单</param>
        /// <param name="employee">员工</param>
        /// <param name="errorType">错误类型</param>
        public AdjustErrorInfo(PeriodBase adjust, EmployeeShortInfo employee, long errorType)
        {
            // The arguments are stored as given, without copying or validation.
            this.adjust = adjust;
            this.employee = employee;
            this.errorType = errorType;
        }
    }
}
