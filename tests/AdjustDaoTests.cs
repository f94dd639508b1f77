/*
 * Tests the arrange DAO's adjustment methods against the database that DbFixture provides, with
 * one AdjustDb shared by every class in the "adjust" collection. The first constructor to run
 * initialises the attendance rule and seeds branches, employees, three shifts and March 2024
 * arrangements; later instances skip the seeding through a static flag. Each test then adds
 * adjustments through helpers that build work or rest periods by kind and hour, and checks what is
 * saved, refused, read back, confirmed, removed or redated. Each test gets its own arrange DAO
 * connection, released in Dispose, and uses days of March that no other test touches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types.Arrange;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// The collection fixture; the collection definition below gives one instance of it to every
    /// class in "adjust".
    /// </summary>
    public class AdjustDb : DbFixture
    {
    }

    [CollectionDefinition("adjust")]
    public class AdjustCollection : ICollectionFixture<AdjustDb>
    {
    }

    [Collection("adjust")]
    public class AdjustDaoTests : IDisposable
    {
        // branches 400 甲部 > 401 乙部, 402 丙部 (administrator 6 sees 400 only); employees 1 张一 (400) and 2 李二 (401) on a
        // normal shift, 3 王三 on a sign-in shift, 4 赵四 on a sum shift (402), 5 钱五 (402) not arranged, all March 2024;
        // each test keeps to days of its own
        private static bool seeded;
        private readonly AdjustDb fixture;
        private readonly IArrangeDao dao;
        private readonly IExecuteSql ex;

        /// <summary>
        /// Every test gets its own arrange DAO and connection, which Dispose releases.
        /// </summary>
        public AdjustDaoTests(AdjustDb fixture)
        {
            this.fixture = fixture;
            ex = DaoManager.GetArrangeDao(out dao);
            if (seeded)
            {
                return;
            }
            seeded = true;
            IRuleDao ruleDao;
            IExecuteSql rx = DaoManager.GetRuleDao(out ruleDao);
            // The attendance rule is initialised before shifts and arrangements are added; the
            // test expects 0.
            Assert.Equal(0, ruleDao.AttRule_Init());
            DaoManager.Release_DbConnection(rx);
            // 401 is a child of 400, and 402 is a second top-level branch; administrator 6 is
            // granted only 400, so 401 is hidden from them though its parent is not.
            fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (400, '甲部', 0), (401, '乙部', 400), (402, '丙部', 0)",
                "INSERT INTO KQZ_ADMINBRCH (HWADMINID, BRCHID) VALUES (6, 400)",
                "INSERT INTO KQZ_EMPLOYEE (EMPLOYEEID, BRCHID, EMPLOYEECODE, EMPLOYEENAME) VALUES (1, 400, '1', '张一'), (2, 401, '2', '李二'), (3, 402, '3', '王三'), (4, 402, '4', '赵四'), (5, 402, '5', '钱五')");
            IShiftDao shiftDao;
            IExecuteSql sx = DaoManager.GetShiftDao(out shiftDao);
            // The one normal period runs from 8:00 to 17:00; the sign-in shift reuses those times.
            PeriodNormal prd = new PeriodNormal { PeriodName = "日", PeriodBegin = new DateTime(2000, 1, 1, 8, 0, 0), PeriodEnd = new DateTime(2000, 1, 1, 17, 0, 0) };
            shiftDao.Prd_Add(prd);
            // Index 0 is the normal shift, 1 the sign-in shift and 2 the sum shift; Shift_Add
            // gives each its ShiftID, read in the arrangement loop below.
            ShiftInfoBase[] shifts =
            {
                new ShiftInfo { ShiftName = "常", ShortName = "常", ShiftType = SHIFT_TYPE.NORMAL, Comment = "", Period = 1, ListPrdList = new List<List<PeriodBase>> { new List<PeriodBase> { prd } } },
                new ShiftInfoSignin { ShiftName = "签", ShortName = "签", ShiftType = SHIFT_TYPE.SIGNIN, Comment = "", ListPrd = new List<PeriodBase> { new PeriodBase { PeriodName = "签", PeriodBegin = prd.PeriodBegin, PeriodEnd = prd.PeriodEnd } } },
                new ShiftInfoSum { ShiftName = "汇", ShortName = "汇", ShiftType = SHIFT_TYPE.SUM, Comment = "", ListDecPrd = new List<PeriodBase>() }
            };
            foreach (ShiftInfoBase s in shifts)
            {
                shiftDao.Shift_Add(s);
            }
            DaoManager.Release_DbConnection(sx);
            // Each pair is an employee ID and an index into shifts; employee 5 is left without an
            // arrangement.
            foreach (var a in new[] { Tuple.Create(1L, 0), Tuple.Create(2L, 0), Tuple.Create(3L, 1), Tuple.Create(4L, 2) })
            {
                // Each arrangement runs from 1 March 00:00 to the last second of 31 March, since
                // Mar(32) is 1 April.
                dao.Arr_Add(new ArrangeInfo { EmployeeID = a.Item1, ShiftID = shifts[a.Item2].ShiftID, ShiftType = shifts[a.Item2].ShiftType,
                    BeginPeriodDate = Mar(1), ShiftBeginTime = Mar(1), ShiftEndTime = Mar(32).AddSeconds(-1) });
            }
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// Day 32 runs into April, and hours past 24 go into the next day: Mar(16, 26) is 17 March
        /// 02:00.
        /// </summary>
        private static DateTime Mar(int day, double hour = 0)
        {
            return new DateTime(2024, 3, 1).AddDays(day - 1).AddHours(hour);
        }

        // an adjustment of employee emp on day "day" of March from hour "from" to hour "to"; kind is the overtime, out or leave type
        private static PeriodBase Adj(PRD_TYPE type, long emp, int day, double from, double to, short kind = 0)
        {
            // Added shifts and overtime become PeriodWork with kind as OverType, a 30 and 60
            // minute check window and the begin check on; all other kinds become PeriodRest with
            // kind as RestType.
            if (type == PRD_TYPE.ADDSHIFT || type == PRD_TYPE.OVERTIME)
            {
                return new PeriodWork { PrdType = type, EmployeeID = emp, ShiftDate = Mar(day), PeriodBegin = Mar(day, from), PeriodEnd = Mar(day, to), OverType = (OVER_TYPE)kind,
                    PrdStatus = OVERTIMESTATUS.FINISH, BeginSpanBegin = 30, EndSpanEnd = 60, PeriodBeginChk = true, Reason = "因" + type };
            }
            // PeriodLen is the span in minutes: 9 to 12 gives 180.
            return new PeriodRest { PrdType = type, EmployeeID = emp, ShiftDate = Mar(day), PeriodBegin = Mar(day, from), PeriodEnd = Mar(day, to), RestType = kind,
                PrdStatus = OVERTIMESTATUS.FINISH, PeriodLen = (short)((to - from) * 60), Reason = "因" + type };
        }

        private AddedAdjustReturningInfo Add(params PeriodBase[] list)
        {
            AddedAdjustReturningInfo info;
            // Every batch in the tests is expected to return 0, even when some of its adjustments
            // are refused.
            Assert.Equal(0, dao.Adjust_Add(list.ToList(), out info));
            return info;
        }

        private static long Emp(PeriodBase p)
        {
            return p is PeriodWork ? ((PeriodWork)p).EmployeeID : ((PeriodRest)p).EmployeeID;
        }

        // "employee kind begin-end" (hours of the day)
        private static string Kinds(IEnumerable<PeriodBase> list)
        {
            // Hours show as decimals of the time of day: 10:15 gives 10.25, and 02:00 on the next
            // day gives 2.
            return string.Join(",", list.Select(p => Emp(p) + " " + p.PrdType + " " + p.PeriodBegin.TimeOfDay.TotalHours + "-" + p.PeriodEnd.TimeOfDay.TotalHours));
        }

        private List<PeriodBase> ByEmployees(int day, params long[] emps)
        {
            List<PeriodBase> list;
            List<ArrangeShift> arr;
            // The window is the single day [day, day + 1).
            Assert.Equal(0, dao.Adjust_GetByEmpIDList(emps.ToList(), Mar(day), Mar(day + 1), out list, out arr));
            return list;
        }

        [Fact]
        public void AdjustmentsOfEachKindAreAddedAndReadBack()
        {
            // One adjustment of each kind for employee 1 on the 4th, plus a whole-day leave for
            // employee 2.
            AddedAdjustReturningInfo info = Add(Adj(PRD_TYPE.ADDSHIFT, 1, 4, 6, 7), Adj(PRD_TYPE.OVERTIME, 1, 4, 18, 20, 2), Adj(PRD_TYPE.OUT, 1, 4, 9, 10, 1),
                Adj(PRD_TYPE.BREAK, 1, 4, 13, 14), Adj(PRD_TYPE.VACATION, 1, 4, 15, 16, 5), Adj(PRD_TYPE.VACATION, 2, 4, 8, 17, 5));
            Assert.Equal(new[] { 6, 6, 0 }, new[] { info.TotalCount, info.SucceededCount, info.FailedCount });
            Assert.Equal("", info.ErrorInfo);

            List<PeriodBase> list;
            List<ArrangeShift> arr;
            Assert.Equal(0, dao.Adjust_GetByEmpIDList(new List<long> { 2, 1 }, Mar(4), Mar(5), out list, out arr));
            // Read by employee list, adjustments come by employee and then begin time, although
            // the IDs were asked for as 2, 1.
            Assert.Equal("1 ADDSHIFT 6-7,1 OUT 9-10,1 BREAK 13-14,1 VACATION 15-16,1 OVERTIME 18-20,2 VACATION 8-17", Kinds(list));
            Assert.Equal(new long[] { 1, 2 }, arr.Select(a => a.employeeShortInfo.EmployeeID));
            // Index 4 is the overtime because the list is ordered by begin time; the end check,
            // never set, reads back false.
            PeriodWork overtime = (PeriodWork)list[4];
            Assert.Equal(new object[] { 2, (short)30, (short)60, true, false, "因OVERTIME", Mar(4) },
                new object[] { (int)overtime.OverType, overtime.BeginSpanBegin, overtime.EndSpanEnd, overtime.PeriodBeginChk, overtime.PeriodEndChk, overtime.Reason, overtime.ShiftDate });
            Assert.Equal(new short[] { 1, 5 }, new[] { ((PeriodRest)list[1]).RestType, ((PeriodRest)list[3]).RestType });

            // add-shifts and breaks are saved as from the machine (ISCHECK 1), the others with the adjustment's own source
            Func<ADJUSTSOURCE, string> bySource = source => Kinds(dao.Adjust_GetByID(1, Mar(4), Mar(5), out list, source) == 0 ? list : null);
            // Read by employee ID, work periods come before rest periods, each by begin time,
            // unlike the order by employee list above.
            Assert.Equal("1 ADDSHIFT 6-7,1 OVERTIME 18-20,1 OUT 9-10,1 BREAK 13-14,1 VACATION 15-16", bySource(ADJUSTSOURCE.OTHER));
            Assert.Equal("1 ADDSHIFT 6-7,1 BREAK 13-14", bySource(ADJUSTSOURCE.MACHINE));
            Assert.Equal("1 OVERTIME 18-20,1 OUT 9-10,1 VACATION 15-16", bySource(ADJUSTSOURCE.MANUAL));

            List<long> ids;
            // Both employees have a leave of type 5 on the 4th, so both IDs are found.
            Assert.Equal(0, dao.Adjust_GetEmployeeIDByVacationType(5, out ids));
            Assert.Equal(new long[] { 1, 2 }, ids.OrderBy(x => x));
        }

        [Fact]
        public void RefusedAdjustmentsAreReportedAndTheRestOfTheBatchIsSaved()
        {
            // Accepted: employee 1's leave 9-12 and employee 3's outing. Refused: employee 1's
            // overtime 11-13, which overlaps that leave, overtime on a sign-in shift, any
            // adjustment on a sum shift and an adjustment for unarranged employee 5.
            AddedAdjustReturningInfo info = Add(Adj(PRD_TYPE.VACATION, 1, 6, 9, 12), Adj(PRD_TYPE.OVERTIME, 1, 6, 11, 13), Adj(PRD_TYPE.OVERTIME, 3, 6, 18, 19),
                Adj(PRD_TYPE.OUT, 3, 6, 9, 10), Adj(PRD_TYPE.VACATION, 4, 6, 9, 10), Adj(PRD_TYPE.ADDSHIFT, 5, 6, 9, 10));
            Assert.Equal(new[] { 6, 2, 4 }, new[] { info.TotalCount, info.SucceededCount, info.FailedCount });
            // branch, name, code, time, kind, why
            Assert.Equal(new[] { "甲部 张一 1 加班 同一人员的调整时间有交叉", "丙部 王三 3 加班 签到班次只能做外出或请假", "丙部 赵四 4 请假 累计班次不能做调整", "丙部 钱五 5 补班 不允许调整" },
                info.ErrorInfo.TrimEnd('\n').Split('\n').Select(l => l.Split('\t')).Select(f => string.Join(" ", f[0], f[1], f[2], f[4], f[5])));

            // The check asks for an adjustment at these times; 9-11, only inside the saved 9-12,
            // gives 0.
            Assert.Equal(1, dao.Adjust_IsAttExists(1, Mar(6, 9), Mar(6, 12)));
            Assert.Equal(1, dao.Adjust_IsAttExists(3, Mar(6, 9), Mar(6, 10)));
            Assert.Equal(0, dao.Adjust_IsAttExists(1, Mar(6, 11), Mar(6, 13)));
            Assert.Equal(0, dao.Adjust_IsAttExists(1, Mar(6, 9), Mar(6, 11)));
            Assert.Equal("", Kinds(ByEmployees(6, 4, 5)));
            AddedAdjustReturningInfo none;
            // An empty batch is refused with ResPub.Obj_Null rather than returning a zero count.
            Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(() => dao.Adjust_Add(new List<PeriodBase>(), out none)).Message);

            // a batch that fails on an employee no longer there keeps nothing, and the next batch is added
            Assert.ThrowsAny<Exception>(() => dao.Adjust_Add(new List<PeriodBase> { Adj(PRD_TYPE.OUT, 2, 6, 9, 10), Adj(PRD_TYPE.OUT, 99, 6, 9, 10) }, out none));
            Assert.Equal(1, Add(Adj(PRD_TYPE.OUT, 2, 6, 13, 14)).SucceededCount);
            Assert.Equal("2 OUT 13-14", Kinds(ByEmployees(6, 2)));
        }

        [Fact]
        public void AdjustmentsAreReadByBranchWithinTheAdministratorsRights()
        {
            // Employee 1 is in 400, employee 2 in its child 401 and employee 3 in separate
            // top-level branch 402.
            Add(Adj(PRD_TYPE.OUT, 1, 8, 9, 10), Adj(PRD_TYPE.BREAK, 2, 8, 9, 10), Adj(PRD_TYPE.OUT, 3, 8, 14, 15));
            List<PeriodBase> list;
            List<ArrangeShift> arr;
            // Without an administrator, branch 400 includes its child 401, and employee 3 in 402
            // is never included.
            Assert.Equal(0, dao.Adjust_GetByBrchIDList(400, "", Mar(8), Mar(9), out list, out arr, null));
            Assert.Equal("1 OUT 9-10,2 BREAK 9-10", Kinds(list));
            // Every saved adjustment reads back with its own positive PeriodID.
            Assert.True(list.All(p => p.PeriodID > 0) && list[0].PeriodID != list[1].PeriodID);
            Assert.Equal(new long[] { 1, 2 }, arr.Select(a => a.employeeShortInfo.EmployeeID));
            // Administrator 6 is granted 400 but not 401, so only employee 1's outing remains.
            dao.Adjust_GetByBrchIDList(400, "", Mar(8), Mar(9), out list, out arr, 6);
            Assert.Equal("1 OUT 9-10", Kinds(list));
            // The text narrows the branch's adjustments to the employee named 李二.
            dao.Adjust_GetByBrchIDList(400, "李二", Mar(8), Mar(9), out list, out arr, null);
            Assert.Equal("2 BREAK 9-10", Kinds(list));
        }

        [Fact]
        public void RemovingAnAdjustmentLeavesTheOthers()
        {
            PeriodBase outing = Adj(PRD_TYPE.OUT, 1, 10, 9, 10), extra = Adj(PRD_TYPE.ADDSHIFT, 1, 10, 18, 19);
            Add(outing, Adj(PRD_TYPE.VACATION, 1, 10, 13, 14, 3), extra, Adj(PRD_TYPE.OUT, 2, 10, 9, 10));
            // The same objects given to Add are removed, so Add must leave them identifying their
            // saved rows.
            Assert.Equal(0, dao.Adjust_Remove(outing));
            Assert.Equal("1 VACATION 13-14,1 ADDSHIFT 18-19,2 OUT 9-10", Kinds(ByEmployees(10, 1, 2)));
            Assert.Equal(0, dao.Adjust_Remove(extra));
            Assert.Equal("1 VACATION 13-14,2 OUT 9-10", Kinds(ByEmployees(10, 1, 2)));
            // A null adjustment is refused with ResPub.Obj_Null.
            Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(() => dao.Adjust_Remove(null)).Message);
        }

        [Fact]
        public void AutomaticOvertimeIsConfirmedOrDropped()
        {
            PeriodWork[] overtime = { (PeriodWork)Adj(PRD_TYPE.OVERTIME, 1, 12, 17, 18), (PeriodWork)Adj(PRD_TYPE.OVERTIME, 1, 12, 19, 20), (PeriodWork)Adj(PRD_TYPE.OVERTIME, 1, 12, 21, 22) };
            foreach (PeriodWork o in overtime)
            {
                o.PrdStatus = OVERTIMESTATUS.INIT;
                // The first two are automatic overtime awaiting confirmation (set type 2), the
                // third is manual (set type 0); all start unconfirmed.
                o.OverSetType = (OVER_SETTYPE)(o == overtime[2] ? 0 : 2);
            }
            Add(overtime);
            Assert.Equal(0, dao.Adjust_ModifyOverTimePrdStatus(new List<PeriodBase> { overtime[0] }, OVERTIMESTATUS.FINISH));
            // Setting the automatic one back to INIT drops it, while the manual one stays as an
            // unconfirmed row.
            Assert.Equal(0, dao.Adjust_ModifyOverTimePrdStatus(new List<PeriodBase> { overtime[1], overtime[2] }, OVERTIMESTATUS.INIT));
            // An empty list is accepted and changes nothing.
            Assert.Equal(0, dao.Adjust_ModifyOverTimePrdStatus(new List<PeriodBase>(), OVERTIMESTATUS.INIT));
            List<PeriodBase> list = ByEmployees(12, 1);
            Assert.Equal("1 OVERTIME 17-18,1 OVERTIME 21-22", Kinds(list));
            // The confirmed overtime reads back with set type 0, no longer 2, and the manual one
            // keeps 0 and INIT.
            Assert.Equal("FINISH 0,INIT 0", string.Join(",", list.Cast<PeriodWork>().Select(o => o.PrdStatus + " " + (int)o.OverSetType)));
        }

        [Fact]
        public void ShiftDateOfAnAdjustmentOverMidnightFollowsTheRule()
        {
            // 22:00 on the 16th to 02:00 on the 17th, given the 17th as its shift date to begin
            // with.
            PeriodBase night = Adj(PRD_TYPE.OVERTIME, 1, 16, 22, 26);
            ((PeriodWork)night).ShiftDate = Mar(17);
            // The second overtime ends exactly at midnight into the 18th; the break does not cross
            // midnight.
            Add(night, Adj(PRD_TYPE.OVERTIME, 1, 17, 19, 24), Adj(PRD_TYPE.BREAK, 1, 16, 9, 10));
            Func<string> dates = () =>
            {
                List<PeriodBase> list;
                dao.Adjust_GetByID(1, Mar(16), Mar(18), out list, ADJUSTSOURCE.OTHER);
                return string.Join(",", list.Select(p => p.PrdType + " " + (p is PeriodWork ? ((PeriodWork)p).ShiftDate : ((PeriodRest)p).ShiftDate).ToString("dd HH:mm")));
            };
            // With ENDTIME_ADD the night overtime moves to the 16th, the date of its start.
            Assert.Equal(0, dao.Adjust_SetAdjustSpanMidnightState(SPANMIDNIGHT.ENDTIME_ADD));
            Assert.Equal("OVERTIME 16 00:00,OVERTIME 17 00:00,BREAK 16 00:00", dates());
            // With BEGINTIME_SUB it moves to the 17th, the date of its end. The 19-24 overtime
            // stays on the 17th in both modes, so ending exactly at midnight is not counted as
            // crossing it.
            Assert.Equal(0, dao.Adjust_SetAdjustSpanMidnightState(SPANMIDNIGHT.BEGINTIME_SUB));
            Assert.Equal("OVERTIME 17 00:00,OVERTIME 17 00:00,BREAK 16 00:00", dates());
        }

        private string RuleTypes()
        {
            // Reads through its own fixture connection, released before returning, apart from the
            // test's DAO connection.
            DbExecute db = fixture.Open();
            IDataReader dr;
            db.ExcuteQuery("SELECT ID, PID, OLDID, TYPENAME FROM KQZ_RULETYPE ORDER BY ID", out dr);
            List<string> rows = new List<string>();
            while (dr.Read())
            {
                rows.Add(string.Format("{0} {1} {2} {3}", dr[0], dr[1], dr[2], dr[3]));
            }
            dr.Close();
            DaoManager.Release_DbConnection(db);
            return string.Join(",", rows);
        }

        [Fact]
        public void WebAttendanceTypesAreRebuiltFromTheCurrentRule()
        {
            Assert.Equal(0, dao.InitWebAttType());
            // A second call gives the same twelve rows, so the types are rebuilt, not appended.
            Assert.Equal(0, dao.InitWebAttType());
            // Each row is ID, parent ID, the type's number within its own kind and name: overtime
            // types under 6, out types under 9 and leave types under 10.
            Assert.Equal("1 6 0 平时加班,2 6 1 休息日加班,3 6 2 节假日加班,4 9 0 公出,5 9 1 外出,6 10 0 事假,7 10 1 病假,8 10 2 年假,9 10 3 调休,10 10 4 婚假,11 10 5 产假,12 10 6 丧假", RuleTypes());
        }

        [Fact]
        public void ApprovedWebBillsOfTheDaysBecomeAdjustments()
        {
            dao.InitWebAttType();
            // types: 2 rest-day overtime, 5 out (外出), 6 personal and 7 sick leave; bill 4 is a leave, whatever its number
            fixture.Sql("INSERT INTO KQCX_BILL (ID, STUFFID, BILLKIND, BILLCHECK, BILLTIME, HOUR_START, MINUTE_START, HOUR_END, MINUTE_END, ISDAYADJUST) VALUES " +
                "(1, 1, 2, 1, '2024-03-20', 18, 30, 20, 0, NULL), (2, 1, 5, 1, '2024-03-20', 9, 0, 10, 15, 0), (4, 2, 7, 1, '2024-03-21', 0, 0, 0, 0, 1), " +
                "(5, 2, 6, 0, '2024-03-21', 9, 0, 10, 0, 0), (6, 1, 6, 1, '2024-03-22', 9, 0, 10, 0, 0), (7, 3, 6, 1, '2024-03-20', 9, 0, 10, 0, 0)");
            List<PeriodBase> list;
            // The range from the 20th to the 21st includes bills dated the 21st. Bill 5 is not
            // approved, bill 6 falls on the 22nd and bill 7 belongs to employee 3, who is not
            // asked for, so all three are left out.
            Assert.Equal(0, dao.Adjust_GetWebData(new List<EmployeeInfo> { new EmployeeInfo { EmployeeID = 1 }, new EmployeeInfo { EmployeeID = 2 } }, Mar(20), Mar(21), out list));
            // Bill times become hours of the day: 18:30 gives 18.5 and 10:15 gives 10.25.
            Assert.Equal("1 OVERTIME 18.5-20,1 OUT 9-10.25,2 VACATION", Kinds(list.Take(2)) + ",2 " + list[2].PrdType);
            Assert.Equal("休息日加班,外出,病假", string.Join(",", list.Select(p => p.PeriodName)));
            Assert.True(list.All(p => p.IsCheck == ADJUSTSOURCE.MACHINE));
            // Bill 1's NULL ISDAYADJUST is read as a timed adjustment, and the overtime comes in
            // confirmed.
            Assert.Equal(OVERTIMESTATUS.FINISH, list[0].PrdStatus);
            PeriodRest sick = (PeriodRest)list[2];
            // The whole-day sick leave covers the 21st from 00:00 to its last second, and its
            // RestType 1 is the number within its kind that InitWebAttType gives 病假.
            Assert.Equal(new object[] { 2L, (short)1, true, Mar(21), Mar(21), Mar(22).AddSeconds(-1) }, new object[] { sick.EmployeeID, sick.RestType, sick.IsDayAdjust, sick.ShiftDate, sick.PeriodBegin, sick.PeriodEnd });
        }
    }
}
