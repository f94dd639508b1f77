/*
 * Integration tests of the shift DAO: periods (time slots), shifts of three kinds, and the
 * arrangement of shifts to employees and branches. Normal shifts hold a list of periods per day of
 * their cycle, sign-in shifts their own sign-in periods, and sum shifts their decomposition
 * periods. The helpers Period, Normal, Signin and Sum store an object through the DAO, assert a
 * positive return and hand back the object with the IDs the DAO filled in. Tests then read it back
 * through other DAO calls or count rows with fixture.Scalar. Tests share the database without
 * cleanup, so each names its objects with its own prefix and checks by ID or prefix rather than
 * assuming empty tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    public class ShiftDb : DbFixture
    {
    }

    [CollectionDefinition("shift")]
    public class ShiftCollection : ICollectionFixture<ShiftDb>
    {
    }

    [Collection("shift")]
    public class ShiftDaoTests : IDisposable
    {
        // branches 200 行政部, 201 生产部; employees 900 (200), 901 and 902 (201)
        private static bool seeded;
        private readonly ShiftDb fixture;
        private readonly IShiftDao dao;
        private readonly IExecuteSql ex;

        public ShiftDaoTests(ShiftDb fixture)
        {
            this.fixture = fixture;
            ex = DaoManager.GetShiftDao(out dao);
            if (!seeded)
            {
                seeded = true;
                // The arrangement tests point kqz_arrange rows at these branch and employee IDs.
                fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (200, '行政部', 0), (201, '生产部', 0)",
                    "INSERT INTO KQZ_EMPLOYEE (EMPLOYEEID, BRCHID, EMPLOYEECODE, EMPLOYEENAME) VALUES (900, 200, '1', '张三'), (901, 201, '2', '李四'), (902, 201, '3', '王五')");
            }
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        private static DateTime At(int hour, int minute = 0)
        {
            // All times sit on 1 January 2000. Read-backs are compared with At as whole DateTime
            // values, so they pass only when the DAO returns this same date.
            return new DateTime(2000, 1, 1, hour, minute, 0);
        }

        private PeriodNormal Period(string name, int begin, int end)
        {
            // PeriodLen is in minutes: a period from 8 to 12 gets (12 − 8) × 60 = 240, which the
            // read test expects.
            PeriodNormal prd = new PeriodNormal
            {
                PeriodName = name, PrdStatus = OVERTIMESTATUS.FINISH, PeriodBegin = At(begin), PeriodEnd = At(end),
                BeginSpanBegin = 30, BeginSpanEnd = 15, EndSpanBegin = 10, EndSpanEnd = 60, PeriodLen = (short)((end - begin) * 60),
                PeriodBeginChk = true, PeriodEndChk = false, Color = Color.FromArgb(200, 10, 20, 30)
            };
            Assert.True(dao.Prd_Add(prd) > 0);
            return prd;
        }

        private ShiftInfo Normal(string name, params PeriodNormal[][] days)
        {
            // ShortName is the name's first character, and Period is the cycle's day count with
            // one period list per day. Normal("常规甲", [am, pm], [], [pm]) gives Period 3 and three
            // day lists, the middle one empty.
            ShiftInfo shift = new ShiftInfo
            {
                ShiftName = name, ShortName = name.Substring(0, 1), ShiftType = SHIFT_TYPE.NORMAL, BeginDate = new DateTime(2024, 3, 4),
                FestaID = 2, WeekendID = 3, Comment = "常规", Span_midnight = SPANMIDNIGHT.BEGINTIME_SUB, Period = (short)days.Length,
                PeriodUnit = PERIOD_UNIT.DAY, IsAutoOvertime = true, DelayTime = 20, Absent2HalfDay = 120, Absent2Day = 240, CheckAutoOvertime = true,
                ListPrdList = days.Select(d => d.Cast<PeriodBase>().ToList()).ToList()
            };
            Assert.True(dao.Shift_Add(shift) > 0);
            return shift;
        }

        private ShiftInfoSignin Signin(string name, params int[] hours)
        {
            // Each hour h becomes a 30-minute sign-in period h:00–h:30 named "签" + h, in the order
            // the hours are given.
            ShiftInfoSignin shift = new ShiftInfoSignin
            {
                ShiftName = name, ShortName = "签", ShiftType = SHIFT_TYPE.SIGNIN, FestaID = 1, WeekendID = 1, WorkTime = 480,
                BeginTime = At(7), EndTime = At(19), Interval = 5, Span = 30, Comment = "签到",
                ListPrd = hours.Select(h => new PeriodBase { PeriodName = "签" + h, PeriodBegin = At(h), PeriodEnd = At(h, 30), Color = Color.FromArgb(-16776961) }).ToList()
            };
            Assert.True(dao.Shift_Add(shift) > 0);
            return shift;
        }

        private ShiftInfoSum Sum(string name, params int[] hours)
        {
            // Each hour h becomes a two-hour period named "段" + h. With no hours the shift has no
            // decomposition periods.
            ShiftInfoSum shift = new ShiftInfoSum
            {
                ShiftName = name, ShortName = "汇", ShiftType = SHIFT_TYPE.SUM, FestaID = 4, WeekendID = 5, OnWorkTime = 420, MaxWorkTime = 600, Comment = "汇总",
                ListDecPrd = hours.Select(h => new PeriodBase { PeriodName = "段" + h, PeriodBegin = At(h), PeriodEnd = At(h + 2) }).ToList()
            };
            Assert.True(dao.Shift_Add(shift) > 0);
            return shift;
        }

        private static string Names(IEnumerable<PeriodBase> list)
        {
            // Keeps the list's order, so it is used only where the DAO's order is fixed or is
            // itself asserted.
            return string.Join(",", list.Select(p => p.PeriodName));
        }

        // the periods of one day of a normal shift come back in no set order
        private static string Day(IEnumerable<PeriodBase> list)
        {
            return Names(list.OrderBy(p => p.PeriodBegin));
        }

        [Fact]
        public void PeriodsAreAddedAndReadByIdNameAndAll()
        {
            PeriodNormal late = Period("P读-晚班", 18, 22);
            PeriodNormal early = Period("P读-早班", 8, 12);
            // The name holds an apostrophe and a backslash, which a SQL string literal would end
            // or escape. The lookup by this name must still find the period.
            PeriodNormal quoted = Period("P读-O'Brien\\夜", 0, 6);
            Assert.NotEqual(late.PeriodID, early.PeriodID);

            PeriodNormal read;
            Assert.Equal(0, dao.Prd_GetByID(early.PeriodID, out read));
            Assert.Equal("P读-早班", read.PeriodName);
            Assert.Equal(OVERTIMESTATUS.FINISH, read.PrdStatus);
            Assert.Equal(At(8), read.PeriodBegin);
            Assert.Equal(At(12), read.PeriodEnd);
            Assert.Equal(new short[] { 30, 15, 10, 60, 240 }, new[] { read.BeginSpanBegin, read.BeginSpanEnd, read.EndSpanBegin, read.EndSpanEnd, read.PeriodLen });
            Assert.True(read.PeriodBeginChk);
            Assert.False(read.PeriodEndChk);
            // Colours are compared by ToArgb because Color equality also weighs a colour's name
            // and known-colour state, not only its ARGB value.
            Assert.Equal(Color.FromArgb(200, 10, 20, 30).ToArgb(), read.Color.ToArgb());

            Assert.Equal(0, dao.Prd_GetByName("P读-晚班", out read));
            Assert.Equal(late.PeriodID, read.PeriodID);
            Assert.Equal(0, dao.Prd_GetByName("P读-O'Brien\\夜", out read));
            Assert.Equal(quoted.PeriodID, read.PeriodID);
            // An unknown or empty name still returns 0, with the period set to null.
            Assert.Equal(0, dao.Prd_GetByName("无此时段", out read));
            Assert.Null(read);
            Assert.Equal(0, dao.Prd_GetByName("", out read));
            Assert.Null(read);

            List<PeriodNormal> all;
            Assert.Equal(0, dao.Prd_GetAll(out all));
            // The expected order is not insertion order (晚班 was added first) but the names sorted,
            // with "O" ahead of the two CJK names.
            Assert.Equal("P读-O'Brien\\夜,P读-早班,P读-晚班", Names(all.Where(p => p.PeriodName.StartsWith("P读-"))));
        }

        [Fact]
        public void PeriodIsModifiedAlone()
        {
            PeriodNormal prd = Period("P改-一", 8, 12);
            PeriodNormal other = Period("P改-二", 13, 17);
            prd.PeriodName = "P改-三";
            prd.PeriodEnd = At(11);
            prd.PrdStatus = OVERTIMESTATUS.INIT;
            prd.PeriodEndChk = true;
            // The three-argument FromArgb gives an opaque colour, so the alpha byte changes from
            // 200 to 255 as well.
            prd.Color = Color.FromArgb(1, 2, 3);
            Assert.Equal(0, dao.Prd_Modify(prd));

            PeriodNormal read;
            dao.Prd_GetByID(prd.PeriodID, out read);
            Assert.Equal("P改-三", read.PeriodName);
            Assert.Equal(At(11), read.PeriodEnd);
            Assert.Equal(OVERTIMESTATUS.INIT, read.PrdStatus);
            Assert.True(read.PeriodEndChk);
            Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), read.Color.ToArgb());
            dao.Prd_GetByID(other.PeriodID, out read);
            Assert.Equal("P改-二", read.PeriodName);
        }

        [Fact]
        public void PeriodsAreRemovedByIdThenAll()
        {
            PeriodNormal one = Period("P删-一", 8, 12);
            PeriodNormal two = Period("P删-二", 13, 17);
            Assert.Equal(0, dao.Prd_RemoveByID(one.PeriodID));
            PeriodNormal read;
            dao.Prd_GetByID(one.PeriodID, out read);
            Assert.Null(read);
            dao.Prd_GetByID(two.PeriodID, out read);
            Assert.NotNull(read);

            // This empties the whole period table, including periods other tests stored earlier.
            Assert.Equal(0, dao.Prd_RemoveAll());
            List<PeriodNormal> all;
            dao.Prd_GetAll(out all);
            Assert.Empty(all);
        }

        [Fact]
        public void PeriodFromTheShiftEditorIsAddedThenChangedInPlace()
        {
            // a period's ID outgrows a SMALLINT
            fixture.Sql("ALTER TABLE kqz_Period AUTO_INCREMENT = 40000");
            PeriodNormal prd = new PeriodNormal { PeriodName = "P编-一", PeriodBegin = At(9), PeriodEnd = At(17), PeriodLen = 480, PeriodEndChk = true, Color = Color.FromArgb(-65536) };
            // Prd_Add_ToShift both returns the new ID and writes it into prd.PeriodID.
            long id = dao.Prd_Add_ToShift(prd);
            Assert.True(id >= 40000);
            Assert.Equal(id, prd.PeriodID);
            long second = dao.Prd_Add_ToShift(new PeriodNormal { PeriodName = "P编-二", PeriodBegin = At(18), PeriodEnd = At(20) });
            Assert.NotEqual(id, second);

            PeriodNormal read;
            dao.Prd_GetByID(id, out read);
            Assert.Equal("P编-一", read.PeriodName);
            Assert.Equal(480, read.PeriodLen);
            Assert.True(read.PeriodEndChk);
            Assert.Equal(-65536, read.Color.ToArgb());

            // The unchanged row count shows Prd_Modify_ToShift updates the row in place. It
            // returns the period's existing ID rather than adding a new one.
            long before = Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_Period"));
            prd.PeriodName = "P编-三";
            prd.PeriodBegin = At(10);
            Assert.Equal(id, dao.Prd_Modify_ToShift(prd));
            Assert.Equal(before, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_Period")));
            dao.Prd_GetByID(id, out read);
            Assert.Equal("P编-三", read.PeriodName);
            Assert.Equal(At(10), read.PeriodBegin);
            dao.Prd_GetByID(second, out read);
            Assert.Equal("P编-二", read.PeriodName);
        }

        [Fact]
        public void PeriodReportsTheShiftsThatUseIt()
        {
            PeriodNormal shared = Period("P用-共", 8, 12);
            PeriodNormal own = Period("P用-独", 13, 17);
            // Shift a uses the shared period on both its days, yet it must be reported once.
            ShiftInfo a = Normal("用甲", new[] { shared }, new[] { shared, own });
            ShiftInfo b = Normal("用乙", new[] { own });

            List<ShiftInfoBase> list;
            Assert.Equal(0, dao.Prd_GetUsedShiftByID(shared.PeriodID, out list));
            ShiftInfoBase used = Assert.Single(list);
            Assert.Equal(a.ShiftID, used.ShiftID);
            Assert.Equal("用甲", used.ShiftName);
            Assert.Equal(SHIFT_TYPE.NORMAL, used.ShiftType);
            Assert.Equal(new DateTime(2024, 3, 4), used.BeginDate);
            dao.Prd_GetUsedShiftByID(own.PeriodID, out list);
            Assert.Equal(new[] { a.ShiftID, b.ShiftID }, list.Select(s => s.ShiftID).OrderBy(x => x));
        }

        [Fact]
        public void NormalShiftIsReadBackWithItsPeriodsPerDay()
        {
            PeriodNormal am = Period("N-上午", 8, 12), pm = Period("N-下午", 13, 17);
            ShiftInfo shift = Normal("常规甲", new[] { am, pm }, new PeriodNormal[0], new[] { pm });
            Normal("常规乙", new[] { pm });

            ShiftInfoBase got;
            // GetByID is told the shift type and returns the base type. For NORMAL the object is a
            // ShiftInfo.
            Assert.Equal(0, dao.Shift_GetByID(SHIFT_TYPE.NORMAL, shift.ShiftID, out got));
            ShiftInfo read = Assert.IsType<ShiftInfo>(got);
            Assert.Equal("常规甲", read.ShiftName);
            Assert.Equal("常", read.ShortName);
            Assert.Equal("常规", read.Comment);
            Assert.Equal(new DateTime(2024, 3, 4), read.BeginDate);
            Assert.Equal(new[] { 2, 3, 20, 120, 240 }, new[] { read.FestaID, read.WeekendID, read.DelayTime, read.Absent2HalfDay, read.Absent2Day });
            // IsFromOffduty and IsLeak2Absent are never set by Normal, so they must read back
            // false.
            Assert.True(read.IsAutoOvertime && read.CheckAutoOvertime && !read.IsFromOffduty && !read.IsLeak2Absent);
            Assert.Equal(SPANMIDNIGHT.BEGINTIME_SUB, read.Span_midnight);
            // The empty middle day keeps its place, so day 3's period is not moved down to day 2.
            Assert.Equal(3, read.ListPrdList.Count);
            Assert.Equal("N-上午,N-下午", Day(read.ListPrdList[0]));
            Assert.Empty(read.ListPrdList[1]);
            Assert.Equal("N-下午", Names(read.ListPrdList[2]));
            // Day entries come back as PeriodNormal, typed NORMAL, with the period's own times and
            // length.
            PeriodNormal prd = Assert.IsType<PeriodNormal>(read.ListPrdList[0].Single(p => p.PeriodID == am.PeriodID));
            Assert.Equal(PRD_TYPE.NORMAL, prd.PrdType);
            Assert.Equal(At(12), prd.PeriodEnd);
            Assert.Equal(240, prd.PeriodLen);

            ShiftInfo normal;
            // Shift_Get_Normal takes the ID before the type, the reverse of Shift_GetByID.
            dao.Shift_Get_Normal(shift.ShiftID, SHIFT_TYPE.NORMAL, out normal);
            Assert.Equal("N-下午", Names(normal.ListPrdList[2]));
            Assert.Equal(0, dao.Shift_GetByName("常规甲", out got));
            Assert.Equal(shift.ShiftID, got.ShiftID);
            Assert.Equal("N-上午,N-下午", Day(((ShiftInfo)got).ListPrdList[0]));

            // a shift of rest days only, with no period
            ShiftInfo rest = Normal("常规休", new PeriodNormal[0], new PeriodNormal[0]);
            Assert.Equal(0, dao.Shift_GetByID(SHIFT_TYPE.NORMAL, rest.ShiftID, out got));
            Assert.Equal("常规休", got.ShiftName);
            // Both days of the rest shift come back, each as an empty list.
            Assert.Equal(new[] { 0, 0 }, ((ShiftInfo)got).ListPrdList.Select(d => d.Count));

            // a shift whose only period was removed is read as one with no period, and still listed
            PeriodNormal gone = Period("N-已删", 9, 10);
            ShiftInfo orphan = Normal("常规孤", new[] { gone });
            Assert.Equal(0, dao.Prd_RemoveByID(gone.PeriodID));
            Assert.Equal(0, dao.Shift_GetByID(SHIFT_TYPE.NORMAL, orphan.ShiftID, out got));
            Assert.Equal("常规孤", got.ShiftName);
            // The day the removed period filled is still there, now empty.
            Assert.Empty(((ShiftInfo)got).ListPrdList.Single());
            List<ShiftInfoBase> all;
            Assert.Equal(0, dao.Shift_GetAll(out all));
            Assert.Contains(all, s => s.ShiftID == orphan.ShiftID);
        }

        [Fact]
        public void SigninShiftIsReadBackWithItsPeriodsInTimeOrder()
        {
            // The periods are given out of time order, 12 before 8.
            ShiftInfoSignin shift = Signin("签到甲", 12, 8);
            Signin("签到乙", 9);
            // Shift_Add gives every sign-in period its own ID and writes it back into the list.
            Assert.True(shift.ListPrd.All(p => p.PeriodID > 0));

            ShiftInfoBase got;
            Assert.Equal(0, dao.Shift_GetByID(SHIFT_TYPE.SIGNIN, shift.ShiftID, out got));
            ShiftInfoSignin read = Assert.IsType<ShiftInfoSignin>(got);
            Assert.Equal("签到甲", read.ShiftName);
            Assert.Equal("签到", read.Comment);
            Assert.Equal(new short[] { 480, 5, 30 }, new[] { read.WorkTime, read.Interval, read.Span });
            Assert.Equal(At(19), read.EndTime);
            Assert.Equal("签8,签12", Names(read.ListPrd));
            // The read list is in time order: its first entry is the 8 o'clock period, stored
            // second.
            Assert.Equal(shift.ListPrd[1].PeriodID, read.ListPrd[0].PeriodID);
            Assert.Equal(-16776961, read.ListPrd[0].Color.ToArgb());
            Assert.Equal(PRD_TYPE.SIGNIN, read.ListPrd[0].PrdType);

            Assert.Equal(0, dao.Shift_GetByName("签到甲", out got));
            Assert.Equal("签8,签12", Names(Assert.IsType<ShiftInfoSignin>(got).ListPrd));
        }

        [Fact]
        public void SumShiftIsReadBackWithOrWithoutDecompositionPeriods()
        {
            ShiftInfoSum shift = Sum("汇总甲", 8, 14);
            ShiftInfoSum bare = Sum("汇总乙");

            ShiftInfoBase got;
            Assert.Equal(0, dao.Shift_GetByID(SHIFT_TYPE.SUM, shift.ShiftID, out got));
            ShiftInfoSum read = Assert.IsType<ShiftInfoSum>(got);
            Assert.Equal("汇总甲", read.ShiftName);
            Assert.Equal("汇总", read.Comment);
            Assert.Equal(new short[] { 420, 600 }, new[] { read.OnWorkTime, read.MaxWorkTime });
            Assert.Equal(5, read.WeekendID);
            Assert.Equal("段8,段14", Names(read.ListDecPrd));
            Assert.Equal(At(16), read.ListDecPrd[1].PeriodEnd);

            ShiftInfoSum empty;
            // A sum shift with no periods reads back with an empty list, not null.
            Assert.Equal(0, dao.Shift_Get_Sum(bare.ShiftID, out empty));
            Assert.Equal("汇总乙", empty.ShiftName);
            Assert.Empty(empty.ListDecPrd);

            Assert.Equal(0, dao.Shift_GetByName("汇总甲", out got));
            Assert.Equal("汇总", got.Comment);
            Assert.Equal("段8,段14", Names(Assert.IsType<ShiftInfoSum>(got).ListDecPrd));
            Assert.Equal(0, dao.Shift_GetByName("无此班次", out got));
            // An unknown shift name returns 0 with the shift set to null.
            Assert.Null(got);
        }

        [Fact]
        public void ShiftsOfEachKindAreModifiedWithTheirPeriods()
        {
            PeriodNormal am = Period("M-上午", 8, 12), pm = Period("M-下午", 13, 17);
            ShiftInfo normal = Normal("改常规", new[] { am, pm });
            // Both shifts use am, so the check on keep shows Modify changes only the edited
            // shift's day lists.
            ShiftInfo keep = Normal("改常规留", new[] { am });
            normal.ShiftName = "改常规新";
            normal.Period = 2;
            // The two days swap their periods, and the read-back keeps this day order.
            normal.ListPrdList = new List<List<PeriodBase>> { new List<PeriodBase> { pm }, new List<PeriodBase> { am } };
            Assert.Equal(0, dao.Shift_Modify(normal));
            ShiftInfo readNormal;
            dao.Shift_Get_Normal(normal.ShiftID, SHIFT_TYPE.NORMAL, out readNormal);
            Assert.Equal("改常规新", readNormal.ShiftName);
            Assert.Equal(new[] { "M-下午", "M-上午" }, readNormal.ListPrdList.Select(Names));
            dao.Shift_Get_Normal(keep.ShiftID, SHIFT_TYPE.NORMAL, out readNormal);
            Assert.Equal("M-上午", Names(readNormal.ListPrdList[0]));

            ShiftInfoSignin signin = Signin("改签到", 8, 12);
            long oldID = signin.ListPrd[0].PeriodID;
            signin.Interval = 9;
            signin.ListPrd = new List<PeriodBase> { new PeriodBase { PeriodName = "签新", PeriodBegin = At(10), PeriodEnd = At(11) } };
            Assert.Equal(0, dao.Shift_Modify(signin));
            ShiftInfoSignin readSignin;
            dao.Shift_Get_Signin(signin.ShiftID, out readSignin);
            Assert.Equal(9, readSignin.Interval);
            Assert.Equal("签新", Names(readSignin.ListPrd));
            // The replacement period gets an ID above the old one, so Modify stores the sign-in
            // periods as new rows.
            Assert.True(readSignin.ListPrd[0].PeriodID > oldID);

            ShiftInfoSum sum = Sum("改汇总", 8);
            sum.MaxWorkTime = 700;
            sum.ListDecPrd = new List<PeriodBase> { new PeriodBase { PeriodName = "段新", PeriodBegin = At(6), PeriodEnd = At(9) } };
            Assert.Equal(0, dao.Shift_Modify(sum));
            ShiftInfoSum readSum;
            dao.Shift_Get_Sum(sum.ShiftID, out readSum);
            Assert.Equal(700, readSum.MaxWorkTime);
            Assert.Equal("段新", Names(readSum.ListDecPrd));
        }

        [Fact]
        public void RemovedShiftsTakeTheirPeriodsAndResults()
        {
            PeriodNormal am = Period("R-上午", 8, 12);
            ShiftInfo normal = Normal("删常规", new[] { am });
            ShiftInfoSignin signin = Signin("删签到", 8);
            ShiftInfoSum sum = Sum("删汇总", 8);
            // Result rows point at the normal period and the sign-in period, so removal must clear
            // results for both.
            fixture.Sql("INSERT INTO kqz_resultPeriod (RESULTATTINFOID, PeriodID) VALUES (0, " + am.PeriodID + ")",
                "INSERT INTO kqz_resultSignin (RESULTATTINFOID, PeriodSID) VALUES (0, " + signin.ListPrd[0].PeriodID + ")");

            Assert.Equal(0, dao.Shift_RemoveByID(SHIFT_TYPE.NORMAL, normal.ShiftID));
            Assert.Equal(0, dao.Shift_RemoveByID(SHIFT_TYPE.SIGNIN, signin.ShiftID));
            Assert.Equal(0, dao.Shift_RemoveByID(SHIFT_TYPE.SUM, sum.ShiftID));

            foreach (string rows in new[] { "kqz_shift WHERE ShiftID = " + normal.ShiftID, "R_Shift_Prd WHERE ShiftID = " + normal.ShiftID,
                "kqz_resultPeriod WHERE PeriodID = " + am.PeriodID, "kqz_shiftSignin WHERE ShiftSID = " + signin.ShiftID,
                "kqz_Period_signin WHERE ShiftID = " + signin.ShiftID, "kqz_resultSignin WHERE PeriodSID = " + signin.ListPrd[0].PeriodID,
                "kqz_shiftSum WHERE ShiftSumID = " + sum.ShiftID, "kqz_Sum_DecPeriod WHERE ShiftSumID = " + sum.ShiftID })
            {
                // The table name is passed as the failure message, so a failing count names the
                // table that kept rows.
                Assert.True(Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM " + rows)) == 0, rows);
            }
            PeriodNormal read;
            // The normal period itself survives: removal drops the shift's links and the results
            // pointing at it, not the period.
            dao.Prd_GetByID(am.PeriodID, out read);
            Assert.NotNull(read);
        }

        [Fact]
        public void AllShiftsAreListedEachWithItsOwnPeriods()
        {
            PeriodNormal am = Period("A-上午", 8, 12), pm = Period("A-下午", 13, 17);
            ShiftInfo one = Normal("全常规一", new[] { am, pm });
            ShiftInfo two = Normal("全常规二", new[] { pm });
            Signin("全签到一", 8, 9);
            Signin("全签到二", 10);
            Sum("全汇总一", 8);
            Sum("全汇总二");
            Normal("全常规休", new PeriodNormal[0]);

            List<ShiftInfoBase> all;
            Assert.Equal(0, dao.Shift_GetAll(out all));
            // Only this test names shifts with "全". ToDictionary throws on a repeated name, so
            // each name must occur once.
            Dictionary<string, ShiftInfoBase> byName = all.Where(s => s.ShiftName.StartsWith("全")).ToDictionary(s => s.ShiftName);
            Assert.Equal(7, byName.Count);
            Assert.Empty(((ShiftInfo)byName["全常规休"]).ListPrdList[0]);
            Assert.Equal("汇总", byName["全汇总二"].Comment);
            Assert.Equal("A-上午,A-下午", Day(((ShiftInfo)byName["全常规一"]).ListPrdList[0]));
            Assert.Equal("A-下午", Names(((ShiftInfo)byName["全常规二"]).ListPrdList[0]));
            Assert.Equal("签8,签9", Names(((ShiftInfoSignin)byName["全签到一"]).ListPrd));
            Assert.Equal("签10", Names(((ShiftInfoSignin)byName["全签到二"]).ListPrd));
            Assert.Equal("段8", Names(((ShiftInfoSum)byName["全汇总一"]).ListDecPrd));
            Assert.Empty(((ShiftInfoSum)byName["全汇总二"]).ListDecPrd);

            List<ShiftInfoBase> normals;
            Assert.Equal(0, dao.Shift_GetAllNormal(out normals));
            // GetAllNormal returns only normal shifts, each with its day lists filled.
            Assert.True(normals.All(s => s is ShiftInfo));
            Assert.Contains(normals, s => s.ShiftID == one.ShiftID && ((ShiftInfo)s).ListPrdList[0].Count == 2);
            Assert.Contains(normals, s => s.ShiftID == two.ShiftID);
            Assert.DoesNotContain(normals, s => s.ShiftName == "全签到一");
        }

        [Fact]
        public void ArrangedShiftIsInUseByItsEmployeesAndBranches()
        {
            PeriodNormal am = Period("U-上午", 8, 12);
            ShiftInfo normal = Normal("用常规", new[] { am });
            ShiftInfoSignin signin = Signin("用签到", 8);
            bool inUse;
            Assert.Equal(0, dao.Shift_IsUse(SHIFT_TYPE.NORMAL, normal.ShiftID, out inUse));
            Assert.False(inUse);

            // normal shifts are arranged as -1 or 0; employee 901 has the sign-in shift whose ID may equal the normal one's
            fixture.Sql("INSERT INTO kqz_arrange (EMPLOYEEID, IS4BRCH, SHIFTTYPE, BEGINPERIOD, SHIFTID) VALUES " +
                string.Format("(900, 0, -1, 0, {0}), (902, 0, 0, 0, {0}), (901, 0, 1, 0, {1}), (201, 1, 0, 0, {0}), (200, 2, 0, 0, {0}), (201, 1, 1, 0, {1})", normal.ShiftID, signin.ShiftID));
            Assert.Equal(0, dao.Shift_IsUse(SHIFT_TYPE.NORMAL, normal.ShiftID, out inUse));
            Assert.True(inUse);
            // The same ID asked for as a sum shift is not in use, so the type is part of the
            // match.
            Assert.Equal(0, dao.Shift_IsUse(SHIFT_TYPE.SUM, normal.ShiftID, out inUse));
            Assert.False(inUse);

            List<EmployeeInfo> employees;
            Assert.Equal(0, dao.Shift_GetUsedEmployeeByID(SHIFT_TYPE.NORMAL, normal.ShiftID, out employees));
            Assert.Equal(new long[] { 900, 902 }, employees.Select(e => e.EmployeeID).OrderBy(x => x));
            EmployeeInfo wang = employees.Single(e => e.EmployeeID == 902);
            Assert.Equal("王五", wang.EmployeeName);
            Assert.Equal("3", wang.EmployeeCode);
            Assert.Equal(201, wang.BrchID);
            dao.Shift_GetUsedEmployeeByID(SHIFT_TYPE.SIGNIN, signin.ShiftID, out employees);
            Assert.Equal(901, Assert.Single(employees).EmployeeID);

            List<BranchInfo> branches;
            Assert.Equal(0, dao.Shift_GetUsedBrchByID(SHIFT_TYPE.NORMAL, normal.ShiftID, out branches));
            Assert.Equal("行政部,生产部", string.Join(",", branches.OrderBy(b => b.BrchID).Select(b => b.BrchName)));

            List<long> ids;
            // In branch 201 only 902 has the normal shift; 901 there is arranged the sign-in
            // shift.
            Assert.Equal(0, dao.Shift_GetEmployeeByBrchAndShift(201, normal.ShiftID, SHIFT_TYPE.NORMAL, out ids));
            Assert.Equal(902, Assert.Single(ids));
            dao.Shift_GetEmployeeByBrchAndShift(200, normal.ShiftID, SHIFT_TYPE.NORMAL, out ids);
            Assert.Equal(900, Assert.Single(ids));
            dao.Shift_GetEmployeeByBrchAndShift(201, signin.ShiftID, SHIFT_TYPE.SIGNIN, out ids);
            Assert.Equal(901, Assert.Single(ids));
        }

        [Fact]
        public void ShiftArrangementsAreRemovedByShiftAndType()
        {
            // shift IDs of their own: no other test arranges them
            long id = 7001;
            // Two arrangement rows are written for each shift type: -1 and 0 as normal, 1 as
            // sign-in, 2 as sum. One more row uses ID 8001.
            fixture.Sql("INSERT INTO kqz_arrange (EMPLOYEEID, IS4BRCH, SHIFTTYPE, BEGINPERIOD, SHIFTID) VALUES " +
                string.Format("(900, 0, -1, 0, {0}), (901, 0, 0, 0, {0}), (201, 1, 0, 0, {0}), (902, 0, 1, 0, {0}), (900, 0, 2, 0, {0}), (902, 0, 0, 0, {1})", id, id + 1000));

            Assert.Equal(0, dao.Shift_RemoveArrangeByID(SHIFT_TYPE.NORMAL, id));
            // Removing as NORMAL deletes the rows of types -1 and 0, the branch row included. That
            // leaves the types 1 and 2 rows of 7001, and 8001's row untouched.
            Assert.Equal(2, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_arrange WHERE SHIFTID = " + id)));
            Assert.Equal(1, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_arrange WHERE SHIFTID = " + (id + 1000))));
            Assert.Equal(0, dao.Shift_RemoveArrangeByID(SHIFT_TYPE.SIGNIN, id));
            // SIGNIN removes type 1, leaving the type 2 row, which SUM then removes.
            Assert.Equal(1, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_arrange WHERE SHIFTTYPE = 2 AND SHIFTID = " + id)));
            Assert.Equal(0, dao.Shift_RemoveArrangeByID(SHIFT_TYPE.SUM, id));
            Assert.Equal(0, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM kqz_arrange WHERE SHIFTID = " + id)));
        }

        [Fact]
        public void NullObjectsAreRefused()
        {
            // Each call, given null, must throw ApplicationException with ResPub.Obj_Null as its
            // message.
            Action<Action> refused = job => Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(job).Message);
            refused(() => dao.Prd_Add(null));
            refused(() => dao.Prd_Add_ToShift(null));
            refused(() => dao.Prd_Modify(null));
            refused(() => dao.Prd_Modify_ToShift(null));
            refused(() => dao.Shift_Add(null));
            refused(() => dao.Shift_Modify(null));
        }
    }
}
