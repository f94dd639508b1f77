namespace Brilator.KMS.DAO.DBAccess {
    using System;
    using System.Data;

    public class DaoHelper {
        public static bool GetBoolean(IDataReader dr, string fieldName, bool defaultValue) {
            bool flag = defaultValue;
            int integer = GetInteger(dr, fieldName, -9999);
            if (integer == 0) {
                flag = false;
            } else if (integer != -9999) {
                flag = true;
            }
            return flag;
        }

        public static bool GetBoolean(IDataReader dr, int index, bool defaultValue) {
            bool flag = defaultValue;
            int integer = GetInteger(dr, index, -9999);
            if (integer == 0) {
                flag = false;
            } else if (integer != -9999) {
                flag = true;
            }
            return flag;
        }

        public static DateTime GetDateTime(IDataReader dr, string fieldName, DateTime defaultValue) {
            DateTime time = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                if (!DateTime.TryParse(dr[fieldName].ToString(), out time)) {
                    time = defaultValue;
                }
            }
            return time;
        }

        public static DateTime GetDateTime(IDataReader dr, int index, DateTime defaultValue) {
            DateTime time = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!DateTime.TryParse(dr[index].ToString(), out time)) {
                    time = defaultValue;
                }
            }
            return time;
        }

        public static int GetInteger(IDataReader dr, string fieldName, int defaultValue) {
            int num = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                if (!int.TryParse(dr[fieldName].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static int GetInteger(IDataReader dr, int index, int defaultValue) {
            int num = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!int.TryParse(dr[index].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static long GetLong(IDataReader dr, string fieldName, long defaultValue) {
            long num = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                if (!long.TryParse(dr[fieldName].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static long GetLong(IDataReader dr, int index, long defaultValue) {
            long num = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!long.TryParse(dr[index].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static short GetShort(IDataReader dr, string fieldName, short defaultValue) {
            short num = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                if (!short.TryParse(dr[fieldName].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static short GetShort(IDataReader dr, int index, short defaultValue) {
            short num = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!short.TryParse(dr[index].ToString(), out num)) {
                    num = defaultValue;
                }
            }
            return num;
        }

        public static string GetString(IDataReader dr, string fieldName, string defaultValue) {
            string str = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                str = dr[fieldName].ToString();
            }
            return str;
        }

        public static string GetString(IDataReader dr, int index, string defaultValue) {
            string str = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                str = dr[index].ToString();
            }
            return str;
        }
    }
}
