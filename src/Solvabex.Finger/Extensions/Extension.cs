/*
 * Shared helpers for reading appSettings values, appending text log lines and converting types
 * leniently. The conversions wrap Convert and swallow every exception. The plain forms return a
 * default (0, false or empty), and the out forms report success through their return value, with
 * the default placed in output. Missing or malformed config and device values therefore become
 * defaults instead of errors.
 */
using System;
using System.Configuration;
using System.IO;

namespace Solvabex.Finger.Extensions
{
    public static class Extension
    {
        /// <summary>
        /// A missing key gives null from AppSettings, which ToStringEmpty turns into empty text, so
        /// absent settings read as blank.
        /// </summary>
        public static string GetSettingValue(string key)
        {
            return ConfigurationManager.AppSettings[key].ToStringEmpty();
        }
        /// <summary>
        /// Appends one line to Filename.txt in the executable's folder, creating the file on first
        /// use; with showInConsole the message is also echoed to the console.
        /// </summary>
        public static void WriteLog(string Message, bool showInConsole = false, string Filename = "FingerLog")
        {
            if (showInConsole) Console.WriteLine(Message);

            string path = System.Windows.Forms.Application.StartupPath + "\\" + Filename + ".txt";
            if (!File.Exists(path))
            {
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.WriteLine(Message);
                    sw.Close();
                }
            }
            else
            {
                using (StreamWriter sw = new StreamWriter(path, true))
                {
                    sw.WriteLine(Message);
                }
            }
        }
       
        /// <summary>
        /// The bool or int receiver is ignored; only obj is converted.
        /// </summary>
        public static bool TryParse(this bool s, object obj, out bool output)
        {
            try
            {
                output = Convert.ToBoolean(obj);
                return true;
            }
            catch { output = false; return false; }
        }
        
        public static bool TryParse(this int s, object obj, out int output)
        {
            try
            {
                output = Convert.ToInt32(obj);
                return true;
            }
            catch { output = 0; return false; }
        }

        public static bool ToInt32(this object s, out int output)
        {
            try
            {
                output = Convert.ToInt32(s);
                return true;
            }
            catch { output = 0; return false; }
        }
        /// <summary>
        /// Unparsable or out-of-range input, such as "3000000000", yields 0.
        /// </summary>
        public static Int32 ToInt32(this object s)
        {
            Int32 result = 0;
            try
            {
                result = Convert.ToInt32(s);
            }
            catch { result = 0; }
            return result;
        }

        public static bool ToInt16(this object s, out Int16 output)
        {
            try
            {
                output = Convert.ToInt16(s);
                return true;
            }
            catch { output = 0; return false; }
        }
        public static Int16 ToInt16(this object s)
        {
            Int16 result = 0;
            try
            {
                result = Convert.ToInt16(s);
            }
            catch { result = 0; }
            return result;
        }

        public static bool ToDouble(this object s, out double output)
        {
            try
            {
                output = Convert.ToDouble(s);
                return true;
            }
            catch { output = 0; return false; }
        }
        
        public static double ToDouble(this object s)
        {
            double result = 0;
            try
            {
                result = Convert.ToDouble(s);
            }
            catch { result = 0; }
            return result;
        }

        public static bool ToBoolean(this object s, out bool output)
        {
            try
            {
                output = Convert.ToBoolean(s);
                return true;
            }
            catch { output = false; return false; }
        }
        /// <summary>
        /// Maps "1" and "0" to true and false before converting, so config flags may be written
        /// either way; null, "yes" or other text yield false.
        /// </summary>
        public static bool ToBoolean(this object s)
        {
            bool result = false;
            try
            {
                s = s.ToString().Equals("1") ? "true" : s;
                s = s.ToString().Equals("0") ? "false" : s;
                result = Convert.ToBoolean(s);
            }
            catch { result = false; }
            return result;
        }

        public static decimal ToDecimal(this object s)
        {
            decimal result = 0;
            try
            {
                result = Convert.ToDecimal(s);
            }
            catch { result = 0; }
            return result;
        }
        public static bool ToDecimal(this object s, out decimal output)
        {
            try
            {
                output = Convert.ToDecimal(s);
                return true;
            }
            catch { output = 0; return false; }
        }

        /// <summary>
        /// Null becomes empty text, and any exception from the value's ToString also yields empty
        /// text.
        /// </summary>
        public static string ToStringEmpty(this object obj)
        {
            string result = "";
            try { result = Convert.ToString(obj); }
            catch { result = ""; }
            return result;
        }
        /// <summary>
        /// Returns the literal "NULL" when the value is null or converts to empty text, otherwise
        /// its string form.
        /// </summary>
        public static string ToStringEmptyNullable(this object obj)
        {
            string result;
            try
            {
                result = Convert.ToString(obj);
                if (result.Length == 0) { throw new Exception(); }
            }
            catch { result = "NULL"; }
            return result;
        }
        /// <summary>
        /// Only unconvertible values give null; a null argument gives 0 because Convert.ToInt64
        /// maps null to zero.
        /// </summary>
        public static long? ToLongEmptyNullable(this object obj)
        {
            long? result;
            try { result = Convert.ToInt64(obj); }
            catch { result = null; }
            return result;
        }
        public static bool ToInt64(this object s, out long output)
        {
            try
            {
                output = Convert.ToInt64(s);
                return true;
            }
            catch { output = 0; return false; }
        }

        /// <summary>
        /// true becomes 1 and false becomes 0.
        /// </summary>
        public static int ToInt(this bool s)
        {
            if (s) return 1;
            return 0;
        }

        public static Int64 ToInt64(this object s)
        {
            Int64 result = 0;
            try
            {
                result = Convert.ToInt64(s);
            }
            catch { result = 0; }
            return result;
        }

        /// <summary>
        /// Checks the boxed runtime type, so a numeric string such as "5" returns false.
        /// </summary>
        public static bool IsNumeric(this object Num)
        {
            try
            {
                return (Num is Int32 || Num is Int16 || Num is Int64 || Num is double || Num is float || Num is decimal || Num is sbyte || Num is byte || Num is ushort || Num is uint || Num is ulong);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Every character must be a digit, so an empty string returns true and null returns false
        /// through the catch.
        /// </summary>
        public static bool IsNumber(string p)
        {
            try
            {
                foreach (char c in p)
                {
                    if (!char.IsDigit(c))
                        return false;
                }
                return true;
            }
            catch { return false; }
        }
        public static bool IsDateTime(this object Num)
        {
            try
            {
                return Num is DateTime;
            }
            catch { return false; }
        }
        public static bool IsDouble(this object Num)
        {
            try
            {
                double x = Convert.ToDouble(Num);
                return true;
            }
            catch (Exception) { return false; }
        }
        
       

    }
}
