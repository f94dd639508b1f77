/*
 * Stores and reads attendance punch records held in the Firebird table KQZ_CARD, joining them with
 * the employee, branch and image tables. Single inserts go through the stored procedures
 * PRO_ADDCARD or PRO_ADDCARD_EMPTOSHIFT, and the list variants call these once per record, pruning
 * the caller's list in place. Queries are built as SQL text, executed by the shared DbExecute,
 * read through an IDataReader and closed when done. Three private helpers work on a batch of
 * records: NewEmployee2DB inserts unknown employee codes, GetAllCodeIdDict maps codes to employee
 * ids, and FilterExisted drops records already stored for an id and time. FilterExisted needs a
 * dictionary that holds every code that is not in its new-code list.
 */
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Data;
using Brilator.KMS.Domain;
using Brilator.KMS.Remoting;
using Brilator.KMS.Types;
using Brilator.KMS.Types.Arrange;
using Brilator.KMS.Types.Rules;
using System.Text;
using Brilator.KMS.Utils;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// All database work in this class goes through dbExecute, except adding employees, which goes
    /// through employeeDao.
    /// </summary>
    public class RcdDao : IRcdDao
    {
        /// <summary>
        /// Built on the same IExecuteSql as dbExecute. NewEmployee2DB uses it to insert employees
        /// for codes not yet in the table.
        /// </summary>
        private IEmployeeDao employeeDao;
        private DbExecute dbExecute;
        public RcdDao(IExecuteSql iExecuteSql)
        {
            // The as cast gives null when the passed object is not a DbExecute. Every later use of
            // dbExecute then throws a NullReferenceException.
            dbExecute = iExecuteSql as DbExecute;
            employeeDao = new EmployeeDao(iExecuteSql);
        }
        /// <summary>
        /// Returns -1 with isNewRcd false for a non-integer employee code. Returns 0 with isNewRcd
        /// false when the procedure's scalar is negative. Otherwise returns the scalar, which
        /// Rcd_AddList stores as the record's RcdID.
        /// </summary>
        public long Rcd_Add(RcdInfo rcdObj, bool isManual, AdminInfo admInfo,out bool isNewRcd)
        {
            isNewRcd = true;
            // Invalid codes are logged with the device id and rejected before any database call.
            if (!PublicStaticMethod.IsInteger(rcdObj.EmployeeCode))
            {
                isNewRcd = false;
                DBCommon.writeLog(" 设备ID： " + rcdObj.DevID + "  员工工号：" + rcdObj.EmployeeCode, "设备工号不合法！");
                return -1;
            }

            // The array size matches the twelve parameters. Each if/else branch below adds exactly
            // one parameter, so i always ends at 12.
            FbParameter[] dbparams = new FbParameter[12];
            int i = 0;
            dbparams[i++] = new FbParameter("@iismanual", FbDbType.SmallInt) { Value = (isManual ? 1 : 0) };//是否手动
            // The punch time goes in as a string produced by GetDateTimeStr at MINUTE precision,
            // not as a DateTime.
            dbparams[i++] = new FbParameter("@ircdtime", FbDbType.TimeStamp) { Value = DBCommon.GetDateTimeStr(rcdObj.RcdTime,TIME_TYPE.MINUTE)};//打卡时间
            dbparams[i++] = new FbParameter("@idevid", FbDbType.BigInt) { Value = rcdObj.DevID };//设备ID
            dbparams[i++] = new FbParameter("@iemployeecode", FbDbType.VarChar) { Value = rcdObj.EmployeeCode };//人员工号
            dbparams[i++] = new FbParameter("@iemployeename", FbDbType.VarChar) { Value = rcdObj.EmployeeName };//人员姓名
            dbparams[i++] = new FbParameter("@iimagedata", FbDbType.Binary) { Value = rcdObj.ImageData };//照片数据
            dbparams[i++] = new FbParameter("@ircdtype", FbDbType.SmallInt) { Value = Convert.ToInt16(rcdObj.RcdType) };//打卡类型
            // The image status depends only on ImgID. For example, ImgID 5 gives HAD, while 0 or a
            // negative value gives NONE. ImageData is sent either way.
            if (rcdObj.ImgID > 0)//照片状态
            {
                dbparams[i++] = new FbParameter("@iimagestatus", FbDbType.SmallInt) { Value = (short)IMG_STATUS.HAD };
            }
            else
            {
                dbparams[i++] = new FbParameter("@iimagestatus", FbDbType.SmallInt) { Value = (short)IMG_STATUS.NONE };
            }
            dbparams[i++] = new FbParameter("@ifrom_check", FbDbType.SmallInt) { Value = rcdObj.From_check};//数据来源类型
            // A null face id is sent as an empty string, so this parameter never carries null.
            if (string.IsNullOrEmpty(rcdObj.FaceIDNo))//人脸ID号
            {
                dbparams[i++] = new FbParameter("@ifaceidno", FbDbType.VarChar) { Value = string.Empty };
            }
            else
            {
                dbparams[i++] = new FbParameter("@ifaceidno", FbDbType.VarChar) { Value = rcdObj.FaceIDNo };
            }
            dbparams[i++] = new FbParameter("@iadminid", FbDbType.BigInt) { Value = admInfo.AdminID};//操作员
            // This is an output parameter for the procedure. The value this method returns comes
            // from ExecuteScalar, not from this parameter.
            dbparams[i++] = new FbParameter("@isnewrcd", FbDbType.BigInt) { Direction = ParameterDirection.Output };
            long iRet = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_ADDCARD", dbparams));
            // A negative scalar is turned into 0 so callers can tell it apart from -1, the
            // invalid-code case. Both set isNewRcd to false.
            if (iRet < 0)
            {
                isNewRcd = false;
                return 0;
            }
            return iRet;
        }
        /// <summary>
        /// Inserts every record as non-manual with admin id 0. Records that are not new are removed
        /// from the caller's list, and new ones get their RcdID set. Always returns 0 and throws on
        /// a null list.
        /// </summary>
        public long Rcd_AddList(ref List<RcdInfo> listRcd)
        {
            if (listRcd == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            bool tmpIsNew = false;
            AdminInfo adminInfo = new AdminInfo();
            adminInfo.AdminID = 0;
            // The loop walks backwards so a removal only shifts indices that were already visited.
            // With three items, removing index 2 leaves indices 0 and 1 in place.
            for (int i = listRcd.Count - 1; i >= 0; i--)
            {
                // Both return values (-1 and 0) leave tmpIsNew false, so rejected codes and
                // procedure refusals are both removed from the list.
                long ret = Rcd_Add(listRcd[i], false,adminInfo, out tmpIsNew);
                if (!tmpIsNew)
                {
                    listRcd.Remove(listRcd[i]);
                }
                else 
                {
                    listRcd[i].RcdID = ret;
                }
            }
            return 0;
        }
        /// <summary>
        /// Works exactly like Rcd_Add but calls PRO_ADDCARD_EMPTOSHIFT. The parameter list and
        /// return rules are identical, so a change to one method's parameters must be copied to the
        /// other.
        /// </summary>
        public long Rcd_Add_EmpToShift(RcdInfo rcdObj, bool isManual, AdminInfo admInfo, out bool isNewRcd)
        {
            isNewRcd = true;
            if (!PublicStaticMethod.IsInteger(rcdObj.EmployeeCode))
            {
                isNewRcd = false;
                DBCommon.writeLog(" 设备ID： " + rcdObj.DevID + "  员工工号：" + rcdObj.EmployeeCode, "设备工号不合法！");
                return -1;
            }

            // The same twelve parameters in the same order as in Rcd_Add.
            FbParameter[] dbparams = new FbParameter[12];
            int i = 0;
            dbparams[i++] = new FbParameter("@iismanual", FbDbType.SmallInt) { Value = (isManual ? 1 : 0) };//是否手动
            dbparams[i++] = new FbParameter("@ircdtime", FbDbType.TimeStamp) { Value = DBCommon.GetDateTimeStr(rcdObj.RcdTime, TIME_TYPE.MINUTE) };//打卡时间
            dbparams[i++] = new FbParameter("@idevid", FbDbType.BigInt) { Value = rcdObj.DevID };//设备ID
            dbparams[i++] = new FbParameter("@iemployeecode", FbDbType.VarChar) { Value = rcdObj.EmployeeCode };//人员工号
            dbparams[i++] = new FbParameter("@iemployeename", FbDbType.VarChar) { Value = rcdObj.EmployeeName };//人员姓名
            dbparams[i++] = new FbParameter("@iimagedata", FbDbType.Binary) { Value = rcdObj.ImageData };//照片数据
            dbparams[i++] = new FbParameter("@ircdtype", FbDbType.SmallInt) { Value = Convert.ToInt16(rcdObj.RcdType) };//打卡类型
            if (rcdObj.ImgID > 0)//照片状态
            {
                dbparams[i++] = new FbParameter("@iimagestatus", FbDbType.SmallInt) { Value = (short)IMG_STATUS.HAD };
            }
            else
            {
                dbparams[i++] = new FbParameter("@iimagestatus", FbDbType.SmallInt) { Value = (short)IMG_STATUS.NONE };
            }
            dbparams[i++] = new FbParameter("@ifrom_check", FbDbType.SmallInt) { Value = rcdObj.From_check };//数据来源类型
            if (string.IsNullOrEmpty(rcdObj.FaceIDNo))//人脸ID号
            {
                dbparams[i++] = new FbParameter("@ifaceidno", FbDbType.VarChar) { Value = string.Empty };
            }
            else
            {
                dbparams[i++] = new FbParameter("@ifaceidno", FbDbType.VarChar) { Value = rcdObj.FaceIDNo };
            }
            dbparams[i++] = new FbParameter("@iadminid", FbDbType.BigInt) { Value = admInfo.AdminID };//操作员
            dbparams[i++] = new FbParameter("@isnewrcd", FbDbType.BigInt) { Direction = ParameterDirection.Output };
            // The return value is read the same way as in Rcd_Add: negative means not new,
            // anything else is the value written to RcdID.
            long iRet = Convert.ToInt64(dbExecute.ExecuteScalar("PRO_ADDCARD_EMPTOSHIFT", dbparams));
            if (iRet < 0)
            {
                isNewRcd = false;
                return 0;
            }
            return iRet;
        }
        /// <summary>
        /// Works like Rcd_AddList, but each record goes through Rcd_Add_EmpToShift.
        /// </summary>
        public long Rcd_AddList_EmpToShift(ref List<RcdInfo> listRcd)
        {
            if (listRcd == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            bool tmpIsNew = false;
            AdminInfo adminInfo = new AdminInfo();
            adminInfo.AdminID = 0;
            // Walks backwards for the same reason as in Rcd_AddList: a removal only shifts indices
            // already handled.
            for (int i = listRcd.Count - 1; i >= 0; i--)
            {
                long ret = Rcd_Add_EmpToShift(listRcd[i], false, adminInfo, out tmpIsNew);
                if (!tmpIsNew)
                {
                    listRcd.Remove(listRcd[i]);
                }
                else
                {
                    listRcd[i].RcdID = ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// 根据打卡对象检查人员表是否有人员信息，没有则新增
        /// </summary>
        /// <param name="listRcd">打卡对象列表</param>
        /// <param name="newEmpCodeList">新增人员列表（出参）</param>
        /// <returns>返回需要检查是否已经存在打卡信息人员列表</returns>
        private List<string> NewEmployee2DB(List<RcdInfo> listRcd, out List<string> newEmpCodeList)
        {
            // A null list throws. An empty list returns empty lists without querying the database.
            if (listRcd == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            List<string> retEmpCodeList = new List<string>();
            List<string> existedEmpCodeList = new List<string>();
            newEmpCodeList = new List<string>();

            if (listRcd.Count == 0)
            {
                return retEmpCodeList;
            }
            IDataReader dr = null;

            // Loads into memory every employee code outside the deleted and recycle branches.
            // Membership is then checked against this list, not per record in SQL.
            string selectSql = $"SELECT employeecode FROM KQZ_EMPLOYEE where brchid != {BranchInfo.Delete_ID} AND brchid != {BranchInfo.RECYCLE_ID}";

            // When the query fails, the method returns an empty list and adds no employees.
            if (dbExecute.ExcuteQuery(selectSql, out dr) == -1)
            {
                dr.Close();
                return retEmpCodeList;
            }

            while (dr.Read())
            {
                string tmpEmpCode = (string)dr["employeecode"];
                existedEmpCodeList.Add(tmpEmpCode);
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }

            List<EmployeeInfo> employeeList = new List<EmployeeInfo>();
            foreach (RcdInfo rcd in listRcd)
            {
                // Each distinct code is counted once. Unknown codes become new employees in the
                // unclassed branch, using the name from the first record that carries the code.
                // For example, with records A, B, B, C where only A exists: ret = [A] and new =
                // [B, C].
                if (!existedEmpCodeList.Contains(rcd.EmployeeCode) && !newEmpCodeList.Contains(rcd.EmployeeCode))
                {
                    EmployeeInfo tmpEmployee = new EmployeeInfo();
                    tmpEmployee.BrchID = BranchInfo.UNCLASSED_ID;
                    tmpEmployee.EmployeeCode = rcd.EmployeeCode;
                    tmpEmployee.EmployeeName = rcd.EmployeeName;
                    newEmpCodeList.Add(rcd.EmployeeCode);
                    employeeList.Add(tmpEmployee);
                }
                else if (existedEmpCodeList.Contains(rcd.EmployeeCode) && !retEmpCodeList.Contains(rcd.EmployeeCode))
                {
                    retEmpCodeList.Add(rcd.EmployeeCode);
                }
            }
            // New codes go after existing ones. Continuing the example, the result is [A, B, C],
            // every distinct code in listRcd.
            retEmpCodeList.AddRange(newEmpCodeList);

            // Employees are inserted only after the scan. The return value of Employee_Add is not
            // examined here.
            foreach (EmployeeInfo employee in employeeList)
            {
                employeeDao.Employee_Add(employee);
            }
            return retEmpCodeList;

        }

        /// <summary>
        /// 根据员工工号获取Id
        /// </summary>
        /// <param name="empCodeList">员工编号</param>
        /// <returns></returns>
        private Dictionary<string, long> GetAllCodeIdDict(List<string> empCodeList)
        {
            // A null or empty list returns null, not an empty dictionary, so callers must test for
            // null.
            if (empCodeList == null || empCodeList.Count == 0)
            {
                return null;
            }
            IDataReader dr = null;
            Dictionary<string, long> retDict = new Dictionary<string, long>(empCodeList.Count);
            // Codes are split into IN lists of at most 1000 entries, joined with OR. For example,
            // 2500 codes give IN(0..999) OR IN(1000..1999) OR IN(2000..2499).
            int tmpStart = 0, batch = 1000, stop = 0;
            StringBuilder sb = new StringBuilder(
                $"SELECT employeecode, employeeid FROM KQZ_EMPLOYEE WHERE (brchid !=  {BranchInfo.Delete_ID} AND  brchid !=  {BranchInfo.RECYCLE_ID} )" +
                $" AND( employeecode IN ("
                );
            // The first code goes in before the loop, so commas come only before the codes after
            // it.
            sb.Append("'").Append(EscapeSql(empCodeList[tmpStart])).Append("'");
            ++tmpStart;

            // stop is the end index of the current batch, capped at the list length.
            stop += batch;
            if (stop > empCodeList.Count)
            {
                stop = empCodeList.Count;
            }
            for (; tmpStart < stop; ++tmpStart)
            {
                sb.Append(", '").Append(EscapeSql(empCodeList[tmpStart])).Append("'");
            }
            sb.Append(")");


            // Runs once for each further batch of up to 1000 codes, starting at the index where
            // the previous batch stopped.
            while (stop < empCodeList.Count)
            {
                sb.Append("OR employeecode IN (");
                stop += batch;
                if (stop > empCodeList.Count)
                {
                    stop = empCodeList.Count;
                }
                sb.Append("'").Append(EscapeSql(empCodeList[tmpStart])).Append("'");
                ++tmpStart;
                for (; tmpStart < stop; ++tmpStart)
                {
                    sb.Append(", '").Append(EscapeSql(empCodeList[tmpStart])).Append("'");
                }
                sb.Append(" )");
            }
            // Closes the AND( group opened in the base query text.
            sb.Append(" )");

            dbExecute.ExcuteQuery(sb.ToString(), out dr);

            while (dr.Read())
            {
                // Dictionary.Add throws an ArgumentException if two employees outside the excluded
                // branches share a code.
                retDict.Add((string)dr["employeecode"], Convert.ToInt64(dr["employeeid"]));
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            return retDict;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 过滤已经存在的打卡记录
        /// </summary>
        /// <param name="listRcd">打卡记录集合</param>
        /// <param name="empCodeIdDict">员工Id和工号集合</param>
        /// <param name="newEmpCodeList">新员工工号集合</param>
        private void FilterExisted(List<RcdInfo> listRcd, Dictionary<string, long> empCodeIdDict, List<string> newEmpCodeList, OperationProgress2Message funcProgress)
        {
            // Removes from listRcd, in place, each record whose employee already has a stored
            // punch at exactly the same second. Records of new employees are skipped, since they
            // cannot have stored punches.
            if (listRcd == null || listRcd.Count == 0)
            {
                return;
            }
            // The dictionary holds every distinct code from the batch. If its size equals the
            // number of new codes, every code is new and there is nothing to check.
            if (newEmpCodeList.Count == empCodeIdDict.Count)
            {
                return;
            }
            string strSql = "";
            IDataReader dr = null;
            bool isFilterNew = !(newEmpCodeList == null || newEmpCodeList.Count == 0);
            // totalCount is fixed before any removal. The progress value totalCount -
            // listRcd.Count + i is the record's original position. For example, with 10 records
            // and 2 removed, i = 3 reports 5 and "5/10".
            uint totalCount = (uint)listRcd.Count;
            for (int i = 0; i < listRcd.Count; i++)
            {
                if (funcProgress != null)
                {
                    funcProgress(
                        totalCount,
                        (uint)(totalCount - listRcd.Count + i),
                        (totalCount - listRcd.Count + i).ToString() + "/" + (totalCount),
                        string.Format(ResPub.RcdTip_FilterOldRcd, totalCount)
                        );
                }

                RcdInfo tmpInfo = listRcd[i];
                if (isFilterNew && newEmpCodeList.Contains(tmpInfo.EmployeeCode))
                {
                    continue;
                }
                // The dictionary indexer throws KeyNotFoundException when a non-new code is
                // missing from empCodeIdDict. The time is compared to the second.
                strSql = string.Format("SELECT employeeid FROM KQZ_card where employeeid = {0} and cardtime = '{1}' ", empCodeIdDict[tmpInfo.EmployeeCode], tmpInfo.RcdTime.ToString("yyyy-MM-dd HH:mm:ss"));


                // The reader from the previous iteration is closed before the next query.
                if (dr != null && !dr.IsClosed)
                {
                    dr.Close();
                }
                // A failed query ends the method, leaving the remaining records unchecked and in
                // the list.
                if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
                {
                    return;
                }
                if (dr.Read())
                {
                    // After RemoveAt, the next record moves into index i, so i is decremented to
                    // check it on the next pass.
                    listRcd.RemoveAt(i);
                    --i;
                }
            }

            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }

        /// <summary>
        /// Returns -1 when execution reports -1, otherwise 0, including when no row matched.
        /// </summary>
        public long Rcd_RemoveByID(long rcdID)
        {
            string strSql = "";
            // The id is cast to int before being put into the SQL text.
            strSql = "delete from kqz_Card where CardID=" + ((int)rcdID);

            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 删除指定日期的原始打卡记录
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="admInfo"></param>
        /// <returns></returns>
        public long Rcd_RemoveByDate(DateTime beginDate, DateTime endDate, AdminInfo admInfo)
        {
            // The range is built as a condition string for PRO_DELETECARD with operation type 2,
            // and the procedure applies it. The method returns 0 whatever the procedure does.
            string condition = string.Format("CardTime  between '{0}' and '{1}'", DBCommon.GetDateTimeStr(beginDate, TIME_TYPE.MINUTE),
                        DBCommon.GetDateTimeStr(endDate, TIME_TYPE.MINUTE));
            FbParameter[] dbparams = new FbParameter[3];
            dbparams[0] = new FbParameter("@ioptype", FbDbType.Integer) { Value = 2 };//操作类型
            dbparams[1] = new FbParameter("@istrcondition", FbDbType.VarChar) { Value = condition };//条件
            dbparams[2] = new FbParameter("@iopemployee", FbDbType.BigInt) { Value = admInfo.AdminID };//操作员

            dbExecute.ExecuteScalar("PRO_DELETECARD", dbparams);

            return 0;
        }

        /// <summary>
        /// 删除所有的原始打卡记录
        /// </summary>
        /// <returns></returns>
        public long Rcd_RemoveAll()
        {
            // Deletes every row of kqz_Card without a condition. Returns -1 only when execution
            // reports -1.
            string strSql = "";
            strSql = "delete from kqz_Card";

            if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            return 0;
        }

        public long Rcd_GetByID(long RcdID, bool withImg, out RcdInfo rcdObj)
        {
            // Returns -1 only when the query fails. Otherwise it returns 0, even when no row
            // matches, in which case rcdObj stays a freshly constructed RcdInfo.
            long lRet = -1;
            rcdObj = new RcdInfo();
            string strSql = "";
            IDataReader dr = null;
            // The inner joins mean a record whose employee or branch row is missing is not found.
            // Only withImg adds the left join to kqz_Img for the photo.
            if (withImg)
            {
                strSql += " select a.*,b.BrchID,c.BrchName,b.EmployeeCode,b.EmployeeName,d.* from kqz_Card as a inner join kqz_employee as b ";
                strSql += " on a.EmployeeID=b.EmployeeID inner join kqz_brch as c on b.BrchID=c.BrchID left join kqz_Img as d on a.ImgID=d.ImgID ";
                strSql += " where a.CardID= " + ((int)RcdID);
            }
            else
            {
                strSql += " select a.*,b.BrchID,c.BrchName,b.EmployeeCode,b.EmployeeName from kqz_Card as a inner join kqz_employee as b ";
                strSql += " on a.EmployeeID=b.EmployeeID inner join kqz_brch as c on b.BrchID=c.BrchID where CardID= " + ((int)RcdID);
            }
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }

            if (dr != null && dr.Read())
            {
                rcdObj.RcdID = Convert.ToInt64(dr["CardID"]);
                rcdObj.BrchID = Convert.ToInt64(dr["BrchID"]);
                rcdObj.BrchName = (string)dr["BrchName"];
                rcdObj.EmployeeID = Convert.ToInt64(dr["EmployeeID"]);
                rcdObj.EmployeeCode = (string)dr["EmployeeCode"];
                rcdObj.EmployeeName = (string)dr["EmployeeName"];

                rcdObj.RcdTime = (DateTime)dr["CardTime"];
                rcdObj.RcdType = (RCD_TYPE)((short)dr["CardTypeID"]);
                rcdObj.DevID = Convert.ToInt64(dr["DevID"]);
                // From_check and From_door are both filled from the same DevClass column.
                rcdObj.From_check = (byte)((short)dr["DevClass"]);
                rcdObj.From_door = (byte)((short)dr["DevClass"]);
                if (withImg)
                {
                    // Image data is kept only when the joined photo is non-null. Otherwise ImgID
                    // is reset to 0, even if the record refers to an image.
                    if (dr["ImgPhoto"] != DBNull.Value)
                    {
                        rcdObj.ImgID = Convert.ToInt64(dr["ImgID"]);
                        rcdObj.ImageData = (byte[])dr["ImgPhoto"];
                    }
                    else
                    {
                        rcdObj.ImgID = 0;
                        rcdObj.ImageData = null;
                    }
                }
                else
                {
                    rcdObj.ImgID = 0;
                    rcdObj.ImageData = null;
                }
                // These direct casts expect non-null values in ImgStatus, ModifyType and
                // ModifyTime. Rcd_GetByCondition checks each of these for DBNull instead.
                rcdObj.ImgStatus = (IMG_STATUS)((short)dr["ImgStatus"]);
                rcdObj.IsValidate = Convert.ToBoolean(dr["IsValidate"]);
                rcdObj.ModifyUser = Convert.ToInt32(dr["ModifyUser"]);
                rcdObj.ModifyType = (RCD_MODIFY_TYPE)((short)dr["ModifyType"]);
                rcdObj.ModifyTime = (DateTime)dr["ModifyTime"];
                // FaceIDNo is always empty here, while Rcd_GetByCondition reads it from the row.
                rcdObj.FaceIDNo = "";
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            lRet = 0;
            return lRet;
        }
        /// <summary>
        /// An image id of 0 returns null at once without a query. A failed query or a missing row
        /// also leaves imgData null.
        /// </summary>
        private void GetImgData(long imgID, out byte[] imgData)
        {
            imgData = null;
            if (0L == imgID)
                return;
            string strSql = "";
            IDataReader dr = null;
            strSql = "select IMGPHOTO from KQZ_IMG where IMGID=" + imgID.ToString();
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return;
            }

            if (dr != null && dr.Read())
            {
                imgData = (byte[])dr["IMGPHOTO"];
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
        }
        /// <summary>
        /// Builds one query from the condition, reads all rows into RcdInfo objects, closes the
        /// reader, then loads each record's image with its own query. Returns -1 on query failure
        /// and 0 otherwise. A null condition throws.
        /// </summary>
        public long Rcd_GetByCondition(RcdQueryCondition rcdCondition, out List<RcdInfo> listRcd, bool isAllEMP, Nullable<int> onlineUserAdminID)
        {
            long lRet = -1;
            listRcd = new List<RcdInfo>();
            if (rcdCondition == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }
            string strSql = "";
            IDataReader dr = null;
            short imgStatus = 0;
            imgStatus = (short)rcdCondition.ImgStatus;
            // EMPLOYEECODE is returned cast to BIGINT through GetCastByColumnAndType, so the final
            // ORDER BY employeecode sorts numerically. RealEmployeeCode keeps the column's
            // original value.
            strSql += string.Format(" SELECT B.BRCHID,B.RealEmployeeCode,{0} AS EMPLOYEECODE,A.*,C.BRCHNAME,B.EMPLOYEENAME \r\n                         FROM KQZ_CARD AS A", dbExecute.GetCastByColumnAndType("B.EMPLOYEECODE", DATE_TYPE.BIGINT));
            // With isAllEMP, the RIGHT JOIN keeps employees who have no records in the range.
            // Their rows carry null card columns, which is why each column below is checked for
            // DBNull.
            if (isAllEMP)
            {
                strSql += " RIGHT JOIN ";
            }
            else
            {
                strSql += " INNER JOIN ";
            }
            // The time range is part of the join condition, not the WHERE clause, so under the
            // RIGHT JOIN an employee without records in the range still yields one row.
            strSql += string.Format(" KQZ_EMPLOYEE AS B ON A.EMPLOYEEID=B.EMPLOYEEID AND (CardTime  between '{0}' and '{1}')", DBCommon.GetDateTimeStr(rcdCondition.BeginTime, TIME_TYPE.MINUTE),
                DBCommon.GetDateTimeStr(rcdCondition.EndTime, TIME_TYPE.MINUTE));
            // The image status values -1 and 3 add no image status filter.
            if (-1 != imgStatus && 3 != imgStatus)
            {
                strSql += " AND (ImgStatus=" + imgStatus.ToString() + ") ";
            }

            // GetConditionByBrchEmp supplies the employee-id subquery or list for the branch and
            // employee selection.
            strSql += string.Format(" INNER JOIN KQZ_BRCH AS C ON B.BRCHID=C.BRCHID WHERE B.EMPLOYEEID IN ({0}) ", DBCommon.GetConditionByBrchEmp(rcdCondition.BrchID, rcdCondition.EmployeeStr));


            // Limits the results to branches linked to the given admin id in KQZ_ADMINBRCH.
            if (onlineUserAdminID.HasValue)
            {// 只能有权限的人能查询
                strSql += string.Format(" AND C.BRCHID IN  (SELECT BRCHID FROM KQZ_ADMINBRCH N1 WHERE  N1.BRCHID = C.BRCHID  AND N1.HWADMINID = {0} ) ", onlineUserAdminID);
            }
            strSql += " order by employeecode,a.EmployeeID,a.CardTime ";
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }
            byte[] imgData;
            if (dr != null)
            {
                while (dr.Read())
                {
                    RcdInfo rcdInfo = new RcdInfo();
                    if (dr["CardID"] != DBNull.Value)
                    {
                        rcdInfo.RcdID = Convert.ToInt64(dr["CardID"]);
                    }

                    if (dr["BrchID"] != DBNull.Value)
                    {
                        rcdInfo.BrchID = Convert.ToInt64(dr["BrchID"]);
                    }

                    if (dr["BrchName"] != DBNull.Value)
                    {
                        rcdInfo.BrchName = Convert.ToString(dr["BrchName"]);
                    }

                    if (dr["EmployeeID"] != DBNull.Value)
                    {
                        rcdInfo.EmployeeID = Convert.ToInt64(dr["EmployeeID"]);
                    }

                    if (dr["EmployeeCode"] != DBNull.Value)
                    {
                        rcdInfo.EmployeeCode = Convert.ToString(dr["EmployeeCode"]);
                    }

                    if (dr["RealEmployeeCode"] != DBNull.Value)
                    {
                        rcdInfo.RealEmployeeCode = Convert.ToString(dr["RealEmployeeCode"]);
                    }

                    if (dr["EmployeeName"] != DBNull.Value)
                    {
                        rcdInfo.EmployeeName = Convert.ToString(dr["EmployeeName"]);
                    }

                    if (dr["CardTime"] != DBNull.Value)
                    {
                        rcdInfo.RcdTime = (DateTime)dr["CardTime"];
                    }

                    if (dr["CardTypeID"] != DBNull.Value)
                    {
                        rcdInfo.RcdType = (RCD_TYPE)((short)dr["CardTypeID"]);
                    }

                    if (dr["CardTime"] != DBNull.Value)
                    {
                        rcdInfo.DevID = Convert.ToInt64(dr["DevID"]);
                    }

                    if (dr["DevClass"] != DBNull.Value)
                    {
                        rcdInfo.From_check = (Byte)((short)dr["DevClass"]);
                    }

                    if (dr["DevClass"] != DBNull.Value)
                    {
                        rcdInfo.From_door = (Byte)((short)dr["DevClass"]);
                    }

                    if (dr["ImgID"] != DBNull.Value)
                    {
                        rcdInfo.ImgID = Convert.ToInt64(dr["ImgID"]);
                    }

                    if (dr["ImgStatus"] != DBNull.Value)
                    {
                        rcdInfo.ImgStatus = (IMG_STATUS)((short)dr["ImgStatus"]);
                    }

                    if (dr["IsValidate"] != DBNull.Value)
                    {
                        rcdInfo.IsValidate = Convert.ToBoolean(dr["IsValidate"]);
                    }

                    if (dr["ModifyUser"] != DBNull.Value)
                    {
                        rcdInfo.ModifyUser = Convert.ToInt32(dr["ModifyUser"]);
                    }

                    if (dr["ModifyType"] != DBNull.Value)
                    {
                        rcdInfo.ModifyType = (RCD_MODIFY_TYPE)((short)dr["ModifyType"]);
                    }

                    // A null modification time is replaced by AttRuleInfo.MINDAY instead of being
                    // left at the default.
                    if (dr["ModifyTime"] != DBNull.Value)
                    {
                        rcdInfo.ModifyTime = (DateTime)dr["ModifyTime"];
                    }
                    else
                    {
                        rcdInfo.ModifyTime = AttRuleInfo.MINDAY;
                    }

                    if (dr["FaceIDNo"] != DBNull.Value)
                    {
                        rcdInfo.FaceIDNo = (string)dr["FaceIDNo"];
                    }

                    listRcd.Add(rcdInfo);
                }
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            // Images are loaded only after the reader is closed, with one query per record.
            // Records with ImgID 0 get null without a query.
            foreach (RcdInfo tempRcdInfo in listRcd)
            {
                GetImgData(tempRcdInfo.ImgID, out imgData);
                tempRcdInfo.ImageData = imgData;
            }
            lRet = 0;
            return lRet;
        }
        /// <summary>
        /// Returns, for each employee, their record ids and times ordered by time. Employees
        /// without records are absent from the dictionary. Returns -1 only when the query fails.
        /// </summary>
        public long Rcd_GetByEmpIdAndTime(CalculateCondition calculatedCondition, RCD_ISVALIDATE isValidate, out Dictionary<long, List<RcdRet>> dicListRcd)
        {
            long lRet = -1;
            string strSql = "";
            string validateINCar = "";
            IDataReader dr = null;
            dicListRcd = new Dictionary<long, List<RcdRet>>();
            #region 合法性
            // YES keeps only IMGSTATUS 2, NO keeps values below 2, and any other value adds no
            // filter.
            if (isValidate == RCD_ISVALIDATE.YES)
            {
                validateINCar = " AND IMGSTATUS = 2";
            }
            else if (isValidate == RCD_ISVALIDATE.NO)
            {
                validateINCar = " AND IMGSTATUS < 2";
            }

            #endregion

            // StrCondition is placed directly inside IN ( ), so it must be a comma-separated list
            // of employee ids or a subquery.
            string strEmpIds = calculatedCondition.StrCondition;//刷卡史查询条件－员工ID
            string beginDate;
            string endDate;
            long lastEmployeeID;
            bool firstRcd;
            List<RcdRet> listRcdTemp;
            RcdRet tempRcd;

            // The window runs from the day before BeginDate to one second before two days after
            // EndDate, and both ends are then formatted at minute precision.
            beginDate = DBCommon.GetDateTimeStr(calculatedCondition.BeginDate.AddDays(-1), TIME_TYPE.MINUTE);
            endDate = DBCommon.GetDateTimeStr(calculatedCondition.EndDate.AddDays(2).AddSeconds(-1), TIME_TYPE.MINUTE);

            //查询所有刷卡信息
            strSql = string.Format(@"SELECT T1.EMPLOYEEID,T1.CARDID, T1.CARDTIME FROM KQZ_CARD T1 INNER JOIN KQZ_EMPLOYEE T2 ON
                                     T1.EMPLOYEEID = T2.EMPLOYEEID WHERE  (T2.EMPLOYEEID IN ({0}))  
                                    and (T1.CardTime  between '{1}' and '{2}') {3} ORDER BY T1.EMPLOYEEID,T1.CARDTIME", strEmpIds, beginDate, endDate, validateINCar);

            if (dbExecute.ExcuteQuery(strSql, out dr) == -1)
            {
                return -1;
            }
            lastEmployeeID = 0;
            firstRcd = false;
            listRcdTemp = new List<RcdRet>();
            if (dr != null)
            {
                while (dr.Read())
                {
                    // Grouping depends on ORDER BY EMPLOYEEID. When the id changes, the finished
                    // list is stored. For example, rows for employees 5, 5, 7 give {5: [r1, r2],
                    // 7: [r3]}. The ordering means no id returns after another one, so Add never
                    // sees a duplicate key.
                    if (firstRcd && (Convert.ToInt64(dr["EMPLOYEEID"]) != lastEmployeeID))
                    {
                        dicListRcd.Add(lastEmployeeID, listRcdTemp);
                        listRcdTemp = new List<RcdRet>();
                    }
                    firstRcd = true;
                    lastEmployeeID = Convert.ToInt64(dr["EMPLOYEEID"]);
                    tempRcd = new RcdRet();
                    tempRcd.RcdID = Convert.ToInt64(dr["CardID"]);
                    tempRcd.RcdTime = (DateTime)dr["CardTime"];
                    listRcdTemp.Add(tempRcd);
                }

                // firstRcd is true only when at least one row was read, so the last group is added
                // only in that case.
                if (firstRcd)
                {
                    dicListRcd.Add(lastEmployeeID, listRcdTemp);
                }
            }
            if (dr != null && !dr.IsClosed)
            {
                dr.Close();
            }
            lRet = 0;
            return lRet;
        }

        public long Rcd_ModifyImgStatus(List<long> rcdIDList, IMG_STATUS imgStatus)
        {
            long lRet = -1;
            string strSql = "";
            string strRcdIDList = "";
            short tmpImgStatus = (short)imgStatus;

            #region 组织成员列表字符串

            strRcdIDList = "";
            // Joins the ids with commas. For example, [3, 8, 12] becomes "3,8,12".
            for (int i = 0; i < rcdIDList.Count; i++)
            {
                if (string.IsNullOrEmpty(strRcdIDList))
                {
                    long rcdTemp = rcdIDList[i];
                    strRcdIDList = rcdTemp.ToString();
                }
                else
                {
                    strRcdIDList = strRcdIDList + "," + rcdIDList[i].ToString();
                }
            }

            #endregion

            #region 更新照片状态

            strSql = "";
            // An empty id list skips the update and still returns 0.
            if (!string.IsNullOrEmpty(strRcdIDList))
            {
                strSql += " update kqz_Card set ImgStatus=" + tmpImgStatus.ToString();
                strSql += " where CardID in (" + strRcdIDList + ") ";

                // Returns -1 when execution reports -1. Otherwise all listed records get the new
                // image status in one statement.
                if (dbExecute.ExecuteNonQuery(strSql, null) == -1)
                {
                    return -1;
                }
            }

            #endregion
            strSql = null;
            strRcdIDList = null;
            lRet = 0;
            return lRet;
        }

        /// <summary>
        /// 撤销审核
        /// </summary>
        /// <param name="OPID"></param>
        /// <param name="admInfo"></param>
        /// <returns></returns>
        public int CancelCardOP(long OPID, AdminInfo admInfo)
        {
            // Marks the operation row as status 1 and records the cancelling admin, using bound
            // parameters. Unlike the other methods, it returns whatever ExecuteNonQuery returns,
            // without mapping it to 0 or -1.
            int retValue = 0;
            string sql = "UPDATE KQZ_CARD_OP SET STATUS=1,CANCELEMPLOYEE=@CANCELEMPLOYEE WHERE ID=@OPID";
            FbParameter[] dbparams = new FbParameter[2];
            dbparams[0] = new FbParameter("@CANCELEMPLOYEE", FbDbType.BigInt) { Value = admInfo.AdminID };
            dbparams[1] = new FbParameter("@OPID", FbDbType.BigInt) { Value = OPID };
            retValue = dbExecute.ExecuteNonQuery(sql, dbparams);
            return retValue;

        }
    }
}
