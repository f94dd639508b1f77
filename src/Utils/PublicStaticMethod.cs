/*
 * Two string helpers: left-padding with zeros and a digits-only test.
 */
namespace Brilator.KMS.Utils
{
    /// <summary>
    /// 公用方法
    /// </summary>
    public static class PublicStaticMethod
    {
        /// <summary>
        /// 前面补0到4位
        /// </summary>
        public static string FillZero4(string str)
        {
            // Null becomes "0000", "12" becomes "0012", and strings of four or more characters
            // come back unchanged.
            return (str ?? "").PadLeft(4, '0');
        }

        /// <summary>
        /// 是否整数（只含数字）
        /// </summary>
        public static bool IsInteger(string str)
        {
            // Null and empty are not integers; a sign, space or decimal point also fails, so "-5"
            // returns false.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
