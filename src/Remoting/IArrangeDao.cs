/*
 * Data access for scheduling. It covers per-employee arrangements and per-department arrangements
 * (Arr_*, Arr_Brch_*), and adjustment periods (Adjust_*), which are carried as PeriodBase lists.
 * Every method returns a long, and query results come back through out parameters. Several lookups
 * also take an int? for the online administrator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Domain;
using Brilator.KMS.Types.Arrange;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// ArrangeDao 的数据访问接口
    /// </summary>
    public interface IArrangeDao
    {
        long Adjust_Add(List<PeriodBase> adjustObjList, out AddedAdjustReturningInfo addedAdjustReturningInfo);
        /// <summary>
        /// Selects employees by department and an employee code string, returning both the
        /// adjustments and the arranged shifts for the date range.
        /// </summary>
        long Adjust_GetByBrchIDList(long brchID, string empCode, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, out List<ArrangeShift> ListArrShift, int? onlineUserAdminID);
        long Adjust_GetByEmpIDList(List<long> empList, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, out List<ArrangeShift> ListArrShift);
        /// <summary>
        /// isCheck filters by adjustment source; ADJUSTSOURCE.OTHER means the source is not
        /// distinguished.
        /// </summary>
        long Adjust_GetByID(long employeeID, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, ADJUSTSOURCE isCheck);
        long Adjust_GetWebData(List<EmployeeInfo> empInfoList, DateTime beginDate, DateTime endDate, out List<PeriodBase> prdBaseList);
        long Adjust_IsAttExists(long employeeID, DateTime beginDT, DateTime endDT);
        long Adjust_ModifyOverTimePrdStatus(List<PeriodBase> prdList, OVERTIMESTATUS prdStatus);
        long Adjust_GetEmployeeIDByVacationType(short VacationTypeID, out List<long> employeeIDList);
        long Adjust_SetAdjustSpanMidnightState(SPANMIDNIGHT spanMidnight);
        long Adjust_Remove(PeriodBase adjustObj);
        /// <summary>
        /// These overloads take either a list or a single ArrangeInfo.
        /// </summary>
        long Arr_Add(List<ArrangeInfo> listArr);
        long Arr_Add(ArrangeInfo arrObj);
        long Arr_Remove(List<long> idList);
        long Arr_GetByID(long employeeID, DateTime beginDate, DateTime endDate, out List<ArrangeInfo> listArr);
        long Arr_GetByIDList(List<long> empList, DateTime beginDate, DateTime endDate, out List<ArrangeInfo> listArr);
        long Arr_GetByEmpIDlist(List<long> empList, DateTime beginDate, DateTime endDate, bool isAllEmp, out List<ArrangeShift> ListArrShift);
        long Arr_GetByBrchIDList(long brchID, string empCode, DateTime beginDate, DateTime endDate, bool isAllEmp, out List<ArrangeShift> ListArrShift, int? onlineUserAdminID);
        long Arr_Brch_Add(ArrangeBrch arrObj);
        long Arr_Brch_GetByEmpList(List<long> empList, out List<ShiftInfoBase> shiftInfoBase);
        long Arr_Brch_GetByID(long brchID, out List<ArrangeBrch> listArr);
        /// <summary>
        /// The two Arr_Brch_GetByID overloads differ only in the type of their out parameter, so
        /// the compiler picks one from the declared type of the caller's variable.
        /// </summary>
        long Arr_Brch_GetByID(long brchID, out ArrangeBrchShift arrBrch);
        long Arr_Brch_Remove(ArrangeBrch arrObj);
        long Arr_Brch_RemoveAll();
        long Arr_Brch_RemoveByID(long brchID);
        long Arr_Delete_Period_Arrange(List<long> empIDList, DateTime beginDate, DateTime endDate);
        long Arr_Divide_Period_Arrange(List<long> empIDList, DateTime beginDate, DateTime endDate);
        /// <summary>
        /// One overload takes the IDs as a single string; the other takes a list together with a
        /// shift ID and a shift type.
        /// </summary>
        long Arr_Employee_RemoveByID(string strIDList);
        long Arr_Employee_RemoveByID(List<long> empIDList, long shiftID, SHIFT_TYPE shiftType);
        long Arr_EmployeeExchange2Brch();
        long Arr_EmployeeIsArranged();
        long Arr_GetBrchNormalShiftByID(long brchID, out ArrangeBrchShift arrBrch);
        long InitWebAttType();
    }
}
