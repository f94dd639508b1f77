/*
 * Integration tests for the report DAO, run on the "report" collection's fixture. The first
 * constructor creates branch 700, initialises the attendance rules through the rule DAO, adds two
 * employees through the employee DAO and records a leave for the first; the static ids double as
 * the flag that this seeding is done. Each instance takes a report DAO and executor, which Dispose
 * releases. The tests check GetAbnormal's rows over a three-day range and for a name that matches
 * nobody, and GetReportData over shift results written through the attendance DAO.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    public class ReportDb : DbFixture
    {
    }

    [CollectionDefinition("report")]
    public class ReportCollection : ICollectionFixture<ReportDb>
    {
    }

    /// <summary>
    /// Branch 700 报表部 with employees 71 甲 and 72 乙, under the Chinese default rule (Saturday and Sunday off).
    /// </summary>
    [Collection("report")]
    public class ReportDaoTests : IDisposable
    {
        /// <summary>
        /// These stay zero until seeding, then hold the ids that Employee_Add set on the added
        /// objects, which the tests use to match rows.
        /// </summary>
        private static long e71, e72;
        private readonly IReportDao dao;
        private readonly IExecuteSql ex;

        public ReportDaoTests(ReportDb fixture)
        {
            if (e71 == 0)
            {
                fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (700, '报表部', 0)");
                IRuleDao ruleDao;
                // Each DAO comes with its own executor, which is released before the next DAO is
                // taken.
                IExecuteSql x = DaoManager.GetRuleDao(out ruleDao);
                ruleDao.AttRule_Init();
                DaoManager.Release_DbConnection(x);
                IEmployeeDao empDao;
                x = DaoManager.GetEmployeeDao(out empDao);
                EmployeeInfo a = new EmployeeInfo { BrchID = 700, EmployeeCode = "71", EmployeeName = "甲" }, b = new EmployeeInfo { BrchID = 700, EmployeeCode = "72", EmployeeName = "乙" };
                empDao.Employee_Add(a);
                empDao.Employee_Add(b);
                DaoManager.Release_DbConnection(x);
                e71 = a.EmployeeID;
                e72 = b.EmployeeID;
                // 甲 is on leave Friday afternoon
                fixture.Sql(string.Format("INSERT INTO kqz_vacation (EMPLOYEEID, VACATIONTYPE, PRDSTATUS, SHIFTDATE, BEGINTIME, ENDTIME, PRDLEN, REASON)"
                    + " VALUES ({0}, 1, 1, '2024-05-31', '2024-05-31 13:00', '2024-05-31 17:00', 240, '事')", e71));
            }
            ex = DaoManager.GetReportDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// Every GetAbnormal call uses branch 700 and the Friday-to-Sunday range, and only the
        /// code-or-name filter changes.
        /// </summary>
        private static CalculateCondition Condition(string codeOrName)
        {
            return new CalculateCondition { BrchID = 700, EmployeeCodeOrName = codeOrName, BeginDate = new DateTime(2024, 5, 31), EndDate = new DateTime(2024, 6, 2) };
        }

        [Fact]
        public void ExceptionsAreTheAdjustmentsAndTheOffDayPunchesWithoutOne()
        {
            DateTime friday = new DateTime(2024, 5, 31), sunday = new DateTime(2024, 6, 2);
            // Both employees punch in and out on Friday, and only 72 also punches on Sunday; those
            // two ids are kept to match the row's begin and end ids.
            DbFixture.Punch("71", friday.AddHours(8));
            DbFixture.Punch("71", friday.AddHours(17));
            DbFixture.Punch("72", friday.AddHours(8));
            DbFixture.Punch("72", friday.AddHours(17));
            long begin = DbFixture.Punch("72", sunday.AddHours(9)), end = DbFixture.Punch("72", sunday.AddHours(18));

            DataTable dt;
            dao.GetAbnormal(Condition(""), out dt);
            // Two rows are expected, 71's leave and 72's Sunday pair, so the ordinary Friday
            // punches give none.
            Assert.Equal(2, dt.Rows.Count);
            DataRow leave = dt.Rows.Cast<DataRow>().Single(r => Convert.ToInt64(r["SYSTEM_EMPLOYEEID"]) == e71);
            // The leave row carries type 7, its reason and a new begin time of 13:00, which is
            // when the leave starts.
            Assert.Equal(7, Convert.ToInt32(leave["PRDTYPE"]));
            Assert.Equal("事", leave["REASON"]);
            Assert.Equal(friday.AddHours(13), Convert.ToDateTime(leave["NEWBEGINTIME"]));
            Assert.Equal("报表部", leave["BRCHNAME"]);
            // the last day of the range: 乙's Sunday punches, with no adjustment
            DataRow pair = dt.Rows.Cast<DataRow>().Single(r => Convert.ToInt64(r["SYSTEM_EMPLOYEEID"]) == e72);
            Assert.Equal(8, Convert.ToInt32(pair["PRDTYPE"]));
            Assert.Equal(0, Convert.ToInt32(pair["ISVALID"]));
            Assert.Equal(sunday.AddHours(18), Convert.ToDateTime(pair["NEWENDTIME"]));
            Assert.Equal(begin, Convert.ToInt64(pair["SYSTEM_BEGINID"]));
            Assert.Equal(end, Convert.ToInt64(pair["SYSTEM_ENDID"]));

            // Filtering by name keeps only 71's row.
            dao.GetAbnormal(Condition("甲"), out dt);
            Assert.Equal(new[] { e71 }, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["SYSTEM_EMPLOYEEID"])));
        }

        [Fact]
        public void ConditionMatchingNoEmployeeGivesNoRows()
        {
            DataTable dt;
            dao.GetAbnormal(Condition("无此人"), out dt);
            // A filter that matches nobody may give a null table or an empty one, and the test
            // accepts both.
            Assert.True(dt == null || dt.Rows.Count == 0);
        }

        [Fact]
        public void PeriodReportHasEachEmployeesDaysUpToTheLastOne()
        {
            IAttDao attDao;
            IExecuteSql x = DaoManager.GetAttDao(out attDao);
            ShiftInfo shift = new ShiftInfo { ShiftID = 1, ShiftType = SHIFT_TYPE.NORMAL };
            List<ShiftResult> results = new List<ShiftResult>();
            // Four days of results for both employees, with work length 400 plus the day number
            // and a late length of 5 for 71 only, so each report row can be told apart.
            for (int d = 1; d <= 4; d++)
            {
                foreach (long e in new[] { e71, e72 })
                {
                    results.Add(new ShiftResultNormal { EmployeeID = e, ShiftDate = new DateTime(2024, 7, d), Shift = shift, IsShouldAtt = true,
                        RestPeriods = new List<PeriodRest>(), WorkPeriods = new List<PeriodResultBase> { new PeriodResultWork { Period = new PeriodNormal { PeriodID = 1 },
                            BeginRcd = new RcdRet(), EndRcd = new RcdRet(), WorkTimeLen = (short)(400 + d), LateTimeLen = (short)(e == e71 ? 5 : 0) } } });
                }
            }
            Assert.Equal(0, attDao.Att_UpdateShiftResult(results));
            DaoManager.Release_DbConnection(x);

            DataTable dt;
            // The report asks for days 2 and 3 only. The expected strings show days 1 and 4 left
            // out and one row per employee per day, compared after sorting as text.
            dao.GetReportData(new CalculateCondition { StrCondition = e71 + "," + e72, BeginDate = new DateTime(2024, 7, 2), EndDate = new DateTime(2024, 7, 3) }, out dt);
            Assert.Equal(new[] { "71 02 402 5", "71 03 403 5", "72 02 402 0", "72 03 403 0" }, dt.Rows.Cast<DataRow>()
                .Select(r => string.Format("{0} {1:dd} {2} {3}", r["EMPLOYEECODE"], Convert.ToDateTime(r["DAYDATE"]), r["WORKTIME"], r["LATETIME"])).OrderBy(s => s));
        }
    }
}
