/*
 * Storage for attendance rules. Whole-rule methods get, add, delete, list and recover a rule.
 * Per-section readers fill a caller-supplied AttRuleInfo by ref. For each section there are
 * list-based add and change methods plus reset methods, and most sections also have a delete.
 * Because the readers take the AttRuleInfo by ref, the caller must pass an existing object, and
 * each reader fills only its own section, so a complete rule needs either all of them or
 * AttRule_GetByID. Every reset method takes two rule IDs: the rule being reset, and a default
 * rule.
 */
using System.Collections.Generic;
using Brilator.KMS.Types.Rules;

namespace Brilator.KMS.Remoting
{
    /// <summary>
    /// 考勤规则数据访问接口
    /// </summary>
    public interface IRuleDao
    {
        /// <summary>初始化考勤规则：规则不足三条时按缺省规则恢复当前规则</summary>
        long AttRule_Init();

        /// <summary>根据规则ID获取旧版（XML序列化的）规则</summary>
        long Rule_GetByID(long ruleID, out RuleInfo ruleInfo);

        #region 整条规则
        /// <summary>根据规则ID获取规则</summary>
        long AttRule_GetByID(long ruleID, out AttRuleInfo attRule);
        /// <summary>添加规则</summary>
        long AttRule_Add(AttRuleInfo attRule);
        /// <summary>删除规则</summary>
        long AttRule_Delete(long ruleID);
        /// <summary>获取所有规则</summary>
        long AttRule_GetAll(out List<AttRuleInfo> listAttRule);
        /// <summary>把规则恢复为界面语言对应的缺省规则</summary>
        long AttRule_Recover(AttRuleInfo attRule);
        #endregion

        #region 按规则ID读取各部分
        /// <summary>获取常规参数</summary>
        void GetBasicInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取班次统计规则</summary>
        void GetShiftRuleInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取不正常日</summary>
        void GetUnnormalDayInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取迟到级别</summary>
        void GetLateLevelInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取早退级别</summary>
        void GetLeaveEarlyInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取外出带薪比例</summary>
        void GetOutShiftRatioInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取请假带薪比例</summary>
        void GetVacationShiftRatioInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取加班带薪比例</summary>
        void GetOverTimeShiftRationInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        /// <summary>获取统计项目</summary>
        void GetReportItemInfoByRuleID(long ruleID, ref AttRuleInfo attRule);
        #endregion

        #region 常规参数
        /// <summary>
        /// Add and change take lists, so one call can write many entries of a section.
        /// </summary>
        long AttRule_BasicInfo_Add(List<BasicInfo> listBasicInfo);
        long AttRule_BasicInfo_Change(List<BasicInfo> listBasicInfo);
        long AttRule_BasicInfo_ReSet(long RetRuleID, long DefaultRuleID);
        /// <summary>
        /// This delete takes only a rule ID, so it acts on the basic information of that whole
        /// rule.
        /// </summary>
        long AttRule_BasicInfo_Delete(long ruleID);
        #endregion

        #region 班次统计规则
        long AttRule_ShiftRule_Add(List<ShiftRulesInfo> listShiftRuleInfo);
        long AttRule_ShiftRule_Change(List<ShiftRulesInfo> listShiftRuleInfo);
        /// <summary>
        /// The shift-rule section has add, change and reset but no delete method.
        /// </summary>
        long AttRule_ShiftRule_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 不正常日
        long AttRule_UnNormalDay_Add(List<UnNormalDayInfo> listUnNormalDay);
        /// <summary>
        /// Unusual days, outing ratios, leave ratios and overtime ratios are deleted by passing the
        /// entries. Late and early-leave levels are deleted by rule ID, which covers all of a
        /// rule's levels at once.
        /// </summary>
        long AttRule_UnNormalDay_Delete(List<UnNormalDayInfo> listUnNormalDay);
        long AttRule_UnNormalDay_Change(List<UnNormalDayInfo> listUnNormalDay);
        long AttRule_UnNormalDay_ReSet(long ruleID, long defaultRuleID);
        #endregion

        #region 迟到级别
        /// <summary>
        /// Add, delete and change use the spelling LaterLevel, while the reset uses LateLevel.
        /// </summary>
        long AttRule_LaterLevel_Add(List<LateLevelInfo> listLateLevelInfo);
        long AttRule_LaterLevel_Delete(long ruleID);
        long AttRule_LaterLevel_Change(List<LateLevelInfo> listLateLevelInfo);
        long AttRule_LateLevel_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 早退级别
        long AttRule_EarlyLevel_Add(List<LeaveEarlyLevelInfo> listLeaveEarlyLevelInfo);
        long AttRule_EarlyLevel_Delete(long ruleID);
        long AttRule_EarlyLevel_Change(List<LeaveEarlyLevelInfo> listLeaveEarlyLevelInfo);
        long AttRule_EarlyLevel_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 外出带薪比例
        long AttRule_OutShiftRatio_Add(List<OutShiftRatioInfo> listOutShiftRatioInfo);
        long AttRule_OutShiftRatio_Delete(List<OutShiftRatioInfo> listOutShiftRaio);
        long AttRule_OutShiftRatio_Change(List<OutShiftRatioInfo> listOutShiftRatio);
        long AttRule_OutShiftRatio_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 请假带薪比例
        long AttRule_VacationShiftRatio_Add(List<VacationShiftRatioInfo> listVacationShiftRatio);
        long AttRule_VacationShiftRatio_Delete(List<VacationShiftRatioInfo> listVacationRatio);
        long AttRule_VacationShiftRatio_Change(List<VacationShiftRatioInfo> listVacationRatio);
        /// <summary>
        /// The reset here is spelled VacationShiftRation_Reset.
        /// </summary>
        long AttRule_VacationShiftRation_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 加班带薪比例
        long AttRule_OverTimeShiftRatio_Add(List<OverTimeShiftRatioInfo> listOverTimeShiftRatio);
        long AttRule_OverTimeShiftRatio_Delete(List<OverTimeShiftRatioInfo> listOvertimeRatio);
        long AttRule_OverTimeShiftRatio_Change(List<OverTimeShiftRatioInfo> listOverTimeRatio);
        long AttRule_OverTimeShiftRatio_Reset(long retRuleID, long defaultRuleID);
        #endregion

        #region 统计项目
        /// <summary>
        /// Report items have add, reset and change, with no delete.
        /// </summary>
        long AttRule_ReportItem_Add(List<ReportItemInfo> listReportItemInfo);
        long AttRule_ReportItem_Reset(long retRuleID, long defaultRuleID);
        long AttRule_ReportItem_Change(List<ReportItemInfo> listReportItemInfo);
        #endregion
    }
}
