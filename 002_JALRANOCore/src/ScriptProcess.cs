/*
 * Resolves small "@"-prefixed script tokens into values and writes some of them back. Values come
 * from the current session (user fields, server time, user and app settings) or from the
 * per-instance TempObject dictionary. Token text is split on '.', where the first segment picks
 * the source and later segments give the key or format. PutScriptValue and the array overload both
 * call the single-token resolver. SetScriptValue also runs string values through it, so a value
 * set as "@D" is stored as the resolved date.
 */
using System;
using System.Threading.Tasks;
namespace JALRANO.Core
{
    public class ScriptProcess
    {
        /// <summary>
        /// Taken from AppData.session once, when the instance is created, and not re-read
        /// afterwards.
        /// </summary>
        private Session session = AppData.session;
        public System.Collections.Generic.Dictionary<string, object> TempObject = new System.Collections.Generic.Dictionary<string, object>();
        /// <summary>
        /// Tokens are awaited one after another, so the results keep the input order.
        /// </summary>
        public async Task<object[]> GetScriptValue(string[] scripts)
        {
            var rtvalues = new System.Collections.Generic.List<object>();
            foreach (var p in scripts)
            {
                var r = await GetScriptValue(p);
                rtvalues.Add(r);
            }
            return rtvalues.ToArray();
        }
        /// <summary>
        /// 脚本解释器，从脚本中获取实际值，包括RUNTIME信息和UserData中参数信息
        /// </summary>
        public async Task<object> GetScriptValue(string script)
        {
            // Any "@" prefix not listed in the switch falls through and returns this empty string,
            // while text without "@" is returned unchanged.
            object res = "";
            if (script.StartsWith("@"))
            {
                string[] parts = script.Split('.');
                switch (parts[0])
                {
                    case "@U":
                    case "@CurrentUser":
                        res = GetUserProp(parts);
                        break;
                    case "@D":
                    case "@CurrentTime":
                        var s = await session.GetServerTime();
                        // "@D" alone formats the server time as yyyyMMdd, while "@D.HHmm" uses the
                        // second segment as the format string.
                        if (parts.Length == 1)
                        {
                            res = s.ConvertToString("yyyyMMdd");
                        }
                        else
                        {
                            res = s.ConvertToString(parts[1]);
                        }
                        break;
                    case "@UserParam":
                        res = await session.GetUserSetting(parts[1]);
                        break;
                    case "@S":
                    case "@Setting":
                        // A key may contain one dot, so "@S.A.B.C" looks up "A.B" and "@S.A" looks
                        // up "A".
                        res = await session.GetSetting(parts.Length > 2 ? parts[1] + "." + parts[2] : parts[1]);
                        break;
                    case "@TempObject":
                        // A key not present in TempObject throws KeyNotFoundException.
                        res = TempObject[parts[1]].ToString();
                        break;
                    case "@N":
                        res = "{0}";
                        break;
                    default:
                        break;

                }
            }
            else
            {
                res = script;
            }
            return res;
        }

        private object GetUserProp(string[] parts)
        {
            object res = "";
            // A bare "@U" and any unrecognised property name both yield the user ID.
            if (parts.Length == 1)
            {
                return session.CurrentUser.UserID;
            }
            switch (parts[1])
            {
                case "UserName":
                    res = session.CurrentUser.UserName;
                    break;
                case "Email":
                    res = session.CurrentUser.EMail;
                    break;
                case "LocationCode":
                    res = session.CurrentUser.LocationCode;
                    break;
                case "SiteCode":
                    res = session.CurrentUser.SiteCode;
                    break;
                case "Department":
                    res = session.CurrentUser.Department;
                    break;
                case "ProduceLineCode":
                    res = session.CurrentUser.ProduceLineCode;
                    break;
                default:
                    res = session.CurrentUser.UserID;
                    break;
            }
            return res;
        }

        /// <summary>
        /// 设置值，支持用户参数，临时对象参数（仅当前有效）两种应用
        /// </summary>
        /// <param name="script"></param>
        /// <param name="value">当前值</param>
        public async Task SetScriptValue(string script, object value)
        {
            string[] parts = script.Split('.');
            object obj = null;
            // Only strings are resolved as tokens, and a string without "@" passes through
            // unchanged; values of other types are stored as given.
            if (value.GetType() == typeof(string))
            {
                obj = await GetScriptValue(value.ToString());

            }
            else
            {
                obj = value;
            }
            switch (parts[0])
            {
                case "@UserParam":
                    // User settings keep only the string form of the value.
                    session.UserSetting[parts[1]] = obj.ToString();
                    break;
                case "@TempObject":
                    // Overwrites an existing key, because Add would throw on a duplicate.
                    if (TempObject.ContainsKey(parts[1]))
                    {
                        TempObject[parts[1]] = obj;
                    }
                    else
                    {
                        TempObject.Add(parts[1], obj );
                    }
                    break;
                default:
                    break;
            }

        }

        public async Task<string> PutScriptValue(string content, string firstRef, string lastRef)
        {
            var arrs = content.Split('@');
            string arrfile = "";
            if (arrs.Length > 1)
            {
                // Index 0 is the text before the first "@", so it is skipped.
                for (int j = 1; j < arrs.Length; j++)
                {
                    var arr = arrs[j].Split('.');
                    string arr1 = "";
                    if (arr.Length > 1)
                    {

                        // Cut points are tried in the order space, ';', '=', and the first one
                        // found in that order wins, so "UserName;a b" is cut at the space to
                        // "UserName;a". A separator at position 0 is ignored.
                        if (arr[1].IndexOf(' ') > 0)
                        {
                            arr1 = arr[1].Substring(0, arr[1].IndexOf(' '));
                        }
                        else if (arr[1].IndexOf(';') > 0)
                        {
                            arr1 = arr[1].Substring(0, arr[1].IndexOf(';'));
                        }
                        else if (arr[1].IndexOf('=') > 0)
                        {
                            arr1 = arr[1].Substring(0, arr[1].IndexOf('='));
                        }
                        else
                        {
                            arr1 = arr[1];
                        }
                    }
                    arrfile = string.Format("@{0}.{1}", arr[0], arr1);
                    var result = await GetScriptValue(arrfile);
                    string filed = string.Format("{0}{1}{2}", firstRef, result, lastRef);
                    // Replace changes every occurrence, so a repeated token is substituted
                    // everywhere on its first pass.
                    content = content.Replace(arrfile, filed);
                }
            }
            return content;
        }

    }
}
