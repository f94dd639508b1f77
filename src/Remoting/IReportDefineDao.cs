using System.Collections.Generic;
using System.Data;
using Brilator.KMS.Common.Report;
using Brilator.KMS.Common.ReportDefine;
using Brilator.KMS.Common.Item;
using Brilator.KMS.Common.Info;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 报表定义数据访问接口
    /// </summary>
    public interface IReportDefineDao
    {
        /// <summary>加载报表 键 报表ID</summary>
        void GetReportInfo(out Dictionary<string, ReportInfo> dicReprotInfo);
        /// <summary>删除报表</summary>
        void DeleteReport(string reportID);
        /// <summary>删除报表的条件</summary>
        void DeleteConditionByReportID(string reportID);
        /// <summary>删除表连接</summary>
        void DeleteTableJoinByReportID(string reportID);
        /// <summary>保存报表的条件</summary>
        void SaveCondition(List<ReportInfoWhere> listReportWhere);
        /// <summary>保存表间连接关系</summary>
        void SaveTableJoin(List<ReportTableJoin> listReportTableJoin);
        /// <summary>保存报表</summary>
        void SaveReport(ReportInfo reportInfo);
        /// <summary>执行报表sql</summary>
        DataTable GetDtByStr(ReportInfo reportInfo);
        /// <summary>检查报表sql能否执行</summary>
        bool valiDateReport(string strSql);
        /// <summary>获取表和列的信息</summary>
        long GetDBTableInfo(out List<DBTable> DBTableInfo);
        /// <summary>获取原子节点信息</summary>
        long GetDBItemInfo(out List<DBAtomItem> DBItemInfo);
        /// <summary>获取数据库函数对象</summary>
        long GetDBFunctionInfo(out List<DBFunction> DBFuctionInfo);
        /// <summary>获取报表背景颜色对象</summary>
        long GetReportBackgroundColor(out List<ReportBackgroundColor> ReportBackgroundColorInfo);
        /// <summary>获取表的关联关系</summary>
        long GetTableRelations(out List<DBTableRelations> DBTableRelationsInfo);
        /// <summary>获取高级算数运算对象</summary>
        long GetDBExpressCalcutedInfo(out List<DBExpressCalcuted> DBExpressCalcutedInfo);
        /// <summary>获取计算符对象</summary>
        long GetDBCalInfo(out List<DBCal> DBCalInfo);
        /// <summary>获取表间连接对象</summary>
        long GetDBJoinInfo(out List<DBJoin> DBJoinInfo);
        /// <summary>获取相同报表主键对象</summary>
        long GetDBSameTableInfo(out List<DBSameTableInfo> DBSameTableInfo);
        /// <summary>移除数据项</summary>
        void RemoveDbItem(DBItem dbItem, bool isModify);
        /// <summary>保存数据项</summary>
        void SaveDbItem(DBItem dbItem);
        /// <summary>获取所有数据项</summary>
        Dictionary<string, DBItem> GetAllDBItemInfo();
        /// <summary>获取所有原子节点</summary>
        Dictionary<string, DBAtomItem> GetAllAtomItem();
        /// <summary>获取所有常数节点</summary>
        Dictionary<string, DBConstantItem> GetAllConstantItem();
        /// <summary>获取所有函数节点</summary>
        Dictionary<string, DBFunctionItem> GetAllFunctionItemInfo();
        /// <summary>获取所有高级算术运算节点</summary>
        Dictionary<string, DBExpressCalcutedItem> GetAllExpressItemInfo();
        /// <summary>获取所有类型转换节点</summary>
        Dictionary<string, DBCastItem> GetAllCastInfo();
        /// <summary>获取所有case节点</summary>
        Dictionary<string, DBCaseItem> GetAllCaseInfo();
        /// <summary>获取case when then节点信息</summary>
        void GetAllCaseWhenInfo(out Dictionary<string, Dictionary<string, string>> caseThenWhen);
    }
}
