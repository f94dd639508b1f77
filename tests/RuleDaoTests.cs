/*
 * Integration tests of the attendance-rule DAO, run against a database fixture that all tests of
 * the "rule" collection share. Each test instance gets a DAO and its connection from DaoManager
 * and releases the connection in Dispose. Rules are read back by ID and compared as flat strings
 * from Dump, which ignore row order, RuleID and RuleName. A stored rule therefore matches the
 * Chinese default (CHS) or English default (ENG) whenever every section holds the same values.
 * Most tests write under a RuleID no other test uses, and Section runs the add, change and reset
 * cycle that the per-section DAO calls have in common.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types.Rules;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    /// <summary>
    /// A fixture type of its own, so the rule tests get a database instance separate from other
    /// collections' fixtures.
    /// </summary>
    public class RuleDb : DbFixture
    {
    }

    /// <summary>
    /// ICollectionFixture makes xUnit create one RuleDb for the collection and pass it to every
    /// test class in it. Tests in one collection never run in parallel.
    /// </summary>
    [CollectionDefinition("rule")]
    public class RuleCollection : ICollectionFixture<RuleDb>
    {
    }

    [Collection("rule")]
    public class RuleDaoTests : IDisposable
    {
        /// <summary>
        /// RuleIDs of the two built-in defaults. Reset and recover copy from these, and most
        /// assertions compare against them.
        /// </summary>
        private const long CHS = AttRuleInfo.CHS_DEFAULT_VALUE;
        private const long ENG = AttRuleInfo.ENG_DEFAULT_VALUE;
        private readonly RuleDb fixture;
        private readonly IRuleDao dao;
        private readonly IExecuteSql ex;

        public RuleDaoTests(RuleDb fixture)
        {
            this.fixture = fixture;
            // GetRuleDao hands back the executor behind the DAO, which is kept so Dispose can
            // return it. xUnit builds a new instance for each test, so each test gets and releases
            // its own connection.
            ex = DaoManager.GetRuleDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// Reads one rule and fails the test unless the DAO returns 0, the success code every call
        /// here is checked against. For an ID with no rule, the lists come back empty, not null.
        /// </summary>
        private AttRuleInfo Rule(long ruleID)
        {
            AttRuleInfo rule;
            Assert.Equal(0, dao.AttRule_GetByID(ruleID, out rule));
            return rule;
        }

        // every value of a section's rows but the RuleID, the rows sorted
        private static string Dump(IEnumerable rows)
        {
            // Properties are ordered by name, so a row's string does not depend on reflection
            // order. A WeekendInfo is spelled out as its days joined with "+". For a row whose
            // only properties are B = 2, A = 1 and RuleID, the string is "1,2".
            return string.Join(";", rows.Cast<object>().Select(o => string.Join(",", o.GetType().GetProperties().Where(p => p.Name != "RuleID")
                .OrderBy(p => p.Name).Select(p => p.GetValue(o) is WeekendInfo w ? string.Join("+", w.listWeekend) : Convert.ToString(p.GetValue(o))))).OrderBy(s => s));
        }

        private static string Dump(AttRuleInfo r)
        {
            // The nine sections always appear in this order, joined with " | ". RuleID and
            // RuleName take no part, so a copy of the default stored under another ID and name
            // dumps the same as the default.
            return string.Join(" | ", new IEnumerable[] { r.listBasicInfo, r.listShiftRuleInfo, r.listUnnormaldayInfo, r.listLateLevel, r.listLeaveEarlyLevel,
                r.listOutShiftRatio, r.listVacationShiftRatio, r.listOverTimeShiftRatio, r.listReportItem }.Select(Dump));
        }

        [Fact]
        public void InitMakesTheCurrentRuleFromTheDefaultOfTheUiLanguage()
        {
            // Only rows with RULEID 0 or 2 survive, so whatever other tests in the collection
            // stored is gone before Init runs.
            fixture.Sql("DELETE FROM KQZ_ATTRULE WHERE RULEID NOT IN (0, 2)");
            // The first half depends on the host's UI culture being Chinese. This makes that
            // precondition fail visibly rather than through a mismatched dump.
            Assert.Equal("zh", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
            Assert.Equal(0, dao.AttRule_Init());
            AttRuleInfo current = Rule(AttRuleInfo.CURRENT_VALUE);
            Assert.Equal(Dump(Rule(CHS)), Dump(current));
            // The leave of type 0 carries a language-specific name, so it shows which default was
            // copied, not just that the rule matches.
            Assert.Equal("事假", current.listVacationShiftRatio.Single(v => v.VacaType == 0).AbItemName);

            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                // With an English UI, a second Init leaves the existing current rule alone: its
                // type-0 leave is still named in Chinese.
                dao.AttRule_Init();
                Assert.Equal("事假", Rule(AttRuleInfo.CURRENT_VALUE).listVacationShiftRatio.Single(v => v.VacaType == 0).AbItemName);
                // Deleting the current rule first is what lets the next Init rebuild it, this time
                // from the English default.
                dao.AttRule_Delete(AttRuleInfo.CURRENT_VALUE);
                dao.AttRule_Init();
            }
            finally
            {
                // Restored in finally, so a failing assert cannot leave the thread's culture
                // English for later tests run on it.
                Thread.CurrentThread.CurrentUICulture = saved;
            }
            current = Rule(AttRuleInfo.CURRENT_VALUE);
            Assert.Equal(Dump(Rule(ENG)), Dump(current));
            Assert.Equal("Personal leave", current.listVacationShiftRatio.Single(v => v.VacaType == 0).AbItemName);
        }

        [Fact]
        public void GetByIdReadsEverySectionOfTheChineseDefault()
        {
            AttRuleInfo rule = Rule(CHS);
            Assert.Equal(CHS, rule.RuleID);
            BasicInfo basic = rule.listBasicInfo.Single();
            Assert.Equal(DayOfWeek.Monday, basic.BeginOfWeek);
            Assert.Equal(new List<DayOfWeek> { DayOfWeek.Saturday, DayOfWeek.Sunday }, basic.Weekend.listWeekend);
            Assert.True(basic.OvertimeVali);
            Assert.Equal(MISSSIGNIN.LATE, basic.MissSignInState);
            Assert.Equal(480, basic.AbsentAllDay);
            ShiftRulesInfo shiftRule = rule.listShiftRuleInfo.Single();
            Assert.Equal(100, shiftRule.NPercent);
            Assert.Equal(SUMSHIFTOVERTIME.BY_MINUTE, shiftRule.SumShiftOvertime);
            // Late levels are sorted by level so the names read in severity order whatever order
            // the rows come back in.
            Assert.Equal("迟到,严重迟到,迟到旷工", string.Join(",", rule.listLateLevel.OrderBy(l => l.LateLevel).Select(l => l.LateItemShow)));
            Assert.Equal(LATE_LEVEL.LEVEL3, rule.listLeaveEarlyLevel.Single(l => l.LeaveEarlyItemShow == "早退旷工").LvEarlyLevel);
            Assert.Equal(new[] { "公出", "外出" }, rule.listOutShiftRatio.OrderBy(o => o.OutType).Select(o => o.AbItemName));
            Assert.Equal(0.8f, rule.listVacationShiftRatio.Single(v => v.AbItemName == "病假").AbItemRatio);
            OverTimeShiftRatioInfo overtime = rule.listOverTimeShiftRatio.Single(o => o.OverTimeType == 0);
            Assert.Equal(1.5f, overtime.AbItemRatio);
            Assert.Equal(0.5f, overtime.MinPeriod);
            Assert.Equal(MINPERIODUNIT.HOUR, overtime.MinPeriodUnit);
            Assert.Equal(ROUNDTYPE.DOWN, overtime.RoundType);
            Assert.Equal(8, rule.listReportItem.Count);
            // The default holds no abnormal days, which the Add test relies on when it adds two.
            Assert.Empty(rule.listUnnormaldayInfo);
        }

        [Fact]
        public void AddStoresTheRuleWithEverySection()
        {
            // The test starts from a copy of the default and changes the ID, name and several
            // sections, so the stored rule differs from every existing one.
            AttRuleInfo rule = Rule(CHS);
            rule.RuleID = 20;
            rule.RuleName = "夜班规则";
            rule.listUnnormaldayInfo.Add(new UnNormalDayInfo { UnNormalDate = new DateTime(2026, 10, 1), DayType = DAY_TYPE.FESTA });
            rule.listUnnormaldayInfo.Add(new UnNormalDayInfo { UnNormalDate = new DateTime(2026, 10, 11), DayType = DAY_TYPE.WORKDAY });
            rule.listBasicInfo[0].Weekend.listWeekend = new List<DayOfWeek> { DayOfWeek.Sunday };
            rule.listBasicInfo[0].DayPattern = DAYPATTERN.BY_HOUR;
            rule.listShiftRuleInfo[0].SpanZero = SPANMIDNIGHT.BEGINTIME_SUB;
            // Every row carries its own RuleID, and AttRule_Add stores rows under the IDs they
            // hold. Each of the nine section types is set to 20 by reflection.
            foreach (IEnumerable section in new IEnumerable[] { rule.listBasicInfo, rule.listShiftRuleInfo, rule.listUnnormaldayInfo, rule.listLateLevel,
                rule.listLeaveEarlyLevel, rule.listOutShiftRatio, rule.listVacationShiftRatio, rule.listOverTimeShiftRatio, rule.listReportItem })
            {
                foreach (object row in section)
                {
                    row.GetType().GetProperty("RuleID").SetValue(row, 20L);
                }
            }
            Assert.Equal(0, dao.AttRule_Add(rule));

            // Because Dump skips RuleID, this compares contents only. The reverse check, that the
            // rows landed under 20, is the read by ID itself.
            Assert.Equal(Dump(rule), Dump(Rule(20)));
        }

        [Fact]
        public void GetAllNamesEveryRuleAndDeleteRemovesOne()
        {
            // Recover on an ID that has no rule creates it as a copy of the Chinese default, named
            // "缺省规则". Its return value is not checked here.
            dao.AttRule_Recover(new AttRuleInfo { RuleID = 21 });
            List<AttRuleInfo> all;
            Assert.Equal(0, dao.AttRule_GetAll(out all));
            Assert.Equal("缺省规则", all.Single(r => r.RuleID == 21).RuleName);
            Assert.Equal("Default rule", all.Single(r => r.RuleID == ENG).RuleName);
            AttRuleInfo saved = all.Single(r => r.RuleID == 21);
            // GetAll fills in every section, not just names, since the listed rule dumps equal to
            // the default.
            Assert.Equal(Dump(Rule(CHS)), Dump(saved));

            Assert.Equal(0, dao.AttRule_Delete(21));
            dao.AttRule_GetAll(out all);
            Assert.DoesNotContain(all, r => r.RuleID == 21);
            // Joining nine null strings gives eight separators around empty text, the same as Dump
            // of a rule whose nine sections are all empty. Read returns 0 and such an empty rule
            // after delete.
            Assert.Equal(string.Join(" | ", new string[9]), Dump(Rule(21)));
            // Deleting a copy leaves the default it came from unchanged.
            Assert.Equal(Dump(saved), Dump(Rule(CHS)));
            // Re-adding the object from GetAll restores rule 21 exactly, so GetAll's result can be
            // fed back to Add.
            Assert.Equal(0, dao.AttRule_Add(saved));
            Assert.Equal(Dump(saved), Dump(Rule(21)));
        }

        [Fact]
        public void RecoverRestoresAChangedSection()
        {
            dao.AttRule_Recover(new AttRuleInfo { RuleID = 22 });
            List<LateLevelInfo> levels = new List<LateLevelInfo> { new LateLevelInfo { RuleID = 22, IsLate = true, LateTime = 5, LateItemShow = "迟", MaxTime = 999, MinTime = 5, LateLevel = LATE_LEVEL.LEVEL1 } };
            // Change replaces the whole late-level section with the list given: the read that
            // follows finds a single row.
            dao.AttRule_LaterLevel_Change(levels);
            Assert.Equal("迟", Rule(22).listLateLevel.Single().LateItemShow);

            // Recover on a rule that exists restores its changed section to the default, so its
            // dump again matches CHS.
            Assert.Equal(0, dao.AttRule_Recover(new AttRuleInfo { RuleID = 22 }));
            Assert.Equal(Dump(Rule(CHS)), Dump(Rule(22)));
        }

        [Fact]
        public void OlderRuleIsDeserialisedFromItsXml()
        {
            // KQZ_RULE holds rules as XML text in RULESTR. Here rule 5 holds only an empty root
            // element.
            fixture.Sql("INSERT INTO KQZ_RULE (RULEID, RULESTR) VALUES (5, '<AttRules />')");
            RuleInfo rule;
            Assert.Equal(0, dao.Rule_GetByID(5, out rule));
            Assert.Equal(5, rule.RuleID);
            Assert.NotNull(rule.AttRule);
            // An ID with no row still returns 0 and a RuleInfo, but with AttRule left null.
            Assert.Equal(0, dao.Rule_GetByID(6, out rule));
            Assert.Null(rule.AttRule);
        }

        // one section's job: its rows added, edited and changed, each time read back; then the section reset to the Chinese default's
        private void Section<T>(List<T> rows, Func<List<T>, long> add, Action<T> edit, Func<List<T>, long> change, Action<long, long> reset, Func<AttRuleInfo, IEnumerable> of)
        {
            // The rule ID is read from the first row, so rows must be non-empty and every row must
            // share that ID.
            long ruleID = (long)typeof(T).GetProperty("RuleID").GetValue(rows[0]);
            Assert.Equal(0, add(rows));
            Assert.Equal(Dump(rows), Dump(of(Rule(ruleID))));
            // Only the first row is edited, in place, so the same list is both what Change stores
            // and what the read-back must equal.
            edit(rows[0]);
            Assert.Equal(0, change(rows));
            Assert.Equal(Dump(rows), Dump(of(Rule(ruleID))));
            // Reset takes the target rule first and the source second. Here it copies the Chinese
            // default's section into the test's rule.
            reset(ruleID, CHS);
            Assert.Equal(Dump(of(Rule(CHS))), Dump(of(Rule(ruleID))));
        }

        [Fact]
        public void BasicInfoIsAddedChangedDeletedAndReset()
        {
            BasicInfo basic = new BasicInfo { RuleID = 30, BeginOfWeek = DayOfWeek.Sunday, BeginOfMonth = 26, OvertimeCheckUp = true, TimeBeforeOvertime = 30,
                IsLeak2Absent = true, AbsentHalfDay = 200, AbsentAllDay = 400, DayPattern = DAYPATTERN.BY_HOUR, DayHour = 7, LateForMissSignIn = 2,
                LeaveEarlyForMissSignOut = 3, MissSignInState = MISSSIGNIN.ABSENT, MissSignOutState = MISSSIGNOUT.LEAVE_EARLY };
            // The new BasicInfo already holds a Weekend with a list, since AddRange is called on
            // it directly.
            basic.Weekend.listWeekend.AddRange(new[] { DayOfWeek.Friday, DayOfWeek.Saturday });
            // The edit drops Friday and leaves only Saturday, so Change must rewrite the weekend
            // days and not just scalar fields.
            Section(new List<BasicInfo> { basic }, dao.AttRule_BasicInfo_Add, b => { b.Weekend.listWeekend.Remove(DayOfWeek.Friday); b.OvertimeCheckUp = false; },
                dao.AttRule_BasicInfo_Change, (r, d) => dao.AttRule_BasicInfo_ReSet(r, d), r => r.listBasicInfo);
            // Reset has put the default's row back under 30, so Delete has a row to remove.
            Assert.Equal(0, dao.AttRule_BasicInfo_Delete(30));
            Assert.Empty(Rule(30).listBasicInfo);
        }

        [Fact]
        public void ShiftRuleIsAddedChangedAndReset()
        {
            ShiftRulesInfo shiftRule = new ShiftRulesInfo { RuleID = 31, MaxPeriod = 600, MinPeriod = 20, SigninTimeSpan = 120, SignoutTimeSpan = 180, ArrBrch = true,
                MaxSumPeriod = 700, MinSumPeriod = 100, MinSpan = 45, NPercent = 90, WPercent = 40, FPercent = 45, NPercentOvertime = 150, WPercentOvertime = 75,
                FPercentOvertime = 70, SumShiftCalcType = SUM_SHIFT_CALC_TYPE.BY_PERCENT, SumShiftOvertime = SUMSHIFTOVERTIME.BY_PERCENT, PercentOvertimeMonthly = 80,
                SpanZero = SPANMIDNIGHT.BEGINTIME_SUB };
            Section(new List<ShiftRulesInfo> { shiftRule }, dao.AttRule_ShiftRule_Add, r => { r.SettingShiftPeriod = true; r.SumShiftOvertime = SUMSHIFTOVERTIME.NONE; },
                dao.AttRule_ShiftRule_Change, (r, d) => dao.AttRule_ShiftRule_Reset(r, d), r => r.listShiftRuleInfo);
        }

        [Fact]
        public void AbnormalDaysGoThroughTheProcedureAndComeBackWithTheirDayType()
        {
            List<UnNormalDayInfo> days = new List<UnNormalDayInfo>
            {
                new UnNormalDayInfo { RuleID = 32, UnNormalDate = new DateTime(2026, 5, 1), DayType = DAY_TYPE.FESTA },
                new UnNormalDayInfo { RuleID = 32, UnNormalDate = new DateTime(2026, 5, 9), DayType = DAY_TYPE.WORKDAY },
            };
            dao.AttRule_UnNormalDay_Add(days);
            Assert.Equal(Dump(days), Dump(Rule(32).listUnnormaldayInfo));

            days[1].DayType = DAY_TYPE.WEEKEND;
            // Adding a date already stored updates its day type instead of adding a second row.
            // The read-back still holds exactly the two days.
            dao.AttRule_UnNormalDay_Add(days.GetRange(1, 1));
            Assert.Equal(Dump(days), Dump(Rule(32).listUnnormaldayInfo));
            days[0].DayType = DAY_TYPE.WORKDAY;
            Assert.Equal(0, dao.AttRule_UnNormalDay_Change(days));
            Assert.Equal(Dump(days), Dump(Rule(32).listUnnormaldayInfo));

            // Delete goes by the rows given. Removing 1 May leaves the 9 May day with the type it
            // got above.
            Assert.Equal(0, dao.AttRule_UnNormalDay_Delete(days.GetRange(0, 1)));
            Assert.Equal(DAY_TYPE.WEEKEND, Rule(32).listUnnormaldayInfo.Single().DayType);
            // Copies rule 32's remaining day into rule 33.
            dao.AttRule_UnNormalDay_ReSet(33, 32);
            Assert.Equal(new DateTime(2026, 5, 9), Rule(33).listUnnormaldayInfo.Single().UnNormalDate);
        }

        [Fact]
        public void LateAndLeaveEarlyLevelsAreAddedChangedDeletedAndReset()
        {
            Section(new List<LateLevelInfo> { new LateLevelInfo { RuleID = 34, IsLate = true, LateTime = 10, LateItemShow = "迟到", MaxTime = 60, MinTime = 10, LateLevel = LATE_LEVEL.LEVEL2 } },
                dao.AttRule_LaterLevel_Add, l => l.IsLate = false, dao.AttRule_LaterLevel_Change, (r, d) => dao.AttRule_LateLevel_Reset(r, d), r => r.listLateLevel);
            Section(new List<LeaveEarlyLevelInfo> { new LeaveEarlyLevelInfo { RuleID = 34, IsLeaveEarly = true, LeaveEarlyTime = 15, LeaveEarlyItemShow = "早退", MaxTime = 90, MinTime = 15, LvEarlyLevel = LATE_LEVEL.LEVEL3 } },
                dao.AttRule_EarlyLevel_Add, l => l.MaxTime = 100, dao.AttRule_EarlyLevel_Change, (r, d) => dao.AttRule_EarlyLevel_Reset(r, d), r => r.listLeaveEarlyLevel);
            // After the resets both sections hold the default's rows for rule 34, and each Delete
            // removes all of them.
            Assert.Equal(0, dao.AttRule_LaterLevel_Delete(34));
            Assert.Equal(0, dao.AttRule_EarlyLevel_Delete(34));
            Assert.Empty(Rule(34).listLateLevel);
            Assert.Empty(Rule(34).listLeaveEarlyLevel);
        }

        /// <summary>
        /// Builds two rows: kind 0 and kind type2. For Ratios&lt;OutShiftRatioInfo&gt;(35, 1,
        /// 0.75f), OutType 0 has ratio 0.25, MinPeriod 0.5 and name "项目0", while OutType 1 has
        /// ratio 0.75, MinPeriod 1 and name "项目1".
        /// </summary>
        private static List<T> Ratios<T>(long ruleID, short type2, float ratio2) where T : ShiftRatioInfoBase, new()
        {
            List<T> list = new List<T>();
            foreach (short type in new short[] { 0, type2 })
            {
                T item = new T { RuleID = ruleID, RoundAfterAddup = true, ComputeByTimes = true, RoundType = ROUNDTYPE.UP, MinPeriod = type == 0 ? 0.5f : 1,
                    AbItemShow = "项" + type, AbItemRatio = type == 0 ? 0.25f : ratio2, AbItemName = "项目" + type, MinPeriodUnit = MINPERIODUNIT.DAY };
                // Each ratio type must have exactly one short property, its kind (OutType,
                // VacaType or OverTimeType). Single fails on none or several.
                typeof(T).GetProperties().Single(p => p.PropertyType == typeof(short)).SetValue(item, type);
                list.Add(item);
            }
            return list;
        }

        [Fact]
        public void OutLeaveAndOvertimeRatiosAreAddedChangedDeletedAndReset()
        {
            Section(Ratios<OutShiftRatioInfo>(35, 1, 0.75f), dao.AttRule_OutShiftRatio_Add, o => o.ClassByShift = true, dao.AttRule_OutShiftRatio_Change,
                (r, d) => dao.AttRule_OutShiftRatio_Reset(r, d), r => r.listOutShiftRatio);
            Section(Ratios<VacationShiftRatioInfo>(35, 4, 1), dao.AttRule_VacationShiftRatio_Add, v => v.AbItemRatio = 0.6f, dao.AttRule_VacationShiftRatio_Change,
                (r, d) => dao.AttRule_VacationShiftRation_Reset(r, d), r => r.listVacationShiftRatio);
            Section(Ratios<OverTimeShiftRatioInfo>(35, 2, 1.5f), dao.AttRule_OverTimeShiftRatio_Add, o => o.MinPeriod = 1.5f, dao.AttRule_OverTimeShiftRatio_Change,
                (r, d) => dao.AttRule_OverTimeShiftRatio_Reset(r, d), r => r.listOverTimeShiftRatio);

            // By now each section holds the default's rows, whose names differ from these built
            // rows. Delete still removes kind 0, so it matches on rule and kind.
            Assert.Equal(0, dao.AttRule_OutShiftRatio_Delete(Ratios<OutShiftRatioInfo>(35, 1, 1).GetRange(0, 1)));
            Assert.Equal(0, dao.AttRule_VacationShiftRatio_Delete(Ratios<VacationShiftRatioInfo>(35, 1, 1).GetRange(0, 1)));
            Assert.Equal(0, dao.AttRule_OverTimeShiftRatio_Delete(Ratios<OverTimeShiftRatioInfo>(35, 1, 1).GetRange(0, 1)));
            AttRuleInfo rule = Rule(35);
            // What remains is the default minus kind 0, so the defaults hold out kinds 0–1, leave
            // kinds 0–6 and overtime kinds 0–2.
            Assert.Equal(new short[] { 1 }, rule.listOutShiftRatio.Select(o => o.OutType));
            Assert.Equal(new short[] { 1, 2, 3, 4, 5, 6 }, rule.listVacationShiftRatio.Select(v => v.VacaType).OrderBy(t => t));
            Assert.Equal(new short[] { 1, 2 }, rule.listOverTimeShiftRatio.Select(o => o.OverTimeType).OrderBy(t => t));
        }

        [Fact]
        public void ReportItemsAreAddedChangedAndReset()
        {
            Section(new List<ReportItemInfo> { new ReportItemInfo { RuleID = 36, ItemName = "LATE", ItemShow = "迟" }, new ReportItemInfo { RuleID = 36, ItemName = "ABSENT", ItemShow = "旷工" } },
                dao.AttRule_ReportItem_Add, i => i.ItemShow = "迟到", dao.AttRule_ReportItem_Change, (r, d) => dao.AttRule_ReportItem_Reset(r, d), r => r.listReportItem);
        }

        [Fact]
        public void NullObjectsGiveObjNull()
        {
            // Each of these calls, given null, throws ApplicationException carrying
            // ResPub.Obj_Null as its message.
            foreach (Action job in new Action[] { () => dao.AttRule_Add(null), () => dao.AttRule_BasicInfo_Change(null), () => dao.AttRule_ShiftRule_Add(null),
                () => dao.AttRule_UnNormalDay_Delete(null), () => dao.AttRule_LaterLevel_Add(null), () => dao.AttRule_OutShiftRatio_Delete(null),
                () => dao.AttRule_VacationShiftRatio_Change(null), () => dao.AttRule_OverTimeShiftRatio_Add(null), () => dao.AttRule_ReportItem_Change(null) })
            {
                Assert.Equal(ResPub.Obj_Null, Assert.Throws<ApplicationException>(job).Message);
            }
            // Adding abnormal days from null does not throw but returns -1.
            Assert.Equal(-1, dao.AttRule_UnNormalDay_Add(null));
        }
    }
}
