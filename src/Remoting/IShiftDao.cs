/*
 * Storage for periods (Prd_*) and for the three shift kinds. It covers add, modify, remove, lookup
 * by ID or name, usage checks, and reading a shift either by ID or from an open reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Domain;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// ShiftDao 的数据访问接口
    /// </summary>
    public interface IShiftDao
    {
        long Prd_Add(PeriodNormal prdObj);
        /// <summary>
        /// Each of add and modify comes in two variants for a PeriodNormal: a plain one and a
        /// _ToShift one.
        /// </summary>
        long Prd_Add_ToShift(PeriodNormal prdObj);
        long Prd_RemoveByID(long prdID);
        long Prd_RemoveAll();
        long Prd_Modify(PeriodNormal prdObj);
        long Prd_Modify_ToShift(PeriodNormal prdObj);
        long Prd_GetUsedShiftByID(long prdID, out List<ShiftInfoBase> listShift);
        long Prd_GetByID(long prdID, out PeriodNormal prdObj);
        long Prd_GetByName(string prdName, out PeriodNormal prdObj);
        long Prd_GetAll(out List<PeriodNormal> listPrd);
        long Shift_Add(ShiftInfoBase shiftObj);
        long Shift_RemoveByID(SHIFT_TYPE shiftType, long shiftID);
        long Shift_RemoveArrangeByID(SHIFT_TYPE shiftType, long shiftID);
        long Shift_Modify(ShiftInfoBase shiftObj);
        long Shift_GetByName(string shiftName, out ShiftInfoBase shiftObj);
        /// <summary>
        /// A shift type is passed here because regular shifts may be stored as either -1 or 0.
        /// </summary>
        long Shift_Get_Normal(long shiftID, SHIFT_TYPE shifttype, out ShiftInfo shiftInfo);
        long Shift_Get_Signin(long shiftID, out ShiftInfoSignin shiftInfo);
        long Shift_Get_Sum(long shiftID, out ShiftInfoSum shiftInfo);
        /// <summary>
        /// The _Dr variants take an IDataReader and the object to fill, both by ref. The caller
        /// keeps the reader and must close it.
        /// </summary>
        long Shift_Get_Normal_Dr(ref IDataReader drShift, SHIFT_TYPE shifttype, ref ShiftInfo shiftInfo);
        long Shift_Get_Signin_Dr(ref IDataReader drShift, ref ShiftInfoSignin shiftInfo);
        long Shift_Get_Sum_Dr(ref IDataReader drShift, ref ShiftInfoSum shiftInfo);
        /// <summary>
        /// The shift comes back as ShiftInfoBase, so the caller casts it to the subclass that
        /// matches shiftType.
        /// </summary>
        long Shift_GetByID(SHIFT_TYPE shiftType, long shiftID, out ShiftInfoBase shiftObj);
        long Shift_GetAll(out List<ShiftInfoBase> listShift);
        long Shift_GetAllNormal(out List<ShiftInfoBase> listShift);
        long Shift_GetUsedBrchByID(SHIFT_TYPE shiftType, long shiftID, out List<BranchInfo> listBrch);
        long Shift_GetUsedEmployeeByID(SHIFT_TYPE shiftType, long shiftID, out List<EmployeeInfo> listEmployee);
        long Shift_IsUse(SHIFT_TYPE shiftType, long shiftid, out bool isUse);
        long Shift_GetEmployeeByBrchAndShift(long brchID, long shiftID, SHIFT_TYPE shiftType, out List<long> employeeIDList);
    }
}
