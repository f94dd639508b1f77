/*
 * Loads attendance inputs for a set of employees and writes calculated shift results back to a
 * Firebird database. Att_GetByID builds one AttendInfo per distinct employee from the employee and
 * arrangement DAOs. It then walks a series of database views, sorted by numeric employee code and
 * date, using a forward-only index k to attach each row to its employee, so the employee list must
 * already be in that same order; afterwards it drops idle employees and applies each employee's
 * overtime and check rules. Att_UpdateShiftResult saves results inside one transaction: a header
 * row per shift result, then the type-specific period rows, then a KQZ_CALCULATED marker. The
 * three fields are set once by the constructor and shared by every method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Remoting;
using Brilator.KMS.Utils;
using Brilator.KMS.Domain;
using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Types.Rules;
using Brilator.KMS.Types.Arrange;

namespace Brilator.KMS.DAO.DBAccess
{
	/// <summary>
	/// AttDao 的摘要说明。
	/// </summary>
	public class AttDao : IAttDao
    {
        /// <summary>
        /// Supplies each employee's arranged shifts for the requested date range; built in the
        /// constructor on the same executor as the other fields.
        /// </summary>
        IArrangeDao arrangeDao;
        /// <summary>
        /// Supplies the employee rows, and the short rows carrying branch names, that are merged
        /// into each AttendInfo.
        /// </summary>
        IEmployeeDao empDao;
        /// <summary>
        /// Runs every query, stored procedure and transaction in this class.
        /// </summary>
        DbExecute dbExecute;

        //constructor:
        public AttDao(IExecuteSql iExecuteSql)
		{
            // The 'as' cast yields null for any other IExecuteSql implementation, and every query
            // path here dereferences dbExecute, so callers must pass a DbExecute.
            this.dbExecute = iExecuteSql as DbExecute;
            // Both helper DAOs are handed the same executor instance this class uses.
            arrangeDao = new ArrangeDao(iExecuteSql);
            empDao = new EmployeeDao(iExecuteSql);
		}

		#region IAttDao 成员

        /// <summary>
        /// Builds attInfoList from EmpList, BeginDate and EndDate in four stages: employee rules
        /// and arranged shifts, then the stored normal, sign-in and sum results unless
        /// IsCalculateBefore is set, then the approved adjustments, and finally the removal of idle
        /// employees and the per-employee rule changes to the shifts. Whenever it returns, it
        /// returns 0; database errors surface as exceptions.
        /// </summary>
        public long Att_GetByID(CalculateCondition calculatedCondition, out List<AttendInfo> attInfoList)
        {
            // An empty employee list returns 0 with attInfoList null rather than an empty list, so
            // callers must null-check the output.
            if (calculatedCondition.EmpList.Count < 1)
            {
                attInfoList = null;
                return 0;
            }
            long ret = -1;
            long tmpPrdID;
            IDataReader dr = null;
            attInfoList = new List<AttendInfo>();
            List<PeriodBase> tmpPrdList = null;
            //获取需要考勤的员工
            List<EmployeeInfo> listEmployee = new List<EmployeeInfo>();
            List<EmployeeInfo> dbListEmployee;
            empDao.Employee_GetByID(calculatedCondition.EmpList, out dbListEmployee);
            List<long> listEmployeeID= new List<long>();
            // Keeps only the first row per EmployeeID and preserves the returned order, which
            // every index-based merge below relies on.
            for (int i = 0; i < dbListEmployee.Count; i++)
            {
                if (listEmployeeID.Contains(dbListEmployee[i].EmployeeID) == false)
                {
                    listEmployee.Add(dbListEmployee[i]);
                    listEmployeeID.Add(dbListEmployee[i].EmployeeID);
                }
            }

            //获取代码与姓名
            List<EmployeeShortInfo> empShortList;
            // Looked up by the raw EmpList but read below by the index i of the de-duplicated
            // list, so this list must come back in the same order as listEmployee for branch names
            // to line up.
            empDao.EmployeeShort_GetByListID(calculatedCondition.EmpList, out empShortList);

            //获取所有员工的排班情况
            List<ArrangeShift> allArrangeValues;
            // The merge loop below expects these shifts grouped by employee, in the same order as
            // listEmployee.
            arrangeDao.Arr_GetByEmpIDlist(calculatedCondition.EmpList, calculatedCondition.BeginDate, calculatedCondition.EndDate, false, out allArrangeValues);

            //初始化需要考勤计算的员工的基本属性和排班情况
            int k = 0; //指向排班数据
            // k is a cursor into allArrangeValues that only moves forward. Example: shifts for
            // employees A, A, B and listEmployee A, B: for A, k goes 0, 1, 2 and the loop stops
            // because entry 2 is B; for B, entry 2 is added and, being the last entry, the loop
            // breaks with k still 2.
            for (int i = 0; i < listEmployee.Count; i++)
            {
                AttendInfo AttendInfo = new AttendInfo();
                AttendInfo.BrchID = listEmployee[i].BrchID;
                AttendInfo.BrchName = empShortList[i].BranchName;
                AttendInfo.EmployeeID = listEmployee[i].EmployeeID;
                AttendInfo.EmployeeCode = listEmployee[i].EmployeeCode;
                AttendInfo.RealEmployeeCode = listEmployee[i].RealEmployeeCode;
                AttendInfo.EmployeeName = listEmployee[i].EmployeeName;

        
                // Rules copies the employee's check, overtime and sign-in/sign-out flags; the
                // final loop of this method uses them to drop idle employees and rewrite shift
                // settings.
                AttendInfo.Rules = new EmployeeRules();
                AttendInfo.Rules.EmployeeID = listEmployee[i].EmployeeID;
                AttendInfo.Rules.IsCheck = listEmployee[i].IsCheck;
                AttendInfo.Rules.CanOvertime = listEmployee[i].CanOvertime;
                AttendInfo.Rules.OffRule = listEmployee[i].OffRule;
                AttendInfo.Rules.OnRule = listEmployee[i].OnRule;
                AttendInfo.BeginDate = calculatedCondition.BeginDate;
                AttendInfo.EndDate = calculatedCondition.EndDate;
                AttendInfo.BeginAttDate = listEmployee[i].BeginAttDate;
                AttendInfo.EndAttDate = listEmployee[i].EndAttDate;
                AttendInfo.ListShift = new List<ArrangeShift>();

                // The Count test guards an empty arrangement list, where index 0 would throw. Once
                // the last entry is consumed k stays on it, so a later employee with no shifts is
                // compared against that entry and adds nothing.
                while (allArrangeValues.Count > 0 && listEmployee[i].EmployeeID == allArrangeValues[k].employeeShortInfo.EmployeeID)
                {
                    AttendInfo.ListShift.Add(allArrangeValues[k]);

                    if (k < allArrangeValues.Count - 1)
                    {
                        k++;
                    }
                    else
                    {
                        break;
                    }
                }
                attInfoList.Add(AttendInfo);
            }

            // All readers below share the variable dr; each pass closes it before the next query
            // reassigns it, and the finally block closes whichever one is still open if a pass
            // throws.
            try
            {
                #region 有考勤,填充每日考勤班次列表
                // Stored results from the normal, sign-in and sum views are loaded only when
                // IsCalculateBefore is false; the adjustment views further down are read in both
                // cases.
                if (!calculatedCondition.IsCalculateBefore)
                {
                    // Rows arrive sorted by numeric employee code, shift date and NewBeginTime;
                    // the empty condition adds no filter beyond the employee list and the widened
                    // date window.
                    dr = GetPeriodmentRetInfo(calculatedCondition, "kqz_view_result_normal", "", "NewBeginTime");
                    // k is reset because each view is a separate pass over the same employee
                    // order.
                    k = 0;
                    while (dr.Read())
                    {
                        DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                        DateTime tmpShiftDate = shiftDate.Date;
                        // Advances k to this row's employee. This relies on the view order
                        // matching attInfoList: k never moves back, and a row whose employee is
                        // not found ahead runs k past the end of the list and throws.
                        while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                        {
                            k++;
                        }

                        // Card records and check status come from the row. The period itself is
                        // attached only once a matching arranged period is found, and a row that
                        // matches none is dropped.
                        PeriodResultWork prWork = GetPeriodResultWork(dr, true);
                        tmpPrdID = DaoHelper.GetLong(dr,"PERIODID", 0);
                        long shiftID = DaoHelper.GetLong(dr, "SHIFTID", 0);
                        short tmpShiftOrder = DaoHelper.GetShort(dr, "SHIFTORDER", 0);
                        short tmpShiftType = DaoHelper.GetShort(dr, "SHIFTTYPE", 0);
                        // Looks for the arranged shift that is NORMAL (or has type value -1),
                        // whose begin-to-end dates contain the result's date, and whose ID and
                        // type equal the row's SHIFTID and SHIFTTYPE.
                        foreach (ArrangeShift AS in attInfoList[k].ListShift)
                        {
                            if ((AS.Shift.ShiftType == SHIFT_TYPE.NORMAL)||((int)AS.Shift.ShiftType==-1))
                            {
                                if (tmpShiftDate <= AS.ShiftEndTime.Date && tmpShiftDate >= AS.ShiftBeginTime.Date)
                                {
                                    if (AS.Shift.ShiftID == shiftID && (short)AS.Shift.ShiftType == tmpShiftType)
                                    {
                                        // A ShiftInfo holds its periods in several lists, and the
                                        // first list with a NORMAL period carrying the row's
                                        // PERIODID wins. That period object is the same instance
                                        // the arranged shift holds, so the rule changes made at
                                        // the end of this method are seen through the result too.
                                        foreach (List<PeriodBase> workPeriodBaseList in (AS.Shift as ShiftInfo).ListPrdList)
                                        {
                                            tmpPrdList = workPeriodBaseList;
                                            // The anonymous method captures tmpPrdID, so it reads
                                            // the current row's value when Find runs.
                                            Predicate<PeriodBase> d3 = delegate(PeriodBase p) { return p.PeriodID == tmpPrdID && p.PrdType == PRD_TYPE.NORMAL; };
                                            PeriodNormal periodNormal = tmpPrdList.Find(d3) as PeriodNormal;
                                            if (periodNormal != null)
                                            {
                                                prWork.Period = periodNormal;
                                                // Results are keyed by calendar date only. The first
                                                // period of a date creates a ShiftResultNormal
                                                // carrying the row's SHIFTORDER, and later periods
                                                // on that date are appended to it.
                                                if (attInfoList[k].DictShiftRet.ContainsKey(tmpShiftDate))
                                                {
                                                    attInfoList[k].DictShiftRet[tmpShiftDate].WorkPeriods.Add(prWork);
                                                }
                                                else
                                                {
                                                    ShiftResultNormal newSR = new ShiftResultNormal();
                                                    newSR.Shift = AS.Shift;
                                                    newSR.ShiftOrder = tmpShiftOrder;
                                                    newSR.WorkPeriods = new List<PeriodResultBase>();
                                                    newSR.WorkPeriods.Add(prWork);
                                                    attInfoList[k].DictShiftRet.Add(tmpShiftDate, newSR);
                                                }
                                                // Stops at the first matching list so a row is never
                                                // added twice.
                                                break;
                                            }
                                        }
                                        // Period is non-null only when this row was stored, which
                                        // ends the search over the employee's shifts.
                                        if (prWork.Period != null)
                                        {
                                            break;
                                        }
                                    }
                                }                            
                            }
                        }
                    }
                    // Closed before dr is reassigned so this reader is not left open.
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }
                    //签到
                    if (!calculatedCondition.IsCalculateBefore)
                    {
                        // Sign-in rows sort by PeriodBegin within each employee and date.
                        dr = GetPeriodmentRetInfo(calculatedCondition, "kqz_view_result_signin", "", "PeriodBegin");
                        k = 0;
                        while (dr.Read())
                        {
                            DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                            DateTime tmpShiftDate = shiftDate.Date;
                            while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                            {
                                k++;
                            }

                            // Rcd stays null when CARDTIME is null; UpdateSignin reads Rcd.RcdID,
                            // so such a period needs a record before it is written back.
                            PeriodResultSignin prSignin = new PeriodResultSignin();
                            // Sign-in rows name their period and shift through PERIODSID and
                            // SHIFTSID rather than PERIODID and SHIFTID.
                            tmpPrdID = DaoHelper.GetLong(dr, "PERIODSID", 0);
                            long shiftSID = DaoHelper.GetLong(dr, "SHIFTSID", 0);

                            if (dr["CARDTIME"] != DBNull.Value)
                            {
                                prSignin.Rcd = new RcdRet();

                                prSignin.Rcd.RcdID = DaoHelper.GetLong(dr, "CARDID", 0);
                                prSignin.Rcd.RcdTime = DaoHelper.GetDateTime(dr, "CARDTIME", AttRuleInfo.MINDAY);
                            }

                            foreach (ArrangeShift AS in attInfoList[k].ListShift)
                            {
                                if (AS.Shift.ShiftType == SHIFT_TYPE.SIGNIN)
                                {
                                    if (tmpShiftDate <= AS.ShiftEndTime.Date && tmpShiftDate >= AS.ShiftBeginTime.Date)
                                    {
                                        if (AS.Shift.ShiftID == shiftSID)
                                        {
                                            // Sign-in shifts keep a single period list. Find
                                            // returns null when no SIGNIN period has this ID, and
                                            // the result is still added with a null Period.
                                            tmpPrdList = (AS.Shift as ShiftInfoSignin).ListPrd;
                                            Predicate<PeriodBase> d2 = delegate(PeriodBase p) { return p.PeriodID == tmpPrdID && p.PrdType == PRD_TYPE.SIGNIN; };
                                            prSignin.Period = tmpPrdList.Find(d2);
                                            // Uses the ShiftResult overload, which creates a plain
                                            // ShiftResult for a new date but otherwise appends to
                                            // whatever result already holds that date, including a
                                            // normal shift's result.
                                            AddToDictionary(attInfoList[k].DictShiftRet, tmpShiftDate, prSignin, AS.Shift);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (dr != null && !dr.IsClosed)
                    {
                        dr.Close();
                    }
                    //班次考勤
                    if (!calculatedCondition.IsCalculateBefore)
                    {
                        // Each sum row carries a begin and an end card; rows are sorted by
                        // BeginCardTime.
                        dr = GetPeriodmentRetInfo(calculatedCondition, "kqz_view_result_sum", "", "BeginCardTime");
                        k = 0;
                        while (dr.Read())
                        {
                            DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                            DateTime tmpShiftDate = shiftDate.Date;
                            while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                            {
                                k++;
                            }

                            PeriodResultSum sumPeriod = new PeriodResultSum();
                            // SHIFTSUMID holds a shift ID, not a period ID, and is matched against
                            // shift IDs below.
                            tmpPrdID = DaoHelper.GetLong(dr, "SHIFTSUMID", 0);
                            // Each card record is created only when its time column is non-null,
                            // so BeginRcd or EndRcd may remain unset.
                            if (dr["BEGINCARDTIME"] != DBNull.Value)
                            {
                                sumPeriod.BeginRcd = new RcdRet();
                                sumPeriod.BeginRcd.RcdID = DaoHelper.GetLong(dr, "BEGINCARDID", 0);
                                sumPeriod.BeginRcd.RcdTime = DaoHelper.GetDateTime(dr, "BEGINCARDTIME", AttRuleInfo.MINDAY);
                            }
                            if (dr["ENDCARDTIME"] != DBNull.Value)
                            {
                                sumPeriod.EndRcd = new RcdRet();
                                sumPeriod.EndRcd.RcdID = DaoHelper.GetLong(dr, "ENDCARDID", 0);
                                sumPeriod.EndRcd.RcdTime = DaoHelper.GetDateTime(dr, "ENDCARDTIME", AttRuleInfo.MINDAY);
                            }
                            // Searches the arrangements of all employees, not just employee k, and
                            // uses the first SUM shift with this ID; a row with no such shift is
                            // skipped.
                            ArrangeShift sumShift = allArrangeValues.Find(p => p.Shift.ShiftID == tmpPrdID && p.Shift.ShiftType == SHIFT_TYPE.SUM);
                            if (sumShift != null)
                            {
                                AddToDictionary(attInfoList[k].DictShiftRet, tmpShiftDate, sumPeriod, sumShift.Shift);
                            }
                        }
                    }
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
                #endregion

                #region 填充额外调整部分
                // Approved adjustments: the condition keeps rows with PRDSTATUS=1, and
                // GetAdjustmentRetInfo reads the _cal variant of each view when IsCalculateBefore
                // is false. Each adjustment type fills its own per-date list on the employee.
                dr = GetAdjustmentRetInfo(calculatedCondition, "kqz_view_result_addShift", " and PRDSTATUS=1 ", "BeginTime");
                k = 0;
                while (dr.Read())
                {
                    DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                    DateTime tmpShiftDate = shiftDate.Date;
                    while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                    {
                        k++;
                    }
                    // Added shifts become PeriodWork periods typed ADDSHIFT, with their ID taken
                    // from the AddShiftID column.
                    AddToDictionary(attInfoList[k].DictAdd, GetPeriodResultWork(dr, PRD_TYPE.ADDSHIFT, "AddShiftID"), tmpShiftDate);
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }

                // The condition text has no leading space here, but the query template already
                // puts one before it.
                dr = GetAdjustmentRetInfo(calculatedCondition, "kqz_view_result_overTime", "and PRDSTATUS=1 ", "BeginTime");
                k = 0;
                while (dr.Read())
                {
                    DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                    DateTime tmpShiftDate = shiftDate.Date;
                    while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                    {
                        k++;
                    }
                    // For overtime rows, GetPeriodResultWork also reads OVERTYPEID and
                    // OVERSETTYPE.
                    AddToDictionary(attInfoList[k].DictOverTime,GetPeriodResultWork(dr,PRD_TYPE.OVERTIME,"OvertimeID"), tmpShiftDate);
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }

                dr = GetAdjustmentRetInfo(calculatedCondition, "kqz_view_result_break", " and PRDSTATUS=1 ", "BeginTime");
                k = 0;
                while (dr.Read())
                {
                    DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                    DateTime tmpShiftDate = shiftDate.Date;
                    while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                    {
                        k++;
                    }
                    // Breaks pass an empty rest-type column name, so GetPeriodRest leaves RestType
                    // at its default.
                    AddToDictionary(attInfoList[k].DictBreak, GetPeriodRest(dr, PRD_TYPE.BREAK, "BreakID", string.Empty), tmpShiftDate);
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }

                dr = GetAdjustmentRetInfo(calculatedCondition, "kqz_view_result_vacation", " and PRDSTATUS=1 ", "BeginTime");
                k = 0;
                while (dr.Read())
                {
                    DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                    DateTime tmpShiftDate = shiftDate.Date;
                    while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                    {
                        k++;
                    }
                    // Vacations and outings carry a rest type, read from VACATIONTYPE or OUTTYPE.
                    AddToDictionary(attInfoList[k].DictVacation, GetPeriodRest(dr,PRD_TYPE.VACATION, "vacationID", "VACATIONTYPE"), tmpShiftDate);
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }

                dr = GetAdjustmentRetInfo(calculatedCondition, "kqz_view_result_out", " and PRDSTATUS=1 ", "BeginTime");
                k = 0;
                while (dr.Read())
                {
                    DateTime shiftDate = Convert.ToDateTime(dr["SHIFTDATE"]);
                    DateTime tmpShiftDate = shiftDate.Date;
                    while (Convert.ToInt64(dr["EMPLOYEEID"]) != attInfoList[k].EmployeeID)
                    {
                        k++;
                    }
                    AddToDictionary(attInfoList[k].DictOut, GetPeriodRest(dr,PRD_TYPE.OUT, "OutID", "OUTTYPE"), tmpShiftDate);
                }
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
                #endregion
            }
            finally
            {
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
            }

            //应用闲置考勤
            //按照班次信息，再次修改班次参数、员工个性化信息
            for (k = attInfoList.Count - 1; k >= 0; k--)
            {
                // The loop runs backwards so removing entry k does not shift the entries still to
                // be visited. Idle employees are removed only here, after every reader pass,
                // because the views still return their rows and the k cursor needs their entries
                // to stay aligned.
                if (!attInfoList[k].Rules.IsCheck) //闲置
                {
                    attInfoList.Remove(attInfoList[k]);
                    continue;
                }
                //不允许加班
                if (!attInfoList[k].Rules.CanOvertime && attInfoList[k].ListShift != null)
                {
                    // When overtime is not allowed, normal shifts stop generating automatic
                    // overtime and sum shifts ignore overtime. These flags are written onto the
                    // shift objects themselves.
                    foreach (ArrangeShift AS in attInfoList[k].ListShift)
                    {
                        if(AS.Shift != null)
                        {
                            if (AS.Shift is ShiftInfo)
                            {
                                (AS.Shift as ShiftInfo).IsAutoOvertime = false;
                            }
                            if (AS.Shift is ShiftInfoSum)
                            {
                                (AS.Shift as ShiftInfoSum).IgnoreOvertime = true;
                            }
                        }
                    }
                }
                //签到特殊规则
                if (attInfoList[k].Rules.OnRule != SIGNIN_RULE.WrapCheck)
                {
                    // WrapCheck leaves each period's own begin-check setting untouched; Check
                    // forces it on, and any other value forces it off. Example: OnRule Check sets
                    // PeriodBeginChk true on every PeriodNormal of every ShiftInfo the employee is
                    // arranged on.
                    bool tmpPeriodBegin = attInfoList[k].Rules.OnRule == SIGNIN_RULE.Check;
                    foreach (ArrangeShift AS in attInfoList[k].ListShift)
                    {
                        // Only ShiftInfo shifts with at least one period list are touched; sign-in
                        // and sum shifts keep their settings.
                        if(AS.Shift != null && AS.Shift is ShiftInfo 
                            && (AS.Shift as ShiftInfo).ListPrdList != null 
                            && (AS.Shift as ShiftInfo).ListPrdList.Count > 0)
                        {
                            foreach (List<PeriodBase> LSper in (AS.Shift as ShiftInfo).ListPrdList)
                            {
                                foreach (PeriodBase per in LSper)
                                {
                                    if (per is PeriodNormal)
                                    {
                                        (per as PeriodNormal).PeriodBeginChk = tmpPeriodBegin;
                                    }
                                }
                            }
                        }
                    }
                }
                //签退特殊规则
                if (attInfoList[k].Rules.OffRule != SIGNIN_RULE.WrapCheck)
                {
                    // The same rule applies to sign-off: OffRule Check sets PeriodEndChk true, and
                    // any other value except WrapCheck sets it false.
                    bool tmpPeriodEnd = attInfoList[k].Rules.OffRule == SIGNIN_RULE.Check;
                    foreach (ArrangeShift AS in attInfoList[k].ListShift)
                    {
                        if (AS.Shift != null && AS.Shift is ShiftInfo
                            && (AS.Shift as ShiftInfo).ListPrdList != null
                            && (AS.Shift as ShiftInfo).ListPrdList.Count > 0)
                        {
                            foreach (List<PeriodBase> LSper in (AS.Shift as ShiftInfo).ListPrdList)
                            {
                                foreach (PeriodBase per in LSper)
                                {
                                    if (per is PeriodNormal)
                                    {
                                        (per as PeriodNormal).PeriodEndChk = tmpPeriodEnd;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            ret = 0;
            return ret;
        }


        /// <summary>
        /// Resolves the employee set: the whole branch BrchID when EmployeeCodeOrName is null or
        /// empty, otherwise the employees matched by that text, with BrchID and OnlineAdminID
        /// passed along in both cases. It then overwrites calculatedCondition.EmpList, which stays
        /// changed for the caller, and delegates to Att_GetByID, whose result code is discarded;
        /// this method returns 0.
        /// </summary>
        public long Att_GetByBrchID(CalculateCondition calculatedCondition, out List<AttendInfo> listAtt)
        {
            List<EmployeeInfo> listEmp = null;
            List<long> empIdList = new List<long>();
            if (calculatedCondition.EmployeeCodeOrName == null || calculatedCondition.EmployeeCodeOrName == "")
            {
                empDao.Employee_GetByBrchID(calculatedCondition.BrchID, true, false, false, out listEmp, calculatedCondition.OnlineAdminID);
            }
            else
            {
                empDao.Employee_GetByStr(calculatedCondition.EmployeeCodeOrName, out listEmp,
                    calculatedCondition.BrchID, calculatedCondition.OnlineAdminID);
            }
            foreach (EmployeeInfo employeeInfo in listEmp)
            {
                empIdList.Add(employeeInfo.EmployeeID);
            }
            calculatedCondition.EmpList = empIdList;

            // If no employee was found, EmpList is empty and listAtt comes back null.
            Att_GetByID(calculatedCondition, out listAtt);
            return 0;
        }

        /// <summary>
        /// 插入考勤计算结果
        /// </summary>
        /// <param name="shiftResultList"></param>
        /// <returns></returns>
        public long Att_UpdateShiftResult(List<ShiftResult> shiftResultList)
        {
            // Starts at -1, so a first result of none of the three handled subtypes leaves ret at
            // -1 and rolls everything back; on a later item, an unhandled type keeps the previous
            // item's value. An empty list commits nothing and returns this -1.
            long ret = -1;
            long resultAttInfoID = 0;
            try
            {
                // One transaction covers every result, so a single failure also undoes the headers
                // and periods already written for earlier results.
                dbExecute.StartTran();
                foreach (ShiftResult sr in shiftResultList)
                {
                    //插入结果
                    resultAttInfoID = AddResultAttInfo(sr);
                    // The header row is written first because every period row the type-specific
                    // writer inserts references its returned ID.
                    if (sr is ShiftResultNormal)
                    {
                        ret = UpdateNormal(sr, resultAttInfoID);
                    }
                    else if (sr is ShiftResultSignin)
                    {
                        ret = UpdateSignin(sr, resultAttInfoID);
                    }
                    else if (sr is ShiftResultSum)
                    {
                        ret = UpdateSum(sr, resultAttInfoID);
                    }
                    // A KQZ_CALCULATED row for the shift date is added only when the result has
                    // work periods; Att_IfCalculate checks for this row.
                    if (ret != -1 && sr.WorkPeriods.Count > 0)
                    {
                        ret = insertCalculated(sr.EmployeeID, sr.ShiftDate, sr.ShiftDate);
                    }
                    // A -1 from any step rolls back the whole transaction and returns immediately.
                    if (ret == -1)
                    {
                        dbExecute.RollbackTran();
                        return ret;
                    }
                }
                dbExecute.CommitTran();
            }
            catch (Exception)
            {
                // Any exception rolls back and is replaced by an ApplicationException with the
                // resource message; the original exception is not attached.
                dbExecute.RollbackTran();
                throw new ApplicationException(ResPub.AttDao_DB_Error);
            }
            // On success this is the last item's insertCalculated result, or its writer's result
            // when that item had no work periods.
            return ret;
        }

        /// <summary>
        /// Sets ifCalculate to 1 when KQZ_CALCULATED has a row for this employee whose BEGINDATE
        /// equals calculateDate formatted to the minute, and to 0 otherwise. Returns -1 if the
        /// query fails and 0 otherwise, so the answer is in the out parameter, not the return
        /// value.
        /// </summary>
        public long Att_IfCalculate(long employeeid, DateTime calculateDate, out long ifCalculate)
        {
            ifCalculate = 0;
            long ret = 0;
            // The ID and date are formatted straight into the SQL text; the date uses the same
            // minute format that insertCalculated writes, so both sides compare the same string
            // form.
            string sql = string.Format("SELECT EMPLOYEEID FROM KQZ_CALCULATED WHERE EMPLOYEEID = {0} "
                                       , employeeid);
            sql += string.Format(" and BEGINDATE = '{0}'  "
                                        , DBCommon.GetDateTimeStr(calculateDate, TIME_TYPE.MINUTE));
            IDataReader dr = null;
            if (dbExecute.ExcuteQuery(sql, out dr) == -1)
            {
                return -1;
            }
            if (dr.Read())
            {
                ifCalculate = 1;
            }

            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            return ret;
        }
        /// <summary>
        /// Builds and runs the query for an adjustment view, appending _cal to the view name when
        /// IsCalculateBefore is false. The window is widened by BeforeDays before BeginDate and by
        /// AfterDays after EndDate: for example, BeginDate on the 10th with BeforeDays 2 and
        /// EndDate on the 20th with AfterDays 1 reads the 8th to the 21st.
        /// </summary>
        private IDataReader GetAdjustmentRetInfo(CalculateCondition calculateCondition, string tableName, string conditionField, string orderField)
        {
            if (!calculateCondition.IsCalculateBefore)
            {
                tableName += "_cal";
            }
            string strEmpList = DBCommon.GetConditionByList(calculateCondition.EmpList, "T.EMPLOYEEID");
            string strBegin =DBCommon.GetDateTimeStr(calculateCondition.BeginDate.AddDays(-calculateCondition.BeforeDays),TIME_TYPE.MINUTE);
            string strEnd = DBCommon.GetDateTimeStr(calculateCondition.EndDate.AddDays(calculateCondition.AfterDays), TIME_TYPE.MINUTE);
            // EMPORDER casts EMPLOYEECODE to a big integer so employees sort numerically: codes 9
            // and 10 sort as 9 then 10, where a text sort would give 10 then 9. Every reader loop
            // depends on this order matching attInfoList.
            string strEmployeeIDorder = string.Format("{0} AS EMPORDER", this.dbExecute.GetCastByColumnAndType("T.EMPLOYEECODE", DATE_TYPE.BIGINT));
            // conditionField is inserted verbatim after the date filter, so it must be empty or
            // begin with its own AND; orderField breaks ties within an employee and date.
            string strSql = string.Format(
             "select {0}, T.* from {1} T where {4} AND ShiftDate>='{2}' and ShiftDate<='{3}' {5} order by EMPORDER, ShiftDate asc,{6} asc",
             strEmployeeIDorder,
             tableName,
             strBegin,
             strEnd,
             strEmpList,
             conditionField,
             orderField);
            IDataReader ret = null;
            // The status returned by ExcuteQuery is not checked; the caller gets whatever reader
            // the out parameter holds.
            dbExecute.ExcuteQuery(strSql, out ret);
            return ret;
        }
        /// <summary>
        /// Runs the same query as GetAdjustmentRetInfo, but always against the named view and never
        /// its _cal variant.
        /// </summary>
        private IDataReader GetPeriodmentRetInfo(CalculateCondition calculateCondition, string tableName, string conditionField, string orderField)
        {
            string strEmpList = DBCommon.GetConditionByList(calculateCondition.EmpList, "T.EMPLOYEEID");
            string strBegin =DBCommon.GetDateTimeStr(calculateCondition.BeginDate.AddDays(-calculateCondition.BeforeDays),TIME_TYPE.MINUTE);
            string strEnd = DBCommon.GetDateTimeStr(calculateCondition.EndDate.AddDays(calculateCondition.AfterDays), TIME_TYPE.MINUTE);
            string strEmployeeIDorder = string.Format("{0} AS EMPORDER", this.dbExecute.GetCastByColumnAndType("T.EMPLOYEECODE", DATE_TYPE.BIGINT));
            string strSql = string.Format(
            "select {0}, T.* from {1} T where {4} AND ShiftDate>='{2}' and ShiftDate<='{3}' {5} order by EMPORDER, ShiftDate asc,{6} asc",
             strEmployeeIDorder,
            tableName,
            strBegin,
            strEnd,
            strEmpList,
            conditionField,
            orderField);
            IDataReader ret = null;
            dbExecute.ExcuteQuery(strSql, out ret);
            return ret;
        }
        /// <summary>
        /// Builds a PeriodResultWork for an added-shift or overtime row. The common card fields
        /// come from the other overload, then a new PeriodWork is filled from the row and set as
        /// its Period. The ID column name differs per view, so the caller passes it.
        /// </summary>
        private PeriodResultWork GetPeriodResultWork(IDataReader dr, PRD_TYPE prdType, string periodIDFieldName)
        {
            PeriodResultWork prWork = GetPeriodResultWork(dr, false);

            PeriodWork allPrd = new PeriodWork();
            prWork.Period = allPrd;
            // Convert.ToInt16 and Convert.ToInt64 throw on DBNull, so PrdStatus, the span columns,
            // EMPLOYEEID and the ID column must be non-null in these views.
            allPrd.PrdStatus = (OVERTIMESTATUS)Convert.ToInt16(dr["PrdStatus"]);
            allPrd.BeginSpanBegin = Convert.ToInt16(dr["BEGINSPANBEGIN"]);
            allPrd.BeginSpanEnd = Convert.ToInt16(dr["BEGINSPANEND"]);
            allPrd.EndSpanBegin = Convert.ToInt16(dr["ENDSPANBEGIN"]);
            allPrd.EndSpanEnd = Convert.ToInt16(dr["ENDSPANEND"]);
            allPrd.EmployeeID = Convert.ToInt64(dr["EMPLOYEEID"]);
            allPrd.ShiftDate = DaoHelper.GetDateTime(dr, "SHIFTDATE", AttRuleInfo.MINDAY);
            if (prdType == PRD_TYPE.OVERTIME)
            {
                // These two values are unboxed straight to the enums, which succeeds only when the
                // column's boxed type is the enum's underlying type.
                allPrd.OverType = (OVER_TYPE)dr["OVERTYPEID"];
                allPrd.OverSetType = (OVER_SETTYPE)dr["OVERSETTYPE"];
            }
            allPrd.PrdType = prdType;
            allPrd.PeriodBegin = DaoHelper.GetDateTime(dr, "BEGINTIME", AttRuleInfo.MINDAY);
            allPrd.PeriodEnd = DaoHelper.GetDateTime(dr, "ENDTIME", AttRuleInfo.MINDAY);
            allPrd.PeriodID = Convert.ToInt64(dr[periodIDFieldName]);
            // Missing check flags default to true.
            allPrd.PeriodBeginChk = DaoHelper.GetBoolean(dr, "BEGINCHK", true);
            allPrd.PeriodEndChk = DaoHelper.GetBoolean(dr, "ENDCHK", true); 
            // These replace the values the other overload already read, using Convert so that any
            // numeric column type is accepted.
            prWork.NewPrdLen = Convert.ToInt16(dr["PRDLEN"]);
            prWork.NewBeginTime = DaoHelper.GetDateTime(dr, "NewBeginTime", AttRuleInfo.MINDAY);
            prWork.NewEndTime = DaoHelper.GetDateTime(dr, "NewEndTime", AttRuleInfo.MINDAY);
            prWork.BeginChkStatus = Convert.ToInt16(dr["BeginChkStatus"]);
            prWork.EndChkStatus = Convert.ToInt16(dr["EndChkStatus"]);
            // Convert.ToString turns a DBNull reason into an empty string.
            allPrd.Reason= Convert.ToString(dr["reason"]);
            return prWork;
        }
        /// <summary>
        /// Reads the card records and recalculated times shared by every work period. Missing IDs
        /// default to 0 and missing times to AttRuleInfo.MINDAY, and both card records are always
        /// created, unlike in the sign-in and sum readers.
        /// </summary>
        private PeriodResultWork GetPeriodResultWork(IDataReader dr, bool isNormal)
        {
            PeriodResultWork prWork = new PeriodResultWork();
            prWork.NewBeginTime = DaoHelper.GetDateTime(dr, "NEWBEGINTIME", AttRuleInfo.MINDAY);
            prWork.NewEndTime = DaoHelper.GetDateTime(dr, "NEWENDTIME", AttRuleInfo.MINDAY);
            prWork.BeginRcd = new RcdRet();
            prWork.BeginRcd.RcdID = DaoHelper.GetLong(dr, "BEGINCARDID", 0);
            prWork.BeginRcd.RcdTime = DaoHelper.GetDateTime(dr, "BEGINCARDTIME", AttRuleInfo.MINDAY);
            prWork.EndRcd = new RcdRet();
            prWork.EndRcd.RcdID = DaoHelper.GetLong(dr, "ENDCARDID", 0);
            prWork.EndRcd.RcdTime = DaoHelper.GetDateTime(dr, "ENDCARDTIME", AttRuleInfo.MINDAY);
            // A direct (short) cast, unlike Convert.ToInt16, throws unless the column arrives
            // boxed as Int16.
            prWork.BeginChkStatus = (short)dr["BeginChkStatus"];
            prWork.EndChkStatus = (short)dr["EndChkStatus"];
            prWork.NewPrdLen = Convert.ToInt16(dr["PRDLEN"]);
            return prWork;
        }
        /// <summary>
        /// 读取休息时段数据
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="prdType"></param>
        /// <returns></returns>
        private PeriodRest GetPeriodRest(IDataReader dr, PRD_TYPE prdType, string periodIDFieldName,string restTypeFieldName)
        {
            // Builds a break, vacation or outing period. Most columns fall back to defaults
            // through DaoHelper, but the ID column and PRDLEN are converted directly and must be
            // present.
            PeriodRest pRest = new PeriodRest();
            pRest.PrdStatus = (OVERTIMESTATUS)DaoHelper.GetShort(dr, "PrdStatus",0);
            pRest.EmployeeID = DaoHelper.GetLong(dr, "EMPLOYEEID", 0);
            pRest.IsDayAdjust = DaoHelper.GetBoolean(dr, "ISDAYADJUST", true);
            pRest.ShiftDate = DaoHelper.GetDateTime(dr, "SHIFTDATE", AttRuleInfo.MINDAY);
            pRest.PeriodBegin = DaoHelper.GetDateTime(dr, "BEGINTIME", AttRuleInfo.MINDAY);
            pRest.PeriodEnd = DaoHelper.GetDateTime(dr, "ENDTIME", AttRuleInfo.MINDAY);
            pRest.PeriodID = Convert.ToInt64(dr[periodIDFieldName]);
            // An empty column name skips RestType; breaks pass an empty name.
            if (restTypeFieldName != string.Empty)
            {
                pRest.RestType = DaoHelper.GetShort(dr, restTypeFieldName, 0);
            }
            pRest.PrdType = prdType;
            // PRDLEN is parsed from its string form.
            pRest.PeriodLen = Convert.ToInt16(dr["PRDLEN"].ToString());
            pRest.NewBeginTime = DaoHelper.GetDateTime(dr, "NEWBEGINTIME", AttRuleInfo.MINDAY);
            pRest.NewEndTime = DaoHelper.GetDateTime(dr, "NEWENDTIME", AttRuleInfo.MINDAY);
            pRest.Reason = Convert.ToString(dr["reason"]);
            return pRest;
        }
        /// <summary>
        /// Appends to the date's list, creating the list for the first period of that date.
        /// </summary>
        private void AddToDictionary(Dictionary<DateTime, List<PeriodResultWork>> dict, PeriodResultWork value, DateTime shiftdate)
        {
            if (dict.ContainsKey(shiftdate))
            {
                dict[shiftdate].Add(value);
            }
            else
            {
                List<PeriodResultWork> listPR = new List<PeriodResultWork>();
                listPR.Add(value);
                dict.Add(shiftdate, listPR);
            }
        }
        private void AddToDictionary(Dictionary<DateTime, List<PeriodRest>> dict, PeriodRest value, DateTime shiftdate)
        {
            if (dict.ContainsKey(shiftdate))
            {
                dict[shiftdate].Add(value);
            }
            else
            {
                List<PeriodRest> listPR = new List<PeriodRest>();
                listPR.Add(value);
                dict.Add(shiftdate, listPR);
            }
        }
        /// <summary>
        /// Unlike the list overloads, the value joins an existing ShiftResult for the date whatever
        /// its shift, and the shift argument applies only when a new result is created. New entries
        /// are plain ShiftResult objects with no ShiftOrder.
        /// </summary>
        private void AddToDictionary(Dictionary<DateTime, ShiftResult> dict, DateTime key, PeriodResultBase value, ShiftInfoBase shift)
        {
            ShiftResult SR = null;
            if (dict.ContainsKey(key))
            {
                SR = dict[key];
                SR.WorkPeriods.Add(value);
            }
            else
            {
                SR = new ShiftResult();
                SR.Shift = shift;
                SR.WorkPeriods = new List<PeriodResultBase>();
                SR.WorkPeriods.Add(value);
                dict.Add(key, SR);
            }
        }


        /// <summary>
        /// Writes the KQZ_CALCULATED marker; callers pass the shift date as both begin and end,
        /// formatted to the minute. Returns -1 on failure and 0 otherwise.
        /// </summary>
        private long insertCalculated(long employeeid, DateTime beginDate, DateTime endDate)
        {
        	string sql = "";
        	sql = "INSERT INTO KQZ_CALCULATED (EMPLOYEEID,BEGINDATE,ENDDATE) VALUES (";
        	sql += string.Format(" '{0}',", employeeid);
        	sql += string.Format(" '{0}' , ", DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.MINUTE));
        	sql += string.Format(" '{0}' ) ", DBCommon.GetDateTimeStr(endDate, TIME_TYPE.MINUTE));
        	if (dbExecute.ExecuteNonQuery(sql, null) == -1)
            {
                return -1;
            }
        	return 0;
        }
        /// <summary>
        /// Writes the header row through PRO_RESULTATTINFO_UPDATE and returns the scalar it yields;
        /// every period row of this result references that value as its ID. ShiftOrder is known
        /// only for normal results and is 0 for the others.
        /// </summary>
        private long AddResultAttInfo(ShiftResult shiftResult)
        {
            short shiftorder = 0;
            if (shiftResult is ShiftResultNormal)
            {
                shiftorder = (shiftResult as ShiftResultNormal).ShiftOrder;
            }
            // @resultattinfoid is declared as an output parameter, but the returned ID is taken
            // from the ExecuteScalar value.
            FbParameter[] prms = new FbParameter[]
                {
                    new FbParameter("@EMPLOYEEID", FbDbType.BigInt){Value = shiftResult.EmployeeID},
                    new FbParameter("@ShiftId", FbDbType.BigInt){Value = shiftResult.Shift.ShiftID},
                    new FbParameter("@ShiftOrder", FbDbType.SmallInt){Value = shiftorder},
                    new FbParameter("@ShiftType", FbDbType.SmallInt){Value = shiftResult.Shift.ShiftType},
                    new FbParameter("@ShiftDate", FbDbType.TimeStamp ){Value = shiftResult.ShiftDate},
                    new FbParameter("@IsShouldAtt", FbDbType.SmallInt){Value = shiftResult.IsShouldAtt},
                    new FbParameter("@DayType", FbDbType.SmallInt){Value = shiftResult.DayType},
                    new FbParameter("@resultattinfoid",FbDbType.BigInt){Value=0,Direction =ParameterDirection.Output}
                };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULTATTINFO_UPDATE", prms));
            return ret;
        }
        /// <summary>
        /// Writes each work period through the procedure for its type (NORMAL, ADDSHIFT or
        /// OVERTIME), then each rest period dated on the result's ShiftDate (OUT, BREAK or
        /// VACATION). The first -1 stops the remaining writes and is returned; otherwise the method
        /// returns 0.
        /// </summary>
        private long UpdateNormal(ShiftResult shiftResult, long resultAttInfoID)
        {
            ShiftResultNormal shiftResultNormal = shiftResult as ShiftResultNormal;
            if (shiftResultNormal == null)
            {
                return -1;
            }
            foreach (PeriodResultWork prwork in shiftResultNormal.WorkPeriods)
            {
                if (shiftResult.ShiftDate == shiftResultNormal.ShiftDate)
                {
                    // Because of the &&, a writer runs only when the type matches, and only its -1
                    // causes an early return.
                    if (prwork.Period.PrdType == PRD_TYPE.NORMAL && AddResultNormal_normal(prwork, resultAttInfoID) == -1)
                    {
                        return -1;
                    }

                    if (prwork.Period.PrdType == PRD_TYPE.ADDSHIFT && AddResultNormal_add(prwork, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                    if (prwork.Period.PrdType == PRD_TYPE.OVERTIME && AddResultNormal_overtime(prwork, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                }

            }
            // Rest periods dated on other days are skipped, so each one is stored only under the
            // result for its own date.
            foreach (PeriodRest prest in shiftResultNormal.RestPeriods)
            {
                if (prest.ShiftDate == shiftResult.ShiftDate)
                {
                    if (prest.PrdType == PRD_TYPE.OUT && AddResultRest_out(prest, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                    if (prest.PrdType == PRD_TYPE.BREAK && AddResultRest_break(prest, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                    if (prest.PrdType == PRD_TYPE.VACATION && AddResultRest_vacation(prest, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Each rest writer returns the procedure's scalar, and callers treat it as a failure only
        /// when it is -1.
        /// </summary>
        private long AddResultRest_out(PeriodRest prest, long resultAttInfoID)
        {
            FbParameter[] prms=new FbParameter[]{
                new FbParameter("@OutID",FbDbType.BigInt){Value=prest.PeriodID},
                new FbParameter("@OutType",FbDbType.Integer){Value=prest.RestType},
                new FbParameter("@ResultAttInfoID",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@BeginTime",FbDbType.TimeStamp){Value=prest.NewBeginTime},
                new FbParameter("@EndTime",FbDbType.TimeStamp){Value=prest.NewEndTime},
                new FbParameter("@PrdLen",FbDbType.BigInt){Value=prest.PeriodLen},
                new FbParameter("@OutReason",FbDbType.VarChar){Value=prest.Reason}
            };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULT_OUT_ADD", prms));
            return ret;
        }
        private long AddResultRest_break(PeriodRest prest, long resultAttInfoID)
        {
            FbParameter[] prms = new FbParameter[]{
                new FbParameter("@BreakID",FbDbType.BigInt){Value=prest.PeriodID},
                new FbParameter("@ResultAttInfoID",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@BeginTime",FbDbType.TimeStamp){Value=prest.NewBeginTime},
                new FbParameter("@EndTime",FbDbType.TimeStamp){Value=prest.NewEndTime},
                new FbParameter("@PrdLen",FbDbType.BigInt){Value=prest.PeriodLen},
                new FbParameter("@BreakReason",FbDbType.VarChar){Value=prest.Reason}
            };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULT_BREAK_ADD", prms));
            return ret;
        }
        private long AddResultRest_vacation(PeriodRest prest, long resultAttInfoID)
        {
            FbParameter[] prms = new FbParameter[]{
                new FbParameter("@VacationID",FbDbType.BigInt){Value=prest.PeriodID},
                new FbParameter("@VacationType",FbDbType.Integer){Value=prest.RestType},
                new FbParameter("@ResultAttInfoID",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@BeginTime",FbDbType.TimeStamp){Value=prest.NewBeginTime},
                new FbParameter("@EndTime",FbDbType.TimeStamp){Value=prest.NewEndTime},
                new FbParameter("@PrdLen",FbDbType.BigInt){Value=prest.PeriodLen},
                new FbParameter("@VacationReason",FbDbType.VarChar){Value=prest.Reason}
            };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULT_VACATION_ADD", prms));
            return ret;
        }
        /// <summary>
        /// Stores a normal period's result, linking the period ID and both card record IDs to the
        /// header; GetPeriodResultWork always sets BeginRcd and EndRcd for these periods.
        /// </summary>
        private long AddResultNormal_normal(PeriodResultWork prwork, long resultAttInfoID)
        {
            FbParameter[] prms = new FbParameter[]
            {
                new FbParameter("@ResultAttInfoId",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@PeriodID",FbDbType.BigInt){Value=prwork.Period.PeriodID},
                new FbParameter("@BeginChkStatus",FbDbType.SmallInt){Value=prwork.BeginChkStatus},
                new FbParameter("@EndChkStatus",FbDbType.SmallInt){Value=prwork.EndChkStatus},
                new FbParameter("@NewBeginTime",FbDbType.TimeStamp){Value=prwork.NewBeginTime},
                new FbParameter("@NewEndTime",FbDbType.TimeStamp){Value=prwork.NewEndTime},
                new FbParameter("@NewPrdLen",FbDbType.SmallInt){Value=prwork.NewPrdLen},
                new FbParameter("@WorkTimeLen",FbDbType.SmallInt){Value=prwork.WorkTimeLen},
                new FbParameter("@LackTimeLen",FbDbType.SmallInt){Value=prwork.LackTimeLen},
                new FbParameter("@LaterLen",FbDbType.SmallInt){Value=prwork.LateTimeLen},
                new FbParameter("@EarlyLen",FbDbType.SmallInt){Value=prwork.EarlyTimeLen},
                new FbParameter("@BeginID",FbDbType.BigInt){Value=prwork.BeginRcd.RcdID},
                new FbParameter("@EndID",FbDbType.BigInt){Value=prwork.EndRcd.RcdID}
            };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULTPERIOD_ADD", prms));
            return ret;
        }
        /// <summary>
        /// Sends the same fields as a normal period, plus the added shift's reason, to the
        /// added-shift result procedure.
        /// </summary>
        private long AddResultNormal_add(PeriodResultWork prwork, long resultAttInfoID)
        {
            FbParameter[] prms = new FbParameter[]{
                new FbParameter("@ResultAttInfoID",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@AddShiftID",FbDbType.BigInt){Value=prwork.Period.PeriodID},
                new FbParameter("@BeginChkStatus",FbDbType.SmallInt){Value=prwork.BeginChkStatus},
                new FbParameter("@EndChkStatus",FbDbType.SmallInt){Value=prwork.EndChkStatus},
                new FbParameter("@NewBeginTime",FbDbType.TimeStamp){Value=prwork.NewBeginTime},
                new FbParameter("@NewEndTime",FbDbType.TimeStamp){Value=prwork.NewEndTime},
                new FbParameter("@NewPrdLen",FbDbType.SmallInt){Value=prwork.NewPrdLen},
                new FbParameter("@WorkTimeLen",FbDbType.SmallInt){Value=prwork.WorkTimeLen},
                new FbParameter("@LackTimeLen",FbDbType.SmallInt){Value=prwork.LackTimeLen},
                new FbParameter("@LaterLen",FbDbType.SmallInt){Value=prwork.LateTimeLen},
                new FbParameter("@EarlyLen",FbDbType.SmallInt){Value=prwork.EarlyTimeLen},
                new FbParameter("@BeginID",FbDbType.BigInt){Value=prwork.BeginRcd.RcdID},
                new FbParameter("@EndID",FbDbType.BigInt){Value=prwork.EndRcd.RcdID},
                new FbParameter("@AddShiftReason",FbDbType.VarChar){Value=prwork.Period.Reason}
            };
            long ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULT_ADDSHIFT_ADD", prms));
            return ret;
        }
        /// <summary>
        /// Overtime with PeriodID 0 has no stored adjustment yet, so one is created first through
        /// PRO_ADD_ADJUST_AUTOOVERTIME, with the new begin and end equal to the planned times. The
        /// result row is then added only for FINISH status; any other status returns 0, which
        /// callers count as success.
        /// </summary>
        private long AddResultNormal_overtime(PeriodResultWork prwork, long resultAttInfoID)
        {
            long ret = 0;
            PeriodWork tmpPeriod = (PeriodWork)prwork.Period;
            if (tmpPeriod.PeriodID == 0)
            {
                FbParameter[] prms1 = new FbParameter[]{
                new FbParameter("@EmployeeID",FbDbType.BigInt){Value=tmpPeriod.EmployeeID},
                new FbParameter("@OverTypeID",FbDbType.Integer){Value=Convert.ToInt32(tmpPeriod.OverType)},
                new FbParameter("@OverSetType",FbDbType.Integer){Value=Convert.ToInt32(tmpPeriod.OverSetType)},
                new FbParameter("@PrdStatus",FbDbType.SmallInt){Value=tmpPeriod.PrdStatus},
                new FbParameter("@ShiftDate",FbDbType.TimeStamp){Value=tmpPeriod.ShiftDate},
                new FbParameter("@BeginTime",FbDbType.TimeStamp){Value=tmpPeriod.PeriodBegin},
                new FbParameter("@EndTime",FbDbType.TimeStamp){Value=tmpPeriod.PeriodEnd},
                new FbParameter("@NewBeginTime",FbDbType.TimeStamp){Value=tmpPeriod.PeriodBegin},
                new FbParameter("@NewEndTime",FbDbType.TimeStamp){Value=tmpPeriod.PeriodEnd},
                new FbParameter("@BeginSpanBegin",FbDbType.SmallInt){Value=tmpPeriod.BeginSpanBegin},
                new FbParameter("@BeginSpanEnd",FbDbType.SmallInt){Value=tmpPeriod.BeginSpanEnd},
                new FbParameter("@EndSpanBegin",FbDbType.SmallInt){Value=tmpPeriod.EndSpanBegin},
                new FbParameter("@EndSpanEnd",FbDbType.SmallInt){Value=tmpPeriod.EndSpanEnd},
                new FbParameter("@BeginChk",FbDbType.SmallInt){Value=tmpPeriod.PeriodBeginChk},
                new FbParameter("@EndChk",FbDbType.SmallInt){Value=tmpPeriod.PeriodEndChk},
                new FbParameter("@BEGINCHKSTATUS",FbDbType.SmallInt){Value=prwork.BeginChkStatus},
                new FbParameter("@ENDCHKSTATUS",FbDbType.SmallInt){Value=prwork.EndChkStatus},
                new FbParameter("@PrdLen",FbDbType.Integer){Value=Convert.ToInt32(tmpPeriod.PeriodLen)},
                new FbParameter("@ISCHECK",FbDbType.SmallInt){Value=(short)tmpPeriod.IsCheck},
                new FbParameter("@OVERTIMEID",FbDbType.BigInt){Value=0,Direction =ParameterDirection.Output}
                };
                // Writing the returned ID back onto the period means the result insert below, and
                // any later save of the same object, refers to the stored adjustment instead of
                // creating another.
                tmpPeriod.PeriodID = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_ADD_ADJUST_AUTOOVERTIME", prms1));
            }
            if (tmpPeriod.PrdStatus == OVERTIMESTATUS.FINISH)
            {
                FbParameter[] prms = new FbParameter[]{
                new FbParameter("@ResultAttInfoID",FbDbType.BigInt){Value=resultAttInfoID},
                new FbParameter("@OvertimeID",FbDbType.BigInt){Value=prwork.Period.PeriodID},
                new FbParameter("@OvertimeType",FbDbType.Integer){Value=((PeriodWork)prwork.Period).OverType},
                new FbParameter("@BeginChkStatus",FbDbType.SmallInt){Value=prwork.BeginChkStatus},
                new FbParameter("@EndChkStatus",FbDbType.SmallInt){Value=prwork.EndChkStatus},
                new FbParameter("@NewBeginTime",FbDbType.TimeStamp){Value=prwork.NewBeginTime},
                new FbParameter("@NewEndTime",FbDbType.TimeStamp){Value=prwork.NewEndTime},
                new FbParameter("@NewPrdLen",FbDbType.SmallInt){Value=prwork.NewPrdLen},
                new FbParameter("@WorkTimeLen",FbDbType.SmallInt){Value=prwork.WorkTimeLen},
                new FbParameter("@LackTimeLen",FbDbType.SmallInt){Value=prwork.LackTimeLen},
                new FbParameter("@LaterLen",FbDbType.SmallInt){Value=prwork.LateTimeLen},
                new FbParameter("@EarlyLen",FbDbType.SmallInt){Value=prwork.EarlyTimeLen},
                new FbParameter("@BeginID",FbDbType.BigInt){Value=prwork.BeginRcd.RcdID},
                new FbParameter("@EndID",FbDbType.BigInt){Value=prwork.EndRcd.RcdID},
                new FbParameter("@OvertimeReason",FbDbType.VarChar){Value=prwork.Period.Reason}
            };
                ret = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_RESULT_OVERTIME_ADD", prms));
            }
            return ret;
        }
        /// <summary>
        /// Inserts one kqz_resultSignin row per sign-in period with a parameterized statement, then
        /// the OUT and VACATION rest periods for the result's date; breaks are not written for
        /// sign-in shifts. Each period must have Period and Rcd set, since their IDs are read
        /// without a null check.
        /// </summary>
        private long UpdateSignin(ShiftResult shiftResult, long resultAttInfoID)
        {
            // The array is reused: each iteration replaces all three parameters before running the
            // insert.
            FbParameter[] prms = new FbParameter[3];

            // foreach casts each WorkPeriods item to PeriodResultSignin, so a list holding any
            // other period type throws InvalidCastException.
            foreach (PeriodResultSignin prSignin in shiftResult.WorkPeriods)
            {
                prms[0] = new FbParameter("@RESULTATTINFOID", resultAttInfoID);
                prms[1] = new FbParameter("@PeriodSID", prSignin.Period.PeriodID);
                prms[2] = new FbParameter("@CardID", prSignin.Rcd.RcdID);
                if (dbExecute.ExecuteNonQuery(@"insert into kqz_resultSignin (RESULTATTINFOID,PeriodSID,CardID) values
                                                                (@RESULTATTINFOID,@PeriodSID,@CardID)", prms) == -1)
                {
                    return -1;
                }
            }
            foreach (PeriodRest prest in (shiftResult as ShiftResultSignin).RestPeriods)
            {
                if (prest.ShiftDate == shiftResult.ShiftDate)
                {
                    if (prest.PrdType == PRD_TYPE.OUT && AddResultRest_out(prest, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                    if (prest.PrdType == PRD_TYPE.VACATION && AddResultRest_vacation(prest, resultAttInfoID) == -1)
                    {
                        return -1;
                    }
                }

            }
            return 0;
        }
        /// <summary>
        /// Sends each sum period's begin and end card IDs to PRO_RESULT_SUM_ADD; both card records
        /// must be set. The procedure's result is not checked, so this returns 0 once every row is
        /// sent, while an exception still reaches the rollback in Att_UpdateShiftResult.
        /// </summary>
        private long UpdateSum(ShiftResult shiftResult, long resultAttInfoID)
        {
            FbParameter[] prms = new FbParameter[3];
            foreach (PeriodResultSum prSign in shiftResult.WorkPeriods)
            {
                prms[0] = new FbParameter("@ResultAttInfoID",resultAttInfoID);
                prms[1] = new FbParameter("@BeginID",prSign.BeginRcd.RcdID);
                prms[2] = new FbParameter("@EndID",prSign.EndRcd.RcdID);
                dbExecute.ExecuteScalar("PRO_RESULT_SUM_ADD", prms);
            }
            return 0;
        }
        #endregion

    }
}
