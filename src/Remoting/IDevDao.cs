/*
 * Devices and device administrators: add, remove, modify, get by ID and list. Int64 is the same
 * type as long.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// DevDao 的数据访问接口
    /// </summary>
    public interface IDevDao
    {
        /// <summary>
        /// Dev_Add and Dev_GetAll take a nullable administrator ID, so null can be passed when no
        /// administrator is given.
        /// </summary>
        Int64 Dev_Add(DevInfo devObj, int? onlineUserAdminID);
        Int64 Dev_RemoveByID(Int64 devID);
        Int64 Dev_RemoveAll();
        Int64 Dev_Modify(DevInfo devObj);
        Int64 Dev_GetByID(Int64 devID, out DevInfo devObj);
        Int64 Dev_GetAll(out List<DevInfo> devList, int? onlineUserAdminID);
        Int64 DevAdmin_Add(DevAdminInfo devAdmin);
        Int64 DevAdmin_RemoveByID(Int64 devAdminID);
        Int64 DevAdmin_Modify(DevAdminInfo devAdmin);
        Int64 DevAdmin_GetByID(Int64 devAdminID, out DevAdminInfo devAdmin);
        Int64 DevAdmin_GetByCondition(string condition, out List<DevAdminInfo> devAdminList);
        Int64 DevAdmin_GetAll(out List<DevAdminInfo> devAdminList);
    }
}
