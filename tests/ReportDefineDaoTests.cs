/*
 * Integration tests for the report-definition DAO, run on the "reportdefine" collection's fixture,
 * which seeds two branches and three employees once. Tests save whole reports built by NewReport
 * and read them back through GetReportInfo, replace or delete their conditions and table joins,
 * run and validate report SQL, and read the catalogue of tables, columns, operators, functions,
 * colours and relations. They also save, read and remove constant, arithmetic, function, case and
 * cast items. Join, Conditions and Joins flatten lists into delimited strings so a whole list is
 * compared in one assert. Each test uses report and item ids of its own because the collection
 * shares one database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Brilator.KMS.Common.Info;
using Brilator.KMS.Common.Item;
using Brilator.KMS.Common.Report;
using Brilator.KMS.Common.ReportDefine;
using Brilator.KMS.DAO.DBAccess;
using Brilator.KMS.Remoting;
using Brilator.RCS.DBCommon;
using MySql.Data.MySqlClient;
using Xunit;

namespace Brilator.KMS.DAO.Tests
{
    public class ReportDefineDb : DbFixture
    {
        /// <summary>
        /// xUnit builds a collection fixture once per collection, so these seed inserts are not
        /// repeated for each test.
        /// </summary>
        public ReportDefineDb()
        {
            Sql("INSERT INTO KQZ_BRCH (BRCHID, BRCHNAME, PARENTID) VALUES (100, '生产部', 0), (110, '销售部', 0)",
                "INSERT INTO KQZ_EMPLOYEE (EMPLOYEEID, BRCHID, EMPLOYEECODE, EMPLOYEENAME) VALUES (1, 100, '9', '张三'), (2, 100, '10', '李四'), (3, 110, '11', '王五')");
        }
    }

    [CollectionDefinition("reportdefine")]
    public class ReportDefineCollection : ICollectionFixture<ReportDefineDb>
    {
    }

    [Collection("reportdefine")]
    public class ReportDefineDaoTests : IDisposable
    {
        /// <summary>
        /// Lists the production branch's employees in id order under the aliases COL_103, COL_105
        /// and COL_202, the names report columns use. Without its ORDER BY it also serves as good
        /// SQL in the validation test.
        /// </summary>
        private const string EmployeesOfProduction = "SELECT E.EMPLOYEECODE AS COL_103, E.EMPLOYEENAME AS COL_105, B.BRCHNAME AS COL_202 "
            + "FROM KQZ_EMPLOYEE E INNER JOIN KQZ_BRCH B ON E.BRCHID = B.BRCHID WHERE B.BRCHNAME = '生产部' ORDER BY E.EMPLOYEEID";
        private readonly IReportDefineDao dao;
        private readonly IExecuteSql ex;

        public ReportDefineDaoTests(ReportDefineDb fixture)
        {
            ex = DaoManager.GetReportDefineDao(out dao);
        }

        public void Dispose()
        {
            DaoManager.Release_DbConnection(ex);
        }

        /// <summary>
        /// Projects each element to text and joins with commas, so an empty list gives an empty
        /// string.
        /// </summary>
        private static string Join<T>(IEnumerable<T> list, Func<T, string> text)
        {
            return string.Join(",", list.Select(text));
        }

        /// <summary>
        /// Builds a complete report: three items, one base, one HtoL and one content column, two
        /// conditions and one table join, all tagged with the given id so that reports saved by
        /// different tests stay apart.
        /// </summary>
        private static ReportInfo NewReport(string id)
        {
            ReportInfo report = new ReportInfo { ReportID = id, ReportName = "部门员工" + id, Comment = "按部门", IsShowWeek = true, StartDay = 3, ShowStyle = true };
            foreach (string item in new[] { "105", "103", "202" })
            {
                report.ListID.Add(new ReportItem(id, item, ""));
            }
            report.BaseColumns.Add(new ReportBaseCol(id, "COL_103"));
            report.HtoLColumns.Add(new ReportHol(id, "COL_202"));
            report.ContentColumns.Add(new ReportContent(id, "COL_105", ","));
            // The first condition opens a bracket and the second, a child of item 202, closes it,
            // and Seq fixes their order when read back.
            report.ListReportInfoWhere.Add(new ReportInfoWhere { ReportId = id, DefineId = "202", CalId = "1", CalValue = "生产部", JoinId = "1", Seq = 1, HasLeftBra = 1 });
            report.ListReportInfoWhere.Add(new ReportInfoWhere { ReportId = id, DefineId = "106", CalId = "1", CalValue = "1", JoinId = "2", Seq = 2, HasRightBra = 1, ParentItemID = "202", CalValueparentID = "生产部" });
            report.ListTableJoin.Add(new ReportTableJoin { ReportId = id, TableRelationId = "1", ShowStyle = 1 });
            return report;
        }

        /// <summary>
        /// GetReportInfo returns every saved report keyed by ReportID, so a test can pick out its
        /// own ids.
        /// </summary>
        private Dictionary<string, ReportInfo> Reports()
        {
            Dictionary<string, ReportInfo> reports;
            dao.GetReportInfo(out reports);
            return reports;
        }

        private static string Conditions(ReportInfo report)
        {
            // string.Join renders the unset ParentItemID and CalValueparentID as empty text, which
            // is where the trailing "||" in the expected strings comes from, while unset brackets
            // show as 0.
            return Join(report.ListReportInfoWhere.OrderBy(w => w.Seq), w => string.Join("|", w.ReportId, w.DefineId, w.CalId, w.CalValue, w.JoinId, w.Seq,
                w.HasLeftBra, w.HasRightBra, w.ParentItemID, w.CalValueparentID));
        }

        private static string Joins(ReportInfo report)
        {
            return Join(report.ListTableJoin, j => j.ReportId + "|" + j.TableRelationId + "|" + j.ShowStyle);
        }

        [Fact]
        public void ReportIsSavedAndReadBackWhole()
        {
            dao.SaveReport(NewReport("R1"));
            dao.SaveReport(NewReport("R0"));
            ReportInfo report = Reports()["R1"];
            // The header fields survive the round trip, and the three items keep their saved order
            // 105, 103, 202.
            Assert.Equal("部门员工R1|按部门|True|3|True", string.Join("|", report.ReportName, report.Comment, report.IsShowWeek, report.StartDay, report.ShowStyle));
            Assert.Equal("R1|105,R1|103,R1|202", Join(report.ListID, i => i.ReportId + "|" + i.DefineId));
            Assert.Equal("R1|103", Join(report.BaseColumns, c => c.ReportId + "|" + c.DefineId));
            Assert.Equal("R1|202", Join(report.HtoLColumns, c => c.ReportId + "|" + c.DefineId));
            Assert.Equal("R1|105|,", Join(report.ContentColumns, c => c.ReportId + "|" + c.DefineId + "|" + c.SplitValue));
            Assert.Equal("R1|202|1|生产部|1|1|1|0||,R1|106|1|1|2|2|0|1|202|生产部", Conditions(report));
            Assert.Equal("R1|1|1", Joins(report));

            // a report with no item yet, only its condition and columns
            ReportInfo bare = NewReport("R7");
            // With ListID cleared the report is saved with no items, yet it still reads back with
            // both conditions and its base column.
            bare.ListID.Clear();
            dao.SaveReport(bare);
            report = Reports()["R7"];
            Assert.Empty(report.ListID);
            Assert.Equal(2, report.ListReportInfoWhere.Count);
            Assert.Equal("R7|103", Join(report.BaseColumns, c => c.ReportId + "|" + c.DefineId));
        }

        [Fact]
        public void ReportIsSavedUnderAnEnglishCulture()
        {
            // The culture changes only around the save and is restored in finally, so it never
            // leaks into other tests on the same thread.
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                dao.SaveReport(NewReport("R4"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
            Assert.Equal("部门员工R4", Reports()["R4"].ReportName);
        }

        [Fact]
        public void ConditionsAndTableJoinsAreReplacedOnTheirOwn()
        {
            dao.SaveReport(NewReport("R2"));
            dao.SaveReport(NewReport("R3"));
            // Deleting R2's conditions and joins leaves those of R3 untouched, although R3 was
            // saved with identical content.
            dao.DeleteConditionByReportID("R2");
            dao.DeleteTableJoinByReportID("R2");
            Dictionary<string, ReportInfo> reports = Reports();
            Assert.Empty(reports["R2"].ListReportInfoWhere);
            Assert.Empty(reports["R2"].ListTableJoin);
            Assert.Equal(2, reports["R3"].ListReportInfoWhere.Count);
            Assert.Single(reports["R3"].ListTableJoin);

            // Saving them on their own then gives R2 just the new condition and join, with 0 for
            // the brackets and empty text for the parent fields.
            dao.SaveCondition(new List<ReportInfoWhere> { new ReportInfoWhere { ReportId = "R2", DefineId = "103", CalId = "7", CalValue = "1", JoinId = "1", Seq = 1 } });
            dao.SaveTableJoin(new List<ReportTableJoin> { new ReportTableJoin { ReportId = "R2", TableRelationId = "2", ShowStyle = 0 } });
            ReportInfo report = Reports()["R2"];
            Assert.Equal("R2|103|7|1|1|1|0|0||", Conditions(report));
            Assert.Equal("R2|2|0", Joins(report));
        }

        [Fact]
        public void DeletedReportLeavesNoRowsBehind()
        {
            dao.SaveReport(NewReport("R5"));
            dao.SaveReport(NewReport("R6"));
            // R6 still has its three items and one base column, so DeleteReport removes only R5's
            // rows.
            dao.DeleteReport("R5");
            Dictionary<string, ReportInfo> reports = Reports();
            Assert.False(reports.ContainsKey("R5"));
            Assert.Equal(3, reports["R6"].ListID.Count);
            Assert.Single(reports["R6"].BaseColumns);
        }

        [Fact]
        public void ReportSqlRunsOverEmployeesAndBranches()
        {
            // Only ReportSql is set. GetDtByStr runs it and returns its rows, here the two
            // employees of branch 100 in id order.
            DataTable dt = dao.GetDtByStr(new ReportInfo { ReportSql = EmployeesOfProduction });
            Assert.Equal("9|张三|生产部,10|李四|生产部", Join(dt.Rows.Cast<DataRow>(), r => r["COL_103"] + "|" + r["COL_105"] + "|" + r["COL_202"]));
        }

        [Fact]
        public void ValidationTellsGoodSqlFromBad()
        {
            // valiDateReport gives true for SQL the database accepts, and false for an unknown
            // column or for a condition cut off after "=".
            Assert.True(dao.valiDateReport(EmployeesOfProduction.Replace(" ORDER BY E.EMPLOYEEID", "")));
            Assert.True(dao.valiDateReport("SELECT EMPLOYEECODE, EMPLOYEENAME FROM KQZ_EMPLOYEE"));
            Assert.False(dao.valiDateReport("SELECT NOSUCHCOLUMN FROM KQZ_EMPLOYEE"));
            Assert.False(dao.valiDateReport("SELECT EMPLOYEECODE FROM KQZ_EMPLOYEE WHERE EMPLOYEENAME ="));
        }

        [Fact]
        public void CatalogueOffersTheTablesAndColumnsOfTheDatabase()
        {
            List<DBTable> tables;
            Assert.Equal(0, dao.GetDBTableInfo(out tables));
            Assert.Equal("1|KQZ_EMPLOYEE|员工,2|KQZ_BRCH|部门,3|KQZ_CARD|打卡记录,4|KQZ_RESULTATTINFO|考勤结果",
                Join(tables, t => t.TableId + "|" + t.TableName + "|" + t.TableShowName));
            DBTableColumn code = tables[0].GetTableColumns().Single(c => c.ColumnId == "103");
            Assert.Equal("EMPLOYEECODE|工号|1", code.ColumnName + "|" + code.ColumnShowName + "|" + code.TableId);
            Assert.Equal(MySqlDbType.VarChar, code.DataType.DataType);
            Assert.Equal(MySqlDbType.DateTime, tables[2].GetTableColumns().Single(c => c.ColumnName == "CARDTIME").DataType.DataType);
            // The catalogue columns of the first two tables are run as a SELECT, so a column
            // listed under a name the table lacks would fail validation.
            foreach (DBTable table in tables.Take(2))
            {
                Assert.True(dao.valiDateReport("SELECT " + Join(table.TableColumns, c => c.ColumnName) + " FROM " + table.TableName), table.TableName);
            }

            List<DBAtomItem> atoms;
            Assert.Equal(0, dao.GetDBItemInfo(out atoms));
            // There is one atom item per catalogue column, so the atom count equals the sum of the
            // tables' column counts.
            Assert.Equal(tables.Sum(t => t.TableColumns.Count), atoms.Count);
            DBAtomItem name = atoms.Single(a => a.ItemId == "105");
            Assert.Equal("姓名|Character|KQZ_EMPLOYEE|2|1", string.Join("|", name.ItemName, name.DataType, name.TableName, name.DefineType, name.TableId));

            // The atom from GetAllAtomItem holds the column name in ItemName and the caption in
            // ItemShowName, whereas GetDBItemInfo's atom had the caption in ItemName.
            name = dao.GetAllAtomItem()["105"];
            Assert.Equal("EMPLOYEENAME|姓名|Character|KQZ_EMPLOYEE|2|1", string.Join("|", name.ItemName, name.ItemShowName, name.DataType, name.TableName, name.DefineType, name.TableId));
            DBItem time = dao.GetAllDBItemInfo()["303"];
            Assert.Equal("打卡时间|DateTime|2", string.Join("|", time.ItemName, time.DataType, time.DefineType));
        }

        [Fact]
        public void CatalogueOffersOperatorsFunctionsAndColours()
        {
            List<DBFunction> functions;
            List<DBExpressCalcuted> arithmetic;
            List<DBCal> comparisons;
            List<DBJoin> joins;
            List<ReportBackgroundColor> colours;
            // Summing the five return codes lets a single assert cover all five calls.
            Assert.Equal(0, dao.GetDBFunctionInfo(out functions) + dao.GetDBExpressCalcutedInfo(out arithmetic) + dao.GetDBCalInfo(out comparisons)
                + dao.GetDBJoinInfo(out joins) + dao.GetReportBackgroundColor(out colours));
            Assert.Equal("1SUM,2COUNT,3MAX,4MIN,5AVG", Join(functions, f => f.FunctionId + f.FunctionName));
            Assert.Equal("1+加,2-减,3*乘,4/除", Join(arithmetic, e => e.ExpressCalcutedId + e.ExpressCalcutedName + e.ExpressCalcutedShowName));
            Assert.Equal("1=等于,2<>不等于,3>大于,4>=大于等于,5<小于,6<=小于等于,7LIKE包含", Join(comparisons, c => c.CalId + c.CalName + c.CalShowName));
            Assert.Equal("1AND并且,2OR或者", Join(joins, j => j.JoinId + j.JoinName + j.JoinShowName));
            Assert.Equal("1White,2LightYellow,3LightBlue,4LightGreen,5LightPink,6LightGray", Join(colours, c => c.Id + c.Name));
        }

        [Fact]
        public void CatalogueOffersTableRelationsAndKeys()
        {
            List<DBTableRelations> relations;
            List<DBSameTableInfo> keys;
            Assert.Equal(0, dao.GetTableRelations(out relations) + dao.GetDBSameTableInfo(out keys));
            // Each relation links table 1 to another table through columns of the same name, and
            // the key list gives each table's primary key columns.
            Assert.Equal("1:1-2:BRCHID=BRCHID,2:1-3:EMPLOYEEID=EMPLOYEEID,3:1-4:EMPLOYEEID=EMPLOYEEID", Join(relations, r => r.RelationId + ":" + r.TableId1 + "-" + r.TableId2
                + ":" + Join(r.TableColumnRelations, c => c.Col1 + "=" + c.Col2)));
            Assert.Equal("1EMPLOYEEID,2BRCHID,3CARDID,4RESULTATTINFOID", Join(keys, k => k.TableId + string.Join("", k.TablePKs)));
        }

        /// <summary>
        /// Fetches a catalogue column item by id, to be used as an operand in the items built
        /// below.
        /// </summary>
        private DBAtomItem Atom(string id)
        {
            return dao.GetAllAtomItem()[id];
        }

        /// <summary>
        /// Gives the registry's name, data type and define type for an id, or null when the id is
        /// not registered, so one assert checks both presence and content.
        /// </summary>
        private string Registered(string id)
        {
            DBItem item;
            return dao.GetAllDBItemInfo().TryGetValue(id, out item) ? item.ItemName + "|" + item.DataType + "|" + item.DefineType : null;
        }

        [Fact]
        public void ConstantsAreSavedReadBackModifiedAndRemoved()
        {
            // The two constants differ in constant type: C1 passes AllItemType.ConstantNumber,
            // which reads back as 1, and C2 passes the literal "2".
            DBConstantItem eight = new DBConstantItem("C1", "八", AllItemType.Numeric, "8", AllItemType.ConstantNumber, AllItemType.Constant);
            DBConstantItem word = new DBConstantItem("C2", "文字", AllItemType.Character, "ABC", "2", AllItemType.Constant);
            dao.SaveDbItem(eight);
            dao.SaveDbItem(word);
            Dictionary<string, DBConstantItem> constants = dao.GetAllConstantItem();
            Assert.Equal("8|1|Numeric|1", string.Join("|", constants["C1"].ConstantValue, constants["C1"].ConstantType, constants["C1"].DataType, constants["C1"].DefineType));
            Assert.Equal("ABC|2|Character", string.Join("|", constants["C2"].ConstantValue, constants["C2"].ConstantType, constants["C2"].DataType));
            Assert.Equal("八|Numeric|1", Registered("C1"));

            // Removing with true deletes the constant but keeps its registry entry, so it can be
            // saved again with new content; removing with false, below, clears both.
            dao.RemoveDbItem(eight, true);
            Assert.False(dao.GetAllConstantItem().ContainsKey("C1"));
            Assert.Equal("八|Numeric|1", Registered("C1"));
            eight.ConstantValue = "9";
            eight.ItemName = "九";
            dao.SaveDbItem(eight);
            Assert.Equal("9", dao.GetAllConstantItem()["C1"].ConstantValue);
            Assert.Equal("九|Numeric|1", Registered("C1"));

            dao.RemoveDbItem(eight, false);
            Assert.False(dao.GetAllConstantItem().ContainsKey("C1"));
            Assert.Null(Registered("C1"));
            Assert.Equal("ABC", dao.GetAllConstantItem()["C2"].ConstantValue);
        }

        [Fact]
        public void ArithmeticItemIsSavedReadBackAndRemoved()
        {
            DBConstantItem one = new DBConstantItem("C3", "一", AllItemType.Numeric, "1", AllItemType.ConstantNumber, AllItemType.Constant);
            dao.SaveDbItem(one);
            // The expression adds constant C3 to catalogue column 103 and reads back with both
            // operands and define type 4.
            DBExpressCalcutedItem plus = new DBExpressCalcutedItem("E1", "工号加一", AllItemType.Numeric, new DBExpressCalcuted("1", "+", "加"), Atom("103"), one, AllItemType.Express);
            dao.SaveDbItem(plus);
            DBExpressCalcutedItem item = dao.GetAllExpressItemInfo()["E1"];
            Assert.Equal("+|103|C3|4|", string.Join("|", item.ExpressCalcuted.ExpressCalcutedName, item.LeftItem.ItemId, item.RightItem.ItemId, item.DefineType, item.DataType));
            Assert.Equal("工号加一|Numeric|4", Registered("E1"));
            dao.RemoveDbItem(plus, false);
            Assert.False(dao.GetAllExpressItemInfo().ContainsKey("E1"));
            Assert.Null(Registered("E1"));
        }

        [Fact]
        public void FunctionItemIsSavedReadBackAndRemoved()
        {
            // The item applies COUNT (function id 2) to column 101 and reads back with that
            // function and operand under define type 3.
            DBFunctionItem count = new DBFunctionItem("F1", "人数", AllItemType.Numeric, new DBFunction("2", "COUNT"), Atom("101"), AllItemType.Function);
            dao.SaveDbItem(count);
            DBFunctionItem item = dao.GetAllFunctionItemInfo()["F1"];
            Assert.Equal("2|COUNT|101|3", string.Join("|", item.DBFuncitonInfo.FunctionId, item.DBFuncitonInfo.FunctionName, item.FunctionItem.ItemId, item.DefineType));
            Assert.Equal("人数|Numeric|3", Registered("F1"));
            dao.RemoveDbItem(count, false);
            Assert.False(dao.GetAllFunctionItemInfo().ContainsKey("F1"));
            Assert.Null(Registered("F1"));
        }

        [Fact]
        public void CaseItemIsSavedWithItsWhensReadBackAndRemoved()
        {
            DBConstantItem yes = new DBConstantItem("C4", "是", AllItemType.Character, "是", "2", AllItemType.Constant);
            dao.SaveDbItem(yes);
            DBCaseItem check = new DBCaseItem("K1", "考勤否", AllItemType.Character, Atom("106"), AllItemType.Case);
            check.AddCase(new DBCaseWhen(Atom("106"), yes, "K1"));
            // This WHEN has no value item, and it reads back with an empty value id, shown as
            // "102=" in the expected text.
            check.AddCase(new DBCaseWhen(Atom("102"), null, "K1"));
            dao.SaveDbItem(check);
            DBCaseItem item = dao.GetAllCaseInfo()["K1"];
            Assert.Equal("106|5|106=C4,102=", item.CaseItem.ItemId + "|" + item.DefineType + "|" + Join(item.CaseWhen, w => w.BoolDefineItem.ItemId + "=" + w.ValueDefineItem.ItemId));
            Assert.Equal("考勤否|Character|5", Registered("K1"));

            // The replacement has no operand item and a single WHEN. Removing it with true and
            // saving it again swaps in the new WHEN list under the same id K1.
            check = new DBCaseItem("K1", "考勤否", AllItemType.Character, null, AllItemType.Case);
            check.AddCase(new DBCaseWhen(Atom("102"), yes, "K1"));
            dao.RemoveDbItem(check, true);
            dao.SaveDbItem(check);
            item = dao.GetAllCaseInfo()["K1"];
            Assert.Equal("|102=C4", item.CaseItem.ItemId + "|" + Join(item.CaseWhen, w => w.BoolDefineItem.ItemId + "=" + w.ValueDefineItem.ItemId));

            // Removing with false clears the WHEN rows, the case item and its registry entry.
            dao.RemoveDbItem(check, false);
            Dictionary<string, Dictionary<string, string>> whens;
            dao.GetAllCaseWhenInfo(out whens);
            Assert.False(whens.ContainsKey("K1"));
            Assert.False(dao.GetAllCaseInfo().ContainsKey("K1"));
            Assert.Null(Registered("K1"));
        }

        [Fact]
        public void CastItemsAreSavedReadBackAndRemoved()
        {
            // Casts read back with their target MySqlDbType and length, and a cast given no length
            // comes back with 0.
            DBCastItem number = new DBCastItem("T1", "工号数字", AllItemType.Numeric, Atom("103"), AllItemType.Cast, new DBDataType(MySqlDbType.Int32));
            DBCastItem text = new DBCastItem("T2", "编号文字", AllItemType.Character, Atom("101"), AllItemType.Cast, new DBDataType(MySqlDbType.VarChar), 20);
            dao.SaveDbItem(number);
            dao.SaveDbItem(text);
            Dictionary<string, DBCastItem> casts = dao.GetAllCastInfo();
            Assert.Equal("103|Int32|0|6", string.Join("|", casts["T1"].DefineItem.ItemId, casts["T1"].CastParam.DataType, casts["T1"].CastTypeLength, casts["T1"].DefineType));
            Assert.Equal("101|VarChar|20", string.Join("|", casts["T2"].DefineItem.ItemId, casts["T2"].CastParam.DataType, casts["T2"].CastTypeLength));
            // a type the executor names in another case than its own list (Binary, BINARY)
            dao.SaveDbItem(new DBCastItem("T3", "编号字节", AllItemType.Character, Atom("101"), AllItemType.Cast, new DBDataType(MySqlDbType.Binary), 8));
            Assert.Equal(MySqlDbType.Binary, dao.GetAllCastInfo()["T3"].CastParam.DataType);
            Assert.Equal("工号数字|Numeric|6", Registered("T1"));
            // Removing T1 leaves T2 in place, so removal goes by item id.
            dao.RemoveDbItem(number, false);
            Assert.False(dao.GetAllCastInfo().ContainsKey("T1"));
            Assert.Null(Registered("T1"));
            Assert.True(dao.GetAllCastInfo().ContainsKey("T2"));
        }

        [Fact]
        public void AtomsAreNotSavedAndUnknownTypesAreRefused()
        {
            // Saving a DBAtomItem writes nothing to the registry, and once its DefineType is
            // changed to 9, SaveDbItem throws RCSException.
            DBAtomItem atom = new DBAtomItem("X1", "新列", AllItemType.Numeric, "KQZ_EMPLOYEE", AllItemType.Atom, "1");
            dao.SaveDbItem(atom);
            Assert.Null(Registered("X1"));
            atom.DefineType = "9";
            Assert.Throws<RCSException>(() => dao.SaveDbItem(atom));
        }
    }
}
