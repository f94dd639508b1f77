/*
 * Reads three database settings from appSettings through one private helper that expands
 * environment variables.
 */
using System;
using System.Configuration;

namespace Brilator.KMS.Utils
{
    /// <summary>
    /// 数据库服务器配置，读自程序配置文件的 appSettings（值中的 %变量% 按环境变量展开）：
    /// DB_ServerName 数据库文件所在目录，DB_Username、DB_Password 数据库用户及密码
    /// </summary>
    public static class ServerConfigOperate
    {
        public static string GetDB_ServerName()
        {
            return GetSetting("DB_ServerName");
        }

        public static string GetDB_Username()
        {
            return GetSetting("DB_Username");
        }

        public static string GetDB_Password()
        {
            return GetSetting("DB_Password");
        }

        private static string GetSetting(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            // A missing key yields null rather than an exception; otherwise %NAME% references are
            // expanded, and unknown ones are left as written.
            return value == null ? null : Environment.ExpandEnvironmentVariables(value);
        }
    }
}
