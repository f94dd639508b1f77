/*
 * Device records and the enums they use. COMMUNICATE_TYPE and ADMIN_PRVG pin their numeric values
 * explicitly, so a default-initialized field reads TCP_IP or PRIME. DevInfo keeps network fields
 * and serial fields side by side, and nothing ties them to CommType.
 */
using System;

namespace Brilator.KMS.Domain
{
    /// <summary>
    /// 设备类别
    /// </summary>
    public enum DEV_CLASS : short
    {
    }

    /// <summary>
    /// 设备通讯方式
    /// </summary>
    public enum COMMUNICATE_TYPE : short
    {
        /// <summary>
        /// The explicit values fix the stored numbers, so reordering the members does not change
        /// them.
        /// </summary>
        TCP_IP = 0,
        SERIAL_PORT = 1
    }

    /// <summary>
    /// 管理员权限
    /// </summary>
    public enum ADMIN_PRVG
    {
        /// <summary>超级管理员</summary>
        PRIME = 0,
        /// <summary>普通管理员</summary>
        LOWER = 1
    }

    /// <summary>
    /// 设备管理员类型
    /// </summary>
    public enum Manager_TYPE : short
    {
    }

    /// <summary>
    /// 考勤设备
    /// </summary>
    [Serializable]
    public class DevInfo
    {
        /// <summary>
        /// Int64 is the same type as long used elsewhere.
        /// </summary>
        public Int64 DevID { get; set; }
        public string DevName { get; set; }
        /// <summary>设备型号</summary>
        public string DevType { get; set; }
        public DEV_CLASS DevClass { get; set; }
        public COMMUNICATE_TYPE CommType { get; set; }
        /// <summary>
        /// The network settings are plain strings and are not parsed or validated here.
        /// </summary>
        public string IPAddress { get; set; }
        public short ComPort { get; set; }
        public int Baud { get; set; }
        public string DevPwd { get; set; }
        public string Mask { get; set; }
        public string Gateway { get; set; }
        public string Mac { get; set; }
        public string Serial { get; set; }
        public string Edition { get; set; }
        public string Volume { get; set; }
        /// <summary>最后一条打卡记录的时间</summary>
        public DateTime LastRcdTime { get; set; }
    }

    /// <summary>
    /// 设备管理员组
    /// </summary>
    [Serializable]
    public class DevAdminInfo
    {
        public Int64 DevAdminID { get; set; }
        public string DevAdminCode { get; set; }
        public string DevAdminName { get; set; }
        public string Comment { get; set; }
        public string DevType { get; set; }
        /// <summary>
        /// A raw byte array that is serialized as is; its layout is not interpreted in this file.
        /// </summary>
        public byte[] AdminInfo { get; set; }
        public Manager_TYPE DevAdminType { get; set; }
    }
}
