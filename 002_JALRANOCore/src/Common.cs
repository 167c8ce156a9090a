/*
 * Static helpers for converting, formatting and checking loosely typed values, plus a lookup from
 * login result codes to user-facing messages. The generic ConvertTo overloads strip a constructed
 * generic target such as int? to its first type argument and pass it to SetConvert, which chooses
 * a System.Convert call by the target type's simple name. ConvertToString works the other way: it
 * chooses the formatting by the value's runtime type, and it sends strings through
 * GetStringFromat's pipe-separated format. ConvertToSqls builds on ConvertTo with an empty-string
 * default, and LoginInfo reads AppData.CurrentMsg only for unknown codes.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
namespace JALRANO.Core
{
    /// <summary>
    /// 公用类，全局通用类
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 判断字符串是否为URL
        /// </summary>
        public static bool IsUrl(string str)
        {
            try
            {
                var pattern = @"^http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$";
                return Regex.IsMatch(str, pattern);
            }
            catch { return false; }
        }
        /// <summary>
        /// 判断字符串是否为Guid
        /// </summary>
        public static bool IsGuid(this string str)
        {
            // Guid.TryParse returns false for null or malformed text rather than throwing.
            return Guid.TryParse(str, out _);
        }
        /// <summary>
        /// 添加或覆盖字典的值
        /// </summary>
        public static void DictionaryAdd<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // The indexer adds a new key or overwrites an existing one, where Dictionary.Add would
            // throw on a duplicate.
            dictionary[key] = value;
        }
        /// <summary>
        /// 获取登录错误信息  
        /// </summary>
        public static string LoginInfo(string r)
        {
            string info;
            // Codes match exactly and case-sensitively. The "NOUSER" text keeps a {0} placeholder
            // for the caller to fill, "Version" leaves the code out, and unrecognised codes get
            // AppData.CurrentMsg appended.
            switch (r)
            {
                case "NOUSER":
                    info = "用户{0}不存在[" + r + "]";
                    break;
                case "NOSESSION":
                    info = "与服务器断开连接[" + r + "]";
                    break;
                case "FUSER":
                    info = "该用户已被禁用[" + r + "]";
                    break;
                case "FClient":
                    info = "无效客户端[" + r + "]";
                    break;
                case "FSession":
                    info = "登录已经过期，请重新登录[" + r + "]";
                    break;
                case "FPWD":
                    info = "密码错误[" + r + "]";
                    break;
                case "NoCommunication":
                    info = "无法连接服务器[" + r + "]";
                    break;
                case "TimeOut":
                    info = "连接服务器超时，前检查网络连接，稍后重试[" + r + "]";
                    break;
                case "DB":
                    info = "获取DB数据出错[" + r + "]";
                    break;
                case "NoServer":
                    info = "无法找到服务器，请检查您的网络设置[" + r + "]";
                    break;
                case "FscfName":
                    info = "配置服务不存在[" + r + "]";
                    break;
                case "Version":
                    info = "版本不符合最低要求，请安装升级!";
                    break;
                default:
                    info = "其它错误:[" + r + "]" + AppData.CurrentMsg;
                    break;
            }
            return info;
        }
        /// <summary>
        /// 转换为指定类型
        /// </summary>
        public static TValue ConvertTo<TValue>(this object value, TValue defaultVal)
        {
            // Null and DBNull both return the supplied default without trying any conversion.
            if (value == null || Convert.IsDBNull(value))
                return defaultVal;
            Type valueType = typeof(TValue);
            // For int? the target becomes Int32, so SetConvert can match it by name; the boxed int
            // then unboxes into int? at the final cast.
            if (valueType.IsConstructedGenericType) //可空类型
                valueType = valueType.GenericTypeArguments[0];
            try
            {
                value = SetConvert(valueType, value);
            }
            catch (Exception)
            {
                // Any conversion failure returns the default. For example "abc".ConvertTo(0) gives
                // 0, while "42".ConvertTo(0) gives 42.
                return defaultVal;
            }
            return (TValue)value;
        }
        /// <summary>
        /// Overload resolution picks this non-generic version when the default is a Guid; it parses
        /// the value's ToString text instead of going through SetConvert.
        /// </summary>
        public static Guid ConvertTo(this object value, Guid defaultVal)
        {
            if (value == null || Convert.IsDBNull(value))
                return defaultVal;
            Guid result;
            if (Guid.TryParse(value.ToString(), out result))
                return result;
            return defaultVal;
        }
        /// <summary>
        /// 转换为指定类型
        /// </summary>
        /// <typeparam name="TValue">转换类型</typeparam>
        /// <param name="value">值</param>
        public static TValue ConvertTo<TValue>(this object value)
        {
            // Same path as the overload above, but null, DBNull and failed conversions give
            // default(TValue), for example 0 or null.
            if (value == null || Convert.IsDBNull(value))
                return default(TValue);
            Type valueType = typeof(TValue);
            if (valueType.IsConstructedGenericType) //可空类型
                valueType = valueType.GenericTypeArguments[0];
            try
            {
                value = SetConvert(valueType, value);
            }
            catch (Exception)
            {
                return default(TValue);
            }
            return (TValue)value;
        }
        private static object SetConvert(Type type, object value)
        {
            // The switch matches on Type.Name, not the full name. Any other type falls to the
            // default branch: enums are parsed case-insensitively from their text, so "red" or "1"
            // can become an enum member, and everything else goes through Convert.ChangeType.
            switch (type.Name)
            {
                case "Boolean": value = Convert.ToBoolean(value); break;
                case "Byte": value = Convert.ToByte(value); break;
                case "Char": value = Convert.ToChar(value); break;
                case "DateTime": value = Convert.ToDateTime(value); break;
                case "Decimal": value = Convert.ToDecimal(value); break;
                case "Double": value = Convert.ToDouble(value); break;
                case "Int16": value = Convert.ToInt16(value); break;
                case "Int32": value = Convert.ToInt32(value); break;
                case "Int64": value = Convert.ToInt64(value); break;
                case "SByte": value = Convert.ToSByte(value); break;
                case "Single": value = Convert.ToSingle(value); break;
                case "String": value = Convert.ToString(value); break;
                case "UInt16": value = Convert.ToUInt16(value); break;
                case "UInt32": value = Convert.ToUInt32(value); break;
                case "UInt64": value = Convert.ToUInt64(value); break;
                default: value = type.IsEnum ? Enum.Parse(type, value.ToString(), true) : Convert.ChangeType(value, type); break;
            }
            return value;
        }
        /// <summary>
        /// 将任何对象类型的对象转换为格式化的string字符串类型
        /// </summary>
        /// <param name="values">各种对象的值</param>
        /// <param name="format">格式化做字符串</param>
        public static string ConvertToString(this object values, string format = "")
        {
            // The format applies by runtime type. Types not listed, such as Boolean or Char,
            // ignore the format and use plain ToString.
            if (values == null) return null;
            string letter = "";
            switch (values.GetType().Name)
            {
                case "Byte":
                    letter = Convert.ToByte(values).ToString(format);
                    break;
                case "DateTime":
                    letter = Convert.ToDateTime(values).ToString(format);
                    break;
                case "Decimal":
                    letter = Convert.ToDecimal(values).ToString(format);
                    break;
                case "Double":
                    letter = Convert.ToDouble(values).ToString(format);
                    break;
                case "Int16":
                    letter = Convert.ToInt16(values).ToString(format);
                    break;
                case "Int32":
                    letter = Convert.ToInt32(values).ToString(format);
                    break;
                case "Int64":
                    letter = Convert.ToInt64(values).ToString(format);
                    break;
                case "SByte":
                    letter = Convert.ToSByte(values).ToString(format);
                    break;
                case "Single":
                    letter = Convert.ToSingle(values).ToString(format);
                    break;
                case "String":
                    // Strings do not take numeric or date formats; the format goes to the
                    // pipe-separated interpreter below instead.
                    letter = GetStringFromat(values.ToString(), format);
                    break;
                case "UInt16":
                    letter = Convert.ToUInt16(values).ToString(format);
                    break;
                case "UInt32":
                    letter = Convert.ToUInt32(values).ToString(format);
                    break;
                case "UInt64":
                    letter = Convert.ToUInt64(values).ToString(format);
                    break;
                default:
                    letter = values.ToString();
                    break;
            }
            return letter;
        }

        /// <summary>
        /// The format is "verb|a|b" with at least three parts. "sub|0|4" on "ABCDEFG" gives "ABCD",
        /// "rep|A|Z" replaces every "A" with "Z", and "len|x|x" gives the length as text. Fewer
        /// than three parts returns the value unchanged, and an unknown verb returns "". Bad
        /// numbers, an out-of-range Substring or a null format are caught and return the original
        /// value.
        /// </summary>
        public static string GetStringFromat(string value, string format)
        {
            string avalue = "";
            try
            {
                string[] f = format.Split('|');
                if (f.Length >= 3)
                {
                    if (f[0] == "sub")
                    {
                        avalue = value.Substring(Convert.ToInt32(f[1]), Convert.ToInt32(f[2]));
                    }
                    else if (f[0] == "len")
                    {
                        avalue = value.Length.ToString();
                    }
                    else if (f[0] == "rep")
                    {
                        avalue = value.Replace(f[1], f[2]);
                    }
                }
                else
                {
                    avalue = value;
                }
                return avalue;
            }
            catch (Exception)
            {
                return value;
            }
        }
        /// <summary>
        /// 获取转成SQLS 字符串
        /// </summary>
        public static string ConvertToSqls(this object values)
        {
            // A null or DBNull value becomes "". Every hyphen and single quote is then removed, so
            // "O'Neil-1" becomes "ONeil1".
            return values.ConvertTo("").Replace("-", "").Replace("'", "");
        }
        /// <summary>
        /// 时间部分: the time of day of a date, as a TimePicker shows it.
        /// </summary>
        public static TimeSpan DateTimeToTimeSpan(this DateTime value)
        {
            // The date part is dropped, so 14:30 on any day gives a span of 14:30:00.
            return value.TimeOfDay;
        }
        /// <summary>
        /// 将传进来的值转为Boolean型
        /// </summary>
        /// <param name="temp">传递过来的对象</param>
        public static Boolean GetBool(this object temp)
        {
            // "yes", "ok" and "true" match in any case, and "真", "是" and "有" must match exactly.
            // Only "1" is trimmed, so " true" is false. Null and any other text are false.
            try
            {
                if (temp == null)
                    return false;
                else if (temp.ToString() == "真" || temp.ToString().Trim() == "1" || temp.ToString().ToUpper() == "YES" ||
                    temp.ToString().ToUpper() == "OK" || temp.ToString() == "是" || temp.ToString() == "有" ||
                    temp.ToString().ToUpper() == "TRUE")
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
