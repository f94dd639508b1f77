/*
 * Exercises the device DAO (devices, per-administrator device grants and device administrator
 * groups) and the system log DAO against a MariaDB database of their own. Both test classes join
 * the "dev" collection, so they share one DevDb database and run one after another. Each test
 * instance takes a DAO and its connection from DaoManager in the constructor and hands the
 * connection back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types.Rules;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// A distinct fixture type gives the "dev" collection a database separate from the one behind
    /// "db".
    /// </summary>
    public class DevDb : DbFixture
    {
    }

    [CollectionDefinition("dev")]
    public class DevCollection : ICollectionFixture<DevDb>
    {
    }

    [Collection("dev")]
    public class DevDaoTests : IDisposable
    {
        private readonly DevDb fixture;
        private readonly IDevDao dao;
        private readonly IExecuteSql ex;

        public DevDaoTests(DevDb fixture)
        {
            this.fixture = fixture;
            ex = DaoManager.GetDevDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// DevPwd and LastRcdTime are left unset; they read back as "" and AttRuleInfo.MINDAY.
        /// </summary>
        private static DevInfo Device(string name)
        {
            return new DevInfo { DevName = name, DevType = "KQ-200", CommType = COMMUNICATE_TYPE.TCP_IP, IPAddress = "10.0.0.8", ComPort = 3, Baud = 9600, Mac = "00-11" };
        }

        [Fact]
        public void DeviceIsAddedReadModifiedAndRemoved()
        {
            DevInfo dev = Device("大门");
            // Dev_Add returns the new ID and also writes it into dev.DevID.
            long id = dao.Dev_Add(dev, null);
            Assert.True(id > 0);
            Assert.Equal(id, dev.DevID);

            DevInfo read;
            Assert.Equal(0, dao.Dev_GetByID(id, out read));
            Assert.Equal("大门", read.DevName);
            Assert.Equal("KQ-200", read.DevType);
            Assert.Equal("10.0.0.8", read.IPAddress);
            Assert.Equal(3, read.ComPort);
            Assert.Equal(9600, read.Baud);
            Assert.Equal("", read.DevPwd);
            Assert.Equal(AttRuleInfo.MINDAY, read.LastRcdTime);

            read.DevName = "后门";
            read.LastRcdTime = new DateTime(2026, 12, 9, 18, 0, 5);
            Assert.Equal(0, dao.Dev_Modify(read));
            dao.Dev_GetByID(id, out read);
            Assert.Equal("后门", read.DevName);
            Assert.Equal(3, read.ComPort);
            Assert.Equal(new DateTime(2026, 12, 9, 18, 0, 5), read.LastRcdTime);

            // read still carries an ID that is already stored, so adding it again is refused with
            // Dev_AddError.
            ApplicationException e = Assert.Throws<ApplicationException>(() => dao.Dev_Add(read, null));
            Assert.Equal(ResPub.Dev_AddError, e.Message);

            Assert.Equal(0, dao.Dev_RemoveByID(id));
            // Once the device is removed, the lookup yields a null device.
            dao.Dev_GetByID(id, out read);
            Assert.Null(read);
        }

        [Fact]
        public void AdministratorSeesOnlyTheDevicesGrantedToIt()
        {
            // 1 and 2 are granted every new device (PRIME, LOWER); 3 only what it adds itself
            fixture.Sql("DELETE FROM KQZ_ADMIN", "INSERT INTO KQZ_ADMIN (HWADMINID, PRIVILEGE) VALUES (1, 0), (2, 1), (3, 2)");
            // The second argument is the adding administrator: 3 adds "mine" itself, while "other"
            // is added with no administrator.
            long mine = dao.Dev_Add(Device("三号的"), 3);
            long other = dao.Dev_Add(Device("别人的"), null);

            List<DevInfo> list;
            // Administrator 3 holds a grant only for its own device, so the list is exactly
            // [mine].
            Assert.Equal(0, dao.Dev_GetAll(out list, 3));
            Assert.Equal(new[] { mine }, list.Select(d => d.DevID));
            dao.Dev_GetAll(out list, 2);
            // Administrator 2 has been granted both devices, which come back in ID order.
            Assert.Equal(new[] { mine, other }, list.Select(d => d.DevID));
            // With no administrator ID there is no grant filter at all.
            dao.Dev_GetAll(out list, null);
            Assert.Equal(2, list.Count);

            // After Dev_RemoveAll, administrator 2 sees nothing, even though it had grants before.
            Assert.Equal(0, dao.Dev_RemoveAll());
            dao.Dev_GetAll(out list, null);
            Assert.Empty(list);
            dao.Dev_GetAll(out list, 2);
            Assert.Empty(list);
        }

        [Fact]
        public void DeviceAdministratorGroups()
        {
            // a group saved with no comment
            DevAdminInfo group = new DevAdminInfo { DevAdminCode = "G1", DevAdminName = "一组", DevType = "KQ-200", AdminInfo = new byte[] { 1, 2, 3 } };
            long id = dao.DevAdmin_Add(group);
            Assert.True(id > 0);
            long second = dao.DevAdmin_Add(new DevAdminInfo { DevAdminCode = "G2", DevAdminName = "二组", Comment = "" });
            // IDs are handed out consecutively: if the first group gets 4, the second gets 5.
            Assert.Equal(id + 1, second);

            DevAdminInfo read;
            Assert.Equal(0, dao.DevAdmin_GetByID(id, out read));
            Assert.Equal("一组", read.DevAdminName);
            // The AdminInfo byte array is stored and read back intact.
            Assert.Equal(new byte[] { 1, 2, 3 }, read.AdminInfo);

            List<DevAdminInfo> list;
            // The condition matches against code and name: "G2" finds only the second group, while
            // "组" occurs in both names, 一组 and 二组.
            dao.DevAdmin_GetByCondition("G2", out list);
            Assert.Equal(new[] { second }, list.Select(g => g.DevAdminID));
            dao.DevAdmin_GetByCondition("组", out list);
            Assert.Equal(2, list.Count);

            read.DevAdminName = "改名";
            Assert.Equal(0, dao.DevAdmin_Modify(read));
            Assert.Equal(0, dao.DevAdmin_RemoveByID(second));
            dao.DevAdmin_GetAll(out list);
            Assert.Equal("改名", list.Single(g => g.DevAdminID == id).DevAdminName);
            Assert.DoesNotContain(list, g => g.DevAdminID == second);
        }

        [Fact]
        public void AddingAnExistingGroupCodeOverwritesThatGroup()
        {
            long id = dao.DevAdmin_Add(new DevAdminInfo { DevAdminCode = "G9", DevAdminName = "旧名", Comment = "旧" });
            // A code that already exists yields 0 instead of a new ID, and the stored group is
            // updated in place.
            Assert.Equal(0, dao.DevAdmin_Add(new DevAdminInfo { DevAdminCode = "G9", DevAdminName = "新名", Comment = "" }));
            List<DevAdminInfo> list;
            dao.DevAdmin_GetByCondition("G9", out list);
            Assert.Equal(id, list.Single().DevAdminID);
            Assert.Equal("新名", list[0].DevAdminName);
            // The empty comment in the second add leaves the stored "旧" unchanged, while the name
            // is replaced.
            Assert.Equal("旧", list[0].Comment);
        }

        [Fact]
        public void NullObjectIsRefused()
        {
            ISysLogDao logDao;
            IExecuteSql logEx = DaoManager.GetSysLogDao(out logDao);
            List<SysLogItem> logs;
            foreach (Action job in new Action[] { () => dao.Dev_Add(null, null), () => dao.DevAdmin_Add(null), () => dao.DevAdmin_Modify(null),
                () => logDao.Log_Add(null), () => logDao.Log_Query(null, out logs) })
            {
                // Every DAO call here is expected to reject a null object with
                // ApplicationException carrying Obj_Null.
                Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(job).Message);
            }
            DaoManager.Release_DbConnection(logEx);
        }
    }

    [Collection("dev")]
    public class SysLogDaoTests
    {
        [Fact]
        public void LogIsAddedQueriedByTypeAndCleared()
        {
            ISysLogDao dao;
            IExecuteSql ex = DaoManager.GetSysLogDao(out dao);
            DateTime day = new DateTime(2026, 12, 10);
            // Each tuple holds an hour offset from day, a log type and a detail; offset 30 falls
            // on the next day at 06:00.
            foreach (var l in new[] { Tuple.Create(8, 1, "登录"), Tuple.Create(9, 2, "删除打卡"), Tuple.Create(10, 1, "退出"), Tuple.Create(30, 1, "次日") })
            {
                SysLogItem item = new SysLogItem { LogTime = day.AddHours(l.Item1), LogType = (SysLogType)l.Item2, LogDetail = l.Item3 };
                Assert.Equal(0, dao.Log_Add(item));
                // Log_Add writes the new ID back into the item.
                Assert.True(item.LogID > 0);
            }

            List<SysLogItem> list;
            // The window ends at 23:59:59 of day, so the 30-hour entry is excluded; results come
            // back in time order.
            Assert.Equal(0, dao.Log_Query(new SysLogFilter { LogType = SysLogType.LOGTYPE_ALL, BeginTime = day, EndTime = day.AddDays(1).AddSeconds(-1) }, out list));
            Assert.Equal("登录,删除打卡,退出", string.Join(",", list.Select(l => l.LogDetail)));
            // Type 1 over two days drops the type-2 entry and keeps the next-day one.
            dao.Log_Query(new SysLogFilter { LogType = (SysLogType)1, BeginTime = day, EndTime = day.AddDays(2) }, out list);
            Assert.Equal("登录,退出,次日", string.Join(",", list.Select(l => l.LogDetail)));
            Assert.Equal(day.AddHours(8), list[0].LogTime);

            // Log_Clear empties the log; the query that follows finds nothing over the same two
            // days.
            Assert.Equal(0, dao.Log_Clear());
            dao.Log_Query(new SysLogFilter { LogType = SysLogType.LOGTYPE_ALL, BeginTime = day, EndTime = day.AddDays(2) }, out list);
            Assert.Empty(list);
            DaoManager.Release_DbConnection(ex);
        }
    }
}
