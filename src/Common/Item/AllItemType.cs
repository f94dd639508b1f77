namespace Brilator.KMS.Common.Item
{
    /// <summary>
    /// 数据项类型(KQZ_DZ_DEFINED_ITEMS.DEFINETYPE)及常数、数据类型的取值
    /// </summary>
    public static class AllItemType
    {
        /// <summary>常数</summary>
        public const string Constant = "1";
        /// <summary>原子节点(表的列)</summary>
        public const string Atom = "2";
        /// <summary>一般函数</summary>
        public const string Function = "3";
        /// <summary>高级算术运算</summary>
        public const string Express = "4";
        /// <summary>case节点</summary>
        public const string Case = "5";
        /// <summary>类型转换</summary>
        public const string Cast = "6";

        /// <summary>数字常数(KQZ_DZ_EXPRESS_CONSTANT.CONSTANTTYPE),其余为字符常数</summary>
        public const string ConstantNumber = "1";

        /// <summary>数据类型:数字</summary>
        public const string Numeric = "Numeric";
        /// <summary>数据类型:字符</summary>
        public const string Character = "Character";
    }
}
