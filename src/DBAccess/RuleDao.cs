/*
 * Loads, saves and resets attendance-rule settings held in Firebird tables, all keyed by RULEID. A
 * rule has one header row in KQZ_ATTRULE and rows in nine detail tables: basic info, shift rule,
 * unnormal date, late level, leave-early level, and out, vacation and overtime ratios, plus report
 * items. AttRule_GetByID runs one Get*ByRuleID loader per detail table. AttRule_Add writes the
 * header and then calls each detail *_Add. AttRule_Recover and AttRule_Init rebuild a rule by
 * copying a culture-chosen default rule one table at a time with INSERT ... SELECT. Every query
 * and command goes through the single dbExecute instance, and most methods report failure as -1.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Remoting;
using System.Data.Common;

using Brilator.KMS.Types.Rules;
using Brilator.KMS.Utils;
using Brilator.KMS.Types;
using Brilator.KMS.Domain;
using System.Threading;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 考勤规则数据访问类
    /// </summary>
    public class RuleDao : IRuleDao
    {
        /// <summary>
        /// Shared by every method in the class; it runs each query and command and hands readers
        /// back through out parameters. Nothing here wraps the per-table statements in one unit, so
        /// each call commits or fails on its own terms.
        /// </summary>
        private DbExecute dbExecute;//数据库操作类的实例化

        public RuleDao(IExecuteSql iExecuteSql)
        {
            // The argument must be a DbExecute instance. The as cast yields null for any other
            // IExecuteSql, and the first later call through dbExecute then throws
            // NullReferenceException.
            dbExecute = iExecuteSql as DbExecute;
        }

        /// <summary>
        /// 初始化考勤三条规则
        /// </summary>
        /// <returns></returns>
        public long AttRule_Init()
        {
            long result = 0;


            IDataReader dr = null;
            // COUNT(*) returns a single row, so one Read is enough to take the header count. If
            // the reader yields no row, result stays 0 and the rebuild below runs.
            dbExecute.ExcuteQuery("SELECT COUNT(*) FROM KQZ_ATTRULE", out dr);
            if (dr.Read())
            {
                result = Convert.ToInt64(dr[0]);
            }
            // The reader is closed before AttRule_Recover issues its own delete and insert
            // commands, so none of them runs while this result set is still open.
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            // Any header count below 3, for example 2, sends the rule with ID
            // AttRuleInfo.CURRENT_VALUE through AttRule_Recover, which rebuilds its header and
            // detail rows from the culture's default rule. A count of 3 or more leaves every table
            // untouched.
            if (result < 3)
            {
            AttRuleInfo attrule = new AttRuleInfo();
            attrule.RuleID = AttRuleInfo.CURRENT_VALUE;
            AttRule_Recover(attrule);
            }

            return 0;
        }

        #region IRuleDao 成员

        /// <summary>
        /// 根据规则ID获取规则信息
        /// </summary>
        /// <param name="ruleID"></param>
        /// <param name="ruleInfo"></param>
        /// <returns></returns>
        public long  Rule_GetByID(long ruleID,out RuleInfo ruleInfo)
        {
            // Reads a RuleInfo whose whole AttRules payload sits serialized in the RULESTR column
            // of KQZ_RULE. The nine-table layout that AttRule_GetByID reads is separate from this.
            // The method returns -1 only when the query itself reports -1 and returns 0 otherwise.
            long result = -1;
            IDataReader dr=null;
            object obj = null;
            ruleInfo = new RuleInfo();

            string strSql = string.Format(" select * from KQZ_RULE where RULEID={0}", ruleID);
            // The failure exit comes before any reader access, so ruleInfo goes back as a fresh
            // RuleInfo with default fields.
            if (dbExecute.ExcuteQuery(strSql, out dr)== -1)
                return -1;
                // Only the first matching row is used. With no matching row, ruleInfo keeps its
                // default fields and the method still returns 0, so callers cannot tell "not
                // found" from "found" by the return value alone.
                if (dr!=null && dr.Read())
                {
                     ruleInfo.RuleID = ruleID;

                      // The column value must come back as a byte[]; a DBNull or any other type
                      // makes the cast throw InvalidCastException. The bytes are turned into an
                      // AttRules object by SerializationHelper.StringToXML, with the target type
                      // given explicitly.
                      obj = SerializationHelper.StringToXML(typeof(AttRules), (byte[])dr["RULESTR"]);
                      ruleInfo.AttRule = (AttRules)obj;
                }

                if (dr!=null)
                {
                    dr.Close();
                }
                
            result = 0;
            return result;
        }

        /// <summary>
        /// 根据规则ID获取规则
        /// </summary>
        /// <param name="ruleID"></param>
        /// <param name="attRule"></param>
        /// <returns></returns>
        public long AttRule_GetByID(long ruleID, out AttRuleInfo attRule)
        {
            // Only RuleID is set here; RuleName is never loaded by this method. AttRule_GetAll
            // copies the name in afterwards from its own header query.
            attRule = new AttRuleInfo();
            attRule.RuleID = ruleID;
            // Each loader runs its own query, clears its list on attRule and refills it, so
            // calling this twice for one object does not duplicate entries. The method returns 0
            // whatever the loaders find, including an ID with no rows in any table.
            GetBasicInfoByRuleID(ruleID,ref attRule);
            GetShiftRuleInfoByRuleID(ruleID, ref attRule);
            GetUnnormalDayInfoByRuleID(ruleID,ref attRule);
            GetLateLevelInfoByRuleID(ruleID, ref attRule);
            GetLeaveEarlyInfoByRuleID(ruleID, ref attRule);
            GetOutShiftRatioInfoByRuleID(ruleID, ref attRule);
            GetVacationShiftRatioInfoByRuleID(ruleID, ref attRule);
            GetOverTimeShiftRationInfoByRuleID(ruleID, ref attRule);
            GetReportItemInfoByRuleID(ruleID, ref attRule);
            return 0;
        }

        /// <summary>
        /// 添加规则
        /// </summary>
        /// <param name="attRule"></param>
        /// <returns></returns>
        public long AttRule_Add(AttRuleInfo attRule)
        {           
            long result = 0;           
            // A null rule throws ApplicationException with the ResPub.Obj_Null message before
            // anything is written.
            if (attRule == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            // Only the header row takes attRule.RuleID. Each detail item is written with its own
            // RuleID property, so callers must set that ID on every item in every list, or the
            // detail rows land under another rule.
            string sql = string.Format("INSERT INTO KQZ_ATTRULE (RULEID,RULENAME) VALUES (@RULEID,@RULENAME)");
            FbParameter[] parm = new FbParameter[2];
            parm[0] = new FbParameter("@RULEID", FbDbType.BigInt); //规则ID             
            parm[0].Value = attRule.RuleID;
            parm[1] = new FbParameter("@RULENAME", FbDbType.VarChar);//规则名称
            parm[1].Value = attRule.RuleName;
            if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
            {
                // If the header insert fails, no detail table is touched.
                return -1;
            }

            //把具体的规则值放入过程表中
            if (AttRule_BasicInfo_Add(attRule.listBasicInfo) == -1
                || AttRule_ShiftRule_Add(attRule.listShiftRuleInfo) == -1
                || AttRule_LaterLevel_Add(attRule.listLateLevel) == -1
                || AttRule_EarlyLevel_Add(attRule.listLeaveEarlyLevel) == -1
                || AttRule_UnNormalDay_Add(attRule.listUnnormaldayInfo) == -1
                || AttRule_OutShiftRatio_Add(attRule.listOutShiftRatio) == -1
                || AttRule_OverTimeShiftRatio_Add(attRule.listOverTimeShiftRatio) == -1
                || AttRule_VacationShiftRatio_Add(attRule.listVacationShiftRatio) == -1
                || AttRule_ReportItem_Add(attRule.listReportItem) == -1)
            {
                // The || chain stops at the first detail writer that returns -1, so the header and
                // every table written before it keep their new rows. AttRule_UnNormalDay_Add
                // returns 1 or 0 for a non-null list, so it never stops the chain; for a null list
                // it returns -1. Most other writers throw on a null list instead.
                return -1;
            }
            return result;
        }

        /// <summary>
        /// 删除规则
        /// </summary>
        /// <param name="ruleID"></param>
        /// <returns></returns>
        public long AttRule_Delete(long ruleID)
        {
            long result = 0;
            // Removes only the header row. Detail rows for this ID stay in their tables.
            // AttRule_Recover clears them through its per-table *_Reset calls.
            string sql = string.Format("DELETE FROM KQZ_ATTRULE WHERE RULEID = {0}", ruleID);
            FbParameter[] parm = new FbParameter[1];

            parm[0] = new FbParameter("@RULEID", FbDbType.BigInt); //规则ID             
            parm[0].Value = ruleID;

            //执行数据库删除
            if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
            {
                // -1 means the delete command failed. Zero matching rows still gives 0, as long as
                // dbExecute does not itself report -1.
                return -1;
            }

            return result;
        }

        /// <summary>
        /// 获取所有规则
        /// </summary>
        /// <returns></returns>
        public long AttRule_GetAll(out List<AttRuleInfo> listAttRule)
        {
            long result = 0;

           
            IDataReader dr = null;
            listAttRule = new List<AttRuleInfo>();
            //执行数据库
            if (dbExecute.ExcuteQuery("SELECT RULEID,RULENAME FROM KQZ_ATTRULE", out dr) == -1)
            {
                // A failed query returns -1 with an empty list, because listAttRule was created
                // before the call.
                return -1;
            }
            // The first pass only collects ID and name pairs. Full loading is deferred until this
            // reader is closed.
            while (dr.Read())
            {
                AttRuleInfo attRule = new AttRuleInfo();
                attRule.RuleID = Convert.ToInt64(dr["RULEID"]);
                attRule.RuleName = dr["RULENAME"].ToString();
                listAttRule.Add(attRule);
            }
            // Closing here means each AttRule_GetByID call below opens its readers while this
            // method holds none open.
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

            // The second pass replaces each placeholder with a fully loaded rule. For example,
            // headers (1, "A") and (2, "B") become two complete AttRuleInfo objects, in the same
            // order the header query returned them.
            for (int i = 0; i < listAttRule.Count; i++)
            {
                AttRuleInfo attRule = new AttRuleInfo();
                AttRule_GetByID(listAttRule[i].RuleID, out attRule);
                // AttRule_GetByID leaves RuleName unset, so the name read in the first pass is
                // copied onto the loaded object.
                attRule.RuleName = listAttRule[i].RuleName;
                listAttRule[i] = attRule;
            }
            return result;
        }

        ///<summary>
        ///获取基本信息同规则ID
        ///</summary>
        public void GetBasicInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // The column list must match the field mapping below, including the seven GH* weekend
            // flags in Monday-to-Sunday order.
            string sql = string.Format(@"SELECT BEGINOFWEEK,BEGINOFMONTH,GHMONDAY,GHTUESDAY,
                                            GHWEDNESDAY,GHTHURSDAY,GHFRIDAY,GHSATURDAY,GHSUNDAY,
                                            OVERTIMEVALID,OVERTIMERIGHTNOW,OVERTIMECHECKUP,
                                            TIMEBEFOREOVERTIME,ISLEAK2ABSENT,ABSENTHALFDAY,ABSENTALLDAY,
                                            DAYPATTERN,DAYHOUR,LATEFORMISSSIGNIN,LEAVEEARLYFORMISSSIGNOUT,
                                            MISSSIGNINSTATE,MISSSIGNOUTSTATE  
                                            FROM KQZ_BASICINFO WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            // The list is cleared before filling, so the object reflects only what the table holds
            // now. Several rows for one rule give several BasicInfo entries.
            attRule.listBasicInfo.Clear();
            while (dr.Read())
            {
                BasicInfo basiInfo = new BasicInfo();
                basiInfo.RuleID = ruleID;
                // Enum.Parse accepts either the member name or its numeric text, so a stored "0"
                // and a stored "Sunday" both give DayOfWeek.Sunday. Text matching neither throws
                // ArgumentException.
                basiInfo.BeginOfWeek = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), dr["BEGINOFWEEK"].ToString());
                basiInfo.BeginOfMonth = Convert.ToInt32(dr["BEGINOFMONTH"]);
                // Each GH* column holding 1 adds that day to the weekend list, checked Monday to
                // Sunday. For example, GHSATURDAY=1 and GHSUNDAY=1 give [Saturday, Sunday]; any
                // other numeric value, including 0, leaves the day out. AttRule_BasicInfo_Add
                // writes these columns back from the same list.
                if (Convert.ToInt16(dr["GHMONDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Monday);
                }
                if (Convert.ToInt16(dr["GHTUESDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Tuesday);
                }
                if (Convert.ToInt16(dr["GHWEDNESDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Wednesday);
                }
                if (Convert.ToInt16(dr["GHTHURSDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Thursday);
                }
                if (Convert.ToInt16(dr["GHFRIDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Friday);
                }
                if (Convert.ToInt16(dr["GHSATURDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Saturday);
                }
                if (Convert.ToInt16(dr["GHSUNDAY"]) == 1)
                {
                    basiInfo.Weekend.listWeekend.Add(DayOfWeek.Sunday);
                }
                basiInfo.OvertimeVali = Convert.ToBoolean(dr["OVERTIMEVALID"]);
                basiInfo.OvertimeRightNow = Convert.ToBoolean(dr["OVERTIMERIGHTNOW"]);
                basiInfo.OvertimeCheckUp = Convert.ToBoolean(dr["OVERTIMECHECKUP"]);
                basiInfo.TimeBeforeOvertime = Convert.ToInt32(dr["TIMEBEFOREOVERTIME"]);
                basiInfo.IsLeak2Absent = Convert.ToBoolean(dr["ISLEAK2ABSENT"]);
                basiInfo.AbsentHalfDay = Convert.ToInt32(dr["ABSENTHALFDAY"]);
                basiInfo.AbsentAllDay = Convert.ToInt32(dr["ABSENTALLDAY"]);
                // The enum-typed columns are stored through Char parameters and parsed back here
                // from their string form by name or number. The enum definitions and the stored
                // text must therefore stay in step.
                basiInfo.DayPattern = (DAYPATTERN)Enum.Parse(typeof(DAYPATTERN), dr["DAYPATTERN"].ToString());
                basiInfo.DayHour = Convert.ToInt16(dr["DAYHOUR"]);
                basiInfo.LateForMissSignIn = Convert.ToInt16(dr["LATEFORMISSSIGNIN"]);
                basiInfo.LeaveEarlyForMissSignOut = Convert.ToInt16(dr["LEAVEEARLYFORMISSSIGNOUT"]);
                basiInfo.MissSignInState = (MISSSIGNIN)Enum.Parse(typeof(MISSSIGNIN), dr["MISSSIGNINSTATE"].ToString());
                basiInfo.MissSignOutState = (MISSSIGNOUT)Enum.Parse(typeof(MISSSIGNOUT), dr["MISSSIGNOUTSTATE"].ToString());
                // The RuleID set on each item is the one passed in, not a value read from the row.
                attRule.listBasicInfo.Add(basiInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

        }

        ///<summary>
        ///获取班次信息同规则ID
        ///</summary>
        public void GetShiftRuleInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            string sql = string.Format(@"SELECT MAXPERIOD,MINPERIOD,SIGNINTIMESPAN,SIGNOUTTIMESPAN,
                                SETTINGSHIFTPERIOD,ARRBRCH,MAXSUMPERIOD,MINSUMPERIOD,MINSPAN,NPERCENT,WPERCENT,FPERCENT,
                                NPERCENTOVERTIME,WPERCENTOVERTIME,FPERCENTOVERTIME,SUMSHIFTCALCTYPE,SUMSHIFTOVERTIME,
                                PERCENTOVERTIMEMONTHLY,SPANZERO FROM KQZ_SHIFTRULE WHERE RULEID = {0}", ruleID);
            // The reader is not checked for failure. Like every Get*ByRuleID loader, this one
            // assumes ExcuteQuery always hands back a usable reader.
            dbExecute.ExcuteQuery(sql, out dr);
            // The list is cleared first, so reloading replaces the entries instead of appending to
            // them.
            attRule.listShiftRuleInfo.Clear();
            while (dr.Read())
            {
                ShiftRulesInfo shiftRules = new ShiftRulesInfo();
                shiftRules.RuleID = ruleID;
                shiftRules.MaxPeriod = Convert.ToInt32(dr["MAXPERIOD"]);
                shiftRules.MinPeriod = Convert.ToInt32(dr["MINPERIOD"]);
                shiftRules.SigninTimeSpan = Convert.ToInt32(dr["SIGNINTIMESPAN"]);
                shiftRules.SignoutTimeSpan = Convert.ToInt32(dr["SIGNOUTTIMESPAN"]);
                shiftRules.SettingShiftPeriod = Convert.ToBoolean(dr["SETTINGSHIFTPERIOD"]);
                shiftRules.ArrBrch = Convert.ToBoolean(dr["ARRBRCH"]);
                shiftRules.MaxSumPeriod = Convert.ToInt32(dr["MAXSUMPERIOD"]);
                shiftRules.MinSumPeriod = Convert.ToInt32(dr["MINSUMPERIOD"]);
                shiftRules.MinSpan = Convert.ToInt32(dr["MINSPAN"]);
                shiftRules.NPercent = Convert.ToInt16(dr["NPERCENT"]);
                shiftRules.WPercent = Convert.ToInt16(dr["WPERCENT"]);
                shiftRules.FPercent = Convert.ToInt16(dr["FPERCENT"]);
                shiftRules.NPercentOvertime = Convert.ToInt16(dr["NPERCENTOVERTIME"]);
                shiftRules.WPercentOvertime = Convert.ToInt16(dr["WPERCENTOVERTIME"]);
                shiftRules.FPercentOvertime = Convert.ToInt16(dr["FPERCENTOVERTIME"]);
                // The three enum columns SUMSHIFTCALCTYPE, SUMSHIFTOVERTIME and SPANZERO go
                // through Enum.Parse on their stored text. A value outside the enum's names and
                // numeric forms throws and ends the load part-way.
                shiftRules.SumShiftCalcType = (SUM_SHIFT_CALC_TYPE)Enum.Parse(typeof(SUM_SHIFT_CALC_TYPE), dr["SUMSHIFTCALCTYPE"].ToString());
                shiftRules.SumShiftOvertime = (SUMSHIFTOVERTIME)Enum.Parse(typeof(SUMSHIFTOVERTIME), dr["SUMSHIFTOVERTIME"].ToString());
                shiftRules.PercentOvertimeMonthly = Convert.ToInt16(dr["PERCENTOVERTIMEMONTHLY"]);
                shiftRules.SpanZero = (SPANMIDNIGHT)Enum.Parse(typeof(SPANMIDNIGHT), dr["SPANZERO"].ToString());
                attRule.listShiftRuleInfo.Add(shiftRules);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

        }

        ///<summary>
        ///获取不正常日信息同规则ID
        ///</summary>
        public void GetUnnormalDayInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // Each row is one date with its day type. The date is written by the
            // Pro_Change_UnNormalDate procedure and removed by an exact timestamp match in
            // AttRule_UnNormalDay_Delete.
            string sql = string.Format(@"SELECT UNNORMALDATE,DAYTYPE FROM KQZ_UNNORMALDATE WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            attRule.listUnnormaldayInfo.Clear();
            while (dr.Read())
            {
                UnNormalDayInfo dayInfo = new UnNormalDayInfo();
                // Convert.ToDateTime keeps any time-of-day part stored with the date. That part
                // matters, because deletes match the full timestamp.
                dayInfo.UnNormalDate = Convert.ToDateTime(dr["UNNORMALDATE"]);
                dayInfo.DayType = (DAY_TYPE)Enum.Parse(typeof(DAY_TYPE), dr["DAYTYPE"].ToString());
                dayInfo.RuleID = ruleID;
                attRule.listUnnormaldayInfo.Add(dayInfo);
            }

            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }

        ///<summary>
        ///获取迟到规则信息同规则ID
        ///</summary>
        public void GetLateLevelInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // LATELEVEL is parsed into LATE_LEVEL. The leave-early loader below reuses the same
            // enum for LVEARLYLEVEL.
            string sql = string.Format(@"SELECT ISLATE,LATETIME,LATEITEMSHOW,MAXTIME,MINTIME,LATELEVEL FROM KQZ_LATELEVEL WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            // The list is cleared first, so each call reflects only the current rows for this
            // rule.
            attRule.listLateLevel.Clear();
            while (dr.Read())
            {
                LateLevelInfo lateLevelInfo = new LateLevelInfo();
                lateLevelInfo.RuleID = ruleID;
                lateLevelInfo.IsLate = Convert.ToBoolean(dr["ISLATE"]);
                lateLevelInfo.LateTime = Convert.ToInt16(dr["LATETIME"]);
                lateLevelInfo.LateItemShow = Convert.ToString(dr["LATEITEMSHOW"]);
                lateLevelInfo.MaxTime = Convert.ToInt32(dr["MAXTIME"]);
                lateLevelInfo.MinTime = Convert.ToInt32(dr["MINTIME"]);
                lateLevelInfo.LateLevel = (LATE_LEVEL)Enum.Parse(typeof(LATE_LEVEL), dr["LATELEVEL"].ToString());
                attRule.listLateLevel.Add(lateLevelInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }


        ///<summary>
        ///获取早退规则信息同规则ID
        ///</summary>
        public void GetLeaveEarlyInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            string sql = string.Format(@"SELECT ISLEAVEEARLY,LEAVEEARLYTIME,LEAVEEARLYITEMSHOW,MAXTIME,MINTIME,LVEARLYLEVEL 
                                            FROM KQZ_LEAVEEARLYLEVEL WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            attRule.listLeaveEarlyLevel.Clear();
            while (dr.Read())
            {
                LeaveEarlyLevelInfo leaveEarlyInfo = new LeaveEarlyLevelInfo();
                leaveEarlyInfo.RuleID = ruleID;
                leaveEarlyInfo.IsLeaveEarly = Convert.ToBoolean(dr["ISLEAVEEARLY"]);
                leaveEarlyInfo.LeaveEarlyTime = Convert.ToInt16(dr["LEAVEEARLYTIME"]);
                leaveEarlyInfo.LeaveEarlyItemShow = Convert.ToString(dr["LEAVEEARLYITEMSHOW"]);
                leaveEarlyInfo.MaxTime = Convert.ToInt32(dr["MAXTIME"]);
                leaveEarlyInfo.MinTime = Convert.ToInt32(dr["MINTIME"]);
                // The leave-early level is typed as LATE_LEVEL, the same enum as the late table,
                // so both tables share one set of level values.
                leaveEarlyInfo.LvEarlyLevel = (LATE_LEVEL)Enum.Parse(typeof(LATE_LEVEL), dr["LVEARLYLEVEL"].ToString());
                attRule.listLeaveEarlyLevel.Add(leaveEarlyInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }

        ///<summary>
        /// 获取外出带薪比率同规则ID
        ///</summary>
        public void GetOutShiftRatioInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // The three ratio tables (out, vacation, overtime) share ten columns and differ only
            // in the last type column. That column, here OUTTYPE, tells apart rows within one
            // rule, and the list-based delete matches on it together with RULEID.
            string sql = string.Format(@"SELECT ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                            ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OUTTYPE
                                            FROM KQZ_OUTSHIFTRATIO WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            attRule.listOutShiftRatio.Clear();
            while (dr.Read())
            {
                OutShiftRatioInfo outShiftRatioInfo = new OutShiftRatioInfo();
                outShiftRatioInfo.RuleID = ruleID;
                outShiftRatioInfo.RoundAfterAddup = Convert.ToBoolean(dr["ROUNDAFTERADDUP"]);
                outShiftRatioInfo.ClassByShift = Convert.ToBoolean(dr["CLASSBYSHIFT"]);
                outShiftRatioInfo.ComputeByTimes = Convert.ToBoolean(dr["COMPUTERBYTIMES"]);
                outShiftRatioInfo.RoundType = (ROUNDTYPE)Enum.Parse(typeof(ROUNDTYPE), dr["ROUNDTYPE"].ToString());
                // The value is read through decimal and narrowed to float. A stored 0.5 becomes
                // 0.5f, while values with more precision than float holds are rounded.
                outShiftRatioInfo.MinPeriod = (float)Convert.ToDecimal(dr["MINPERIOD"]);
                outShiftRatioInfo.AbItemShow = Convert.ToString(dr["ABITEMSHOW"]);
                outShiftRatioInfo.AbItemRatio = (float)Convert.ToDecimal(dr["ABITEMRATIO"]);
                outShiftRatioInfo.AbItemName = Convert.ToString(dr["ABITEMNAME"]);
                outShiftRatioInfo.MinPeriodUnit = (MINPERIODUNIT)Enum.Parse(typeof(MINPERIODUNIT), dr["MINPERIODUNIT"].ToString());
                // OUTTYPE is read as a short, not an enum, and is later used as the key for
                // deleting single rows.
                outShiftRatioInfo.OutType = Convert.ToInt16(dr["OUTTYPE"]);
                attRule.listOutShiftRatio.Add(outShiftRatioInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }

        ///<summary>
        /// 获取请假带薪比率同规则ID
        ///</summary>
        public void GetVacationShiftRatioInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // This has the same column layout as KQZ_OUTSHIFTRATIO, except that VACATYPE is the
            // per-row type key.
            string sql = string.Format(@"SELECT ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                            ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,VACATYPE
                                            FROM KQZ_VACATIONSHIFTRATIO WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            attRule.listVacationShiftRatio.Clear();
            while (dr.Read())
            {
                VacationShiftRatioInfo vacationRatioInfo = new VacationShiftRatioInfo();
                vacationRatioInfo.RuleID = ruleID;
                vacationRatioInfo.RoundAfterAddup = Convert.ToBoolean(dr["ROUNDAFTERADDUP"]);
                vacationRatioInfo.ClassByShift = Convert.ToBoolean(dr["CLASSBYSHIFT"]);
                vacationRatioInfo.ComputeByTimes = Convert.ToBoolean(dr["COMPUTERBYTIMES"]);
                vacationRatioInfo.RoundType = (ROUNDTYPE)Enum.Parse(typeof(ROUNDTYPE), dr["ROUNDTYPE"].ToString());
                vacationRatioInfo.MinPeriod = (float)Convert.ToDecimal(dr["MINPERIOD"]);
                vacationRatioInfo.AbItemShow = Convert.ToString(dr["ABITEMSHOW"]);
                vacationRatioInfo.AbItemRatio = (float)Convert.ToDecimal(dr["ABITEMRATIO"]);
                vacationRatioInfo.AbItemName = Convert.ToString(dr["ABITEMNAME"]);
                vacationRatioInfo.MinPeriodUnit = (MINPERIODUNIT)Enum.Parse(typeof(MINPERIODUNIT), dr["MINPERIODUNIT"].ToString());
                // VACATYPE identifies the row within the rule for
                // AttRule_VacationShiftRatio_Delete(list).
                vacationRatioInfo.VacaType = Convert.ToInt16(dr["VACATYPE"]);
                attRule.listVacationShiftRatio.Add(vacationRatioInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

        }

        ///<summary>
        ///获取加班带薪比率同规则ID
        ///</summary>
        public void GetOverTimeShiftRationInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // This has the same column layout as the other two ratio tables, except that
            // OVERTIMETYPE is the per-row type key.
            string sql = string.Format(@"SELECT ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                            ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OVERTIMETYPE
                                            FROM KQZ_OVERTIMESHIFTRATIO WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            attRule.listOverTimeShiftRatio.Clear();
            while (dr.Read())
            {
                OverTimeShiftRatioInfo overTimeRatioInfo = new OverTimeShiftRatioInfo();
                overTimeRatioInfo.RuleID = ruleID;
                overTimeRatioInfo.RoundAfterAddup = Convert.ToBoolean(dr["ROUNDAFTERADDUP"]);
                overTimeRatioInfo.ClassByShift = Convert.ToBoolean(dr["CLASSBYSHIFT"]);
                overTimeRatioInfo.ComputeByTimes = Convert.ToBoolean(dr["COMPUTERBYTIMES"]);
                overTimeRatioInfo.RoundType = (ROUNDTYPE)Enum.Parse(typeof(ROUNDTYPE), dr["ROUNDTYPE"].ToString());
                overTimeRatioInfo.MinPeriod = (float)Convert.ToDecimal(dr["MINPERIOD"]);
                overTimeRatioInfo.AbItemShow = Convert.ToString(dr["ABITEMSHOW"]);
                overTimeRatioInfo.AbItemRatio = (float)Convert.ToDecimal(dr["ABITEMRATIO"]);
                overTimeRatioInfo.AbItemName = Convert.ToString(dr["ABITEMNAME"]);
                overTimeRatioInfo.MinPeriodUnit = (MINPERIODUNIT)Enum.Parse(typeof(MINPERIODUNIT), dr["MINPERIODUNIT"].ToString());
                // OVERTIMETYPE identifies the row within the rule for
                // AttRule_OverTimeShiftRatio_Delete(list).
                overTimeRatioInfo.OverTimeType = Convert.ToInt16(dr["OVERTIMETYPE"]);
                attRule.listOverTimeShiftRatio.Add(overTimeRatioInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }

        ///<summary>
        ///获取统计项目同规则ID
        ///</summary>
        public void GetReportItemInfoByRuleID(long ruleID, ref AttRuleInfo attRule)
        {
            IDataReader dr = null;
            // Report items are plain name and display pairs with no enum or numeric parsing, so a
            // row only fails to load if the reader itself does.
            string sql = string.Format(@"SELECT ITEMNAME,ITEMSHOW FROM KQZ_REPORTITEM WHERE RULEID = {0}", ruleID);
            dbExecute.ExcuteQuery(sql, out dr);
            // The list is cleared before refilling, matching the other loaders.
            attRule.listReportItem.Clear();
            while (dr.Read())
            {
                ReportItemInfo reportInfo = new ReportItemInfo();
                reportInfo.RuleID = ruleID;
                reportInfo.ItemName = Convert.ToString(dr["ITEMNAME"]);
                reportInfo.ItemShow = dr["ITEMSHOW"].ToString();
                attRule.listReportItem.Add(reportInfo);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

        }

        /// <summary>
        /// 根据规则ID还原一个规则
        /// </summary>
        /// <param name="attRule"></param>
        /// <returns></returns>
        public long AttRule_Recover(AttRuleInfo attRule)
        {
            long result = 0;
            long defaultRuleID = 0;

            // The source rule is chosen by the UI culture's two-letter language. For example,
            // en-US gives "en" and ENG_DEFAULT_VALUE, and zh-CN gives "zh" and CHS_DEFAULT_VALUE.
            // Any other language leaves defaultRuleID at 0, so rule 0 becomes the copy source.
            if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower() == "en")
            {
                defaultRuleID = AttRuleInfo.ENG_DEFAULT_VALUE;
            }
            else if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower() == "zh")
            {
                defaultRuleID = AttRuleInfo.CHS_DEFAULT_VALUE;
            }
            // The target is cleared before anything is copied, so attRule.RuleID must differ from
            // the chosen default ID. Passing the default's own ID deletes the source header,
            // leaving nothing for the INSERT ... SELECT to copy.
            AttRule_Delete(attRule.RuleID);
            // The header is copied with the default rule's RULENAME and the target's ID. If the
            // default header row is missing, the SELECT matches nothing and no header is inserted.
            string sql = string.Format(@"INSERT INTO KQZ_ATTRULE (RULEID,RULENAME) 
                                            SELECT {0},RULENAME FROM KQZ_ATTRULE 
                                            WHERE RULEID = {1}", attRule.RuleID, defaultRuleID);
            // Only a failed header copy stops the reset. In that case the target's old header is
            // already gone and its detail rows are unchanged.
            if (dbExecute.ExecuteNonQuery(sql, null) == -1)
            {
                return -1;
            }
            // Each *_Reset deletes the target's rows in one table and copies the default's rows
            // in. Their return values are ignored, so a failing table does not stop the others,
            // and the method still returns 0.
            AttRule_BasicInfo_ReSet(attRule.RuleID, defaultRuleID);
            AttRule_ShiftRule_Reset(attRule.RuleID, defaultRuleID);
            AttRule_LateLevel_Reset(attRule.RuleID, defaultRuleID);
            AttRule_EarlyLevel_Reset(attRule.RuleID, defaultRuleID);
            AttRule_UnNormalDay_ReSet(attRule.RuleID, defaultRuleID);
            AttRule_OutShiftRatio_Reset(attRule.RuleID, defaultRuleID);
            AttRule_VacationShiftRation_Reset(attRule.RuleID, defaultRuleID);
            AttRule_OverTimeShiftRatio_Reset(attRule.RuleID, defaultRuleID);
            AttRule_ReportItem_Reset(attRule.RuleID, defaultRuleID);

            return result;
        }


        #region 基本规则信息
        /// <summary>
        /// 添加基本规则信息
        /// </summary>
        /// <param name="listBasicInfo"></param>
        /// <returns></returns>
        public long AttRule_BasicInfo_Add(List<BasicInfo> listBasicInfo)
        {
            long result = 0;
            // A null list throws. An empty list inserts nothing and returns 0.
            if (listBasicInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            foreach (BasicInfo basicInfo in listBasicInfo)
            {
                //用Insert into实现添加规则到数据库
                string sql = @"INSERT INTO KQZ_BASICINFO(RULEID,BEGINOFWEEK,
                                BEGINOFMONTH,GHMONDAY,GHTUESDAY,GHWEDNESDAY,GHTHURSDAY,GHFRIDAY,
                                GHSATURDAY,GHSUNDAY,OVERTIMEVALID,OVERTIMERIGHTNOW,OVERTIMECHECKUP,
                                TIMEBEFOREOVERTIME,ISLEAK2ABSENT,ABSENTHALFDAY,ABSENTALLDAY,
                                DAYPATTERN,DAYHOUR,LATEFORMISSSIGNIN,LEAVEEARLYFORMISSSIGNOUT,
                                MISSSIGNINSTATE,MISSSIGNOUTSTATE) VALUES (@RULEID,@BEGINOFWEEK,
                                @BEGINOFMONTH,@GHMONDAY,@GHTUESDAY,@GHWEDNESDAY,@GHTHURSDAY,@GHFRIDAY,
                                @GHSATURDAY,@GHSUNDAY,@OVERTIMEVALID,@OVERTIMERIGHTNOW,@OVERTIMECHECKUP,
                                @TIMEBEFOREOVERTIME,@ISLEAK2ABSENT,@ABSENTHALFDAY,@ABSENTALLDAY,
                                @DAYPATTERN,@DAYHOUR,@LATEFORMISSSIGNIN,@LEAVEEARLYFORMISSSIGNOUT,
                                @MISSSIGNINSTATE,@MISSSIGNOUTSTATE)";
                // The 23 parameters follow the column order of the INSERT. Indexes 3 to 9 hold the
                // weekend flags for Monday through Sunday.
                FbParameter[] parm = new FbParameter[23];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[0].Value = basicInfo.RuleID;
                parm[1] = new FbParameter("@BEGINOFWEEK", FbDbType.Char);//每周第一天
                parm[1].Value = basicInfo.BeginOfWeek;
                parm[2] = new FbParameter("@BEGINOFMONTH", FbDbType.Integer);//每月第一天
                parm[2].Value = basicInfo.BeginOfMonth;
                parm[3] = new FbParameter("@GHMONDAY", FbDbType.Char);//星期一是否是周末
                // All seven weekend flags start at 0, so only days present in Weekend.listWeekend
                // are stored as 1.
                parm[3].Value = 0;
                parm[4] = new FbParameter("@GHTUESDAY", FbDbType.Char);//星期二是否是周末
                parm[4].Value = 0;
                parm[5] = new FbParameter("@GHWEDNESDAY", FbDbType.Char);//星期三是否是周末
                parm[5].Value = 0;
                parm[6] = new FbParameter("@GHTHURSDAY", FbDbType.Char);//星期四是否是周末
                parm[6].Value = 0;
                parm[7] = new FbParameter("@GHFRIDAY", FbDbType.Char);//星期五是否是周末
                parm[7].Value = 0;
                parm[8] = new FbParameter("@GHSATURDAY", FbDbType.Char);//星期六是否是周末
                parm[8].Value = 0;
                parm[9] = new FbParameter("@GHSUNDAY", FbDbType.Char);//星期天是否是周末
                parm[9].Value = 0;
                // Listing a day twice only sets its flag to 1 again. An empty weekend list stores
                // all seven flags as 0.
                foreach (DayOfWeek day in basicInfo.Weekend.listWeekend)
                {
                    // DayOfWeek numbers Sunday as 0 and Saturday as 6, while the parameter array
                    // puts Monday first. Sunday therefore maps to index 9 and Monday to Saturday
                    // to indexes 3 to 8. For example, [Saturday, Sunday] gives days 6 and 0, so
                    // parm[8] and parm[9] become 1 and the rest stay 0.
                    switch (Convert.ToInt16(day))
                    {
                        case 0:
                            parm[9] = new FbParameter("@GHSUNDAY", FbDbType.Char);//星期天是否是周末
                            parm[9].Value = 1;
                            break;
                        case 1:
                            parm[3] = new FbParameter("@GHMONDAY", FbDbType.Char);//星期一是否是周末
                            parm[3].Value = 1;
                            break;
                        case 2:
                            parm[4] = new FbParameter("@GHTUESDAY", FbDbType.Char);//星期二是否是周末
                            parm[4].Value = 1;
                            break;
                        case 3:
                            parm[5] = new FbParameter("@GHWEDNESDAY", FbDbType.Char);//星期三是否是周末
                            parm[5].Value = 1;
                            break;
                        case 4:
                            parm[6] = new FbParameter("@GHTHURSDAY", FbDbType.Char);//星期四是否是周末
                            parm[6].Value = 1;
                            break;
                        case 5:
                            parm[7] = new FbParameter("@GHFRIDAY", FbDbType.Char);//星期五是否是周末
                            parm[7].Value = 1;
                            break;
                        case 6:
                            parm[8] = new FbParameter("@GHSATURDAY", FbDbType.Char);//星期六是否是周末
                            parm[8].Value = 1;
                            break;
                    }
                }
                // Bool and enum fields are handed to Char parameters as objects, and the provider
                // turns them into the stored text. The loader reads them back with
                // Convert.ToBoolean and Enum.Parse, so both sides must agree on the text form.
                parm[10] = new FbParameter("@OVERTIMEVALID", FbDbType.Char);//是否加班生效
                parm[10].Value = basicInfo.OvertimeVali;
                parm[11] = new FbParameter("@OVERTIMERIGHTNOW", FbDbType.Char);//加班时是否登记加班
                parm[11].Value = basicInfo.OvertimeRightNow;
                parm[12] = new FbParameter("@OVERTIMECHECKUP", FbDbType.Char);//加班时是否检查加班
                parm[12].Value = basicInfo.OvertimeCheckUp;
                parm[13] = new FbParameter("@TIMEBEFOREOVERTIME", FbDbType.Integer);//上班前多少时间打卡为加班
                parm[13].Value = basicInfo.TimeBeforeOvertime;
                parm[14] = new FbParameter("@ISLEAK2ABSENT", FbDbType.Char);//是否把漏打卡折算为旷工
                parm[14].Value = basicInfo.IsLeak2Absent;
                parm[15] = new FbParameter("@ABSENTHALFDAY", FbDbType.Integer);//半天是多少分钟
                parm[15].Value = basicInfo.AbsentHalfDay;
                parm[16] = new FbParameter("@ABSENTALLDAY", FbDbType.Integer);//一天是多少分钟
                parm[16].Value = basicInfo.AbsentAllDay;
                parm[17] = new FbParameter("@DAYPATTERN", FbDbType.Char);//日结计算模式
                parm[17].Value = basicInfo.DayPattern;
                parm[18] = new FbParameter("@DAYHOUR", FbDbType.Char);//日结按小时计算缺勤天数时每天的小时数
                parm[18].Value = basicInfo.DayHour;
                parm[19] = new FbParameter("@LATEFORMISSSIGNIN", FbDbType.Char);//漏打上班卡迟到折算旷工的多少倍计算
                parm[19].Value = basicInfo.LateForMissSignIn;
                parm[20] = new FbParameter("@LEAVEEARLYFORMISSSIGNOUT", FbDbType.Char);//漏打下班卡上班折算旷工的多少倍计算
                parm[20].Value = basicInfo.LeaveEarlyForMissSignOut;
                parm[21] = new FbParameter("@MISSSIGNINSTATE", FbDbType.Char);//上班漏打卡处理状态
                parm[21].Value = basicInfo.MissSignInState;
                parm[22] = new FbParameter("@MISSSIGNOUTSTATE", FbDbType.Char);//下班漏打卡处理状态
                parm[22].Value = basicInfo.MissSignOutState;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failing insert. Rows already inserted for
                    // earlier items stay in the table.
                    return -1;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改常规参数信息
        /// </summary>
        /// <param name="listBasicInfo"></param>
        public long AttRule_BasicInfo_Change(List<BasicInfo> listBasicInfo)
        {
            long result = 0;
            if (listBasicInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            // Each item's rule has all its basic rows removed, not just the matching one. Two
            // items with RuleID 5 delete rule 5 twice and then insert two rows. An empty list
            // deletes and adds nothing, so the old rows remain.
            foreach (BasicInfo basicInfo in listBasicInfo)
            {
                if (AttRule_BasicInfo_Delete(basicInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            // The whole list is inserted after all deletes have finished, so items in the list
            // never delete one another's new rows.
            result = AttRule_BasicInfo_Add(listBasicInfo);
            return result;
        }

        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_BasicInfo_ReSet(long RetRuleID, long DefaultRuleID)
        {
            long result = 0;
            string sql = string.Empty;

            // The result of this delete is ignored. If it fails, the copy below still runs and
            // adds to whatever rows remain for RetRuleID.
            AttRule_BasicInfo_Delete(RetRuleID);//先删除当前规则

            // INSERT ... SELECT copies every basic row of DefaultRuleID under RetRuleID in one
            // statement. If the default has no rows, the target ends up empty.
            sql = string.Format(@"INSERT INTO KQZ_BASICINFO (RULEID,BEGINOFWEEK,
                                BEGINOFMONTH,GHMONDAY,GHTUESDAY,GHWEDNESDAY,GHTHURSDAY,GHFRIDAY,
                                GHSATURDAY,GHSUNDAY,OVERTIMEVALID,OVERTIMERIGHTNOW,OVERTIMECHECKUP,
                                TIMEBEFOREOVERTIME,ISLEAK2ABSENT,ABSENTHALFDAY,ABSENTALLDAY,
                                DAYPATTERN,DAYHOUR,LATEFORMISSSIGNIN,LEAVEEARLYFORMISSSIGNOUT,
                                MISSSIGNINSTATE,MISSSIGNOUTSTATE) 
                                  SELECT {0},BEGINOFWEEK,BEGINOFMONTH,GHMONDAY,GHTUESDAY,GHWEDNESDAY,
                                GHTHURSDAY,GHFRIDAY,GHSATURDAY,GHSUNDAY,OVERTIMEVALID,OVERTIMERIGHTNOW,
                                OVERTIMECHECKUP,TIMEBEFOREOVERTIME,ISLEAK2ABSENT,ABSENTHALFDAY,ABSENTALLDAY,
                                DAYPATTERN,DAYHOUR,LATEFORMISSSIGNIN,LEAVEEARLYFORMISSSIGNOUT,
                                MISSSIGNINSTATE,MISSSIGNOUTSTATE FROM KQZ_BASICINFO
                                WHERE RULEID = {1}", RetRuleID, DefaultRuleID);

            // The value dbExecute reports is returned as-is. Callers elsewhere compare it with -1
            // to detect failure.
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;

        }

        /// <summary>
        /// 删除基本规则信息
        /// <param name="ruleID"></param>
        /// </summary>
        public long AttRule_BasicInfo_Delete(long ruleID)
        {
            long result = 0;

            // All basic rows for the rule are removed. This is the step AttRule_BasicInfo_Change
            // and AttRule_BasicInfo_ReSet run before inserting.
            string sql = string.Format(@"DELETE FROM KQZ_BASICINFO WHERE RULEID = {0}", ruleID);
            FbParameter parm = new FbParameter();
            parm = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
            parm.Value = ruleID;
            if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
            {
                return -1;
            }
            return result;
        }
        #endregion

        #region 班次规则信息

        /// <summary>
        /// 添加班次规则信息
        /// </summary>
        /// <param name="listShiftRuleInfo"></param>
        /// <returns></returns>
        public long AttRule_ShiftRule_Add(List<ShiftRulesInfo> listShiftRuleInfo)
        {
            long result = 0;
            if (listShiftRuleInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            // A null list has already thrown above, so the loop only ever sees a real list. An
            // empty list writes nothing and returns 0.
            foreach (ShiftRulesInfo shiftRuleInfo in listShiftRuleInfo)
            {
                //用Insert into实现添加规则到数据库
                string sql = @"INSERT INTO KQZ_SHIFTRULE(RULEID,MAXPERIOD,MINPERIOD,SIGNINTIMESPAN,SIGNOUTTIMESPAN,
                                SETTINGSHIFTPERIOD,ARRBRCH,MAXSUMPERIOD,MINSUMPERIOD,MINSPAN,NPERCENT,WPERCENT,FPERCENT,
                                NPERCENTOVERTIME,WPERCENTOVERTIME,FPERCENTOVERTIME,SUMSHIFTCALCTYPE,SUMSHIFTOVERTIME,
                                PERCENTOVERTIMEMONTHLY,SPANZERO) VALUES (@RULEID,@MAXPERIOD,@MINPERIOD,@SIGNINTIMESPAN,@SIGNOUTTIMESPAN,
                                @SETTINGSHIFTPERIOD,@ARRBRCH,@MAXSUMPERIOD,@MINSUMPERIOD,@MINSPAN,@NPERCENT,@WPERCENT,@FPERCENT,
                                @NPERCENTOVERTIME,@WPERCENTOVERTIME,@FPERCENTOVERTIME,@SUMSHIFTCALCTYPE,@SUMSHIFTOVERTIME,
                                @PERCENTOVERTIMEMONTHLY,@SPANZERO)";
                // The 20 parameters follow the INSERT column order. The RULEID for each row comes
                // from the item itself.
                FbParameter[] parm = new FbParameter[20];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[0].Value = shiftRuleInfo.RuleID;
                parm[1] = new FbParameter("@MAXPERIOD", FbDbType.Integer);//最大统计时段
                parm[1].Value = shiftRuleInfo.MaxPeriod;
                parm[2] = new FbParameter("@MINPERIOD", FbDbType.Integer);//最小统计时段
                parm[2].Value = shiftRuleInfo.MinPeriod;
                parm[3] = new FbParameter("@SIGNINTIMESPAN", FbDbType.Integer);//早上打卡时间段的单位
                parm[3].Value = shiftRuleInfo.SigninTimeSpan;
                parm[4] = new FbParameter("@SIGNOUTTIMESPAN", FbDbType.Integer);//晚上打卡时间段的单位
                parm[4].Value = shiftRuleInfo.SignoutTimeSpan;
                parm[5] = new FbParameter("@SETTINGSHIFTPERIOD", FbDbType.Char);//是否自动匹配班次时间段
                parm[5].Value = shiftRuleInfo.SettingShiftPeriod;
                parm[6] = new FbParameter("@ARRBRCH", FbDbType.Char);//根据不同部门是否设置不同的班次时间段
                parm[6].Value = shiftRuleInfo.ArrBrch;
                parm[7] = new FbParameter("@MAXSUMPERIOD", FbDbType.Integer);//班次的最大统计时段
                parm[7].Value = shiftRuleInfo.MaxSumPeriod;
                parm[8] = new FbParameter("@MINSUMPERIOD", FbDbType.Integer);//班次的最小统计时段
                parm[8].Value = shiftRuleInfo.MinSumPeriod;
                parm[9] = new FbParameter("@MINSPAN", FbDbType.Integer);//中午或半天规定的时间
                parm[9].Value = shiftRuleInfo.MinSpan;
                parm[10] = new FbParameter("@NPERCENT", FbDbType.Char);//一天带薪比率
                parm[10].Value = shiftRuleInfo.NPercent;
                parm[11] = new FbParameter("@WPERCENT", FbDbType.Char);//半天带薪比率1
                parm[11].Value = shiftRuleInfo.WPercent;
                parm[12] = new FbParameter("@FPERCENT", FbDbType.Char);//半天带薪比率2
                parm[12].Value = shiftRuleInfo.FPercent;
                parm[13] = new FbParameter("@NPERCENTOVERTIME", FbDbType.Char);//一天加班带薪比率
                parm[13].Value = shiftRuleInfo.NPercentOvertime;
                parm[14] = new FbParameter("@WPERCENTOVERTIME", FbDbType.Char);//半天加班带薪比率1
                parm[14].Value = shiftRuleInfo.WPercentOvertime;
                parm[15] = new FbParameter("@FPERCENTOVERTIME", FbDbType.Char);//半天加班带薪比率2
                parm[15].Value = shiftRuleInfo.FPercentOvertime;
                parm[16] = new FbParameter("@SUMSHIFTCALCTYPE", FbDbType.Char);//班次计算方式
                parm[16].Value = shiftRuleInfo.SumShiftCalcType;
                parm[17] = new FbParameter("@SUMSHIFTOVERTIME", FbDbType.Char);//班次中的加班时间统计方式
                parm[17].Value = shiftRuleInfo.SumShiftOvertime;
                parm[18] = new FbParameter("@PERCENTOVERTIMEMONTHLY", FbDbType.Char);//月结按分钟计算时每天加班按班次带薪比率
                parm[18].Value = shiftRuleInfo.PercentOvertimeMonthly;
                parm[19] = new FbParameter("@SPANZERO", FbDbType.Char);//跨越零点是否按照第一天计算
                parm[19].Value = shiftRuleInfo.SpanZero;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    return -1;
                }
            }
            return result;
        }

        /// <summary>
        /// 修改班次规则信息
        /// </summary>
        /// <param name="listShiftRuleInfo"></param>
        public long AttRule_ShiftRule_Change(List<ShiftRulesInfo> listShiftRuleInfo)
        {
            if (listShiftRuleInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;

            // Every rule mentioned in the list is cleared completely before any new row goes in,
            // in the same way as AttRule_BasicInfo_Change.
            foreach (ShiftRulesInfo shiftRuleInfo in listShiftRuleInfo)
            {
                if (AttRule_ShiftRule_Delete(shiftRuleInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            // The returned value is that of the insert pass: 0, or -1 at the first failing row.
            result = AttRule_ShiftRule_Add(listShiftRuleInfo);

            return result;
        }

        /// <summary>
        /// 删除班次规则信息
        /// <param name="ruleID"></param>
        /// </summary>
        private long AttRule_ShiftRule_Delete(long ruleID)
        {
            long result = 0;
            string sql = string.Format(@"DELETE FROM KQZ_SHIFTRULE WHERE RULEID = {0}", ruleID);
            FbParameter parm = new FbParameter();
            parm = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
            parm.Value = ruleID;


            // Unlike the public delete methods, this one passes dbExecute's value straight back.
            // Callers check it for -1.
            result = dbExecute.ExecuteNonQuery(sql, parm);
            return result;
        }

        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_ShiftRule_Reset(long retRuleID, long defaultRuleID)
        {
            long result = 0;

            //删除对象对应的考勤规则
            if (AttRule_ShiftRule_Delete(retRuleID) == -1)
            {
                // Here a failed delete stops the reset before the copy. AttRule_BasicInfo_ReSet,
                // by contrast, ignores its delete result.
                return -1;
            }

            // The copy uses the same column list on both sides, so adding a column to
            // KQZ_SHIFTRULE means adding it here as well as in the add and load methods.
            string sql = string.Format(@"INSERT INTO KQZ_SHIFTRULE (RULEID,MAXPERIOD,MINPERIOD,SIGNINTIMESPAN,SIGNOUTTIMESPAN,
                                SETTINGSHIFTPERIOD,ARRBRCH,MAXSUMPERIOD,MINSUMPERIOD,MINSPAN,NPERCENT,WPERCENT,FPERCENT,
                                NPERCENTOVERTIME,WPERCENTOVERTIME,FPERCENTOVERTIME,SUMSHIFTCALCTYPE,SUMSHIFTOVERTIME,
                                PERCENTOVERTIMEMONTHLY,SPANZERO)
                                            SELECT {0},MAXPERIOD,MINPERIOD,SIGNINTIMESPAN,SIGNOUTTIMESPAN,
                                SETTINGSHIFTPERIOD,ARRBRCH,MAXSUMPERIOD,MINSUMPERIOD,MINSPAN,NPERCENT,WPERCENT,FPERCENT,
                                NPERCENTOVERTIME,WPERCENTOVERTIME,FPERCENTOVERTIME,SUMSHIFTCALCTYPE,SUMSHIFTOVERTIME,
                                PERCENTOVERTIMEMONTHLY,SPANZERO FROM KQZ_SHIFTRULE WHERE RULEID = {1}", retRuleID, defaultRuleID);

            // If the default rule has no shift rows, the target is left with none.
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region 不正常日规则信息

        /// <summary>
        /// 添加不正常日期规则信息
        /// </summary>
        /// <param name="listUnNormalDay"></param>
        /// <returns></returns>
        public long AttRule_UnNormalDay_Add(List<UnNormalDayInfo> listUnNormalDay)
        {
            long result = 0;
            if (listUnNormalDay == null)
            {
                // A null list returns -1 instead of throwing, which is the only way this method
                // reports failure to AttRule_Add and AttRule_UnNormalDay_Change.
                result = -1;
            }
            else
            {

                // One parameter array is built once and reused. Only the values change for each
                // item, and the same objects are handed to every procedure call.
                FbParameter[] parm = new FbParameter[3];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[1] = new FbParameter("@UNNORMALDATE", FbDbType.TimeStamp);//不正常日期
                parm[2] = new FbParameter("@DAYTYPE", FbDbType.Char);//日期类型

                foreach (UnNormalDayInfo unnormalDay in listUnNormalDay)
                {
                    parm[0].Value = unnormalDay.RuleID;
                    parm[1].Value = unnormalDay.UnNormalDate;
                    // DayType is passed as its short value rather than the enum object. The
                    // loader's Enum.Parse accepts that numeric text.
                    parm[2].Value = (Int16)unnormalDay.DayType;
                    // Each date goes through the Pro_Change_UnNormalDate procedure rather than a
                    // plain INSERT. The ExecuteScalar result is not checked.
                    dbExecute.ExecuteScalar("Pro_Change_UnNormalDate", parm);
                    // The result becomes 1 once any item has been sent, whatever the procedure
                    // did. An empty list returns 0.
                    result = 1;

                }
            }


            return result;
        }

        /// <summary>
        /// 删除不正常日期规则信息
        /// <param name="listUnNormalDay"></param>
        /// </summary>
        public long AttRule_UnNormalDay_Delete(List<UnNormalDayInfo> listUnNormalDay)
        {
            long result = 0;
            if (listUnNormalDay == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            foreach (UnNormalDayInfo unnormalDay in listUnNormalDay)
            {
                // Only rows whose full timestamp equals the item's date and whose rule matches are
                // removed. A stored value with a different time of day on the same calendar day is
                // kept.
                string sql = string.Format(@"DELETE FROM KQZ_UNNORMALDATE WHERE UNNORMALDATE = @UNNORMALDATE AND RULEID = {0}", unnormalDay.RuleID);

                FbParameter parm = new FbParameter();
                parm = new FbParameter("@UNNORMALDATE", FbDbType.TimeStamp);
                parm.Value = unnormalDay.UnNormalDate;
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failing delete. Dates earlier in the list are
                    // already gone.
                    return -1;
                }

            }

            return result;
        }

        /// <summary>
        /// 修改不正常日期规则信息
        /// </summary>
        /// <param name="listUnNormalDay"></param>
        public long AttRule_UnNormalDay_Change(List<UnNormalDayInfo> listUnNormalDay)
        {
            long result = 0;
            if (listUnNormalDay == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            //删除之
            if (AttRule_UnNormalDay_Delete(listUnNormalDay) == -1)
            {
                // Only the listed dates are deleted. Other dates stored for the rule stay, unlike
                // the other *_Change methods, which clear the whole rule first.
                return -1;
            }

            //添加
            if (AttRule_UnNormalDay_Add(listUnNormalDay) == -1)
            {
                // A non-null list never makes AttRule_UnNormalDay_Add return -1, so this exit only
                // guards against its null case.
                return -1;
            }

            // The method returns 0 even when the add step reported 1.
            return result;

        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_UnNormalDay_ReSet(long ruleID, long defaultRuleID)
        {

            long result = 0;
            // This clears every date of the target rule. Neither its result nor that of the copy
            // below is checked, and the method always returns 0.
            dbExecute.ExecuteNonQuery(string.Format(@"DELETE FROM KQZ_UNNORMALDATE WHERE RULEID = {0}", ruleID), null);
            // This copies each date and day type of the default rule under the target ID in one
            // statement.
            string sql = string.Format(@"INSERT INTO KQZ_UNNORMALDATE (RULEID,UNNORMALDATE,DAYTYPE)
                                                SELECT {0},UNNORMALDATE,DAYTYPE FROM KQZ_UNNORMALDATE
                                                WHERE RULEID = {1}", ruleID, defaultRuleID);
            dbExecute.ExecuteNonQuery(sql, null);
            return result;
        }
        #endregion

        #region 迟到规则信息

        /// <summary>
        /// 添加迟到规则信息
        /// </summary>
        /// <param name="listLateLevelInfo"></param>
        /// <returns></returns>
        public long AttRule_LaterLevel_Add(List<LateLevelInfo> listLateLevelInfo)
        {
            long result = 0;
            if (listLateLevelInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sql = string.Empty;
            // A null list has already thrown. The SQL text is the same for every item; only the
            // parameter values differ.
            foreach (LateLevelInfo lateLevelInfo in listLateLevelInfo)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_LATELEVEL(RULEID,ISLATE,LATETIME,LATEITEMSHOW,MAXTIME,MINTIME,LATELEVEL) 
                                VALUES (@RULEID,@ISLATE,@LATETIME,@LATEITEMSHOW,@MAXTIME,@MINTIME,@LATELEVEL)";
                FbParameter[] parm = new FbParameter[7];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[0].Value = lateLevelInfo.RuleID;
                parm[1] = new FbParameter("@ISLATE", FbDbType.Char);//是否迟到计算
                parm[1].Value = lateLevelInfo.IsLate;
                parm[2] = new FbParameter("@LATETIME", FbDbType.Char);//参考迟到时间
                parm[2].Value = lateLevelInfo.LateTime;
                parm[3] = new FbParameter("@LATEITEMSHOW", FbDbType.VarChar);//项目名称
                parm[3].Value = lateLevelInfo.LateItemShow;
                parm[4] = new FbParameter("@MAXTIME", FbDbType.Integer);//最大时间
                parm[4].Value = lateLevelInfo.MaxTime;
                parm[5] = new FbParameter("@MINTIME", FbDbType.Integer);//最小时间
                parm[5].Value = lateLevelInfo.MinTime;
                parm[6] = new FbParameter("@LATELEVEL", FbDbType.Char);//迟到级别
                parm[6].Value = lateLevelInfo.LateLevel;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // At the first failing insert the method returns -1, and earlier rows stay
                    // inserted.
                    return -1;
                }

            }


            return result;
        }

        /// <summary>
        /// 删除迟到规则信息
        /// <param name="ruleID"></param>
        /// </summary>
        public long AttRule_LaterLevel_Delete(long ruleID)
        {
            long result = 0;

            // Every late-level row of the rule is removed, whatever its level.
            string sql = string.Format(@"DELETE FROM KQZ_LATELEVEL WHERE RULEID = {0}", ruleID);
            FbParameter parm = new FbParameter();
            parm = new FbParameter("@RULEID", FbDbType.BigInt);
            parm.Value = ruleID;
            if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
            {
                return -1;
            }

            return result;
        }

        /// <summary>
        /// 修改迟到规则信息
        /// </summary>
        /// <param name="listLateLevelInfo"></param>
        public long AttRule_LaterLevel_Change(List<LateLevelInfo> listLateLevelInfo)
        {
            if (listLateLevelInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;
            // Each listed rule is cleared fully before any insert, so items sharing a RuleID all
            // survive into the new set.
            foreach (LateLevelInfo lateLevelInfo in listLateLevelInfo)
            {
                if (AttRule_LaterLevel_Delete(lateLevelInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            // The result is the insert pass's: 0 on success, -1 at the first failed row.
            result = AttRule_LaterLevel_Add(listLateLevelInfo);
            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_LateLevel_Reset(long retRuleID, long defaultRuleID)
        {

            long result = 0;

            //删除对象对应的考勤规则
            if (AttRule_LaterLevel_Delete(retRuleID) == -1)
            {
                // A failed delete stops the reset, so no default rows are copied onto leftovers.
                return -1;
            }

            // The target receives exactly the default rule's late levels. If the default has none,
            // the target ends with none.
            string sql = string.Format(@"INSERT INTO KQZ_LATELEVEL (RULEID,ISLATE,LATETIME,LATEITEMSHOW,MAXTIME,MINTIME,LATELEVEL)
                                            SELECT {0},ISLATE,LATETIME,LATEITEMSHOW,MAXTIME,MINTIME,LATELEVEL FROM KQZ_LATELEVEL 
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region 早退规则信息

        /// <summary>
        /// 添加早退规则信息
        /// </summary>
        /// <param name="listLeaveEarlyLevelInfo"></param>
        /// <returns></returns>
        public long AttRule_EarlyLevel_Add(List<LeaveEarlyLevelInfo> listLeaveEarlyLevelInfo)
        {
            long result = 0;

            string sql = string.Empty;
            // This method has no null guard. A null list reaches the foreach and raises
            // NullReferenceException, where the sibling add methods throw ApplicationException.
            foreach (LeaveEarlyLevelInfo leaveEarlyInfo in listLeaveEarlyLevelInfo)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_LEAVEEARLYLEVEL(RULEID,ISLEAVEEARLY,LEAVEEARLYTIME,LEAVEEARLYITEMSHOW,MAXTIME,MINTIME,LVEARLYLEVEL)
                            VALUES (@RULEID,@ISLEAVEEARLY,@LEAVEEARLYTIME,@LEAVEEARLYITEMSHOW,@MAXTIME,@MINTIME,@LVEARLYLEVEL)";
                FbParameter[] parm = new FbParameter[7];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[0].Value = leaveEarlyInfo.RuleID;
                parm[1] = new FbParameter("@ISLEAVEEARLY", FbDbType.Char);//是否早退计算
                parm[1].Value = leaveEarlyInfo.IsLeaveEarly;
                parm[2] = new FbParameter("@LEAVEEARLYTIME", FbDbType.Char);//参考早退时间
                parm[2].Value = leaveEarlyInfo.LeaveEarlyTime;
                parm[3] = new FbParameter("@LEAVEEARLYITEMSHOW", FbDbType.VarChar);//项目名称
                parm[3].Value = leaveEarlyInfo.LeaveEarlyItemShow;
                parm[4] = new FbParameter("@MAXTIME", FbDbType.Integer);//最大时间
                parm[4].Value = leaveEarlyInfo.MaxTime;
                parm[5] = new FbParameter("@MINTIME", FbDbType.Integer);//最小时间
                parm[5].Value = leaveEarlyInfo.MinTime;
                parm[6] = new FbParameter("@LVEARLYLEVEL", FbDbType.Char);//早退级别
                parm[6].Value = leaveEarlyInfo.LvEarlyLevel;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failing insert. Earlier rows in the list stay
                    // written.
                    return -1;
                }

            }


            return result;
        }

        /// <summary>
        /// 删除早退规则信息
        /// <param name="ruleID"></param>
        /// </summary>
        public long AttRule_EarlyLevel_Delete(long ruleID)
        {
            long result = 0;

            // All leave-early rows of the rule are removed.
            string sql = string.Format(@"DELETE FROM KQZ_LEAVEEARLYLEVEL WHERE RULEID = {0}", ruleID);
            FbParameter parm = new FbParameter();
            parm = new FbParameter("@RULEID", FbDbType.BigInt);
            parm.Value = ruleID;
            if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
            {
                return -1;
            }


            return result;
        }

        /// <summary>
        /// 修改早退规则信息
        /// </summary>
        /// <param name="listLeaveEarlyLevelInfo"></param>
        public long AttRule_EarlyLevel_Change(List<LeaveEarlyLevelInfo> listLeaveEarlyLevelInfo)
        {
            if (listLeaveEarlyLevelInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;

            // Each listed rule is cleared fully before the insert pass, as the other *_Change
            // methods do.
            foreach (LeaveEarlyLevelInfo leaveEarlyInfo in listLeaveEarlyLevelInfo)
            {
                if (AttRule_EarlyLevel_Delete(leaveEarlyInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            // The null check above means the null case of AttRule_EarlyLevel_Add is never reached
            // from here.
            result = AttRule_EarlyLevel_Add(listLeaveEarlyLevelInfo);
            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_EarlyLevel_Reset(long retRuleID, long defaultRuleID)
        {

            long result = 0;

            //删除对象对应的考勤规则
            if (AttRule_EarlyLevel_Delete(retRuleID) == -1)
            {
                // A failed delete stops the reset before the copy runs.
                return -1;
            }

            // The target gets a copy of every leave-early row of the default rule.
            string sql = string.Format(@"INSERT INTO KQZ_LEAVEEARLYLEVEL (RULEID,ISLEAVEEARLY,
                                            LEAVEEARLYTIME,LEAVEEARLYITEMSHOW,MAXTIME,MINTIME,LVEARLYLEVEL)
                                            SELECT {0},ISLEAVEEARLY,LEAVEEARLYTIME,LEAVEEARLYITEMSHOW,
                                            MAXTIME,MINTIME,LVEARLYLEVEL FROM KQZ_LEAVEEARLYLEVEL 
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region 外出带薪比例规则信息

        /// <summary>
        /// 添加外出带薪比例规则信息
        /// </summary>
        /// <param name="listOutShiftRatioInfo"></param>
        /// <returns></returns>
        public long AttRule_OutShiftRatio_Add(List<OutShiftRatioInfo> listOutShiftRatioInfo)
        {

            long result = 0;
            // A null list throws. An empty list writes nothing and returns 0.
            if (listOutShiftRatioInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string sql = string.Empty;
            foreach (OutShiftRatioInfo outShiftRatioInfo in listOutShiftRatioInfo)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_OUTSHIFTRATIO(RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OUTTYPE) 
                             VALUES (@RULEID,@ROUNDAFTERADDUP,@CLASSBYSHIFT,@COMPUTERBYTIMES,
                                @ROUNDTYPE,@MINPERIOD,@ABITEMSHOW,@ABITEMRATIO,@ABITEMNAME,@MINPERIODUNIT,@OUTTYPE)";
                // The 11 parameters follow the INSERT order. MINPERIOD and ABITEMRATIO go as
                // Float, and the loader reads them back through decimal.
                FbParameter[] parm = new FbParameter[11];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[0].Value = outShiftRatioInfo.RuleID;
                parm[1] = new FbParameter("@ROUNDAFTERADDUP", FbDbType.Char);
                parm[1].Value = outShiftRatioInfo.RoundAfterAddup;
                parm[2] = new FbParameter("@CLASSBYSHIFT", FbDbType.Char);
                parm[2].Value = outShiftRatioInfo.ClassByShift;
                parm[3] = new FbParameter("@COMPUTERBYTIMES", FbDbType.Char);
                parm[3].Value = outShiftRatioInfo.ComputeByTimes;
                parm[4] = new FbParameter("@ROUNDTYPE", FbDbType.Char);
                parm[4].Value = outShiftRatioInfo.RoundType;
                parm[5] = new FbParameter("@MINPERIOD", FbDbType.Float);
                parm[5].Value = outShiftRatioInfo.MinPeriod;
                parm[6] = new FbParameter("@ABITEMSHOW", FbDbType.VarChar);
                parm[6].Value = outShiftRatioInfo.AbItemShow;
                parm[7] = new FbParameter("@ABITEMRATIO", FbDbType.Float);
                parm[7].Value = outShiftRatioInfo.AbItemRatio;
                parm[8] = new FbParameter("@ABITEMNAME", FbDbType.VarChar);
                parm[8].Value = outShiftRatioInfo.AbItemName;
                parm[9] = new FbParameter("@MINPERIODUNIT", FbDbType.Char);
                parm[9].Value = outShiftRatioInfo.MinPeriodUnit;
                parm[10] = new FbParameter("@OUTTYPE", FbDbType.Char);
                parm[10].Value = outShiftRatioInfo.OutType;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failing row. Rows already written stay.
                    return -1;
                }

            }


            return result;
        }

        /// <summary>
        /// 删除外出带薪比例规则信息
        /// </summary>
        /// <param name="listOutShiftRaio"></param>
        /// <returns></returns>
        public long AttRule_OutShiftRatio_Delete(List<OutShiftRatioInfo> listOutShiftRaio)
        {
            long result = 0;

            if (listOutShiftRaio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            foreach (OutShiftRatioInfo outShiftInfo in listOutShiftRaio)
            {
                // Each item removes only the row whose OUTTYPE and RULEID match it, so other out
                // types of the same rule are kept.
                string sql = string.Format(@"DELETE FROM KQZ_OUTSHIFTRATIO WHERE OUTTYPE = {0} AND RULEID = {1}", outShiftInfo.OutType, outShiftInfo.RuleID);
                FbParameter[] parm = new FbParameter[2];
                parm[0] = new FbParameter("@OUTTYPE", FbDbType.Char);
                parm[0].Value = outShiftInfo.OutType;
                parm[1] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[1].Value = outShiftInfo.RuleID;
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    return -1;
                }
            }

            return result;
        }
        /// <summary>
        /// This removes every out-ratio row of a rule. Being private, it is reached only through
        /// Change and Reset.
        /// </summary>
        private long AttRule_OutShiftRatio_Delete(long ruleID)
        {
            long result = 0;

            string sql = string.Format(@"DELETE FROM KQZ_OUTSHIFTRATIO WHERE RULEID = {0}", ruleID);
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }

        /// <summary>
        /// 修改外出带薪比例规则信息
        /// </summary>
        /// <param name="listOutShiftRatio"></param>
        public long AttRule_OutShiftRatio_Change(List<OutShiftRatioInfo> listOutShiftRatio)
        {
            if (listOutShiftRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;

            foreach (OutShiftRatioInfo outShiftInfo in listOutShiftRatio)
            {
                // A long argument selects the private overload, so each listed rule loses all its
                // out-ratio rows, not just the listed types, before the list is inserted.
                if (AttRule_OutShiftRatio_Delete(outShiftInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            result = AttRule_OutShiftRatio_Add(listOutShiftRatio);

            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_OutShiftRatio_Reset(long retRuleID, long defaultRuleID)
        {
            long result = 0;
            // The result of this delete is ignored, and the copy runs even if it failed.
            AttRule_OutShiftRatio_Delete(retRuleID);

            // INSERT ... SELECT copies every out type of the default rule under retRuleID.
            string sql = string.Format(@"INSERT INTO KQZ_OUTSHIFTRATIO (RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,
                                            COMPUTERBYTIMES,ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,
                                            MINPERIODUNIT,OUTTYPE)
                                            SELECT {0},ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,ROUNDTYPE,
                                            MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OUTTYPE FROM KQZ_OUTSHIFTRATIO
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region  假日带薪比例规则信息

        /// <summary>
        /// 添加假日带薪比例规则信息
        /// </summary>
        /// <param name="listVacationShiftRatio"></param>
        /// <returns></returns>
        public long AttRule_VacationShiftRatio_Add(List<VacationShiftRatioInfo> listVacationShiftRatio)
        {

            long result = 0;

            if (listVacationShiftRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string sql = string.Empty;
            // A null list has already thrown. Each item is inserted with its own RuleID and
            // VACATYPE.
            foreach (VacationShiftRatioInfo vacationRatioInfo in listVacationShiftRatio)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_VACATIONSHIFTRATIO(RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,VACATYPE)
                            VALUES (@RULEID,@ROUNDAFTERADDUP,@CLASSBYSHIFT,@COMPUTERBYTIMES,
                                @ROUNDTYPE,@MINPERIOD,@ABITEMSHOW,@ABITEMRATIO,@ABITEMNAME,@MINPERIODUNIT,@VACATYPE)";
                FbParameter[] parm = new FbParameter[11];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[0].Value = vacationRatioInfo.RuleID;
                parm[1] = new FbParameter("@ROUNDAFTERADDUP", FbDbType.Char);
                parm[1].Value = vacationRatioInfo.RoundAfterAddup;
                parm[2] = new FbParameter("@CLASSBYSHIFT", FbDbType.Char);
                parm[2].Value = vacationRatioInfo.ClassByShift;
                parm[3] = new FbParameter("@COMPUTERBYTIMES", FbDbType.Char);
                parm[3].Value = vacationRatioInfo.ComputeByTimes;
                parm[4] = new FbParameter("@ROUNDTYPE", FbDbType.Char);
                parm[4].Value = vacationRatioInfo.RoundType;
                parm[5] = new FbParameter("@MINPERIOD", FbDbType.Float);
                parm[5].Value = vacationRatioInfo.MinPeriod;
                parm[6] = new FbParameter("@ABITEMSHOW", FbDbType.VarChar);
                parm[6].Value = vacationRatioInfo.AbItemShow;
                parm[7] = new FbParameter("@ABITEMRATIO", FbDbType.Float);
                parm[7].Value = vacationRatioInfo.AbItemRatio;
                parm[8] = new FbParameter("@ABITEMNAME", FbDbType.VarChar);
                parm[8].Value = vacationRatioInfo.AbItemName;
                parm[9] = new FbParameter("@MINPERIODUNIT", FbDbType.Char);
                parm[9].Value = vacationRatioInfo.MinPeriodUnit;
                parm[10] = new FbParameter("@VACATYPE", FbDbType.Char);
                parm[10].Value = vacationRatioInfo.VacaType;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failure. Earlier rows remain.
                    return -1;
                }

            }

            return result;
        }

        /// <summary>
        /// 删除假日带薪比例规则信息
        /// </summary>
        /// <param name="listVacationRatio"></param>
        /// <returns></returns>
        public long AttRule_VacationShiftRatio_Delete(List<VacationShiftRatioInfo> listVacationRatio)
        {
            long result = 0;

            if (listVacationRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            foreach (VacationShiftRatioInfo vacationRatioInfo in listVacationRatio)
            {
                // Each item removes the one row matching its VACATYPE and rule. Other vacation
                // types of the rule stay.
                string sql = string.Format(@"DELETE FROM KQZ_VACATIONSHIFTRATIO WHERE VACATYPE = {0} AND RULEID = {1}", vacationRatioInfo.VacaType, vacationRatioInfo.RuleID);
                FbParameter[] parm = new FbParameter[2];
                parm[0] = new FbParameter("@VACATYPE", FbDbType.Char);
                parm[0].Value = vacationRatioInfo.VacaType;
                parm[1] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[1].Value = vacationRatioInfo.RuleID;
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    return -1;
                }
            }

            return result;
        }
        /// <summary>
        /// This removes all vacation-ratio rows of a rule. Change and Reset use it.
        /// </summary>
        private long AttRule_VacationShiftRatio_Delete(long ruleID)
        {
            long result = 0;

            string sql = string.Format(@"DELETE FROM KQZ_VACATIONSHIFTRATIO WHERE RULEID = {0}", ruleID);
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }

        /// <summary>
        /// 修改假日带薪比例规则信息
        /// </summary>
        /// <param name="listVacationRatio"></param>
        public long AttRule_VacationShiftRatio_Change(List<VacationShiftRatioInfo> listVacationRatio)
        {
            if (listVacationRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;

            foreach (VacationShiftRatioInfo vacationRatioInfo in listVacationRatio)
            {
                // The private long overload is chosen here, so the whole rule is cleared, not just
                // the listed vacation types.
                if (AttRule_VacationShiftRatio_Delete(vacationRatioInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            result = AttRule_VacationShiftRatio_Add(listVacationRatio);

            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_VacationShiftRation_Reset(long retRuleID, long defaultRuleID)
        {
            long result = 0;
            // The result of this delete is ignored, and the copy below runs regardless.
            AttRule_VacationShiftRatio_Delete(retRuleID);

            // The statement copies every vacation-ratio row of the default rule under retRuleID.
            string sql = string.Format(@"INSERT INTO KQZ_VACATIONSHIFTRATIO (RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,
                                            COMPUTERBYTIMES,ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,
                                            MINPERIODUNIT,VACATYPE)
                                            SELECT {0},ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,ROUNDTYPE,
                                            MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,VACATYPE FROM KQZ_VACATIONSHIFTRATIO
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region 加班带薪比例规则信息

        /// <summary>
        /// 添加加班带薪比例规则信息
        /// </summary>
        /// <param name="listOverTimeShiftRatio"></param>
        /// <returns></returns>
        public long AttRule_OverTimeShiftRatio_Add(List<OverTimeShiftRatioInfo> listOverTimeShiftRatio)
        {

            long result = 0;
            if (listOverTimeShiftRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string sql = string.Empty;
            // A null list has already thrown. An empty list returns 0 with nothing written.
            foreach (OverTimeShiftRatioInfo overTimeRatioInfo in listOverTimeShiftRatio)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_OVERTIMESHIFTRATIO(RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,
                                ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OVERTIMETYPE)
                             VALUES (@RULEID,@ROUNDAFTERADDUP,@CLASSBYSHIFT,@COMPUTERBYTIMES,
                                @ROUNDTYPE,@MINPERIOD,@ABITEMSHOW,@ABITEMRATIO,@ABITEMNAME,@MINPERIODUNIT,@OVERTIMETYPE)";
                FbParameter[] parm = new FbParameter[11];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[0].Value = overTimeRatioInfo.RuleID;
                parm[1] = new FbParameter("@ROUNDAFTERADDUP", FbDbType.Char);
                parm[1].Value = overTimeRatioInfo.RoundAfterAddup;
                parm[2] = new FbParameter("@CLASSBYSHIFT", FbDbType.Char);
                parm[2].Value = overTimeRatioInfo.ClassByShift;
                parm[3] = new FbParameter("@COMPUTERBYTIMES", FbDbType.Char);
                parm[3].Value = overTimeRatioInfo.ComputeByTimes;
                parm[4] = new FbParameter("@ROUNDTYPE", FbDbType.Char);
                parm[4].Value = overTimeRatioInfo.RoundType;
                parm[5] = new FbParameter("@MINPERIOD", FbDbType.Float);
                parm[5].Value = overTimeRatioInfo.MinPeriod;
                parm[6] = new FbParameter("@ABITEMSHOW", FbDbType.VarChar);
                parm[6].Value = overTimeRatioInfo.AbItemShow;
                parm[7] = new FbParameter("@ABITEMRATIO", FbDbType.Float);
                parm[7].Value = overTimeRatioInfo.AbItemRatio;
                parm[8] = new FbParameter("@ABITEMNAME", FbDbType.VarChar);
                parm[8].Value = overTimeRatioInfo.AbItemName;
                parm[9] = new FbParameter("@MINPERIODUNIT", FbDbType.Char);
                parm[9].Value = overTimeRatioInfo.MinPeriodUnit;
                parm[10] = new FbParameter("@OVERTIMETYPE", FbDbType.Char);
                parm[10].Value = overTimeRatioInfo.OverTimeType;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failing row. Earlier rows remain inserted.
                    return -1;
                }

            }


            return result;
        }

        /// <summary>
        /// 删除加班带薪比例规则信息
        /// </summary>
        /// <param name="listOvertimeRatio"></param>
        /// <returns></returns>
        public long AttRule_OverTimeShiftRatio_Delete(List<OverTimeShiftRatioInfo> listOvertimeRatio)
        {
            long result = 0;

            if (listOvertimeRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            foreach (OverTimeShiftRatioInfo overTimeRatioInfo in listOvertimeRatio)
            {
                // Each item removes the one row matching its OVERTIMETYPE and rule.
                string sql = string.Format(@"DELETE FROM KQZ_OVERTIMESHIFTRATIO WHERE OVERTIMETYPE = {0} AND RULEID = {1}", overTimeRatioInfo.OverTimeType, overTimeRatioInfo.RuleID);
                FbParameter[] parm = new FbParameter[2];
                parm[0] = new FbParameter("@OVERTIMETYPE", FbDbType.Char);
                parm[0].Value = overTimeRatioInfo.OverTimeType;
                parm[1] = new FbParameter("@RULEID", FbDbType.BigInt);
                parm[1].Value = overTimeRatioInfo.RuleID;
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    return -1;
                }
            }

            return result;
        }
        /// <summary>
        /// This removes all overtime-ratio rows of a rule. Change and Reset use it.
        /// </summary>
        private long AttRule_OverTimeShiftRatio_Delete(long ruleID)
        {
            long result = 0;

            string sql = string.Format(@"DELETE FROM KQZ_OVERTIMESHIFTRATIO WHERE RULEID = {0}", ruleID);
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }

        /// <summary>
        /// 修改加班带薪比例规则信息
        /// </summary>
        /// <param name="listOverTimeRatio"></param>
        public long AttRule_OverTimeShiftRatio_Change(List<OverTimeShiftRatioInfo> listOverTimeRatio)
        {
            if (listOverTimeRatio == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            long result = 0;
            foreach (OverTimeShiftRatioInfo overTimeRatioInfo in listOverTimeRatio)
            {
                // Overload resolution picks the private long version, so each listed rule is fully
                // cleared before the insert.
                if (AttRule_OverTimeShiftRatio_Delete(overTimeRatioInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            result = AttRule_OverTimeShiftRatio_Add(listOverTimeRatio);

            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_OverTimeShiftRatio_Reset(long retRuleID, long defaultRuleID)
        {
            long result = 0;
            // The result of this delete is ignored, and the copy always runs.
            AttRule_OverTimeShiftRatio_Delete(retRuleID);

            // The statement copies every overtime-ratio row of the default rule under retRuleID.
            string sql = string.Format(@"INSERT INTO KQZ_OVERTIMESHIFTRATIO (RULEID,ROUNDAFTERADDUP,CLASSBYSHIFT,
                                            COMPUTERBYTIMES,ROUNDTYPE,MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,
                                            MINPERIODUNIT,OVERTIMETYPE)
                                            SELECT {0},ROUNDAFTERADDUP,CLASSBYSHIFT,COMPUTERBYTIMES,ROUNDTYPE,
                                            MINPERIOD,ABITEMSHOW,ABITEMRATIO,ABITEMNAME,MINPERIODUNIT,OVERTIMETYPE FROM KQZ_OVERTIMESHIFTRATIO
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        #endregion

        #region 统计项目信息

        /// <summary>
        /// 添加统计项目信息
        /// </summary>
        /// <param name="listReportItemInfo"></param>
        /// <returns></returns>
        public long AttRule_ReportItem_Add(List<ReportItemInfo> listReportItemInfo)
        {
            long result = 0;

            if (listReportItemInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string sql = string.Empty;
            // A null list has already thrown. Each item becomes one row under its own RuleID.
            foreach (ReportItemInfo reportInfo in listReportItemInfo)
            {
                //用Insert into实现添加规则到数据库
                sql = @"INSERT INTO KQZ_REPORTITEM(RULEID,ITEMNAME,ITEMSHOW) VALUES (@RULEID,@ITEMNAME,@ITEMSHOW)";
                FbParameter[] parm = new FbParameter[3];
                parm[0] = new FbParameter("@RULEID", FbDbType.BigInt);//规则ID
                parm[0].Value = reportInfo.RuleID;
                parm[1] = new FbParameter("@ITEMNAME", FbDbType.VarChar);//名称
                parm[1].Value = reportInfo.ItemName;
                parm[2] = new FbParameter("@ITEMSHOW", FbDbType.VarChar);//显示
                parm[2].Value = reportInfo.ItemShow;
                //执行数据库
                if (dbExecute.ExecuteNonQuery(sql, parm) == -1)
                {
                    // The method stops at the first failed insert. Earlier items stay written.
                    return -1;
                }



            }

            return result;
        }

        /// <summary>
        /// 根据规则ID删除统计项目
        /// </summary>
        /// <param name="ruleID"></param>
        /// <returns></returns>
        private long AttRule_ReportItem_Delete(long ruleID)
        {
            // This removes every report item of the rule in one statement and returns dbExecute's
            // value unchanged.
            long result = 0;

            string sql = string.Format(@"DELETE FROM KQZ_REPORTITEM WHERE RULEID = {0}", ruleID);
            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }
        /// <summary>
        /// 恢复参数设置，把缺省参数的参数复制给当前参数
        /// </summary>
        ///<param name="RetRuleID"恢复参数的规则ID,DefaultRuleID缺省参数的规则ID
        public long AttRule_ReportItem_Reset(long retRuleID, long defaultRuleID)
        {
            long result = 0;
            // The result of this delete is ignored, and the copy runs either way.
            AttRule_ReportItem_Delete(retRuleID);

            // The target ends up with exactly the default rule's name and display pairs. If the
            // default has none, the target has none.
            string sql = string.Format(@"INSERT INTO KQZ_REPORTITEM (RULEID,ITEMNAME,ITEMSHOW) 
                                            SELECT {0},ITEMNAME,ITEMSHOW FROM KQZ_REPORTITEM 
                                            WHERE RULEID = {1}", retRuleID, defaultRuleID);

            result = dbExecute.ExecuteNonQuery(sql, null);

            return result;
        }

        /// <summary>
        /// 修改统计项目信息
        /// </summary>
        /// <param name="listReportItemInfo"></param>
        public long AttRule_ReportItem_Change(List<ReportItemInfo> listReportItemInfo)
        {
            long result = 0;
            if (listReportItemInfo == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            foreach (ReportItemInfo reportInfo in listReportItemInfo)
            {
                // Each listed rule is cleared completely first, so only items in this list remain
                // for those rules afterwards.
                if (AttRule_ReportItem_Delete(reportInfo.RuleID) == -1)
                {
                    return -1;
                }
            }

            // The result comes from the insert pass: 0, or -1 at the first failing row.
            result = AttRule_ReportItem_Add(listReportItemInfo);

            return result;
        }

        #endregion
       
      

        #endregion

    }


}
