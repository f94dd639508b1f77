/*
 * Tests the arrange DAO against a database shared by the "arrange" collection. The constructor
 * seeds branches, an administrator's right and five shifts only while the static shift fields are
 * still null, and each test inserts employees of its own. The helpers Arr and Mar build whole-day
 * arrangements in March 2024. Spans reads an employee's arrangements back as compact "from-to
 * name" text for comparison. The tests cover arranging over or beside existing arrangements,
 * deleting and dividing a span, reading arrangements with their shifts and employees, removing
 * them, and keeping or building a branch's shift pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types.Arrange;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// Empty subclass whose only role is to be a fixture type of its own, so xUnit creates one
    /// instance for the "arrange" collection alone.
    /// </summary>
    public class ArrangeDb : DbFixture
    {
    }

    /// <summary>
    /// Binds the name "arrange" to ArrangeDb. Every class marked [Collection("arrange")] receives
    /// the same ArrangeDb, and xUnit does not run those classes in parallel with each other.
    /// </summary>
    [CollectionDefinition("arrange")]
    public class ArrangeCollection : ICollectionFixture<ArrangeDb>
    {
    }

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, passing in the shared
    /// ArrangeDb.
    /// </summary>
    [Collection("arrange")]
    public class ArrangeDaoTests : IDisposable
    {
        // branches 300 一部 > 301 二部, 302 三部, 303 四部 (administrator 5 sees 300 only); each test has employees of its own
        // (codes numeric, so that they sort by number); shifts: two normal ones, one of rest days only (no period), a sign-in
        // one and a sum one
        private static ShiftInfo day, night, rest;
        /// <summary>
        /// Static, so the seeded shifts survive from one per-test instance to the next; the
        /// constructor uses day as its "already seeded" flag.
        /// </summary>
        private static ShiftInfoSignin signin;
        private static ShiftInfoSum sum;
        /// <summary>
        /// Used for raw SQL that sets up rows the DAO does not insert itself.
        /// </summary>
        private readonly ArrangeDb fixture;
        private readonly IArrangeDao dao;
        /// <summary>
        /// Connection handle that came with dao; Dispose releases it at the end of each test.
        /// </summary>
        private readonly IExecuteSql ex;

        public ArrangeDaoTests(ArrangeDb fixture)
        {
            this.fixture = fixture;
            // Opened before the seeding check, so every test gets a DAO, including the tests that
            // skip seeding.
            ex = DaoManager.GetArrangeDao(out dao);
            // A non-null day means an earlier instance already inserted the branches and shifts,
            // so seeding is skipped.
            if (day != null)
            {
                return;
            }
            fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (300, '一部', 0), (301, '二部', 300), (302, '三部', 0), (303, '四部', 0)",
                "INSERT INTO KQZ_ADMINBRCH (HWADMINID, BRCHID) VALUES (5, 300)");
            IShiftDao shiftDao;
            // Shift DAO on a connection of its own, released once all five shifts are added.
            IExecuteSql sx = DaoManager.GetShiftDao(out shiftDao);
            // Stores a normal period whose times carry only an hour, then returns the same object
            // so the shift can list it.
            Func<string, int, int, PeriodNormal> period = (name, from, to) =>
            {
                PeriodNormal p = new PeriodNormal { PeriodName = name, PeriodBegin = At(from), PeriodEnd = At(to), PrdStatus = OVERTIMESTATUS.FINISH };
                shiftDao.Prd_Add(p);
                return p;
            };
            // Builds a one-day cycle starting 1 March 2024 that has a single list of periods.
            Func<string, PeriodNormal[], ShiftInfo> normal = (name, prds) => new ShiftInfo
            {
                ShiftName = name, ShortName = name, ShiftType = SHIFT_TYPE.NORMAL, BeginDate = new DateTime(2024, 3, 1), Comment = "", Period = 1,
                PeriodUnit = PERIOD_UNIT.DAY, ListPrdList = new List<List<PeriodBase>> { prds.Cast<PeriodBase>().ToList() }
            };
            // The day shift has two periods (8–12 and 13–17), and
            // ArrangementsAreReadWithTheirShiftsAndEmployees reads them back in that order.
            day = normal("白班", new[] { period("上午", 8, 12), period("下午", 13, 17) });
            night = normal("夜班", new[] { period("夜", 20, 23) });
            // The rest shift has an empty period list, and
            // ArrangementsAreReadWithTheirShiftsAndEmployees expects it back empty.
            rest = normal("休息", new PeriodNormal[0]);
            signin = new ShiftInfoSignin { ShiftName = "签到", ShortName = "签", ShiftType = SHIFT_TYPE.SIGNIN, BeginTime = At(7), EndTime = At(19), Comment = "",
                ListPrd = new List<PeriodBase> { new PeriodBase { PeriodName = "签12", PeriodBegin = At(12), PeriodEnd = At(13) }, new PeriodBase { PeriodName = "签8", PeriodBegin = At(8), PeriodEnd = At(9) } } };
            sum = new ShiftInfoSum { ShiftName = "汇总", ShortName = "汇", ShiftType = SHIFT_TYPE.SUM, Comment = "按月", ListDecPrd = new List<PeriodBase>() };
            foreach (ShiftInfoBase s in new ShiftInfoBase[] { day, night, rest, signin, sum })
            {
                // Each shift must be stored with a positive result. Arrangements later refer to
                // the shifts by their ShiftID.
                Assert.True(shiftDao.Shift_Add(s) > 0);
            }
            DaoManager.Release_DbConnection(sx);
        }

        public void Dispose()
        {
            // Releases the connection opened in the constructor, once per test.
            DaoManager.Release_DbConnection(ex);
        }

        private static DateTime At(int hour)
        {
            // Only the hour matters; the date part is fixed to 1 January 2000.
            return new DateTime(2000, 1, 1, hour, 0, 0);
        }

        private static DateTime Mar(int d)
        {
            return new DateTime(2024, 3, d);
        }

        private void Employees(long brch, params long[] ids)
        {
            fixture.Sql(ids.Select(id => string.Format("INSERT INTO KQZ_EMPLOYEE (EMPLOYEEID, BRCHID, EMPLOYEECODE, EMPLOYEENAME) VALUES ({0}, {1}, '{0}', '员工{0}')", id, brch)).ToArray());
        }

        // the shift arranged from day "from" to the end of day "to" of March 2024
        private static ArrangeInfo Arr(long emp, ShiftInfoBase shift, int from, int to)
        {
            // Example: Arr(11, signin, 10, 12) runs from 10 March 00:00:00 to 12 March 23:59:59.
            // The cycle starts on the first day at period 1 and is marked default.
            return new ArrangeInfo { EmployeeID = emp, ShiftID = shift.ShiftID, ShiftType = shift.ShiftType, BeginPeriod = 1, BeginPeriodDate = Mar(from),
                ShiftBeginTime = Mar(from), ShiftEndTime = Mar(to).AddDays(1).AddSeconds(-1), IsDefault = true };
        }

        private static string Name(SHIFT_TYPE type, long id)
        {
            // Single throws unless exactly one of day, night, signin and sum matches. A SHIFT_NONE
            // type matches any normal shift with that ID. Rest is not in the array, so rest
            // arrangements cannot be named here.
            ShiftInfoBase s = new ShiftInfoBase[] { day, night, signin, sum }.Single(x => x.ShiftID == id && (x.ShiftType == type || (type == SHIFT_TYPE.SHIFT_NONE && x is ShiftInfo)));
            return s.ShiftName;
        }

        // "from-to name" for each arrangement of March, in time order (each ends at 23:59:59 of its last day)
        private string Spans(long emp)
        {
            List<ArrangeInfo> list;
            // Reads all of March and requires the DAO to return 0.
            Assert.Equal(0, dao.Arr_GetByID(emp, Mar(1), Mar(31), out list));
            // Every arrangement must cover whole days and belong to emp, so only the day numbers
            // are compared below.
            Assert.True(list.All(a => a.ShiftEndTime.TimeOfDay == new TimeSpan(23, 59, 59) && a.ShiftBeginTime.TimeOfDay == TimeSpan.Zero && a.EmployeeID == emp));
            // Example: an arrangement from 13 to 31 March of the day shift becomes "13-31 白班".
            return string.Join(",", list.Select(a => a.ShiftBeginTime.Day + "-" + a.ShiftEndTime.Day + " " + Name(a.ShiftType, a.ShiftID)));
        }

        [Fact]
        public void ShiftsAreArrangedOneOrSeveralADayInPlaceOfWhatWasThere()
        {
            Employees(300, 11, 12);
            // Arranges the whole month first, so the next arrangement has something to cut into.
            Assert.Equal(0, dao.Arr_Add(Arr(11, day, 1, 31)));
            Assert.Equal(0, dao.Arr_Add(Arr(11, signin, 10, 12)));
            Assert.Equal("1-9 白班,10-12 签到,13-31 白班", Spans(11));
            fixture.Sql("INSERT INTO kqz_addShift (EMPLOYEEID, SHIFTDATE, BEGINTIME, ENDTIME) VALUES (11, '2024-03-20', '2024-03-20 18:00', '2024-03-20 19:00'), (11, '2024-03-21', '2024-03-21 18:00', '2024-03-21 19:00')");

            // two normal shifts on the 20th: the arrangement around it is split, and the day's adjustments go
            Assert.Equal(0, dao.Arr_Add(new List<ArrangeInfo> { Arr(11, day, 20, 20), Arr(11, night, 20, 20) }));
            // Employee 12's sum span (days 5–6) lies outside the 19–21 read below, so 12
            // contributes nothing there.
            Assert.Equal(0, dao.Arr_Add(Arr(12, sum, 5, 6)));
            List<ArrangeInfo> list;
            // The expected list is the 13–19 piece, the two shifts of the 20th and the piece from
            // the 21st, all for employee 11.
            Assert.Equal(0, dao.Arr_GetByIDList(new List<long> { 12, 11 }, Mar(19), Mar(21), out list));
            Assert.Equal("11 13,11 20,11 20,11 21", string.Join(",", list.Select(a => a.EmployeeID + " " + a.ShiftBeginTime.Day)));
            Assert.Equal(new[] { "夜班", "白班" }, list.Where(a => a.ShiftBeginTime.Day == 20).Select(a => Name(a.ShiftType, a.ShiftID)).OrderBy(n => n));
            // The piece after the 20th keeps the original cycle start, default flag and begin
            // period.
            ArrangeInfo after = list.Last();
            Assert.Equal(Mar(1), after.BeginPeriodDate);
            Assert.True(after.IsDefault);
            Assert.Equal(1, after.BeginPeriod);
            dao.Arr_GetByIDList(new List<long> { 12 }, Mar(1), Mar(31), out list);
            Assert.Equal(SHIFT_TYPE.SUM, list.Single().ShiftType);
            List<PeriodBase> left;
            // Only the adjustment of the 21st remains; the one on the rearranged 20th is gone.
            dao.Adjust_GetByID(11, Mar(1), Mar(31), out left, ADJUSTSOURCE.OTHER);
            Assert.Equal(21, left.Single().PeriodBegin.Day);
        }

        [Fact]
        public void DeletedOrDividedPeriodLeavesTheDaysOutsideIt()
        {
            Employees(300, 21, 22, 23, 24);
            foreach (long emp in new long[] { 21, 22, 23, 24 })
            {
                // Each of the four employees starts with the day shift for the whole month.
                dao.Arr_Add(Arr(emp, day, 1, 31));
            }
            // Vacations on the 15th (inside the span deleted below) and the 25th (outside it).
            fixture.Sql("INSERT INTO kqz_vacation (EMPLOYEEID, SHIFTDATE, BEGINTIME, ENDTIME) VALUES (21, '2024-03-15', '2024-03-15 08:00', '2024-03-15 17:00'), (21, '2024-03-25', '2024-03-25 08:00', '2024-03-25 17:00')");

            // The span ends one second before the 21st, so days 10–20 go for employees 21 and 22
            // only.
            Assert.Equal(0, dao.Arr_Delete_Period_Arrange(new List<long> { 21, 22 }, Mar(10), Mar(21).AddSeconds(-1)));
            Assert.Equal("1-9 白班,21-31 白班", Spans(21));
            Assert.Equal("1-9 白班,21-31 白班", Spans(22));
            // Employee 24 is never named in a call, so it must stay whole.
            Assert.Equal("1-31 白班", Spans(24));
            List<PeriodBase> left;
            Assert.Equal(0, dao.Adjust_GetByID(21, Mar(1), Mar(31), out left, ADJUSTSOURCE.OTHER));
            // The vacation of the 15th went with the deleted span; only the 25th's is left.
            Assert.Equal(25, left.Single().PeriodBegin.Day);

            // Dividing keeps the shift on every day but cuts the arrangement at the span's edges.
            Assert.Equal(0, dao.Arr_Divide_Period_Arrange(new List<long> { 23 }, Mar(10), Mar(21).AddSeconds(-1)));
            Assert.Equal("1-9 白班,10-20 白班,21-31 白班", Spans(23));
            List<ArrangeInfo> list;
            dao.Arr_GetByID(23, Mar(1), Mar(31), out list);
            // All three pieces keep the cycle start of 1 March.
            Assert.True(list.All(a => a.BeginPeriodDate == Mar(1)));
            Assert.Equal("1-31 白班", Spans(24));
        }

        [Fact]
        public void ArrangementsAreReadWithTheirShiftsAndEmployees()
        {
            // Branch 301 is a child of 300, while 302 is top-level, which the branch reads below
            // rely on.
            Employees(301, 31, 3);
            Employees(302, 32, 33);
            dao.Arr_Add(Arr(31, day, 1, 10));
            dao.Arr_Add(Arr(31, signin, 11, 20));
            dao.Arr_Add(Arr(3, sum, 1, 31));
            dao.Arr_Add(Arr(33, rest, 1, 31));

            List<ArrangeShift> list;
            Assert.Equal(0, dao.Arr_GetByEmpIDlist(new List<long> { 31, 32, 3, 33 }, Mar(5), Mar(15), true, out list));
            // employee 3 before 31: codes sort by number; 32 has no arrangement and comes with no shift
            Assert.Equal("3 汇总,31 白班,31 签到,32 ,33 休息", string.Join(",", list.Select(a => a.employeeShortInfo.EmployeeCode + " " + (a.Shift == null ? "" : a.Shift.ShiftName))));
            // list[3] is employee 32, who belongs to branch 302.
            Assert.Equal("三部", list[3].employeeShortInfo.BranchName);
            Assert.Empty(Assert.IsType<ShiftInfo>(list[4].Shift).ListPrdList[0]);
            Assert.Equal("按月", list[0].Shift.Comment);
            ShiftInfo normal = Assert.IsType<ShiftInfo>(list[1].Shift);
            Assert.Equal("上午,下午", string.Join(",", normal.ListPrdList[0].OrderBy(p => p.PeriodBegin).Select(p => p.PeriodName)));
            // The sign-in periods come back ordered 8 then 12, although they were stored the other
            // way round.
            Assert.Equal("签8,签12", string.Join(",", Assert.IsType<ShiftInfoSignin>(list[2].Shift).ListPrd.Select(p => p.PeriodName)));
            Assert.Empty(Assert.IsType<ShiftInfoSum>(list[0].Shift).ListDecPrd);
            // list[2] is employee 31's sign-in arrangement. It has an ID of its own, distinct from
            // the day arrangement's ID.
            Assert.Equal(Mar(11), list[2].ShiftBeginTime);
            Assert.True(list[2].ID > 0 && list[2].ID != list[1].ID);
            Assert.Equal(0, dao.Arr_GetByEmpIDlist(new List<long> { 31, 32 }, Mar(5), Mar(15), false, out list));
            Assert.Equal(2, list.Count(a => a.employeeShortInfo.EmployeeID == 31));
            Assert.DoesNotContain(list, a => a.employeeShortInfo.EmployeeID == 32);

            // the branch and its child branch, as far as the administrator's rights reach, and by code or name
            Assert.Equal(0, dao.Arr_GetByBrchIDList(300, "", Mar(5), Mar(5), true, out list, null));
            // Other tests' employees of branch 300 may also come back, so only 3 and 31 (from
            // child 301) are picked out, in code order.
            Assert.Equal(new long[] { 3, 31 }, list.Select(a => a.employeeShortInfo.EmployeeID).Distinct().Where(id => id == 3 || id == 31));
            Assert.DoesNotContain(list, a => a.employeeShortInfo.EmployeeID == 32);
            // Administrator 5 has rights on branch 300 only, so none of the child branch 301's
            // employees come back.
            dao.Arr_GetByBrchIDList(300, "", Mar(5), Mar(5), true, out list, 5);
            Assert.DoesNotContain(list, a => a.employeeShortInfo.BrchID == 301);
            // The text matches employee 31's name. Days 5–15 cover both the day span (1–10) and
            // the sign-in span (11–20).
            dao.Arr_GetByBrchIDList(300, "员工31", Mar(5), Mar(15), false, out list, null);
            Assert.Equal("白班,签到", string.Join(",", list.Select(a => a.Shift.ShiftName)));
        }

        [Fact]
        public void ArrangementsAreRemovedByIdByEmployeeAndByShift()
        {
            Employees(302, 41, 42, 43);
            foreach (long emp in new long[] { 41, 42, 43 })
            {
                dao.Arr_Add(Arr(emp, day, 1, 10));
                dao.Arr_Add(Arr(emp, signin, 11, 20));
            }
            List<ArrangeShift> list;
            // list[0] is the day arrangement of days 1–10, since only the sign-in span is left
            // afterwards.
            dao.Arr_GetByEmpIDlist(new List<long> { 41 }, Mar(1), Mar(31), false, out list);
            Assert.Equal(0, dao.Arr_Remove(new List<long> { list[0].ID }));
            Assert.Equal("11-20 签到", Spans(41));

            // Removes only the sign-in arrangements of 42 and 43, chosen by shift ID and type.
            Assert.Equal(0, dao.Arr_Employee_RemoveByID(new List<long> { 42, 43 }, signin.ShiftID, SHIFT_TYPE.SIGNIN));
            Assert.Equal("1-10 白班", Spans(42));
            // Overload taking IDs as comma-separated text. It removes every arrangement of 41 and
            // 43 and leaves 42 alone.
            Assert.Equal(0, dao.Arr_Employee_RemoveByID("41, 43"));
            Assert.Equal("", Spans(43));
            Assert.Equal("1-10 白班", Spans(42));
        }

        [Fact]
        public void EmployeesAreArrangedOnlyByArrangementsOfTheirOwn()
        {
            Employees(302, 51);
            // Empties the arrangement table for every employee in the shared database, so the
            // first count below starts at 0.
            fixture.Sql("DELETE FROM kqz_arrange");
            // A branch pool row, even a default one, does not count as an employee's arrangement.
            Assert.Equal(0, dao.Arr_Brch_Add(new ArrangeBrch { BrchID = 302, ShiftID = day.ShiftID, ShiftType = SHIFT_TYPE.NORMAL, IsDefault = true }));
            Assert.Equal(0, dao.Arr_EmployeeIsArranged());
            dao.Arr_Add(Arr(51, day, 1, 1));
            // One single-day arrangement is enough to turn the result to 1.
            Assert.Equal(1, dao.Arr_EmployeeIsArranged());
        }

        [Fact]
        public void BranchPoolIsKeptReadAndRemoved()
        {
            Employees(302, 61);
            // Starts from an empty pool for all branches.
            Assert.Equal(0, dao.Arr_Brch_RemoveAll());
            // Three rows for branch 302, with day as default, and one sum row for branch 300.
            foreach (ArrangeBrch b in new[] { new ArrangeBrch { BrchID = 302, ShiftID = night.ShiftID, ShiftType = SHIFT_TYPE.NORMAL },
                new ArrangeBrch { BrchID = 302, ShiftID = day.ShiftID, ShiftType = SHIFT_TYPE.NORMAL, IsDefault = true },
                new ArrangeBrch { BrchID = 302, ShiftID = signin.ShiftID, ShiftType = SHIFT_TYPE.SIGNIN },
                new ArrangeBrch { BrchID = 300, ShiftID = sum.ShiftID, ShiftType = SHIFT_TYPE.SUM } })
            {
                Assert.Equal(0, dao.Arr_Brch_Add(b));
            }

            List<ArrangeBrch> rows;
            // Rows overload: only the three rows of 302 come back.
            Assert.Equal(0, dao.Arr_Brch_GetByID(302, out rows));
            Assert.Equal(3, rows.Count);
            Assert.Equal(day.ShiftID, rows.Single(r => r.IsDefault).ShiftID);
            ArrangeBrchShift pool;
            // Pool overload: gives the shifts themselves, plus IdxDefault as an index into
            // ListShift.
            Assert.Equal(0, dao.Arr_Brch_GetByID(302, out pool));
            // Ordering by the two boolean keys puts false first: 夜班 (false, false), 白班 (false,
            // true), 签到 (true, false). This fixes the expected order whatever order the DAO
            // returns.
            Assert.Equal(new[] { "夜班", "白班", "签到" }, pool.ListShift.Select(s => s.ShiftName).OrderBy(n => n == "签到").ThenBy(n => n == "白班"));
            Assert.Equal("白班", pool.ListShift[pool.IdxDefault].ShiftName);
            // The normal-only pool drops the sign-in shift, and IdxDefault still points at day.
            Assert.Equal(0, dao.Arr_GetBrchNormalShiftByID(302, out pool));
            Assert.Equal(new[] { "夜班", "白班" }, pool.ListShift.Select(s => s.ShiftName).OrderBy(n => n == "白班"));
            Assert.Equal("白班", pool.ListShift[pool.IdxDefault].ShiftName);
            List<ShiftInfoBase> shifts;
            // Employee 61 is in 302, so he gets that branch's three shifts.
            Assert.Equal(0, dao.Arr_Brch_GetByEmpList(new List<long> { 61 }, out shifts));
            Assert.Equal(3, shifts.Count);

            Assert.Equal(0, dao.Arr_Brch_Remove(rows.Single(r => r.ShiftType == SHIFT_TYPE.SIGNIN)));
            dao.Arr_Brch_GetByID(302, out rows);
            Assert.Equal(2, rows.Count);
            // Removes the rest of 302's rows; branch 300 keeps its sum row.
            Assert.Equal(0, dao.Arr_Brch_RemoveByID(302));
            dao.Arr_Brch_GetByID(302, out rows);
            Assert.Empty(rows);
            dao.Arr_Brch_GetByID(300, out rows);
            Assert.Single(rows);
            Assert.Equal(0, dao.Arr_Brch_RemoveAll());
            dao.Arr_Brch_GetByID(300, out rows);
            Assert.Empty(rows);
            // A null row throws an ApplicationException carrying the ResPub.Obj_Null message.
            Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(() => dao.Arr_Brch_Add(null)).Message);
        }

        [Fact]
        public void BranchPoolIsBuiltFromItsEmployeesArrangements()
        {
            Employees(303, 71, 72);
            dao.Arr_Brch_RemoveAll();
            // Employee 71 has two shifts on the same day; employee 72 has sign-in and day on
            // separate days.
            dao.Arr_Add(new List<ArrangeInfo> { Arr(71, day, 1, 1), Arr(71, night, 1, 1) });
            dao.Arr_Add(Arr(72, signin, 1, 1));
            dao.Arr_Add(Arr(72, day, 2, 2));
            // Builds branch 303's pool from its employees' arrangements: each of the three shifts
            // appears once, day included, though both employees have it.
            Assert.Equal(0, dao.Arr_EmployeeExchange2Brch());
            ArrangeBrchShift pool;
            dao.Arr_Brch_GetByID(303, out pool);
            Assert.Equal(new[] { "夜班", "白班", "签到" }, pool.ListShift.Select(s => s.ShiftName).OrderBy(n => n == "签到").ThenBy(n => n == "白班"));
            // The arrangements were marked default, yet the pool built from them marks no shift as
            // default.
            Assert.Equal(-1, pool.IdxDefault);
        }
    }
}
