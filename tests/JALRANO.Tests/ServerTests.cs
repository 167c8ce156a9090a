// The server stand-in's rules (stubs/Server), driven through the client's own WCF client: the T-SQL rewrite, login answers, session expiry.
extern alias server; // the server links the client's contract files: its types are reached through this alias only
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using JALRANO.API.JALRANOService;
using server::JALRANO.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JALRANO.Tests
{
    /// <summary>One server on a free loopback port, with its data in a temporary folder.</summary>
    public sealed class ServerStandInFixture : IDisposable
    {
        /// <summary>
        /// The one host that every test in ServerTests shares through xUnit's class fixture; tests
        /// that need other plug-ins or a restart start a host of their own instead.
        /// </summary>
        public ServerHost Server { get; }

        /// <summary>
        /// Runs as a field initializer, before the constructor body, so the folder exists by the
        /// time the host is started on it.
        /// </summary>
        private readonly string folder = ServerTests.NewFolder();

        public ServerStandInFixture()
        {
            // Port 0 is asked for, so the tests never assume a fixed port and read the address
            // back from the host (ServiceUrl, Port).
            Server = ServerHost.Start(0, folder);
        }

        public void Dispose()
        {
            // The host is disposed before its folder is deleted, so nothing of the host still
            // works in the folder when the recursive delete runs.
            Server.Dispose();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Every test here runs against the same host and database, so a test that changes shared rows
    /// (a user's Remark, a password) must leave them as the other tests expect.
    /// </summary>
    public class ServerTests : IClassFixture<ServerStandInFixture>
    {
        /// <summary>The key the client sends (Session.serverPWD), with which the server keeps passwords.</summary>
        internal const string ServerPWD = "<server-password>";
        /// <summary>
        /// The fixture's host, taken once per test class instance; the per-test hosts in the
        /// plug-in and session tests are separate and not kept here.
        /// </summary>
        private readonly ServerHost server;

        public ServerTests(ServerStandInFixture fixture)
        {
            server = fixture.Server;
        }

        /// <summary>
        /// Each call gives a new, empty folder whose name is made unique by a GUID in "N" form (32
        /// hex digits, no dashes); the caller owns the folder, and only the fixture's folder is
        /// deleted here.
        /// </summary>
        public static string NewFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "jalrano-server-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The client as Session.CreateServices makes it.</summary>
        private static IMUYAService Client(ServerHost host)
        {
            // Same binding as the client: no security, and both size limits raised to int.MaxValue
            // so that large replies such as base64 images or plug-in DLLs are not cut off by WCF's
            // default 65536-byte limit.
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            // Each call builds a fresh client, so tests share no channel state; only the host
            // address differs between the fixture's host and the per-test hosts.
            return new JALRANOServiceClient(binding, new EndpointAddress(host.ServiceUrl));
        }

        /// <summary>UserLogin as Session.Logon sends it.</summary>
        private static JObject Login(IMUYAService client, string user, string password, int sessionID = 0, string domain = "JALRANO")
        {
            // The reply's ToString is parsed as JSON; a sessionID of 0 asks for a new session,
            // while a saved session ID with an empty password is the silent re-login tested below.
            return JObject.Parse(client.UserLogin(user, password, "1.0", ServerPWD, "JALRANO", 2, false, sessionID, "Android", domain).ToString());
        }

        /// <summary>
        /// The first row of tbMessage carries SessionID on success and on refusal alike; a refused
        /// login answers 0 there.
        /// </summary>
        private static int SessionOf(JObject reply) => reply["tbMessage"].First.Value<int>("SessionID");
        /// <summary>
        /// Msg holds the status word compared exactly by the tests: "Sucess" on success, a short
        /// code such as FPWD, NOUSER, FUSER or FSession otherwise.
        /// </summary>
        private static string MsgOf(JObject reply) => reply["tbMessage"].First.Value<string>("Msg");

        // Statements as the client writes them (file named), and their SQLite form.
        [Theory]
        [InlineData( // 002 FrmMainDetail.AddSLView
            "select ID,Code,MD5 from VW_Images with(nolock) where Code in ('more','about')",
            "select ID,Code,MD5 from VW_Images  where Code in ('more','about')")]
        [InlineData( // 002 Session.DownloadSysIcon
            "select top 1 Code,Storage_Data from VW_Images where Code='more'",
            "select Code,Storage_Data from VW_Images where Code='more' limit 1")]
        [InlineData( // 012 FrmSplitMerge: + next to a literal concatenates
            "select SiteCode+'#$#'+PartCode from WMS_TranDetail with(nolock) where Number = @Number and FuncType = @FuncType",
            "select SiteCode||'#$#'||PartCode from WMS_TranDetail  where Number = @Number and FuncType = @FuncType")]
        [InlineData( // 006 MES check orders
            "select isnull(DATEDIFF(second,CreateDate,getdate()),0) from MES_CheckOrder with(nolock) where ID=@ID",
            "select ifnull(datediff('second',CreateDate,getdate()),0) from MES_CheckOrder  where ID=@ID")]
        [InlineData( // 011 Utility: a top inside a sub-query closes that sub-query
            "FuncType in (select top 1 Value from SYS_FuncD with(nolock) where FuncID = 'F1' and FuncType = 'MoveCode') and IsEnable = 1",
            "FuncType in (select Value from SYS_FuncD  where FuncID = 'F1' and FuncType = 'MoveCode' limit 1) and IsEnable = 1")]
        [InlineData( // 004/005 label queries
            "select * from [dbo].[VB_Label] where WH_Code = @WH_Code and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1)",
            "select * from [VB_Label] where WH_Code = @WH_Code and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1)")]
        [InlineData( // 006 FrmLaunchEdit
            "select [dbo].[FN_MES_GetSubmittedOKCount]('SO1')",
            "select FN_MES_GetSubmittedOKCount('SO1')")]
        [InlineData( // 006 routing files
            "inner join VW_MES_ExecutiveOrderRouting s on rf.RecordID = convert(nvarchar(50),s.ID) where Number = 'X'",
            "inner join VW_MES_ExecutiveOrderRouting s on rf.RecordID = cast(s.ID as nvarchar(50)) where Number = 'X'")]
        [InlineData( // 005 FrmPartValid: a date less days; FrmSplitMerge: delete without from
            "select Count(1) from LabelValid where UpdateTime >= getdate() - 1;DELETE PrintLabel WHERE Print_ID = @ID",
            "select Count(1) from LabelValid where UpdateTime >= datetime(getdate(), '-1 days');DELETE from PrintLabel WHERE Print_ID = @ID")]
        [InlineData( // 005 FrmLabelAvailabilityMaster: an insert unless a row exists
            "if not exists (select 1 from M where Number='N1') INSERT INTO [dbo].[M] ([ID],[Number]) VALUES ('1','N1');",
            "INSERT INTO [M] ([ID],[Number]) select '1','N1' where not exists (select 1 from M where Number='N1');")]
        [InlineData( // 008 FrmOrderHeaderBLTZEdit.Save_Clicked
            "merge OTHeader ot using (select @ID ID,@Type Type) u on ot.OrderHeader_ID = u.ID when matched then update set Type = u.Type when not matched then insert(ID, OrderHeader_ID, Type) values(newid(), u.ID, u.Type);",
            "update OTHeader as ot set Type = u.Type from (select @ID ID,@Type Type) as u where ot.OrderHeader_ID = u.ID; insert into OTHeader (ID, OrderHeader_ID, Type) select newid(), u.ID, u.Type from (select @ID ID,@Type Type) as u where not exists (select 1 from OTHeader as ot where ot.OrderHeader_ID = u.ID);")]
        [InlineData( // 006 FrmLaunchEdit: insert without into, `< =`, a number compared in quotes
            "insert MES_Submitted(ID,ProcessStatus) values('1', case when 30< = FN_MES_GetSubmittedCount('SO1')+2 then 'Complete' else 'Normal' end);select Number from MES_ScatterOrder where FN_MES_GetReportCount(Number) < '22'",
            "insert into MES_Submitted(ID,ProcessStatus) values('1', case when 30<= FN_MES_GetSubmittedCount('SO1')+2 then 'Complete' else 'Normal' end);select Number from MES_ScatterOrder where FN_MES_GetReportCount(Number) < 22")]
        [InlineData( // N'..' loses its N; literals are never rewritten
            "select * from T where Lot = N'L1' and Remark = 'top 1 with(nolock) isnull( N''x'' a+b'",
            "select * from T where Lot = 'L1' and Remark = 'top 1 with(nolock) isnull( N''x'' a+b'")]
        public void Rewrite_TurnsClientStatementsIntoSqlite(string tsql, string sqlite)
        {
            // An exact string comparison, so whitespace counts: removing with(nolock) leaves its
            // two surrounding spaces, as the expected statements show ("VW_Images  where").
            Assert.Equal(sqlite, TSql.ToSqlite(tsql));
        }

        /// <summary>
        /// Runs the rewritten statements on the seeded database of the shared host through GetData,
        /// GetValue, DoSQL and DoTranSQL, as the client calls them.
        /// </summary>
        [Fact]
        public void Rewrite_ClientStatementsRunOnTheDatabase()
        {
            // The login gives the session ID that every following call is made under.
            var client = Client(server);
            var sid = SessionOf(Login(client, "admin", "admin123"));
            // An empty parameter dictionary is passed where a statement has no parameters.
            var none = new Dictionary<string, object>();

            // GetData answers a JSON object whose "Table" key holds the rows.
            var icon = JObject.Parse(client.GetData(sid, "select top 1 Code,Storage_Data from VW_Images where Code='more'", none).ToString())["Table"];
            Assert.Single(icon);
            Assert.Equal("more", icon[0].Value<string>("Code"));
            Assert.StartsWith("iVBORw0KGgo", icon[0].Value<string>("Storage_Data")); // a PNG

            var banners = JObject.Parse(client.GetData(sid, "select Filename , Data from VW_Banner where Site_ID = @Site_ID and IsEnable = 1",
                new Dictionary<string, object> { ["@Site_ID"] = "50000000-0000-0000-0000-000000000001" }).ToString())["Table"];
            // The banners come back in this order, and only the two enabled ones for that site are
            // expected.
            Assert.Equal(new[] { "banner1.png", "banner2.png" }, banners.Select(b => b.Value<string>("Filename")));

            // The '+' beside the literal '#$#' becomes SQLite's ||, so the two columns are joined
            // into one string.
            Assert.Equal("admin#$#系统管理员", client.GetValue(sid, "select Code+'#$#'+Name from SYS_Users with(nolock) where Code = @Code",
                new Dictionary<string, object> { ["@Code"] = "admin" }));
            // The top 1 sits inside the sub-query with an order by, so the rewrite must put limit
            // 1 inside that sub-query's parentheses, after its order by.
            Assert.Equal("13800000002", client.GetValue(sid, "select Code from [dbo].[SYS_Users] where ID in (select top 1 User_ID from SYS_UserSite with(nolock) where IsDefault = 1 order by User_ID desc)", none));
            // The session was opened moments ago, so the seconds are few and integer division by
            // 3600 gives 0; for example, 59 / 3600 = 0.
            Assert.Equal(0, client.GetValue(sid, "select isnull(DATEDIFF(second,LoginTime,getdate()) / 3600,0) from SYS_Session with(nolock) where SessionID = @sid",
                new Dictionary<string, object> { ["@sid"] = sid }));
            // A parameter name matches in any case and without its '@', as in SQL Server.
            Assert.Equal(1, client.DoSQL(sid, "update SYS_Users set Remark = @remark where Code = N'user'", new Dictionary<string, object> { ["Remark"] = "changed" }));
            // DoTranSQL is all or nothing; the client sees a fault.
            Assert.Throws<FaultException>(() => client.DoTranSQL(sid, "update SYS_Users set Remark = 'lost' where Code = 'user'; insert into NoSuchTable values (1)", none));
            // Remark still reads "changed" from the DoSQL above, which shows the update in the
            // failed DoTranSQL batch was rolled back along with the failed insert.
            Assert.Equal("changed", client.GetValue(sid, "select Remark from SYS_Users where Code = 'user'", none));
        }

        /// <summary>
        /// SQLite would name the columns after the table's declared case; the server must give each
        /// column the name the query wrote.
        /// </summary>
        [Fact]
        public void Query_NamesAnUnaliasedColumnAsTheQueryWritesIt()
        {
            // As SQL Server: t2.code is "code" (the table declares Code), [t2].[name] is "name"; an alias and * keep theirs.
            var client = Client(server);
            // The join to SYS_Domain on a constant code adds that domain's columns to the one
            // admin row through d.*.
            var row = (JObject)JObject.Parse(client.GetData(SessionOf(Login(client, "admin", "admin123")), "select t2.code, [t2].[name], t2.Remark as remark, d.* "
                + "from SYS_Users t2 join SYS_Domain d on d.Code = 'JALRANO' where t2.Code = 'admin'", new Dictionary<string, object>()).ToString())["Table"][0];
            // A sequence comparison, so both the names and their order must match; the d.* part
            // must give exactly ID, Code and Name.
            Assert.Equal(new[] { "code", "name", "remark", "ID", "Code", "Name" }, row.Properties().Select(p => p.Name));
        }

        /// <summary>
        /// Parses exec statements with ParseExec and runs a procedure that is kept as a .sql file,
        /// on a database of its own.
        /// </summary>
        [Fact]
        public void Exec_RunsTheProcedureFileWithPositionalAndNamedArguments()
        {
            // 009/012 write both forms.
            var call = TSql.ParseExec("exec [dbo].[SP_LabelCancel] @Number, 'M1', @PrintQty = 5, @Lot = N'L''1';",
                new Dictionary<string, object> { ["Number"] = "N-1" }).Value;
            // The [dbo]. schema prefix and the brackets are dropped from the procedure's name.
            Assert.Equal("SP_LabelCancel", call.Name);
            // @Number is found under the dictionary key "Number", without its '@'. The number 5
            // parses to a long (5L), and N'L''1' loses its N and its doubled quote, giving L'1.
            Assert.Equal(new object[] { "N-1", "M1", 5L, "L'1" }, call.Arguments.Select(a => a.Value));
            // A positional argument has a null key; a named argument keeps its name, '@' included.
            Assert.Equal(new[] { null, null, "@PrintQty", "@Lot" }, call.Arguments.Select(a => a.Key));
            // A batch that does not start with exec gives null rather than a call, and a null
            // parameter dictionary is accepted.
            Assert.Null(TSql.ParseExec("delete OrderDetail where ID=@ID; exec SP_X @ID", null));

            // A separate folder, so the procedure file and the new database leave the shared
            // host's data untouched; the three scripts are copied from the test output's sql
            // folder.
            var sqlFolder = NewFolder();
            foreach (var file in new[] { "schema.sql", "seed.sql", "menus.sql" })
                File.Copy(Path.Combine(AppContext.BaseDirectory, "sql", file), Path.Combine(sqlFolder, file));
            // The header comment lists the parameters in the order positional arguments fill them:
            // @UserCode's "admin" goes to @Code and "-x" to @Suffix, giving "admin-x". The body
            // uses SQLite's || directly.
            File.WriteAllText(Path.Combine(sqlFolder, "SP_Test.sql"), "-- SP_Test @Code, @Suffix\nselect Code || @Suffix as Result from SYS_Users where Code = @Code;");
            // The database is made from the copied scripts beside the procedure file and is
            // disposed when the test ends.
            using var db = new Database(Path.Combine(sqlFolder, "test.db"), sqlFolder);
            var positional = TSql.ParseExec("exec SP_Test @UserCode, N'-x'", new Dictionary<string, object> { ["@UserCode"] = "admin" }).Value;
            // RunProcedure answers result sets of rows: [0][0] is the first row of the first set.
            Assert.Equal("admin-x", db.RunProcedure(positional.Name, positional.Arguments)[0][0]["Result"]);
            // Named arguments bind by name whatever their order, so @Suffix may come before @Code.
            var named = TSql.ParseExec("exec SP_Test @Suffix = '-y', @Code = 'user'", null).Value;
            Assert.Equal("user-y", db.RunProcedure(named.Name, named.Arguments)[0][0]["Result"]);
        }

        /// <summary>
        /// Covers the calls the client makes around logon: connection test, domain and profile
        /// lists, login, and the user's group information.
        /// </summary>
        [Fact]
        public void Login_RightPassword_AnswersTheUserTablesAndALiveSession()
        {
            var client = Client(server);
            // TestConn answers 1 for session 0 and for a live session; a closed or unknown session
            // answers 2 (see the session test).
            Assert.Equal(1, client.TestConn(0));
            // GetUserDomain entries are "code;name" strings.
            Assert.Contains("JALRANO;JALRANO 集团", client.GetUserDomain("JALRANO", "admin"));
            // Each profile string starts with the domain code, followed by ';'.
            Assert.Contains(client.GetProfiles(), p => p.Split(';')[0] == "JALRANO");

            var reply = Login(client, "admin", "admin123");
            // A successful reply carries at least five keys (tbMessage, tbUser, tbDomain,
            // tbUserRole among them), which is what sends Session.Logon down its success path.
            Assert.True(reply.Count >= 5);
            Assert.Equal("Sucess", MsgOf(reply));
            Assert.Equal("admin", reply["tbUser"].First.Value<string>("Code"));
            Assert.Contains(reply["tbDomain"], d => d.Value<string>("Code") == "JALRANO");
            // The menu row for frmdashboardview must name its plug-in, so the client can tell
            // which plug-in to load for that screen.
            Assert.Contains(reply["tbUserRole"], m => m.Value<string>("Object_Item") == "frmdashboardview" && m.Value<string>("Plugin_ID") != null);
            var sid = SessionOf(reply);
            Assert.Equal(1, client.TestConn(sid));

            // GetUserGroupInfo answers exactly two top-level keys, one of which is UserSite.
            var group = JObject.Parse(client.GetUserGroupInfo(sid, "admin").ToString());
            Assert.Equal(2, group.Count);
            Assert.Contains(group["UserSite"], s => s.Value<bool>("IsDefault") && s.Value<string>("Site_Code") == "S01");

            // The plain user does not get the SYS part's menus.
            var user = Login(client, "user", "user123");
            Assert.Equal("Sucess", MsgOf(user));
            // The plain user's menus are filtered by role: no Menu_Code of theirs starts with SYS.
            Assert.DoesNotContain(user["tbUserRole"], m => m.Value<string>("Menu_Code").StartsWith("SYS"));
        }

        /// <summary>
        /// A wrong or empty password gives FPWD, an unknown user NOUSER, and a disabled user FUSER.
        /// </summary>
        [Theory]
        [InlineData("admin", "wrong", "FPWD")]
        [InlineData("admin", "", "FPWD")]
        [InlineData("nobody", "admin123", "NOUSER")]
        [InlineData("disabled", "disabled123", "FUSER")]
        public void Login_Refused_AnswersTheCodeOnly(string user, string password, string code)
        {
            // Each refusal goes through a fresh client, so no earlier session affects it.
            var reply = Login(Client(server), user, password);
            Assert.Single(reply); // fewer than 5 keys: Session.Logon takes the failure path
            Assert.Equal(code, MsgOf(reply));
            // Even a refusal carries a SessionID, and it is 0.
            Assert.Equal(0, SessionOf(reply));
        }

        /// <summary>
        /// Changes the plain user's password and then restores it. Other tests on the shared host
        /// log in as user with user123, so the restore must stay the last step.
        /// </summary>
        [Fact]
        public void ChangePassword_ChangesTheUserRow()
        {
            var client = Client(server);
            var sid = SessionOf(Login(client, "user", "user123"));
            // A wrong old password answers false and leaves the row unchanged, so the next call
            // still works with user123.
            Assert.False(client.ChangePassword(sid, "not-it", "user456"));
            Assert.True(client.ChangePassword(sid, "user123", "user456"));
            // After the change, the old password is refused with FPWD, as at any wrong password.
            Assert.Equal("FPWD", MsgOf(Login(client, "user", "user123")));
            Assert.Equal("Sucess", MsgOf(Login(client, "user", "user456")));
            Assert.True(client.ChangePassword(sid, "user456", "user123"));
        }

        /// <summary>
        /// Needs a plug-in folder of its own, so it starts its own host instead of using the shared
        /// one.
        /// </summary>
        [Fact]
        public void PlugInList_ServesBuiltDllsAndSkipsTheBytesTheClientHas()
        {
            var plugins = NewFolder();
            var bytes = new byte[] { 0x4d, 0x5a, 1, 2, 3 };
            File.WriteAllBytes(Path.Combine(plugins, "JALRANO.PGM.dll"), bytes);
            // The expected MD5 is lower-case hex of the DLL's bytes, the form the server answers
            // and the client sends back.
            var md5 = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)).ToLowerInvariant();
            // The third argument is the folder the host serves DLLs from; the data folder is also
            // new, so this host's database starts from its scripts.
            using var host = ServerHost.Start(0, NewFolder(), plugins);
            var client = Client(host);
            var sid = SessionOf(Login(client, "admin", "admin123"));

            // An empty dictionary means the client holds no plug-ins, so every built DLL comes
            // back with its bytes.
            var rows = JObject.Parse(client.GetPlugInList(sid, new Dictionary<string, string>()).ToString())["Table"];
            // Only JALRANO.PGM has a DLL in the folder, so the one row shows that other plug-ins
            // are dropped.
            var row = Assert.Single(rows); // the parts whose DLL is not built are left out
            Assert.Equal("JALRANO.PGM", row.Value<string>("Namespace"));
            Assert.Equal("b0000000-0000-0000-0000-000000000009", row.Value<string>("Plugin_ID"));
            Assert.Equal(md5, row.Value<string>("MD5"));
            // Storage_Data is the DLL's bytes as base64, unchanged.
            Assert.Equal(bytes, Convert.FromBase64String(row.Value<string>("Storage_Data")));

            // The client reports JALRANO.PGM.txt with the same MD5; the row is still listed, but
            // its bytes are not sent again.
            rows = JObject.Parse(client.GetPlugInList(sid, new Dictionary<string, string> { ["JALRANO.PGM.txt"] = md5 }).ToString())["Table"];
            // An empty string, not a missing field, marks the bytes the client already has.
            Assert.Equal("", Assert.Single(rows).Value<string>("Storage_Data"));
        }

        /// <summary>
        /// Needs a restart on the same port and folder, so it runs its own host and never touches
        /// the shared one.
        /// </summary>
        [Fact]
        public void Session_SilentReloginKeepsIt_LogoffAndRestartForgetIt()
        {
            var folder = NewFolder();
            // Not under a using: it must be disposed inside the test, before the restart, and the
            // finally block does that even when an assertion fails.
            var first = ServerHost.Start(0, folder);
            // The port that was given out is kept, so the restarted host listens at the same
            // address and a saved session ID can be tried against it.
            var port = first.Port;
            int sid;
            try
            {
                var client = Client(first);
                sid = SessionOf(Login(client, "admin", "admin123"));
                // Logging in again with an empty password and the saved session answers the same
                // session ID, not a new one.
                var again = Login(client, "admin", "", sid); // App.ValidLogin: empty password, saved session
                Assert.Equal("Sucess", MsgOf(again));
                Assert.Equal(sid, SessionOf(again));
                // Another user offering admin's session with an empty password is refused with
                // FSession.
                Assert.Equal("FSession", MsgOf(Login(client, "user", "", sid))); // the session is not that user's

                client.AppendLog(sid, "admin", "ServerTests", 1, "message", "text", "remark");
                // Reads the log row straight from the host's database, to prove AppendLog wrote it
                // under this session.
                Assert.Equal(1, Convert.ToInt32(first.Database.Scalar("select count(*) from SYS_Log where SessionID = @sid and LogSource = 'ServerTests'",
                    new Dictionary<string, object> { ["@sid"] = sid })));

                // A second, separate session, so that logging it off leaves sid alive for the
                // restart checks.
                var other = SessionOf(Login(client, "admin", "admin123"));
                client.UserLogoff(other);
                // A logged-off session answers 2 from TestConn.
                Assert.Equal(2, client.TestConn(other));
            }
            finally
            {
                first.Dispose();
            }

            // The same folder keeps the database, yet sessions do not survive the restart: the old
            // sid answers 2 and its silent re-login gets FSession.
            using var restarted = ServerHost.Start(port, folder);
            var fresh = Client(restarted);
            // Session 0 still answers 1, so the restarted host itself is reachable.
            Assert.Equal(1, fresh.TestConn(0));
            Assert.Equal(2, fresh.TestConn(sid));
            Assert.Equal("FSession", MsgOf(Login(fresh, "admin", "", sid)));
        }
    }
}
