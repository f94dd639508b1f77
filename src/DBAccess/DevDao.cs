/*
 * Reads and writes device rows in kqz_devInfo and device admin group rows in kqz_dev_admin on a
 * Firebird database, sending every statement through one DbExecute taken in the constructor. Most
 * methods return 0, or a new ID, on success and -1 when the executor reports -1, while null
 * arguments and rows that cannot be mapped raise ApplicationException. When the caller passes an
 * ID of 0, both add methods pick a new ID as the table's current maximum plus one. Adding a device
 * also links it to administrators by building one concatenated admin ID string and passing it to
 * the PRO_ADDADMIN_TO_ADMINDEVICE procedure. On their normal paths, methods close the IDataReader
 * they open before returning.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Data.SqlClient;
using FirebirdSql.Data.FirebirdClient;

using Brilator.KMS.Remoting;
using Brilator.KMS.Domain;
using Brilator.KMS.Utils;
using System.Windows.Forms;

namespace Brilator.KMS.DAO.DBAccess
{
    /// <summary>
    /// 关联设备表的访问类
    /// </summary>
    public class DevDao : IDevDao
    {
        /// <summary>
        /// Executor shared by every method here. It is set once in the constructor and never
        /// replaced.
        /// </summary>
        private DbExecute dbExecute;

        public DevDao(IExecuteSql iExecuteSql)
        {
            // The as cast gives null when the argument is some other IExecuteSql type, because
            // that is how as behaves on a type mismatch.
            this.dbExecute = iExecuteSql as DbExecute;
        }

        #region 设备

        /// <summary>
        /// 增加设备(依据devObj的DevID是否为0，自动找空ID)
        /// </summary>
        /// <param name="devObj">被增加的设备对象(0=数据库自动生成ID)</param>
        ///  <param name="onlineUserAdminID">在线用户管理员编号</param>
        ///  <returns>返回增加的设备的编号</returns>
        public Int64 Dev_Add(DevInfo devObj, int? onlineUserAdminID)
        {
            // Stays -1 if the max query reads no row. In that case DevID also stays 0 and is
            // inserted as 0.
            Int64 rtnValue = -1;

            if (devObj == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";
            IDataReader ndr = null;

            // DevID 0 means the ID is assigned here. Any other value is taken as given, after a
            // duplicate check.
            if (devObj.DevID == 0)
            {
                strSql = "SELECT max(devid) as LastID from kqz_devinfo";

                if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
                {
                    return -1;
                }

                if (ndr != null && ndr.Read())
                {
                    if (ndr["LastID"] == DBNull.Value)  //如果为null,则设置为1
                    {
                        devObj.DevID = rtnValue = 1;
                    }
                    else                        //否则设置为LastID加1
                    {
                        // For example, if the highest existing devid is 41, the device gets 42 and
                        // that is also the return value. An empty table yields NULL from max, so
                        // the first device gets 1.
                        devObj.DevID = rtnValue = Convert.ToInt64(ndr["LastID"]) + 1;
                    }
                }
            }
            else
            {
                // The ID is written into the SQL text as a number. A matching row means the ID is
                // taken.
                strSql = string.Format("SELECT * FROM KQZ_DEVINFO WHERE DEVID = {0}", devObj.DevID);

                if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
                {
                    return -1;
                }

                if (ndr != null && ndr.Read())
                {
                    // Closed here because the throw below skips the close that follows the
                    // if/else.
                    ndr.Close();
                    throw new ApplicationException(ResPub.Dev_AddError);
                }

                rtnValue = devObj.DevID;
            }

            // The reader from the ID lookup must be closed before the insert and the admin query
            // reuse ndr.
            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            strSql = " INSERT INTO kqz_devInfo ";
            strSql += " (DEVID, DevName, DEVTYPESTR, DevClass, CommType, IPAddress, ComPort, Baud, DevPwd, Mask, Gateway, Mac, Serial, Edition, Volume ) ";
            strSql += " VALUES ";
            strSql += " (@DEVID, @DevName, @DEVTYPESTR, @DevClass, @CommType, @IPAddress, @ComPort, @Baud, @DevPwd, @Mask, @Gateway, @Mac, @Serial, @Edition, @Volume ) ";

            // Each parameter name matches a placeholder in the INSERT. The DevClass and CommType
            // enums are narrowed to Int16 to fit the SmallInt columns.
            FbParameter[] param = new FbParameter[15];

            param[0] = new FbParameter("@DEVID", FbDbType.BigInt); param[0].Value = devObj.DevID;
            param[1] = new FbParameter("@DevName", FbDbType.VarChar); param[1].Value = devObj.DevName;
            param[2] = new FbParameter("@DEVTYPESTR", FbDbType.VarChar); param[2].Value = devObj.DevType;
            param[3] = new FbParameter("@DevClass", FbDbType.SmallInt); param[3].Value = (Int16)devObj.DevClass;
            param[4] = new FbParameter("@CommType", FbDbType.SmallInt); param[4].Value = (Int16)devObj.CommType;
            param[5] = new FbParameter("@IPAddress", FbDbType.VarChar); param[5].Value = devObj.IPAddress;
            param[6] = new FbParameter("@ComPort", FbDbType.SmallInt); param[6].Value = devObj.ComPort;
            param[7] = new FbParameter("@Baud", FbDbType.Integer); param[7].Value = devObj.Baud;
            param[8] = new FbParameter("@DevPwd", FbDbType.VarChar); param[8].Value = devObj.DevPwd;
            param[9] = new FbParameter("@Mask", FbDbType.VarChar); param[9].Value = devObj.Mask;
            param[10] = new FbParameter("@Gateway", FbDbType.VarChar); param[10].Value = devObj.Gateway;
            param[11] = new FbParameter("@Mac", FbDbType.VarChar); param[11].Value = devObj.Mac;
            param[12] = new FbParameter("@Serial", FbDbType.VarChar); param[12].Value = devObj.Serial;
            param[13] = new FbParameter("@Edition", FbDbType.VarChar); param[13].Value = devObj.Edition;
            param[14] = new FbParameter("@Volume", FbDbType.VarChar); param[14].Value = devObj.Volume;

            // If the insert fails, the method returns before any admin link is made, so no
            // procedure call refers to a device row that was never written.
            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }
            //这里万一考勤系统掉线，可能会有数据库操作问题发生,但无异常处理机制
            StringBuilder adminIDs = new StringBuilder();
            // Selects administrators whose PRIVILEGE is either PRIME or LOWER. The result of this
            // query call is not examined before ndr is read.
            this.dbExecute.ExcuteQuery(string.Format("SELECT * FROM KQZ_ADMIN WHERE PRIVILEGE = {0} OR PRIVILEGE = {1}",
                       (int)ADMIN_PRVG.PRIME, (int)ADMIN_PRVG.LOWER), out ndr);
            while (ndr.Read())
            {
                // Each HWADMINID goes through PublicStaticMethod.FillZero4 and is appended with no
                // separator. The procedure therefore receives one run of IDs back to back.
                string adminID = PublicStaticMethod.FillZero4(ndr["HWADMINID"].ToString());
                adminIDs.Append(adminID);
            }
            if (onlineUserAdminID.HasValue)
            {
                // The current online administrator, if there is one, is appended after the
                // privileged ones whatever their privilege.
                adminIDs.Append(PublicStaticMethod.FillZero4(onlineUserAdminID.ToString()));
            }
            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }
            param = new FbParameter[2];
            param[0] = new FbParameter("@iadminid", FbDbType.VarChar); param[0].Value = adminIDs.ToString();
            param[1] = new FbParameter("@ideviceid", FbDbType.Integer); param[1].Value = devObj.DevID;
            // Links the device to every ID in the concatenated string. Its return value is
            // discarded, so rtnValue is returned whatever the procedure does.
            this.dbExecute.ExecuteScalar("PRO_ADDADMIN_TO_ADMINDEVICE", param);

            return rtnValue;
        }

        /// <summary>
        /// 由Id删除设备表记录
        /// </summary>
        /// <param name="devID"></param>
        /// <returns>0成功,-1失败</returns>
        public Int64 Dev_RemoveByID(Int64 devID)
        {
            string strSql = string.Format(" DELETE FROM kqz_devInfo WHERE DevID = {0}", devID);          

            if (this.dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 删除所有设备表记录
        /// </summary>
        /// <returns>0成功,-1失败</returns>
        public Int64 Dev_RemoveAll()
        {
            if (this.dbExecute.ExecuteNonQuery(" DELETE FROM kqz_devInfo ", null) == -1)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 修改基本设备
        /// </summary>
        /// <param name="devObj">被修改的设备对象</param>  
        /// <returns>0成功,-1失败</returns>
        public Int64 Dev_Modify(DevInfo devObj)
        {
            string strSql = "";

            strSql += " UPDATE kqz_devInfo ";
            strSql += " set DevName=@DevName, DEVTYPESTR=@DEVTYPESTR, DevClass=@DevClass, CommType=@CommType, IPAddress=@IPAddress, ComPort=@ComPort, ";
            strSql += " Baud=@Baud, DevPwd=@DevPwd, Mask=@Mask, Gateway=@Gateway, Mac=@Mac, Serial=@Serial, Edition=@Edition, Volume=@Volume, LastRcdTime=@LastRcdTime";
            // The target row is picked by the DevID text concatenated here, not by a parameter.
            strSql += " WHERE  DevID=" + devObj.DevID.ToString();

            FbParameter[] param = new FbParameter[16];

            param[0] = new FbParameter("@DevID", FbDbType.BigInt); param[0].Value = devObj.DevID;
            param[1] = new FbParameter("@DevName", FbDbType.VarChar); param[1].Value = devObj.DevName;
            param[2] = new FbParameter("@DEVTYPESTR", FbDbType.VarChar); param[2].Value = devObj.DevType;
            param[3] = new FbParameter("@DevClass", FbDbType.SmallInt); param[3].Value = (Int16)devObj.DevClass;
            param[4] = new FbParameter("@CommType", FbDbType.SmallInt); param[4].Value = (Int16)devObj.CommType;
            param[5] = new FbParameter("@IPAddress", FbDbType.VarChar); param[5].Value = devObj.IPAddress;
            param[6] = new FbParameter("@ComPort", FbDbType.SmallInt); param[6].Value = devObj.ComPort;
            param[7] = new FbParameter("@Baud", FbDbType.Integer); param[7].Value = devObj.Baud;
            param[8] = new FbParameter("@DevPwd", FbDbType.VarChar); param[8].Value = devObj.DevPwd;
            param[9] = new FbParameter("@Mask", FbDbType.VarChar); param[9].Value = devObj.Mask;
            param[10] = new FbParameter("@Gateway", FbDbType.VarChar); param[10].Value = devObj.Gateway;
            param[11] = new FbParameter("@Mac", FbDbType.VarChar); param[11].Value = devObj.Mac;
            param[12] = new FbParameter("@Serial", FbDbType.VarChar); param[12].Value = devObj.Serial;
            param[13] = new FbParameter("@Edition", FbDbType.VarChar); param[13].Value = devObj.Edition;
            param[14] = new FbParameter("@Volume", FbDbType.VarChar); param[14].Value = devObj.Volume;
            // LastRcdTime is sent as text with a four-digit year and a 24-hour clock. The database
            // has to convert that text into the column's type.
            param[15] = new FbParameter("@LastRcdTime", FbDbType.VarChar);
            param[15].Value = devObj.LastRcdTime.ToString("yyyy-MM-dd HH:mm:ss");

            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 由ID取设备表记录
        /// </summary>
        /// <param name="devID">设备ID</param>
        /// <param name="devObj">设备对象为out参数</param>       
        /// <returns>0成功,-1失败</returns>
        public Int64 Dev_GetByID(Int64 devID, out DevInfo devObj)
        {
            Int64 rtnValue = -1;
            devObj = null;

            IDataReader ndr = null;
            string strSql = " SELECT * FROM kqz_devInfo WHERE DevID=" + devID.ToString();

            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            if (ndr.Read())
            {
                // Dev_GetFromDR returns 0 or throws. When it throws, it has already closed ndr.
                rtnValue = Dev_GetFromDR(ref ndr, out devObj);
                if (0 != rtnValue)
                {
                    ndr.Close();
                    return rtnValue;
                }
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        /// 取出设备表所有记录
        /// </summary>
        /// <param name="devList">设备对象为out参数</param>
        /// <param name="onlineUserAdminID">在线用户管理员编号</param>
        /// <returns>0成功,-1失败</returns>
        public Int64 Dev_GetAll(out List<DevInfo> devList, int? onlineUserAdminID)
        {
            Int64 rtnValue = -1;
            devList = null;

            IDataReader ndr = null;
            string strSql = "";
            if (!onlineUserAdminID.HasValue)  //离线
            {
                strSql = " SELECT * FROM kqz_devInfo ORDER BY DEVID";
            }
            else
            {
                // The admin ID is formatted into the SQL text. Since it is an int, only digits and
                // a possible minus sign can appear.
                strSql = string.Format(" SELECT t1.* FROM kqz_devInfo t1 INNER JOIN KQZ_ADMINDEVICE t2 on t1.DevID = t2.DEVID where t2.ADMINID = {0} ORDER BY t1.DEVID",
                       onlineUserAdminID);
            }

            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            // The list is created only after the query succeeds, so a -1 from the query leaves
            // devList null rather than empty.
            devList = new List<DevInfo>();

            while (ndr.Read())
            {
                DevInfo item = null;

                // A negative mapping result clears the list, so a caller never gets a partial list
                // together with -1.
                if (0 > Dev_GetFromDR(ref ndr, out item))
                {
                    ndr.Close();
                    devList.Clear();
                    return -1;
                }

                devList.Add(item);
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        /// 从stdIDataReader中，提取出设备对象
        /// </summary>
        /// <param name="dr">typeIDataReader</param>
        /// <param name="devObj">设备对象</param>
        /// <returns>0成功,-1失败</returns>
        private Int64 Dev_GetFromDR(ref IDataReader dr, out DevInfo devObj)
        {
            Int64 rtnValue = -1;
            devObj = new DevInfo();

            try
            {
                // DevID goes through Convert to accept any integer column type. The direct casts
                // below need an exact CLR type and a non-NULL value, or they throw into the catch.
                devObj.DevID = Convert.ToInt64(dr["DevID"]);
                devObj.DevName = (string)dr["DevName"];
                devObj.DevType = dr["DevTypeSTR"] == DBNull.Value ? string.Empty : (string)dr["DevTypeSTR"];
                devObj.DevClass = (DEV_CLASS)(Int16)dr["DevClass"];
                devObj.CommType = (COMMUNICATE_TYPE)(Int16)dr["CommType"];
                // IPAddress is read only for TCP_IP and cleared for SERIAL_PORT. Any other
                // CommType leaves it at whatever DevInfo initialises it to.
                switch (devObj.CommType)
                {
                    case COMMUNICATE_TYPE.TCP_IP:
                        devObj.IPAddress = (string)dr["IPAddress"];
                        break;
                    case COMMUNICATE_TYPE.SERIAL_PORT:
                        devObj.IPAddress = string.Empty;
                        break;
                }
                // ComPort and Baud are cast with no NULL check, so a NULL in either column makes
                // the whole row fail.
                devObj.ComPort = (short)dr["ComPort"];
                devObj.Baud = (int)dr["Baud"];
                // Each optional text column maps NULL to an empty string, so these DevInfo fields
                // are never null after a successful read.
                if (dr["DevPwd"] != DBNull.Value)
                {
                    devObj.DevPwd = (string)dr["DevPwd"];
                }
                else
                {
                    devObj.DevPwd = "";
                }
                if (dr["Mask"] != DBNull.Value)
                {
                    devObj.Mask = (string)dr["Mask"];
                }
                else
                {
                    devObj.Mask = "";
                }
                if (dr["Gateway"] != DBNull.Value)
                {
                    devObj.Gateway = (string)dr["Gateway"];
                }
                else
                {
                    devObj.Gateway = "";
                }
                if (dr["Mac"] != DBNull.Value)
                {
                    devObj.Mac = (string)dr["Mac"];
                }
                else
                {
                    devObj.Mac = "";
                }

                if (dr["Serial"] != DBNull.Value)
                {
                    devObj.Serial = (string)dr["Serial"];
                }
                else
                {
                    devObj.Serial = "";
                }

                if (dr["Edition"] != DBNull.Value)
                {
                    devObj.Edition = (string)dr["Edition"];
                }
                else
                {
                    devObj.Edition = "";
                }

                if (dr["Volume"] != DBNull.Value)
                {
                    devObj.Volume = (string)dr["Volume"];
                }
                else
                {
                    devObj.Volume = "";
                }

                if (dr["LastRcdTime"] != DBNull.Value)
                {
                    devObj.LastRcdTime = (DateTime)dr["LastRcdTime"];
                }
                else
                {
                    // A NULL LastRcdTime becomes AttRuleInfo.MINDAY, which callers see as the
                    // value for no record time.
                    devObj.LastRcdTime = Types.Rules.AttRuleInfo.MINDAY;
                }
                rtnValue = 0;
                return rtnValue;
            }
            catch
            {
                // Every failure collapses into one ApplicationException and the original exception
                // is dropped. The caller's reader is closed here, so callers must not use it after
                // this throws.
                devObj = null;
                dr.Close();
                throw new ApplicationException(ResPub.DevDao_Read_error);
            }
        }
        #endregion

        #region 设备管理组

        /// <summary>
        /// 判断设备管理组是否存在,-1表示失败,1表示存在，0表示不存在
        /// </summary>
        /// <param name="devAdmin">设备管理组</param>    
        /// <returns>存在性</returns>
        private Int64 IsDevAdminExists(DevAdminInfo devAdmin)
        {
            Int64 rtnValue = -1;

            if (devAdmin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            IDataReader ndr = null;
            // A null code is searched as an empty string. Single quotes are doubled to stay inside
            // the literal, for example A'B becomes A''B.
            string strSql = " select DevAdminCode from kqz_dev_admin where DevAdminCode='" + (devAdmin.DevAdminCode ?? string.Empty).Replace("'", "''") + "'";

            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            int iRecord = 0;
            // Only the first row is read, so any number of matches returns 1.
            if (ndr.Read())
            {
                iRecord++;
            }

            if (iRecord > 0)
            {
                rtnValue = 1;
            }
            else
            {
                rtnValue = 0;
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }
            return rtnValue;
        }

        /// <summary>
        /// 覆盖管理组信息,-1表示失败,0表示成功
        /// </summary>
        /// <param name="devAdmin">设备管理组</param>    
        /// <returns>存在性</returns>
        private Int64 CoverExistsDevAdmin(DevAdminInfo devAdmin)
        {
            Int64 rtnValue = -1;
            string strSql = "";

            if (devAdmin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            FbParameter[] param;

            // Empty names and comments and a null AdminInfo are skipped, so a partial DevAdminInfo
            // only changes the fields it carries.
            if (!string.IsNullOrEmpty(devAdmin.DevAdminName))
            {
                strSql = " update kqz_dev_admin set DevAdminName=@DevAdminName where DevAdminCode=@DevAdminCode ";
                param = new FbParameter[2];
                param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar);
                param[0].Value = devAdmin.DevAdminCode;
                param[1] = new FbParameter("@DevAdminName", FbDbType.VarChar);
                param[1].Value = devAdmin.DevAdminName;

                if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
                {
                    return -1;
                }
            }

            if (devAdmin.AdminInfo != null)
            {
                strSql = " update kqz_dev_admin set AdminInfo=@AdminInfo where DevAdminCode=@DevAdminCode ";
                param = new FbParameter[2];
                param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar);
                param[0].Value = devAdmin.DevAdminCode;
                param[1] = new FbParameter("@AdminInfo", FbDbType.Binary);
                param[1].Value = devAdmin.AdminInfo;

                if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
                {
                    return -1;
                }
            }

            if (!string.IsNullOrEmpty(devAdmin.Comment))
            {
                strSql = " update kqz_dev_admin set Comment=@Comment where DevAdminCode=@DevAdminCode ";
                param = new FbParameter[2];
                param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar);
                param[0].Value = devAdmin.DevAdminCode;
                param[1] = new FbParameter("@Comment", FbDbType.VarChar);
                param[1].Value = devAdmin.Comment;

                if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
                {
                    return -1;
                }
            }

            // DevAdminType and DevTypeSTR are written every time, even when the caller left them
            // at their defaults.
            strSql = " update kqz_dev_admin set DevAdminType=@DevAdminType where DevAdminCode=@DevAdminCode ";
            param = new FbParameter[2];
            param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar);
            param[0].Value = devAdmin.DevAdminCode;
            param[1] = new FbParameter("@DevAdminType", FbDbType.SmallInt);
            param[1].Value = devAdmin.DevAdminType;

            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            strSql = " update kqz_dev_admin set DevTypeSTR=@DevTypeSTR where DevAdminCode=@DevAdminCode ";
            param = new FbParameter[2];
            param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar);
            param[0].Value = devAdmin.DevAdminCode;
            param[1] = new FbParameter("@DevTypeSTR", FbDbType.VarChar);
            param[1].Value = devAdmin.DevType;

            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        ///  增加设备管理组(依据devAdmin的DevAdminID是否为0，-1表示失败,大于0返回的表示设备管理组ID)
        /// </summary>
        /// <param name="devAdmin">设备管理组</param>   
        /// <returns>新增设备管理组的ID</returns>
        public Int64 DevAdmin_Add(DevAdminInfo devAdmin)
        {
            Int64 rtnValue = -1;

            #region 同编码是否已经存在,如果存在,覆盖,跳过,唯一将自动覆盖

            // Runs before the null check below. IsDevAdminExists throws on null first, so it is
            // the one that reports a null argument.
            rtnValue = IsDevAdminExists(devAdmin);

            IDataReader ndr = null;

            if (rtnValue == -1)
            {
                return rtnValue;
            }

            // Existing codes never reach the ID or insert logic below. The incoming DevAdminID is
            // ignored in that case.
            if (rtnValue > 0)  //如果存在
            {
                rtnValue = CoverExistsDevAdmin(devAdmin);
                return rtnValue;
            }

            #endregion

            if (devAdmin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";

            #region Get DevAdminID 管理组ID

            if (devAdmin.DevAdminID == 0)
            {
                strSql = "SELECT max(DevAdminID) as LastID from kqz_dev_admin";

                if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
                {
                    return -1;
                }

                if (ndr != null && ndr.Read())
                {
                    if (ndr["LastID"] == DBNull.Value)  //如果为null,则设置为1
                    {
                        devAdmin.DevAdminID = rtnValue = 1;
                    }
                    else                        //否则设置为LastID加1
                    {
                        // Same scheme as for devices: with a highest DevAdminID of 9, the new
                        // group gets 10, and an empty table gives 1.
                        devAdmin.DevAdminID = rtnValue = Convert.ToInt64(ndr["LastID"]) + 1;
                    }
                }

            }
            else
            {
                // A caller-supplied ID is used without the duplicate check that Dev_Add performs.
                // A clash is left to the database insert to report.
                rtnValue = devAdmin.DevAdminID;
            }


            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            #endregion

            #region 增加设备管理组


            strSql = "";
            strSql += " INSERT INTO kqz_dev_admin ";
            strSql += " (DevAdminID,DevAdminCode,DevAdminName,AdminInfo,Comment,DevAdminType,DevTypeSTR) ";
            strSql += " VALUES ";
            strSql += " (@DevAdminID,@DevAdminCode,@DevAdminName,@AdminInfo,@Comment,@DevAdminType,@DevTypeSTR) ";

            FbParameter[] param = new FbParameter[7];

            param[0] = new FbParameter("@DevAdminID", FbDbType.BigInt); param[0].Value = devAdmin.DevAdminID;
            param[1] = new FbParameter("@DevAdminCode", FbDbType.VarChar); param[1].Value = devAdmin.DevAdminCode;
            param[2] = new FbParameter("@DevAdminName", FbDbType.VarChar); param[2].Value = devAdmin.DevAdminName;
            param[3] = new FbParameter("@AdminInfo", FbDbType.Binary); param[3].Value = devAdmin.AdminInfo;
            param[4] = new FbParameter("@Comment", FbDbType.VarChar); param[4].Value = devAdmin.Comment;
            // The DevAdminType enum is narrowed to short to fit the SmallInt column.
            param[5] = new FbParameter("@DevAdminType", FbDbType.SmallInt); param[5].Value = (short)devAdmin.DevAdminType;
            param[6] = new FbParameter("@DevTypeSTR", FbDbType.VarChar); param[6].Value = devAdmin.DevType;

            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            #endregion

            return rtnValue;
        }

        /// <summary>
        /// 删除设备管理组
        /// </summary>
        /// <param name="devAdminID">设备管理组编号</param>
        /// <returns>0成功,-1失败</returns>
        public Int64 DevAdmin_RemoveByID(Int64 devAdminID)
        {
            string strSql = string.Format(" delete from kqz_dev_admin where DevAdminID={0}", devAdminID);           

            if (this.dbExecute.ExecuteNonQuery(strSql, null) == -1)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        ///  修改设备管理组
        /// </summary>
        /// <param name="devAdmin">设备管理组</param>     
        /// <returns>0成功,-1失败</returns>      
        public Int64 DevAdmin_Modify(DevAdminInfo devAdmin)
        {
            Int64 rtnValue = -1;

            if (devAdmin == null)
            {
                throw new ApplicationException(ResPub.Obj_Null);
            }

            string strSql = "";

            strSql = "";
            strSql += " update kqz_dev_admin set DevAdminCode=@DevAdminCode,DevAdminName=@DevAdminName,AdminInfo=@AdminInfo,Comment=@Comment,DevAdminType=@DevAdminType,DevTypeSTR=@DevTypeSTR ";
            strSql += " where DevAdminID=@DevAdminID ";

            FbParameter[] param = new FbParameter[7];

            param[0] = new FbParameter("@DevAdminCode", FbDbType.VarChar); param[0].Value = devAdmin.DevAdminCode;
            param[1] = new FbParameter("@DevAdminName", FbDbType.VarChar); param[1].Value = devAdmin.DevAdminName;
            param[2] = new FbParameter("@AdminInfo", FbDbType.Binary); param[2].Value = devAdmin.AdminInfo;
            param[3] = new FbParameter("@Comment", FbDbType.VarChar); param[3].Value = devAdmin.Comment;
            param[4] = new FbParameter("@DevAdminID", FbDbType.BigInt); param[4].Value = devAdmin.DevAdminID;
            param[5] = new FbParameter("@DevAdminType", FbDbType.SmallInt); param[5].Value = (Int16)devAdmin.DevAdminType;
            param[6] = new FbParameter("@DevTypeSTR", FbDbType.VarChar); param[6].Value = devAdmin.DevType;

            if (this.dbExecute.ExecuteNonQuery(strSql, param) == -1)
            {
                return -1;
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        /// 由ID取设备管理组
        /// </summary>
        /// <param name="devAdminID">设备管理组ID</param>
        /// <param name="devAdmin">设备管理组对象为out参数</param>      
        /// <returns>0成功,-1失败</returns>
        public Int64 DevAdmin_GetByID(Int64 devAdminID, out DevAdminInfo devAdmin)
        {
            Int64 rtnValue = -1;
            // Created before the query, so even a -1 return hands back a non-null empty object.
            devAdmin = new DevAdminInfo();

            IDataReader ndr = null;
            string strSql = " select * from kqz_dev_admin where DevAdminID=" + devAdminID.ToString();

            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            if (ndr != null && ndr.Read())
            {
                devAdmin.DevAdminID = devAdminID;
                devAdmin.DevAdminCode = (string)ndr["DevAdminCode"];
                devAdmin.DevAdminName = (string)ndr["DevAdminName"];
                // The stored value is turned into text and parsed. A numeric string such as "2"
                // maps to the enum value 2, and any other text must match a member name.
                devAdmin.DevAdminType = (Manager_TYPE)Enum.Parse(typeof(Manager_TYPE), Convert.ToString(ndr["DevAdminType"]));
                devAdmin.DevType = ndr["DevTypeSTR"] == DBNull.Value ? string.Empty : (string)ndr["DevTypeSTR"];

                // A NULL blob maps to a null AdminInfo, which CoverExistsDevAdmin treats as leave
                // unchanged.
                if (ndr["AdminInfo"] is DBNull)
                {
                    devAdmin.AdminInfo = null;
                }
                else
                {
                    devAdmin.AdminInfo = (byte[])ndr["AdminInfo"];
                }

                devAdmin.Comment = ndr["Comment"] == DBNull.Value ? string.Empty : (string)ndr["Comment"];
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        /// 由Condition取设备管理组集合对象
        /// </summary>
        /// <param name="condition">条件为空表示查找全部否则按编码或名称查找</param>
        /// <param name="devAdminList">设备管理组集合为out参数</param>    
        /// <returns>0成功,-1失败</returns>
        public Int64 DevAdmin_GetByCondition(string condition, out List<DevAdminInfo> devAdminList)
        {
            Int64 rtnValue = -1;
            string strSql = "";
            devAdminList = new List<DevAdminInfo>();

            IDataReader ndr = null;
            if (string.IsNullOrEmpty(condition))
            {
                strSql = " select * from kqz_dev_admin ";
            }
            else
            {
                // Single quotes are doubled to stay inside the literal. For example, the condition
                // O'K is sent as O''K in both comparisons.
                string safeCondition = condition.Replace("'", "''");
                // Code must match exactly while the name matches as a substring. For example, the
                // condition 01 finds code 01 and also any name containing 01.
                strSql = " select * from kqz_dev_admin where (DevAdminCode='" + safeCondition + "') or (DevAdminName like '%" + safeCondition + "%') ";
            }

            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            while (ndr.Read())
            {
                DevAdminInfo devAdmin = new DevAdminInfo();

                devAdmin.DevAdminID = Convert.ToInt64(ndr["DevAdminID"]);
                devAdmin.DevAdminCode = (string)ndr["DevAdminCode"];
                devAdmin.DevAdminName = (string)ndr["DevAdminName"];
                devAdmin.DevAdminType = (Manager_TYPE)Enum.Parse(typeof(Manager_TYPE), Convert.ToString(ndr["DevAdminType"]));
                devAdmin.DevType = ndr["DevTypeSTR"] == DBNull.Value ? string.Empty : (string)ndr["DevTypeSTR"];

                if (ndr["AdminInfo"] is DBNull)
                {
                    devAdmin.AdminInfo = null;
                }
                else
                {
                    devAdmin.AdminInfo = (byte[])ndr["AdminInfo"];
                }

                devAdmin.Comment = ndr["Comment"] == DBNull.Value ? string.Empty : (string)ndr["Comment"];

                devAdminList.Add(devAdmin);
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            rtnValue = 0;
            return rtnValue;
        }

        /// <summary>
        /// 获取所有设备管理组
        /// </summary>
        /// <param name="devAdminList">设备管理组集合为out参数</param>    
        /// <returns>0成功,-1失败</returns>
        public Int64 DevAdmin_GetAll(out List<DevAdminInfo> devAdminList)
        {
            Int64 rtnValue = -1;
            devAdminList = new List<DevAdminInfo>();

            IDataReader ndr = null;
            string strSql = " select * from kqz_dev_admin ";
            if (this.dbExecute.ExcuteQuery(strSql, out ndr) == -1)
            {
                return -1;
            }

            while (ndr.Read())
            {
                DevAdminInfo devAdmin = new DevAdminInfo();

                devAdmin.DevAdminID = Convert.ToInt64(ndr["DevAdminID"]);
                devAdmin.DevAdminCode = (string)ndr["DevAdminCode"];
                devAdmin.DevAdminName = (string)ndr["DevAdminName"];
                // Uses the same text parsing as DevAdmin_GetByID. A value that is neither numeric
                // nor a member name throws out of the loop with the reader still open.
                devAdmin.DevAdminType = (Manager_TYPE)Enum.Parse(typeof(Manager_TYPE), Convert.ToString(ndr["DevAdminType"]));
                devAdmin.DevType = ndr["DevTypeSTR"] == DBNull.Value ? string.Empty : (string)ndr["DevTypeSTR"];

                if (ndr["AdminInfo"] is DBNull)
                {
                    devAdmin.AdminInfo = null;
                }
                else
                {
                    devAdmin.AdminInfo = (byte[])ndr["AdminInfo"];
                }

                devAdmin.Comment = ndr["Comment"] == DBNull.Value ? string.Empty : (string)ndr["Comment"];

                devAdminList.Add(devAdmin);
            }

            if (ndr != null && !ndr.IsClosed)
            {
                ndr.Close();
            }

            rtnValue = 0;
            return rtnValue;
        }


        #endregion

    }
}
