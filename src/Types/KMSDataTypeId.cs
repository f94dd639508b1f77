/*
 * Numeric codes for the field type of a report data item; members have explicit, non-contiguous
 * values.
 */
namespace Brilator.KMS.Types
{
    /// <summary>
    /// 报表数据项的字段类型编号（与各数据库执行类中的编号一致）
    /// </summary>
    public enum KMSDataTypeId
    {
        Int16 = 7,
        Int32 = 8,
        Double = 10,
        Date = 12,
        Time = 13,
        Char = 14,
        UInt64 = 16,
        DateTime = 35,
        VarChar = 37,
        Binery = 261,
        BLOB = 262
    }
}
