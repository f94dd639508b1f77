/*
 * Reads and writes attendance data through the Firebird client types and a shared DbExecute
 * helper. It covers three kinds of rows: per-employee shift arrangements in kqz_Arrange,
 * branch-level shift lists kept in the same table, and five adjustment tables (add-shift,
 * overtime, out, break, vacation). Adjustment inserts go through stored procedures inside one
 * transaction. Most other work is SQL text built with dates from DBCommon.GetDateTimeStr and run
 * with ExcuteQuery, ExecuteNonQuery or GetExecuteDT. Reads turn rows into PeriodWork objects
 * (add-shift, overtime), PeriodRest objects (out, break, vacation), or ArrangeShift groups whose
 * shift details the shift DAO fills in. The Is4Brch column marks employee rows with 0 and branch
 * rows with 1, or 2 for the branch default, and EmployeeID holds the branch ID on branch rows.
 */
namespace Brilator.KMS.DAO.DBAccess
{
    using FirebirdSql.Data.FirebirdClient;
    using Brilator.KMS.DAO;
    using Brilator.KMS.Domain;
    using Brilator.KMS.Remoting;
    using Brilator.KMS.Types.Arrange;
    using Brilator.KMS.Types.Rules;
    using Brilator.KMS.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Most public methods return 0 on success and -1 as soon as a database call reports -1.
    /// Adjust_IsAttExists and Arr_EmployeeIsArranged also use 1 to mean "found".
    /// </summary>
    public class ArrangeDao : IArrangeDao
    {
        /// <summary>
        /// Every query, update, stored procedure call and transaction step in this class goes
        /// through this field, so it must hold a real DbExecute.
        /// </summary>
        private DbExecute dbExecute;
        private IEmployeeDao empDao;
        private IRuleDao ruleDao;
        private IShiftDao shiftDao;

        public ArrangeDao(IExecuteSql iExecuteSql)
        {
            // The `as` cast yields null when the IExecuteSql passed in is not a DbExecute, and
            // every method below then fails on its first database call.
            this.dbExecute = iExecuteSql as DbExecute;
            // The three helper DAOs get the same IExecuteSql instance that this class wraps.
            // Shift, rule and employee lookups made from here therefore use the same executor.
            this.shiftDao = new ShiftDao(iExecuteSql);
            this.ruleDao = new RuleDao(iExecuteSql);
            this.empDao = new EmployeeDao(iExecuteSql);
        }

        /// <summary>
        /// Inserts each adjustment through the stored procedure for its PRD_TYPE, all inside one
        /// transaction. A procedure that returns a nonzero code rejects that item but does not stop
        /// the batch. The rejected items are reported in addedAdjustReturningInfo as counts plus a
        /// tab-separated text block. An exception from any step rolls the whole batch back and is
        /// rethrown. The method returns 0 whenever it completes, so callers must read
        /// addedAdjustReturningInfo to learn about rejections.
        /// </summary>
        public long Adjust_Add(List<PeriodBase> adjustObjList, out AddedAdjustReturningInfo addedAdjustReturningInfo)
        {
            // The helper returns true when the list is non-null and has at least one item. A null
            // or empty list therefore throws before any database work starts.
            if (!this.adjustAddingInfoIsNull(adjustObjList))
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            List<EmployeeShortInfo> empInfoList = new List<EmployeeShortInfo>();
            // The call is made with an empty ID list. Its results become the lookup table used
            // only to describe rejected items in the error text.
            this.empDao.EmployeeShort_GetByListID(new List<long>(), out empInfoList);
            Dictionary<long, EmployeeShortInfo> empDictionary = new Dictionary<long, EmployeeShortInfo>();
            // Dictionary.Add throws on a repeated EmployeeID. The employee list must therefore
            // hold each ID at most once, or the method fails before the transaction starts.
            foreach (EmployeeShortInfo info in empInfoList)
            {
                empDictionary.Add(info.EmployeeID, info);
            }
            List<AdjustErrorInfo> adjustErrorInfoList = new List<AdjustErrorInfo>();
            long result = 0L;
            // The transaction opens only after the employee lookup, so that read stays outside it.
            // Everything from here to CommitTran is undone if an exception escapes.
            this.dbExecute.StartTran();
            try
            {
                for (int i = 0; i < adjustObjList.Count; i++)
                {
                    // Each case casts the item to the subclass its type implies. ADDSHIFT and
                    // OVERTIME must be PeriodWork objects, and OUT, BREAK and VACATION must be
                    // PeriodRest objects, or the cast throws and the batch rolls back.
                    PRD_TYPE prd_type = adjustObjList[i].PrdType;
                    switch (prd_type)
                    {
                        case PRD_TYPE.ADDSHIFT:
                        {
                            PeriodWork work = (PeriodWork)adjustObjList[i];
                            // The length is recomputed from the times and written back onto the
                            // caller's object. For example, 08:00 to 17:30 gives 570 minutes. A
                            // short holds at most 32767 minutes, about 22.7 days.
                            work.PeriodLen = (short)(work.PeriodEnd - work.PeriodBegin).TotalMinutes;
                            // The array order fixes which index each value below is written to.
                            // Adding or moving a parameter means renumbering every assignment in
                            // this case.
                            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@PrdStatus", FbDbType.SmallInt), new FbParameter("@ShiftDate", FbDbType.TimeStamp), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp), new FbParameter("@NewBeginTime", FbDbType.TimeStamp), new FbParameter("@NewEndTime", FbDbType.TimeStamp), new FbParameter("@BeginSpanBegin", FbDbType.SmallInt), new FbParameter("@BeginSpanEnd", FbDbType.SmallInt), new FbParameter("@EndSpanBegin", FbDbType.SmallInt), new FbParameter("@EndSpanEnd", FbDbType.SmallInt), new FbParameter("@BeginChk", FbDbType.SmallInt), new FbParameter("@EndChk", FbDbType.SmallInt), new FbParameter("@BEGINCHKSTATUS", FbDbType.SmallInt), new FbParameter("@ENDCHKSTATUS", FbDbType.SmallInt), new FbParameter("@PrdLen", FbDbType.Integer), new FbParameter("@ISCHECK", FbDbType.SmallInt), new FbParameter("@REASON", FbDbType.VarChar), new FbParameter("@RESULT", FbDbType.BigInt) };
                            parameters[0].Value = work.EmployeeID;
                            parameters[1].Value = work.PrdStatus;
                            parameters[2].Value = work.ShiftDate;
                            parameters[3].Value = work.PeriodBegin;
                            parameters[4].Value = work.PeriodEnd;
                            // The New begin and end parameters get the same instants as the
                            // original begin and end, so the procedure sees an unchanged period.
                            parameters[5].Value = work.PeriodBegin;
                            parameters[6].Value = work.PeriodEnd;
                            parameters[7].Value = work.BeginSpanBegin;
                            parameters[8].Value = work.BeginSpanEnd;
                            parameters[9].Value = work.EndSpanBegin;
                            parameters[10].Value = work.EndSpanEnd;
                            parameters[11].Value = work.PeriodBeginChk;
                            parameters[12].Value = work.PeriodEndChk;
                            // The two CHKSTATUS parameters repeat the begin and end check flags
                            // already given in BeginChk and EndChk.
                            parameters[13].Value = work.PeriodBeginChk;
                            parameters[14].Value = work.PeriodEndChk;
                            parameters[15].Value = Convert.ToInt32(work.PeriodLen);
                            // Add-shift rows are always stored with source MACHINE, whatever
                            // IsCheck the item carries. OVERTIME, OUT and VACATION pass the item's
                            // own IsCheck instead.
                            parameters[16].Value = (short)ADJUSTSOURCE.MACHINE;
                            parameters[17].Value = work.Reason;
                            // RESULT is the only output parameter. The procedure's return, read
                            // through ExecuteScalar, is what the loop treats as the item's status
                            // code.
                            parameters[18].Direction = ParameterDirection.Output;
                            // A value of 0 means the item was accepted. Codes 1 to 4 have messages
                            // in getErrorTypeMessage, and any other nonzero code produces an empty
                            // message in the report.
                            result = Convert.ToInt64(this.dbExecute.ExecuteScalar("PRO_ADD_ADJUST_ADDSHIFT", parameters));
                            break;
                        }
                        case PRD_TYPE.OVERTIME:
                        {
                            PeriodWork work = (PeriodWork)adjustObjList[i];
                            // The overtime case recomputes PeriodLen the same way as the add-shift
                            // case, for example 18:00 to 20:00 gives 120. Unlike add-shift, it
                            // also passes the overtime type and set type.
                            work.PeriodLen = (short)(work.PeriodEnd - work.PeriodBegin).TotalMinutes;
                            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@OverTypeID", FbDbType.Integer), new FbParameter("@OverSetType", FbDbType.Integer), new FbParameter("@PrdStatus", FbDbType.SmallInt), new FbParameter("@ShiftDate", FbDbType.TimeStamp), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp), new FbParameter("@NewBeginTime", FbDbType.TimeStamp), new FbParameter("@NewEndTime", FbDbType.TimeStamp), new FbParameter("@BeginSpanBegin", FbDbType.SmallInt), new FbParameter("@BeginSpanEnd", FbDbType.SmallInt), new FbParameter("@EndSpanBegin", FbDbType.SmallInt), new FbParameter("@EndSpanEnd", FbDbType.SmallInt), new FbParameter("@BeginChk", FbDbType.SmallInt), new FbParameter("@EndChk", FbDbType.SmallInt), new FbParameter("@BEGINCHKSTATUS", FbDbType.SmallInt), new FbParameter("@ENDCHKSTATUS", FbDbType.SmallInt), new FbParameter("@PrdLen", FbDbType.Integer), new FbParameter("@ISCHECK", FbDbType.SmallInt), new FbParameter("@REASON", FbDbType.VarChar), new FbParameter("@RESULT", FbDbType.BigInt) };
                            parameters[0].Value = work.EmployeeID;
                            // OverType and OverSetType are enums, and Convert.ToInt32 sends their
                            // numeric values to the Integer parameters.
                            parameters[1].Value = Convert.ToInt32(work.OverType);
                            parameters[2].Value = Convert.ToInt32(work.OverSetType);
                            parameters[3].Value = work.PrdStatus;
                            parameters[4].Value = work.ShiftDate;
                            parameters[5].Value = work.PeriodBegin;
                            parameters[6].Value = work.PeriodEnd;
                            parameters[7].Value = work.PeriodBegin;
                            parameters[8].Value = work.PeriodEnd;
                            parameters[9].Value = work.BeginSpanBegin;
                            parameters[10].Value = work.BeginSpanEnd;
                            parameters[11].Value = work.EndSpanBegin;
                            parameters[12].Value = work.EndSpanEnd;
                            parameters[13].Value = work.PeriodBeginChk;
                            parameters[14].Value = work.PeriodEndChk;
                            parameters[15].Value = work.PeriodBeginChk;
                            parameters[16].Value = work.PeriodEndChk;
                            parameters[17].Value = Convert.ToInt32(work.PeriodLen);
                            // Overtime keeps the item's own IsCheck source, unlike add-shift and
                            // break.
                            parameters[18].Value = (short)work.IsCheck;
                            parameters[19].Value = work.Reason;
                            parameters[20].Direction = ParameterDirection.Output;
                            result = Convert.ToInt64(this.dbExecute.ExecuteScalar("PRO_ADD_ADJUST_OVERTIME", parameters));
                            break;
                        }
                        case PRD_TYPE.OUT:
                        {
                            PeriodRest rest = (PeriodRest)adjustObjList[i];
                            // OUT has no span or check fields and does not recompute PeriodLen.
                            // The length the caller set on the PeriodRest is sent as given.
                            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@OutType", FbDbType.SmallInt), new FbParameter("@PrdStatus", FbDbType.SmallInt), new FbParameter("@ShiftDate", FbDbType.TimeStamp), new FbParameter("@IsDayAdjust", FbDbType.SmallInt), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp), new FbParameter("@PrdLen", FbDbType.Integer), new FbParameter("@ISCHECK", FbDbType.SmallInt), new FbParameter("@REASON", FbDbType.VarChar), new FbParameter("@RESULT", FbDbType.BigInt) };
                            parameters[0].Value = rest.EmployeeID;
                            // RestType is sent as the out type here, and the same field is sent as
                            // the vacation type in the VACATION case.
                            parameters[1].Value = (short)rest.RestType;
                            parameters[2].Value = rest.PrdStatus;
                            parameters[3].Value = rest.ShiftDate;
                            // Convert.ToInt16 turns the IsDayAdjust flag into 1 for true and 0 for
                            // false for the SmallInt parameter.
                            parameters[4].Value = Convert.ToInt16(rest.IsDayAdjust);
                            parameters[5].Value = rest.PeriodBegin;
                            parameters[6].Value = rest.PeriodEnd;
                            parameters[7].Value = Convert.ToInt32(rest.PeriodLen);
                            parameters[8].Value = (short)rest.IsCheck;
                            parameters[9].Value = rest.Reason;
                            parameters[10].Direction = ParameterDirection.Output;
                            result = Convert.ToInt64(this.dbExecute.ExecuteScalar("PRO_ADD_ADJUST_OUT", parameters));
                            break;
                        }
                        case PRD_TYPE.BREAK:
                        {
                            PeriodRest rest = (PeriodRest)adjustObjList[i];
                            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@PrdStatus", FbDbType.SmallInt), new FbParameter("@ShiftDate", FbDbType.TimeStamp), new FbParameter("@IsDayAdjust", FbDbType.SmallInt), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp), new FbParameter("@PrdLen", FbDbType.Integer), new FbParameter("@ISCHECK", FbDbType.SmallInt), new FbParameter("@REASON", FbDbType.VarChar), new FbParameter("@RESULT", FbDbType.BigInt) };
                            parameters[0].Value = rest.EmployeeID;
                            parameters[1].Value = rest.PrdStatus;
                            parameters[2].Value = rest.ShiftDate;
                            parameters[3].Value = Convert.ToInt16(rest.IsDayAdjust);
                            parameters[4].Value = rest.PeriodBegin;
                            parameters[5].Value = rest.PeriodEnd;
                            parameters[6].Value = Convert.ToInt32(rest.PeriodLen);
                            // Break rows, like add-shift rows, are always stored with source
                            // MACHINE.
                            parameters[7].Value = (short)ADJUSTSOURCE.MACHINE;
                            parameters[8].Value = rest.Reason;
                            parameters[9].Direction = ParameterDirection.Output;
                            result = Convert.ToInt64(this.dbExecute.ExecuteScalar("PRO_ADD_ADJUST_BREAK", parameters));
                            break;
                        }
                        case PRD_TYPE.VACATION:
                        {
                            PeriodRest rest = (PeriodRest)adjustObjList[i];
                            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@VacationType", FbDbType.SmallInt), new FbParameter("@PrdStatus", FbDbType.SmallInt), new FbParameter("@ShiftDate", FbDbType.TimeStamp), new FbParameter("@IsDayAdjust", FbDbType.SmallInt), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp), new FbParameter("@PrdLen", FbDbType.Integer), new FbParameter("@ISCHECK", FbDbType.SmallInt), new FbParameter("@REASON", FbDbType.VarChar), new FbParameter("@RESULT", FbDbType.BigInt) };
                            parameters[0].Value = rest.EmployeeID;
                            parameters[1].Value = (short)rest.RestType;
                            parameters[2].Value = rest.PrdStatus;
                            parameters[3].Value = rest.ShiftDate;
                            parameters[4].Value = Convert.ToInt16(rest.IsDayAdjust);
                            parameters[5].Value = rest.PeriodBegin;
                            parameters[6].Value = rest.PeriodEnd;
                            parameters[7].Value = Convert.ToInt32(rest.PeriodLen);
                            parameters[8].Value = (short)rest.IsCheck;
                            parameters[9].Value = rest.Reason;
                            parameters[10].Direction = ParameterDirection.Output;
                            result = Convert.ToInt64(this.dbExecute.ExecuteScalar("PRO_ADD_ADJUST_VACATION", parameters));
                            break;
                        }
                    }
                    // Any nonzero code marks the item as rejected. The employee is looked up only
                    // for rejected items, so accepted items never touch the dictionary.
                    if (result != 0L)
                    {
                        long employeeIdFromAdjust = this.getEmployeeIdFromAdjust(adjustObjList[i]);
                        // The employee ID of a rejected item must be a key in the employee
                        // dictionary. Otherwise the indexer throws and the whole batch rolls back.
                        AdjustErrorInfo item = new AdjustErrorInfo(adjustObjList[i], empDictionary[employeeIdFromAdjust], result);
                        adjustErrorInfoList.Add(item);
                    }
                }
            }
            catch
            {
                this.dbExecute.RollbackTran();
                throw;
            }
            // The commit covers accepted and rejected items alike. Rejected items were never
            // inserted by their procedures, so only accepted rows persist.
            this.dbExecute.CommitTran();
            // The values are total, accepted, rejected and the report text. For example, 5 items
            // with 2 rejections give (5, 3, 2, text).
            addedAdjustReturningInfo = new AddedAdjustReturningInfo(adjustObjList.Count, adjustObjList.Count - adjustErrorInfoList.Count, adjustErrorInfoList.Count, this.getAddingErrorInfo(adjustErrorInfoList));
            return 0L;
        }

        /// <summary>
        /// Despite the name, this returns true when the list is usable, meaning non-null and
        /// non-empty. Adjust_Add throws when it returns false.
        /// </summary>
        private bool adjustAddingInfoIsNull(List<PeriodBase> adjustObjList)
        {
            return ((adjustObjList != null) && (adjustObjList.Count != 0));
        }

        /// <summary>
        /// Builds one line per rejected item. The text is empty when there are no rejections.
        /// </summary>
        private string getAddingErrorInfo(List<AdjustErrorInfo> adjustErrorInfoList)
        {
            string errorInfo = "";
            foreach (AdjustErrorInfo info in adjustErrorInfoList)
            {
                // Each line holds branch, employee name, employee code, "begin--end", the
                // adjustment label and the error message, separated by tabs and ending with a
                // newline.
                errorInfo = errorInfo + info.Employee.BranchName + "\t" + info.Employee.EmployeeName + "\t" + info.Employee.EmployeeCode + "\t" + info.Adjust.PeriodBegin.ToString() + "--" + info.Adjust.PeriodEnd.ToString() + "\t" + this.getAdjustType(info.Adjust) + "\t" + this.getErrorTypeMessage(info.ErrorType) + "\n";
            }
            return errorInfo;
        }

        /// <summary>
        /// Maps the five adjustment types to their resource labels. Any other type gives an empty
        /// string.
        /// </summary>
        private string getAdjustType(PeriodBase period)
        {
            if (period.PrdType == PRD_TYPE.VACATION)
            {
                return ResPub.Att_Adjust_Vacation;
            }
            if (period.PrdType == PRD_TYPE.OUT)
            {
                return ResPub.Att_Adjust_Out;
            }
            if (period.PrdType == PRD_TYPE.ADDSHIFT)
            {
                return ResPub.Att_Adjust_AddShift;
            }
            if (period.PrdType == PRD_TYPE.BREAK)
            {
                return ResPub.Att_Adjust_Break;
            }
            if (period.PrdType == PRD_TYPE.OVERTIME)
            {
                return ResPub.Att_Adjust_OverTime;
            }
            return "";
        }

        /// <summary>
        /// Maps the status codes returned by the add procedures to resource messages. Codes other
        /// than 1 to 4 give an empty string.
        /// </summary>
        private string getErrorTypeMessage(long errorType)
        {
            if (1L == errorType)
            {
                return ResPub.Att_Adjust_NotAllow_Att;
            }
            if (2L == errorType)
            {
                return ResPub.Att_Adjust_SigninShift_only_do_out_or_vacation;
            }
            if (3L == errorType)
            {
                return ResPub.Att_Adjust_SumShift_no_att;
            }
            if (4L == errorType)
            {
                return ResPub.Att_Adjust_SamePer_AttTime_HasCross;
            }
            return "";
        }

        /// <summary>
        /// Returns the adjustments and the shift arrangements for every employee in the branch tree
        /// of brchID, optionally narrowed by an employee code or name. Adjustments are read from
        /// the view KQZ_VIEW_ALL_ADJUST joined to the employee table. The arrangements come from
        /// Arr_GetByBrchIDList with isAllEmp true, so employees with no arrangement still appear
        /// there.
        /// </summary>
        public long Adjust_GetByBrchIDList(long brchID, string empCode, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, out List<ArrangeShift> ListArrShift, int? onlineUserAdminID)
        {
            // The arrangement list is filled first and stays filled even if the adjustment query
            // below fails and the method returns -1.
            this.Arr_GetByBrchIDList(brchID, empCode, beginDate, endDate, true, out ListArrShift, onlineUserAdminID);
            listAdjust = new List<PeriodBase>();
            string sqlString = "";
            string timeCondition = "";
            IDataReader dataReader = null;
            string beginStr = "";
            string endStr = "";
            // The begin and end bounds are formatted once and spliced into the time filter as
            // quoted literals.
            beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            // The branch and employee filter uses T1 columns, which is why the query below joins
            // the employee table as T1. The AND is added only when the filter is not empty.
            string conditionByBrchID = this.GetConditionByBrchID(brchID, empCode, onlineUserAdminID);
            // The four OR branches cover these cases: inside the range, starting before it and
            // ending inside it, starting inside it and ending after it, and covering it. The
            // second and third branches use strict < and >, so a record that only touches the
            // range is left out. With range [B, E], a record ending exactly at B is excluded, and
            // one ending just after B is included.
            timeCondition = string.Concat(new object[] { timeCondition, " ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            if (conditionByBrchID != "")
            {
                conditionByBrchID = conditionByBrchID + " AND ";
            }
            // Ordering by employee and then begin time gives each employee's adjustments in time
            // order.
            sqlString = string.Format("SELECT * FROM KQZ_VIEW_ALL_ADJUST T2 INNER JOIN KQZ_EMPLOYEE T1 ON T1.EMPLOYEEID=T2.EMPLOYEEID WHERE {0} {1} ORDER BY T2.EMPLOYEEID,T2.BEGINTIME", conditionByBrchID, timeCondition);
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                // PRDTYPE picks the object built. ADDSHIFT and OVERTIME become PeriodWork, and
                // every other value becomes PeriodRest.
                switch (Convert.ToInt32(dataReader["PRDTYPE"]))
                {
                    case (int)PRD_TYPE.ADDSHIFT:
                    {
                        // The direct (short) casts expect the span and status columns to arrive as
                        // 16-bit values, and the DateTime casts expect non-null timestamps. A null
                        // or differently typed column throws InvalidCastException.
                        PeriodWork item = new PeriodWork {
                            PeriodID = Convert.ToInt64(dataReader["PeriodID"]),
                            EmployeeID = Convert.ToInt64(dataReader["employeeID"]),
                            PrdStatus = (OVERTIMESTATUS)((short) dataReader["PrdStatus"]),
                            ShiftDate = (DateTime) dataReader["ShiftDate"],
                            PeriodBegin = (DateTime) dataReader["BeginTime"],
                            PeriodEnd = (DateTime) dataReader["EndTime"],
                            BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                            BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                            EndSpanBegin = (short) dataReader["EndSpanBegin"],
                            EndSpanEnd = (short) dataReader["EndSpanEnd"],
                            PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                            PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                            PrdType = PRD_TYPE.ADDSHIFT,
                            IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                        };
                        listAdjust.Add(item);
                        break;
                    }
                    case (int)PRD_TYPE.OVERTIME:
                    {
                        PeriodWork item = new PeriodWork {
                            PeriodID = Convert.ToInt64(dataReader["PeriodID"]),
                            EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                            OverType = (OVER_TYPE) Convert.ToInt32(dataReader["OverTypeID"]),
                            OverSetType = (OVER_SETTYPE) Convert.ToInt32(dataReader["OverSetType"]),
                            PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                            ShiftDate = (DateTime) dataReader["ShiftDate"],
                            PeriodBegin = (DateTime) dataReader["BeginTime"],
                            PeriodEnd = (DateTime) dataReader["EndTime"],
                            BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                            BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                            EndSpanBegin = (short) dataReader["EndSpanBegin"],
                            EndSpanEnd = (short) dataReader["EndSpanEnd"],
                            PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                            PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                            PrdType = PRD_TYPE.OVERTIME,
                            IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                        };
                        listAdjust.Add(item);
                        break;
                    }
                    default:
                    {
                        PeriodRest rest = new PeriodRest {
                            PeriodID = Convert.ToInt64(dataReader["PeriodID"]),
                            EmployeeID = Convert.ToInt64(dataReader["EmployeeID"])
                        };
                        // RESTTYPE can be null, for example on break rows. RestType then keeps its
                        // default value.
                        if (dataReader["RESTTYPE"] != DBNull.Value)
                        {
                            rest.RestType = Convert.ToInt16(dataReader["RESTTYPE"]);
                        }
                        rest.PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]);
                        rest.ShiftDate = (DateTime) dataReader["ShiftDate"];
                        rest.IsDayAdjust = Convert.ToBoolean(dataReader["IsDayAdjust"]);
                        rest.PeriodBegin = (DateTime) dataReader["BeginTime"];
                        rest.PeriodEnd = (DateTime) dataReader["EndTime"];
                        // Only OUT, BREAK and VACATION set PrdType on the rest object. Any other
                        // PRDTYPE leaves it at its default.
                        if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.OUT)
                        {
                            rest.PrdType = PRD_TYPE.OUT;
                        }
                        else if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.BREAK)
                        {
                            rest.PrdType = PRD_TYPE.BREAK;
                        }
                        else if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.VACATION)
                        {
                            rest.PrdType = PRD_TYPE.VACATION;
                        }
                        rest.IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"]);
                        listAdjust.Add(rest);
                        break;
                    }
                }
            }
            // The reader is closed only on this normal path.
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Same as Adjust_GetByBrchIDList, but selects employees by explicit ID list. The view is
        /// queried alone as T1, with no employee join. Rows here carry Reason but not PeriodID.
        /// </summary>
        public long Adjust_GetByEmpIDList(List<long> empList, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, out List<ArrangeShift> ListArrShift)
        {
            this.Arr_GetByEmpIDlist(empList, beginDate, endDate, true, out ListArrShift);
            listAdjust = new List<PeriodBase>();
            string sqlString = "";
            string timeCondition = "";
            IDataReader dataReader = null;
            string beginStr = "";
            string endStr = "";
            beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            // The condition names T1.EMPLOYEEID because the adjustment view itself is aliased T1
            // in this query.
            string conditionByList = DBCommon.GetConditionByList(empList, " T1.EMPLOYEEID ");
            timeCondition = string.Concat(new object[] { timeCondition, " ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            if (conditionByList != "")
            {
                conditionByList = conditionByList + " AND ";
            }
            sqlString = string.Format("SELECT * FROM KQZ_VIEW_ALL_ADJUST T1 WHERE {0} {1} ORDER BY T1.EMPLOYEEID,T1.BEGINTIME", conditionByList, timeCondition);
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                switch (Convert.ToInt32(dataReader["PRDTYPE"]))
                {
                    case (int)PRD_TYPE.ADDSHIFT:
                    {
                        // No PeriodID is read in this method. Reason goes through
                        // Convert.ToString, so a null column becomes an empty string.
                        PeriodWork item = new PeriodWork {
                            EmployeeID = Convert.ToInt64(dataReader["employeeID"]),
                            PrdStatus = (OVERTIMESTATUS)((short) dataReader["PrdStatus"]),
                            ShiftDate = (DateTime) dataReader["ShiftDate"],
                            PeriodBegin = (DateTime) dataReader["BeginTime"],
                            PeriodEnd = (DateTime) dataReader["EndTime"],
                            BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                            BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                            EndSpanBegin = (short) dataReader["EndSpanBegin"],
                            EndSpanEnd = (short) dataReader["EndSpanEnd"],
                            PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                            PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                            PrdType = PRD_TYPE.ADDSHIFT,
                            IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"]),
                            Reason = Convert.ToString(dataReader["REASON"])
                        };
                        listAdjust.Add(item);
                        break;
                    }
                    case (int)PRD_TYPE.OVERTIME:
                    {
                        PeriodWork item = new PeriodWork {
                            EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                            OverType = (OVER_TYPE) Convert.ToInt32(dataReader["OverTypeID"]),
                            OverSetType = (OVER_SETTYPE) Convert.ToInt32(dataReader["OverSetType"]),
                            PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                            ShiftDate = (DateTime) dataReader["ShiftDate"],
                            PeriodBegin = (DateTime) dataReader["BeginTime"],
                            PeriodEnd = (DateTime) dataReader["EndTime"],
                            BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                            BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                            EndSpanBegin = (short) dataReader["EndSpanBegin"],
                            EndSpanEnd = (short) dataReader["EndSpanEnd"],
                            PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                            PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                            PrdType = PRD_TYPE.OVERTIME,
                            IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"]),
                            Reason = Convert.ToString(dataReader["REASON"])
                        };
                        listAdjust.Add(item);
                        break;
                    }
                    default:
                    {
                        PeriodRest rest = new PeriodRest {
                            EmployeeID = Convert.ToInt64(dataReader["EmployeeID"])
                        };
                        if (dataReader["RESTTYPE"] != DBNull.Value)
                        {
                            rest.RestType = Convert.ToInt16(dataReader["RESTTYPE"]);
                        }
                        rest.PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]);
                        rest.ShiftDate = (DateTime) dataReader["ShiftDate"];
                        rest.IsDayAdjust = Convert.ToBoolean(dataReader["IsDayAdjust"]);
                        rest.PeriodBegin = (DateTime) dataReader["BeginTime"];
                        rest.PeriodEnd = (DateTime) dataReader["EndTime"];
                        if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.OUT)
                        {
                            rest.PrdType = PRD_TYPE.OUT;
                        }
                        else if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.BREAK)
                        {
                            rest.PrdType = PRD_TYPE.BREAK;
                        }
                        else if (Convert.ToInt32(dataReader["PRDTYPE"]) == (int)PRD_TYPE.VACATION)
                        {
                            rest.PrdType = PRD_TYPE.VACATION;
                        }
                        rest.IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"]);
                        // Reason is read for rest rows too, so callers get reasons for every
                        // adjustment type from this method.
                        rest.Reason = Convert.ToString(dataReader["REASON"]);
                        listAdjust.Add(rest);
                        break;
                    }
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Collects one employee's adjustments from all five tables, in the order add-shift,
        /// overtime, out, break and vacation, each sorted by BeginTime. The combined list is
        /// therefore grouped by type, not sorted overall. isCheck picks a source filter: MACHINE
        /// matches ISCHECK=1, MANUAL matches ISCHECK=0, and OTHER or any other value applies no
        /// filter.
        /// </summary>
        public long Adjust_GetByID(long employeeID, DateTime beginDate, DateTime endDate, out List<PeriodBase> listAdjust, ADJUSTSOURCE isCheck)
        {
            listAdjust = new List<PeriodBase>();
            string sqlString = "";
            IDataReader dataReader = null;
            string beginStr = "";
            string endStr = "";
            beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            sqlString = "";
            // The same three-way source filter is rebuilt for each of the five tables below.
            switch (isCheck)
            {
                case ADJUSTSOURCE.OTHER:
                    sqlString = sqlString + " select * from kqz_addShift where EmployeeID=" + employeeID.ToString();
                    break;

                case ADJUSTSOURCE.MACHINE:
                    sqlString = sqlString + " select * from kqz_addShift where EmployeeID=" + employeeID.ToString() + " and ISCHECK=1 ";
                    break;

                case ADJUSTSOURCE.MANUAL:
                    sqlString = sqlString + " select * from kqz_addShift where EmployeeID=" + employeeID.ToString() + " and ISCHECK=0 ";
                    break;

                default:
                    sqlString = sqlString + " select * from kqz_addShift where EmployeeID=" + employeeID.ToString();
                    break;
            }
            // This uses the same four-branch overlap test as the view queries, appended with AND
            // after the employee and source filter.
            sqlString = string.Concat(new object[] { sqlString, " and ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            sqlString = sqlString + " order by BeginTime asc ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                // Add-shift rows take EmployeeID from the parameter, while the other tables read
                // it from the row. Both give the same value because every query filters on it.
                PeriodWork item = new PeriodWork {
                    EmployeeID = employeeID,
                    PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                    ShiftDate = (DateTime) dataReader["ShiftDate"],
                    PeriodBegin = (DateTime) dataReader["BeginTime"],
                    PeriodEnd = (DateTime) dataReader["EndTime"],
                    BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                    BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                    EndSpanBegin = (short) dataReader["EndSpanBegin"],
                    EndSpanEnd = (short) dataReader["EndSpanEnd"],
                    PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                    PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                    PrdType = PRD_TYPE.ADDSHIFT,
                    IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                };
                listAdjust.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            // If a later table's query fails, the method returns -1 with the rows of the earlier
            // tables already in listAdjust.
            sqlString = "";
            switch (isCheck)
            {
                case ADJUSTSOURCE.OTHER:
                    sqlString = sqlString + " select * from kqz_overtime where EmployeeID=" + employeeID.ToString();
                    break;

                case ADJUSTSOURCE.MACHINE:
                    sqlString = sqlString + " select * from kqz_overtime where EmployeeID=" + employeeID.ToString() + " and ISCHECK=1 ";
                    break;

                case ADJUSTSOURCE.MANUAL:
                    sqlString = sqlString + " select * from kqz_overtime where EmployeeID=" + employeeID.ToString() + " and ISCHECK=0 ";
                    break;

                default:
                    sqlString = sqlString + " select * from kqz_overtime where EmployeeID=" + employeeID.ToString();
                    break;
            }
            sqlString = string.Concat(new object[] { sqlString, " and ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            sqlString = sqlString + " order by BeginTime asc ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                PeriodWork item = new PeriodWork {
                    EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                    OverType = (OVER_TYPE) Convert.ToInt32(dataReader["OverTypeID"]),
                    OverSetType = (OVER_SETTYPE) Convert.ToInt32(dataReader["OverSetType"]),
                    PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                    ShiftDate = (DateTime) dataReader["ShiftDate"],
                    PeriodBegin = (DateTime) dataReader["BeginTime"],
                    PeriodEnd = (DateTime) dataReader["EndTime"],
                    BeginSpanBegin = (short) dataReader["BeginSpanBegin"],
                    BeginSpanEnd = (short) dataReader["BeginSpanEnd"],
                    EndSpanBegin = (short) dataReader["EndSpanBegin"],
                    EndSpanEnd = (short) dataReader["EndSpanEnd"],
                    PeriodBeginChk = Convert.ToBoolean(dataReader["BeginChk"]),
                    PeriodEndChk = Convert.ToBoolean(dataReader["EndChk"]),
                    PrdType = PRD_TYPE.OVERTIME,
                    IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                };
                listAdjust.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            switch (isCheck)
            {
                case ADJUSTSOURCE.OTHER:
                    sqlString = sqlString + " select * from kqz_out where EmployeeID=" + employeeID.ToString();
                    break;

                case ADJUSTSOURCE.MACHINE:
                    sqlString = sqlString + " select * from kqz_out where EmployeeID=" + employeeID.ToString() + " and ISCHECK=1 ";
                    break;

                case ADJUSTSOURCE.MANUAL:
                    sqlString = sqlString + " select * from kqz_out where EmployeeID=" + employeeID.ToString() + " and ISCHECK=0 ";
                    break;

                default:
                    sqlString = sqlString + " select * from kqz_out where EmployeeID=" + employeeID.ToString();
                    break;
            }
            sqlString = string.Concat(new object[] { sqlString, " and ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            sqlString = sqlString + " order by BeginTime asc ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                // For out rows, the OutType column becomes RestType. Vacation rows use
                // VacationType for the same field.
                PeriodRest item = new PeriodRest {
                    EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                    RestType = Convert.ToInt16(dataReader["OutType"]),
                    PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                    ShiftDate = (DateTime) dataReader["ShiftDate"],
                    IsDayAdjust = Convert.ToBoolean(dataReader["IsDayAdjust"]),
                    PeriodBegin = (DateTime) dataReader["BeginTime"],
                    PeriodEnd = (DateTime) dataReader["EndTime"],
                    PrdType = PRD_TYPE.OUT,
                    IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                };
                listAdjust.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            switch (isCheck)
            {
                case ADJUSTSOURCE.OTHER:
                    sqlString = sqlString + " select * from kqz_break where EmployeeID=" + employeeID.ToString();
                    break;

                case ADJUSTSOURCE.MACHINE:
                    sqlString = sqlString + " select * from kqz_break where EmployeeID=" + employeeID.ToString() + " and ISCHECK=1 ";
                    break;

                case ADJUSTSOURCE.MANUAL:
                    sqlString = sqlString + " select * from kqz_break where EmployeeID=" + employeeID.ToString() + " and ISCHECK=0 ";
                    break;

                default:
                    sqlString = sqlString + " select * from kqz_break where EmployeeID=" + employeeID.ToString();
                    break;
            }
            sqlString = string.Concat(new object[] { sqlString, " and ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            sqlString = sqlString + " order by BeginTime asc ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                PeriodRest item = new PeriodRest {
                    EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                    PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                    ShiftDate = (DateTime) dataReader["ShiftDate"],
                    IsDayAdjust = Convert.ToBoolean(dataReader["IsDayAdjust"]),
                    PeriodBegin = (DateTime) dataReader["BeginTime"],
                    PeriodEnd = (DateTime) dataReader["EndTime"],
                    PrdType = PRD_TYPE.BREAK,
                    IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                };
                listAdjust.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            switch (isCheck)
            {
                case ADJUSTSOURCE.OTHER:
                    sqlString = sqlString + " select * from kqz_vacation where EmployeeID=" + employeeID.ToString();
                    break;

                case ADJUSTSOURCE.MACHINE:
                    sqlString = sqlString + " select * from kqz_vacation where EmployeeID=" + employeeID.ToString() + " and ISCHECK=1 ";
                    break;

                case ADJUSTSOURCE.MANUAL:
                    sqlString = sqlString + " select * from kqz_vacation where EmployeeID=" + employeeID.ToString() + " and ISCHECK=0 ";
                    break;

                default:
                    sqlString = sqlString + " select * from kqz_vacation where EmployeeID=" + employeeID.ToString();
                    break;
            }
            sqlString = string.Concat(new object[] { sqlString, " and ((BeginTime>='", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>'", beginStr, "'  ", " and EndTime<='", endStr, "' ) ", " or (BeginTime>='", beginStr, "'  ", " and BeginTime<'", endStr, "'  ", " and EndTime>='", endStr, "' ) ", " or (BeginTime<='", beginStr, "'  ", " and EndTime>='", endStr, "' )) " });
            sqlString = sqlString + " order by BeginTime asc ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                // VacationType becomes RestType. Unlike the out query, a null here throws in
                // Convert.ToInt16.
                PeriodRest item = new PeriodRest {
                    EmployeeID = Convert.ToInt64(dataReader["EmployeeID"]),
                    RestType = Convert.ToInt16(dataReader["VacationType"]),
                    PrdStatus = (OVERTIMESTATUS) ((short) dataReader["PrdStatus"]),
                    ShiftDate = (DateTime) dataReader["ShiftDate"],
                    IsDayAdjust = Convert.ToBoolean(dataReader["IsDayAdjust"]),
                    PeriodBegin = (DateTime) dataReader["BeginTime"],
                    PeriodEnd = (DateTime) dataReader["EndTime"],
                    PrdType = PRD_TYPE.VACATION,
                    IsCheck = (ADJUSTSOURCE) ((short) dataReader["ISCHECK"])
                };
                listAdjust.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            // The method reaches 0 only after all five queries have run.
            return 0L;
        }

        /// <summary>
        /// Turns approved bills from KQCX_BILL into adjustment objects for the given employees.
        /// Each bill's kind is mapped through KQZ_RULETYPE, where PID 6 means overtime, PID 9 means
        /// out and PID 10 means vacation, the values InitWebAttType writes. Bills of any other PID
        /// are skipped. The current attendance rule is loaded first, and its vacation list supplies
        /// the vacation type codes.
        /// </summary>
        public long Adjust_GetWebData(List<EmployeeInfo> empInfoList, DateTime beginDate, DateTime endDate, out List<PeriodBase> prdBaseList)
        {
            long ret = -1L;
            prdBaseList = new List<PeriodBase>();
            // The bill-time bounds use the PRINT format and are compared inclusively, so bills
            // exactly at beginDate or endDate are included.
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.PRINT);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.PRINT);
            AttRuleInfo ruleinfo;
            // A nonzero result from the rule load is returned as is, before any bill is read.
            ret = this.ruleDao.AttRule_GetByID(AttRuleInfo.CURRENT_VALUE, out ruleinfo);
            if (0L != ret)
            {
                return ret;
            }
            string sqlString = "";
            IDataReader dataReader = null;
            string abItemName = "";
            bool found = false;
            DateTime billTime = AttRuleInfo.MINDAY;
            int billStartHour = 0;
            int billStartMinu = 0;
            int billEndHour = 0;
            int billEndMinu = 0;
            int pid = 0;
            int id = 0;
            int oldId = 0;
            ADJUSTSOURCE isCheck = ADJUSTSOURCE.MANUAL;
            prdBaseList.Clear();
            // One query is run per employee. An empty employee list returns 0 with an empty list.
            for (int k = 0; k < empInfoList.Count; k++)
            {
                long employeeID = empInfoList[k].EmployeeID;
                string empIDStr = employeeID.ToString();
                sqlString = "";
                // The inner join drops bills whose BILLKIND has no row in KQZ_RULETYPE.
                sqlString = sqlString + " select a.*,b.PID,b.OLDID,b.TYPENAME from KQCX_BILL as a inner join KQZ_RULETYPE as b on a.BILLKIND=b.ID ";
                // Only rows with BILLCHECK=1 are read. The source stored on every item below is
                // therefore the ADJUSTSOURCE with value 1.
                sqlString = sqlString + " where a.STUFFID=" + empIDStr + " and a.BILLCHECK=1 ";
                sqlString = sqlString + " and (a.BILLTIME >='" + beginStr + "' and a.BILLTIME <='" + endStr + "') ";
                sqlString = sqlString + " order by a.BILLTIME";
                // The previous employee's reader is closed before its variable is reused for the
                // next query.
                if ((dataReader != null) && !dataReader.IsClosed)
                {
                    dataReader.Close();
                }
                if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
                {
                    return -1L;
                }
                while (dataReader.Read())
                {
                    PeriodBase item;
                    billTime = Convert.ToDateTime(dataReader["BILLTIME"]);
                    billStartHour = Convert.ToInt32(dataReader["HOUR_START"]);
                    billStartMinu = Convert.ToInt32(dataReader["MINUTE_START"]);
                    billEndHour = Convert.ToInt32(dataReader["HOUR_END"]);
                    billEndMinu = Convert.ToInt32(dataReader["MINUTE_END"]);
                    pid = Convert.ToInt32(dataReader["PID"]);
                    id = Convert.ToInt32(dataReader["ID"]);
                    oldId = Convert.ToInt32(dataReader["OLDID"]);
                    abItemName = (string) dataReader["TYPENAME"];
                    // A null ISDAYADJUST counts as 0, which means a timed bill rather than a
                    // whole-day bill.
                    int isDayAdjust = 0;
                    if (dataReader["ISDAYADJUST"] != DBNull.Value)
                    {
                        isDayAdjust = Convert.ToInt32(dataReader["ISDAYADJUST"]);
                    }
                    else
                    {
                        isDayAdjust = 0;
                    }
                    // The (short) cast expects BILLCHECK to come back as a 16-bit value.
                    isCheck = (ADJUSTSOURCE) ((short) dataReader["BILLCHECK"]);
                    // PID 6 gives a finished overtime period on the bill's date. Overtime ignores
                    // ISDAYADJUST and always uses the bill's hours and minutes.
                    if (pid == 6)
                    {
                        item = new PeriodWork();
                        ((PeriodWork) item).EmployeeID = empInfoList[k].EmployeeID;
                        ((PeriodWork) item).ShiftDate = billTime.Date;
                        item.PeriodName = abItemName;
                        item.PrdType = PRD_TYPE.OVERTIME;
                        item.PrdStatus = OVERTIMESTATUS.FINISH;
                        // Begin and end are built from the bill's date plus its hours and minutes.
                        // For example, HOUR_START 9 and MINUTE_START 30 give 09:30. Both instants
                        // fall on the bill's date.
                        item.PeriodBegin = billTime.Date.AddHours(billStartHour).AddMinutes(billStartMinu);
                        item.PeriodEnd = billTime.Date.AddHours(billEndHour).AddMinutes(billEndMinu);
                        item.IsCheck = isCheck;
                        prdBaseList.Add(item);
                    }
                    else if ((pid == 9) || (pid == 10))
                    {
                        // PID 9 becomes an OUT period and PID 10 a VACATION period. Both use the
                        // same day-adjust handling below.
                        item = new PeriodRest();
                        ((PeriodRest) item).EmployeeID = empInfoList[k].EmployeeID;
                        ((PeriodRest) item).ShiftDate = billTime.Date;
                        item.PeriodName = abItemName;
                        if (pid == 9)
                        {
                            item.PrdType = PRD_TYPE.OUT;
                        }
                        else
                        {
                            item.PrdType = PRD_TYPE.VACATION;
                            found = false;
                            // The vacation type comes from the rule entry whose AbItemName equals
                            // the bill's TYPENAME, with the first match winning.
                            for (int m = 0; m < ruleinfo.listVacationShiftRatio.Count; m++)
                            {
                                if (abItemName.Equals(ruleinfo.listVacationShiftRatio[m].AbItemName))
                                {
                                    ((PeriodRest) item).RestType = ruleinfo.listVacationShiftRatio[m].VacaType;
                                    found = true;
                                    break;
                                }
                            }
                            // Without a name match, the type falls back to OLDID, which
                            // InitWebAttType fills with the rule's VacaType.
                            if (!found)
                            {
                                ((PeriodRest) item).RestType = (short) oldId;
                            }
                        }
                        // A value of 0 keeps the bill's own times. A value of 1 spans the whole
                        // day. Any other value leaves the period's times and IsDayAdjust unset.
                        if (isDayAdjust == 0)
                        {
                            ((PeriodRest) item).IsDayAdjust = false;
                            item.PeriodBegin = billTime.Date.AddHours(billStartHour).AddMinutes(billStartMinu);
                            item.PeriodEnd = billTime.Date.AddHours(billEndHour).AddMinutes(billEndMinu);
                        }
                        else if (isDayAdjust == 1)
                        {
                            ((PeriodRest) item).IsDayAdjust = true;
                            // A whole-day item runs from 00:00:00 to 23:59:59 of the bill's date,
                            // which is one second before the next midnight.
                            item.PeriodBegin = billTime.Date;
                            item.PeriodEnd = billTime.Date.AddDays(1.0).AddSeconds(-1.0);
                        }
                        item.IsCheck = isCheck;
                        prdBaseList.Add(item);
                    }
                }
            }
            // This closes the reader of the last employee's query.
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Checks the five adjustment tables, in the order add-shift, overtime, out, break and
        /// vacation, for a row of this employee with exactly these begin and end instants. It
        /// returns 1 at the first hit, 0 if none match, and -1 if a query fails.
        /// </summary>
        public long Adjust_IsAttExists(long employeeID, DateTime beginDT, DateTime endDT)
        {
            string sqlString = "";
            IDataReader dataReader = null;
            string beginStr = "";
            string endStr = "";
            int attCount = 0;
            beginStr = DBCommon.GetDateTimeStr(beginDT, TIME_TYPE.DAY);
            endStr = DBCommon.GetDateTimeStr(endDT, TIME_TYPE.DAY);
            sqlString = "";
            sqlString = sqlString + " select count(*) as attCount from kqz_addShift where EmployeeID=" + employeeID.ToString();
            // The equality tests need an exact match, so a period differing by a second in either
            // bound is not found.
            sqlString = sqlString + " and BeginTime='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime='" + endStr + "'  ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                attCount = Convert.ToInt32(dataReader["attCount"]);
                if (attCount > 0)
                {
                    // The reader is closed here before the early return, since the shared close
                    // below is skipped.
                    dataReader.Close();
                    return 1L;
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            sqlString = sqlString + " select count(*) as attCount from kqz_overtime where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and BeginTime='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime='" + endStr + "'  ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                attCount = Convert.ToInt32(dataReader["attCount"]);
                if (attCount > 0)
                {
                    dataReader.Close();
                    return 1L;
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            sqlString = sqlString + " select count(*) as attCount from kqz_out where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and BeginTime='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime='" + endStr + "'  ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                attCount = Convert.ToInt32(dataReader["attCount"]);
                if (attCount > 0)
                {
                    dataReader.Close();
                    return 1L;
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            sqlString = sqlString + " select count(*) as attCount from kqz_break where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and BeginTime='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime='" + endStr + "'  ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                attCount = Convert.ToInt32(dataReader["attCount"]);
                if (attCount > 0)
                {
                    dataReader.Close();
                    return 1L;
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            sqlString = "";
            sqlString = sqlString + " select count(*) as attCount from kqz_vacation where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and BeginTime='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime='" + endStr + "'  ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                attCount = Convert.ToInt32(dataReader["attCount"]);
                if (attCount > 0)
                {
                    dataReader.Close();
                    return 1L;
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Acts on pending overtime rows, meaning OverSetType=2 and PrdStatus=0, that match each
        /// item's employee and exact begin and end. INIT deletes them, and FINISH marks them
        /// finished with PrdStatus=1 and OverSetType=0. An empty list returns 0 without touching
        /// the database.
        /// </summary>
        public long Adjust_ModifyOverTimePrdStatus(List<PeriodBase> prdList, OVERTIMESTATUS prdStatus)
        {
            if (prdList.Count == 0)
            {
                return 0L;
            }
            string sqlString = "";
            if (prdStatus == OVERTIMESTATUS.INIT)
            {
                // INIT removes the pending rows outright instead of resetting a status.
                sqlString = " delete from kqz_overtime where OverSetType=2 and PrdStatus=0 and EmployeeID=@EmployeeID and BeginTime=@BeginTime and EndTime=@EndTime ";
            }
            else if (prdStatus == OVERTIMESTATUS.FINISH)
            {
                // FINISH changes only rows that are still pending, so repeating the call leaves
                // finished rows as they are.
                sqlString = " update kqz_overtime set PrdStatus=1,OverSetType = 0 where OverSetType=2 and PrdStatus=0 and EmployeeID=@EmployeeID and BeginTime=@BeginTime and EndTime=@EndTime ";
            }
            // One parameter array is reused for every item, and its values are overwritten on each
            // pass.
            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@BeginTime", FbDbType.TimeStamp), new FbParameter("@EndTime", FbDbType.TimeStamp) };
            foreach (PeriodBase period in prdList)
            {
                // Every item must be a PeriodWork, or the cast throws.
                parameters[0].Value = ((PeriodWork) period).EmployeeID;
                parameters[1].Value = period.PeriodBegin;
                parameters[2].Value = period.PeriodEnd;
                // There is no transaction here. A failure returns -1 after the earlier items have
                // already been changed.
                if (this.dbExecute.ExecuteNonQuery(sqlString, parameters) == -1L)
                {
                    return -1L;
                }
            }
            return 0L;
        }

        /// <summary>
        /// Lists each employee who has at least one vacation row of this type, once each.
        /// </summary>
        public long Adjust_GetEmployeeIDByVacationType(short VacationTypeID, out List<long> employeeIDList)
        {
            employeeIDList = new List<long>();
            IDataReader dataReader = null;
            long employeeID = 0L;
            string sqlString = " select distinct EmployeeID from kqz_vacation where VacationType=" + VacationTypeID.ToString();
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                employeeID = Convert.ToInt64(dataReader["EmployeeID"]);
                employeeIDList.Add(employeeID);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Updates the shift date of periods that cross midnight in all five adjustment tables, in
        /// a fixed order. It stops at the first failure, and tables already updated stay updated.
        /// </summary>
        public long Adjust_SetAdjustSpanMidnightState(SPANMIDNIGHT spanMidnight)
        {
            string sqlString = this.GetSetAdjustSpanMidnightState("kqz_overtime", spanMidnight);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = this.GetSetAdjustSpanMidnightState("kqz_addShift", spanMidnight);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = this.GetSetAdjustSpanMidnightState("kqz_break", spanMidnight);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = this.GetSetAdjustSpanMidnightState("kqz_out", spanMidnight);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = this.GetSetAdjustSpanMidnightState("kqz_vacation", spanMidnight);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Deletes stored rows of the adjustment's type for its employee, within the adjustment's
        /// begin and end. A row is deleted when it lies inside that range, or starts inside it and
        /// ends at or after its end. A row that starts before the range is kept. A null adjustment
        /// throws. A type outside the five cases deletes nothing and returns 0.
        /// </summary>
        public long Adjust_Remove(PeriodBase adjustObj)
        {
            if (adjustObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sqlString = "";
            // The bounds are spliced into the delete as quoted literals in DAY format.
            string beginStr = DBCommon.GetDateTimeStr(adjustObj.PeriodBegin, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(adjustObj.PeriodEnd, TIME_TYPE.DAY);
            switch (adjustObj.PrdType)
            {
                case PRD_TYPE.ADDSHIFT:
                {
                    PeriodWork work = (PeriodWork) adjustObj;
                    sqlString = "";
                    // For example, with range [B, E], a row from B to E is deleted, and so is a
                    // row from B+1h to E+2h. A row from B-1h to E is kept.
                    sqlString = sqlString + " delete from kqz_addShift where EmployeeID=" + work.EmployeeID.ToString();
                    sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
                    sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
                    // For add-shift only, rows with ISCHECK=0 are kept. The condition sits outside
                    // the parentheses, so it limits both overlap branches.
                    sqlString = sqlString + " and EndTime>='" + endStr + "' ))  and ISCHECK<>0 ";
                    if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                    {
                        return -1L;
                    }
                    break;
                }
                case PRD_TYPE.OVERTIME:
                {
                    PeriodWork work = (PeriodWork) adjustObj;
                    sqlString = "";
                    sqlString = sqlString + " delete from kqz_overtime where EmployeeID=" + work.EmployeeID.ToString();
                    sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
                    sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
                    sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
                    if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                    {
                        return -1L;
                    }
                    break;
                }
                case PRD_TYPE.OUT:
                {
                    PeriodRest rest = (PeriodRest) adjustObj;
                    sqlString = "";
                    sqlString = sqlString + " delete from kqz_out where EmployeeID=" + rest.EmployeeID.ToString();
                    sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
                    sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
                    sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
                    if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                    {
                        return -1L;
                    }
                    break;
                }
                case PRD_TYPE.BREAK:
                {
                    PeriodRest rest = (PeriodRest) adjustObj;
                    sqlString = "";
                    sqlString = sqlString + " delete from kqz_break where EmployeeID=" + rest.EmployeeID.ToString();
                    sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
                    sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
                    sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
                    if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                    {
                        return -1L;
                    }
                    break;
                }
                case PRD_TYPE.VACATION:
                {
                    PeriodRest rest = (PeriodRest) adjustObj;
                    sqlString = "";
                    sqlString = sqlString + " delete from kqz_vacation where EmployeeID=" + rest.EmployeeID.ToString();
                    sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
                    sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
                    sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
                    sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
                    if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                    {
                        return -1L;
                    }
                    break;
                }
            }
            return 0L;
        }

        /// <summary>
        /// Deletes adjustments of all five types for one employee, using the same
        /// inside-or-starts-inside test as Adjust_Remove but with no ISCHECK filter.
        /// ProcessMultiShift uses it to clear adjustments under arrangements it replaces.
        /// </summary>
        private long Arr_Adjust_Remove(long employeeID, DateTime beginDate, DateTime endDate)
        {
            string sqlString = "";
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            sqlString = "";
            sqlString = sqlString + " delete from kqz_addShift where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            sqlString = sqlString + " delete from kqz_overtime where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            sqlString = sqlString + " delete from kqz_out where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            sqlString = sqlString + " delete from kqz_break where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            sqlString = sqlString + " delete from kqz_vacation where EmployeeID=" + employeeID.ToString();
            sqlString = sqlString + " and ((BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and EndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (BeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and BeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and EndTime>='" + endStr + "' )) ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Replaces the arrangements for one employee over one time span with the given entries.
        /// The list must not be empty, because ProcessMultiShift reads element 0 for the employee,
        /// span and shift type.
        /// </summary>
        public long Arr_Add(List<ArrangeInfo> listArr)
        {
            if (this.ProcessMultiShift(listArr) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Adds one arrangement through PRO_ADD_ARRANGE. The procedure's result is ignored, so this
        /// returns 0 unless an exception is thrown.
        /// </summary>
        public long Arr_Add(ArrangeInfo arrObj)
        {
            FbParameter[] parameters = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@ShiftID", FbDbType.BigInt), new FbParameter("@ShiftType", FbDbType.SmallInt), new FbParameter("@BeginPeriod", FbDbType.SmallInt), new FbParameter("@BeginPeriodDate", FbDbType.TimeStamp), new FbParameter("@ShiftBeginTime", FbDbType.TimeStamp), new FbParameter("@ShiftEndTime", FbDbType.TimeStamp), new FbParameter("@IsDefault", FbDbType.SmallInt), new FbParameter("@BEGINTIMELESS1S", FbDbType.TimeStamp), new FbParameter("@ENDTIMEMORE1S", FbDbType.TimeStamp) };
            parameters[0].Value = arrObj.EmployeeID;
            parameters[1].Value = arrObj.ShiftID;
            parameters[2].Value = arrObj.ShiftType;
            parameters[3].Value = arrObj.BeginPeriod;
            parameters[4].Value = arrObj.BeginPeriodDate;
            parameters[5].Value = arrObj.ShiftBeginTime;
            parameters[6].Value = arrObj.ShiftEndTime;
            parameters[7].Value = arrObj.IsDefault;
            // The neighbouring instants, one second before the begin and one second after the end,
            // go to the procedure as separate parameters.
            parameters[8].Value = arrObj.ShiftBeginTime.AddSeconds(-1.0);
            parameters[9].Value = arrObj.ShiftEndTime.AddSeconds(1.0);
            this.dbExecute.ExecuteScalar("PRO_ADD_ARRANGE", parameters);
            return 0L;
        }

        /// <summary>
        /// Rewrites one employee's own arrangements (Is4Brch=0) so the new entries own the span of
        /// element 0. First, arrangements fully inside the span are deleted. Arrangements
        /// overlapping one edge are trimmed to stop a second before the span or start a second
        /// after it. An arrangement covering the whole span is split in two around it. Then each
        /// entry is inserted and the adjustments under the span are removed. Each statement runs on
        /// its own, and a failure returns -1 with the earlier statements already applied.
        /// </summary>
        private long ProcessMultiShift(List<ArrangeInfo> arrInfoList)
        {
            // All bounds are taken from element 0, so every entry is stored with that span, and
            // per-entry begin and end times are not used.
            string beginStr = DBCommon.GetDateTimeStr(arrInfoList[0].ShiftBeginTime, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(arrInfoList[0].ShiftEndTime, TIME_TYPE.DAY);
            string endMore1sStr = DBCommon.GetDateTimeStr(arrInfoList[0].ShiftEndTime.AddSeconds(1.0), TIME_TYPE.DAY);
            string beginLess1sStr = DBCommon.GetDateTimeStr(arrInfoList[0].ShiftBeginTime.AddSeconds(-1.0), TIME_TYPE.DAY);
            string sqlString = "";
            string empIDStr = arrInfoList[0].EmployeeID.ToString();
            // Every row inserted in the final loop gets ShiftType -1 from this value, not the
            // entry's ShiftType. Arr_EmployeeExchange2Brch maps -1 to 0 when copying to branches.
            short newShiftType = -1;
            string shiftTypeStr = newShiftType.ToString();
            int count = 0;
            DataTable table = null;
            sqlString = "";
            // This finds the arrangements lying entirely inside the new span. They are deleted
            // further down.
            sqlString = sqlString + " select * from kqz_Arrange where EmployeeID=" + empIDStr + " and Is4Brch=0 ";
            sqlString = sqlString + " and ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "'  ";
            if (this.dbExecute.GetExecuteDT(sqlString, null, out table) == -1L)
            {
                return -1L;
            }
            foreach (DataRow row in table.Rows)
            {
                count++;
                SHIFT_TYPE shiftType = (SHIFT_TYPE) ((short) row["ShiftType"]);
                DateTime shiftBeginTime = (DateTime) row["ShiftBeginTime"];
                DateTime shiftEndTime = (DateTime) row["ShiftEndTime"];
                // Adjustments are cleared under a contained arrangement only when its shift type
                // differs from element 0's ShiftType.
                if (shiftType != arrInfoList[0].ShiftType)
                {
                    if (this.Arr_Adjust_Remove(arrInfoList[0].EmployeeID, shiftBeginTime, shiftEndTime) == -1L)
                    {
                        return -1L;
                    }
                }
            }
            // When nothing lies inside the span there is nothing to delete, so only the
            // adjustments over the new span are cleared.
            if (count == 0)
            {
                if (this.Arr_Adjust_Remove(arrInfoList[0].EmployeeID, arrInfoList[0].ShiftBeginTime, arrInfoList[0].ShiftEndTime) == -1L)
                {
                    return -1L;
                }
            }
            else
            {
                // This deletes exactly the rows counted by the select above, using the same
                // filter.
                sqlString = "";
                sqlString = sqlString + " delete from kqz_Arrange where EmployeeID=" + empIDStr + " and Is4Brch=0 ";
                sqlString = sqlString + " and ShiftBeginTime>='" + beginStr + "'  ";
                sqlString = sqlString + " and ShiftEndTime<='" + endStr + "'  ";
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
            }
            sqlString = "";
            // An arrangement that starts before the span and ends inside it gets its end moved to
            // one second before the span. For example, an end of 18:00 on day 5, with the span
            // starting on day 4, becomes 23:59:59 on day 3.
            sqlString = sqlString + " update kqz_arrange set ShiftEndTime='" + beginLess1sStr + "'  ";
            sqlString = sqlString + " where EmployeeID=" + empIDStr + " and Is4Brch=0 ";
            sqlString = sqlString + " and ShiftBeginTime<'" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "'  ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            // An arrangement that starts inside the span and ends at or after its end gets its
            // begin moved to one second after the span. After the two updates, only rows that
            // start before the span and end after it still cover it.
            sqlString = sqlString + " update kqz_arrange set ShiftBeginTime='" + endMore1sStr + "'  ";
            sqlString = sqlString + " where EmployeeID=" + empIDStr + " and Is4Brch=0 ";
            sqlString = sqlString + " and ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftBeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "'  ";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            sqlString = "";
            // This step finds covering rows to split. With an old row from day 1 to day 10 and a
            // new span from day 4 to day 6, the old row keeps day 1 to the end of day 3, and a
            // copy runs from the second after day 6 ends through day 10.
            sqlString = sqlString + " select ShiftID,ShiftType,BeginPeriod,BEGINPERIODDATE,ShiftBeginTime,ShiftEndTime,IsDefault from kqz_Arrange ";
            sqlString = sqlString + " where EmployeeID=" + empIDStr + " and Is4Brch=0 ";
            sqlString = sqlString + " and ShiftBeginTime<='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "'  ";
            table = null;
            if (this.dbExecute.GetExecuteDT(sqlString, null, out table) == -1L)
            {
                return -1L;
            }
            foreach (DataRow row in table.Rows)
            {
                long shiftID = Convert.ToInt64(row["ShiftID"]);
                short shiftTypeValue = (short) row["ShiftType"];
                short beginPeriod = (short) row["BeginPeriod"];
                DateTime beginPeriodDate = (DateTime) row["BEGINPERIODDATE"];
                DateTime oldBeginTime = (DateTime) row["ShiftBeginTime"];
                DateTime oldEndTime = (DateTime) row["ShiftEndTime"];
                short isDefault = (short) row["IsDefault"];
                string oldBeginStr = DBCommon.GetDateTimeStr(oldBeginTime, TIME_TYPE.DAY);
                string oldEndStr = DBCommon.GetDateTimeStr(oldEndTime, TIME_TYPE.DAY);
                sqlString = "";
                // The old row is matched by its shift, type and original bounds, then cut off at
                // one second before the new span.
                sqlString = sqlString + " update kqz_arrange set ShiftEndTime='" + beginLess1sStr + "'  ";
                sqlString = sqlString + " where EmployeeID=" + empIDStr;
                sqlString = sqlString + " and ShiftID=" + shiftID.ToString();
                sqlString = sqlString + " and ShiftType=" + shiftTypeValue.ToString();
                sqlString = sqlString + " and ShiftBeginTime='" + oldBeginStr + "'  ";
                sqlString = sqlString + " and ShiftEndTime='" + oldEndStr + "'  ";
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
                // The copy keeps the shift, type, begin period, period date and default flag, and
                // runs from just after the new span to the old end.
                sqlString = "";
                sqlString = sqlString + " insert into kqz_arrange(EmployeeID,Is4Brch,ShiftType,BeginPeriod,ShiftID,BEGINPERIODDATE,ShiftBeginTime,ShiftEndTime,IsDefault) ";
                sqlString = sqlString + string.Format(" values({0},0,{1},{2},{3}", new object[] { empIDStr, shiftTypeValue, beginPeriod, shiftID });
                sqlString = sqlString + string.Format(" ,'{0}' ,'{1}' ,'{2}' ,{3}) ", new object[] { DBCommon.GetDateTimeStr(beginPeriodDate, TIME_TYPE.DAY), endMore1sStr, oldEndStr, isDefault });
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
            }
            // Each entry becomes its own row with the common span. Only ShiftID, BeginPeriod,
            // BeginPeriodDate and IsDefault come from the entry.
            for (int i = 0; i < arrInfoList.Count; i++)
            {
                string shiftIDStr = arrInfoList[i].ShiftID.ToString();
                string beginPeriodStr = arrInfoList[i].BeginPeriod.ToString();
                short isDefaultValue = 0;
                // The flag is stored as 1 for default and 0 otherwise, the values Arr_GetByID
                // reads back as true or false.
                if (arrInfoList[i].IsDefault)
                {
                    isDefaultValue = 1;
                }
                else
                {
                    isDefaultValue = 0;
                }
                sqlString = "";
                sqlString = sqlString + " insert into kqz_arrange(EmployeeID,Is4Brch,ShiftType,BeginPeriod,ShiftID,BEGINPERIODDATE,ShiftBeginTime,ShiftEndTime,IsDefault) ";
                sqlString = sqlString + string.Format(" values({0},0,{1},{2},{3}", new object[] { empIDStr, shiftTypeStr, beginPeriodStr, shiftIDStr });
                sqlString = sqlString + string.Format(" ,'{0}' ,'{1}' ,'{2}' ,{3}) ", new object[] { DBCommon.GetDateTimeStr(arrInfoList[i].BeginPeriodDate, TIME_TYPE.DAY), beginStr, endStr, isDefaultValue });
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
            }
            // Clearing adjustments under the whole new span again runs even when the count-zero
            // branch already did it.
            if (this.Arr_Adjust_Remove(arrInfoList[0].EmployeeID, arrInfoList[0].ShiftBeginTime, arrInfoList[0].ShiftEndTime) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Deletes arrangement rows by primary key. An empty list returns 0 with no query. The IDs
        /// are grouped into several "ID IN (...)" lists joined by OR.
        /// </summary>
        public long Arr_Remove(List<long> idList)
        {
            if (idList.Count == 0)
            {
                return 0L;
            }
            int count = 1;
            string idStr = "";
            foreach (long id in idList)
            {
                // A new group opens on every 1000th ID. For example, 2500 IDs give groups of 999,
                // 1000 and 501.
                if ((count % 1000) == 0)
                {
                    idStr = idStr.Remove(idStr.Length - 1);
                    idStr = idStr + ") OR ID IN (";
                }
                idStr = idStr + string.Format("{0},", id);
                count++;
            }
            // This drops the trailing comma of the last group before the statement is wrapped.
            idStr = idStr.Remove(idStr.Length - 1);
            string sqlString = string.Format("DELETE FROM KQZ_ARRANGE WHERE ID IN ({0})", idStr);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Reads one employee's own arrangements that overlap the range, ordered by start. Unlike
        /// the adjustment queries, the overlap test here uses inclusive &lt;= and &gt;=, so an
        /// arrangement that only touches a bound is included.
        /// </summary>
        public long Arr_GetByID(long employeeID, DateTime beginDate, DateTime endDate, out List<ArrangeInfo> listArr)
        {
            listArr = new List<ArrangeInfo>();
            string sqlString = "";
            IDataReader dataReader = null;
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            sqlString = "";
            sqlString = sqlString + " select distinct ShiftID,ShiftType,BeginPeriod,BEGINPERIODDATE,ShiftBeginTime,ShiftEndTime,IsDefault from kqz_Arrange ";
            sqlString = sqlString + " where EmployeeID=" + employeeID.ToString() + " and Is4Brch=0 ";
            // With range [B, E], an arrangement ending exactly at B matches the second branch. One
            // starting exactly at E matches the third.
            sqlString = sqlString + " and ((ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime<'" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftBeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime<='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "' )) ";
            sqlString = sqlString + " order by ShiftBeginTime";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                ArrangeInfo item = new ArrangeInfo();
                item.EmployeeID = employeeID;
                item.ShiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                item.ShiftID = Convert.ToInt64(dataReader["ShiftID"]);
                item.BeginPeriod = (short) dataReader["BeginPeriod"];
                item.BeginPeriodDate = (DateTime) dataReader["BEGINPERIODDATE"];
                item.ShiftBeginTime = (DateTime) dataReader["ShiftBeginTime"];
                item.ShiftEndTime = (DateTime) dataReader["ShiftEndTime"];
                // Only the value 1 reads as default. Any other stored value reads as false.
                item.IsDefault = ((short) dataReader["IsDefault"]) == 1;
                listArr.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// This is the multi-employee form of Arr_GetByID. Rows are ordered by employee and then by
        /// start.
        /// </summary>
        public long Arr_GetByIDList(List<long> empList, DateTime beginDate, DateTime endDate, out List<ArrangeInfo> listArr)
        {
            listArr = new List<ArrangeInfo>();
            string sqlString = "";
            IDataReader dataReader = null;
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            // The list condition is spliced in front of "and Is4Brch=0" with no extra wrapping.
            string conditionByList = DBCommon.GetConditionByList(empList, " EMPLOYEEID");
            sqlString = "";
            sqlString = sqlString + " select distinct EMPLOYEEID,ShiftID,ShiftType,BeginPeriod,BEGINPERIODDATE,ShiftBeginTime,ShiftEndTime,IsDefault from kqz_Arrange ";
            sqlString = sqlString + " where " + conditionByList + " and Is4Brch=0 ";
            sqlString = sqlString + " and ((ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime<'" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime<='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime>='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftBeginTime<='" + endStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "' ) ";
            sqlString = sqlString + " or (ShiftBeginTime<='" + beginStr + "'  ";
            sqlString = sqlString + " and ShiftEndTime>='" + endStr + "' )) ";
            sqlString = sqlString + " order by EMPLOYEEID,ShiftBeginTime";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                ArrangeInfo item = new ArrangeInfo();
                item.EmployeeID = Convert.ToInt64(dataReader["EMPLOYEEID"]);
                item.ShiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                item.ShiftID = Convert.ToInt64(dataReader["ShiftID"]);
                item.BeginPeriod = (short) dataReader["BeginPeriod"];
                item.BeginPeriodDate = (DateTime) dataReader["BEGINPERIODDATE"];
                item.ShiftBeginTime = (DateTime) dataReader["ShiftBeginTime"];
                item.ShiftEndTime = (DateTime) dataReader["ShiftEndTime"];
                item.IsDefault = ((short) dataReader["IsDefault"]) == 1;
                listArr.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Builds an employee-ID condition on T1 and delegates to Arr_GetByCondition. isAllEmp
        /// decides whether employees without arrangements in the range are still listed.
        /// </summary>
        public long Arr_GetByEmpIDlist(List<long> empList, DateTime beginDate, DateTime endDate, bool isAllEmp, out List<ArrangeShift> ListArrShift)
        {
            ListArrShift = new List<ArrangeShift>();
            string conditionByList = DBCommon.GetConditionByList(empList, " T1.EMPLOYEEID");
            if (this.Arr_GetByCondition(conditionByList, beginDate, endDate, isAllEmp, ref ListArrShift) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Builds the branch-tree and code filter and delegates to Arr_GetByCondition.
        /// </summary>
        public long Arr_GetByBrchIDList(long brchID, string empCode, DateTime beginDate, DateTime endDate, bool isAllEmp, out List<ArrangeShift> ListArrShift, int? onlineUserAdminID)
        {
            string conditionByBrchID = this.GetConditionByBrchID(brchID, empCode, onlineUserAdminID);
            ListArrShift = new List<ArrangeShift>();
            if (this.Arr_GetByCondition(conditionByBrchID, beginDate, endDate, isAllEmp, ref ListArrShift) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Produces one ArrangeShift per arrangement of each matching employee in the range, with
        /// the shift details filled by the shift DAO from the same reader rows. When isAllEmp is
        /// true, an employee with no arrangement in the range still gives one ArrangeShift carrying
        /// only employee info. The reader returns one row per period of an arrangement, so
        /// consecutive rows are merged into one group by a key built from the row.
        /// </summary>
        private long Arr_GetByCondition(string condition, DateTime beginDate, DateTime endDate, bool isAllEmp, ref List<ArrangeShift> ListArrShift)
        {
            ListArrShift = new List<ArrangeShift>();
            string sqlString = "";
            SHIFT_TYPE shiftType = SHIFT_TYPE.NORMAL;
            IDataReader dataReader = null;
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            // EMPORDER casts the employee code to a big integer so that employees sort numerically
            // by code.
            sqlString = string.Format("SELECT T1.BRCHID,T.BRCHNAME,T1.EMPLOYEECODE,T1.RealEmployeeCode,T1.EMPLOYEENAME,T1.EMPLOYEEID,{0} EMPORDER,T2.* FROM \r\n                                KQZ_EMPLOYEE T1 INNER JOIN KQZ_BRCH T ON T1.BRCHID = T.BRCHID", this.dbExecute.GetCastByColumnAndType("T1.EMPLOYEECODE", DATE_TYPE.BIGINT));
            // On MySQL the cast type name is swapped for SIGNED.
            if (this.dbExecute.dbType == DB_TYPE.MYSQL)
            {
                sqlString = sqlString.Replace("BIGINT", "SIGNED");
            }
            // A left join keeps employees with no arrangement in range, with their T2 columns
            // null. An inner join drops them.
            if (isAllEmp)
            {
                sqlString = sqlString + " LEFT JOIN ";
            }
            else
            {
                sqlString = sqlString + " INNER JOIN ";
            }
            // The overlap test sits in the ON clause, so under a left join it filters arrangements
            // without removing employees. The same inclusive bounds as Arr_GetByID apply.
            sqlString = sqlString + " KQZ_VIEW_ARRANGE_SHIFT T2 ON T1.EMPLOYEEID = T2.EMP AND ";
            sqlString = sqlString + string.Format(" ((T2.ShiftBeginTime>='{0}'  ", beginStr);
            sqlString = sqlString + string.Format(" and T2.ShiftEndTime<='{0}' ) ", endStr);
            sqlString = sqlString + string.Format(" or (T2.ShiftBeginTime<'{0}'  ", beginStr);
            sqlString = sqlString + string.Format(" and T2.ShiftEndTime>='{0}'  ", beginStr);
            sqlString = sqlString + string.Format(" and T2.ShiftEndTime<='{0}' ) ", endStr);
            sqlString = sqlString + string.Format(" or (T2.ShiftBeginTime>='{0}'  ", beginStr);
            sqlString = sqlString + string.Format(" and T2.ShiftBeginTime<='{0}'  ", endStr);
            sqlString = sqlString + string.Format(" and T2.ShiftEndTime>='{0}' ) ", endStr);
            sqlString = sqlString + string.Format(" or (T2.ShiftBeginTime<='{0}'  ", beginStr);
            sqlString = sqlString + string.Format(" and T2.ShiftEndTime>='{0}' )) ", endStr);
            if (condition.Length > 0)
            {
                sqlString = sqlString + string.Format("WHERE {0}", condition);
            }
            // Sorting by employee order, arrangement start, shift and type puts all rows of one
            // arrangement next to each other, which the grouping below depends on.
            sqlString = sqlString + " ORDER BY EMPORDER,T2.SHIFTBEGINTIME,T2.SHIFTID,T2.SHIFTTYPE,T2.PeriodBegin";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            // These objects collect the current group. They are replaced with fresh instances at
            // each group boundary so that finished groups do not share shift objects.
            ArrangeShift arrShift = new ArrangeShift();
            ShiftInfo shiftNormal = new ShiftInfo();
            ShiftInfoSignin shiftSignin = new ShiftInfoSignin();
            ShiftInfoSum shiftSum = new ShiftInfoSum();
            string lastKey = "";
            string currentKey = "";
            while (dataReader.Read())
            {
                EmployeeShortInfo empInfo = new EmployeeShortInfo();
                empInfo.EmployeeID = Convert.ToInt64(dataReader["EMPLOYEEID"]);
                empInfo.BrchID = Convert.ToInt64(dataReader["BRCHID"]);
                empInfo.BranchName = (string) dataReader["BRCHNAME"];
                empInfo.EmployeeName = (string) dataReader["employeeName"];
                empInfo.EmployeeCode = (string) dataReader["employeeCode"];
                // A failure reading RealEmployeeCode is swallowed, and the field is left unset.
                try
                {
                    empInfo.RealEmployeeCode = dataReader["RealEmployeeCode"].ToString();
                }
                catch
                {
                }
                // The key is the employee ID alone when the row has no arrangement. Otherwise it
                // is employee, shift, type and start time joined as text. For example, two period
                // rows of employee 7's shift 3 share one key and form one group.
                if (dataReader["ShiftID"] == DBNull.Value)
                {
                    currentKey = dataReader["EMPLOYEEID"].ToString();
                }
                else
                {
                    currentKey = dataReader["EMPLOYEEID"].ToString() + dataReader["ShiftID"].ToString() + dataReader["ShiftType"].ToString() + dataReader["ShiftBeginTime"].ToString();
                }
                // A changed key closes the previous group. The first row has an empty lastKey and
                // so starts the first group without adding anything.
                if ((lastKey != "") && (currentKey != lastKey))
                {
                    ListArrShift.Add(arrShift);
                    arrShift = new ArrangeShift();
                    shiftNormal = new ShiftInfo();
                    shiftSignin = new ShiftInfoSignin();
                    shiftSum = new ShiftInfoSum();
                }
                // lastKey is rebuilt the same way as currentKey so the next row compares like with
                // like.
                lastKey = dataReader["EMPLOYEEID"].ToString();
                if (dataReader["ShiftID"] != DBNull.Value)
                {
                    shiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                    // The reused shift object of the group is passed on each of its rows. A type
                    // outside these cases leaves arrShift.Shift unchanged.
                    switch (shiftType)
                    {
                        case SHIFT_TYPE.SHIFT_NONE:
                        case SHIFT_TYPE.NORMAL:
                            this.shiftDao.Shift_Get_Normal_Dr(ref dataReader, shiftType, ref shiftNormal);
                            arrShift.Shift = shiftNormal;
                            break;

                        case SHIFT_TYPE.SIGNIN:
                            this.shiftDao.Shift_Get_Signin_Dr(ref dataReader, ref shiftSignin);
                            arrShift.Shift = shiftSignin;
                            break;

                        case SHIFT_TYPE.SUM:
                            this.shiftDao.Shift_Get_Sum_Dr(ref dataReader, ref shiftSum);
                            arrShift.Shift = shiftSum;
                            break;
                    }
                    arrShift.ID = Convert.ToInt64(dataReader["ID"]);
                    arrShift.BeginPeriodDate = (DateTime) dataReader["BEGINPERIODDATE"];
                    arrShift.ShiftBeginTime = (DateTime) dataReader["ShiftBeginTime"];
                    arrShift.ShiftEndTime = (DateTime) dataReader["ShiftEndTime"];
                    arrShift.BeginPeriod = (short) dataReader["BeginPeriod"];
                    arrShift.IsDefault = ((short) dataReader["IsDefault"]) == 1;
                    // Completing the key here only when the row has a shift keeps it equal to
                    // currentKey in both cases.
                    lastKey = lastKey + dataReader["ShiftID"].ToString() + dataReader["ShiftType"].ToString() + dataReader["ShiftBeginTime"].ToString();
                }
                // Every row overwrites the employee info. All rows of a group come from the same
                // employee, since the employee ID is part of the key.
                arrShift.employeeShortInfo = empInfo;
            }
            // The last open group is added only if at least one row was read, so an empty result
            // gives an empty list.
            if (lastKey != "")
            {
                ListArrShift.Add(arrShift);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Adds one branch-level shift row. The branch ID goes in EmployeeID, and Is4Brch is 2 for
        /// the branch default or 1 otherwise. A null argument throws.
        /// </summary>
        public long Arr_Brch_Add(ArrangeBrch arrObj)
        {
            if (arrObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sqlString = "";
            sqlString = sqlString + " INSERT INTO kqz_Arrange ";
            sqlString = sqlString + " (EmployeeID,Is4Brch,ShiftType,BeginPeriod,ShiftID) ";
            sqlString = sqlString + " VALUES ";
            sqlString = sqlString + " (@EmployeeID,@Is4Brch,@ShiftType,@BeginPeriod,@ShiftID) ";
            FbParameter[] cmdParms = new FbParameter[] { new FbParameter("@EmployeeID", FbDbType.BigInt), new FbParameter("@Is4Brch", FbDbType.SmallInt), new FbParameter("@ShiftType", FbDbType.SmallInt), new FbParameter("@BeginPeriod", FbDbType.SmallInt), new FbParameter("@ShiftID", FbDbType.BigInt) };
            cmdParms[0].Value = arrObj.BrchID;
            if (arrObj.IsDefault)
            {
                cmdParms[1].Value = (short) 2;
            }
            else
            {
                cmdParms[1].Value = (short) 1;
            }
            cmdParms[2].Value = (short) arrObj.ShiftType;
            // Branch rows always get BeginPeriod 0.
            cmdParms[3].Value = (short) 0;
            cmdParms[4].Value = arrObj.ShiftID;
            if (this.dbExecute.ExecuteNonQuery(sqlString, cmdParms) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Returns the distinct shifts attached to the branches of the given employees, as clones
        /// taken from the full shift list. An empty employee list returns an empty result, though
        /// the full list is still loaded first.
        /// </summary>
        public long Arr_Brch_GetByEmpList(List<long> empList, out List<ShiftInfoBase> shiftInfoBase)
        {
            shiftInfoBase = new List<ShiftInfoBase>();
            List<ShiftInfoBase> allShifts;
            this.shiftDao.Shift_GetAll(out allShifts);
            if (empList.Count < 1)
            {
                return 0L;
            }
            string conditionByList = DBCommon.GetConditionByList(empList, "T2.EMPLOYEEID");
            // The subquery finds the employees' branch IDs. The outer join matches them against
            // branch rows (Is4Brch > 0) through the EmployeeID column.
            string sqlString = "SELECT DISTINCT T.SHIFTID,T.SHIFTTYPE FROM KQZ_ARRANGE T INNER JOIN ";
            sqlString = sqlString + "(SELECT DISTINCT T1.BRCHID FROM KQZ_BRCH T1 INNER JOIN KQZ_EMPLOYEE T2 ON T1.BRCHID = T2.BRCHID ";
            sqlString = sqlString + string.Format(" WHERE {0} ) TEMP ON T.EMPLOYEEID = TEMP.BRCHID AND T.IS4BRCH > 0", conditionByList);
            IDataReader dataReader = null;
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                long shiftID = Convert.ToInt64(dataReader["ShiftID"]);
                SHIFT_TYPE shiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                // A shift ID and type pair with no match in the full shift list adds nothing.
                for (int i = 0; i < allShifts.Count; i++)
                {
                    // Each candidate is cloned before comparison, so the returned objects are
                    // separate from allShifts.
                    ShiftInfoBase item = (ShiftInfoBase) allShifts[i].Clone();
                    if ((shiftID == item.ShiftID) && (shiftType == item.ShiftType))
                    {
                        shiftInfoBase.Add(item);
                        break;
                    }
                }
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Lists the branch's shift rows, with both plain and default rows, ordered by ShiftID.
        /// </summary>
        public long Arr_Brch_GetByID(long brchID, out List<ArrangeBrch> listArr)
        {
            int is4Brch = 0;
            listArr = new List<ArrangeBrch>();
            IDataReader dataReader = null;
            string sqlString = string.Format("select * from kqz_Arrange where EmployeeID= {0} and Is4Brch>=1 order by ShiftID", brchID);
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                ArrangeBrch item = new ArrangeBrch {
                    BrchID = brchID,
                    ShiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]),
                    ShiftID = Convert.ToInt64(dataReader["ShiftID"])
                };
                is4Brch = (short) dataReader["Is4Brch"];
                // Is4Brch 2 marks the default shift and 1 a plain branch shift.
                item.IsDefault = 2 == is4Brch;
                listArr.Add(item);
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Builds the branch's shift list from clones of the full shift list, together with the
        /// position of its default shift. IdxDefault stays -1 when no matched row is marked
        /// default. If several are marked, the last one wins.
        /// </summary>
        public long Arr_Brch_GetByID(long brchID, out ArrangeBrchShift arrBrch)
        {
            arrBrch = new ArrangeBrchShift();
            arrBrch.BrchID = brchID;
            List<ShiftInfoBase> allShifts = new List<ShiftInfoBase>();
            this.shiftDao.Shift_GetAll(out allShifts);
            // A null list from the shift DAO is treated as an error and thrown, not returned as
            // -1.
            if (allShifts == null)
            {
                throw new ApplicationException(ResPub.GetAllShiftInfo_error);
            }
            long shiftID = 0L;
            short is4Brch = 0;
            int idxDefault = -1;
            SHIFT_TYPE shiftType = SHIFT_TYPE.NORMAL;
            List<ShiftInfoBase> listShift = new List<ShiftInfoBase>();
            string sqlString = string.Format("select * from kqz_Arrange where EmployeeID={0} and Is4Brch>=1 order by ShiftID", brchID);
            IDataReader dataReader = null;
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                shiftID = Convert.ToInt64(dataReader["ShiftID"]);
                shiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                is4Brch = (short) dataReader["Is4Brch"];
                for (int i = 0; i < allShifts.Count; i++)
                {
                    ShiftInfoBase item = (ShiftInfoBase) allShifts[i].Clone();
                    if ((shiftID == item.ShiftID) && (shiftType == item.ShiftType))
                    {
                        listShift.Add(item);
                        // For a default row, IndexOf locates the clone just added, which gives its
                        // position in listShift.
                        if (2 != is4Brch)
                        {
                            break;
                        }
                        idxDefault = listShift.IndexOf(item);
                        break;
                    }
                }
            }
            arrBrch.ListShift = listShift;
            arrBrch.IdxDefault = idxDefault;
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Deletes one shift from a branch's list, whether it is the plain row or the default row,
        /// matched by branch, type and ID.
        /// </summary>
        public long Arr_Brch_Remove(ArrangeBrch arrObj)
        {
            FbParameter[] cmdParms = new FbParameter[] { new FbParameter("@EmployeeID", arrObj.BrchID), new FbParameter("@ShiftType", arrObj.ShiftType), new FbParameter("@ShiftID", arrObj.ShiftID) };
            string sqlString = "delete from kqz_Arrange where EmployeeID=@EmployeeID and ShiftType=@ShiftType and ShiftID=@ShiftID and Is4Brch>=1";
            if (this.dbExecute.ExecuteNonQuery(sqlString, cmdParms) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Removes every branch-level row, plain and default, and leaves employee rows alone.
        /// </summary>
        public long Arr_Brch_RemoveAll()
        {
            string sqlString = "delete from kqz_Arrange where Is4Brch >= 1";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Removes all shift rows of one branch.
        /// </summary>
        public long Arr_Brch_RemoveByID(long brchID)
        {
            string sqlString = string.Format("delete from kqz_Arrange where EmployeeID={0} and Is4Brch>=1", brchID);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Passes the employee IDs to PRO_DELETE_PERIOD_ARRANGE as comma-separated text in chunks,
        /// each with the range and its one-second neighbours. Procedure results are ignored, and
        /// the method returns 0 unless an exception is thrown. An empty list returns 0 with no
        /// call.
        /// </summary>
        public long Arr_Delete_Period_Arrange(List<long> empIDList, DateTime beginDate, DateTime endDate)
        {
            if (empIDList.Count < 1)
            {
                return 0L;
            }
            string idStr = "";
            List<string> idStrList = new List<string>();
            foreach (long id in empIDList)
            {
                // A chunk grows until it reaches 4900 characters, so it can go past that by one
                // ID. For example, 6-digit IDs take 7 characters each, so a chunk closes after 700
                // IDs at 4899 characters once the comma is dropped.
                if (idStr.Length < 4900)
                {
                    idStr = idStr + string.Format("{0},", id);
                    continue;
                }
                idStr = idStr.Remove(idStr.Length - 1);
                idStrList.Add(idStr);
                idStr = string.Format("{0},", id);
            }
            // For a non-empty list the last chunk always ends with a comma, so this always adds
            // the final chunk.
            if (idStr.EndsWith(","))
            {
                idStr = idStr.Remove(idStr.Length - 1);
                idStrList.Add(idStr);
            }
            foreach (string ids in idStrList)
            {
                FbParameter[] parameters = new FbParameter[] { new FbParameter("@employeeidstr", FbDbType.VarChar), new FbParameter("@shiftbegintime", FbDbType.TimeStamp), new FbParameter("@shiftendtime", FbDbType.TimeStamp), new FbParameter("@begintimeless1s", FbDbType.TimeStamp), new FbParameter("@endtimemore1s", FbDbType.TimeStamp) };
                parameters[0].Value = ids;
                parameters[0].Direction = ParameterDirection.Input;
                parameters[1].Value = beginDate;
                parameters[1].Direction = ParameterDirection.Input;
                parameters[2].Value = endDate;
                parameters[2].Direction = ParameterDirection.Input;
                // The neighbouring instants are one second before beginDate and one second after
                // endDate.
                parameters[3].Value = beginDate.AddSeconds(-1.0);
                parameters[3].Direction = ParameterDirection.Input;
                parameters[4].Value = endDate.AddSeconds(1.0);
                parameters[4].Direction = ParameterDirection.Input;
                this.dbExecute.ExecuteScalar("PRO_DELETE_PERIOD_ARRANGE", parameters);
            }
            return 0L;
        }

        /// <summary>
        /// Uses the same chunking as Arr_Delete_Period_Arrange, but calls
        /// PRO_DIVIDE_PERIOD_ARRANGE. Its results are ignored too.
        /// </summary>
        public long Arr_Divide_Period_Arrange(List<long> empIDList, DateTime beginDate, DateTime endDate)
        {
            if (empIDList.Count < 1)
            {
                return 0L;
            }
            string idStr = "";
            List<string> idStrList = new List<string>();
            foreach (long id in empIDList)
            {
                if (idStr.Length < 4900)
                {
                    idStr = idStr + string.Format("{0},", id);
                    continue;
                }
                idStr = idStr.Remove(idStr.Length - 1);
                idStrList.Add(idStr);
                idStr = string.Format("{0},", id);
            }
            if (idStr.EndsWith(","))
            {
                idStr = idStr.Remove(idStr.Length - 1);
                idStrList.Add(idStr);
            }
            // Here the bounds and their one-second neighbours are passed as formatted DAY strings,
            // not DateTime values, even though the parameters are declared as TimeStamp.
            string beginStr = DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.DAY);
            string endStr = DBCommon.GetDateTimeStr(endDate, TIME_TYPE.DAY);
            string beginLess1sStr = DBCommon.GetDateTimeStr(beginDate.AddSeconds(-1.0), TIME_TYPE.DAY);
            string endMore1sStr = DBCommon.GetDateTimeStr(endDate.AddSeconds(1.0), TIME_TYPE.DAY);
            foreach (string ids in idStrList)
            {
                FbParameter[] parameters = new FbParameter[] { new FbParameter("@employeeidstr", FbDbType.VarChar), new FbParameter("@shiftbegintime", FbDbType.TimeStamp), new FbParameter("@shiftendtime", FbDbType.TimeStamp), new FbParameter("@begintimeless1s", FbDbType.TimeStamp), new FbParameter("@endtimemore1s", FbDbType.TimeStamp) };
                parameters[0].Value = ids;
                parameters[0].Direction = ParameterDirection.Input;
                parameters[1].Value = beginStr;
                parameters[1].Direction = ParameterDirection.Input;
                parameters[2].Value = endStr;
                parameters[2].Direction = ParameterDirection.Input;
                parameters[3].Value = beginLess1sStr;
                parameters[3].Direction = ParameterDirection.Input;
                parameters[4].Value = endMore1sStr;
                parameters[4].Direction = ParameterDirection.Input;
                this.dbExecute.ExecuteScalar("PRO_DIVIDE_PERIOD_ARRANGE", parameters);
            }
            return 0L;
        }

        /// <summary>
        /// Deletes the employee rows (Is4Brch=0) of the listed employees. A null or empty string
        /// returns 0.
        /// </summary>
        public long Arr_Employee_RemoveByID(string strIDList)
        {
            if (string.IsNullOrEmpty(strIDList))
            {
                return 0L;
            }
            List<long> idList = new List<long>();
            // Parts are trimmed and blanks skipped, so "5, 7,,9" becomes 5, 7 and 9. A part that
            // is not a number returns -1 before anything is deleted.
            foreach (string part in strIDList.Split(','))
            {
                string idText = part.Trim();
                if (idText.Length == 0)
                {
                    continue;
                }
                long id;
                if (!long.TryParse(idText, out id))
                {
                    return -1L;
                }
                idList.Add(id);
            }
            if (idList.Count == 0)
            {
                return 0L;
            }
            // Only parsed numbers reach the statement.
            string sqlString = string.Format("delete from kqz_Arrange where EmployeeID in ({0}) and Is4Brch=0", string.Join(",", idList));
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Deletes the given employees' own rows for one shift ID and type. A null list returns -1.
        /// </summary>
        public long Arr_Employee_RemoveByID(List<long> empIDList, long shiftID, SHIFT_TYPE shiftType)
        {
            if (empIDList == null)
            {
                return -1L;
            }
            string conditionByList = DBCommon.GetConditionByList(empIDList, " EMPLOYEEID ");
            string sqlString = "";
            short shiftTypeValue = (short) shiftType;
            sqlString = "";
            sqlString = sqlString + string.Format(" delete from kqz_Arrange where {0} and Is4Brch=0 ", conditionByList);
            sqlString = sqlString + string.Format(" and ShiftID={0} and ShiftType={1}", shiftID, shiftTypeValue);
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Copies each distinct branch, shift type and shift ID found among employee rows into a
        /// plain branch row (Is4Brch 1, BeginPeriod 0), in one statement. Existing branch rows are
        /// left in place.
        /// </summary>
        public long Arr_EmployeeExchange2Brch()
        {
            string sqlString = "insert into kqz_arrange (employeeid,shifttype,shiftid,beginperiod,is4brch)";
            // The CASE maps shift type -1, which ProcessMultiShift stores, to 0 on the branch
            // copy.
            sqlString = sqlString + " select distinct t1.brchid,case when t2.shifttype = -1 then 0 else t2.shifttype end,t2.shiftid,0,1 from kqz_employee t1 inner join kqz_arrange t2 ";
            sqlString = sqlString + "on t1.employeeid = t2.employeeid and t2.is4brch = 0";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            return 0L;
        }

        /// <summary>
        /// Returns 1 if any employee-level arrangement exists, 0 if none exist, and -1 if the count
        /// query fails.
        /// </summary>
        public long Arr_EmployeeIsArranged()
        {
            long ret = -1L;
            IDataReader dataReader = null;
            int arrCount = 0;
            string sqlString = " select count(*) as arrCount from kqz_Arrange where Is4Brch=0 ";
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            if ((dataReader != null) && dataReader.Read())
            {
                arrCount = Convert.ToInt32(dataReader["arrCount"]);
            }
            if (arrCount > 0)
            {
                ret = 1L;
            }
            else
            {
                ret = 0L;
            }
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return ret;
        }

        /// <summary>
        /// Like the ArrangeBrchShift form of Arr_Brch_GetByID, but only NORMAL shifts are
        /// collected, and IdxDefault starts at 0. With no default among them it reports index 0
        /// rather than -1.
        /// </summary>
        public long Arr_GetBrchNormalShiftByID(long brchID, out ArrangeBrchShift arrBrch)
        {
            arrBrch = new ArrangeBrchShift();
            arrBrch.BrchID = brchID;
            List<ShiftInfoBase> allShifts = new List<ShiftInfoBase>();
            this.shiftDao.Shift_GetAll(out allShifts);
            if (allShifts == null)
            {
                throw new ApplicationException(ResPub.GetAllShiftInfo_error);
            }
            long shiftID = 0L;
            short is4Brch = 0;
            int idxDefault = 0;
            SHIFT_TYPE shiftType = SHIFT_TYPE.NORMAL;
            List<ShiftInfoBase> listShift = new List<ShiftInfoBase>();
            string sqlString = string.Format("select * from kqz_Arrange where EmployeeID={0} and Is4Brch>=1 order by ShiftID", brchID);
            IDataReader dataReader = null;
            if (this.dbExecute.ExcuteQuery(sqlString, out dataReader) == -1L)
            {
                return -1L;
            }
            while (dataReader.Read())
            {
                shiftID = Convert.ToInt64(dataReader["ShiftID"]);
                shiftType = (SHIFT_TYPE) ((short) dataReader["ShiftType"]);
                is4Brch = (short) dataReader["Is4Brch"];
                for (int i = 0; i < allShifts.Count; i++)
                {
                    ShiftInfoBase item = (ShiftInfoBase) allShifts[i].Clone();
                    // Rows of other shift types match nothing, so they add no shift and cannot set
                    // the default index.
                    if (((shiftID == item.ShiftID) && (shiftType == item.ShiftType)) && (shiftType == SHIFT_TYPE.NORMAL))
                    {
                        listShift.Add(item);
                        if (2 != is4Brch)
                        {
                            break;
                        }
                        idxDefault = listShift.IndexOf(item);
                        break;
                    }
                }
            }
            arrBrch.ListShift = listShift;
            arrBrch.IdxDefault = idxDefault;
            if ((dataReader != null) && !dataReader.IsClosed)
            {
                dataReader.Close();
            }
            return 0L;
        }

        /// <summary>
        /// Builds the WHERE fragment used by the branch queries: the branch IDs from the branch
        /// tree, ANDed with an optional code or name filter. empCode must not be null, since its
        /// Length is read.
        /// </summary>
        private string GetConditionByBrchID(long brchID, string empCode, int? onlineUserAdminID)
        {
            List<long> brchIDList = new List<long>();
            this.empDao.Brch_GetChildBrchID(brchID, ref brchIDList, true, onlineUserAdminID);
            string conditionByList = DBCommon.GetConditionByList(brchIDList, "T1.BRCHID");
            // The AND is added only when both parts are present, so either part can stand alone.
            if ((conditionByList.Length > 0) && (empCode.Length > 0))
            {
                conditionByList = conditionByList + " AND ";
            }
            if (empCode.Length > 0)
            {
                // A row matches on exact employee code, on real code ignoring case, or on a name
                // containing the text ignoring case. The escaped text fills all three places.
                // Percent and underscore in the text keep their LIKE meaning.
                conditionByList = conditionByList + string.Format(" (T1.EMPLOYEECODE = '{0}'  OR UPPER(T1.RealEmployeeCode)=UPPER('{0}') OR CAST(upper(T1.EMPLOYEENAME) AS CHAR(250)) like upper('%{0}%'))", EscapeSqlText(empCode));
            }
            return conditionByList;
        }

        /// <summary>
        /// Doubles each single quote so the text stays inside its quoted literal. For example, a'b
        /// becomes a''b. Null is returned as is.
        /// </summary>
        private static string EscapeSqlText(string text)
        {
            if (text == null)
            {
                return text;
            }
            return text.Replace("'", "''");
        }

        /// <summary>
        /// ADDSHIFT and OVERTIME items are read as PeriodWork, and every other type as PeriodRest,
        /// matching the casts in Adjust_Add.
        /// </summary>
        private long getEmployeeIdFromAdjust(PeriodBase period)
        {
            if ((period.PrdType == PRD_TYPE.ADDSHIFT) || (period.PrdType == PRD_TYPE.OVERTIME))
            {
                return ((PeriodWork) period).EmployeeID;
            }
            return ((PeriodRest) period).EmployeeID;
        }

        /// <summary>
        /// Builds an UPDATE that resets shiftDate on rows whose begin and end fall on different
        /// calendar days. ENDTIME_ADD uses the begin date and skips rows that begin exactly at
        /// midnight. Any other value uses the end date and skips rows that end exactly at midnight.
        /// </summary>
        private string GetSetAdjustSpanMidnightState(string tableName, SPANMIDNIGHT spanMidnight)
        {
            string beginDateCast = this.dbExecute.GetCastByColumnAndType("BEGINTIME", DATE_TYPE.DATE);
            string endDateCast = this.dbExecute.GetCastByColumnAndType("ENDTIME", DATE_TYPE.DATE);
            if (spanMidnight == SPANMIDNIGHT.ENDTIME_ADD)
            {
                // For example, a row from 22:00 on day 1 to 06:00 on day 2 gets shiftDate day 1 in
                // this branch.
                return string.Format("update {0} set shiftDate = {1} where {1} < {2} AND BEGINTIME <> {1}", new object[] { tableName, beginDateCast, endDateCast });
            }
            // The same row gets shiftDate day 2 in this branch. A row ending at 00:00 on day 2 is
            // left unchanged.
            return string.Format("update {0} set shiftDate = {1} where {2} < {1} AND ENDTIME <> {1}", new object[] { tableName, endDateCast, beginDateCast });
        }

        /// <summary>
        /// Rebuilds KQZ_RULETYPE from the current attendance rule. Overtime entries get PID 6, out
        /// entries PID 9 and vacation entries PID 10, each with the rule's type code in OLDID.
        /// Adjust_GetWebData maps bills back to adjustment types through these rows.
        /// </summary>
        public long InitWebAttType()
        {
            long ret = -1L;
            AttRuleInfo ruleinfo;
            ret = this.ruleDao.AttRule_GetByID(AttRuleInfo.CURRENT_VALUE, out ruleinfo);
            if (0L != ret)
            {
                return ret;
            }
            string sqlString = "";
            int id = 1;
            short oldId = 1;
            string typeName = "";
            // The whole table is cleared first. A failure later returns -1 with only the rows
            // inserted so far present, since nothing here undoes the delete.
            sqlString = "DELETE FROM KQZ_RULETYPE";
            if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
            {
                return -1L;
            }
            // IDs run from 1 across all three lists without restarting. For example, 2 overtime, 1
            // out and 3 vacation entries get IDs 1 and 2, then 3, then 4 to 6.
            for (int i = 0; i < ruleinfo.listOverTimeShiftRatio.Count; i++)
            {
                typeName = ruleinfo.listOverTimeShiftRatio[i].AbItemName;
                oldId = ruleinfo.listOverTimeShiftRatio[i].OverTimeType;
                sqlString = "";
                sqlString = sqlString + " INSERT INTO KQZ_RULETYPE(ID,PID,TYPENAME,SYSLANG,OLDID,PTYPENAME) ";
                // Only the type name is escaped. The parent name is taken from the resource text
                // unchanged.
                sqlString = sqlString + string.Format(" VALUES({0},{1},'{2}',2052,{3},'{4}') ", new object[] { id, 6, EscapeSqlText(typeName), oldId, ResPub.Arr_WebAttType_OverTime });
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
                id++;
            }
            for (int j = 0; j < ruleinfo.listOutShiftRatio.Count; j++)
            {
                typeName = ruleinfo.listOutShiftRatio[j].AbItemName;
                oldId = ruleinfo.listOutShiftRatio[j].OutType;
                sqlString = " INSERT INTO KQZ_RULETYPE(ID,PID,TYPENAME,SYSLANG,OLDID,PTYPENAME) ";
                sqlString = sqlString + string.Format(" VALUES({0},{1},'{2}',2052,{3},'{4}') ", new object[] { id, 9, EscapeSqlText(typeName), oldId, ResPub.Arr_WebAttType_Out });
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
                id++;
            }
            for (int k = 0; k < ruleinfo.listVacationShiftRatio.Count; k++)
            {
                typeName = ruleinfo.listVacationShiftRatio[k].AbItemName;
                oldId = ruleinfo.listVacationShiftRatio[k].VacaType;
                sqlString = " INSERT INTO KQZ_RULETYPE(ID,PID,TYPENAME,SYSLANG,OLDID,PTYPENAME) ";
                sqlString = sqlString + string.Format(" VALUES({0},{1},'{2}',2052,{3},'{4}') ", new object[] { id, 10, EscapeSqlText(typeName), oldId, ResPub.Arr_WebAttType_Vacation });
                if (this.dbExecute.ExecuteNonQuery(sqlString, null) == -1L)
                {
                    return -1L;
                }
                id++;
            }
            return 0L;
        }
    }
}
