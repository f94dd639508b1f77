/*
 * Punch-record storage. It adds records one at a time or in lists, removes them by ID, by date or
 * all at once, queries them with or without photos, updates photo status and cancels card
 * operations.
 */
using System;
using System.Collections.Generic;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// RcdDao 的数据访问接口
    /// </summary>
    public interface IRcdDao
    {
        /// <summary>
        /// isManual and admInfo describe how the record was entered, and isNewRcd reports back
        /// whether the record was new.
        /// </summary>
        long Rcd_Add(RcdInfo rcdObj, bool isManual, AdminInfo admInfo, out bool isNewRcd);
        /// <summary>
        /// The list is passed by ref, so the method may change or replace the caller's list.
        /// </summary>
        long Rcd_AddList(ref List<RcdInfo> listRcd);
        long Rcd_Add_EmpToShift(RcdInfo rcdObj, bool isManual, AdminInfo admInfo, out bool isNewRcd);
        long Rcd_AddList_EmpToShift(ref List<RcdInfo> listRcd);
        long Rcd_RemoveByID(long rcdID);
        long Rcd_RemoveByDate(DateTime beginDate, DateTime endDate, AdminInfo admInfo);
        long Rcd_RemoveAll();
        long Rcd_GetByID(long RcdID, bool withImg, out RcdInfo rcdObj);
        /// <summary>
        /// Nullable&lt;int&gt; is the same type as the int? used elsewhere for the online
        /// administrator.
        /// </summary>
        long Rcd_GetByCondition(RcdQueryCondition rcdCondition, out List<RcdInfo> listRcd, bool isAllEMP, Nullable<int> onlineUserAdminID);
        long Rcd_GetByEmpIdAndTime(CalculateCondition calculatedCondition, RCD_ISVALIDATE isValidate, out Dictionary<long, List<RcdRet>> dicListRcd);
        long Rcd_ModifyImgStatus(List<long> rcdIDList, IMG_STATUS imgStatus);
        int CancelCardOP(long OPID, AdminInfo admInfo);
    }
}
