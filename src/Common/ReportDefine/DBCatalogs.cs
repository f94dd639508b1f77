/*
 * Catalog entries that report definitions pick from: background colours, database functions,
 * arithmetic operators, condition operators and condition joiners. Each entry is an ID plus names.
 * For the operator and joiner types, Name holds the text used as the operator and ShowName holds
 * the label shown to users. DBFunction is the type referenced by DBFunctionItem, and
 * DBExpressCalcuted is the type referenced by DBExpressCalcutedItem. The constructors store their
 * arguments unchanged.
 */
using System;

namespace Brilator.KMS.Common.ReportDefine
{
    /// <summary>
    /// 报表背景颜色
    /// </summary>
    [Serializable]
    public class ReportBackgroundColor
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ReportBackgroundColor(string id, string name)
        {
            // A colour has only an ID and a name.
            Id = id;
            Name = name;
        }

        /// <summary>颜色ID</summary>
        public string Id { get; set; }

        /// <summary>颜色名称</summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 数据库函数(SUM、MAX、COUNT等)
    /// </summary>
    [Serializable]
    public class DBFunction
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBFunction(string functionId, string functionName)
        {
            // FunctionName holds the function's name as written, for example SUM, separate from
            // its ID.
            FunctionId = functionId;
            FunctionName = functionName;
        }

        /// <summary>函数ID</summary>
        public string FunctionId { get; set; }

        /// <summary>函数名</summary>
        public string FunctionName { get; set; }
    }

    /// <summary>
    /// 高级算术运算符(+ - * /)
    /// </summary>
    [Serializable]
    public class DBExpressCalcuted
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBExpressCalcuted(string id, string name, string showName)
        {
            // The constructor's id, name and showName arguments fill ExpressCalcutedId,
            // ExpressCalcutedName and ExpressCalcutedShowName in that order.
            ExpressCalcutedId = id;
            ExpressCalcutedName = name;
            ExpressCalcutedShowName = showName;
        }

        /// <summary>运算ID</summary>
        public string ExpressCalcutedId { get; set; }

        /// <summary>运算符</summary>
        public string ExpressCalcutedName { get; set; }

        /// <summary>显示名称</summary>
        public string ExpressCalcutedShowName { get; set; }
    }

    /// <summary>
    /// 条件计算符(= &lt;&gt; &gt; &lt; LIKE)
    /// </summary>
    [Serializable]
    public class DBCal
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBCal(string id, string calName, string calShowName)
        {
            // CalName holds the comparison text, such as "=" or "LIKE", and CalShowName holds its
            // display form.
            CalId = id;
            CalName = calName;
            CalShowName = calShowName;
        }

        /// <summary>计算符ID</summary>
        public string CalId { get; set; }

        /// <summary>计算符</summary>
        public string CalName { get; set; }

        /// <summary>显示名称</summary>
        public string CalShowName { get; set; }
    }

    /// <summary>
    /// 条件连接符(AND、OR)
    /// </summary>
    [Serializable]
    public class DBJoin
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBJoin(string id, string joinName, string joinShowName)
        {
            // JoinName holds AND or OR, and JoinShowName holds its display form.
            JoinId = id;
            JoinName = joinName;
            JoinShowName = joinShowName;
        }

        /// <summary>连接符ID</summary>
        public string JoinId { get; set; }

        /// <summary>连接符</summary>
        public string JoinName { get; set; }

        /// <summary>显示名称</summary>
        public string JoinShowName { get; set; }
    }
}
