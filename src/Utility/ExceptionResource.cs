/*
 * Supplies fixed Chinese error text; DBItemTypeError returns the same literal on every read.
 */
namespace Brilator.KMS.Utility
{
    /// <summary>
    /// 异常信息文字
    /// </summary>
    public static class ExceptionResource
    {
        /// <summary>数据项类型错误</summary>
        public static string DBItemTypeError
        {
            get { return "数据项类型错误"; }
        }
    }
}
