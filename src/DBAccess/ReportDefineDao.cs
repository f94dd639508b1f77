/*
 * Loads and saves report definitions and the expression items and metadata they are built from, in
 * a Firebird database, through the DbExecute instance the constructor gets from its IExecuteSql.
 * GetReportInfo builds one ReportInfo per report from a sorted join of reports and their items. It
 * then attaches conditions, base columns, HOL columns, content columns and table joins by looking
 * each report up in the dictionary it has just built. SaveReport writes those same tables, parent
 * row first, then calls SaveCondition and SaveTableJoin. The Delete methods each clear one table.
 * The Get loaders fill lists or dictionaries from lookup tables, and several fold the rows of an
 * ordered join into one object per key. SaveDbItem sends each item to the stored procedure for its
 * type.
 */
using System.Collections.Generic;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Common.Report;
using Brilator.KMS.Common.ReportDefine;
using Brilator.KMS.Common.Struct;
using Brilator.KMS.Remoting;
using Brilator.RCS.DBCommon;
using System;
using Brilator.KMS.Common.Item;
using Brilator.KMS.Common.Info;
using Brilator.KMS.Common.DicInfo;
using Brilator.KMS.Utility;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 报表定义方法
    /// </summary>
    public class ReportDefineDao : IReportDefineDao
    {
        //报表定义访问数据库对象
        DbExecute dbExecute;

        /// <summary>
        /// 构造函数,为执行sql的对象赋值
        /// </summary>
        /// <param name="iExecuteSql"></param>
        public ReportDefineDao(IExecuteSql iExecuteSql)
        {
            ////转换执行sql的实现对象
            dbExecute = iExecuteSql as DbExecute;
        }

        /// <summary>
        /// 加载报表
        /// </summary>
        /// <param name="dicReprotInfo">保存报表 键 报表ID</param>
        public void GetReportInfo(out Dictionary<string, ReportInfo> dicReprotInfo)
        {
            #region 从数据库获取报表,table,按照id出现的先后排序

            //声明数据库对象保存数据
            IDataReader dr = null;
            //报表
            ReportInfo report = null;
            //保存当前报表报表id
            string reportId = string.Empty;
            //保存前一次报表id
            string prevReportId = string.Empty;
            //实例化集合对象
            dicReprotInfo = new Dictionary<string, ReportInfo>();

            //执行查询sql加载所有报表集合
            string sql = @"SELECT T1.REPORTID,T1.REPORTNAME,T2.DEFINEID,T1.ISSHOWWEEK,T1.STARTDAY,T1.SHOWSTYLE,T1.COMMENT,T2.SEQUENCE
                            FROM KQZ_DZ_REPORTINFO T1 LEFT JOIN KQZ_DZ_REPORT_ITEMS T2 ON T1.REPORTID = T2.REPORTID ORDER BY T1.REPORTID,T2.SEQUENCE";
            // dr is shared by five queries in turn; the finally below closes whichever reader it
            // refers to when an exception leaves the try.
            try
            {
                // ExcuteQuery hands back an open reader through dr; each block below reads it to
                // the end and closes it before dr is reused.
                dbExecute.ExcuteQuery(sql, out dr);

                // The ORDER BY REPORTID, SEQUENCE keeps each report's rows together, so a change
                // of id means the previous report is complete. For example, rows R1/A, R1/B,
                // R2/null give R1 with items A and B, and R2 with no items.
                while (dr.Read())
                {
                    // prevReportId is empty only before the first row, so the first report is
                    // created without adding anything to the dictionary.
                    if (prevReportId == string.Empty)
                    {
                        report = new ReportInfo();
                    }
                    else if (prevReportId != Convert.ToString(dr["REPORTID"]))
                    {
                        // The finished report is added when the id changes. Because rows for one
                        // id are contiguous, each id reaches Add once; a repeated key would make
                        // Dictionary.Add throw.
                        dicReprotInfo.Add(report.ReportID, report);
                        // A new ReportInfo is started for the new id; the property assignments
                        // below fill it from this same row.
                        report = new ReportInfo();                        
                    }
                    //为报表 对象赋值
                    report.ReportID = Convert.ToString(dr["REPORTID"]);
                    // The LEFT JOIN repeats the report columns on every item row, so these header
                    // fields are simply rewritten with the same values on each row of one report.
                    report.ReportName = Convert.ToString(dr["REPORTNAME"]);

                    //为报表集合对象赋值（报表没有项目时不加）
                    if (!(dr["DEFINEID"] is DBNull))
                    {
                        // The SEQUENCE value is passed on as a string; items arrive in ascending
                        // SEQUENCE order because of the ORDER BY.
                        ReportItem item = new ReportItem(report.ReportID, Convert.ToString(dr["DEFINEID"]), Convert.ToString(dr["SEQUENCE"]));
                        // Rows whose DEFINEID is null come from reports with no items in the LEFT
                        // JOIN; they set the header fields but add nothing to ListID.
                        report.ListID.Add(item);
                    }

                    // A null ISSHOWWEEK leaves IsShowWeek at whatever value ReportInfo starts
                    // with; the same holds for STARTDAY and SHOWSTYLE below.
                    if (!(dr["ISSHOWWEEK"] is DBNull))
                        report.IsShowWeek = Convert.ToBoolean(dr["ISSHOWWEEK"]);

                    // STARTDAY is narrowed to Int16, so a stored value outside −32768..32767
                    // throws OverflowException.
                    if (!(dr["STARTDAY"] is DBNull))
                        report.StartDay = Convert.ToInt16(dr["STARTDAY"]);

                    // SHOWSTYLE is read as a Boolean here, while the table-join SHOWSTYLE further
                    // down is read as an Int32.
                    if (!(dr["SHOWSTYLE"] is DBNull))
                        report.ShowStyle = Convert.ToBoolean(dr["SHOWSTYLE"]);

                    // Convert.ToString turns a null COMMENT into an empty string, so Comment is
                    // never null after loading.
                    report.Comment = Convert.ToString(dr["COMMENT"]);

                    // Remembering the id lets the next row tell whether it continues this report
                    // or starts another.
                    prevReportId = report.ReportID;
                }

                // report is still null only when the query returned no rows, in which case the
                // dictionary stays empty.
                if (report != null)
                    dicReprotInfo.Add(report.ReportID, report);

                // The reader must be closed before dr is reassigned, because the finally only sees
                // the last reader held in dr.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
                #endregion

                #region 给报表附属信息赋值
                #region 集合对象赋值
                //sql指令
                sql = @"SELECT REPORTID,DEFINEID,CALID,CALVALUE,JOINID,SEQ,DefineIDParent,calValueParent,
                            HASLEFTBRA,HASRIGHTBRA FROM KQZ_DZ_REPORT_WHERE";

                // This query has no ORDER BY, so conditions are appended in whatever order the
                // database returns them; their Seq value is stored on each object but not used for
                // sorting here.
                dbExecute.ExcuteQuery(sql, out dr);

                // Each condition row becomes one ReportInfoWhere appended to its report's
                // ListReportInfoWhere.
                while (dr.Read())
                {
                    // A fresh object is made per row, because the list keeps references to them.
                    ReportInfoWhere reportInfoWhere = new ReportInfoWhere();

                    // ReportId is the key used below to find the owning report.
                    reportInfoWhere.ReportId = Convert.ToString(dr["REPORTID"]);
                    // String columns go through Convert.ToString, so a null in any of them becomes
                    // an empty string rather than null.
                    reportInfoWhere.DefineId = Convert.ToString(dr["DEFINEID"]);
                    // CalId and JoinId are filled from Convert.ToString; SaveCondition later binds
                    // them as Integer parameters.
                    reportInfoWhere.CalId = Convert.ToString(dr["CALID"]);
                    // CalValue holds the comparison value as text.
                    reportInfoWhere.CalValue = Convert.ToString(dr["CALVALUE"]);
                    // JoinId is written back by SaveCondition as an Integer parameter.
                    reportInfoWhere.JoinId = Convert.ToString(dr["JOINID"]);
                    // SEQ, HASLEFTBRA and HASRIGHTBRA must be non-null: Convert.ToInt32 on DBNull
                    // throws InvalidCastException, which aborts the whole load.
                    reportInfoWhere.Seq = Convert.ToInt32(dr["SEQ"]);
                    // HasLeftBra is read as an Int32 and saved back as a SmallInt.
                    reportInfoWhere.HasLeftBra = Convert.ToInt32(dr["HASLEFTBRA"]);
                    // HasRightBra follows the same rule as HasLeftBra.
                    reportInfoWhere.HasRightBra = Convert.ToInt32(dr["HASRIGHTBRA"]);
                    // DefineIDParent and calValueParent are copied without change; null columns
                    // become empty strings.
                    reportInfoWhere.ParentItemID = Convert.ToString(dr["DefineIDParent"]);
                    // The parent calculation value is copied in the same way.
                    reportInfoWhere.CalValueparentID = Convert.ToString(dr["calValueParent"]);

                    // The indexer requires the condition's REPORTID to be among the reports loaded
                    // above; otherwise it throws KeyNotFoundException. The base, HOL, content and
                    // table-join loops below share this rule.
                    dicReprotInfo[reportInfoWhere.ReportId].ListReportInfoWhere.Add(reportInfoWhere);
                }

                // Closed before dr is reused for the base-column query.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
                #endregion

                #region 基础列 非基础列 内容列赋值

                // Each base-column row adds one ReportBaseCol to its report; no ordering is
                // applied.
                sql = "SELECT REPORTID,DEFINEID FROM KQZ_DZ_REPORT_BASECOL";
                // Opens the base-column reader into dr.
                dbExecute.ExcuteQuery(sql, out dr);

                // Reads every base-column row.
                while (dr.Read())
                {
                    // reportId is reused as scratch storage for the key of the current row.
                    reportId = Convert.ToString(dr["REPORTID"]);
                    // The stored DEFINEID has no "COL_" text, because SaveReport strips it before
                    // inserting.
                    ReportBaseCol baseCol = new ReportBaseCol(reportId, Convert.ToString(dr["DEFINEID"]));
                    // The owning report must already be in the dictionary.
                    dicReprotInfo[reportId].BaseColumns.Add(baseCol);
                }

                // Closed before the HOL query reuses dr.
                if (dr != null && !dr.IsClosed)
                    dr.Close();


                // HOL rows are loaded the same way as base columns, into HtoLColumns.
                sql = "SELECT REPORTID,DEFINEID FROM KQZ_DZ_REPORT_HOL";
                // Opens the HOL reader into dr.
                dbExecute.ExcuteQuery(sql, out dr);

                // Reads every HOL row.
                while (dr.Read())
                {
                    // Key of the report that owns this row.
                    reportId = Convert.ToString(dr["REPORTID"]);
                    // One ReportHol per row.
                    ReportHol holCol = new ReportHol(reportId, Convert.ToString(dr["DEFINEID"]));                           
                    // HtoLColumns is the list that SaveReport writes back to KQZ_DZ_REPORT_HOL.
                    dicReprotInfo[reportId].HtoLColumns.Add(holCol);
                }

                // Closed before the content query reuses dr.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
                     

                //查询内容列定义子Id和分隔值并赋值.
                sql = "SELECT REPORTID,DEFINEID,SPLITVALUE FROM KQZ_DZ_REPORT_CONTENT";

                // Content rows also carry SPLITVALUE, which is passed to ReportContent as text.
                dbExecute.ExcuteQuery(sql, out dr);

                // Reads every content row.
                while (dr.Read())
                {
                    // Key of the report that owns this row.
                    reportId = Convert.ToString(dr["REPORTID"]);
                    // A null SPLITVALUE becomes an empty string through Convert.ToString.
                    ReportContent cntCol = new ReportContent(reportId, Convert.ToString(dr["DEFINEID"]),
                        Convert.ToString(dr["SPLITVALUE"]));
              
                    // ContentColumns is the list that SaveReport writes back to
                    // KQZ_DZ_REPORT_CONTENT.
                    dicReprotInfo[reportId].ContentColumns.Add(cntCol);
                }

                // Closed before the table-join query reuses dr.
                if (dr != null && !dr.IsClosed)
                    dr.Close();

                #endregion

                #region 多表连接查询dr
                //查询报表表连接关系信息
                sql = @"SELECT REPORTID,TABLERELATIONID,SHOWSTYLE FROM KQZ_DZ_REPORT_TABLEJOIN";
                // Each table-join row links a report to one table relation id together with a
                // display style.
                dbExecute.ExcuteQuery(sql, out dr);

                // One ReportTableJoin per row.
                while (dr.Read())
                {
                    // Created fresh, because the report's list keeps the reference.
                    ReportTableJoin reportTableJoin = new ReportTableJoin();
                    // ReportId is the key used to find the owning report.
                    reportTableJoin.ReportId = Convert.ToString(dr["REPORTID"]);
                    // TableRelationId is the value FindTableJoinID compares against.
                    reportTableJoin.TableRelationId = Convert.ToString(dr["TABLERELATIONID"]);
                    // A null SHOWSTYLE throws InvalidCastException here.
                    reportTableJoin.ShowStyle = Convert.ToInt32(dr["SHOWSTYLE"]);
                  
                    // The owning report must already be in the dictionary.
                    dicReprotInfo[reportTableJoin.ReportId].ListTableJoin.Add(reportTableJoin);
                }
                // Normal close; the finally below handles the case where an exception occurred.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
                #endregion
                #endregion
            }
            finally
            {
                // Runs on both success and failure, so an exception in any block still releases
                // the reader open at that moment.
                if (dr != null && !dr.IsClosed)
                    dr.Close();
            }
        }

        /// <summary>
        /// 删除报表
        /// </summary>
        /// <param name="reportID"></param>
        public void DeleteReport(string reportID)
        {
            // Removes only the KQZ_DZ_REPORTINFO row; conditions and table joins are removed by
            // the two methods that follow.
            string sql = "DELETE FROM KQZ_DZ_REPORTINFO WHERE REPORTID = @REPORTID";
            // One parameter is needed, for the report id.
            FbParameter[] param = new FbParameter[1];
            // The id is bound as Char here, while the condition and table-join deletes bind it as
            // VarChar.
            param[0] = new FbParameter("@REPORTID", FbDbType.Char) { Value = reportID };
            // The SQL and its parameter are run through dbExecute as a non-query.
            dbExecute.ExecuteNonQuery(sql, param);
        }

        /// <summary>
        /// 删除报表的条件
        /// </summary>
        /// <param name="reportID"></param>
        public void DeleteConditionByReportID(string reportID)
        {
            // Removes every condition row of the report, so a caller can delete them and then save
            // a new set with SaveCondition.
            string sql = "DELETE FROM KQZ_DZ_REPORT_WHERE WHERE REPORTID = @REPORTID";
            // One parameter is needed, for the report id.
            FbParameter[] param = new FbParameter[1];
            // Bound as VarChar.
            param[0] = new FbParameter("@REPORTID", FbDbType.VarChar) { Value = reportID };
            // Runs the delete as a non-query.
            dbExecute.ExecuteNonQuery(sql, param);
        }

        /// <summary>
        /// 删除表连接
        /// </summary>
        /// <param name="reportID"></param>
        public void DeleteTableJoinByReportID(string reportID)
        {
            // Removes every table-join row of the report, the counterpart of SaveTableJoin.
            string sql = "DELETE FROM KQZ_DZ_REPORT_TABLEJOIN WHERE REPORTID=@REPORTID";
            // One parameter is needed, for the report id.
            FbParameter[] param = new FbParameter[1];
            // Bound as VarChar.
            param[0] = new FbParameter("@REPORTID", FbDbType.VarChar) { Value = reportID };
            // Runs the delete as a non-query.
            dbExecute.ExecuteNonQuery(sql, param);
        }

        /// <summary>
        /// 保存报表的条件
        /// </summary>
        public void SaveCondition(List<ReportInfoWhere> listReportWhere)
        {
            // An empty list inserts nothing.
            string sql = string.Empty;

            // Each condition is inserted by its own ExecuteNonQuery call, in list order.
            foreach (ReportInfoWhere item in listReportWhere)
            {
                // The same text is reassigned on every pass; the columns match those that
                // GetReportInfo reads back.
                sql = @"INSERT INTO KQZ_DZ_REPORT_WHERE (REPORTID,DEFINEID,CALVALUE,CALID,JOINID,SEQ,DefineIDParent,calValueParent,
                                HASLEFTBRA,HASRIGHTBRA) VALUES (@REPORTID,@DEFINEID,@CALVALUE,@CALID,@JOINID,@SEQ,@DefineIDParent,@calValueParent,
                                @HASLEFTBRA,@HASRIGHTBRA)";

                // Ten parameters, in the order of the VALUES list, are built anew for each row.
                FbParameter[] param = new FbParameter[10];
                // ReportId ties the row to its report.
                param[0] = new FbParameter("@REPORTID", FbDbType.VarChar) { Value = item.ReportId };
                // DEFINEID is the item the condition tests.
                param[1] = new FbParameter("@DEFINEID", FbDbType.VarChar) { Value = item.DefineId };
                // CALVALUE is the comparison value, bound as text.
                param[2] = new FbParameter("@CALVALUE", FbDbType.VarChar) { Value = item.CalValue };
                
                // CalId and JoinId receive Convert.ToString results in GetReportInfo but are bound
                // as Integer parameters here.
                param[3] = new FbParameter("@CALID", FbDbType.Integer) { Value = item.CalId  };
                // JOINID is bound as Integer.
                param[4] = new FbParameter("@JOINID", FbDbType.Integer) { Value = item.JoinId };
                // Seq is stored as given; nothing here renumbers it.
                param[5] = new FbParameter("@SEQ", FbDbType.Integer) { Value = item.Seq };

                // The parent item id is stored as text.
                param[6] = new FbParameter("@DefineIDParent", FbDbType.VarChar) { Value = item.ParentItemID };
                // The parent calculation value is stored as text.
                param[7] = new FbParameter("@calValueParent", FbDbType.VarChar) { Value = item.CalValueparentID };
                // The bracket flags are read as Int32 but stored as SmallInt.
                param[8] = new FbParameter("@HASLEFTBRA", FbDbType.SmallInt) { Value = item.HasLeftBra };
                // The right-bracket flag is stored as SmallInt.
                param[9] = new FbParameter("@HASRIGHTBRA", FbDbType.SmallInt) { Value = item.HasRightBra };

                // Runs the insert for this condition.
                dbExecute.ExecuteNonQuery(sql, param);
            }   
        }

        /// <summary>
        /// 保存表间连接关系
        /// </summary>
        public void SaveTableJoin(List<ReportTableJoin> listReportTableJoin)
        {
            // An empty list inserts nothing.
            string sql = string.Empty;

            // Each table join is inserted separately, in list order.
            foreach (ReportTableJoin item in listReportTableJoin)
            {
                // Columns match those GetReportInfo reads from KQZ_DZ_REPORT_TABLEJOIN.
                sql = @"INSERT INTO KQZ_DZ_REPORT_TABLEJOIN (REPORTID,TABLERELATIONID,SHOWSTYLE) VALUES (@REPORTID,@TABLERELATIONID,@SHOWSTYLE) ";

                // Three parameters are built anew for each row.
                FbParameter[] param = new FbParameter[3];
                // ReportId ties the row to its report.
                param[0] = new FbParameter("@REPORTID", FbDbType.VarChar) { Value = item.ReportId };
                // TableRelationId names the relation used.
                param[1] = new FbParameter("@TABLERELATIONID", FbDbType.VarChar) { Value = item.TableRelationId };
                // ShowStyle is an Int32 in GetReportInfo and is stored as SmallInt.
                param[2] = new FbParameter("@SHOWSTYLE", FbDbType.SmallInt) { Value = item.ShowStyle};

                // Runs the insert for this join.
                dbExecute.ExecuteNonQuery(sql, param);
            }
        }

        /// <summary>
        /// 保存报表
        /// </summary>
        /// <param name="reportInfo"></param>
        public void SaveReport(ReportInfo reportInfo)
        {
            #region 报表信息表保存
            // The header row is inserted first, before the child rows that reference the report.
            string sql = string.Empty;
            // HWAdminID and CreateDate are not part of ReportInfo and are not read back by
            // GetReportInfo.
            sql = @"INSERT INTO KQZ_DZ_REPORTINFO (ReportID,ReportName,HWAdminID,CreateDate,IsShowWeek,StartDay,ShowStyle,Comment) 
                    values (@ReportID,@ReportName,@HWAdminID,@CreateDate,@IsShowWeek,@StartDay,@ShowStyle,@Comment)";

            // Eight parameters, matching the VALUES list.
            FbParameter[] param = new FbParameter[8];
            // ReportID is bound as Char.
            param[0] = new FbParameter("@ReportID", FbDbType.Char) { Value = reportInfo.ReportID };
            // ReportName is bound as VarChar.
            param[1] = new FbParameter("@ReportName", FbDbType.VarChar) { Value = reportInfo.ReportName };
            // HWAdminID is always written as NULL.
            param[2] = new FbParameter("@HWAdminID", FbDbType.Integer) { Value = DBNull.Value };
            // CreateDate is the local time of the save, not a value from reportInfo.
            param[3] = new FbParameter("@CreateDate", FbDbType.TimeStamp) { Value = DateTime.Now };
            // IsShowWeek is a Boolean bound as SmallInt; GetReportInfo reads it back with
            // Convert.ToBoolean.
            param[4] = new FbParameter("@IsShowWeek", FbDbType.SmallInt) { Value = reportInfo.IsShowWeek };
            // StartDay is bound as SmallInt, matching the Int16 read in GetReportInfo.
            param[5] = new FbParameter("@StartDay", FbDbType.SmallInt) { Value = reportInfo.StartDay };
            // ShowStyle is likewise a Boolean stored as SmallInt.
            param[6] = new FbParameter("@ShowStyle", FbDbType.SmallInt) { Value = reportInfo.ShowStyle };
            // Comment is bound as VarChar.
            param[7] = new FbParameter("@Comment", FbDbType.VarChar) { Value = reportInfo.Comment };
            // Inserts the header row.
            dbExecute.ExecuteNonQuery(sql, param); 
            #endregion

            #region 报表保存信息表
            //保存报表主要存储列信息和判断条件信息
            sql = @"INSERT INTO KQZ_DZ_REPORT_ITEMS (ReportID,DefineID,Sequence) values (@ReportID,@DefineID,@Sequence)";

            // Sequence numbers come from list position, not from each item's own value: three
            // items in ListID are stored as 0, 1 and 2.
            int sequence = 0;
            // Items are written in ListID order.
            foreach (ReportItem item in reportInfo.ListID)
            {
                // A new parameter array is built for each item.
                param = new FbParameter[3];
                // Every item row carries the id of the report itself rather than an id held by the
                // item.
                param[0] = new FbParameter("@ReportID", FbDbType.Char) { Value = reportInfo.ReportID };
                // DefineId is bound as Char.
                param[1] = new FbParameter("@DefineID", FbDbType.Char) { Value = item.DefineId };
                // The post-increment stores the current value and then advances it.
                param[2] = new FbParameter("@Sequence", FbDbType.Integer) { Value = sequence++ };

                // Inserts one item row.
                dbExecute.ExecuteNonQuery(sql, param);
            }
            #endregion

            #region 保存报表基础列/非基础列表
            // Base-column rows are written from BaseColumns.
            sql = "INSERT INTO KQZ_DZ_REPORT_BASECOL (REPORTID,DEFINEID) VALUES(@REPORTID,@DEFINEID)";

            // Each base column gives one row.
            foreach (ReportBaseCol item in reportInfo.BaseColumns)
            {
                // Two parameters per row.
                param = new FbParameter[2];
                // ReportId comes from the column object.
                param[0] = new FbParameter("@REPORTID", FbDbType.Char) { Value = item.ReportId };
                // Replace removes every occurrence of "COL_", not just a leading one; "COL_123" is
                // stored as "123".
                param[1] = new FbParameter("@DEFINEID", FbDbType.Char) { Value = item.DefineId.Replace("COL_","") };

                // Inserts one base-column row.
                dbExecute.ExecuteNonQuery(sql, param);
            }

            // HOL rows are written from HtoLColumns.
            sql = "INSERT INTO KQZ_DZ_REPORT_HOL (REPORTID,DEFINEID) VALUES(@REPORTID,@DEFINEID)";

            // Each HOL column gives one row.
            foreach (ReportHol item in reportInfo.HtoLColumns)
            {
                // Two parameters per row.
                param = new FbParameter[2];
                // ReportId comes from the column object.
                param[0] = new FbParameter("@REPORTID", FbDbType.Char) { Value = item.ReportId };
                // The same "COL_" stripping as for base columns.
                param[1] = new FbParameter("@DEFINEID", FbDbType.Char) { Value = item.DefineId.Replace("COL_","") };

                // Inserts one HOL row.
                dbExecute.ExecuteNonQuery(sql, param);
            }                    

            // Content rows are written with their split value.
            sql = "INSERT INTO KQZ_DZ_REPORT_CONTENT (REPORTID,DEFINEID,SPLITVALUE) VALUES(@REPORTID,@DEFINEID,@SPLITVALUE)";

            // Each content column gives one row.
            foreach (ReportContent item in reportInfo.ContentColumns)
            {
                // Three parameters per row.
                param = new FbParameter[3];
                // ReportId comes from the column object.
                param[0] = new FbParameter("@REPORTID", FbDbType.Char) { Value = item.ReportId };
                // The same "COL_" stripping as for base columns.
                param[1] = new FbParameter("@DEFINEID", FbDbType.Char) { Value = item.DefineId.Replace("COL_","") };
                // SplitValue is bound as Char.
                param[2] = new FbParameter("@SPLITVALUE", FbDbType.Char) { Value = item.SplitValue };

                // Inserts one content row.
                dbExecute.ExecuteNonQuery(sql, param);
            }       
            #endregion

            // Conditions and joins are saved through the public methods, so the rows are built
            // exactly as when those are called on their own.
            SaveCondition(reportInfo.ListReportInfoWhere);
            // Table joins are saved last.
            SaveTableJoin(reportInfo.ListTableJoin);
        }

        /// <summary>
        /// 查找报表的数据项中(或条件所用表的列中)是否有传进来的ID
        /// </summary>
        /// <param name="reportInfo"></param>
        /// <param name="id"></param>
        /// <param name="isWhereID"></param>
        /// <returns></returns>
        private bool FindWhereID(ReportInfo reportInfo, string id, bool isWhereID)
        {
            // The report's own data items are checked first; a match there returns true without
            // looking at any tables.
            foreach (DbItemStruct itemStruct in reportInfo.ListDbItemStruct)
            {
                // Compares the item id with the requested id.
                if (itemStruct.dbItem.ItemId == id)
                {
                    // Found among the report's data items.
                    return true;
                }
            }

            // Only when isWhereID is true are the columns of the report's tables searched as well.
            if (isWhereID)
            {
                // Each id in listTables is looked up in the shared DicBaseInfo.DicTableInfo.
                foreach (string tableId in reportInfo.listTables)
                {
                    // The indexer throws KeyNotFoundException if a listed table id is missing from
                    // DicTableInfo.
                    DBTable table = DicBaseInfo.DicTableInfo[tableId];
                    // Scans every column of the table.
                    foreach (DBTableColumn column in table.TableColumns)
                    {
                        // Matches on the column id.
                        if (column.ColumnId == id)
                        {
                            // Found among the table columns.
                            return true;
                        }
                    }
                }
            }
            // Reached when neither search matched.
            return false;
        }

        /// <summary>
        /// 查找在表间连接关系中，是否有传进来的连接关系ID
        /// </summary>
        /// <param name="reportInfo"></param>
        /// <param name="tableRelationId"></param>
        /// <returns></returns>
        private bool FindTableJoinID(ReportInfo reportInfo, string tableRelationId)
        {
            // Linear scan of the report's table joins for a matching relation id.
            foreach (ReportTableJoin item in reportInfo.ListTableJoin)
            {
                // Compares relation ids.
                if (item.TableRelationId == tableRelationId)
                {
                    // Returns on the first match.
                    return true;
                }
            }
            // An empty ListTableJoin always gives false.
            return false;
        }

        /// <summary>
        /// Runs the report's generated ReportSql as written, without parameters, and returns the
        /// resulting table.
        /// </summary>
        public DataTable GetDtByStr(ReportInfo reportInfo)
        {
            // Receives the table filled by GetExecuteDT.
            DataTable dtTemp = null;
            // No parameters are passed, so ReportSql must be complete SQL text.
            dbExecute.GetExecuteDT(reportInfo.ReportSql, null, out dtTemp);
            // Returns what GetExecuteDT produced.
            return dtTemp;
        }

        /// <summary>
        /// Checks that a SELECT can be prepared and run by adding a condition that matches no rows,
        /// and reports success or failure as a Boolean.
        /// </summary>
        public bool valiDateReport(string strSql)
        {
            // Every exception, whether from the string handling or from the query, ends in the
            // catch and gives false.
            try
            {
                // currentPosa is the index just past the last FROM.
                int currentPosa;//记录from位置
                // currentPosb is the index at which the added condition is inserted.
                int currentPosb;
                // formPart holds the text after the last FROM.
                string formPart = string.Empty;
                // idr receives the reader opened by the test query.
                IDataReader idr = null;
                // The whole statement is uppercased, string literals included, so the text that
                // runs is not exactly the caller's.
                strSql = strSql.ToUpper();
                // The last FROM is used, so FROM in a subquery of the select list does not count.
                // In "SELECT A FROM T WHERE B=1" FROM is at 9, so currentPosa is 13.
                currentPosa = strSql.LastIndexOf("FROM") + 4;//截取from子串位置
                // In that example formPart is " T WHERE B=1".
                formPart = strSql.Substring(currentPosa);
                // Only a WHERE after the last FROM takes this branch.
                if (formPart.Contains("WHERE"))//包含where，把1=2放到where前
                {
                    // The last WHERE also lies in formPart, so the condition goes straight after
                    // it: position 16 + 5 = 21 in the example.
                    currentPosb = strSql.LastIndexOf("WHERE") + 5;
                    // The example becomes "SELECT A FROM T WHERE 1=2 AND  B=1", which returns no
                    // rows but still has to compile.
                    strSql = strSql.Substring(0, currentPosb) + " 1=2 AND " + strSql.Substring(currentPosb);
                }
                else //不包含 where，放到 GROUP BY / ORDER BY 前
                {
                    // GROUP BY takes precedence over ORDER BY; when neither occurs the result is
                    // -1.
                    currentPosb = formPart.IndexOf("GROUP BY") >= 0 ? formPart.IndexOf("GROUP BY") : formPart.IndexOf("ORDER BY");
                    // For "SELECT A FROM T ORDER BY A", ORDER BY is at 3 in formPart, so the
                    // insert point is 13 + 3 = 16; with neither clause it is the end of the
                    // string.
                    currentPosb = currentPosa + (currentPosb >= 0 ? currentPosb : formPart.Length);
                    // That example becomes "SELECT A FROM T  WHERE 1 = 2 ORDER BY A".
                    strSql = strSql.Substring(0, currentPosb) + " WHERE 1 = 2 " + strSql.Substring(currentPosb);
                }
            // Any SQL error is thrown here and caught below.
            dbExecute.ExcuteQuery(strSql,out idr);
            // The reader is only needed to show that the query ran.
            idr.Close();
            // The statement executed without error.
            return true;
            }
            catch 
            {
                // Any failure is reported as an invalid report.
                return false;
            }
        }

        /// <summary>
        /// 获取表和列的信息
        /// </summary>
        public long GetDBTableInfo(out List<DBTable> DBTableInfo)
        {
            #region 连接获得表，表列信息和添加表类
            // Builds one DBTable per table id, with its columns, from a LEFT JOIN ordered by table
            // id.
            IDataReader idrTableInfo = null;
            // The LEFT JOIN keeps tables that have no columns, as a single row whose column fields
            // are null.
            string tableSql = string.Format(@"select t.TableID,t.TableName,t.TableShowName,t1.ColumnID,t1.Column_Name,
                                            t1.Column_ShowName,t1.TypeCode from kqz_dz_info_tables t 
                                            left join kqz_dz_columns t1 on t.tableid = t1.tableid  order by t.tableid");
            // The list is created before the query, so the caller always gets a list object, even
            // if the query fails and an exception is thrown.
            DBTableInfo = new List<DBTable>();
            // Holds the numeric type code of the current column.
            int dbDataTypeNumber = 0;

            // Any exception inside is rethrown as an ApplicationException.
            try
            {
                // Opens the joined reader.
                dbExecute.ExcuteQuery(tableSql, out idrTableInfo);
                // dbTable is the table currently being filled.
                DBTable dbTable = null;
                // tableIdTemp holds the id of the previous row.
                string tableIdTemp = "";
                // tableColumnCount counts rows and serves only to tell whether a previous table
                // exists.
                long tableColumnCount = 0;

                // Rows for one table are adjacent because of the ORDER BY.
                while (idrTableInfo.Read())
                {
                    // A new id closes the previous table and starts another.
                    if (tableIdTemp != Convert.ToString(idrTableInfo["TableID"]))
                    {
                        // The count is zero only on the first row, when there is no previous table
                        // to add.
                        if (tableColumnCount > 0)
                        {
                            // The previous table is complete.
                            DBTableInfo.Add(dbTable);
                        }
                        // The table is created with its id and name; its show name is set below.
                        dbTable = new DBTable(Convert.ToString(idrTableInfo["TableID"]),
                        Convert.ToString(idrTableInfo["TableName"]));
                    }
                    // Records the current id for the next comparison.
                    tableIdTemp = Convert.ToString(idrTableInfo["TableID"]);
                    // Counts the row.
                    tableColumnCount++;

                    // Rows without a column come from tables with no columns; such tables are kept
                    // but get no TableShowName.
                    if (idrTableInfo["ColumnID"] != DBNull.Value)
                    {
                        // The show name is set on every column row of the table.
                        dbTable.TableShowName = idrTableInfo["TableShowName"].ToString().Trim();                            
                        // TypeCode must be a numeric string; anything else throws FormatException,
                        // which surfaces as an ApplicationException.
                        dbDataTypeNumber = Convert.ToInt32(idrTableInfo["TypeCode"].ToString().Trim());

                       // Each column is added with its trimmed id, name, show name, table id and a
                       // DBDataType built from the type code.
                       dbTable.AddTableColumn(idrTableInfo["ColumnID"].ToString().Trim(),
                             idrTableInfo["Column_Name"].ToString().Trim(),
                             idrTableInfo["Column_ShowName"].ToString().Trim(),
                             idrTableInfo["TableID"].ToString().Trim(),
                             new DBDataType(dbExecute.GetDbDataTypeByNumber(dbDataTypeNumber)), false);
                    }
                }

                // Normal close after the last row.
                if (idrTableInfo != null && !idrTableInfo.IsClosed)
                {
                    // Closes the reader.
                    idrTableInfo.Close();
                }

                // Adds the last table. With no rows at all, dbTable is still null and the list
                // receives a single null entry.
                DBTableInfo.Add(dbTable);
            }
            catch (Exception ex)
            {
                // The message carries the whole ex.ToString() text, stack trace included; the
                // original exception is not attached as InnerException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrTableInfo != null && !idrTableInfo.IsClosed)
                {
                    // Reached only when an exception left the reader open.
                    idrTableInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrTableInfo.Close();
                }
            }
            #endregion

            // Always returns 0; the result is delivered through the out list.
            return 0;
        }

        /// <summary>
        /// 获取原子节点信息
        /// </summary>
        public long GetDBItemInfo(out List<DBAtomItem> DBItemInfo)
        {
            #region 连接获取原子节点信息并添加到原子类中
            // Builds a DBAtomItem for each defined item that is a table column with definetype 2.
            IDataReader idrItemInfo = null;
            // The inner joins drop items without a matching column and columns without a table.
            string itemSql = @"select t1.TableID,t1.TableName, t4.DefineID,t4.DefineName,t4.ISDefine,t4.DefineType,t4.DEFINEDATATYPE 
                                from KQZ_DZ_INFO_TABLES t1 inner join KQZ_DZ_COLUMNS t2 on t1.tableID=t2.tableID 
                                inner join KQZ_DZ_DEFINED_ITEMS t4 on t4.DefineID=t2.ColumnID
                                Where definetype=2 ";
            // Holds the item built for the current row.
            DBAtomItem dbAtomItem = null;
            // Created before the query, so the out list always exists.
            DBItemInfo = new List<DBAtomItem>();
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(itemSql, out idrItemInfo);
                // One item per row, in the order the database returns them.
                while (idrItemInfo.Read())
                {
                    // Every field is trimmed, which removes padding from fixed-width columns.
                    string itemId = idrItemInfo["DefineID"].ToString().Trim();
                    // DefineName becomes the item's name.
                    string shortName = idrItemInfo["DefineName"].ToString().Trim();
                    // DEFINEDATATYPE is kept as text.
                    string atomDataType = idrItemInfo["DEFINEDATATYPE"].ToString().Trim();
                    // The DefineType column's text is passed on, while GetAllAtomItem passes
                    // AllItemType.Atom instead.
                    string atomDefineType = idrItemInfo["DefineType"].ToString().Trim();
                    // The table name is passed to the item.
                    string atomTable = idrItemInfo["TableName"].ToString().Trim();
                    // The table id is passed to the item.
                    string atomTableId = idrItemInfo["TableID"].ToString().Trim();
                    // Arguments: id, name, data type, table name, define type, table id.
                    dbAtomItem = new DBAtomItem(itemId, shortName, atomDataType, atomTable, atomDefineType, atomTableId);
                    // Appends the item.
                    DBItemInfo.Add(dbAtomItem);
                }

                // Normal close.
                if (idrItemInfo != null && !idrItemInfo.IsClosed)
                {
                    // Closes the reader.
                    idrItemInfo.Close();
                }
            }
            catch (Exception ex)
            {
                // Same wrapping as the other loaders.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrItemInfo != null && !idrItemInfo.IsClosed)
                {
                    // Closes the reader if an exception left it open.
                    idrItemInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrItemInfo.Close();
                }
            }
            #endregion
            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取数据库函数对象
        /// </summary>
        public long GetDBFunctionInfo(out List<DBFunction> DBFuctionInfo)
        {
            #region 获取数据库函数信息
            // Loads the function lookup table into a list ordered by FunctionID.
            IDataReader idrDBFunctionInfo = null;
            // Only id and name are read.
            string functionSql = @"select FunctionID , FunctionName from KQZ_DZ_INFO_DB_FUNCTION order by FunctionID";
            // Created before the query, so the out list always exists.
            DBFuctionInfo = new List<DBFunction>();
            // Holds the function built for the current row.
            DBFunction dbFunction = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(functionSql, out idrDBFunctionInfo);
                // One DBFunction per row.
                while (idrDBFunctionInfo.Read())
                {
                    // Id and name are trimmed.
                    dbFunction = new DBFunction(idrDBFunctionInfo["FunctionID"].ToString().Trim(),
                    idrDBFunctionInfo["FunctionName"].ToString().Trim());
                    // Appends the function.
                    DBFuctionInfo.Add(dbFunction);
                }
                }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrDBFunctionInfo != null && !idrDBFunctionInfo.IsClosed)
                {
                    // This reader is closed only here, after all rows have been read.
                    idrDBFunctionInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrDBFunctionInfo.Close();
                }
            }
            #endregion

            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取报表背景颜色对象
        /// </summary>
        public long GetReportBackgroundColor( out List<ReportBackgroundColor> ReportBackgroundColorInfo)
        {
            #region 获取报表背景颜色信息
            // Loads the color lookup table into a list ordered by ID.
            IDataReader idrReportBackgroundColorInfo = null;
            // Only ID and Name are read.
            string backgroundColorSql = @"select ID,Name from KQZ_DZ_INFO_COLOR order by ID";
            // Created before the query, so the out list always exists.
            ReportBackgroundColorInfo = new List<ReportBackgroundColor>();
            // Holds the color built for the current row.
            ReportBackgroundColor reportBackgroundColor = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(backgroundColorSql, out idrReportBackgroundColorInfo);
                // One ReportBackgroundColor per row.
                while (idrReportBackgroundColorInfo.Read())
                {
                    // Id and name are trimmed.
                    reportBackgroundColor = new ReportBackgroundColor(idrReportBackgroundColorInfo["ID"].ToString().Trim(),
                    idrReportBackgroundColorInfo["Name"].ToString().Trim());
                    // Appends the color.
                    ReportBackgroundColorInfo.Add(reportBackgroundColor);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrReportBackgroundColorInfo != null && !idrReportBackgroundColorInfo.IsClosed)
                {
                    // The reader is closed only in this finally.
                    idrReportBackgroundColorInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrReportBackgroundColorInfo.Close();
                }
            }
            #endregion

            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取表的关联关系
        /// </summary>
        public long GetTableRelations(out List<DBTableRelations> DBTableRelationsInfo)
        {
            #region 连接获得表关联关系，表关联列信息和添加表关联类
            // Groups relation rows into one DBTableRelations per relation id, each holding its
            // column pairs.
            IDataReader idrTableRelationsInfo = null;

            // The inner join leaves out relations that have no column pairs, and the ORDER BY
            // keeps the pairs of one relation together.
            string relations = @"select t1.ID as TableRelationID,t1.TableID1,t1.TableID2,t2.ID,t2.TableID 
            ,t2.Col1 ,t2.Col2  from KQZ_DZ_INFO_TABLES_RELATIONS t1 
            inner join KQZ_DZ_INFO_TABLESCOLUMNS t2 on t1.ID=t2.TableID order by t1.ID";
            // Created before the query, so the out list always exists.
            DBTableRelationsInfo = new List<DBTableRelations>();
            // The relation currently being filled.
            DBTableRelations dbTableRelations = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(relations, out idrTableRelationsInfo);
                // Id of the previous row.
                string relationsIdTemp = "";
                // Counts rows; nonzero means a previous relation exists.
                long relationsTableCount = 0;

                // One column pair per row.
                while (idrTableRelationsInfo.Read())
                {
                    // A new relation id closes the previous relation.
                    if (relationsIdTemp != Convert.ToString(idrTableRelationsInfo["TableRelationID"]))
                    {
                        // Skipped on the first row, when there is no previous relation.
                        if (relationsTableCount > 0)
                        {
                            // The previous relation is complete.
                            DBTableRelationsInfo.Add(dbTableRelations);
                        }
                        // Each relation records the two table ids it links.
                        dbTableRelations = new DBTableRelations(
                            Convert.ToString(idrTableRelationsInfo["TableRelationID"]),
                            Convert.ToString(idrTableRelationsInfo["TableID1"]),
                            Convert.ToString(idrTableRelationsInfo["TableID2"]));
                    }
                    // Records the current id for the next comparison.
                    relationsIdTemp = Convert.ToString(idrTableRelationsInfo["TableRelationID"]);
                    // Counts the row.
                    relationsTableCount++;

                    // Every row, the first of a relation included, adds its column pair: for
                    // example rows (1,colA,colB) and (1,colC,colD) give relation 1 two pairs.
                    dbTableRelations.AddTableColumnRelations(
                        Convert.ToString(idrTableRelationsInfo["ID"]),
                        Convert.ToString(idrTableRelationsInfo["TableID"]),
                        Convert.ToString(idrTableRelationsInfo["Col1"]),
                        Convert.ToString(idrTableRelationsInfo["Col2"]));
                }

                // The null check keeps an empty result as an empty list.
                if (dbTableRelations != null)
                {
                    // Adds the last relation.
                    DBTableRelationsInfo.Add(dbTableRelations);
                }

                  
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrTableRelationsInfo != null && !idrTableRelationsInfo.IsClosed)
                {
                    // The reader is closed only in this finally.
                    idrTableRelationsInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrTableRelationsInfo.Close();
                }
            }
            #endregion
            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取高级算数运算对象
        /// </summary>
        public long GetDBExpressCalcutedInfo(out List<DBExpressCalcuted> DBExpressCalcutedInfo)
        {
            #region 获取高级算数运算信息
            // Loads the advanced arithmetic operators ordered by ExpressID.
            IDataReader idrDBExpressCalcutedInfo = null;
            // Each operator has an id, a name and a show name.
            string expressSql = @"select ExpressID , ExpressName,ExpressShowName 
             from KQZ_DZ_INFO_EXPRESS_CALCUTED order by ExpressID";
            // Created before the query, so the out list always exists.
            DBExpressCalcutedInfo = new List<DBExpressCalcuted>();
            // Holds the operator built for the current row.
            DBExpressCalcuted dbExpressCalcuted = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(expressSql, out idrDBExpressCalcutedInfo);
                // One DBExpressCalcuted per row.
                while (idrDBExpressCalcutedInfo.Read())
                {
                    // All three fields are trimmed.
                    dbExpressCalcuted = new DBExpressCalcuted(idrDBExpressCalcutedInfo["ExpressID"].ToString().Trim(),
                    idrDBExpressCalcutedInfo["ExpressName"].ToString().Trim(),
                    idrDBExpressCalcutedInfo["ExpressShowName"].ToString().Trim());
                    // Appends the operator.
                    DBExpressCalcutedInfo.Add(dbExpressCalcuted);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrDBExpressCalcutedInfo != null && !idrDBExpressCalcutedInfo.IsClosed)
                {
                    // The reader is closed only here.
                    idrDBExpressCalcutedInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrDBExpressCalcutedInfo.Close();
                }
            }
            #endregion

            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取计算符对象
        /// </summary>
        public long GetDBCalInfo(out List<DBCal> DBCalInfo)
        {
            #region 获取计算符信息
            // Loads the calculation operators ordered by ID.
            IDataReader idrDBCalInfo = null;
            // Each operator has an id, a name and a show name.
            string calSql = @"select ID , CalName,CalShowName from KQZ_DZ_INFO_CAL order by ID";
            // Created before the query, so the out list always exists.
            DBCalInfo = new List<DBCal>();
            // Holds the operator built for the current row.
            DBCal dbCal = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(calSql, out idrDBCalInfo);
                // One DBCal per row.
                while (idrDBCalInfo.Read())
                {
                    // All three fields are trimmed.
                    dbCal = new DBCal(idrDBCalInfo["ID"].ToString().Trim(),
                     idrDBCalInfo["CalName"].ToString().Trim(),
                     idrDBCalInfo["CalShowName"].ToString().Trim());
                    // Appends the operator.
                    DBCalInfo.Add(dbCal);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrDBCalInfo != null && !idrDBCalInfo.IsClosed)
                {
                    // The reader is closed only here.
                    idrDBCalInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrDBCalInfo.Close();
                }
            }
            #endregion

            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取表间连接对象
        /// </summary>
        public long GetDBJoinInfo(out List<DBJoin> DBJoinInfo)
        {
            #region 获取表间连接信息
            // Loads the join kinds ordered by ID.
            IDataReader idrDBJoinInfo = null;
            // Each join kind has an id, a name and a show name.
            string joinSql = @"select ID , JoinName,JoinShowName from KQZ_DZ_INFO_JOIN order by ID";
            // Created before the query, so the out list always exists.
            DBJoinInfo = new List<DBJoin>();
            // Holds the join kind built for the current row.
            DBJoin dbJoin = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(joinSql, out idrDBJoinInfo);
                // One DBJoin per row.
                while (idrDBJoinInfo.Read())
                {
                    // All three fields are trimmed.
                    dbJoin = new DBJoin(idrDBJoinInfo["ID"].ToString().Trim(),
                    idrDBJoinInfo["JoinName"].ToString().Trim(),
                    idrDBJoinInfo["JoinShowName"].ToString().Trim());
                    // Appends the join kind.
                    DBJoinInfo.Add(dbJoin);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrDBJoinInfo != null && !idrDBJoinInfo.IsClosed)
                {
                    // The reader is closed only here.
                    idrDBJoinInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrDBJoinInfo.Close();
                }
            }
            #endregion

            // Always 0.
            return 0;
        }

        /// <summary>
        /// 获取相同报表主键对象
        /// </summary>
        public long GetDBSameTableInfo(out List<DBSameTableInfo> DBSameTableInfo)
        {
            #region 获取相同报表主键信息
            // Groups primary-key names by table id into one DBSameTableInfo per table.
            IDataReader idrDBSameTableInfo = null;
            // The ORDER BY keeps each table's key names together.
            string functionSql = @"select TableID , PrimaryKeyName from KQZ_DZ_INFO_SAMETABLESPK order by tableID";
            // Created before the query, so the out list always exists.
            DBSameTableInfo = new List<DBSameTableInfo>();
            // The table entry currently being filled.
            DBSameTableInfo dbSameTableInfo = null;
            // Id of the previous row.
            string tableId = string.Empty;
            // Counts rows; nonzero means a previous table exists.
            long tableCount = 0;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(functionSql, out idrDBSameTableInfo);
                // One key name per row.
                while (idrDBSameTableInfo.Read())
                {
                    // A new table id closes the previous entry.
                    if (tableId != Convert.ToString(idrDBSameTableInfo["TableID"]))
                    {
                         // Skipped on the first row.
                         if (tableCount > 0)
                         {
                             // The previous entry is complete.
                             DBSameTableInfo.Add(dbSameTableInfo);
                         }
                         // The table id is trimmed here, while the comparison above uses the
                         // untrimmed value.
                         dbSameTableInfo = new DBSameTableInfo(
                         idrDBSameTableInfo["TableID"].ToString().Trim());
                    }
                    // Records the untrimmed id for the next comparison.
                    tableId = Convert.ToString(idrDBSameTableInfo["TableID"]);
                    // Counts the row.
                    tableCount++;
                  
                    // A null key name leaves the table with no key for that row.
                    if ( idrDBSameTableInfo["PrimaryKeyName"] != DBNull.Value)
                    {
                        // Adds the trimmed key name.
                        dbSameTableInfo.AddTablePK(
                        idrDBSameTableInfo["PrimaryKeyName"].ToString().Trim());
                    }
                }

                // Adds the last entry; with an empty table this adds a null entry.
                DBSameTableInfo.Add(dbSameTableInfo);
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                //获取当数据集不为空并且没有关闭把他关闭和杀死
                if (idrDBSameTableInfo != null && !idrDBSameTableInfo.IsClosed)
                {
                    // The reader is closed only here.
                    idrDBSameTableInfo.Dispose();
                    // Closes the reader after Dispose.
                    idrDBSameTableInfo.Close();
                }
            }
            #endregion
            // Always 0.
            return 0;
        }        

        /// <summary>
        /// 移除数据项
        /// </summary>
        /// <param name="dbItem">移除的条目</param>
        /// <param name="isModify">是否是修改操作</param>
        public void RemoveDbItem(DBItem dbItem,bool isModify)
        {
            // The removal is done by the stored procedure; parameter types are inferred from the
            // values given.
            FbParameter[] param = new FbParameter[3];
            // The item's id.
            param[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // The item's define type.
            param[1] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // isModify is passed as 1 or 0.
            param[2] = new FbParameter("@ISMODIFY", isModify?1:0);
            // The procedure runs through ExecuteScalar, and its result is not used.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_REMOVE_DBITEM", param);
        }

        /// <summary>
        /// 保存数据项
        /// </summary>
        /// <param name="dbItem">数据项</param>
        public void SaveDbItem(DBItem dbItem)
        {
            // Dispatches on DefineType; the as casts yield null when the object's type does not
            // match, and the save method then throws NullReferenceException at its first member
            // access.
            switch (dbItem.DefineType)
            {
                // Constant items.
                case AllItemType.Constant://常数
                    // Saved with the constant procedure.
                    SaveDBConst(dbItem as DBConstantItem);
                    // End of the constant case.
                    break;
                // Advanced arithmetic items.
                case AllItemType.Express://高级算术运算
                    // Saved with the arithmetic procedure.
                    SaveDBExpressCalcuted(dbItem as DBExpressCalcutedItem);
                    // End of the arithmetic case.
                    break;
                // Function items.
                case AllItemType.Function://一般函数
                    // Saved with the function procedure.
                    SaveDBFunction(dbItem as DBFunctionItem);
                    // End of the function case.
                    break;
                // Case items.
                case AllItemType.Case://case节点
                    // Saves the case row and then its when rows.
                    SaveDBCase(dbItem as DBCaseItem);
                    // End of the case case.
                    break;
                // Type-conversion items.
                case AllItemType.Cast://类型转换
                    // Saved with the cast procedure.
                    SaveDBCast(dbItem as DBCastItem);
                    // End of the cast case.
                    break;
                // Atom items map to table columns and are not written here.
                case AllItemType.Atom://原子节点无需保存
                    // End of the atom case.
                    break;
                // Any other type is rejected.
                default:
                    // Thrown as an RCSException with the item-type error resource.
                    throw new RCSException(ExceptionResource.DBItemTypeError);
            }        
        }

        /// <summary>
        /// 保存常数到数据库
        /// </summary>
        /// <param name="dbItem"></param>
        private void SaveDBConst(DBConstantItem dbItem)
        {
            // Seven parameters for the constant procedure, each typed from its value.
            FbParameter[] param = new FbParameter[7];
            // The item's id.
            param[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // ConstantValue is passed as given.
            param[1] = new FbParameter("@VALUEIN", dbItem.ConstantValue);
            // ConstantType is passed as given.
            param[2] = new FbParameter("@CONSTANTTYPE", dbItem.ConstantType);
            // The item's name.
            param[3] = new FbParameter("@ITEMNAME", dbItem.ItemName);
            // ISDEFINE is always 1 for items saved through these methods.
            param[4] = new FbParameter("@ISDEFINE", 1);
            // The item's define type.
            param[5] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // DataType is stored as DEFINEDATATYPE.
            param[6] = new FbParameter("@DEFINEDATATYPE", dbItem.DataType);
            // Runs the constant procedure.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_EXPRESS_CONSTANT", param);
        }

        /// <summary>
        /// 保存高级算术运算节点到数据库
        /// </summary>
        /// <param name="dbItem"></param>
        private void SaveDBExpressCalcuted(DBExpressCalcutedItem dbItem)
        {
            // Eight parameters for the arithmetic procedure.
            FbParameter[] param = new FbParameter[8];
            // The item's id.
            param[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // The operator's id.
            param[1] = new FbParameter("@EXPRESSID", dbItem.ExpressCalcuted.ExpressCalcutedId);
            // Only the operand ids are passed; this call does not save the operand items.
            param[2] = new FbParameter("@DEFINE_LEFT", dbItem.LeftItem.ItemId);
            // LeftItem and RightItem must be non-null, or these lines throw.
            param[3] = new FbParameter("@DEFINE_RIGHT", dbItem.RightItem.ItemId);
            // The item's name.
            param[4] = new FbParameter("@ITEMNAME", dbItem.ItemName);
            // ISDEFINE is fixed at 1.
            param[5] = new FbParameter("@ISDEFINE", 1);
            // The item's define type.
            param[6] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // The item's data type.
            param[7] = new FbParameter("@DEFINEDATATYPE", dbItem.DataType);
            // Runs the arithmetic procedure.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_EXPRESS_CALCULATED", param);
        }

        /// <summary>
        /// 保存函数到数据库
        /// </summary>
        /// <param name="dbItem"></param>
        private void SaveDBFunction(DBFunctionItem dbItem)
        {
            // Seven parameters for the function procedure.
            FbParameter[] param = new FbParameter[7];
            // The item's id.
            param[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // The function id comes from DBFuncitonInfo.
            param[1] = new FbParameter("@FUNCTIONID", dbItem.DBFuncitonInfo.FunctionId);
            // The argument item is passed by id only.
            param[2] = new FbParameter("@DEFINEITEM", dbItem.FunctionItem.ItemId);
            // The item's name.
            param[3] = new FbParameter("@ITEMNAME", dbItem.ItemName);
            // ISDEFINE is fixed at 1.
            param[4] = new FbParameter("@ISDEFINE", 1);
            // The item's define type.
            param[5] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // The item's data type.
            param[6] = new FbParameter("@DEFINEDATATYPE", dbItem.DataType);
            // Runs the function procedure.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_DB_FUNCTION", param);
        }

        /// <summary>
        /// 保存case节点到数据库
        /// </summary>
        /// <param name="dbItem"></param>
        private void SaveDBCase(DBCaseItem dbItem)
        {
            // The case row is saved first, then one row for each when entry.
            FbParameter[] objParams = new FbParameter[6];
            // The case item's id.
            objParams[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // The case item's name.
            objParams[1] = new FbParameter("@ITEMNAME", dbItem.ItemName);
            // ISDEFINE is fixed at 1.
            objParams[2] = new FbParameter("@ISDEFINE", 1);
            // The case item's define type.
            objParams[3] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // A case without an expression item is saved with a null EXPRESSDEFINE.
            if (dbItem.CaseItem == null)
            {
                // Null expression.
                objParams[4] = new FbParameter("@EXPRESSDEFINE", null);
            }
            else
            {
                // Otherwise the expression item's id is saved.
                objParams[4] = new FbParameter("@EXPRESSDEFINE", dbItem.CaseItem.ItemId);
            }
            // The case item's data type.
            objParams[5] = new FbParameter("@DEFINEDATATYPE", dbItem.DataType);
            // Runs the case procedure.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_EXPRESS_CASE",objParams);
            // CaseWhen must not be null, or Array.ForEach throws ArgumentNullException; the lambda
            // reassigns the captured objParams for each entry.
            Array.ForEach<DBCaseWhen>(dbItem.CaseWhen, dBCaseWhen => {
                // Three parameters per when entry.
                objParams = new FbParameter[3];
                // Each when row carries its own DefineId; GetAllCaseInfo sets that to the owning
                // case's id.
                objParams[0] = new FbParameter("@DEFINEID", dBCaseWhen.DefineId);
                // BoolDefineItem must be non-null.
                objParams[1] = new FbParameter("@BOOLDEFINEID", dBCaseWhen.BoolDefineItem.ItemId);
                // A when entry without a value item is saved with a null VALUEDEFINEID.
                if (dBCaseWhen.ValueDefineItem == null)
                {
                    // Null value.
                    objParams[2] = new FbParameter("@VALUEDEFINEID", null );
                }
                else
                {
                    // Otherwise the value item's id is saved.
                    objParams[2] = new FbParameter("@VALUEDEFINEID", dBCaseWhen.ValueDefineItem.ItemId);
                }
                 // One procedure call per when entry.
                 dbExecute.ExecuteScalar("PRO_KQZ_DZ_EXPRESS_CASE_BOOL_WH",objParams);
            });
        }

        /// <summary>
        /// 保存类型转换节点到数据库
        /// </summary>
        /// <param name="dbItem"></param>
        private void SaveDBCast(DBCastItem dbItem)
        {
            // Eight parameters for the cast procedure.
            FbParameter[] param = new FbParameter[8];
            // The item's id.
            param[0] = new FbParameter("@DEFINEID", dbItem.ItemId);
            // The converted item is passed by id.
            param[1] = new FbParameter("@DEFINEITEM", dbItem.DefineItem.ItemId);
            // The target type's name is turned into a stored id by GetIDByName; GetAllCastInfo
            // reads the column back through GetDbDataTypeByNumber.
            param[2] = new FbParameter("@CASTPARAM", dbExecute.GetIDByName(dbItem.CastParam.DataType.ToString()));
            // The item's name.
            param[3] = new FbParameter("@ITEMNAME", dbItem.ItemName);
            // ISDEFINE is fixed at 1.
            param[4] = new FbParameter("@ISDEFINE", 1);
            // The item's define type.
            param[5] = new FbParameter("@DEFINETYPE", dbItem.DefineType);
            // The item's data type.
            param[6] = new FbParameter("@DEFINEDATATYPE", dbItem.DataType);
            // CastTypeLength is stored as given; GetAllCastInfo treats 0 as no length.
            param[7] = new FbParameter("@CASTTYPELENGTH", dbItem.CastTypeLength);
            // Runs the cast procedure.
            dbExecute.ExecuteScalar("PRO_KQZ_DZ_EXPRESS_CAST", param);
        }

        /// <summary>
        /// 获取数据库中数据项表的所有数据项
        /// </summary>
        /// <returns>数据项集合</returns>
        public Dictionary<string, DBItem> GetAllDBItemInfo()
        {
            // Reads every defined item regardless of type and represents each as a DBAtomItem with
            // an empty table name and table id.
            string strSql = "SELECT * FROM KQZ_DZ_DEFINED_ITEMS";
            // Returned empty if no rows are read.
            Dictionary<string, DBItem> dicDbItem = new Dictionary<string, DBItem>();
            // Receives the reader.
            IDataReader idrItem = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(strSql, out idrItem);
                // Replaces the dictionary made above with a new empty one.
                dicDbItem = new Dictionary<string, DBItem>();
                // One entry per row.
                while (idrItem.Read())
                {
                    // Keys are trimmed ids; two rows that trim to the same id make Add throw, and
                    // that surfaces as an ApplicationException.
                    dicDbItem.Add(idrItem["DEFINEID"].ToString().Trim(),
                        new DBAtomItem(idrItem["DEFINEID"].ToString().Trim(),
                        idrItem["DEFINENAME"].ToString().Trim(), idrItem["DEFINEDATATYPE"].ToString().Trim(),
                        "", idrItem["DEFINETYPE"].ToString().Trim(),""));
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                // The reader is closed only here.
                if (idrItem != null && !idrItem.IsClosed)
                {
                    // Disposes the reader.
                    idrItem.Dispose();
                    // Closes the reader after Dispose.
                    idrItem.Close();
                }
            }
            // Keyed by trimmed DEFINEID.
            return dicDbItem;
        }

        /// <summary>
        /// 获取所有原子节点
        /// </summary>
        /// <returns></returns>
        public Dictionary<string ,DBAtomItem> GetAllAtomItem()
        {
            // Joins columns to defined items and tables, using the older comma form for the table
            // join, so only items that are table columns are returned.
            string strSql=string.Format(@"SELECT T2.DEFINEID, T1.COLUMN_NAME,T2.DEFINEDATATYPE,T3.TABLEID,T3.TABLENAME,T2.DEFINENAME 
                                           FROM KQZ_DZ_COLUMNS T1 INNER JOIN KQZ_DZ_DEFINED_ITEMS T2 ON T1.COLUMNID=T2.DEFINEID,
                                           KQZ_DZ_INFO_TABLES T3 WHERE T1.TABLEID=T3.TABLEID");
                // Receives the reader.
                IDataReader idrItem = null;
                // Holds the item built for the current row.
                DBAtomItem item = null;
                // Keyed by item id.
                Dictionary<string, DBAtomItem> dicItem = new Dictionary<string, DBAtomItem>();
                // Failures are rethrown as an ApplicationException.
                try
                {
                    // Opens the reader.
                    dbExecute.ExcuteQuery(strSql, out idrItem);
                    // One atom item per row.
                    while (idrItem.Read())
                    {
                        // The column's physical name is passed as the item's name; the display
                        // name is set separately below.
                        item = new DBAtomItem(
                            idrItem["DEFINEID"].ToString().Trim(), //ItemID
                            idrItem["COLUMN_NAME"].ToString().Trim(), //datanodeName
                            idrItem["DEFINEDATATYPE"].ToString().Trim(),//data type
                            idrItem["TABLENAME"].ToString().Trim(), //tableName
                            AllItemType.Atom,//defintype
                            idrItem["TABLEID"].ToString().Trim());

                        // DEFINENAME becomes ItemShowName.
                        item.ItemShowName = idrItem["DEFINENAME"].ToString().Trim();

                        // A duplicate id throws and ends in an ApplicationException.
                        dicItem.Add(item.ItemId, item);
                    }
                }
                catch (Exception ex)
                {
                    // Wraps the error text in an ApplicationException.
                    throw new ApplicationException(ex.ToString());
                }
                finally
                {
                    // The reader is closed only here.
                    if (idrItem != null && !idrItem.IsClosed)
                    {
                        // Disposes the reader.
                        idrItem.Dispose();
                        // Closes the reader after Dispose.
                        idrItem.Close();
                    }
                }
                // Keyed by item id.
                return dicItem;
        }

        /// <summary>
        /// 获取所有常数类型的原子节点信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string ,DBConstantItem> GetAllConstantItem()
        {
            // Loads constant items keyed by DEFINEID; CONSTANTID is selected but not used.
            string strSql=string.Format(@"SELECT CONSTANTID,DEFINEID,DEFINEVALUE,CONSTANTTYPE FROM KQZ_DZ_EXPRESS_CONSTANT");
            // Receives the reader.
            IDataReader idrItem=null;
            // Holds the item built for the current row.
            DBConstantItem item=null;
            // Keyed by item id.
            Dictionary<string, DBConstantItem> dicItem = new Dictionary<string, DBConstantItem>();
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(strSql, out idrItem);
                // One constant per row.
                while (idrItem.Read())
                {
                    // The data type is chosen from CONSTANTTYPE.
                    string datatype = "";
                    // A CONSTANTTYPE equal to AllItemType.ConstantNumber gives Numeric; every
                    // other value gives Character.
                    if (idrItem["CONSTANTTYPE"].ToString().Trim().Equals(AllItemType.ConstantNumber))
                    {
                        // Numeric constant.
                        datatype = AllItemType.Numeric;
                    }
                    else datatype = AllItemType.Character;
                    // DEFINEVALUE is used both as the show name and as the value.
                    item = new DBConstantItem(idrItem["DEFINEID"].ToString().Trim(),//ConstantName
                                              idrItem["DEFINEVALUE"].ToString().Trim(),//ShowName
                                              datatype,//ConstantType
                                              idrItem["DEFINEVALUE"].ToString().Trim(),//ConstantValue
                                              idrItem["CONSTANTTYPE"].ToString().Trim(),//constantvaluetype
                                              AllItemType.Constant//deftype
                                              );
                    // A duplicate id throws.
                    dicItem.Add(item.ItemId, item);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                // The reader is closed only here.
                if (idrItem != null && !idrItem.IsClosed)
                {
                    // Disposes the reader.
                    idrItem.Dispose();
                    // Closes the reader after Dispose.
                    idrItem.Close();
                }
            }
            // Keyed by item id.
            return dicItem;
        }

        /// <summary>
        /// 获取所有函数节点信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string ,DBFunctionItem> GetAllFunctionItemInfo()
        {
            // The inner join with the function lookup supplies each function's name; function
            // items whose FUNCTIONID is not in the lookup are left out.
            string strSql=string.Format(@"SELECT DEFINEID,kddf.FUNCTIONID,DEFINEITEM,FUNCTIONNAME FROM KQZ_DZ_DB_FUNCTION kddf 
                                            inner join KQZ_DZ_INFO_DB_FUNCTION kdidf on kddf.functionid=kdidf.functionid");
            // Receives the reader.
            IDataReader idrItem=null;
            // Id of the current item.
            string defineId=string.Empty;
            // Keyed by item id.
            Dictionary<string, DBFunctionItem> dicItem = new Dictionary<string, DBFunctionItem>();
             // Failures are rethrown as an ApplicationException.
             try
             {
                 // Opens the reader.
                 dbExecute.ExcuteQuery(strSql, out idrItem);
                 // One function item per row.
                 while (idrItem.Read())
                 {
                     // The trimmed id is the dictionary key.
                     defineId = idrItem["DEFINEID"].ToString().Trim();
                     //function节点的进行连接的表数据项自身  以及表ID
                     DBFunction dbFunction = new DBFunction(idrItem["FUNCTIONID"].ToString().Trim(),
                         idrItem["FUNCTIONNAME"].ToString().Trim());
                     // The argument is a DBAtomItem that carries only its id; all its other fields
                     // are empty strings.
                     DBAtomItem dbAtomItemTemp = new DBAtomItem(idrItem["DEFINEITEM"].ToString().Trim(), "", "", "", "", "");
                     // The item's own name and data type are empty strings.
                     DBFunctionItem item = new DBFunctionItem(defineId, "", "", dbFunction,
                         dbAtomItemTemp, AllItemType.Function);
                     // A duplicate id throws.
                     dicItem.Add(defineId, item);
                 }
             }
             catch (Exception ex)
             {
                 // Wraps the error text in an ApplicationException.
                 throw new ApplicationException(ex.ToString());
             }
             finally
             {
                 // The reader is closed only here.
                 if (idrItem != null && !idrItem.IsClosed)
                 {
                     // Disposes the reader.
                     idrItem.Dispose();
                     // Closes the reader after Dispose.
                     idrItem.Close();
                 }
             }
            // Keyed by item id.
            return dicItem;
        }

        /// <summary>
        /// 获取高级算术运算节点信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DBExpressCalcutedItem> GetAllExpressItemInfo()
        {
            // The join with the operator lookup supplies each operator's name and show name.
            string strSql = string.Format(@"SELECT DEFINEID,kdec.EXPRESSID,EXPRESSNAME,EXPRESSSHOWNAME,DEFINE_LEFT,DEFINE_RIGHT 
                                             FROM KQZ_DZ_EXPRESS_CALCUTED kdec inner join KQZ_DZ_INFO_EXPRESS_CALCUTED kdiec on 
                                             kdec.expressid=kdiec.expressid");
            // Receives the reader.
            IDataReader idrItem = null;
            // Keyed by item id.
            Dictionary<string, DBExpressCalcutedItem> dicItem = new Dictionary<string, DBExpressCalcutedItem>();
             // Failures are rethrown as an ApplicationException.
             try
             {
                 // Opens the reader.
                 dbExecute.ExcuteQuery(strSql, out idrItem);
                 // One arithmetic item per row.
                 while (idrItem.Read())
                 {
                     // Both operands are id-only DBAtomItem objects, and the item's own name and
                     // data type are empty.
                     dicItem.Add(idrItem["DEFINEID"].ToString().Trim(), new DBExpressCalcutedItem(idrItem["DEFINEID"].ToString().Trim(),
                        "", "", new DBExpressCalcuted(idrItem["EXPRESSID"].ToString().Trim(),
                         idrItem["EXPRESSNAME"].ToString().Trim(),
                         idrItem["EXPRESSSHOWNAME"].ToString().Trim()), new DBAtomItem(idrItem["DEFINE_LEFT"].ToString().Trim(), "", "", "", "", ""),
                         new DBAtomItem(idrItem["DEFINE_RIGHT"].ToString().Trim(), "", "", "", "", ""), AllItemType.Express)
                     );
                 }
             }
             catch (Exception ex)
             {
                 // Wraps the error text in an ApplicationException.
                 throw new ApplicationException(ex.ToString());
             }
             finally
             {
                 // The reader is closed only here.
                 if (idrItem != null && !idrItem.IsClosed)
                 {
                     // Disposes the reader.
                     idrItem.Dispose();
                     // Closes the reader after Dispose.
                     idrItem.Close();
                 }
             }
            // Keyed by item id.
            return dicItem;
        }

        /// <summary>
        /// 获取类型转换节点信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, DBCastItem> GetAllCastInfo()
        {
            // Keyed by the trimmed DEFINEID.
            Dictionary<string, DBCastItem> dicItem = new Dictionary<string, DBCastItem>();
            // CASTPARAM and CASTTYPELENGTH must be non-null; Convert.ToInt32 on DBNull throws.
            string strSql = string.Format(@"SELECT DEFINEID,DEFINEITEM,CASTPARAM,CASTTYPELENGTH FROM KQZ_DZ_EXPRESS_CAST");
            // Receives the reader.
            IDataReader idrItem = null;
            // Id of the current item.
            string defineId=string.Empty;
            // The target type of the current row.
            DBDataType dbDataType = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(strSql, out idrItem);
                // One cast item per row.
                while (idrItem.Read())
                {
                    // The trimmed id is the dictionary key.
                    defineId=idrItem["DEFINEID"].ToString().Trim();
                    //cast的节点转换的类型转换的get过来的int类型然后根据datatype的枚举转换为相应的类型  DefineId 类型
                    dbDataType = new DBDataType(dbExecute.GetDbDataTypeByNumber(Convert.ToInt32(idrItem["CASTPARAM"])));
                    // A length of 0 selects the constructor without a length; any other value is
                    // passed on, for example 20.
                    if (Convert.ToInt32(idrItem["CASTTYPELENGTH"]) != 0)
                    {
                        // Constructor with a length.
                        dicItem.Add(defineId, new DBCastItem(defineId, "", "",
                        new DBAtomItem(idrItem["DEFINEITEM"].ToString().Trim(), "", "", "", "", ""),
                        AllItemType.Cast, dbDataType, Convert.ToInt32(idrItem["CASTTYPELENGTH"])));
                    }
                    else
                    {
                        // Constructor without a length.
                        dicItem.Add(defineId, new DBCastItem(defineId, "", "",
                        new DBAtomItem(idrItem["DEFINEITEM"].ToString().Trim(), "", "", "", "", ""),
                        AllItemType.Cast,dbDataType));
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                // The reader is closed only here.
                if (idrItem != null && !idrItem.IsClosed)
                {
                    // Disposes the reader.
                    idrItem.Dispose();
                    // Closes the reader after Dispose.
                    idrItem.Close();
                }
            }
            // Keyed by item id.
            return dicItem;
        }

        /// <summary>
        /// 获取case节点信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string ,DBCaseItem> GetAllCaseInfo()
        {
            // Filled by GetAllCaseWhenInfo before the case query runs.
            Dictionary<string, Dictionary<string, string>> caseThenWhen=null;
            // Keyed by case id.
            Dictionary<string, DBCaseItem> dicItem = new Dictionary<string, DBCaseItem>();
            // The when/then map is loaded first, because every case row below looks up its entries
            // in it.
            GetAllCaseWhenInfo(out caseThenWhen);
            // Holds the case item built for the current row.
            DBCaseItem dbCaseItem=null;
            // Each case row holds its id and its expression item id.
            string strSql = string.Format(@"SELECT DEFINEID,EXPRESSDEFINEID FROM KQZ_DZ_EXPRESS_CASE");
            // Receives the reader.
            IDataReader idrItem=null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(strSql, out idrItem);
                //数据格式   defineid   1 2 cond else 3 4 
                while (idrItem.Read())
                {
                    // The expression is an id-only DBAtomItem; a null EXPRESSDEFINEID becomes an
                    // empty-string id.
                    dbCaseItem = new DBCaseItem(idrItem["DEFINEID"].ToString().Trim(), "", "",
                        new DBAtomItem(idrItem["EXPRESSDEFINEID"].ToString().Trim(), "", "", "", "", ""),
                        AllItemType.Case);      
             
                    //case     when  then else  when then  当有多个节点的时候
                    foreach (KeyValuePair<string,string> keyValue in caseThenWhen[idrItem["DEFINEID"].ToString().Trim()])
                    {
                        // Each pair becomes a DBCaseWhen with the boolean item as key and the
                        // value item as value. Every case needs at least one when row, or the
                        // lookup above throws KeyNotFoundException, and the order of the pairs is
                        // that of the inner dictionary's enumeration.
                        dbCaseItem.AddCase(new DBCaseWhen(
                            new DBAtomItem(keyValue.Key, "", "", "", "", ""),
                            new DBAtomItem(keyValue.Value, "", "", "", "", ""),
                            idrItem["DEFINEID"].ToString().Trim()));
                    }
                    // A duplicate case id throws.
                    dicItem.Add(dbCaseItem.ItemId, dbCaseItem);
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                // The reader is closed only here.
                if (idrItem != null && !idrItem.IsClosed)
                {
                    // Disposes the reader.
                    idrItem.Dispose();
                    // Closes the reader after Dispose.
                    idrItem.Close();
                }
            }
            // Keyed by case id.
            return dicItem;
        }

        /// <summary>
        /// 获取case when then节点信息
        /// </summary>
        /// <param name="caseThenWhen">when then 节点信息的键值对</param>
        public void GetAllCaseWhenInfo(out Dictionary<string ,Dictionary<string ,string >> caseThenWhen)
        {
            // Builds case id → (boolean item id → value item id). For example, rows (C1,B1,V1) and
            // (C1,B2,V2) give {C1: {B1: V1, B2: V2}}.
            caseThenWhen = new Dictionary<string, Dictionary<string, string>>();
            // No ORDER BY is used.
            string strSql = string.Format(@"SELECT BOOLDEFINEID,VALUEDEFINEID,DEFINEID FROM KQZ_DZ_EXPRESS_CASE_BOOL_WHEN");
            // Receives the reader.
            IDataReader idrItem = null;
            // Failures are rethrown as an ApplicationException.
            try
            {
                // Opens the reader.
                dbExecute.ExcuteQuery(strSql, out idrItem);
                // One when/then pair per row.
                while (idrItem.Read())
                {
                    //DEFINEID  when 后面的节点    BOOLDEFINEID  then前面的节点  VALUEDEFINEID then 后面的节点
                    if (caseThenWhen.ContainsKey(idrItem["DEFINEID"].ToString().Trim()))
                    {
                        // A second row with the same case id and BOOLDEFINEID makes Add throw,
                        // which ends in an ApplicationException. A null VALUEDEFINEID is stored as
                        // an empty string.
                        caseThenWhen[idrItem["DEFINEID"].ToString().Trim()].Add(idrItem["BOOLDEFINEID"].ToString().Trim(),
                            idrItem["VALUEDEFINEID"].ToString().Trim());
                    }
                    else
                    {
                        // First row for this case: an empty inner dictionary is created.
                        caseThenWhen.Add(idrItem["DEFINEID"].ToString().Trim(), new Dictionary<string,string>());
                        // Then the pair is added exactly as in the branch above.
                        caseThenWhen[idrItem["DEFINEID"].ToString().Trim()].Add(idrItem["BOOLDEFINEID"].ToString().Trim(),
                            idrItem["VALUEDEFINEID"].ToString().Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps the error text in an ApplicationException.
                throw new ApplicationException(ex.ToString());
            }
            finally
            {
                // The reader is closed only here.
                if (idrItem != null && !idrItem.IsClosed)
                {
                    // Disposes the reader.
                    idrItem.Dispose();
                    // Closes the reader after Dispose.
                    idrItem.Close();
                }
            }
        }


        /// <summary>
        /// 新增数据列
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="HtoLDt"></param>
        private void AddDt(string columnName, ref DataTable HtoLDt)
        {
            // A DataColumn made with no arguments has string as its data type.
            DataColumn myCol = new DataColumn();
            // The column takes the given name.
            myCol.ColumnName = columnName;
            // Null values are allowed in the column.
            myCol.AllowDBNull = true;
            // An existing column of the same name is kept, so calling this twice with one name
            // adds a single column.
            if (!HtoLDt.Columns.Contains(myCol.ColumnName))
                HtoLDt.Columns.Add(myCol);
        }

        /// <summary>
        /// 返回表或数据项的showname
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dicTable"></param>
        /// <param name="dicAllItem"></param>
        /// <returns></returns>
        private string GetShowName(string id, Dictionary<string, DBTable> dicTable ,Dictionary<string, DBItem> dicAllItem)
        {
            // Table columns are searched first, so a column id that also names an item returns the
            // column's show name.
            foreach (KeyValuePair<string, DBTable> item in dicTable)
            {
                // GetTableColumns gives the columns as an array.
                DBTableColumn[] var=item.Value.GetTableColumns();
                // Scans each column of the table.
                for (int i = 0; i < var.Length; i++)
                {
                    // Matches on column id.
                    if (id == var[i].ColumnId)
                        return var[i].ColumnShowName;
                }
            }

            // Then the items are scanned linearly by ItemId, not looked up by key.
            foreach (KeyValuePair<string, DBItem> item in dicAllItem)
            {
                // An item match returns ItemName.
                if (id == item.Value.ItemId)
                    return item.Value.ItemName;
            }
            // With no match the id itself is returned; for example, an unknown "X1" gives "X1".
            return id;
        }
    }
}
