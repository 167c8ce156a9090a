// Stands in for the product's server logic: the IMUYAService operations that the client's Session calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using Newtonsoft.Json;

namespace JALRANO.Server
{
    public class JALRANOService
    {
        private readonly Database db;
        private readonly string dataFolder;
        private readonly IReadOnlyList<string> pluginFolders;

        /// <param name="pluginFolders">Folders holding plug-in DLLs (Namespace.dll); empty: each part's build output under the repository.</param>
        public JALRANOService(Database db, string dataFolder, IReadOnlyList<string> pluginFolders)
        {
            this.db = db;
            this.dataFolder = dataFolder;
            this.pluginFolders = pluginFolders;
        }

        public void Log(string text)
        {
            Console.Error.WriteLine("[JALRANO.Server] " + text);
        }

        private static Dictionary<string, object> P(params object[] nameValues)
        {
            var p = new Dictionary<string, object>();
            for (int i = 0; i < nameValues.Length; i += 2) p[(string)nameValues[i]] = nameValues[i + 1];
            return p;
        }

        private static string Now() => DateTime.Now.ToString(Database.DateFormat, CultureInfo.InvariantCulture);

        /// <summary>DataSet-style JSON: {"Table":[...],"Table1":[...]}; {} when there is no result set (a DataSet without tables).</summary>
        private static string Json(IList<Rows> sets)
        {
            var tables = new Dictionary<string, Rows>();
            for (int i = 0; i < sets.Count; i++) tables[i == 0 ? "Table" : "Table" + i] = sets[i];
            return JsonConvert.SerializeObject(tables);
        }

        #region Sessions and login

        /// <summary>The user row of a live session; a fault "NOSESSION" if the server does not know it.</summary>
        private Dictionary<string, object> SessionUser(int sessionID)
        {
            var user = db.Rows("select u.* from SYS_Session s join SYS_Users u on u.ID = s.User_ID where s.SessionID = @sid", P("@sid", sessionID)).FirstOrDefault();
            if (user == null) throw new FaultException("NOSESSION");
            db.Execute("update SYS_Session set LastTime = @now where SessionID = @sid", P("@sid", sessionID, "@now", Now()));
            return user;
        }

        /// <summary>1: the session is live (or 0: the server answers); 2: the server does not know the session.</summary>
        public int TestConn(int SessionID)
        {
            if (SessionID == 0) return 1;
            return db.Execute("update SYS_Session set LastTime = @now where SessionID = @sid", P("@sid", SessionID, "@now", Now())) == 1 ? 1 : 2;
        }

        /// <summary>"SCFName;Title" per profile.</summary>
        public string[] GetProfiles()
        {
            return db.Rows("select SCFName || ';' || Title as Item from SYS_Profile order by SCFName").Select(r => (string)r["Item"]).ToArray();
        }

        /// <summary>"code;name" of the domains of <paramref name="userCode"/>, or of every domain when the user is unknown or empty.</summary>
        public string[] GetUserDomain(string scfName, string userCode)
        {
            var rows = db.Rows("select d.Code || ';' || d.Name as Item from SYS_Domain d join SYS_UserDomain ud on ud.Domain_ID = d.ID join SYS_Users u on u.ID = ud.User_ID where u.Code = @code order by d.Code", P("@code", userCode ?? ""));
            if (rows.Count == 0) rows = db.Rows("select Code || ';' || Name as Item from SYS_Domain order by Code");
            return rows.Select(r => (string)r["Item"]).ToArray();
        }

        public DateTime GetServerTime(int SessionID)
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Login. Answers {tbMessage:[{SessionID,Msg}]} alone on failure (Msg = FscfName, NOUSER, FUSER, FPWD or FSession), and with
        /// tbUser, tbUserRole, tbUserFavored, tbDomain on success (Msg = "Sucess"). An empty password with a session id the server
        /// still holds for this user is the silent re-login: it keeps that session. Passwords are kept as the client's Cryptography
        /// encrypts them with the key that it sends as <paramref name="check"/> (its serverPWD); the session keeps that key.
        /// </summary>
        public object UserLogin(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, string osCode, string domainCode)
        {
            string Fail(string msg) => JsonConvert.SerializeObject(new { tbMessage = new[] { new { SessionID = 0, Msg = msg } } });
            if (db.Scalar("select 1 from SYS_Profile where SCFName = @scf", P("@scf", scfName ?? "")) == null) return Fail("FscfName");
            var user = db.Rows("select u.* from SYS_Users u join SYS_UserDomain ud on ud.User_ID = u.ID join SYS_Domain d on d.ID = ud.Domain_ID where u.Code = @code and d.Code = @domain",
                P("@code", userID ?? "", "@domain", domainCode ?? "")).FirstOrDefault();
            if (user == null) return Fail("NOUSER");
            if (!(bool)user["IsEnable"]) return Fail("FUSER");
            int sid;
            if (string.IsNullOrEmpty(password) && sessionid > 0)
            {
                if (db.Scalar("select 1 from SYS_Session where SessionID = @sid and User_ID = @uid", P("@sid", sessionid, "@uid", user["ID"])) == null) return Fail("FSession");
                sid = sessionid;
                db.Execute("update SYS_Session set LastTime = @now, Domain_Code = @domain where SessionID = @sid", P("@sid", sid, "@now", Now(), "@domain", domainCode));
            }
            else
            {
                if (!string.Equals((string)user["Password"], JALRANO.Core.Cryptography.Encrypt(password ?? "", check ?? ""), StringComparison.Ordinal)) return Fail("FPWD");
                sid = Convert.ToInt32(db.Scalar("insert into SYS_Session (User_ID, Domain_Code, OSCode, CertValue, ServerPWD, LoginTime, LastTime) values (@uid, @domain, @os, @cert, @check, @now, @now); select last_insert_rowid();",
                    P("@uid", user["ID"], "@domain", domainCode, "@os", osCode, "@cert", certvalue, "@check", check ?? "", "@now", Now())));
            }
            var uid = P("@uid", user["ID"]);
            var reply = new Dictionary<string, object>
            {
                ["tbMessage"] = new[] { new { SessionID = sid, Msg = "Sucess" } },
                ["tbUser"] = db.Rows("select ID, Code, Name, '' as Password, Remark, IsEnable from SYS_Users where ID = @uid", uid),
                ["tbUserRole"] = UserMenus(user["ID"]),
                ["tbUserFavored"] = db.Rows("select m.* from SYS_Menu m join SYS_UserFavored f on f.Menu_ID = m.ID where f.User_ID = @uid order by f.Sort", uid),
                ["tbDomain"] = db.Rows("select d.ID, d.Code, d.Name from SYS_Domain d join SYS_UserDomain ud on ud.Domain_ID = d.ID where ud.User_ID = @uid order by d.Code", uid),
            };
            return JsonConvert.SerializeObject(reply);
        }

        private Rows UserMenus(object userID)
        {
            return db.Rows("select m.* from SYS_Menu m join SYS_UserMenu um on um.Menu_ID = m.ID where um.User_ID = @uid order by m.Sort", P("@uid", userID));
        }

        public void UserLogoff(int SessionID)
        {
            db.Execute("delete from SYS_Session where SessionID = @sid", P("@sid", SessionID));
        }

        public void AppendLog(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string logText, string Remark)
        {
            SessionUser(SessionID);
            db.Execute("insert into SYS_Log (SessionID, UserID, LogSource, LogType, LogMsg, LogText, Remark, CreateDate) values (@sid, @user, @source, @type, @msg, @text, @remark, @now)",
                P("@sid", SessionID, "@user", UserID, "@source", LogScource, "@type", LogType, "@msg", LogMsg, "@text", logText, "@remark", Remark, "@now", Now()));
        }

        /// <summary>False when the current password is wrong; else the user row gets the new password (encrypted with the session's key).</summary>
        public bool ChangePassword(int SessionID, string OldPwd, string NewPwd)
        {
            var user = SessionUser(SessionID);
            if (string.IsNullOrEmpty(NewPwd)) return false;
            var key = (string)db.Scalar("select ServerPWD from SYS_Session where SessionID = @sid", P("@sid", SessionID));
            return db.Execute("update SYS_Users set Password = @new where ID = @uid and Password = @old",
                P("@uid", user["ID"], "@old", JALRANO.Core.Cryptography.Encrypt(OldPwd ?? "", key), "@new", JALRANO.Core.Cryptography.Encrypt(NewPwd, key))) == 1;
        }

        /// <summary>{UserCompany:[...], UserSite:[...]} of the user.</summary>
        public object GetUserGroupInfo(int SessionID, string userCode)
        {
            SessionUser(SessionID);
            var p = P("@code", userCode ?? "");
            return JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["UserCompany"] = db.Rows(@"select c.ID as Company_ID, c.Code as Company_Code, c.Name as Company_Name, uc.IsDefault, d.ID as Domain_ID, d.Code as Domain_Code, d.Name as Domain_Name
                    from SYS_UserCompany uc join SYS_Users u on u.ID = uc.User_ID join SYS_Company c on c.ID = uc.Company_ID join SYS_Domain d on d.ID = c.Domain_ID
                    where u.Code = @code order by c.Code", p),
                ["UserSite"] = db.Rows(@"select s.ID as Site_ID, s.Code as Site_Code, s.Name as Site_Name, us.IsDefault, c.Code as Company_Code
                    from SYS_UserSite us join SYS_Users u on u.ID = us.User_ID join SYS_Site s on s.ID = us.Site_ID join SYS_Company c on c.ID = s.Company_ID
                    where u.Code = @code order by s.Code", p),
            });
        }

        #endregion

        #region Settings and texts

        /// <summary>A user setting falls back to the system setting of the same SetID; empty when neither exists.</summary>
        public string GetSetting(int SessionID, string SetCode, bool isUser, string UserIDOrObjectID)
        {
            var user = SessionUser(SessionID);
            object value = null;
            if (isUser) value = db.Scalar("select SetValue from SYS_UserSetting where UserID = @user and SetID = @code", P("@user", user["Code"], "@code", SetCode));
            value ??= db.Scalar("select SetValue from SYS_Setting where SetID = @code", P("@code", SetCode));
            return value?.ToString() ?? "";
        }

        /// <summary>The message's text in the language; empty when there is none (the client then shows the code).</summary>
        public string GetMsg(int SessionID, string MessageID, string Language)
        {
            SessionUser(SessionID);
            return db.Scalar("select Text from SYS_Message where Code = @code and Lang = @lang", P("@code", MessageID, "@lang", Language))?.ToString() ?? "";
        }

        /// <summary>[Name, Code, Lang, Remark] of the word; [Code, Code, Lang, ""] when it has no text in the language.</summary>
        public string[] GetWord(int SessionID, string WordCode, string Language)
        {
            SessionUser(SessionID);
            var row = db.Rows("select Name, Code, Lang, ifnull(Remark, '') as Remark from SYS_Word where Code = @code and Lang = @lang", P("@code", WordCode, "@lang", Language)).FirstOrDefault();
            return row == null ? new[] { WordCode, WordCode, Language, "" } : row.Values.Select(v => v?.ToString()).ToArray();
        }

        /// <summary>{"Table":[{ID, Name}]}: the menu names of the session's user in the language.</summary>
        public object GetMenuWord(int SessionID, string langID)
        {
            var user = SessionUser(SessionID);
            return Json(db.Query("select w.Menu_ID as ID, w.Name from SYS_MenuWord w join SYS_UserMenu um on um.Menu_ID = w.Menu_ID where um.User_ID = @uid and w.Lang = @lang",
                P("@uid", user["ID"], "@lang", langID)));
        }

        public object GetPageWord(int SessionID, string funcid, string Language, string[] words)
        {
            SessionUser(SessionID);
            var rows = db.Rows("select Table_Code, Field_Code, Word_Name from SYS_PageWord where Func_ID = @func and Lang = @lang", P("@func", funcid, "@lang", Language));
            if (words != null && words.Length > 0) rows.RemoveAll(r => !words.Contains((string)r["Field_Code"]));
            return Json(new[] { rows });
        }

        /// <summary>{"Table":[{Code, Name, Parameter, Sort}]} of the list box in the language.</summary>
        public object GetListBox(int SessionID, string ListID, string Language)
        {
            SessionUser(SessionID);
            return Json(db.Query("select ListBoxDetailCode as Code, ListBoxDetailName as Name, Parameter, Sort from SYS_ListBoxDetail where ListBoxDetailID = @id and Lang = @lang order by Sort",
                P("@id", ListID, "@lang", Language)));
        }

        #endregion

        #region Menus and plug-ins

        /// <summary>
        /// {"Table":[{Plugin_ID, Plugin_Name, Namespace, Plugin_Code, MD5, Storage_Data}]}: the plug-ins whose DLL is built. Storage_Data is
        /// the DLL in base64, empty when the client's "Namespace.txt" already holds this MD5.
        /// </summary>
        public object GetPlugInList(int SessionID, Dictionary<string, string> exstsPlugins)
        {
            SessionUser(SessionID);
            var rows = new Rows();
            foreach (var plugin in db.Rows("select ID, Code, Name, Namespace from SYS_Plugin order by Code"))
            {
                var ns = (string)plugin["Namespace"];
                var file = FindPlugin(ns);
                if (file == null) continue;
                var bytes = File.ReadAllBytes(file);
                var md5 = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
                var known = exstsPlugins != null && exstsPlugins.TryGetValue(ns + ".txt", out var clientMd5) && string.Equals(clientMd5?.Trim(), md5, StringComparison.OrdinalIgnoreCase);
                rows.Add(new Dictionary<string, object>
                {
                    ["Plugin_ID"] = plugin["ID"], ["Plugin_Name"] = plugin["Name"], ["Namespace"] = ns, ["Plugin_Code"] = plugin["Code"],
                    ["MD5"] = md5, ["Storage_Data"] = known ? "" : Convert.ToBase64String(bytes),
                });
            }
            return Json(new[] { rows });
        }

        /// <summary>The newest Namespace.dll in the plug-in folders, or in the repository's */bin/*/net10.0/ when no folder is set.</summary>
        private string FindPlugin(string ns)
        {
            IEnumerable<string> candidates;
            if (pluginFolders.Count > 0)
                candidates = pluginFolders.Select(f => Path.Combine(f, ns + ".dll"));
            else
            {
                var root = ServerHost.RepositoryRoot();
                if (root == null) return null;
                candidates = Directory.GetDirectories(root).Where(d => Directory.Exists(Path.Combine(d, "bin")))
                    .SelectMany(d => Directory.GetDirectories(Path.Combine(d, "bin")))
                    .Select(config => Path.Combine(config, "net10.0", ns + ".dll"));
            }
            return candidates.Where(File.Exists).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
        }

        #endregion

        #region SQL

        /// <summary>Runs the client's SQL: a lone `exec SP_X ...` runs sql/SP_X.sql; anything else goes through the T-SQL rewrite.</summary>
        private List<Rows> Run(string sql, Dictionary<string, object> parameter, bool query, out int changed)
        {
            changed = 0;
            if (TSql.HasControlFlow(sql))
            {
                var sets = new List<Rows>();
                RunStatements(TSql.ParseBatch(sql), new Dictionary<string, object>(parameter ?? new Dictionary<string, object>()), sets, ref changed);
                return query ? sets : null;
            }
            var exec = TSql.ParseExec(sql, parameter);
            if (exec != null) return db.RunProcedure(exec.Value.Name, exec.Value.Arguments);
            // A batch that runs a procedure: each statement in turn, the result sets of all of them in order.
            var statements = TSql.SplitBatch(sql);
            if (statements.Count > 1 && statements.Any(s => TSql.ParseExec(s, parameter) != null))
                return statements.SelectMany(s => Run(s, parameter, true, out _)).ToList();
            var sqlite = TSql.ToSqlite(sql);
            if (query) return db.Query(sqlite, parameter);
            changed = db.Execute(sqlite, parameter);
            return null;
        }

        /// <summary>
        /// A batch with control flow, statement by statement: a variable is a parameter of the statements after it; `if` runs the branch its
        /// condition picks; `return` ends the batch (answers false).
        /// </summary>
        private bool RunStatements(List<TSql.Statement> statements, Dictionary<string, object> parameters, List<Rows> sets, ref int changed)
        {
            foreach (var statement in statements)
            {
                if (statement.Return) return false;
                if (statement.Variable != null)
                    parameters[statement.Variable] = db.Scalar(TSql.ToSqlite("select " + statement.Text), parameters);
                else if (statement.Then != null)
                {
                    var holds = Convert.ToInt64(db.Scalar(TSql.ToSqlite("select case when " + statement.Text + " then 1 else 0 end"), parameters)) == 1;
                    var branch = holds ? statement.Then : statement.Else;
                    if (branch != null && !RunStatements(branch, parameters, sets, ref changed)) return false;
                }
                else
                {
                    var answered = Run(statement.Text, parameters, System.Text.RegularExpressions.Regex.IsMatch(statement.Text, @"^(select|exec)",
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase), out var count);
                    if (answered != null) sets.AddRange(answered);
                    changed += count;
                }
            }
            return true;
        }

        public object GetData(int SessionID, string sql, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            return Json(Run(sql, parameter, true, out _));
        }

        /// <summary>Page <paramref name="page"/> (from 0) of <paramref name="pagesize"/> rows of the SQL, filtered and ordered.</summary>
        public object GetDataByPage(int SessionID, string sql, string filter, string orderby, int page, int pagesize, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            var text = "select * from (" + sql + ") as t";
            if (!string.IsNullOrWhiteSpace(filter)) text += " where " + filter;
            if (!string.IsNullOrWhiteSpace(orderby)) text += " order by " + orderby;
            if (pagesize > 0) text += " limit " + pagesize + " offset " + Math.Max(page, 0) * pagesize;
            return Json(db.Query(TSql.ToSqlite(text), parameter));
        }

        public int GetCount(int SessionID, string sql, string filter, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            var text = "select count(*) from (" + sql + ") as t";
            if (!string.IsNullOrWhiteSpace(filter)) text += " where " + filter;
            return Convert.ToInt32(db.Scalar(TSql.ToSqlite(text), parameter));
        }

        /// <summary>The first column of the first row; null when there is none (DBNull cannot be sent: the contract's known types clash).</summary>
        public object GetValue(int SessionID, string sql, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            var row = Run(sql, parameter, true, out _).FirstOrDefault()?.FirstOrDefault();
            return row?.Values.FirstOrDefault();
        }

        /// <summary>The number of rows changed; a query (a procedure, a select) answers the number of rows it reads.</summary>
        public int DoSQL(int SessionID, string sql, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            var query = System.Text.RegularExpressions.Regex.IsMatch(sql ?? "", @"^\s*select\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var sets = Run(sql, parameter, query, out var changed);
            return sets == null ? changed : sets.Sum(s => s.Count);
        }

        /// <summary>DoSQL inside one transaction.</summary>
        public int DoTranSQL(int SessionID, string sql, Dictionary<string, object> parameter)
        {
            SessionUser(SessionID);
            return db.ExecuteInTransaction(TSql.ToSqlite(sql), parameter);
        }

        /// <summary>
        /// The next <paramref name="Count"/> codes of the rule (by ID or Code): Prefix + date (DateFormat) + serial of SerialLength digits;
        /// the serial restarts when the date part changes.
        /// </summary>
        public string[] GetNextID(int SessionID, string CodeID, Dictionary<string, object> parameter, int Count, string CustExpression)
        {
            SessionUser(SessionID);
            lock (db)
            {
                var rule = db.Rows("select * from SYS_CodeRules where ID = @id or Code = @id", P("@id", CodeID)).FirstOrDefault();
                if (rule == null) throw new FaultException("No code rule " + CodeID);
                var date = DateTime.Now.ToString((string)rule["DateFormat"], CultureInfo.InvariantCulture);
                var serial = date == (string)rule["LastDate"] ? Convert.ToInt32(rule["LastSerial"]) : 0;
                var codes = new string[Math.Max(Count, 1)];
                for (int i = 0; i < codes.Length; i++)
                    codes[i] = rule["Prefix"] + date + (++serial).ToString().PadLeft(Convert.ToInt32(rule["SerialLength"]), '0');
                db.Execute("update SYS_CodeRules set LastDate = @date, LastSerial = @serial where ID = @id", P("@id", rule["ID"], "@date", date, "@serial", serial));
                return codes;
            }
        }

        #endregion

        #region Files, printers, reports, SMS

        /// <summary>A path under the data folder; a name that leaves it is refused.</summary>
        private string DataPath(params string[] parts)
        {
            var root = Path.GetFullPath(dataFolder);
            var path = Path.GetFullPath(Path.Combine(new[] { root }.Concat(parts.Select(p => p ?? "")).ToArray()));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar)) throw new FaultException("Path outside the server's folder");
            return path;
        }

        /// <summary>The bytes of &lt;data&gt;/files/&lt;Folder&gt;/&lt;FileName&gt;, or null.</summary>
        public byte[] DownloadFile(int SessionID, string Folder, string FileName)
        {
            SessionUser(SessionID);
            var path = DataPath("files", Folder, FileName);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>Keeps the bytes as &lt;data&gt;/files/&lt;Folder&gt;/&lt;FileName&gt;, which DownloadFile answers.</summary>
        public bool UploadFile(int SessionID, string Folder, string FileName, byte[] loadbyte)
        {
            SessionUser(SessionID);
            var path = DataPath("files", Folder, FileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, loadbyte ?? new byte[0]);
            return true;
        }

        /// <summary>A print job: the bytes are written to &lt;data&gt;/printers/&lt;printer&gt;/&lt;time&gt;_&lt;doc&gt;.</summary>
        private bool Print(string printer, string docName, byte[] data)
        {
            if (db.Scalar("select 1 from SYS_Printer where Name = @name", P("@name", printer ?? "")) == null) return false;
            var name = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + string.Concat((docName ?? "job").Split(Path.GetInvalidFileNameChars()));
            var path = DataPath("printers", printer, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data ?? new byte[0]);
            return true;
        }

        /// <summary>A report: its title, then per result set the column names and one line per row, tab-separated (UTF-8 text).</summary>
        private byte[] Report(string reportID, List<Rows> sets)
        {
            var title = db.Scalar("select Title from SYS_Report where ID = @id or Name = @id", P("@id", reportID ?? ""))?.ToString() ?? reportID;
            var text = new StringBuilder(title).AppendLine();
            foreach (var rows in sets)
            {
                if (rows.Count == 0) continue;
                text.AppendLine(string.Join("\t", rows[0].Keys));
                foreach (var row in rows) text.AppendLine(string.Join("\t", row.Values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))));
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        /// <summary>The report data the client sends as bytes: taken as UTF-8 JSON {"Table":[...]} when it is that, else as text.</summary>
        private byte[] Report(string reportID, byte[] data)
        {
            var text = Encoding.UTF8.GetString(data ?? new byte[0]);
            try
            {
                var tables = JsonConvert.DeserializeObject<Dictionary<string, Rows>>(text);
                return Report(reportID, tables.Values.ToList());
            }
            catch (JsonException)
            {
                return Encoding.UTF8.GetBytes(reportID + Environment.NewLine + text);
            }
        }

        public byte[][] GetFileByReport(int SessionID, string ReportID, string sql, Dictionary<string, object> parameter, int fileType, int dpi)
        {
            SessionUser(SessionID);
            return new[] { Report(ReportID, Run(sql, parameter, true, out _)) };
        }

        public byte[][] GetFileByReportCMD(int SessionID, string ReportID, string sql, Dictionary<string, object> parameter, string cmdType, int dpi, string Code)
        {
            SessionUser(SessionID);
            return new[] { Report(ReportID, Run(sql, parameter, true, out _)) };
        }

        public byte[][] GetFileByReportData(int SessionID, string ReportID, byte[] dt, int fileType, int dpi)
        {
            SessionUser(SessionID);
            return new[] { Report(ReportID, dt) };
        }

        public bool SendReportDataToPrinter(int SessionID, string ReportID, string sql, Dictionary<string, object> parameter, string szPrinterName)
        {
            SessionUser(SessionID);
            return Print(szPrinterName, ReportID + ".txt", Report(ReportID, Run(sql, parameter, true, out _)));
        }

        public bool SendReportToPrinter(int SessionID, string ReportID, byte[] dt, string szPrinterName)
        {
            SessionUser(SessionID);
            return Print(szPrinterName, ReportID + ".txt", Report(ReportID, dt));
        }

        /// <summary>An SMS: a file &lt;data&gt;/sms/&lt;time&gt;_&lt;phone&gt;.txt; answers "OK" (the client logs it in SYS_SMS_Log).</summary>
        public string SendSMS(int SessionID, string SignName, string TemplateCode, string phoneMobile, string TemplateParam)
        {
            SessionUser(SessionID);
            var path = DataPath("sms", DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + string.Concat((phoneMobile ?? "").Split(Path.GetInvalidFileNameChars())) + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, "[" + SignName + "] " + TemplateCode + " " + TemplateParam + Environment.NewLine);
            return "OK";
        }

        #endregion
    }
}
