/*
 * Tests the attendance DAO, which stores and reads shift results, and the calculated DAO, which
 * picks employees and data for recalculation. Seed runs once, guarded by the static day field. It
 * inserts branches, initialises attendance rules, adds four employees through the employee DAO and
 * three shifts through the shift DAO, and arranges them through March and April. Each DAO is
 * released before the next is opened. Helpers build work periods and normal shift results, and
 * Calculated reads the per-day calculated flag. Each test stores results on days of its own: 4
 * March, 5 and 20 March, 25 March, 3–5 April and 10 March.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types.Arrange;
using Brilator.KMS.Types.Rules;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// Fixture type of its own, so the "att" collection gets an ArrangeDb-like instance separate
    /// from other collections.
    /// </summary>
    public class AttDb : DbFixture
    {
    }

    /// <summary>
    /// Classes marked [Collection("att")] share one AttDb and are not run in parallel with each
    /// other.
    /// </summary>
    [CollectionDefinition("att")]
    public class AttCollection : ICollectionFixture<AttDb>
    {
    }

    /// <summary>
    /// Branches 400 甲部 > 401 乙部, 410 丙部. Employees, whose codes sort as numbers ("9" before "10"): e9 (400; signs in by
    /// rule, may work overtime) and e10 (401; never signs in) on the day shift, e12 (400) idle on it too, e11 (410) on the
    /// sign-in shift until 15 March and on the sum shift after. The arrangements run through March and April 2024.
    /// </summary>
    [Collection("att")]
    public class AttDaoTests : IDisposable
    {
        /// <summary>
        /// The IDs come from Employee_Add. They are static so that every per-test instance sees the
        /// seeded employees.
        /// </summary>
        private static long e9, e10, e11, e12;
        private static ShiftInfo day;
        private static ShiftInfoSignin signin;
        private static ShiftInfoSum sum;
        /// <summary>
        /// Used for raw SQL inserts and scalar queries on the shared database.
        /// </summary>
        private readonly AttDb fixture;
        private readonly IAttDao dao;
        /// <summary>
        /// Released in Dispose after each test.
        /// </summary>
        private readonly IExecuteSql ex;

        public AttDaoTests(AttDb fixture)
        {
            this.fixture = fixture;
            // Seeding happens before this test's DAO connection is opened; each seeding DAO gets a
            // connection of its own.
            if (day == null)
            {
                Seed();
            }
            ex = DaoManager.GetAttDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        private void Seed()
        {
            // Branch 401 is a child of 400, and 410 is top-level, so reads for branch 400 include
            // e10 but not e11.
            fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (400, '甲部', 0), (401, '乙部', 400), (410, '丙部', 0)");
            IRuleDao ruleDao;
            IExecuteSql x = DaoManager.GetRuleDao(out ruleDao);
            // Rules are initialised before any employee is added.
            ruleDao.AttRule_Init();
            DaoManager.Release_DbConnection(x);

            IEmployeeDao empDao;
            x = DaoManager.GetEmployeeDao(out empDao);
            // Adds an employee and returns the EmployeeID read back from the object after
            // Employee_Add.
            Func<long, string, bool, SIGNIN_RULE, bool, long> emp = (brch, code, check, onRule, overtime) =>
            {
                EmployeeInfo e = new EmployeeInfo { BrchID = brch, EmployeeCode = code, EmployeeName = "员工" + code, IsCheck = check, OnRule = onRule, CanOvertime = overtime };
                empDao.Employee_Add(e);
                return e.EmployeeID;
            };
            e9 = emp(400, "9", true, SIGNIN_RULE.Check, true);
            e10 = emp(401, "10", true, SIGNIN_RULE.NoCheck, false);
            e11 = emp(410, "11", true, SIGNIN_RULE.WrapCheck, false);
            e12 = emp(400, "12", false, SIGNIN_RULE.WrapCheck, false);
            DaoManager.Release_DbConnection(x);

            IShiftDao shiftDao;
            x = DaoManager.GetShiftDao(out shiftDao);
            Func<string, int, int, PeriodBase> period = (name, from, to) =>
            {
                PeriodNormal p = new PeriodNormal { PeriodName = name, PeriodBegin = At(from), PeriodEnd = At(to), PrdStatus = OVERTIMESTATUS.FINISH };
                shiftDao.Prd_Add(p);
                return p;
            };
            day = new ShiftInfo { ShiftName = "白班", ShortName = "白", ShiftType = SHIFT_TYPE.NORMAL, BeginDate = Day(3, 1), Comment = "", Period = 1,
                PeriodUnit = PERIOD_UNIT.DAY, IsAutoOvertime = true, ListPrdList = new List<List<PeriodBase>> { new List<PeriodBase> { period("上午", 8, 12), period("下午", 13, 17) } } };
            signin = new ShiftInfoSignin { ShiftName = "签到", ShortName = "签", ShiftType = SHIFT_TYPE.SIGNIN, BeginTime = At(7), EndTime = At(19), Comment = "",
                ListPrd = new List<PeriodBase> { new PeriodBase { PeriodName = "签8", PeriodBegin = At(8), PeriodEnd = At(9) } } };
            sum = new ShiftInfoSum { ShiftName = "汇总", ShortName = "汇", ShiftType = SHIFT_TYPE.SUM, Comment = "", ListDecPrd = new List<PeriodBase>() };
            foreach (ShiftInfoBase s in new ShiftInfoBase[] { day, signin, sum })
            {
                Assert.True(shiftDao.Shift_Add(s) > 0);
            }
            DaoManager.Release_DbConnection(x);

            IArrangeDao arrDao;
            x = DaoManager.GetArrangeDao(out arrDao);
            // Unlike Arr in the arrange tests, these set neither BeginPeriod nor IsDefault. Each
            // span runs from midnight of from to 23:59:59 of to.
            Action<long, ShiftInfoBase, DateTime, DateTime> arrange = (e, s, from, to) => Assert.Equal(0, arrDao.Arr_Add(new ArrangeInfo { EmployeeID = e,
                ShiftID = s.ShiftID, ShiftType = s.ShiftType, BeginPeriodDate = from, ShiftBeginTime = from, ShiftEndTime = to.AddDays(1).AddSeconds(-1) }));
            foreach (long e in new[] { e9, e10, e12 })
            {
                arrange(e, day, Day(3, 1), Day(4, 30));
            }
            // e11's shift changes on 16 March, so his sign-in and sum results fall on either side
            // of that day.
            arrange(e11, signin, Day(3, 1), Day(3, 15));
            arrange(e11, sum, Day(3, 16), Day(4, 30));
            DaoManager.Release_DbConnection(x);
        }

        private static DateTime At(int hour)
        {
            // Only the hour is used; the date part is fixed.
            return new DateTime(2000, 1, 1, hour, 0, 0);
        }

        private static DateTime Day(int month, int day)
        {
            return new DateTime(2024, month, day);
        }

        private static PeriodBase Prd(int i)
        {
            // Index 0 is 上午 (8–12) and index 1 is 下午 (13–17) of the day shift's single list.
            return day.ListPrdList[0][i];
        }

        private long Calculated(long emp, DateTime date)
        {
            long ifCalculate;
            // The call must return 0; the out flag is 1 once a result is stored for that employee
            // and day, and 0 otherwise.
            Assert.Equal(0, dao.Att_IfCalculate(emp, date, out ifCalculate));
            return ifCalculate;
        }

        private static PeriodResultWork Work(PeriodBase period, long beginRcd, long endRcd, DateTime begin, DateTime end)
        {
            return new PeriodResultWork { Period = period, NewBeginTime = begin, NewEndTime = end, NewPrdLen = (short)(end - begin).TotalMinutes,
                WorkTimeLen = 60, BeginChkStatus = 1, EndChkStatus = 1, BeginRcd = new RcdRet { RcdID = beginRcd }, EndRcd = new RcdRet { RcdID = endRcd } };
        }

        private static ShiftResultNormal Normal(long emp, DateTime date, params PeriodResultWork[] work)
        {
            // Always on the day shift and due for attendance. The rest list starts empty, and the
            // caller may add to it.
            return new ShiftResultNormal { EmployeeID = emp, ShiftDate = date, Shift = day, IsShouldAtt = true, WorkPeriods = work.Cast<PeriodResultBase>().ToList(),
                RestPeriods = new List<PeriodRest>() };
        }

        private static List<long> Ids(string list)
        {
            // Parses a comma-separated ID list and sorts it, so comparisons do not depend on the
            // DAO's order.
            return list.Split(',').Select(long.Parse).OrderBy(id => id).ToList();
        }

        [Fact]
        public void NormalShiftResultsWithTheirAdjustmentsAreStoredAndReadBack()
        {
            // 4 March, a day no other test stores results on.
            DateTime d = Day(3, 4);
            List<ShiftResult> results = new List<ShiftResult>();
            // e10 is stored first so that the read can show the order by code instead of
            // insertion.
            foreach (long e in new[] { e10, e9 })
            {
                string code = e == e9 ? "9" : "10";
                // The record IDs of punches at 8:00, 17:00 and 19:00 are linked to the periods
                // below.
                long p8 = DbFixture.Punch(code, d.AddHours(8)), p17 = DbFixture.Punch(code, d.AddHours(17)), p19 = DbFixture.Punch(code, d.AddHours(19));
                // An overtime of 17–18 and a vacation of 13–17 (240 minutes) as set for the day.
                fixture.Sql(string.Format("INSERT INTO kqz_overtime (EMPLOYEEID, OVERTYPEID, PRDSTATUS, SHIFTDATE, BEGINTIME, ENDTIME, NEWBEGINTIME, NEWENDTIME, PRDLEN)"
                    + " VALUES ({0}, 1, 1, '2024-03-04', '2024-03-04 17:00', '2024-03-04 18:00', '2024-03-04 17:00', '2024-03-04 18:00', 60)", e),
                    string.Format("INSERT INTO kqz_vacation (EMPLOYEEID, VACATIONTYPE, PRDSTATUS, SHIFTDATE, BEGINTIME, ENDTIME, NEWBEGINTIME, NEWENDTIME, PRDLEN)"
                    + " VALUES ({0}, 2, 1, '2024-03-04', '2024-03-04 13:00', '2024-03-04 17:00', '2024-03-04 13:00', '2024-03-04 17:00', 240)", e));
                // MAX picks the two rows just inserted for this employee.
                long overtime = Convert.ToInt64(fixture.Scalar("SELECT MAX(OVERTIMEID) FROM kqz_overtime")), vacation = Convert.ToInt64(fixture.Scalar("SELECT MAX(VACATIONID) FROM kqz_vacation"));
                // a period of the shift, the overtime set, and one the calculation found (no ID yet: it is added as an adjustment)
                ShiftResultNormal r = Normal(e, d, Work(Prd(0), p8, 0, d.AddHours(8), d.AddHours(12)),
                    Work(new PeriodWork { PeriodID = overtime, PrdType = PRD_TYPE.OVERTIME, PrdStatus = OVERTIMESTATUS.FINISH, OverType = (OVER_TYPE)1 }, p17, 0, d.AddHours(17), d.AddHours(18)),
                    Work(new PeriodWork { EmployeeID = e, ShiftDate = d, PeriodBegin = d.AddHours(18), PeriodEnd = d.AddHours(19), PeriodLen = 60, PrdType = PRD_TYPE.OVERTIME,
                        PrdStatus = OVERTIMESTATUS.FINISH, OverSetType = (OVER_SETTYPE)1, IsCheck = ADJUSTSOURCE.MACHINE }, 0, p19, d.AddHours(18), d.AddHours(19)));
                // The result shortens the stored 13–17 vacation to 13–15 (120 minutes). The reads
                // below show the stored values before a calculation and these values after one.
                r.RestPeriods.Add(new PeriodRest { PeriodID = vacation, PrdType = PRD_TYPE.VACATION, ShiftDate = d, RestType = 2, NewBeginTime = d.AddHours(13),
                    NewEndTime = d.AddHours(15), PeriodLen = 120, Reason = "病" });
                results.Add(r);
            }
            Assert.Equal(0, dao.Att_UpdateShiftResult(results));
            // Storing the same results a second time must succeed too.
            Assert.Equal(0, dao.Att_UpdateShiftResult(results));

            // read back in the order of the codes, each result once although stored twice
            List<AttendInfo> list;
            // One day either side of the 4th is read as well.
            CalculateCondition cond = new CalculateCondition { EmpList = new List<long> { e10, e9 }, BeginDate = d, EndDate = d, BeforeDays = 1, AfterDays = 1 };
            Assert.Equal(0, dao.Att_GetByID(cond, out list));
            // Codes sort as numbers, so "9" comes before "10".
            Assert.Equal(new[] { e9, e10 }, list.Select(a => a.EmployeeID));
            foreach (AttendInfo a in list)
            {
                // Only the shift's own period is in WorkPeriods; both overtime periods come back
                // in DictOverTime instead.
                PeriodResultWork w = Assert.IsType<PeriodResultWork>(Assert.IsType<ShiftResultNormal>(a.DictShiftRet.Single().Value).WorkPeriods.Single());
                // Record times are read back through the stored record IDs; p8 was punched at
                // 8:00.
                Assert.Equal(d.AddHours(8), w.BeginRcd.RcdTime);
                Assert.Equal(0, w.EndRcd.RcdID);
                Assert.Equal(AttRuleInfo.MINDAY, w.EndRcd.RcdTime);
                Assert.Equal(240, w.NewPrdLen);
                // the employee's own period, under the employee's sign-in rule
                Assert.Same(((ShiftInfo)a.ListShift.Single().Shift).ListPrdList[0][0], w.Period);
                // PeriodBeginChk is true only for e9, whose rule is SIGNIN_RULE.Check; e10's rule
                // is NoCheck.
                Assert.Equal(a.EmployeeID == e9, ((PeriodNormal)w.Period).PeriodBeginChk);

                // Overtimes are keyed by date: the set one (17–18) first, then the found one
                // (18–19).
                List<PeriodResultWork> overtimes = a.DictOverTime[d];
                Assert.Equal(2, overtimes.Count);
                Assert.Equal(d.AddHours(17), overtimes[0].BeginRcd.RcdTime);
                Assert.Equal(d.AddHours(19), overtimes[1].EndRcd.RcdTime);
                Assert.Equal((OVER_SETTYPE)1, ((PeriodWork)overtimes[1].Period).OverSetType);
                // The found overtime had no ID when stored and now has one.
                Assert.True(overtimes[1].Period.PeriodID > 0);
                PeriodRest vacation = a.DictVacation[d].Single();
                Assert.Equal(d.AddHours(15), vacation.NewEndTime);
                Assert.Equal(120, vacation.PeriodLen);
                Assert.Equal(2, vacation.RestType);
            }
            // Storing a result sets the flag for its day only; the 5th stays 0.
            Assert.Equal(1, Calculated(e9, d));
            Assert.Equal(0, Calculated(e9, d.AddDays(1)));

            // before a calculation: no stored results, the adjustments as they were set
            cond.IsCalculateBefore = true;
            // Before a calculation there are no stored results, the vacation keeps its set 17:00
            // end and the overtime has no linked punch.
            dao.Att_GetByID(cond, out list);
            Assert.Empty(list[0].DictShiftRet);
            Assert.Equal(d.AddHours(17), list[0].DictVacation[d].Single().NewEndTime);
            Assert.Equal(0, list[0].DictOverTime[d][0].BeginRcd.RcdID);
        }

        [Fact]
        public void SigninAndSumResultsAreStoredAndReadBack()
        {
            // d1 falls in e11's sign-in span and d2 in his sum span.
            DateTime d1 = Day(3, 5), d2 = Day(3, 20);
            // The first punch is at 08:30, 510 minutes after midnight.
            long p = DbFixture.Punch("11", d1.AddMinutes(510)), begin = DbFixture.Punch("11", d2.AddHours(9)), end = DbFixture.Punch("11", d2.AddHours(18));
            List<ShiftResult> results = new List<ShiftResult>
            {
                new ShiftResultSignin { EmployeeID = e11, ShiftDate = d1, Shift = signin, RestPeriods = new List<PeriodRest>(),
                    WorkPeriods = new List<PeriodResultBase> { new PeriodResultSignin { Period = signin.ListPrd[0], Rcd = new RcdRet { RcdID = p } } } },
                new ShiftResultSum { EmployeeID = e11, ShiftDate = d2, Shift = sum,
                    WorkPeriods = new List<PeriodResultBase> { new PeriodResultSum { BeginRcd = new RcdRet { RcdID = begin }, EndRcd = new RcdRet { RcdID = end } } } }
            };
            Assert.Equal(0, dao.Att_UpdateShiftResult(results));

            List<AttendInfo> list;
            // A range of 5–20 March with no extra days on either side.
            Assert.Equal(0, dao.Att_GetByID(new CalculateCondition { EmpList = new List<long> { e11 }, BeginDate = d1, EndDate = d2 }, out list));
            AttendInfo a = list.Single();
            PeriodResultSignin signed = Assert.IsType<PeriodResultSignin>(a.DictShiftRet[d1].WorkPeriods.Single());
            Assert.Equal(signin.ListPrd[0].PeriodID, signed.Period.PeriodID);
            Assert.Equal(d1.AddMinutes(510), signed.Rcd.RcdTime);
            Assert.Equal(sum.ShiftID, a.DictShiftRet[d2].Shift.ShiftID);
            PeriodResultSum summed = Assert.IsType<PeriodResultSum>(a.DictShiftRet[d2].WorkPeriods.Single());
            Assert.Equal(d2.AddHours(9), summed.BeginRcd.RcdTime);
            Assert.Equal(end, summed.EndRcd.RcdID);
            Assert.Equal(1, Calculated(e11, d2));

            // read a week after the sign-in days: the sum result comes only with its arrangement
            Assert.Equal(0, dao.Att_GetByID(new CalculateCondition { EmpList = new List<long> { e11 }, BeginDate = d1, EndDate = d1, AfterDays = 15 }, out list));
            // d1 plus 15 days reaches 20 March, yet only the d1 result comes back.
            Assert.Equal(new[] { d1 }, list.Single().DictShiftRet.Keys);
        }

        [Fact]
        public void ResultsAreStoredAllOrNone()
        {
            // 25 March, used by no other test.
            DateTime d = Day(3, 25);
            // The first result is complete. The second is a sum result for the 26th that has no
            // Shift.
            List<ShiftResult> results = new List<ShiftResult> { Normal(e9, d, Work(Prd(1), 0, 0, d.AddHours(13), d.AddHours(17))),
                new ShiftResultSum { EmployeeID = e9, ShiftDate = d.AddDays(1), WorkPeriods = new List<PeriodResultBase>() } };
            // The whole store fails with the AttDao_DB_Error message.
            Assert.Equal(ResPub.AttDao_DB_Error, Assert.Throws<ApplicationException>(() => dao.Att_UpdateShiftResult(results)).Message);
            // The first result was not kept either: no flag and no result rows for the 25th.
            Assert.Equal(0, Calculated(e9, d));
            Assert.Equal(0, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_RESULTATTINFO WHERE SHIFTDATE = '2024-03-25'")));
        }

        [Fact]
        public void RecalculationDropsTheOldResultsOfItsRangeAndLoadsThePunches()
        {
            // Results are stored on 3, 4 and 5 April for e9 and e10, plus e11's sum result on the
            // 4th.
            DateTime d = Day(4, 4);
            List<ShiftResult> results = new List<ShiftResult>();
            foreach (long e in new[] { e9, e10 })
            {
                for (int i = -1; i <= 1; i++)
                {
                    results.Add(Normal(e, d.AddDays(i), Work(Prd(0), 0, 0, d.AddDays(i).AddHours(8), d.AddDays(i).AddHours(12))));
                }
            }
            results.Add(new ShiftResultSum { EmployeeID = e11, ShiftDate = d, Shift = sum,
                WorkPeriods = new List<PeriodResultBase> { new PeriodResultSum { BeginRcd = new RcdRet(), EndRcd = new RcdRet() } } });
            dao.Att_UpdateShiftResult(results);
            fixture.Sql(string.Format("INSERT INTO kqz_overtime (EMPLOYEEID, OVERSETTYPE, PRDSTATUS, SHIFTDATE, BEGINTIME, ENDTIME) VALUES ({0}, 2, 0, '2024-04-04', '2024-04-04 18:00', '2024-04-04 19:00')", e9));
            // Punches for e9 at 8:00 from 2 to 6 April.
            long[] punches = new[] { -2, -1, 0, 1, 2 }.Select(i => DbFixture.Punch("9", d.AddDays(i).AddHours(8))).ToArray();

            ICalculatedDao cal;
            IExecuteSql x = DaoManager.GetCalculatedDao(out cal);
            try
            {
                // the branch with its child branch: the idle employee is left out, the other branch keeps its results
                CalculateNeedInfo info;
                Assert.Equal(1, cal.Cal_GetCalculateNeedInfo(400, null, d, d, out info, null));
                // e9 and e10 (child branch 401) come back; e12 (not checked) and e11 (branch 410)
                // do not.
                Assert.Equal(new[] { e9, e10 }, info.CalculateInfo.Select(a => a.EmployeeID));
                // The stored results of the neighbouring days come with e9's data, while the 4th's
                // own result is dropped.
                Assert.Equal(new[] { d.AddDays(-1), d.AddDays(1) }, info.CalculateInfo[0].DictShiftRet.Keys.OrderBy(k => k));
                // Only the punches from 3 to 5 April come back (one day either side), not those of
                // the 2nd or 6th.
                Assert.Equal(punches.Skip(1).Take(3), info.CalculateInfo[0].ListRcd.Select(r => r.RcdID));
                // e10 has no punches, so his list is null.
                Assert.Null(info.CalculateInfo[1].ListRcd);
                Assert.Equal(0, Calculated(e9, d));
                Assert.Equal(1, Calculated(e9, d.AddDays(-1)));
                Assert.Equal(1, Calculated(e11, d));
                Assert.Equal(0, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_overtime WHERE OVERSETTYPE = 2")));
                Assert.Equal(1, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_RESULTSUM S INNER JOIN KQZ_RESULTATTINFO A ON A.RESULTATTINFOID = S.RESULTATTINFOID WHERE A.SHIFTDATE = '2024-04-04'")));

                // by code or name, only those employees
                Assert.Equal(1, cal.Cal_GetCalculateNeedInfo(400, "10", d.AddDays(1), d.AddDays(1), out info, null));
                Assert.Equal(e10, info.CalculateInfo.Single().EmployeeID);
                Assert.Equal(0, Calculated(e10, d.AddDays(1)));
                Assert.Equal(1, Calculated(e9, d.AddDays(1)));
                Assert.Equal(0, cal.Cal_GetCalculateNeedInfo(400, "无此人", d, d, out info, null));
            }
            finally
            {
                DaoManager.Release_DbConnection(x);
            }
        }

        [Fact]
        public void ModelOfABranchHoldsItsCheckedEmployeesUnderTheirRules()
        {
            DateTime d = Day(3, 10);
            List<AttendInfo> list;
            // Branch 400 includes its child 401's e10 and leaves out e12, who is not checked.
            Assert.Equal(0, dao.Att_GetByBrchID(new CalculateCondition { BrchID = 400, BeginDate = d, EndDate = d }, out list));
            Assert.Equal(new[] { e9, e10 }, list.Select(a => a.EmployeeID));
            Assert.Equal("乙部", list[1].BrchName);
            // automatic overtime only for whom may work overtime; the sign-in rule sets each period's check
            Assert.Equal(new[] { true, false }, list.Select(a => ((ShiftInfo)a.ListShift.Single().Shift).IsAutoOvertime));
            // 下午's PeriodBeginChk follows the sign-in rule: true for e9, false for e10.
            Assert.Equal(new[] { true, false }, list.Select(a => ((PeriodNormal)((ShiftInfo)a.ListShift.Single().Shift).ListPrdList[0][1]).PeriodBeginChk));

            // The name "员工10" narrows the branch read to e10.
            dao.Att_GetByBrchID(new CalculateCondition { BrchID = 400, EmployeeCodeOrName = "员工10", BeginDate = d, EndDate = d }, out list);
            Assert.Equal(e10, list.Single().EmployeeID);
            // An empty employee list returns 0 and leaves the out list null.
            Assert.Equal(0, dao.Att_GetByID(new CalculateCondition { EmpList = new List<long>() }, out list));
            Assert.Null(list);
        }

        [Fact]
        public void EmployeesToRecalculateAreChosenByPeriodAndShift()
        {
            ICalculatedDao cal;
            IExecuteSql x = DaoManager.GetCalculatedDao(out cal);
            try
            {
                List<long> all;
                string ids;
                // The two employees of branch 400 come first, in either order, then e10 and e11.
                // e12 is included here.
                Assert.Equal(0, cal.Cal_GetAllEmployeeIDList(out all));
                Assert.Equal(new[] { e9, e12 }, all.Take(2).OrderBy(id => id));
                Assert.Equal(new[] { e10, e11 }, all.Skip(2));
                // String overload: the same IDs, separated by commas.
                Assert.Equal(0, cal.Cal_GetAllEmployeeIDList(out ids));
                Assert.Equal(all.OrderBy(id => id), Ids(ids));

                List<long> onDay = new[] { e9, e10, e12 }.OrderBy(id => id).ToList();
                // By 下午's period ID: the three employees on the day shift.
                Assert.Equal(0, cal.Cal_GetEmployeeIDListByPrdID(new List<long> { Prd(1).PeriodID }, out ids));
                Assert.Equal(onDay, Ids(ids));
                // A null period list gives the same three.
                cal.Cal_GetEmployeeIDListByPrdID(null, out ids);
                Assert.Equal(onDay, Ids(ids));
                Assert.Equal(0, cal.Cal_GetEmployeeIDListByShift(new List<long> { day.ShiftID }, SHIFT_TYPE.NORMAL, out ids));
                Assert.Equal(onDay, Ids(ids));
                // Null shift list with the sign-in type gives e11 alone, as a bare ID with no
                // separator.
                cal.Cal_GetEmployeeIDListByShift(null, SHIFT_TYPE.SIGNIN, out ids);
                Assert.Equal(e11.ToString(), ids);
                cal.Cal_GetEmployeeIDListByShift(new List<long> { sum.ShiftID }, SHIFT_TYPE.SUM, out ids);
                Assert.Equal(e11.ToString(), ids);
                // For the type value 5 the call returns -2.
                Assert.Equal(-2, cal.Cal_GetEmployeeIDListByShift(null, (SHIFT_TYPE)5, out ids));
            }
            finally
            {
                DaoManager.Release_DbConnection(x);
            }
        }
    }
}
