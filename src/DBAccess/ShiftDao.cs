/*
 * Stores and loads attendance periods and three kinds of shift (normal, sign-in and sum), each
 * kind kept in its own tables. Every public operation either runs one parameterised statement or
 * dispatches on SHIFT_TYPE to a private per-kind method. Writes return 0 or a new ID, with -1
 * meaning the executor reported failure, and reads hand their result back through out parameters.
 * Shift reads join the header and period tables, then feed each row to a *_Dr helper that fills
 * the header on the first row (marked by a still-null period list) and appends one period per row.
 * All SQL goes through one shared executor field, built from the constructor's IExecuteSql along
 * with the employee and rule DAOs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using Brilator.KMS.Domain;
using Brilator.KMS.Types.Rules;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using Brilator.KMS.Remoting;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// Data access for periods (kqz_Period) and for normal, sign-in and sum shifts with their
    /// period links, arrangements and results; callers check the long return code, where -1 means a
    /// statement failed.
    /// </summary>
    public class ShiftDao : IShiftDao
    {
        /// <summary>
        /// Used only by Shift_GetUsedBrchByID, to turn branch IDs read from kqz_Arrange into
        /// BranchInfo objects.
        /// </summary>
        private IEmployeeDao empDao;
        /// <summary>
        /// Runs every statement in this class; -1 from ExecuteNonQuery or ExcuteQuery is treated as
        /// failure, and its dbType switches MySQL-specific quoting and escaping.
        /// </summary>
        private DbExecute dbExecute;
        /// <summary>
        /// Rule DAO built on the same executor; only Shift_IsUse calls it.
        /// </summary>
        private IRuleDao ruleDao;
        #region  构造

        /// <summary>
        /// The `as` cast gives null when the argument is not a DbExecute, so the first query would
        /// then throw NullReferenceException; the two helper DAOs share the same IExecuteSql, so
        /// all three work against one connection source.
        /// </summary>
        public ShiftDao(IExecuteSql iExecuteSql)
        {
            dbExecute = iExecuteSql as DbExecute;
            empDao = new EmployeeDao(iExecuteSql);
            ruleDao = new RuleDao(iExecuteSql);
        }

        #endregion
                
        #region 时段

        /// <summary>
        /// Inserts one period row and returns the new PeriodID, which is also written back into
        /// prdObj; -1 when either statement fails, and ApplicationException when the ID query
        /// yields no row.
        /// </summary>
        public long Prd_Add(PeriodNormal prdObj)
        {
            long ret = -1;
            if (prdObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader dr = null;

            strSql += " INSERT INTO kqz_Period ";
            strSql += " (PeriodName, IsWorkPeriod, PeriodBegin, PeriodEnd, BeginSpanBegin, BeginSpanEnd, EndSpanBegin, EndSpanEnd, PeriodWorkTime, PeriodBeginChk, PeriodEndChk, Color ) ";
            strSql += " VALUES ";
            strSql += " (@PeriodName, @IsWorkPeriod, @PeriodBegin, @PeriodEnd, @BeginSpanBegin, @BeginSpanEnd, @EndSpanBegin, @EndSpanEnd, @PeriodWorkTime, @PeriodBeginChk, @PeriodEndChk, @Color ) ";

            // Parameters bind by name, so array order does not have to follow the column list, but
            // all twelve placeholders in the VALUES clause need a matching entry.
            FbParameter[] param = new FbParameter[12];
            param[0] = new FbParameter("@PeriodName", FbDbType.VarChar);
            param[0].Value = prdObj.PeriodName;
            param[1] = new FbParameter("@IsWorkPeriod", FbDbType.SmallInt);
            // PrdStatus goes into IsWorkPeriod as a SmallInt; Shift_Prd_GetFromDR casts it back
            // with (OVERTIMESTATUS)(short).
            param[1].Value = prdObj.PrdStatus;
            param[2] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
            param[2].Value = prdObj.PeriodBegin;
            param[3] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
            param[3].Value = prdObj.PeriodEnd;
            param[4] = new FbParameter("@BeginSpanBegin", FbDbType.SmallInt);
            param[4].Value = prdObj.BeginSpanBegin;
            param[5] = new FbParameter("@BeginSpanEnd", FbDbType.SmallInt);
            param[5].Value = prdObj.BeginSpanEnd;
            param[6] = new FbParameter("@EndSpanBegin", FbDbType.SmallInt);
            param[6].Value = prdObj.EndSpanBegin;
            param[7] = new FbParameter("@EndSpanEnd", FbDbType.SmallInt);
            param[7].Value = prdObj.EndSpanEnd;
            param[8] = new FbParameter("@PeriodWorkTime", FbDbType.SmallInt);
            // PeriodLen is stored in the PeriodWorkTime column, the name the read side uses to
            // fill PeriodLen again.
            param[8].Value = prdObj.PeriodLen;
            param[9] = new FbParameter("@PeriodBeginChk", FbDbType.SmallInt);
            param[9].Value = prdObj.PeriodBeginChk;
            param[10] = new FbParameter("@PeriodEndChk", FbDbType.SmallInt);
            param[10].Value = prdObj.PeriodEndChk;
            param[11] = new FbParameter("@Color", FbDbType.Integer);
            // ToArgb packs alpha, red, green and blue into one int; opaque red, for example, is
            // 0xFFFF0000, which as a signed int is -65536, so the Integer column may hold negative
            // values.
            param[11].Value = prdObj.Color.ToArgb();
            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            // The new ID is taken as the highest PeriodID in the table, on the assumption that the
            // row just inserted carries the largest key.
            strSql = "SELECT MAX(PeriodID) As LastID from kqz_Period";
            if (dr != null && !dr.IsClosed) dr.Close();
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
            if (dr != null && dr.Read())
            {
                // The ID is stored into the caller's object, so after a successful call prdObj can
                // be passed straight to Prd_Modify or linked into a shift.
                prdObj.PeriodID = Convert.ToInt64(dr["LastID"]);
            }
            else
            {
                throw new ApplicationException(ResPub.ShiftDao_Prd_Add_error);
            }
            if (dr != null) dr.Close();

            ret = prdObj.PeriodID;
            return ret;
        }





        /// <summary>
        /// Sends the period to the stored procedure Pro_Change_Period instead of plain SQL; the
        /// scalar it returns is parsed as the period ID, stored into prdObj.PeriodID and returned.
        /// </summary>
        public long Prd_Add_ToShift(PeriodNormal prdObj)
        {
            long ret = -1;
            if (prdObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            FbParameter[] param = new FbParameter[14];
            // Unlike Prd_Modify, which sends PeriodID as BigInt, here it is declared VarChar; the
            // procedure receives the ID alongside the thirteen data fields.
            param[0] = new FbParameter("@PeriodID", FbDbType.VarChar);
            param[0].Value = prdObj.PeriodID;
            param[1] = new FbParameter("@PeriodName", FbDbType.VarChar);
            param[1].Value = prdObj.PeriodName;
            param[2] = new FbParameter("@IsWorkPeriod", FbDbType.SmallInt);
            param[2].Value = prdObj.PrdStatus;
            param[3] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
            param[3].Value = prdObj.PeriodBegin;
            param[4] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
            param[4].Value = prdObj.PeriodEnd;
            param[5] = new FbParameter("@BeginSpanBegin", FbDbType.SmallInt);
            param[5].Value = prdObj.BeginSpanBegin;
            param[6] = new FbParameter("@BeginSpanEnd", FbDbType.SmallInt);
            param[6].Value = prdObj.BeginSpanEnd;
            param[7] = new FbParameter("@EndSpanBegin", FbDbType.SmallInt);
            param[7].Value = prdObj.EndSpanBegin;
            param[8] = new FbParameter("@EndSpanEnd", FbDbType.SmallInt);
            param[8].Value = prdObj.EndSpanEnd;
            param[9] = new FbParameter("@PeriodWorkTime", FbDbType.SmallInt);
            param[9].Value = prdObj.PeriodLen;
            param[10] = new FbParameter("@PeriodBeginChk", FbDbType.SmallInt);
            param[10].Value = prdObj.PeriodBeginChk;
            param[11] = new FbParameter("@PeriodEndChk", FbDbType.SmallInt);
            param[11].Value = prdObj.PeriodEndChk;
            param[12] = new FbParameter("@Color", FbDbType.Integer);
            param[12].Value = prdObj.Color.ToArgb();
            // Declared as an output parameter; the method itself reads the ExecuteScalar result,
            // not this parameter's Value.
            param[13] = new FbParameter("@RESULT", FbDbType.BigInt);
            param[13].Direction = ParameterDirection.Output;

            object obj = dbExecute.ExecuteScalar("Pro_Change_Period", param);
            // A null scalar leaves ret at -1 and prdObj.PeriodID untouched.
            if (obj != null)
            {
                // The value goes through ToString and long.TryParse: a scalar of 57 gives ret 57,
                // while text that is not an integer gives -1, and that -1 is then written into
                // PeriodID as well.
                if (!long.TryParse(obj.ToString(), out ret))
                    ret = -1;

                prdObj.PeriodID = ret;
            }

            return ret;
        }


        /// <summary>
        /// Deletes the period by ID; the long is formatted straight into the SQL text, and 0 is
        /// returned even when no row matched, because only -1 counts as failure.
        /// </summary>
        public long Prd_RemoveByID(long prdID)
        {
            string strSql = "";
            strSql = string.Format(" DELETE FROM kqz_Period WHERE PeriodID = {0}", prdID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1) return -1;

            return 0;
        }





        /// <summary>
        /// Empties kqz_Period completely; link rows in R_Shift_Prd and result rows are not touched
        /// here.
        /// </summary>
        public long Prd_RemoveAll()
        {
            if (dbExecute.ExecuteNonQuery("DELETE FROM kqz_Period", null) == -1) return -1;
            return 0;
        }




        /// <summary>
        /// Overwrites every column of the period whose PeriodID matches prdObj.PeriodID; 0 on
        /// success, including when no row has that ID.
        /// </summary>
        public long Prd_Modify(PeriodNormal prdObj)
        {
            if (prdObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";

            strSql += " UPDATE kqz_Period SET";
            strSql += " PeriodName=@PeriodName, IsWorkPeriod=@IsWorkPeriod, PeriodBegin=@PeriodBegin, PeriodEnd=@PeriodEnd, ";
            strSql += " BeginSpanBegin=@BeginSpanBegin, BeginSpanEnd=@BeginSpanEnd, EndSpanBegin=@EndSpanBegin, EndSpanEnd=@EndSpanEnd, ";
            strSql += " PeriodWorkTime=@PeriodWorkTime, PeriodBeginChk=@PeriodBeginChk, PeriodEndChk=@PeriodEndChk, Color=@Color ";
            strSql += " WHERE PeriodID=@PeriodID ";

            FbParameter[] param = new FbParameter[13];
            // PeriodID is the only parameter used in the WHERE clause; the other twelve are the
            // SET values, the same set Prd_Add inserts.
            param[0] = new FbParameter("@PeriodID", FbDbType.BigInt);
            param[0].Value = prdObj.PeriodID;
            param[1] = new FbParameter("@PeriodName", FbDbType.VarChar);
            param[1].Value = prdObj.PeriodName;
            param[2] = new FbParameter("@IsWorkPeriod", FbDbType.SmallInt);
            param[2].Value = prdObj.PrdStatus;
            param[3] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
            param[3].Value = prdObj.PeriodBegin;
            param[4] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
            param[4].Value = prdObj.PeriodEnd;
            param[5] = new FbParameter("@BeginSpanBegin", FbDbType.SmallInt);
            param[5].Value = prdObj.BeginSpanBegin;
            param[6] = new FbParameter("@BeginSpanEnd", FbDbType.SmallInt);
            param[6].Value = prdObj.BeginSpanEnd;
            param[7] = new FbParameter("@EndSpanBegin", FbDbType.SmallInt);
            param[7].Value = prdObj.EndSpanBegin;
            param[8] = new FbParameter("@EndSpanEnd", FbDbType.SmallInt);
            param[8].Value = prdObj.EndSpanEnd;
            param[9] = new FbParameter("@PeriodWorkTime", FbDbType.SmallInt);
            param[9].Value = prdObj.PeriodLen;
            param[10] = new FbParameter("@PeriodBeginChk", FbDbType.SmallInt);
            param[10].Value = prdObj.PeriodBeginChk;
            param[11] = new FbParameter("@PeriodEndChk", FbDbType.SmallInt);
            param[11].Value = prdObj.PeriodEndChk;
            param[12] = new FbParameter("@Color", FbDbType.Integer);
            param[12].Value = prdObj.Color.ToArgb();

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }
            return 0;
        }


        /// <summary>
        /// Calls the same Pro_Change_Period procedure with the same fourteen parameters as
        /// Prd_Add_ToShift, but only returns the parsed result and never writes it back into
        /// prdObj.
        /// </summary>
        public long Prd_Modify_ToShift(PeriodNormal prdObj)
        {
            long ret = -1;
            if (prdObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }


            FbParameter[] param = new FbParameter[14];
            param[0] = new FbParameter("@PeriodID", FbDbType.VarChar);
            param[0].Value = prdObj.PeriodID;
            param[1] = new FbParameter("@PeriodName", FbDbType.VarChar);
            param[1].Value = prdObj.PeriodName;
            param[2] = new FbParameter("@IsWorkPeriod", FbDbType.SmallInt);
            param[2].Value = prdObj.PrdStatus;
            param[3] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
            param[3].Value = prdObj.PeriodBegin;
            param[4] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
            param[4].Value = prdObj.PeriodEnd;
            param[5] = new FbParameter("@BeginSpanBegin", FbDbType.SmallInt);
            param[5].Value = prdObj.BeginSpanBegin;
            param[6] = new FbParameter("@BeginSpanEnd", FbDbType.SmallInt);
            param[6].Value = prdObj.BeginSpanEnd;
            param[7] = new FbParameter("@EndSpanBegin", FbDbType.SmallInt);
            param[7].Value = prdObj.EndSpanBegin;
            param[8] = new FbParameter("@EndSpanEnd", FbDbType.SmallInt);
            param[8].Value = prdObj.EndSpanEnd;
            param[9] = new FbParameter("@PeriodWorkTime", FbDbType.SmallInt);
            param[9].Value = prdObj.PeriodLen;
            param[10] = new FbParameter("@PeriodBeginChk", FbDbType.SmallInt);
            param[10].Value = prdObj.PeriodBeginChk;
            param[11] = new FbParameter("@PeriodEndChk", FbDbType.SmallInt);
            param[11].Value = prdObj.PeriodEndChk;
            param[12] = new FbParameter("@Color", FbDbType.Integer);
            param[12].Value = prdObj.Color.ToArgb();
            param[13] = new FbParameter("@RESULT", FbDbType.BigInt);
            param[13].Direction = ParameterDirection.Output;

            object obj = dbExecute.ExecuteScalar("Pro_Change_Period", param);
            if (obj != null)
            {
                // Same parse rule as Prd_Add_ToShift: a non-integer scalar makes the result -1,
                // and a null scalar leaves the initial -1.
                if (!long.TryParse(obj.ToString(), out ret))
                    ret = -1;
            }

            return ret;
        }


        /// <summary>
        /// 得到时段所有使用的考勤制度
        /// </summary>
        /// <param name="prdID"></param>
        /// <param name="listShift"></param>
        /// <returns></returns>
        public long Prd_GetUsedShiftByID(long prdID, out List<ShiftInfoBase> listShift)
        {
            // listShift stays null if the query fails; it becomes an empty list when the period is
            // linked to no shift.
            listShift = null;
            IDataReader dr = null;
            StringBuilder sbSql = new StringBuilder(512);

            sbSql.Append("SELECT ");
            // DISTINCT applies to the whole selected row, so a shift that links this period on
            // several days of its cycle (several R_Shift_Prd rows) comes back once.
            sbSql.Append("DISTINCT(kqz_shift.ShiftID), kqz_shift.ShiftName, kqz_shift.ShortName, ");
            sbSql.Append("kqz_shift.BeginTime, kqz_shift.Period, kqz_shift.PeriodUnit, ");
            sbSql.Append("kqz_shift.FestaID, kqz_shift.WeekendID ");
            sbSql.Append(" FROM ");
            sbSql.Append(" kqz_shift INNER JOIN R_Shift_Prd ON kqz_shift.ShiftID = R_Shift_Prd.ShiftID ");
            sbSql.Append(" INNER JOIN  kqz_Period ON kqz_Period.PeriodID = R_Shift_Prd.PeriodID");
            // prdID is a long, so the formatted WHERE value can only be an integer literal.
            sbSql.AppendFormat(" WHERE kqz_Period.PeriodID={0}", prdID);

            if (dbExecute.ExcuteQuery(sbSql.ToString(), out dr) == -1)
            {
                return -1;
            }

            listShift = new List<ShiftInfoBase>();
            while (dr.Read())
            {
                ShiftInfoBase objShift = new ShiftInfoBase();

                objShift.ShiftID = Convert.ToInt64(dr["ShiftID"]);
                objShift.ShiftName = (string)dr["ShiftName"];
                // The type is fixed to NORMAL because in this class R_Shift_Prd rows are written
                // only for normal shifts; ShortName, Period and PeriodUnit are selected but not
                // copied, so these objects are partial headers.
                objShift.ShiftType = SHIFT_TYPE.NORMAL;
                // A direct (DateTime) cast, so a NULL BeginTime would throw InvalidCastException
                // out of this method with the reader still open.
                objShift.BeginDate = (DateTime)dr["BeginTime"];
                objShift.FestaID = Convert.ToInt32(dr["FestaID"]);
                objShift.WeekendID = Convert.ToInt32(dr["WeekendID"]);

                listShift.Add(objShift);
            }

            if (dr != null) dr.Close();

            return 0;
        }


        /// <summary>
        /// 通过ID得到时段
        /// </summary>
        /// <param name="prdID"></param>
        /// <param name="prdObj"></param>
        /// <returns></returns>
        public long Prd_GetByID(long prdID, out PeriodNormal prdObj)
        {
            // Returns 0 with prdObj null when no period has this ID; otherwise the result of
            // Shift_Prd_GetFromDR, which throws on a malformed row.
            long ret = 0;
            prdObj = null;
            IDataReader dr = null;
            string strSql = " SELECT * FROM kqz_Period WHERE PeriodID=" + prdID.ToString();
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                return -1;

            if (dr.Read())
            {
                // dr is passed by ref, but the helper only reads the current row and does not
                // advance or replace the reader.
                ret = this.Shift_Prd_GetFromDR(ref dr, out prdObj);
            }

            if (dr != null) dr.Close();

            return ret;
        }

        /// <summary>
        /// 通过 Name 得到 Prd
        /// </summary>
        /// <returns></returns>
        public long Prd_GetByName(string prdName, out PeriodNormal prdObj)
        {
            long ret = 0;
            // A PeriodNormal is created first only so the out parameter is assigned; every path
            // below either replaces it or sets it to null.
            prdObj = new PeriodNormal();

            // Null or empty names skip the database and return 0 with prdObj null, the same result
            // as a name that is not found.
            if (string.IsNullOrEmpty(prdName))
            {
                prdObj = null;
                ret = 0;
                return ret;
            }
            IDataReader dr = null;
            // The name is placed inside a quoted literal after EscapeSqlText, so O'Neil becomes
            // 'O''Neil'.
            string strSql = " SELECT * FROM kqz_Period WHERE PeriodName='" + EscapeSqlText(prdName) + "' ";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;

            // Only the first matching row is read; if several periods share a name, which one is
            // returned depends on the database's row order.
            if (dr.Read())
            {
                ret = Shift_Prd_GetFromDR(ref dr, out prdObj);
            }
            else
            {
                prdObj = null;
            }

            if (dr != null) dr.Close();
            return ret;
        }

        /// <summary>
        /// 得到所有的时段
        /// </summary>
        /// <param name="listPrd"></param>
        /// <returns></returns>
        public long Prd_GetAll(out List<PeriodNormal> listPrd)
        {
            IDataReader dr = null;
            listPrd = null;

            // Rows are ordered by PeriodName, so the list comes back alphabetical as the database
            // collates it.
            if (dbExecute.ExcuteQuery(" SELECT * FROM kqz_Period ORDER BY PeriodName", out dr) == -1)
                return -1;

            PeriodNormal obj = null;
            listPrd = new List<PeriodNormal>();
            while (dr.Read())
            {
                obj = null;
                // On a negative helper result the partly filled list is cleared and the reader
                // closed, so callers never see half a list with a success code.
                if (0 > Shift_Prd_GetFromDR(ref dr, out obj))
                {
                    listPrd.Clear();
                    dr.Close();
                    return -1;
                }
                listPrd.Add(obj);
            }

            if (dr != null) dr.Close();

            return 0;
        }

        #region Helper Function
        /// <summary>
        ///  设备DataReader 得到Prd对象
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="prdObj"></param>
        private long Shift_Prd_GetFromDR(ref IDataReader dr, out PeriodNormal prdObj)
        {
            // Copies the reader's current row into a new PeriodNormal and returns 0; any cast or
            // conversion failure is replaced by ApplicationException with
            // ResPub.ShiftDao_Prd_Read_error, and prdObj is null.
            long ret = -1;
            prdObj = new PeriodNormal();
            try
            {
                prdObj.PeriodID = Convert.ToInt64(dr["PeriodID"]);
                prdObj.PeriodName = (string)dr["PeriodName"];
                // The (short) unboxing casts need the provider to return these columns as Int16; a
                // column coming back as int or as DBNull throws and lands in the catch below.
                prdObj.PrdStatus = (OVERTIMESTATUS)(short)dr["IsWorkPeriod"];
                prdObj.PeriodBegin = (DateTime)dr["PeriodBegin"];
                prdObj.PeriodEnd = (DateTime)dr["PeriodEnd"];
                prdObj.BeginSpanBegin = (short)dr["BeginSpanBegin"];
                prdObj.BeginSpanEnd = (short)dr["BeginSpanEnd"];
                prdObj.EndSpanBegin = (short)dr["EndSpanBegin"];
                prdObj.EndSpanEnd = (short)dr["EndSpanEnd"];
                prdObj.PeriodLen = (short)dr["PeriodWorkTime"];
                // Convert.ToBoolean on the stored SmallInt gives true for any non-zero value, so
                // 1, 2 or -1 all read back as checked.
                prdObj.PeriodBeginChk = Convert.ToBoolean(dr["PeriodBeginChk"]);
                prdObj.PeriodEndChk = Convert.ToBoolean(dr["PeriodEndChk"]);
                // Color.FromArgb(int) reverses the ToArgb packing used when writing, so -65536
                // becomes opaque red again.
                prdObj.Color = Color.FromArgb(Convert.ToInt32(dr["Color"]));
                ret = 0;
                return ret;
            }
            catch
            {
                prdObj = null;
                // The original exception is not attached, so the cause (which column, which cast)
                // is not carried to the caller.
                throw new ApplicationException(ResPub.ShiftDao_Prd_Read_error);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的特殊字符
        /// </summary>
        private string EscapeSqlText(string text)
        {
            // Null passes through unchanged; when it is concatenated into the SQL it yields an
            // empty literal.
            if (text == null) return null;
            // On MySQL a backslash inside a string literal is an escape character, so backslashes
            // are doubled first; after that, single quotes are doubled for every database type.
            if (dbExecute.dbType == DB_TYPE.MYSQL)
            {
                text = text.Replace("\\", "\\\\");
            }
            // Order matters: doubling quotes adds no backslashes, so a\'b on MySQL becomes a\\''b
            // and the literal still ends at the intended closing quote.
            return text.Replace("'", "''");
        }
        #endregion

        #endregion

        #region 班次

        #region 添加
        /// <summary>
        /// 添加正常班
        /// </summary>
        private long Shift_Add_Normal(ShiftInfo shiftNomal)
        {
            // Inserts the kqz_shift header, takes MAX(SHIFTID) as the new ID, then writes one
            // R_Shift_Prd link per PeriodNormal in each day's list; it returns the new ShiftID, or
            // -1 at the first failed statement, leaving rows already written in place.
            long ret = -1;
            if (shiftNomal == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader dr = null;

            strSql += "insert into kqz_shift ";
            // Sixteen columns, all supplied by name below; the same set is rewritten in full by
            // Shift_Modify_Normal.
            strSql += "(ShiftName,ShortName,BeginTime,FestaID,WeekendID,Period,PeriodUnit,IsAutoOvertime,IsFromOffduty,DelayTime,IsLeak2Absent,absent2HalfDay,absent2Day,Comment,CheckAutoOvertime,Span_midnight) ";
            strSql += "values ";
            strSql += "(@ShiftName,@ShortName,@BeginTime,@FestaID,@WeekendID,@Period,@PeriodUnit,@IsAutoOvertime,@IsFromOffduty,@DelayTime,@IsLeak2Absent,@absent2HalfDay,@absent2Day,@Comment,@CheckAutoOvertime,@Span_midnight)";

            FbParameter[] param = new FbParameter[16];
            param[0] = new FbParameter("@ShiftName", FbDbType.VarChar);
            param[0].Value = shiftNomal.ShiftName;
            param[1] = new FbParameter("@ShortName", FbDbType.VarChar);
            param[1].Value = shiftNomal.ShortName;
            param[2] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
            param[2].Value = shiftNomal.BeginDate;
            param[3] = new FbParameter("@FestaID", FbDbType.Integer);
            // FestaID and WeekendID are cast to int to match the Integer parameter type.
            param[3].Value = (int)shiftNomal.FestaID;
            param[4] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[4].Value = (int)shiftNomal.WeekendID;
            param[5] = new FbParameter("@Period", FbDbType.SmallInt);
            param[5].Value = shiftNomal.Period;
            param[6] = new FbParameter("@PeriodUnit", FbDbType.SmallInt);
            // PeriodUnit is stored as the enum's short value; on reading, Period and PeriodUnit
            // together set the number of day slots in ListPrdList.
            param[6].Value = (short)shiftNomal.PeriodUnit;
            param[7] = new FbParameter("@IsAutoOvertime", FbDbType.SmallInt);
            // Convert.ToInt16 maps the booleans to 1 and 0 for the SmallInt flag columns.
            param[7].Value = Convert.ToInt16(shiftNomal.IsAutoOvertime);
            param[8] = new FbParameter("@IsFromOffduty", FbDbType.SmallInt);
            param[8].Value = Convert.ToInt16(shiftNomal.IsFromOffduty);
            param[9] = new FbParameter("@DelayTime", FbDbType.SmallInt);
            param[9].Value = shiftNomal.DelayTime;
            param[10] = new FbParameter("@IsLeak2Absent", FbDbType.SmallInt);
            param[10].Value = Convert.ToInt16(shiftNomal.IsLeak2Absent);
            param[11] = new FbParameter("@absent2HalfDay", FbDbType.SmallInt);
            param[11].Value = shiftNomal.Absent2HalfDay;
            param[12] = new FbParameter("@absent2Day", FbDbType.SmallInt);
            param[12].Value = shiftNomal.Absent2Day;
            param[13] = new FbParameter("@Comment", FbDbType.VarChar);
            param[13].Value = shiftNomal.Comment;
            param[14] = new FbParameter("@CheckAutoOvertime", FbDbType.SmallInt);
            param[14].Value = Convert.ToInt16(shiftNomal.CheckAutoOvertime);
            param[15] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            // Span_midnight is stored as the short value of its enum and read back with
            // (SPANMIDNIGHT)(short).
            param[15].Value = (short)shiftNomal.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            // As in Prd_Add, the new shift's ID is taken as the table's highest SHIFTID.
            strSql = "SELECT MAX(SHIFTID) As LastID from kqz_shift";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
            // If no row comes back, ShiftID keeps whatever the caller had set, and that value is
            // used for the links below.
            if (dr != null && dr.Read())
            {
                shiftNomal.ShiftID = Convert.ToInt64(dr["LastID"]);
            }
            dr.Close();

            //添加时段
            for (int i = 0; i < shiftNomal.ListPrdList.Count; i++)
            {
                // The outer list holds one inner list per day of the cycle; its index i becomes
                // ShiftOrder.
                List<PeriodBase> listItem = shiftNomal.ListPrdList[i];

                for (int k = 0; k < listItem.Count; k++)
                {
                    // Only PeriodNormal entries are linked; other PeriodBase kinds in the lists
                    // are skipped without error.
                    if (listItem[k] is PeriodNormal)
                    {
                        strSql = "";
                        strSql += "insert into R_Shift_Prd ";
                        strSql += "(ShiftID,ShiftOrder,PeriodID)";
                        strSql += "values ";
                        strSql += "(@ShiftID,@ShiftOrder,@PeriodID)";

                        param = new FbParameter[3];
                        param[0] = new FbParameter("@ShiftID", FbDbType.BigInt);
                        param[0].Value = shiftNomal.ShiftID;
                        param[1] = new FbParameter("@ShiftOrder", FbDbType.SmallInt);
                        // ShiftOrder is the day index: in a 14-day cycle a period in
                        // ListPrdList[3] is stored with ShiftOrder 3, and the readers put it back
                        // into slot 3.
                        param[1].Value = (short)i;
                        param[2] = new FbParameter("@PeriodID", FbDbType.BigInt);
                        // Only the ID is stored; the period must already exist in kqz_Period, for
                        // example from Prd_Add, because the read side inner-joins on it.
                        param[2].Value = listItem[k].PeriodID;

                        if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
                        {
                            return -1;
                        }
                    }
                }
            }

            ret = shiftNomal.ShiftID;
            return ret;
        }


        /// <summary>
        /// 添加签到班
        /// </summary>
        private long Shift_Add_SignIn(ShiftInfoSignin shiftSignin)
        {
            // Inserts the kqz_shiftSignin header and, unlike normal shifts, stores each period as
            // its own kqz_Period_signin row owned by the shift; returns the new ShiftSID or -1.
            long ret = -1;
            if (shiftSignin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader dr = null;

            strSql += "insert into kqz_shiftSignin ";

            // Interval and Comment are backtick-quoted only when dbType is MySQL, where INTERVAL
            // is a reserved word; other databases get the bare names.
            if (dbExecute.dbType == DB_TYPE.MYSQL)
            {
                strSql += "(ShiftSName,ShortSName,FestaID,WeekendID,WorkTime,Pattern,BeginTime,EndTime,`Interval`,Span,`Comment`,Span_midnight) ";
            }
            else
            {
                strSql += "(ShiftSName,ShortSName,FestaID,WeekendID,WorkTime,Pattern,BeginTime,EndTime,Interval,Span,Comment,Span_midnight) ";
            }
                        
            strSql += "values ";
            strSql += "(@ShiftSName,@ShortSName,@FestaID,@WeekendID,@WorkTime,@Pattern,@BeginTime,@EndTime,@Interval,@Span,@Comment,@Span_midnight)";

            FbParameter[] param = new FbParameter[12];
            param[0] = new FbParameter("@ShiftSName", FbDbType.VarChar);
            param[0].Value = shiftSignin.ShiftName;
            param[1] = new FbParameter("@ShortSName", FbDbType.VarChar);
            param[1].Value = shiftSignin.ShortName;
            param[2] = new FbParameter("@FestaID", FbDbType.Integer);
            param[2].Value = (int)shiftSignin.FestaID;
            param[3] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[3].Value = (int)shiftSignin.WeekendID;
            param[4] = new FbParameter("@WorkTime", FbDbType.SmallInt);
            param[4].Value = shiftSignin.WorkTime;
            param[5] = new FbParameter("@Pattern", FbDbType.SmallInt);
            param[5].Value = (short)shiftSignin.Pattern;
            param[6] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
            param[6].Value = shiftSignin.BeginTime;
            param[7] = new FbParameter("@EndTime", FbDbType.TimeStamp);
            param[7].Value = shiftSignin.EndTime;
            param[8] = new FbParameter("@Interval", FbDbType.SmallInt);
            param[8].Value = shiftSignin.Interval;
            param[9] = new FbParameter("@Span", FbDbType.SmallInt);
            param[9].Value = shiftSignin.Span;
            param[10] = new FbParameter("@Comment", FbDbType.VarChar);
            param[10].Value = shiftSignin.Comment;
            param[11] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            // Span_midnight is stored as the short value of its enum, as for the other shift
            // kinds.
            param[11].Value = (short)shiftSignin.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            // The highest ShiftSID is taken as the new sign-in shift's ID.
            strSql = "SELECT MAX(ShiftSID) As LastID from kqz_shiftSignin";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
            // If that query returns no row, no periods are inserted at all and the caller's
            // ShiftID is returned unchanged.
            if (dr != null && dr.Read())
            {
                shiftSignin.ShiftID = Convert.ToInt64(dr["LastID"]);
                // The reader is closed before the loop because dr is reused for each period's ID
                // query.
                if (dr != null && !dr.IsClosed) dr.Close();

                //添加时段
                List<PeriodBase> listItem = shiftSignin.ListPrd;
                for (int i = 0; i < listItem.Count; i++)
                {
                    strSql = "";
                    strSql += "insert into kqz_Period_signin ";
                    strSql += "(PeriodSName,ShiftID,PeriodBegin,PeriodEnd,Color)";
                    strSql += "values ";
                    strSql += "(@PeriodSName,@ShiftID,@PeriodBegin,@PeriodEnd,@Color)";

                    param = new FbParameter[5];
                    param[0] = new FbParameter("@PeriodSName", FbDbType.VarChar);
                    param[0].Value = listItem[i].PeriodName;
                    param[1] = new FbParameter("@ShiftID", FbDbType.BigInt);
                    // Every period row carries the new shift's ID in its ShiftID column, which is
                    // how Shift_Remove_SignIn and the readers find them.
                    param[1].Value = (long)shiftSignin.ShiftID;
                    param[2] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
                    param[2].Value = listItem[i].PeriodBegin;
                    param[3] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
                    param[3].Value = listItem[i].PeriodEnd;
                    param[4] = new FbParameter("@Color", FbDbType.Integer);
                    param[4].Value = listItem[i].Color.ToArgb();

                    if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
                    {
                        return -1;
                    }

                    // Each period gets its own ID from MAX(PeriodSID), written back into the
                    // caller's list item so the object matches the stored rows.
                    strSql = "SELECT MAX(PeriodSID) As LastID from kqz_Period_signin";
                    if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
                    if (dr != null && dr.Read())
                    {
                        listItem[i].PeriodID = Convert.ToInt64(dr["LastID"]);
                    }

                    // Closed inside the loop so that only one reader is open at a time before the
                    // next insert.
                    if (dr != null && !dr.IsClosed) dr.Close();
                }
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            ret = shiftSignin.ShiftID;
            return ret;
        }


        /// <summary>
        /// 添加汇总班
        /// </summary>
        private long Shift_Add_Sum(ShiftInfoSum shiftSum)
        {
            // Inserts the kqz_shiftSum header, takes MAX(ShiftSumID) as its ID, then stores each
            // daily period as a kqz_Sum_DecPeriod row; returns the new ID or -1.
            long ret = -1;
            if (shiftSum == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader dr = null;

            //插入SHIFT表数据
            strSql += "insert into kqz_shiftSum ";
            strSql += "(ShiftSumName,ShortSumName,FestaID,WeekendID,StatMode,OnWorkTime,MaxWorkTime,NPercent,FPercent,WPercent,Comment,Span_midnight) ";
            strSql += "values ";
            strSql += "(@ShiftSumName,@ShortSumName,@FestaID,@WeekendID,@StatMode,@OnWorkTime,@MaxWorkTime,@NPercent,@FPercent,@WPercent,@Comment,@Span_midnight)";

            FbParameter[] param = new FbParameter[12];
            param[0] = new FbParameter("@ShiftSumName", FbDbType.VarChar);
            param[0].Value = shiftSum.ShiftName;
            param[1] = new FbParameter("@ShortSumName", FbDbType.VarChar);
            param[1].Value = shiftSum.ShortName;
            param[2] = new FbParameter("@FestaID", FbDbType.Integer);
            // Passed without the int casts the other kinds use; the values are bound to Integer
            // parameters.
            param[2].Value = shiftSum.FestaID;
            param[3] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[3].Value = shiftSum.WeekendID;
            param[4] = new FbParameter("@StatMode", FbDbType.SmallInt);
            // LogPattern is stored in the StatMode column and read back from StatMode as a
            // LOGPATTERN.
            param[4].Value = (short)shiftSum.LogPattern;
            param[5] = new FbParameter("@OnWorkTime", FbDbType.SmallInt);
            param[5].Value = shiftSum.OnWorkTime;
            param[6] = new FbParameter("@MaxWorkTime", FbDbType.SmallInt);
            param[6].Value = shiftSum.MaxWorkTime;
            param[7] = new FbParameter("@NPercent", FbDbType.SmallInt);
            // NPercent, FPercent and WPercent are always written as 100; nothing on the
            // ShiftInfoSum object is consulted for them.
            param[7].Value = 100;
            param[8] = new FbParameter("@FPercent", FbDbType.SmallInt);
            param[8].Value = 100;
            param[9] = new FbParameter("@WPercent", FbDbType.SmallInt);
            param[9].Value = 100;
            param[10] = new FbParameter("@Comment", FbDbType.VarChar);
            param[10].Value = shiftSum.Comment;
            param[11] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            param[11].Value = (short)shiftSum.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            strSql = "SELECT MAX(ShiftSumID) As LastID from kqz_shiftSum";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
            if (dr != null && dr.Read())
            {
                // The new ID is written back into shiftSum before the period rows are written,
                // since each of them needs it as ShiftSumID.
                shiftSum.ShiftID = Convert.ToInt64(dr["LastID"]);
                if (dr != null && !dr.IsClosed) dr.Close();

                //此处需添加每日的工作时段
                List<PeriodBase> listItem = shiftSum.ListDecPrd;
                for (int i = 0; i < listItem.Count; i++)
                {
                    strSql = "";
                    // Only begin, end and name are kept; the name goes into the Comment column,
                    // and no per-period ID is read back.
                    strSql += "insert into kqz_Sum_DecPeriod ";
                    strSql += "(ShiftSumID,BeginTime,EndTime,Comment)";
                    strSql += "values ";
                    strSql += "(@ShiftSumID,@BeginTime,@EndTime,@Comment)";

                    param = new FbParameter[4];
                    param[0] = new FbParameter("@ShiftSumID", FbDbType.BigInt);
                    param[0].Value = shiftSum.ShiftID;
                    param[1] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
                    param[1].Value = listItem[i].PeriodBegin;
                    param[2] = new FbParameter("@EndTime", FbDbType.TimeStamp);
                    param[2].Value = listItem[i].PeriodEnd;
                    param[3] = new FbParameter("@Comment", FbDbType.VarChar);
                    param[3].Value = listItem[i].PeriodName;

                    if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
                    {
                        dr.Close();
                        return -1;
                    }
                }
            }
            if (dr != null) dr.Close();

            ret = shiftSum.ShiftID;
            return ret;
        }

        /// <summary>
        /// 添加班次
        /// </summary>
        /// <param name="shiftObj"></param>
        /// <returns></returns>
        public long Shift_Add(ShiftInfoBase shiftObj)
        {
            // Dispatches on ShiftType to the matching private insert and returns its result, the
            // new ID or -1; a ShiftType outside the three kinds returns -1 and writes nothing.
            long ret = -1;
            if (shiftObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            if (shiftObj.ShiftType == SHIFT_TYPE.NORMAL)
            {
                ShiftInfo shiftNormal = new ShiftInfo();
                // The explicit cast throws InvalidCastException if ShiftType says NORMAL but the
                // object is not a ShiftInfo; the same holds for the sign-in and sum branches.
                shiftNormal = (ShiftInfo)shiftObj;
                ret = this.Shift_Add_Normal(shiftNormal);
            }

            if (SHIFT_TYPE.SIGNIN == shiftObj.ShiftType)
            {
                ShiftInfoSignin shiftSignin = new ShiftInfoSignin();
                shiftSignin = (ShiftInfoSignin)shiftObj;
                ret = Shift_Add_SignIn(shiftSignin);
            }

            if (SHIFT_TYPE.SUM == shiftObj.ShiftType)
            {
                ShiftInfoSum shiftSum = new ShiftInfoSum();
                shiftSum = (ShiftInfoSum)shiftObj;
                ret = this.Shift_Add_Sum(shiftSum);
            }

            return ret;
        }

        #endregion

        #region 删除
        /// <summary>
        /// 删除正常班
        /// </summary>
        private long Shift_Remove_Normal(long shiftID)
        {
            // Removes a normal shift in four steps: the kqz_shift row, then gathering its linked
            // period IDs, then deleting the links, then deleting kqz_resultPeriod rows for those
            // period IDs; the kqz_Period rows themselves stay.
            long ret = -1;

            //1删除kqz_shift表
            string strSql = string.Format("delete from kqz_shift where ShiftID={0}", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return ret;
            }

            //2删除R_Shift_Period表
            IDataReader dr = null;
            // The period IDs must be read before the R_Shift_Prd delete below, because after it no
            // row ties them to this shift.
            strSql = string.Format("select distinct PeriodID from R_Shift_Prd where ShiftID={0}", shiftID);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return ret;
            }

            long ll = 0;
            string strPrdIDs = "";
            while (dr.Read())
            {
                ll = Convert.ToInt64(dr[0]);
                if (string.IsNullOrEmpty(strPrdIDs)) strPrdIDs = ll.ToString();
                else
                {
                    // IDs are joined with commas for an IN list; periods 4, 9 and 12 give
                    // "4,9,12".
                    strPrdIDs += string.Format(",{0}", ll);
                }
            }
            if (dr != null && !dr.IsClosed) dr.Close();

            strSql = string.Format("delete from R_Shift_Prd where ShiftID={0}", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return ret;
            }

            // With no linked periods the list is empty and the delete is skipped, since "IN ()" is
            // not valid SQL.
            if (!string.IsNullOrEmpty(strPrdIDs))
            {
                //3.删除结果表里的数据
                strSql = string.Format("delete from kqz_resultPeriod where PeriodID in ({0})", strPrdIDs);
                if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
                {
                    return ret;
                }
            }

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 删除签到班
        /// </summary>
        private long Shift_Remove_SignIn(long shiftID)
        {
            // Same four steps as the normal case, for sign-in tables: the kqz_shiftSignin row, the
            // shift's PeriodSIDs, its kqz_Period_signin rows, then kqz_resultSignin rows for those
            // PeriodSIDs.
            long ret = -1;

            //1删除kqz_shiftSignin表
            string strSql = string.Format("delete from kqz_shiftSignin where ShiftSID={0}", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return ret;
            }

            //2删除kqz_Period_signin表
            IDataReader dr = null;
            // The PeriodSIDs are collected before the period rows are deleted, because the result
            // delete below needs them.
            strSql = string.Format("select distinct PeriodSID from kqz_Period_signin where ShiftID={0}", shiftID);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return ret;
            }

            long ll = 0;
            string strPrdIDs = "";
            while (dr.Read())
            {
                ll = Convert.ToInt64(dr[0]);
                if (string.IsNullOrEmpty(strPrdIDs)) strPrdIDs = ll.ToString();
                else
                {
                    strPrdIDs += string.Format(",{0}", ll);
                }
            }
            if (dr != null && !dr.IsClosed) dr.Close();

            strSql = string.Format("delete from kqz_Period_signin where ShiftID={0}", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return ret;
            }

            // An empty ID list skips the result delete, for the same reason as in the normal case.
            if (!string.IsNullOrEmpty(strPrdIDs))
            {
                //3.删除结果表里的数据
                strSql = string.Format("delete from kqz_resultSignin where PeriodSID in ({0})", strPrdIDs);
                if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
                {
                    return ret;
                }
            }

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 删除汇总班
        /// </summary>
        private long Shift_Remove_Sum(long shiftID)
        {
            //1删除kqz_shiftSum表
            string strSql = "delete from kqz_shiftSum where ShiftSumID=" + shiftID;
            // Deletes the header, the daily periods and the results in that order, and stops with
            // -1 at the first failure; earlier deletes stay done.
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            //2删除kqz_Sum_DecPeriod表
            strSql = "delete from kqz_Sum_DecPeriod where ShiftSumID=" + shiftID;
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            //3.删除结果表里的数据
            strSql = "delete from kqz_resultSum where resultSumID=" + shiftID;
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            return 0;
        }



        /// <summary>
        /// 通过shiftType删除班次
        /// </summary>
        /// <param name="shiftType"></param>
        /// <param name="shiftID"></param>
        /// <returns></returns>
        public long Shift_RemoveByID(SHIFT_TYPE shiftType, long shiftID)
        {
            // Dispatches on shiftType to the matching private remove; an unknown type returns -1.
            // Arrangement rows in kqz_arrange are not touched here; Shift_RemoveArrangeByID
            // deletes those.
            long ret = -1;

            if (shiftType == SHIFT_TYPE.NORMAL)
            {
                ret = Shift_Remove_Normal(shiftID);
            }

            if (SHIFT_TYPE.SIGNIN == shiftType)
            {
                ret = Shift_Remove_SignIn(shiftID);
            }

            if (SHIFT_TYPE.SUM == shiftType)
            {
                ret = Shift_Remove_Sum(shiftID);
            }

            return ret;
        }


        /// <summary>
        /// 删除班次
        /// </summary>
        /// <param name="shiftType"></param>
        /// <param name="shiftID"></param>
        /// <returns></returns>
        public long Shift_RemoveArrangeByID(SHIFT_TYPE shiftType, long shiftID)
        {
            // Deletes the shift's kqz_arrange rows, choosing which SHIFTTYPE codes belong to the
            // kind; an unknown type returns -1.
            long ret = -1;

            if (SHIFT_TYPE.NORMAL == shiftType)
            {
                ret = Shift_RemoveArrangeByID_Normal(shiftID);
            }

            if (SHIFT_TYPE.SIGNIN == shiftType)
            {
                ret = Shift_RemoveArrangeByID_SignIn(shiftID);
            }

            if (SHIFT_TYPE.SUM == shiftType)
            {
                ret = Shift_RemoveArrangeByID_Sum(shiftID);
            }

            return ret;
        }


        private long Shift_RemoveArrangeByID_Normal(long shiftID)
        {
            // Arrangements of a normal shift may carry SHIFTTYPE -1 or 0, so both are deleted;
            // Shift_GetUsedEmployeeByID and Shift_IsUse treat these two codes as normal too.
            string strSql = string.Format("delete from kqz_arrange where ShiftID={0} and (SHIFTTYPE = -1 or SHIFTTYPE = 0)", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1) return -1;

            return 0;
        }


        private long Shift_RemoveArrangeByID_SignIn(long shiftID)
        {
            // The literal 1 must stay in step with the numeric value that (short)SHIFT_TYPE.SIGNIN
            // gives in the methods that store and query SHIFTTYPE.
            string strSql = string.Format("delete from kqz_arrange where ShiftID={0} and SHIFTTYPE = 1", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1) return -1;

            return 0;
        }


        private long Shift_RemoveArrangeByID_Sum(long shiftID)
        {
            // The literal 2 likewise has to match the numeric value of SHIFT_TYPE.SUM.
            string strSql = string.Format("delete from kqz_arrange where ShiftID={0} and SHIFTTYPE = 2", shiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1) return -1;

            return 0;
        }
        #endregion

        #region 修改

        /// <summary>
        /// 通过ID修改正常班
        /// </summary>
        private long Shift_Modify_Normal(ShiftInfo shiftNomal)
        {
            // Rewrites every kqz_shift column for the given ShiftID, then replaces all its period
            // links: every R_Shift_Prd row is deleted and the links are inserted again from
            // ListPrdList; returns 0 or -1.
            long ret = -1;
            if (shiftNomal == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string strSql = "update kqz_shift ";
            strSql += "set ShiftName=@ShiftName,ShortName=@ShortName,BeginTime=@BeginTime,FestaID=@FestaID,WeekendID=@WeekendID,";
            strSql += "Period=@Period,PeriodUnit=@PeriodUnit,IsAutoOvertime=@IsAutoOvertime,IsFromOffduty=@IsFromOffduty,DelayTime=@DelayTime,";
            strSql += "IsLeak2Absent=@IsLeak2Absent,absent2HalfDay=@absent2HalfDay,absent2Day=@absent2Day,Comment=@Comment,CheckAutoOvertime=@CheckAutoOvertime,Span_midnight=@Span_midnight ";
            strSql += "where ShiftID=@ShiftID";

            // Seventeen parameters: the sixteen columns that Shift_Add_Normal inserts, plus
            // ShiftID for the WHERE clause.
            FbParameter[] param = new FbParameter[17];
            param[0] = new FbParameter("@ShiftID", FbDbType.BigInt);
            param[0].Value = shiftNomal.ShiftID;
            param[1] = new FbParameter("@ShiftName", FbDbType.VarChar);
            param[1].Value = shiftNomal.ShiftName;
            param[2] = new FbParameter("@ShortName", FbDbType.VarChar);
            param[2].Value = shiftNomal.ShortName;
            param[3] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
            param[3].Value = shiftNomal.BeginDate;
            param[4] = new FbParameter("@FestaID", FbDbType.Integer);
            param[4].Value = (int)shiftNomal.FestaID;
            param[5] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[5].Value = (int)shiftNomal.WeekendID;
            param[6] = new FbParameter("@Period", FbDbType.SmallInt);
            param[6].Value = shiftNomal.Period;
            param[7] = new FbParameter("@PeriodUnit", FbDbType.SmallInt);
            param[7].Value = (short)shiftNomal.PeriodUnit;
            param[8] = new FbParameter("@IsAutoOvertime", FbDbType.SmallInt);
            param[8].Value = Convert.ToInt16(shiftNomal.IsAutoOvertime);
            param[9] = new FbParameter("@IsFromOffduty", FbDbType.SmallInt);
            param[9].Value = Convert.ToInt16(shiftNomal.IsFromOffduty);
            param[10] = new FbParameter("@DelayTime", FbDbType.SmallInt);
            param[10].Value = shiftNomal.DelayTime;
            param[11] = new FbParameter("@IsLeak2Absent", FbDbType.SmallInt);
            param[11].Value = Convert.ToInt16(shiftNomal.IsLeak2Absent);
            param[12] = new FbParameter("@absent2HalfDay", FbDbType.SmallInt);
            param[12].Value = shiftNomal.Absent2HalfDay;
            param[13] = new FbParameter("@absent2Day", FbDbType.SmallInt);
            param[13].Value = shiftNomal.Absent2Day;
            param[14] = new FbParameter("@Comment", FbDbType.VarChar);
            param[14].Value = shiftNomal.Comment;
            param[15] = new FbParameter("@CheckAutoOvertime", FbDbType.SmallInt);
            param[15].Value = Convert.ToInt16(shiftNomal.CheckAutoOvertime);
            param[16] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            param[16].Value = (short)shiftNomal.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            //1删除时段
            strSql = string.Format("delete from R_Shift_Prd where ShiftID={0}", shiftNomal.ShiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            //2添加时段
            string strPrdIDs = "";
            for (int i = 0; i < shiftNomal.ListPrdList.Count; i++)
            {
                List<PeriodBase> listItem = shiftNomal.ListPrdList[i];

                for (int k = 0; k < listItem.Count; k++)
                {
                    if (listItem[k] is PeriodNormal)//添加正常时段
                    {
                        strSql = "";
                        strSql += "insert into R_Shift_Prd ";
                        strSql += "(ShiftID,ShiftOrder,PeriodID)";
                        strSql += "values ";
                        strSql += "(@ShiftID,@ShiftOrder,@PeriodID)";

                        param = new FbParameter[3];
                        param[0] = new FbParameter("@ShiftID", FbDbType.BigInt);
                        param[0].Value = shiftNomal.ShiftID;
                        param[1] = new FbParameter("@ShiftOrder", FbDbType.SmallInt);
                        // As when adding, the outer index is the day slot stored as ShiftOrder, so
                        // reordering the outer lists moves periods between days.
                        param[1].Value = (short)i;
                        param[2] = new FbParameter("@PeriodID", FbDbType.BigInt);
                        param[2].Value = listItem[k].PeriodID;

                        if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
                        {
                            return -1;
                        }
                        if (string.IsNullOrEmpty(strPrdIDs)) strPrdIDs = listItem[k].PeriodID.ToString();
                        else
                        {
                            strPrdIDs += string.Format(",{0}", listItem[k].PeriodID);
                        }
                    }
                }
            }

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 通过ID修改签到班
        /// </summary>
        private long Shift_Modify_SignIn(ShiftInfoSignin shiftSignin)
        {
            // Updates the kqz_shiftSignin row, deletes all of its kqz_Period_signin rows and
            // inserts the current list again; every period gets a fresh PeriodSID, written back
            // into the list items.
            long ret = -1;
            if (shiftSignin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader dr = null;

            strSql += " update kqz_shiftSignin ";
            strSql += " set ShiftSName=@ShiftSName,ShortSName=@ShortSName,FestaID=@FestaID,WeekendID=@WeekendID,WorkTime=@WorkTime, ";

            // The same MySQL backtick quoting of Interval and Comment as in Shift_Add_SignIn.
            if (dbExecute.dbType == DB_TYPE.MYSQL)
            {
                strSql += " Pattern=@Pattern,BeginTime=@BeginTime,EndTime=@EndTime,`Interval`=@Interval,Span=@Span,`Comment`=@Comment,Span_midnight=@Span_midnight ";
            }
            else
            {
                strSql += " Pattern=@Pattern,BeginTime=@BeginTime,EndTime=@EndTime,Interval=@Interval,Span=@Span,Comment=@Comment,Span_midnight=@Span_midnight ";
            }

            strSql += " where ShiftSID=@ShiftSID ";

            FbParameter[] param = new FbParameter[13];
            param[0] = new FbParameter("@ShiftSID", FbDbType.BigInt);
            param[0].Value = shiftSignin.ShiftID;
            param[1] = new FbParameter("@ShiftSName", FbDbType.VarChar);
            param[1].Value = shiftSignin.ShiftName;
            param[2] = new FbParameter("@ShortSName", FbDbType.VarChar);
            param[2].Value = shiftSignin.ShortName;
            param[3] = new FbParameter("@FestaID", FbDbType.Integer);
            param[3].Value = (int)shiftSignin.FestaID;
            param[4] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[4].Value = (int)shiftSignin.WeekendID;
            param[5] = new FbParameter("@WorkTime", FbDbType.SmallInt);
            param[5].Value = shiftSignin.WorkTime;
            param[6] = new FbParameter("@Pattern", FbDbType.SmallInt);
            param[6].Value = (short)shiftSignin.Pattern;
            param[7] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
            param[7].Value = shiftSignin.BeginTime;
            param[8] = new FbParameter("@EndTime", FbDbType.TimeStamp);
            param[8].Value = shiftSignin.EndTime;
            param[9] = new FbParameter("@Interval", FbDbType.SmallInt);
            param[9].Value = shiftSignin.Interval;
            param[10] = new FbParameter("@Span", FbDbType.SmallInt);
            param[10].Value = shiftSignin.Span;
            param[11] = new FbParameter("@Comment", FbDbType.VarChar);
            param[11].Value = shiftSignin.Comment;
            param[12] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            param[12].Value = (short)shiftSignin.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }


            //1.删除kqz_Period_signin中时段
            strSql = string.Format("delete from kqz_Period_signin where ShiftID={0}", shiftSignin.ShiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }


            //2添加时段
            string strPrdIDs = "";
            List<PeriodBase> listItem = shiftSignin.ListPrd;
            for (int i = 0; i < listItem.Count; i++)
            {
                strSql = "";
                strSql += "insert into kqz_Period_signin ";
                strSql += "(PeriodSName,ShiftID,PeriodBegin,PeriodEnd,Color)";
                strSql += "values ";
                strSql += "(@PeriodSName,@ShiftID,@PeriodBegin,@PeriodEnd,@Color)";

                param = new FbParameter[5];
                param[0] = new FbParameter("@PeriodSName", FbDbType.VarChar);
                param[0].Value = listItem[i].PeriodName;
                param[1] = new FbParameter("@ShiftID", FbDbType.BigInt);
                param[1].Value = (long)shiftSignin.ShiftID;
                param[2] = new FbParameter("@PeriodBegin", FbDbType.TimeStamp);
                param[2].Value = listItem[i].PeriodBegin;
                param[3] = new FbParameter("@PeriodEnd", FbDbType.TimeStamp);
                param[3].Value = listItem[i].PeriodEnd;
                param[4] = new FbParameter("@Color", FbDbType.Integer);
                param[4].Value = listItem[i].Color.ToArgb();

                if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
                {
                    return -1;
                }

                // The new PeriodSID is taken as the table's highest one right after each insert.
                strSql = "SELECT MAX(PERIODSID) As LastID from kqz_Period_signin";
                if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
                if (dr != null && dr.Read())
                {
                    listItem[i].PeriodID = Convert.ToInt64(dr["LastID"]);
                    if (string.IsNullOrEmpty(strPrdIDs))
                    {
                        strPrdIDs = listItem[i].PeriodID.ToString();
                    }
                    else
                    {
                        strPrdIDs += string.Format(",{0}", listItem[i].PeriodID);
                    }
                }

                if (dr != null && !dr.IsClosed) dr.Close();
            }

            // A second Close on an already closed reader; the loop above has already closed it
            // after each query.
            if (dr != null) dr.Close();

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 通过ID修改汇总班
        /// </summary>
        private long Shift_Modify_Sum(ShiftInfoSum shiftSum)
        {
            // Same replace pattern for sum shifts: update the header, delete every
            // kqz_Sum_DecPeriod row for the ID, insert the current ListDecPrd; returns 0 or -1.
            long ret = -1;
            if (shiftSum == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";

            //1.更新shiftSum表
            strSql += "update kqz_shiftSum ";
            strSql += "set ShiftSumName=@ShiftSumName,ShortSumName=@ShortSumName,FestaID=@FestaID,WeekendID=@WeekendID,StatMode=@StatMode,OnWorkTime=@OnWorkTime, ";
            strSql += "MaxWorkTime=@MaxWorkTime,NPercent=@NPercent,FPercent=@FPercent,WPercent=@WPercent,Comment=@Comment,Span_midnight=@Span_midnight ";
            strSql += "where ShiftSumID=@ShiftSumID";

            FbParameter[] param = new FbParameter[13];
            param[0] = new FbParameter("@ShiftSumID", FbDbType.BigInt);
            param[0].Value = shiftSum.ShiftID;
            param[1] = new FbParameter("@ShiftSumName", FbDbType.VarChar);
            param[1].Value = shiftSum.ShiftName;
            param[2] = new FbParameter("@ShortSumName", FbDbType.VarChar);
            param[2].Value = shiftSum.ShortName;
            param[3] = new FbParameter("@FestaID", FbDbType.Integer);
            param[3].Value = shiftSum.FestaID;
            param[4] = new FbParameter("@WeekendID", FbDbType.Integer);
            param[4].Value = shiftSum.WeekendID;
            param[5] = new FbParameter("@StatMode", FbDbType.SmallInt);
            param[5].Value = (short)shiftSum.LogPattern;
            param[6] = new FbParameter("@OnWorkTime", FbDbType.SmallInt);
            param[6].Value = shiftSum.OnWorkTime;
            param[7] = new FbParameter("@MaxWorkTime", FbDbType.SmallInt);
            param[7].Value = shiftSum.MaxWorkTime;
            param[8] = new FbParameter("@NPercent", FbDbType.SmallInt);
            // The three percent columns are reset to 100 on every modify, exactly as on insert.
            param[8].Value = 100;
            param[9] = new FbParameter("@FPercent", FbDbType.SmallInt);
            param[9].Value = 100;
            param[10] = new FbParameter("@WPercent", FbDbType.SmallInt);
            param[10].Value = 100;
            param[11] = new FbParameter("@Comment", FbDbType.VarChar);
            param[11].Value = shiftSum.Comment;
            param[12] = new FbParameter("@Span_midnight", FbDbType.SmallInt);
            param[12].Value = (short)shiftSum.Span_midnight;

            if (dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            //2删除时段
            strSql = string.Format("delete from kqz_Sum_DecPeriod where ShiftSumID={0}", shiftSum.ShiftID);
            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            //3.添加时段
            List<PeriodBase> listItem = shiftSum.ListDecPrd;
            for (int i = 0; i < listItem.Count; i++)
            {

                strSql = "";
                strSql += "insert into kqz_Sum_DecPeriod ";
                strSql += "(ShiftSumID,BeginTime,EndTime,Comment)";
                strSql += "values ";
                strSql += "(@ShiftSumID,@BeginTime,@EndTime,@Comment)";

                param = new FbParameter[4];
                param[0] = new FbParameter("@ShiftSumID", FbDbType.BigInt);
                param[0].Value = shiftSum.ShiftID;
                param[1] = new FbParameter("@BeginTime", FbDbType.TimeStamp);
                param[1].Value = listItem[i].PeriodBegin;
                param[2] = new FbParameter("@EndTime", FbDbType.TimeStamp);
                param[2].Value = listItem[i].PeriodEnd;
                param[3] = new FbParameter("@Comment", FbDbType.VarChar);
                param[3].Value = listItem[i].PeriodName;

                // A failure partway through returns -1 with the header already updated and only
                // some of the periods inserted again.
                if (dbExecute.ExecuteNonQuery(strSql, param) == -1) return -1;
            }

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 封装通过modify...
        /// </summary>
        public long Shift_Modify(ShiftInfoBase shiftObj)
        {
            // Dispatches on ShiftType exactly like Shift_Add, with the same cast rules; an unknown
            // type returns -1 and nothing is changed.
            long ret = -1;
            if (shiftObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            if (shiftObj.ShiftType == SHIFT_TYPE.NORMAL)
            {
                ShiftInfo shiftNormal = new ShiftInfo();
                shiftNormal = (ShiftInfo)shiftObj;
                ret = Shift_Modify_Normal(shiftNormal);
            }

            if (SHIFT_TYPE.SIGNIN == shiftObj.ShiftType)
            {
                ShiftInfoSignin shiftSignin = new ShiftInfoSignin();
                shiftSignin = (ShiftInfoSignin)shiftObj;
                ret = Shift_Modify_SignIn(shiftSignin);
            }

            if (SHIFT_TYPE.SUM == shiftObj.ShiftType)
            {
                ShiftInfoSum shiftSum = new ShiftInfoSum();
                shiftSum = (ShiftInfoSum)shiftObj;
                ret = Shift_Modify_Sum(shiftSum);
            }

            return ret;
        }
        #endregion

        #region 取得班次

        /// <summary>
        /// 通过名称取班次
        /// </summary>
        /// <param name="shiftName"></param>
        /// <param name="shiftObj"></param>
        /// <returns></returns>
        public long Shift_GetByName(string shiftName, out ShiftInfoBase shiftObj)
        {
            // Looks the name up in the normal, sign-in and sum tables in that order and returns
            // the first kind that matches, so a name used by several kinds resolves to the normal
            // shift.
            long ret = -1;
            shiftObj = null;
            ShiftInfo obj1;
            ret = Shift_GetNormalByName(shiftName, out obj1);
            // A non-zero result means a query failed; the search stops there instead of trying the
            // other kinds.
            if (0 != ret)
            {
                shiftObj = null;
                return ret;
            }
            if (obj1 != null)
            {
                shiftObj = obj1;
                ret = 0;
                return ret;
            }

            //签到班
            ShiftInfoSignin obj2;
            ret = Shift_GetSigninByName(shiftName, out obj2);
            if (0 != ret)
            {
                shiftObj = null;
                return ret;
            }
            if (obj2 != null)
            {
                shiftObj = obj2;
                ret = 0;
                return ret;
            }

            //汇总班
            ShiftInfoSum obj3;
            ret = Shift_GetSumByName(shiftName, out obj3);
            if (0 != ret)
            {
                shiftObj = null;
                return ret;
            }
            if (obj3 != null)
            {
                shiftObj = obj3;
                ret = 0;
                return ret;
            }

            // Reached only when all three lookups returned 0 but found nothing, so the result is 0
            // with shiftObj null: "not found" is not an error.
            return ret;
        }

        /// <summary>
        /// Loads a full normal shift by name: the header row, then its periods joined through
        /// R_Shift_Prd, placed into day slots; returns 0 with shiftInfo null when no shift has the
        /// name.
        /// </summary>
        private long Shift_GetNormalByName(string shiftName, out ShiftInfo shiftInfo)
        {
            long ret = -1;

            shiftInfo = new ShiftInfo();
            IDataReader dr = null;

            //1查询得到班次表数据
            string strSql = string.Format("select * from kqz_shift where ShiftName='{0}'", EscapeSqlText(shiftName));
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            // Only the first matching header row is used.
            if (dr != null && dr.Read())
            {
                //ShiftInfo数据
                shiftInfo.ShiftID = Convert.ToInt64(dr["ShiftID"]);
                shiftInfo.ShiftName = (string)dr["ShiftName"];
                shiftInfo.ShortName = (string)dr["ShortName"];
                shiftInfo.ShiftType = SHIFT_TYPE.NORMAL;
                shiftInfo.BeginDate = (DateTime)dr["BeginTime"];
                shiftInfo.FestaID = Convert.ToInt32(dr["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(dr["WeekendID"]);
                shiftInfo.Comment = (string)dr["Comment"];
                shiftInfo.Period = (short)dr["Period"];
                shiftInfo.PeriodUnit = (PERIOD_UNIT)(short)dr["PeriodUnit"];
                shiftInfo.IsAutoOvertime = Convert.ToBoolean(dr["IsAutoOvertime"]);
                shiftInfo.IsFromOffduty = Convert.ToBoolean(dr["IsFromOffduty"]);
                shiftInfo.DelayTime = (int)(short)dr["DelayTime"];
                shiftInfo.IsLeak2Absent = Convert.ToBoolean(dr["IsLeak2Absent"]);
                shiftInfo.Absent2HalfDay = (int)(short)dr["absent2HalfDay"];
                shiftInfo.Absent2Day = (int)(short)dr["absent2Day"];
                shiftInfo.CheckAutoOvertime = Convert.ToBoolean(dr["CheckAutoOvertime"]);
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)dr["Span_midnight"];

                List<List<PeriodBase>> listAll = new List<List<PeriodBase>>();

                //初始化周期
                int ncycle = 0;
                // Day slots in the cycle: DAY gives Period slots, WEEK gives Period×7 and MONTH
                // gives Period×31, so Period 2 with WEEK gives 14 slots; any other unit gives 0.
                switch (shiftInfo.PeriodUnit)
                {
                    case PERIOD_UNIT.DAY://按天
                        ncycle = shiftInfo.Period;
                        break;
                    case PERIOD_UNIT.WEEK://按周
                        ncycle = shiftInfo.Period * 7;
                        break;
                    case PERIOD_UNIT.MONTH://按月
                        ncycle = shiftInfo.Period * 31;
                        break;
                }

                // Every slot starts as an empty list, so days without periods still appear in
                // ListPrdList.
                for (int i = 0; i < ncycle; i++)
                {
                    List<PeriodBase> sublistPrd = new List<PeriodBase>();
                    listAll.Add(sublistPrd);
                }

                //关闭datareader
                if (dr != null && !dr.IsClosed) dr.Close();

                //2查询得到班次时段
                strSql = string.Format("select T1.PeriodID, T1.ShiftOrder,T2.* from R_Shift_Prd T1 INNER JOIN kqz_Period T2 ON T1.PERIODID = T2.PERIODID where T1.ShiftID={0} order by T1.ShiftOrder asc", shiftInfo.ShiftID);
                if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                {
                    return -1;
                }


                while (dr.Read())
                {
                    PeriodNormal objPrd = new PeriodNormal();
                    long lPrdID = Convert.ToInt64(dr["PeriodID"]);
                    objPrd.PeriodID = Convert.ToInt64(dr["PeriodID"]);
                    objPrd.PeriodName = (string)dr["PeriodName"];
                    objPrd.PrdStatus = (OVERTIMESTATUS)(short)dr["IsWorkPeriod"];
                    objPrd.PeriodBegin = (DateTime)dr["PeriodBegin"];
                    objPrd.PeriodEnd = (DateTime)dr["PeriodEnd"];
                    objPrd.BeginSpanBegin = (short)dr["BeginSpanBegin"];
                    objPrd.BeginSpanEnd = (short)dr["BeginSpanEnd"];
                    objPrd.EndSpanBegin = (short)dr["EndSpanBegin"];
                    objPrd.EndSpanEnd = (short)dr["EndSpanEnd"];
                    objPrd.PeriodLen = (short)dr["PeriodWorkTime"];
                    objPrd.PeriodBeginChk = Convert.ToBoolean(dr["PeriodBeginChk"]);
                    objPrd.PeriodEndChk = Convert.ToBoolean(dr["PeriodEndChk"]);
                    objPrd.Color = Color.FromArgb(Convert.ToInt32(dr["Color"]));
                    objPrd.PrdType = PRD_TYPE.NORMAL;
                    // ShiftOrder indexes the day slot directly; a stored ShiftOrder at or beyond
                    // the slot count computed above throws ArgumentOutOfRangeException.
                    listAll[(short)dr["ShiftOrder"]].Add(objPrd);
                }

                //3.关闭DataReader
                if (dr != null && !dr.IsClosed) dr.Close();

                //4.周期时段列表赋值
                shiftInfo.ListPrdList = listAll;
            }
            else
            {
                shiftInfo = null;
            }
            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }


        /// <summary>
        /// Loads a sign-in shift by name, with its own period rows ordered by PeriodBegin; returns
        /// 0 with shiftInfo null when the name is not found.
        /// </summary>
        private long Shift_GetSigninByName(string shiftName, out ShiftInfoSignin shiftInfo)
        {
            long ret = -1;

            shiftInfo = new ShiftInfoSignin();
            IDataReader dr = null;

            //1查询得到班次表数据
            string strSql = string.Format("select * from kqz_shiftSignin where ShiftSName='{0}'", EscapeSqlText(shiftName));
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            if (dr != null && dr.Read())
            {
                //ShiftInfo数据
                shiftInfo.ShiftID = Convert.ToInt64(dr["ShiftSID"]);
                shiftInfo.ShiftName = (string)dr["ShiftSName"];
                shiftInfo.ShortName = (string)dr["ShortSName"];
                shiftInfo.ShiftType = SHIFT_TYPE.SIGNIN;

                shiftInfo.WorkTime = (short)dr["WorkTime"];
                shiftInfo.FestaID = Convert.ToInt32(dr["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(dr["WeekendID"]);
                shiftInfo.Pattern = (SIGNIN_PATTERN)(short)dr["Pattern"];
                shiftInfo.BeginTime = (DateTime)dr["BeginTime"];
                shiftInfo.EndTime = (DateTime)dr["EndTime"];
                // Interval and Span are read with (short) casts, so these columns must come back
                // as Int16.
                shiftInfo.Interval = (short)dr["Interval"];
                shiftInfo.Span = (short)dr["Span"];
                shiftInfo.Comment = (string)dr["Comment"];
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)dr["Span_midnight"];

                List<PeriodBase> listAll = new List<PeriodBase>();

                //关闭datareader
                if (dr != null && !dr.IsClosed) dr.Close();

                //2查询得到班次时段
                strSql = string.Format("select * from kqz_Period_signin where ShiftID={0} order by PeriodBegin asc", shiftInfo.ShiftID);
                if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                {
                    return -1;
                }

                while (dr.Read())
                {
                    PeriodBase objPrd = new PeriodBase();
                    objPrd.PeriodID = Convert.ToInt64(dr["PeriodSID"]);
                    objPrd.PeriodName = (string)dr["PeriodSName"];
                    objPrd.PeriodBegin = (DateTime)dr["PeriodBegin"];
                    objPrd.PeriodEnd = (DateTime)dr["PeriodEnd"];
                    objPrd.Color = Color.FromArgb(Convert.ToInt32(dr["Color"]));
                    // These periods are plain PeriodBase objects tagged SIGNIN, carrying only ID,
                    // name, times and colour.
                    objPrd.PrdType = PRD_TYPE.SIGNIN;
                    listAll.Add(objPrd);
                }

                shiftInfo.ListPrd = listAll;
            }
            else
            {
                shiftInfo = null;
            }
            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }


        /// <summary>
        /// Loads a sum shift by name together with its daily periods; returns 0 with shiftInfo null
        /// when the name is not found.
        /// </summary>
        private long Shift_GetSumByName(string shiftName, out ShiftInfoSum shiftInfo)
        {
            long ret = -1;

            shiftInfo = new ShiftInfoSum();
            IDataReader dr = null;

            //1查询得到班次表数据
            string strSql = "select * from kqz_shiftSum where ShiftSumName= '" + EscapeSqlText(shiftName) + "'";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            if (dr != null && dr.Read())
            {
                //ShiftInfo数据
                shiftInfo.ShiftID = Convert.ToInt64(dr["ShiftSumID"]);
                shiftInfo.ShiftName = (string)dr["ShiftSumName"];
                shiftInfo.ShortName = (string)dr["ShortSumName"];
                shiftInfo.ShiftType = SHIFT_TYPE.SUM;

                shiftInfo.FestaID = Convert.ToInt32(dr["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(dr["WeekendID"]);
                shiftInfo.LogPattern = (LOGPATTERN)(short)dr["StatMode"];
                shiftInfo.OnWorkTime = (short)dr["OnWorkTime"];
                shiftInfo.MaxWorkTime = (short)dr["MaxWorkTime"];
                shiftInfo.Comment = (string)dr["Comment"];
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)dr["Span_midnight"];
                List<PeriodBase> listAll = new List<PeriodBase>();

                //关闭datareader
                if (dr != null && !dr.IsClosed) dr.Close();

                //2查询得到班次时段
                strSql = "select * from kqz_Sum_DecPeriod where ShiftSumID=" + shiftInfo.ShiftID;
                if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                {
                    return -1;
                }

                while (dr.Read())
                {
                    // Daily periods get no PeriodID, since kqz_Sum_DecPeriod is read only for
                    // times and the Comment text.
                    PeriodBase objPrd = new PeriodBase();
                    objPrd.PeriodBegin = (DateTime)dr["BeginTime"];
                    objPrd.PeriodEnd = (DateTime)dr["EndTime"];
                    objPrd.PeriodName = (string)dr["Comment"];
                    objPrd.PrdType = PRD_TYPE.SUM;
                    listAll.Add(objPrd);
                }

                //4.周期时段列表赋值
                shiftInfo.ListDecPrd = listAll;
            }
            else
            {
                shiftInfo = null;
            }
            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }



        /// <summary>
        /// 通过正常班Dr得到shift对象
        /// </summary>
        /// <param name="shiftID"></param>
        /// <param name="shiftInfo"></param>
        /// <returns></returns>
        public long Shift_Get_Normal(long shiftID, SHIFT_TYPE shifttype, out ShiftInfo shiftInfo)
        {
            // Loads a normal shift by ID with one joined query and hands each row to
            // Shift_Get_Normal_Dr; an unknown ID returns 0 with the freshly constructed, unfilled
            // ShiftInfo.
            long ret = -1;
            shiftInfo = new ShiftInfo();
            IDataReader dr = null;

            // LEFT JOINs keep a shift with no periods as a single row whose period columns are
            // NULL, so its header is still filled.
            string strSql = "select * from kqz_shift t1 left join R_Shift_Prd t2 on t1.shiftid = t2.shiftid left join kqz_Period t3 on t2.periodid = t3.periodid ";
            strSql += string.Format(" WHERE t1.shiftid = {0} ORDER BY SHIFTORDER", shiftID);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            while (dr.Read())
            {
                // The helper fills the header on the first row and adds one period per row;
                // shifttype is passed through so a -1 from Shift_GetByID is kept as the object's
                // ShiftType.
                Shift_Get_Normal_Dr(ref dr, shifttype, ref shiftInfo);
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 通过签到班ID得到Shift对象
        /// </summary>
        /// <param name="shiftID"></param>
        /// <param name="shiftInfo"></param>
        /// <returns></returns>
        public long Shift_Get_Signin(long shiftID, out ShiftInfoSignin shiftInfo)
        {
            // Loads a sign-in shift by ID through an inner join; a shift that has no period rows
            // yields no rows and comes back as an unfilled ShiftInfoSignin with result 0.
            long ret = -1;
            shiftInfo = new ShiftInfoSignin();
            IDataReader dr = null;

            string strSql = "select * from kqz_shiftSignin t1 inner join kqz_Period_signin t2 on t1.shiftsid = t2.shiftid";
            // Ordering by PeriodBegin matches Shift_GetSigninByName, so both paths produce ListPrd
            // in the same order.
            strSql += string.Format(" WHERE T1.SHIFTSID = {0} ORDER BY PeriodBegin ASC", shiftID);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            while (dr.Read())
            {
                Shift_Get_Signin_Dr(ref dr, ref shiftInfo);
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }


        /// <summary>
        /// 通过汇总班ID得到对象
        /// </summary>
        /// <param name="shiftID"></param>
        /// <param name="shiftInfo"></param>
        /// <returns></returns>
        public long Shift_Get_Sum(long shiftID, out ShiftInfoSum shiftInfo)
        {
            long ret = -1;
            shiftInfo = new ShiftInfoSum();
            IDataReader dr = null;
            // The column list is explicit so duplicates get aliases: T2.shiftsumid as ISNULLID
            // shows whether a daily-period row joined, and T1.COMMENT as SUMCOMMENT keeps the
            // header comment apart from the period's COMMENT.
            string strSql = @"select  T1.SHIFTSUMID, T1.SHIFTSUMNAME,T1.SHORTSUMNAME, T1.FESTAID,T1.WEEKENDID,T1.STATMODE, T1.ONWORKTIME,T1.MAXWORKTIME, T1.NPERCENT,T1.FPERCENT,T1.WPERCENT,T1.SPAN_MIDNIGHT,
            T2.BEGINTIME,T2.ENDTIME,T2.COMMENT,T2.shiftsumid ISNULLID,T1.COMMENT SUMCOMMENT from kqz_shiftSum T1 LEFT JOIN kqz_Sum_DecPeriod T2 ON T1.shiftsumid = T2.shiftsumid";
            strSql += string.Format(" WHERE T1.shiftsumid = {0}", shiftID);

            // LEFT JOIN means a sum shift without daily periods still returns one row, with
            // ISNULLID NULL.
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            while (dr.Read())
            {
                Shift_Get_Sum_Dr(ref dr, ref shiftInfo);
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            ret = 0;
            return ret;
        }

        /// <summary>
        /// Folds one joined row into shiftInfo: a null ListPrdList marks the first row, which fills
        /// the header and builds empty day slots; every row then adds its period to the slot
        /// ShiftOrder names, unless the row has no period.
        /// </summary>
        public long Shift_Get_Normal_Dr(ref IDataReader drShift, SHIFT_TYPE shifttype, ref ShiftInfo shiftInfo)
        {

            // Callers must pass a ShiftInfo whose ListPrdList is still null for the first row of
            // each shift; Shift_GetAll creates a new object at every change of ID for this reason.
            if (shiftInfo.ListPrdList == null)
            {
                //ShiftInfo数据
                shiftInfo.ShiftID = Convert.ToInt64(drShift["ShiftID"]);
                shiftInfo.ShiftName = (string)drShift["ShiftName"];
                shiftInfo.ShortName = (string)drShift["ShortName"];
                shiftInfo.ShiftType = shifttype;
                shiftInfo.BeginDate = (DateTime)drShift["BeginTime"];
                shiftInfo.FestaID = Convert.ToInt32(drShift["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(drShift["WeekendID"]);
                shiftInfo.Comment = (string)drShift["Comment"];
                shiftInfo.Period = (short)drShift["Period"];
                shiftInfo.PeriodUnit = (PERIOD_UNIT)(short)drShift["PeriodUnit"];
                shiftInfo.IsAutoOvertime = Convert.ToBoolean(drShift["IsAutoOvertime"]);
                shiftInfo.IsFromOffduty = Convert.ToBoolean(drShift["IsFromOffduty"]);
                shiftInfo.DelayTime = (int)(short)drShift["DelayTime"];
                shiftInfo.IsLeak2Absent = Convert.ToBoolean(drShift["IsLeak2Absent"]);
                shiftInfo.Absent2HalfDay = (int)(short)drShift["absent2HalfDay"];
                shiftInfo.Absent2Day = (int)(short)drShift["absent2Day"];
                shiftInfo.CheckAutoOvertime = Convert.ToBoolean(drShift["CheckAutoOvertime"]);
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)drShift["Span_midnight"];

                int ncycle = 0;
                // Same slot count as Shift_GetNormalByName: DAY gives Period, WEEK gives Period×7,
                // MONTH gives Period×31.
                switch (shiftInfo.PeriodUnit)
                {
                    case PERIOD_UNIT.DAY://按天
                        ncycle = shiftInfo.Period;
                        break;
                    case PERIOD_UNIT.WEEK://按周
                        ncycle = shiftInfo.Period * 7;
                        break;
                    case PERIOD_UNIT.MONTH://按月
                        ncycle = shiftInfo.Period * 31;
                        break;
                }

                shiftInfo.ListPrdList = new List<List<PeriodBase>>();

                for (int i = 0; i < ncycle; i++)
                {
                    List<PeriodBase> sublistPrd = new List<PeriodBase>();
                    shiftInfo.ListPrdList.Add(sublistPrd);
                }
            }

            //没有时段的班次
            if (drShift["PeriodName"] == System.DBNull.Value)
            {
                return 0;
            }

            PeriodNormal objPrd = new PeriodNormal();
            objPrd.PeriodID = Convert.ToInt64(drShift["PeriodID"]);
            objPrd.PeriodName = (string)drShift["PeriodName"];
            objPrd.PrdStatus = (OVERTIMESTATUS)(short)drShift["IsWorkPeriod"];
            objPrd.PeriodBegin = (DateTime)drShift["PeriodBegin"];
            objPrd.PeriodEnd = (DateTime)drShift["PeriodEnd"];
            objPrd.BeginSpanBegin = (short)drShift["BeginSpanBegin"];
            objPrd.BeginSpanEnd = (short)drShift["BeginSpanEnd"];
            objPrd.EndSpanBegin = (short)drShift["EndSpanBegin"];
            objPrd.EndSpanEnd = (short)drShift["EndSpanEnd"];
            objPrd.PeriodLen = (short)drShift["PeriodWorkTime"];
            objPrd.PeriodBeginChk = Convert.ToBoolean(drShift["PeriodBeginChk"]);
            objPrd.PeriodEndChk = Convert.ToBoolean(drShift["PeriodEndChk"]);
            objPrd.Color = Color.FromArgb(Convert.ToInt32(drShift["Color"]));
            objPrd.PrdType = PRD_TYPE.NORMAL;

            // Indexes the slot by ShiftOrder; a value outside the slot count throws
            // ArgumentOutOfRangeException.
            shiftInfo.ListPrdList[(short)drShift["ShiftOrder"]].Add(objPrd);

            return 0;
        }


        /// <summary>
        /// Folds one sign-in row into shiftInfo: a null ListPrd marks the first row, which fills
        /// the header; every row, the first included, adds one period, since the inner join
        /// guarantees period columns.
        /// </summary>
        public long Shift_Get_Signin_Dr(ref IDataReader drShift, ref ShiftInfoSignin shiftInfo)
        {
            if (shiftInfo.ListPrd == null)
            {

                //ShiftInfo数据
                shiftInfo.ListPrd = new List<PeriodBase>();
                // ShiftSID and the other header columns are read only on the first row; later rows
                // repeat them but are ignored.
                shiftInfo.ShiftID = Convert.ToInt64(drShift["ShiftSID"]);
                shiftInfo.ShiftName = (string)drShift["ShiftSName"];
                shiftInfo.ShortName = (string)drShift["ShortSName"];
                shiftInfo.ShiftType = SHIFT_TYPE.SIGNIN;
                shiftInfo.WorkTime = (short)drShift["WorkTime"];
                shiftInfo.FestaID = Convert.ToInt32(drShift["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(drShift["WeekendID"]);
                shiftInfo.Pattern = (SIGNIN_PATTERN)(short)drShift["Pattern"];
                shiftInfo.BeginTime = (DateTime)drShift["BeginTime"];
                shiftInfo.EndTime = (DateTime)drShift["EndTime"];
                shiftInfo.Interval = (short)drShift["Interval"];
                shiftInfo.Span = (short)drShift["Span"];
                shiftInfo.Comment = (string)drShift["Comment"];
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)drShift["Span_midnight"];
            }

            PeriodBase objPrd = new PeriodBase();
            objPrd.PeriodID = Convert.ToInt64(drShift["PeriodSID"]);
            objPrd.PeriodName = (string)drShift["PeriodSName"];
            objPrd.PeriodBegin = (DateTime)drShift["PeriodBegin"];
            objPrd.PeriodEnd = (DateTime)drShift["PeriodEnd"];
            objPrd.Color = Color.FromArgb(Convert.ToInt32(drShift["Color"]));
            objPrd.PrdType = PRD_TYPE.SIGNIN;
            shiftInfo.ListPrd.Add(objPrd);

            return 0;
        }


        /// <summary>
        /// Folds one sum row into shiftInfo: a null ListDecPrd marks the first row and fills the
        /// header; a period is added only when the LEFT JOIN matched a daily-period row.
        /// </summary>
        public long Shift_Get_Sum_Dr(ref IDataReader drShift, ref ShiftInfoSum shiftInfo)
        {
            if (shiftInfo.ListDecPrd == null)
            {
                //ShiftInfo数据
                shiftInfo.ListDecPrd = new List<PeriodBase>();
                shiftInfo.ShiftID = Convert.ToInt64(drShift["ShiftSumID"]);
                shiftInfo.ShiftName = (string)drShift["ShiftSumName"];
                shiftInfo.ShortName = (string)drShift["ShortSumName"];
                shiftInfo.ShiftType = SHIFT_TYPE.SUM;
                shiftInfo.FestaID = Convert.ToInt32(drShift["FestaID"]);
                shiftInfo.WeekendID = Convert.ToInt32(drShift["WeekendID"]);
                shiftInfo.LogPattern = (LOGPATTERN)(short)drShift["StatMode"];
                shiftInfo.OnWorkTime = (short)drShift["OnWorkTime"];
                shiftInfo.MaxWorkTime = (short)drShift["MaxWorkTime"];
                // The header comment comes from the SUMCOMMENT alias, because both joined tables
                // have a COMMENT column.
                shiftInfo.Comment = (string)drShift["SUMCOMMENT"];
                shiftInfo.Span_midnight = (SPANMIDNIGHT)(short)drShift["Span_midnight"];
            }

            // ISNULLID is the joined table's shiftsumid; NULL means this header row has no daily
            // period.
            if (drShift["ISNULLID"] != System.DBNull.Value)
            {
                PeriodBase objPrd = new PeriodBase();
                objPrd.PeriodBegin = (DateTime)drShift["BeginTime"];
                objPrd.PeriodEnd = (DateTime)drShift["EndTime"];
                objPrd.PeriodName = (string)drShift["COMMENT"];
                objPrd.PrdType = PRD_TYPE.SUM;
                shiftInfo.ListDecPrd.Add(objPrd);
            }

            return 0;
        }


        /// <summary>
        ///  通过给定ID得到Shift对象
        /// </summary>
        /// <param name="shiftID"></param>
        /// <param name="shiftObj"></param>
        /// <returns></returns>
        public long Shift_GetByID(SHIFT_TYPE shiftType, long shiftID, out ShiftInfoBase shiftObj)
        {
            // Dispatches the load by type; an unknown type returns -1 with a plain ShiftInfoBase.
            long ret = -1;
            shiftObj = new ShiftInfoBase();

            // A type value of -1, the code stored for some normal arrangements, is loaded as a
            // normal shift and keeps -1 as its ShiftType.
            if (shiftType == SHIFT_TYPE.NORMAL || (int)shiftType == -1)
            {
                ShiftInfo shiftinfo;
                ret = Shift_Get_Normal(shiftID, shiftType, out shiftinfo);
                shiftObj = shiftinfo;
            }

            //签到班
            if (SHIFT_TYPE.SIGNIN == shiftType)
            {
                ShiftInfoSignin shiftinfo;
                ret = Shift_Get_Signin(shiftID, out shiftinfo);
                shiftObj = shiftinfo;
            }

            //汇总班
            if (SHIFT_TYPE.SUM == shiftType)
            {
                ShiftInfoSum shiftinfo;
                ret = Shift_Get_Sum(shiftID, out shiftinfo);
                shiftObj = shiftinfo;
            }

            return ret;
        }




        /// <summary>
        /// 得到所有的班次
        /// </summary>
        /// <returns></returns>
        public long Shift_GetAll(out List<ShiftInfoBase> listShift)
        {
            // Builds one list holding every shift: normal shifts first, then sign-in, then sum,
            // each pass grouping the joined rows of a shift into one object; returns -1 if any of
            // the three queries fails.
            long ret = -1;
            listShift = new List<ShiftInfoBase>();

            IDataReader dr = null;
            //1查询得到正常班次表数据
            string strSql = @"SELECT * FROM KQZ_SHIFT T1 LEFT JOIN R_SHIFT_PRD T2 ON T1.SHIFTID = T2.SHIFTID 
                            LEFT JOIN KQZ_PERIOD T3 ON T2.PERIODID = T3.PERIODID ORDER BY T1.SHIFTID,T2.SHIFTORDER";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            // lPreID is the ID of the rows being collected and lNowID the current row's; -1 means
            // no row seen yet, so real IDs must never be -1.
            long lPreID = -1;
            long lNowID = -1;
            ShiftInfo obj = new ShiftInfo();
            while (dr.Read())
            {
                lNowID = Convert.ToInt64(dr[0]);
                // A change of ID flushes the finished object and starts a new one: for rows with
                // IDs 3, 3, 5, the first two fill one object, and row 5 adds it and starts fresh.
                if (lNowID != lPreID && lPreID != -1)
                {
                    listShift.Add(obj);
                    // A new object matters because Shift_Get_Normal_Dr fills the header only while
                    // ListPrdList is null.
                    obj = new ShiftInfo();
                }
                lPreID = lNowID;
                ret = this.Shift_Get_Normal_Dr(ref dr, SHIFT_TYPE.NORMAL, ref obj);
            }
            // The last group is never flushed inside the loop, so it is added here; lNowID is
            // still -1 only when the query returned no rows.
            if (lNowID != -1)
            {
                listShift.Add(obj);
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            //2得到签到班
            strSql = @"SELECT * FROM KQZ_SHIFTSIGNIN T1 INNER JOIN KQZ_PERIOD_SIGNIN T2 ON T1.SHIFTSID = T2.SHIFTID 
                            ORDER BY SHIFTSID,PERIODBEGIN ASC";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }
            lPreID = -1;
            lNowID = -1;
            ShiftInfoSignin objSign = new ShiftInfoSignin();
            while (dr.Read())
            {
                lNowID = Convert.ToInt64(dr[0]);
                if (lNowID != lPreID && lPreID != -1)
                {
                    listShift.Add(objSign);
                    // Same grouping rule as the normal pass, with a fresh ShiftInfoSignin so its
                    // ListPrd starts null.
                    objSign = new ShiftInfoSignin();
                }
                lPreID = lNowID;
                this.Shift_Get_Signin_Dr(ref dr, ref objSign);
            }
            if (lNowID != -1)
            {
                listShift.Add(objSign);
            }

            if (dr != null && !dr.IsClosed) dr.Close();

            //3得到汇总班
            strSql = @"select  T1.SHIFTSUMID, T1.SHIFTSUMNAME,T1.SHORTSUMNAME, T1.FESTAID,T1.WEEKENDID,T1.STATMODE, T1.ONWORKTIME,T1.MAXWORKTIME, T1.NPERCENT,T1.FPERCENT,T1.WPERCENT,T1.SPAN_MIDNIGHT,
            T2.BEGINTIME,T2.ENDTIME,T2.COMMENT,T2.SHIFTSUMID ISNULLID,T1.COMMENT SUMCOMMENT FROM KQZ_SHIFTSUM T1 LEFT JOIN KQZ_SUM_DECPERIOD T2 
                                ON T1.SHIFTSUMID = T2.SHIFTSUMID  ORDER BY T1.SHIFTSUMID";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            lPreID = -1;
            lNowID = -1;
            ShiftInfoSum objSum = new ShiftInfoSum();
            while (dr.Read())
            {
                lNowID = Convert.ToInt64(dr[0]);
                if (lNowID != lPreID && lPreID != -1)
                {
                    listShift.Add(objSum);
                    objSum = new ShiftInfoSum();
                }
                lPreID = lNowID;
                ret = this.Shift_Get_Sum_Dr(ref dr, ref objSum);
            }
            if (lNowID != -1)
            {
                listShift.Add(objSum);
            }

            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
                dr = null;
            }

            // Helper return values captured in ret are not checked; once all three queries succeed
            // the result is 0.
            return 0;
        }


        /// <summary>
        /// 得到全部正常班
        /// </summary>
        /// <param name="listShift"></param>
        /// <returns></returns>
        public long Shift_GetAllNormal(out List<ShiftInfoBase> listShift)
        {
            // Reads every normal shift ID first, closes that reader, then loads each shift with
            // its own Shift_Get_Normal query, one round trip per shift.
            long ret = -1;
            listShift = new List<ShiftInfoBase>();
            IDataReader dr = null;

            //取出ID列表
            //1查询得到班次表数据
            string strSql = " SELECT ShiftID FROM kqz_shift ORDER BY ShiftID";
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            long llID = 0;
            List<long> listID = new List<long>();
            while (dr.Read()) listID.Add(Convert.ToInt64(dr[0]));
            // The ID reader is closed before the loop because Shift_Get_Normal opens its own
            // reader on the same executor.
            dr.Close();
            foreach (long shiftID in listID)
            {
                llID = shiftID;
                ShiftInfo shift;
                ret = this.Shift_Get_Normal(llID, SHIFT_TYPE.NORMAL, out shift);
                // On any failure the list is cleared, so callers get either all normal shifts or
                // an empty list.
                if (0 != ret)
                {
                    dr.Close();
                    listShift.Clear();
                    return ret;
                }

                listShift.Add(shift);
            }
            if (dr != null) dr.Close();

            ret = 0;
            return ret;
        }

        #endregion

        #region 班次使用
        //根据不同的班次,取得此班次所安排的部门

        //get:1.得到部门时调用组织机构层的方法2根据ID列表得到部门信息列表


        private long GetUsedBrchIDListByID(SHIFT_TYPE shiftType, long shiftID, out List<long> brchIDLt)
        {
            // Reads kqz_Arrange rows of this shift and type with Is4Brch at least 1 and returns
            // their EmployeeID values, which the caller treats as branch IDs.
            long ret = -1;

            brchIDLt = new List<long>();

            string strSql = "";
            short shortShiftType = (short)shiftType;

            IDataReader dr = null;
            strSql = "";
            strSql += string.Format("select distinct EmployeeID from kqz_Arrange where ShiftID={0}", shiftID);
            // SHIFTTYPE is compared to exactly (short)shiftType here, without the 0/-1 pairing
            // that Shift_GetUsedEmployeeByID and Shift_IsUse use.
            strSql += string.Format(" and ShiftType={0} and Is4Brch>=1 order by EmployeeID", shortShiftType);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            while (dr.Read())
            {
                brchIDLt.Add(Convert.ToInt64(dr[0]));
            }
            if (dr != null) dr.Close();
            ret = 0;

            return ret;
        }


        /// <summary>
        /// Turns the branch IDs used by a shift into BranchInfo objects through the employee DAO;
        /// -1 with an empty list when the ID query fails.
        /// </summary>
        public long Shift_GetUsedBrchByID(SHIFT_TYPE shiftType, long shiftID, out List<BranchInfo> listBrch)
        {
            long ret = -1;
            listBrch = new List<BranchInfo>();

            //组织部门列表,根据不同的班次类型 调用相应的方法.
            List<long> brchIDList = new List<long>();
            ret = GetUsedBrchIDListByID(shiftType, shiftID, out brchIDList);
            if (0 == ret)
            {
                //根据部门IDList取出部门信息.
                listBrch = empDao.GetBranchInfoList_ByBranchIDList(brchIDList);
                ret = 0;
            }
            else
            {
                ret = -1;
            }

            return ret;
        }


        /// <summary>
        /// Lists the distinct employees arranged on a shift, read from the
        /// kqz_view_arrange_employee view with their code, name and branch ID.
        /// </summary>
        public long Shift_GetUsedEmployeeByID(SHIFT_TYPE shiftType, long shiftID, out List<EmployeeInfo> listEmployee)
        {
            long ret = -1;

            listEmployee = new List<EmployeeInfo>();
            IDataReader dr = null;

            // 因为正常班是-1，签到班和汇总班是跟shiftType一样，所以如果是正常班取出两种类型的，强调下签到班和汇总班都是跟shiftType一样
            short shortShiftType = (short)shiftType;
            // A type value of 0 gives IN (0,-1), so both codes that normal arrangements can carry
            // match; any other value v gives IN (v,v), an exact match.
            short signShiftType = (shortShiftType == 0 ? (short)-1 : shortShiftType);

            string sqlCondition = string.Format("SHIFTTYPE IN ({0},{1})", shortShiftType, signShiftType);


            string strSql = string.Format("SELECT DISTINCT EMPLOYEEID,EMPLOYEECODE,EMPLOYEENAME,BRCHID FROM kqz_view_arrange_employee " +
                "WHERE SHIFTID = {0} AND {1}", shiftID, sqlCondition);

            // shiftID and both type codes are numbers formatted into the SQL, so no escaping is
            // needed.
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;

            while (dr.Read())
            {
                EmployeeInfo emp = new EmployeeInfo();
                emp.EmployeeID = Convert.ToInt64(dr["EmployeeID"]);
                emp.BrchID = Convert.ToInt64(dr["BrchID"]);
                // Convert.ToString maps a DBNull code or name to an empty string instead of
                // throwing.
                emp.EmployeeCode = Convert.ToString(dr["EmployeeCode"]);
                emp.EmployeeName = Convert.ToString(dr["EmployeeName"]);
                listEmployee.Add(emp);
            }

            if (dr != null) dr.Close();

            ret = 0;
            return ret;
        }



        /// <summary>
        /// 班次是否被使用
        /// </summary>
        /// <param name="isUse"></param>
        /// <returns></returns>
        public long Shift_IsUse(SHIFT_TYPE shiftType, long shiftid, out bool isUse)
        {
            // Sets isUse when at least one kqz_Arrange row refers to this shift under its type
            // code; returns 0 on success, -1 if the count query fails.
            long ret = -1;
            isUse = false;
            IDataReader dr = null;

            string strSql = "";

            short shortShiftType = (short)shiftType;

            // 因为正常班是-1，签到班和汇总班是跟shiftType一样，所以如果是正常班取出两种类型的，强调下签到班和汇总班都是跟shiftType一样
            short signShiftType = (shortShiftType == 0 ? (short)-1 : shortShiftType);

            AttRuleInfo rule;
            ruleDao.AttRule_GetByID(AttRuleInfo.CURRENT_VALUE, out rule);

            strSql = string.Format("SELECT COUNT(*) AS ISUSER FROM KQZ_ARRANGE WHERE SHIFTID = {0} AND SHIFTTYPE in ({1},{2})", shiftid, shortShiftType, signShiftType);
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1) return -1;
            // COUNT(*) always returns one row; Convert.ToInt64 covers providers that return the
            // count as int or as long.
            if (dr.Read() && Convert.ToInt64(dr["ISUSER"]) != 0L)
            {
                isUse = true;
            }

            if (dr != null) dr.Close();

            ret = 0;
            return ret;
        }



        /// <summary>
        /// 根据部门和班次，班次类型查询员工ID列表
        /// </summary>
        /// <param name="brchID"></param>
        /// <param name="shiftID"></param>
        /// <param name="shiftType"></param>
        /// <param name="employeeIDList"></param>
        /// <returns></returns>
        public long Shift_GetEmployeeByBrchAndShift(long brchID, long shiftID, SHIFT_TYPE shiftType, out List<long> employeeIDList)
        {
            // Returns the IDs of employees in the given branch who are arranged individually
            // (Is4Brch=0) on the shift; -1 when the query fails.
            long ret = -1;
            employeeIDList = new List<long>();
            IDataReader dr = null;



            string strSql = "";
            long lEmployeeID = 0;
            short shortShiftType = (short)shiftType;


            strSql = "";
            if (shiftType == SHIFT_TYPE.NORMAL)
            {
                // For normal shifts ShiftType<=0 covers both codes, 0 and -1, that normal
                // arrangements may carry.
                strSql += string.Format(" select distinct EmployeeID from kqz_Arrange where Is4Brch=0 and ShiftID={0} and ShiftType<=0", shiftID);
                // The subquery limits the result to employees whose kqz_employee BrchID is the
                // given branch.
                strSql += string.Format(" and EmployeeID in (select distinct EmployeeID from kqz_employee where BrchID={0}) ", brchID);
            }
            else
            {
                // Sign-in and sum shifts must match their type code exactly.
                strSql += string.Format(" select distinct EmployeeID from kqz_Arrange where Is4Brch=0 and ShiftID={0} and ShiftType={1}", shiftID, shortShiftType);
                strSql += string.Format(" and EmployeeID in (select distinct EmployeeID from kqz_employee where BrchID={0}) ", brchID);
            }

            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            // The list was created empty just above, so this Clear changes nothing; the IDs are
            // added in the order the database returns them.
            employeeIDList.Clear();
            while (dr.Read())
            {
                lEmployeeID = Convert.ToInt64(dr["EmployeeID"]);
                employeeIDList.Add(lEmployeeID);
            }
            if (dr != null) dr.Close();



            ret = 0;
            return ret;
        }

        #endregion

        #endregion
    }
}
