/*
 * Punch-record data. It covers the full record (employee, department, device, optional photo and
 * modification details), a slim RcdRet used in attendance calculation, the filter for record
 * queries, and the enums for photo status and the photo-verification condition.
 */
using System;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 照片状态（库中 2 为已核实）
    /// </summary>
    public enum IMG_STATUS : short
    {
        /// <summary>
        /// Only NONE (0) and HAD (1) have names. A stored 2, meaning verified, therefore casts to
        /// an unnamed IMG_STATUS value and has to be compared as (IMG_STATUS)2.
        /// </summary>
        NONE = 0,
        HAD = 1
    }

    /// <summary>
    /// 取打卡记录时的照片核实条件
    /// </summary>
    public enum RCD_ISVALIDATE
    {
        YES,
        NO,
        NOT_CAL
    }

    /// <summary>
    /// 打卡类型
    /// </summary>
    public enum RCD_TYPE : short
    {
    }

    /// <summary>
    /// 打卡记录的修改方式
    /// </summary>
    public enum RCD_MODIFY_TYPE : short
    {
    }

    /// <summary>
    /// 打卡记录
    /// </summary>
    [Serializable]
    public class RcdInfo
    {
        public long RcdID { get; set; }
        public long EmployeeID { get; set; }
        public string EmployeeCode { get; set; }
        public string RealEmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public long BrchID { get; set; }
        public string BrchName { get; set; }
        public long DevID { get; set; }
        public DateTime RcdTime { get; set; }
        public RCD_TYPE RcdType { get; set; }
        /// <summary>
        /// Rcd_GetByID takes a withImg flag, so a record read with that flag false may come back
        /// without this photo data.
        /// </summary>
        public byte[] ImageData { get; set; }
        public long ImgID { get; set; }
        public IMG_STATUS ImgStatus { get; set; }
        public byte From_check { get; set; }
        public byte From_door { get; set; }
        public string FaceIDNo { get; set; }
        public bool IsValidate { get; set; }
        public int ModifyUser { get; set; }
        public RCD_MODIFY_TYPE ModifyType { get; set; }
        public DateTime ModifyTime { get; set; }
    }

    /// <summary>
    /// 考勤计算用的打卡记录
    /// </summary>
    [Serializable]
    public class RcdRet
    {
        /// <summary>
        /// Rcd_GetByEmpIdAndTime returns these grouped in lists under a long key. Each one carries
        /// only the ID and time that a calculation uses.
        /// </summary>
        public long RcdID { get; set; }
        public DateTime RcdTime { get; set; }
    }

    /// <summary>
    /// 打卡记录查询条件
    /// </summary>
    [Serializable]
    public class RcdQueryCondition
    {
        /// <summary>照片状态，-1、3 表示全部</summary>
        public short ImgStatus { get; set; }
        /// <summary>
        /// BeginTime and EndTime bound the query window. ImgStatus above is a plain short rather
        /// than IMG_STATUS, so it can hold the -1 and 3 "all" markers as well as the real statuses.
        /// </summary>
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public long BrchID { get; set; }
        /// <summary>工号或姓名</summary>
        public string EmployeeStr { get; set; }
    }
}
