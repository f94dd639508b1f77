/*
 * Integration tests for the punch-record DAO that DaoManager.GetRcdDao returns, run on the "rcd"
 * collection's fixture. The first constructor seeds branches, an administrator's branch rights and
 * five employees, guarded by a static flag so later test instances reuse those rows. Each instance
 * then takes a DAO with its executor, and Dispose hands the executor back through
 * Release_DbConnection. Tests add punches through Add, read them back through Get, and then check
 * the list insert, queries by condition and for calculation, photo status, removal with undo, and
 * the default-shift variants of the add methods.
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
    /// <summary>
    /// The empty subclass gives this collection a fixture instance of its own, apart from the other
    /// test collections.
    /// </summary>
    public class RcdDb : DbFixture
    {
    }

    [CollectionDefinition("rcd")]
    public class RcdCollection : ICollectionFixture<RcdDb>
    {
    }

    /// <summary>
    /// Branches 200 总部 > 201 车间, 210 门店; administrator 5 may see 200 and 201.
    /// Employees 2001 "501" 张一 (200), 2002 "502" 李二 (201), 2003 "503" 王三 (210), 2004 "504" 赵四 (200, never punches),
    /// 2005 "505" in the recycle branch. Each test punches in its own month.
    /// </summary>
    [Collection("rcd")]
    public class RcdDaoTests : IDisposable
    {
        /// <summary>
        /// The flag is static because xUnit builds a new RcdDaoTests for every test, and without it
        /// the seed inserts would repeat.
        /// </summary>
        private static bool seeded;
        /// <summary>
        /// AdminID 9 is the user the tests expect to find recorded as ModifyUser on a manual punch
        /// and as OPEMPLOYEE on a card operation.
        /// </summary>
        private static readonly AdminInfo admin = new AdminInfo { AdminID = 9 };
        private readonly RcdDb fixture;
        private readonly IRcdDao dao;
        private readonly IExecuteSql ex;

        public RcdDaoTests(RcdDb fixture)
        {
            this.fixture = fixture;
            if (!seeded)
            {
                fixture.Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (200, '总部', 0), (201, '车间', 200), (210, '门店', 0)",
                    "INSERT INTO KQZ_ADMINBRCH (HWADMINID, BRCHID) VALUES (5, 200), (5, 201)",
                    "INSERT INTO KQZ_EMPLOYEE (EMPLOYEEID, BRCHID, EMPLOYEECODE, REALEMPLOYEECODE, EMPLOYEENAME) VALUES (2001, 200, '501', '501', '张一'),"
                    + " (2002, 201, '502', '502', '李二'), (2003, 210, '503', '503', '王三'), (2004, 200, '504', '504', '赵四'), (2005, 2, '505', '505', '旧五')");
                seeded = true;
            }
            ex = DaoManager.GetRcdDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// Adds a device punch (false as the second argument) and asserts that it was new. Calling
        /// it twice with the same code and time would therefore fail.
        /// </summary>
        private long Add(string code, DateTime time)
        {
            bool isNew;
            long id = dao.Rcd_Add(new RcdInfo { EmployeeCode = code, RcdTime = time, DevID = 1 }, false, admin, out isNew);
            Assert.True(isNew);
            return id;
        }

        /// <summary>
        /// Asserts return code 0. For a removed punch the tests still expect 0, together with an
        /// RcdInfo whose RcdID is 0.
        /// </summary>
        private RcdInfo Get(long id, bool withImg = false)
        {
            RcdInfo rcd;
            Assert.Equal(0, dao.Rcd_GetByID(id, withImg, out rcd));
            return rcd;
        }

        [Fact]
        public void PunchTypedInByHandIsSavedOnceAndReadBack()
        {
            RcdInfo rcd = new RcdInfo { EmployeeCode = "501", EmployeeName = "张一", DevID = 3, RcdTime = new DateTime(2024, 1, 8, 8, 59, 30), RcdType = (RCD_TYPE)1, From_check = 2 };
            bool isNew;
            long id = dao.Rcd_Add(rcd, true, admin, out isNew);
            Assert.True(isNew);
            Assert.True(id > 0);

            // Adding the same employee and time again returns 0 instead of an id and sets isNew to
            // false, and the COUNT below shows that only one row exists.
            Assert.Equal(0, dao.Rcd_Add(rcd, false, admin, out isNew));
            Assert.False(isNew);
            Assert.Equal(1L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_CARD WHERE EMPLOYEEID = 2001 AND CARDTIME = '2024-01-08 08:59:30'")));

            RcdInfo back = Get(id);
            Assert.Equal(id, back.RcdID);
            Assert.Equal(2001, back.EmployeeID);
            Assert.Equal("501", back.EmployeeCode);
            Assert.Equal("总部", back.BrchName);
            Assert.Equal(rcd.RcdTime, back.RcdTime);
            Assert.Equal((RCD_TYPE)1, back.RcdType);
            Assert.Equal(3, back.DevID);
            Assert.Equal(2, back.From_check);
            Assert.Equal(IMG_STATUS.NONE, back.ImgStatus);
            // The manual add (true as the second argument) is expected to mark the record with
            // modify type 1 and the admin id 9.
            Assert.Equal((RCD_MODIFY_TYPE)1, back.ModifyType);
            Assert.Equal(9, back.ModifyUser);

            // a code that is not a number never reaches the database
            Assert.Equal(-1, dao.Rcd_Add(new RcdInfo { EmployeeCode = "5O1", RcdTime = rcd.RcdTime }, true, admin, out isNew));
            Assert.False(isNew);
            Assert.Null(fixture.Scalar("SELECT EMPLOYEEID FROM KQZ_EMPLOYEE WHERE EMPLOYEECODE = '5O1'"));
        }

        [Fact]
        public void DevicePunchesAreSavedAsAListWithoutTheOldOnes()
        {
            DateTime t0 = new DateTime(2024, 2, 1, 8, 0, 0), t1 = t0.AddHours(9);
            long old = Add("502", t0);
            List<RcdInfo> list = new List<RcdInfo>
            {
                new RcdInfo { EmployeeCode = "502", RcdTime = t0 },
                new RcdInfo { EmployeeCode = "502", RcdTime = t1, ImageData = new byte[] { 1, 2, 3 } },
                new RcdInfo { EmployeeCode = "503", RcdTime = t1 },
                new RcdInfo { EmployeeCode = "505", EmployeeName = "新五", RcdTime = t1 },
                new RcdInfo { EmployeeCode = "X1", RcdTime = t1 },
            };
            // Rcd_AddList takes the list by ref and rewrites it: the repeat of the earlier 502
            // punch and the code X1, which no employee has, are dropped, leaving 502, 503 and 505
            // in order with fresh ids.
            Assert.Equal(0, dao.Rcd_AddList(ref list));

            Assert.Equal("502,503,505", string.Join(",", list.Select(r => r.EmployeeCode)));
            // Every id is above the one Add returned, so the rows were newly written and the
            // earlier punch was not handed back.
            Assert.True(list.All(r => r.RcdID > old));
            Assert.Equal(3, list.Select(r => r.RcdID).Distinct().Count());

            // Only the punch that carried ImageData gets a photo (ImgID above 0). Reading the 503
            // punch with images still gives null ImageData.
            RcdInfo withPhoto = Get(list[0].RcdID, true);
            Assert.Equal(new byte[] { 1, 2, 3 }, withPhoto.ImageData);
            Assert.True(withPhoto.ImgID > 0);
            RcdInfo noPhoto = Get(list[1].RcdID, true);
            Assert.Equal(list[1].RcdID, noPhoto.RcdID);
            Assert.Equal("王三", noPhoto.EmployeeName);
            Assert.Null(noPhoto.ImageData);

            // the code's only employee is in the recycle branch: the punch makes a new one in the unclassed branch
            RcdInfo newcomer = Get(list[2].RcdID);
            Assert.Equal(BranchInfo.UNCLASSED_ID, newcomer.BrchID);
            Assert.Equal("新五", newcomer.EmployeeName);
            // The new employee's id differs from 2005, so the employee in the recycle branch is
            // not reused.
            Assert.NotEqual(2005, newcomer.EmployeeID);
        }

        [Fact]
        public void PunchesByConditionKeepToTimeBranchEmployeeAndRights()
        {
            DateTime day = new DateTime(2024, 3, 1);
            // Punches at 08:00 and 18:00 of the day, one at noon with a photo, one exactly at the
            // next midnight and one a second before the day, then one each for 502 and 503. The
            // last three fall outside the expected results by time or by branch.
            long a = Add("501", day.AddHours(8)), b = Add("501", day.AddHours(18));
            bool isNew;
            long h = dao.Rcd_Add(new RcdInfo { EmployeeCode = "501", RcdTime = day.AddHours(12), ImgID = 1, ImageData = new byte[] { 9 } }, true, admin, out isNew);
            Add("501", day.AddDays(1));
            Add("501", day.AddSeconds(-1));
            long c = Add("502", day.AddHours(9));
            Add("503", day.AddHours(10));
            // EndTime is the day's last second, so the midnight punch is left out. ImgStatus -1
            // takes punches with and without a photo, and BrchID 200 takes in child branch 201
            // (employee 502) but not branch 210.
            RcdQueryCondition cond = new RcdQueryCondition { BeginTime = day, EndTime = day.AddDays(1).AddSeconds(-1), ImgStatus = -1, BrchID = 200 };
            List<RcdInfo> list;

            Assert.Equal(0, dao.Rcd_GetByCondition(cond, out list, false, null));
            // Results come ordered by employee and then by time: a (08:00), h (12:00) and b
            // (18:00) for 501, then c for 502.
            Assert.Equal(new[] { a, h, b, c }, list.Select(r => r.RcdID));
            Assert.Equal(day.AddHours(18), list[2].RcdTime);
            Assert.Equal("501", list[2].EmployeeCode);
            Assert.Equal("总部", list[2].BrchName);
            Assert.Equal(new byte[] { 9 }, list[1].ImageData);

            // With the third argument true, an employee in range who has no punch also appears,
            // with RcdID 0; this is how 504 shows up last.
            dao.Rcd_GetByCondition(cond, out list, true, null);
            Assert.Equal("501:" + a + ",501:" + h + ",501:" + b + ",502:" + c + ",504:0", string.Join(",", list.Select(r => r.EmployeeCode + ":" + r.RcdID)));

            // Filtering on IMG_STATUS.HAD leaves only the noon punch that was saved with
            // ImageData.
            cond.ImgStatus = (short)IMG_STATUS.HAD;
            dao.Rcd_GetByCondition(cond, out list, false, null);
            Assert.Equal(new[] { h }, list.Select(r => r.RcdID));

            // Status 3, branch 201 and the name fragment together narrow the result to the single
            // 502 punch.
            cond.ImgStatus = 3;
            cond.BrchID = 201;
            cond.EmployeeStr = "李";
            dao.Rcd_GetByCondition(cond, out list, false, null);
            Assert.Equal(new[] { c }, list.Select(r => r.RcdID));

            // With branch 0 and administrator 5 as the last argument, results keep to that
            // administrator's branches 200 and 201, so 503 in branch 210 drops out.
            cond.BrchID = 0;
            cond.EmployeeStr = null;
            dao.Rcd_GetByCondition(cond, out list, false, 5);
            Assert.Equal("501,501,501,502", string.Join(",", list.Select(r => r.EmployeeCode)));
        }

        [Fact]
        public void CalculationReadsPunchesAroundItsDaysAndPhotoCheckFiltersThem()
        {
            DateTime begin = new DateTime(2024, 4, 10);
            // With EndDate one day after BeginDate, the read takes a (an hour before BeginDate)
            // through c (a second before two days past EndDate). It leaves out the punch a second
            // before the day preceding BeginDate and the one exactly two days past EndDate.
            Add("501", begin.AddDays(-1).AddSeconds(-1));
            long a = Add("501", begin.AddHours(-1)), b = Add("501", begin.AddHours(8)), c = Add("501", begin.AddDays(3).AddSeconds(-1));
            Add("501", begin.AddDays(3));
            long d = Add("502", begin.AddHours(9));
            // StrCondition lists employee ids. 2003 has no punch in the window and so gets no key
            // in the dictionary.
            CalculateCondition cond = new CalculateCondition { StrCondition = "2001,2002,2003", BeginDate = begin, EndDate = begin.AddDays(1) };
            Dictionary<long, List<RcdRet>> dict;

            Assert.Equal(0, dao.Rcd_GetByEmpIdAndTime(cond, RCD_ISVALIDATE.NOT_CAL, out dict));
            Assert.Equal(new long[] { 2001, 2002 }, dict.Keys.OrderBy(k => k));
            Assert.Equal(new[] { a, b, c }, dict[2001].Select(r => r.RcdID));
            Assert.Equal(begin.AddHours(8), dict[2001][1].RcdTime);
            Assert.Equal(d, dict[2002].Single().RcdID);

            // After b and d are set to image status 2, YES returns only those two and NO returns
            // the others, and 2002 drops out of the NO result entirely.
            Assert.Equal(0, dao.Rcd_ModifyImgStatus(new List<long> { b, d }, (IMG_STATUS)2));
            dao.Rcd_GetByEmpIdAndTime(cond, RCD_ISVALIDATE.YES, out dict);
            Assert.Equal(new[] { b, d }, dict.Values.SelectMany(l => l).Select(r => r.RcdID).OrderBy(id => id));
            dao.Rcd_GetByEmpIdAndTime(cond, RCD_ISVALIDATE.NO, out dict);
            Assert.Equal(new[] { a, c }, dict[2001].Select(r => r.RcdID));
            Assert.False(dict.ContainsKey(2002));
        }

        [Fact]
        public void RemovalByDateIsACardOperationThatCanBeUndone()
        {
            DateTime day = new DateTime(2024, 5, 1);
            long a = Add("501", day.AddHours(8)), b = Add("502", day.AddDays(1).AddHours(8)), c = Add("501", day.AddDays(4));

            // The date range covers a (the first day) and b (the second day at 08:00) but not c
            // four days later, and each removed punch reads back with RcdID 0.
            Assert.Equal(0, dao.Rcd_RemoveByDate(day, day.AddDays(2).AddSeconds(-1), admin));
            Assert.Equal(0, Get(a).RcdID);
            Assert.Equal(0, Get(b).RcdID);
            Assert.Equal(c, Get(c).RcdID);
            // The removal is logged in KQZ_CARD_OP. The test takes the newest row by admin 9 with
            // STATUS 0 and OPTYPE 2.
            long op = Convert.ToInt64(fixture.Scalar("SELECT MAX(ID) FROM KQZ_CARD_OP WHERE OPEMPLOYEE = 9 AND STATUS = 0 AND OPTYPE = 2"));

            // Cancelling restores both punches with their times and codes, sets the status to 1
            // and records 7 as the cancelling admin.
            Assert.Equal(0, dao.CancelCardOP(op, new AdminInfo { AdminID = 7 }));
            Assert.Equal(day.AddHours(8), Get(a).RcdTime);
            Assert.Equal("502", Get(b).EmployeeCode);
            Assert.Equal(7L, Convert.ToInt64(fixture.Scalar("SELECT CANCELEMPLOYEE FROM KQZ_CARD_OP WHERE STATUS = 1 AND ID = " + op)));

            // Cancelling the same operation a second time must not add copies, so the two ids
            // still match exactly two rows.
            dao.CancelCardOP(op, admin);
            Assert.Equal(2L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_CARD WHERE CARDID IN (" + a + "," + b + ")")));
        }

        [Fact]
        public void PunchesAreRemovedOneByOneOrAll()
        {
            DateTime day = new DateTime(2024, 6, 3);
            long a = Add("501", day), b = Add("502", day);

            // Removing one punch leaves the other in place, and Rcd_RemoveAll then empties
            // KQZ_CARD entirely, rows from every month included.
            Assert.Equal(0, dao.Rcd_RemoveByID(a));
            Assert.Equal(0, Get(a).RcdID);
            Assert.Equal(b, Get(b).RcdID);

            Assert.Equal(0, dao.Rcd_RemoveAll());
            Assert.Equal(0L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_CARD")));
        }

        [Fact]
        public void PunchOfAnEmployeeWithoutShiftGivesTheBranchDefaultForThatDay()
        {
            // branch 210's default shift is normal shift 77; 王三 (503) works there, 张一 (501) is already arranged
            DateTime day = new DateTime(2024, 7, 1);
            // The first row is branch 210's default, with the branch id in EMPLOYEEID. The second
            // row gives employee 2001 an arrangement whose range covers the test day.
            fixture.Sql("INSERT INTO KQZ_ARRANGE (EMPLOYEEID, IS4BRCH, SHIFTTYPE, BEGINPERIOD, SHIFTID) VALUES (210, 2, 0, 0, 77)",
                "INSERT INTO KQZ_ARRANGE (EMPLOYEEID, IS4BRCH, SHIFTTYPE, BEGINPERIOD, SHIFTID, BEGINPERIODDATE, SHIFTBEGINTIME, SHIFTENDTIME, ISDEFAULT)"
                + " VALUES (2001, 0, 1, 0, 5, '2024-06-01', '2024-06-01', '2024-12-31 23:59:59', 0)");
            bool isNew;
            // Besides saving the punch, Rcd_Add_EmpToShift is expected to give 503 its branch's
            // shift for the punch day, as the checks at the end show.
            long id = dao.Rcd_Add_EmpToShift(new RcdInfo { EmployeeCode = "503", RcdTime = day.AddHours(8), DevID = 1 }, false, admin, out isNew);
            Assert.True(isNew);
            Assert.Equal("503", Get(id).EmployeeCode);

            List<RcdInfo> list = new List<RcdInfo> { new RcdInfo { EmployeeCode = "503", RcdTime = day.AddHours(8) },
                new RcdInfo { EmployeeCode = "503", RcdTime = day.AddHours(17) }, new RcdInfo { EmployeeCode = "501", RcdTime = day.AddHours(9) } };
            // The 08:00 punch for 503 repeats the one just added and is dropped, which leaves two
            // entries.
            Assert.Equal(0, dao.Rcd_AddList_EmpToShift(ref list));
            Assert.Equal(2, list.Count);
            Assert.All(list, r => Assert.Equal(r.EmployeeCode, Get(r.RcdID).EmployeeCode));

            // The arrangement made for 2003 spans only the punch day, first to last second. Only
            // one arrangement to shift 77 exists among 2001 and 2003, so the second 503 punch
            // added none and 2001 got none.
            Assert.Equal("77,2024-07-01 00:00:00,2024-07-01 23:59:59", fixture.Scalar("SELECT CONCAT(SHIFTID, ',', SHIFTBEGINTIME, ',', SHIFTENDTIME) FROM KQZ_ARRANGE"
                + " WHERE IS4BRCH = 0 AND EMPLOYEEID = 2003"));
            Assert.Equal(1L, Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM KQZ_ARRANGE WHERE IS4BRCH = 0 AND EMPLOYEEID IN (2001, 2003) AND SHIFTID = 77")));
        }

        [Fact]
        public void MissingListOrConditionGivesObjNull()
        {
            List<RcdInfo> list = null;
            // A null list and a null condition are both refused with an ApplicationException that
            // carries ResPub.Obj_Null.
            Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(() => dao.Rcd_AddList(ref list)).Message);
            Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(() => dao.Rcd_GetByCondition(null, out list, false, null)).Message);
        }
    }
}
