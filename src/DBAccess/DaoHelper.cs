/*
 * Reads typed values from a data reader's current row, by column name or by ordinal, and falls
 * back to a caller-supplied default. Numbers and dates are read by passing the column's ToString
 * text through a TryParse, so any value whose text parses is accepted, whatever its database type.
 * The boolean readers build on the integer readers.
 */
namespace Brilator.KMS.DAO.DBAccess {
    using System;
    using System.Data;

    public class DaoHelper {
        /// <summary>
        /// Reads the column as an integer with -9999 as a sentinel. A 0 gives false and any other
        /// parsed integer gives true, so "1" and "-3" both give true. A missing, DBNull or
        /// non-numeric value gives the default; the text "True" fails integer parsing and also
        /// gives the default. A stored -9999 cannot be told apart from the sentinel, so it yields
        /// the default too.
        /// </summary>
        public static bool GetBoolean(IDataReader dr, string fieldName, bool defaultValue) {
            bool value = defaultValue;
            int integer = GetInteger(dr, fieldName, -9999);
            if (integer == 0) {
                value = false;
            } else if (integer != -9999) {
                value = true;
            }
            return value;
        }

        public static bool GetBoolean(IDataReader dr, int index, bool defaultValue) {
            bool value = defaultValue;
            int integer = GetInteger(dr, index, -9999);
            if (integer == 0) {
                value = false;
            } else if (integer != -9999) {
                value = true;
            }
            return value;
        }

        public static DateTime GetDateTime(IDataReader dr, string fieldName, DateTime defaultValue) {
            DateTime value = defaultValue;
            // DBNull.Value passes this null check. Its ToString is empty, so TryParse fails and
            // the default is returned.
            if ((dr != null) && (dr[fieldName] != null)) {
                // TryParse writes its out argument even when it fails, overwriting the default, so
                // the next line restores it. Parsing uses the current culture, so the same text
                // can give different dates under different regional settings.
                if (!DateTime.TryParse(dr[fieldName].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static DateTime GetDateTime(IDataReader dr, int index, DateTime defaultValue) {
            DateTime value = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!DateTime.TryParse(dr[index].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static int GetInteger(IDataReader dr, string fieldName, int defaultValue) {
            int value = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                // Only whole-number text parses here, so a column reading "3.0" gives the default
                // rather than a truncated 3.
                if (!int.TryParse(dr[fieldName].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static int GetInteger(IDataReader dr, int index, int defaultValue) {
            int value = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!int.TryParse(dr[index].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static long GetLong(IDataReader dr, string fieldName, long defaultValue) {
            long value = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                if (!long.TryParse(dr[fieldName].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static long GetLong(IDataReader dr, int index, long defaultValue) {
            long value = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!long.TryParse(dr[index].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static short GetShort(IDataReader dr, string fieldName, short defaultValue) {
            short value = defaultValue;
            if ((dr != null) && (dr[fieldName] != null)) {
                // A value outside the short range, such as 40000, makes TryParse fail and gives
                // the default rather than a wrapped number.
                if (!short.TryParse(dr[fieldName].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static short GetShort(IDataReader dr, int index, short defaultValue) {
            short value = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                if (!short.TryParse(dr[index].ToString(), out value)) {
                    value = defaultValue;
                }
            }
            return value;
        }

        public static string GetString(IDataReader dr, string fieldName, string defaultValue) {
            string value = defaultValue;
            // Unlike the numeric readers, a DBNull column does not fall back to the default here.
            // Its ToString gives "", so the result is an empty string rather than defaultValue.
            if ((dr != null) && (dr[fieldName] != null)) {
                value = dr[fieldName].ToString();
            }
            return value;
        }

        public static string GetString(IDataReader dr, int index, string defaultValue) {
            string value = defaultValue;
            if ((dr != null) && (dr[index] != null)) {
                value = dr[index].ToString();
            }
            return value;
        }
    }
}
