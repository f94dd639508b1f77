/*
 * Checks the employee DAO on the shared "db" database: lookups by ID, by branch (including child
 * branches and an administrator's branch grants), by code or name, and branch lookups. The
 * constructor seeds branches, a branch grant and four employees only once per run, guarded by the
 * static ids map. Each instance still takes its own DAO connection and hands it back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// The "db" collection shares a single DbFixture database with every other class in that
    /// collection.
    /// </summary>
    [Collection("db")]
    public class EmployeeDaoTests : IDisposable
    {
        // branches: 100 公司 > 101 生产部 > 102 一车间; 110 销售部 beside them. Administrator 7 may see 100 and 101.
        private static readonly Dictionary<string, long> ids = new Dictionary<string, long>();
        private readonly IEmployeeDao dao;
        private readonly IExecuteSql ex;

        public EmployeeDaoTests(DbFixture fixture)
        {
            // The connection is taken before the early return, so Dispose has something to release
            // on every instance.
            ex = DaoManager.GetEmployeeDao(out dao);
            lock (ids)
            {
                if (ids.Count > 0)
                {
                    return;
                }
                // PARENTID 0 marks a top-level branch; 102 sits under 101, which sits under 100.
                fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (100, '公司', 0), (101, '生产部', 100), (102, '一车间', 101), (110, '销售部', 0)",
                    "INSERT INTO KQZ_ADMINBRCH (HWADMINID, BRCHID) VALUES (7, 100), (7, 101)");
                // Codes are added out of order ("9", "10", "8", "11"), so the order assertions
                // below really test sorting.
                foreach (var e in new[] { Tuple.Create("9", "张三", 102L), Tuple.Create("10", "李四", 101L), Tuple.Create("8", "王五", 100L), Tuple.Create("11", "张小明", 110L) })
                {
                    EmployeeInfo employee = new EmployeeInfo { EmployeeCode = e.Item1, EmployeeName = e.Item2, BrchID = e.Item3, IsCheck = true, OnRule = SIGNIN_RULE.Check };
                    Assert.Equal(0, dao.Employee_Add(employee));
                    Assert.True(employee.EmployeeID > 0);
                    ids[e.Item1] = employee.EmployeeID;
                }
            }
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        private static string Codes(IEnumerable<EmployeeShortInfo> list)
        {
            return string.Join(",", list.Select(e => e.EmployeeCode));
        }

        [Fact]
        public void EmployeesAddedAtOnceEachGetTheirOwnID()
        {
            // two clients add employees at the same time, each on its own connection
            System.Threading.Tasks.Parallel.For(0, 2, client =>
            {
                IEmployeeDao other;
                IExecuteSql x = DaoManager.GetEmployeeDao(out other);
                for (int i = 0; i < 100; i++)
                {
                    EmployeeInfo employee = new EmployeeInfo { EmployeeCode = (5000 + client * 100 + i).ToString(), BrchID = 110 };
                    other.Employee_Add(employee);
                    List<EmployeeInfo> list;
                    other.Employee_GetByID(new List<long> { employee.EmployeeID }, out list);
                    Assert.Equal(employee.EmployeeCode, list.Single().EmployeeCode);
                }
                DaoManager.Release_DbConnection(x);
            });
        }

        [Fact]
        public void EmployeesByIdComeBackInCodeOrder()
        {
            List<EmployeeInfo> list;
            // The IDs are asked for as 10, 9 but come back sorted by code numerically: "9,10", not
            // string order.
            Assert.Equal(0, dao.Employee_GetByID(new List<long> { ids["10"], ids["9"] }, out list));
            Assert.Equal("9,10", Codes(list));
            Assert.Equal("张三", list[0].EmployeeName);
            Assert.Equal("一车间", list[0].BranchName);
            Assert.True(list[0].IsCheck);
            Assert.Equal(SIGNIN_RULE.Check, list[0].OnRule);

            List<EmployeeShortInfo> shortList;
            dao.EmployeeShort_GetByListID(new List<long> { ids["8"] }, out shortList);
            Assert.Equal("王五", shortList.Single().EmployeeName);
            dao.EmployeeShort_GetByListID(new List<long>(), out shortList);
            // An empty ID list returns every employee; only the seeded IDs are checked, because
            // the parallel test may or may not have run first.
            Assert.True(ids.Values.All(id => shortList.Any(e => e.EmployeeID == id)));
        }

        [Fact]
        public void BranchEmployeesIncludeChildBranchesWithinTheAdministratorsRights()
        {
            List<EmployeeInfo> list;
            // With the child-branch flag set, branch 100 yields 8 (100), 10 (101) and 9 (102),
            // sorted as "8,9,10".
            dao.Employee_GetByBrchID(100, true, false, false, out list, null);
            Assert.Equal("8,9,10", Codes(list));
            dao.Employee_GetByBrchID(100, false, false, false, out list, null);
            Assert.Equal("8", Codes(list));
            // Administrator 7 is granted only 100 and 101, so 9 in branch 102 drops out and "8,10"
            // is left.
            dao.Employee_GetByBrchID(100, true, false, false, out list, 7);
            Assert.Equal("8,10", Codes(list));
            dao.Employee_GetByBrchID(101, false, false, false, out list, 7);
            Assert.Equal("10", Codes(list));
            // Branch 110 is not granted to administrator 7, so the list is empty.
            dao.Employee_GetByBrchID(110, false, false, false, out list, 7);
            Assert.Empty(list);

            List<long> brchIDs = new List<long>();
            // The descendants are collected into the ref list without 100 itself; their order is
            // not relied on, so the list is sorted before comparing.
            dao.Brch_GetChildBrchID(100, ref brchIDs, false, null);
            Assert.Equal(new List<long> { 101, 102 }, brchIDs.OrderBy(id => id).ToList());
        }

        [Fact]
        public void EmployeesByCodeOrNameWithinTheBranch()
        {
            List<EmployeeInfo> list;
            // The search covers branch 100 and its descendants: code "10" lives in 101 and is
            // still found.
            dao.Employee_GetByStr("10", out list, 100, null);
            Assert.Equal("10", Codes(list));
            // 张小明 matches "张" but sits in 110, outside 100's tree, so only 9 remains.
            dao.Employee_GetByStr("张", out list, 100, null);
            Assert.Equal("9", Codes(list));
            dao.Employee_GetByStr("张", out list, 110, null);
            Assert.Equal("11", Codes(list));
        }

        [Fact]
        public void BranchesById()
        {
            // The expected order is 101 before 110, following branch ID rather than the order of
            // the list passed in.
            List<BranchInfo> list = dao.GetBranchInfoList_ByBranchIDList(new List<long> { 110, 101 });
            Assert.Equal("生产部,销售部", string.Join(",", list.Select(b => b.BrchName)));
        }
    }
}
