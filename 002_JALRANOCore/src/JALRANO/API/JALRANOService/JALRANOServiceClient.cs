namespace JALRANO.API.JALRANOService
{
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class JALRANOServiceClient : System.ServiceModel.ClientBase<IMUYAService>, IMUYAService
    {
        
        public JALRANOServiceClient()
        {
        }
        
        public JALRANOServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        public string[] GetProfiles()
        {
            return base.Channel.GetProfiles();
        }
        
        public System.Threading.Tasks.Task<string[]> GetProfilesAsync()
        {
            return base.Channel.GetProfilesAsync();
        }
        
        public string[] GetLanguage(string scfName)
        {
            return base.Channel.GetLanguage(scfName);
        }
        
        public System.Threading.Tasks.Task<string[]> GetLanguageAsync(string scfName)
        {
            return base.Channel.GetLanguageAsync(scfName);
        }
        
        public bool ChangeDomain(int sessionID, string domainCode)
        {
            return base.Channel.ChangeDomain(sessionID, domainCode);
        }
        
        public System.Threading.Tasks.Task<bool> ChangeDomainAsync(int sessionID, string domainCode)
        {
            return base.Channel.ChangeDomainAsync(sessionID, domainCode);
        }
        
        public bool ChangeUserGroup(int sessionID, string CompanyID, string SiteID)
        {
            return base.Channel.ChangeUserGroup(sessionID, CompanyID, SiteID);
        }
        
        public System.Threading.Tasks.Task<bool> ChangeUserGroupAsync(int sessionID, string CompanyID, string SiteID)
        {
            return base.Channel.ChangeUserGroupAsync(sessionID, CompanyID, SiteID);
        }

        public object UserLogin(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, string osCode, string domainCode)
        {
            return base.Channel.UserLogin(userID, password, certvalue, check, scfName, dataType, isEncrypt, sessionid, osCode, domainCode);
        }
        
        public System.Threading.Tasks.Task<object> UserLoginAsync(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, string osCode, string domainCode)
        {
            return base.Channel.UserLoginAsync(userID, password, certvalue, check, scfName, dataType, isEncrypt, sessionid, osCode, domainCode);
        }
        
        public bool ObjectAuthorize(int SessionID, string funcID)
        {
            return base.Channel.ObjectAuthorize(SessionID, funcID);
        }
        
        public System.Threading.Tasks.Task<bool> ObjectAuthorizeAsync(int SessionID, string funcID)
        {
            return base.Channel.ObjectAuthorizeAsync(SessionID, funcID);
        }
        
        public object GetMenuWord(int SessionID, string langID)
        {
            return base.Channel.GetMenuWord(SessionID, langID);
        }
        
        public System.Threading.Tasks.Task<object> GetMenuWordAsync(int SessionID, string langID)
        {
            return base.Channel.GetMenuWordAsync(SessionID, langID);
        }
        
        public void UserLogoff(int SessionID)
        {
            base.Channel.UserLogoff(SessionID);
        }
        
        public System.Threading.Tasks.Task UserLogoffAsync(int SessionID)
        {
            return base.Channel.UserLogoffAsync(SessionID);
        }
        
        public string[] GetUserDomain(string scfName, string userCode)
        {
            return base.Channel.GetUserDomain(scfName, userCode);
        }
        
        public System.Threading.Tasks.Task<string[]> GetUserDomainAsync(string scfName, string userCode)
        {
            return base.Channel.GetUserDomainAsync(scfName, userCode);
        }
        
        public object GetUserGroupInfo(int SessionID, string userCode)
        {
            return base.Channel.GetUserGroupInfo(SessionID, userCode);
        }
        
        public System.Threading.Tasks.Task<object> GetUserGroupInfoAsync(int SessionID, string userCode)
        {
            return base.Channel.GetUserGroupInfoAsync(SessionID, userCode);
        }
        
        public void AppendLog(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string logText, string Remark)
        {
            base.Channel.AppendLog(SessionID, UserID, LogScource, LogType, LogMsg, logText, Remark);
        }
        
        public System.Threading.Tasks.Task AppendLogAsync(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string logText, string Remark)
        {
            return base.Channel.AppendLogAsync(SessionID, UserID, LogScource, LogType, LogMsg, logText, Remark);
        }
        
        public bool ChangePassword(int SessionID, string OldPwd, string NewPwd)
        {
            return base.Channel.ChangePassword(SessionID, OldPwd, NewPwd);
        }
        
        public System.Threading.Tasks.Task<bool> ChangePasswordAsync(int SessionID, string OldPwd, string NewPwd)
        {
            return base.Channel.ChangePasswordAsync(SessionID, OldPwd, NewPwd);
        }
        
        public string GetSetting(int SessionID, string SetCode, bool isUser, string UserIDOrObjectID)
        {
            return base.Channel.GetSetting(SessionID, SetCode, isUser, UserIDOrObjectID);
        }
        
        public System.Threading.Tasks.Task<string> GetSettingAsync(int SessionID, string SetCode, bool isUser, string UserIDOrObjectID)
        {
            return base.Channel.GetSettingAsync(SessionID, SetCode, isUser, UserIDOrObjectID);
        }
        
        public bool SetSetting(int SessionID, string SetCode, string SetValue, bool isUser, string UserIDOrObjectID)
        {
            return base.Channel.SetSetting(SessionID, SetCode, SetValue, isUser, UserIDOrObjectID);
        }
        
        public System.Threading.Tasks.Task<bool> SetSettingAsync(int SessionID, string SetCode, string SetValue, bool isUser, string UserIDOrObjectID)
        {
            return base.Channel.SetSettingAsync(SessionID, SetCode, SetValue, isUser, UserIDOrObjectID);
        }
        
        public string[] LockRecord(int SessionID, string EntityID, string RecordID)
        {
            return base.Channel.LockRecord(SessionID, EntityID, RecordID);
        }
        
        public System.Threading.Tasks.Task<string[]> LockRecordAsync(int SessionID, string EntityID, string RecordID)
        {
            return base.Channel.LockRecordAsync(SessionID, EntityID, RecordID);
        }
        
        public bool UnlockRecord(int SessionID, string EntityID, string RecordID)
        {
            return base.Channel.UnlockRecord(SessionID, EntityID, RecordID);
        }
        
        public System.Threading.Tasks.Task<bool> UnlockRecordAsync(int SessionID, string EntityID, string RecordID)
        {
            return base.Channel.UnlockRecordAsync(SessionID, EntityID, RecordID);
        }
        
        public object GetNotice(int SessionID)
        {
            return base.Channel.GetNotice(SessionID);
        }
        
        public System.Threading.Tasks.Task<object> GetNoticeAsync(int SessionID)
        {
            return base.Channel.GetNoticeAsync(SessionID);
        }
        
        public object GetNoticeByDate(int SessionID, System.DateTime DateFrom, System.DateTime DateTo)
        {
            return base.Channel.GetNoticeByDate(SessionID, DateFrom, DateTo);
        }
        
        public System.Threading.Tasks.Task<object> GetNoticeByDateAsync(int SessionID, System.DateTime DateFrom, System.DateTime DateTo)
        {
            return base.Channel.GetNoticeByDateAsync(SessionID, DateFrom, DateTo);
        }
        
        public bool SetNotice(int SessionID, string NoticeID)
        {
            return base.Channel.SetNotice(SessionID, NoticeID);
        }
        
        public System.Threading.Tasks.Task<bool> SetNoticeAsync(int SessionID, string NoticeID)
        {
            return base.Channel.SetNoticeAsync(SessionID, NoticeID);
        }
        
        public object GetPageWord(int SessionID, string funcid, string Language, string[] words)
        {
            return base.Channel.GetPageWord(SessionID, funcid, Language, words);
        }
        
        public System.Threading.Tasks.Task<object> GetPageWordAsync(int SessionID, string funcid, string Language, string[] words)
        {
            return base.Channel.GetPageWordAsync(SessionID, funcid, Language, words);
        }
        
        public object GetSessionList(int SessionID)
        {
            return base.Channel.GetSessionList(SessionID);
        }
        
        public System.Threading.Tasks.Task<object> GetSessionListAsync(int SessionID)
        {
            return base.Channel.GetSessionListAsync(SessionID);
        }
        
        public bool DeleteSession(int SessionID)
        {
            return base.Channel.DeleteSession(SessionID);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteSessionAsync(int SessionID)
        {
            return base.Channel.DeleteSessionAsync(SessionID);
        }
        
        public object GetLockList(int SessionID)
        {
            return base.Channel.GetLockList(SessionID);
        }
        
        public System.Threading.Tasks.Task<object> GetLockListAsync(int SessionID)
        {
            return base.Channel.GetLockListAsync(SessionID);
        }
        
        public string GetMsg(int SessionID, string MessageID, string Language)
        {
            return base.Channel.GetMsg(SessionID, MessageID, Language);
        }
        
        public System.Threading.Tasks.Task<string> GetMsgAsync(int SessionID, string MessageID, string Language)
        {
            return base.Channel.GetMsgAsync(SessionID, MessageID, Language);
        }
        
        public object GetListBox(int SessionID, string ListID, string Language)
        {
            return base.Channel.GetListBox(SessionID, ListID, Language);
        }
        
        public System.Threading.Tasks.Task<object> GetListBoxAsync(int SessionID, string ListID, string Language)
        {
            return base.Channel.GetListBoxAsync(SessionID, ListID, Language);
        }
        
        public string[] GetWord(int SessionID, string WordCode, string Language)
        {
            return base.Channel.GetWord(SessionID, WordCode, Language);
        }
        
        public System.Threading.Tasks.Task<string[]> GetWordAsync(int SessionID, string WordCode, string Language)
        {
            return base.Channel.GetWordAsync(SessionID, WordCode, Language);
        }
        
        public object GetPlugInList(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsPlugins)
        {
            return base.Channel.GetPlugInList(SessionID, exstsPlugins);
        }
        
        public System.Threading.Tasks.Task<object> GetPlugInListAsync(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsPlugins)
        {
            return base.Channel.GetPlugInListAsync(SessionID, exstsPlugins);
        }
        
        public object LoadUserFunctions(int SessionID)
        {
            return base.Channel.LoadUserFunctions(SessionID);
        }
        
        public System.Threading.Tasks.Task<object> LoadUserFunctionsAsync(int SessionID)
        {
            return base.Channel.LoadUserFunctionsAsync(SessionID);
        }
        
        public object LoadUserFavored(int SessionID)
        {
            return base.Channel.LoadUserFavored(SessionID);
        }
        
        public System.Threading.Tasks.Task<object> LoadUserFavoredAsync(int SessionID)
        {
            return base.Channel.LoadUserFavoredAsync(SessionID);
        }
        
        public System.DateTime GetServerTime(int SessionID)
        {
            return base.Channel.GetServerTime(SessionID);
        }
        
        public System.Threading.Tasks.Task<System.DateTime> GetServerTimeAsync(int SessionID)
        {
            return base.Channel.GetServerTimeAsync(SessionID);
        }
        
        public object GetData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetData(SessionID, sql, parameter);
        }
        
        public System.Threading.Tasks.Task<object> GetDataAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetDataAsync(SessionID, sql, parameter);
        }
        
        public int GetCount(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetCount(SessionID, sql, filter, parameter);
        }
        
        public System.Threading.Tasks.Task<int> GetCountAsync(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetCountAsync(SessionID, sql, filter, parameter);
        }
        
        public object GetDataByPage(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetDataByPage(SessionID, sql, filter, orderby, page, pagesize, parameter);
        }
        
        public System.Threading.Tasks.Task<object> GetDataByPageAsync(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetDataByPageAsync(SessionID, sql, filter, orderby, page, pagesize, parameter);
        }
        
        public object GetValue(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetValue(SessionID, sql, parameter);
        }
        
        public System.Threading.Tasks.Task<object> GetValueAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetValueAsync(SessionID, sql, parameter);
        }
        
        public int GetIDValue(int SessionID, string tbCode)
        {
            return base.Channel.GetIDValue(SessionID, tbCode);
        }

        public System.Threading.Tasks.Task<int> GetIDValueAsync(int SessionID, string tbCode)
        {
            return base.Channel.GetIDValueAsync(SessionID, tbCode);
        }
        
        public int DoSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.DoSQL(SessionID, sql, parameter);
        }
        
        public System.Threading.Tasks.Task<int> DoSQLAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.DoSQLAsync(SessionID, sql, parameter);
        }
        
        public int UpdateDataTable(int SessionID, string TableName, byte[] dt)
        {
            return base.Channel.UpdateDataTable(SessionID, TableName, dt);
        }
        
        public System.Threading.Tasks.Task<int> UpdateDataTableAsync(int SessionID, string TableName, byte[] dt)
        {
            return base.Channel.UpdateDataTableAsync(SessionID, TableName, dt);
        }
        
        public int UpdateDataSet(int SessionID, string TableName, byte[] dt)
        {
            return base.Channel.UpdateDataSet(SessionID, TableName, dt);
        }
        
        public System.Threading.Tasks.Task<int> UpdateDataSetAsync(int SessionID, string TableName, byte[] dt)
        {
            return base.Channel.UpdateDataSetAsync(SessionID, TableName, dt);
        }

        public bool SaveTableSchema(int SessionID, string TableCode)
        {
            return base.Channel.SaveTableSchema(SessionID, TableCode);
        }
        
        public System.Threading.Tasks.Task<bool> SaveTableSchemaAsync(int SessionID, string TableCode)
        {
            return base.Channel.SaveTableSchemaAsync(SessionID, TableCode);
        }

        public bool SaveTableIndex(int SessionID, string IndexCode)
        {
            return base.Channel.SaveTableIndex(SessionID, IndexCode);
        }
        
        public System.Threading.Tasks.Task<bool> SaveTableIndexAsync(int SessionID, string IndexCode)
        {
            return base.Channel.SaveTableIndexAsync(SessionID, IndexCode);
        }
        
        public bool DropTable(int SessionID, string TableCode)
        {
            return base.Channel.DropTable(SessionID, TableCode);
        }
        
        public System.Threading.Tasks.Task<bool> DropTableAsync(int SessionID, string TableCode)
        {
            return base.Channel.DropTableAsync(SessionID, TableCode);
        }
        
        public bool DropIndex(int SessionID, string IndexCode)
        {
            return base.Channel.DropIndex(SessionID, IndexCode);
        }
        
        public System.Threading.Tasks.Task<bool> DropIndexAsync(int SessionID, string IndexCode)
        {
            return base.Channel.DropIndexAsync(SessionID, IndexCode);
        }
        
        public object GetTableSchema(int SessionID, string TableCode)
        {
            return base.Channel.GetTableSchema(SessionID, TableCode);
        }
        
        public System.Threading.Tasks.Task<object> GetTableSchemaAsync(int SessionID, string TableCode)
        {
            return base.Channel.GetTableSchemaAsync(SessionID, TableCode);
        }

        public bool DBRename(int SessionID, string objName, string NameType, string Name, string NewName)
        {
            return base.Channel.DBRename(SessionID, objName, NameType, Name, NewName);
        }
        
        public System.Threading.Tasks.Task<bool> DBRenameAsync(int SessionID, string objName, string NameType, string Name, string NewName)
        {
            return base.Channel.DBRenameAsync(SessionID, objName, NameType, Name, NewName);
        }

        public string[] GetNextID(int SessionID, string CodeID, System.Collections.Generic.Dictionary<string, object> parameter, int Count, string CustExpression)
        {
            return base.Channel.GetNextID(SessionID, CodeID, parameter, Count, CustExpression);
        }
        
        public System.Threading.Tasks.Task<string[]> GetNextIDAsync(int SessionID, string CodeID, System.Collections.Generic.Dictionary<string, object> parameter, int Count, string CustExpression)
        {
            return base.Channel.GetNextIDAsync(SessionID, CodeID, parameter, Count, CustExpression);
        }
        
        public void BeginUpdate(int SessionID)
        {
            base.Channel.BeginUpdate(SessionID);
        }
        
        public System.Threading.Tasks.Task BeginUpdateAsync(int SessionID)
        {
            return base.Channel.BeginUpdateAsync(SessionID);
        }
        
        public int DoTranSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.DoTranSQL(SessionID, sql, parameter);
        }
        
        public System.Threading.Tasks.Task<int> DoTranSQLAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.DoTranSQLAsync(SessionID, sql, parameter);
        }
        
        public void EndUpdate(int SessionID, bool commit)
        {
            base.Channel.EndUpdate(SessionID, commit);
        }
        
        public System.Threading.Tasks.Task EndUpdateAsync(int SessionID, bool commit)
        {
            return base.Channel.EndUpdateAsync(SessionID, commit);
        }
        
        public object GetTranData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetTranData(SessionID, sql, parameter);
        }
        
        public System.Threading.Tasks.Task<object> GetTranDataAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter)
        {
            return base.Channel.GetTranDataAsync(SessionID, sql, parameter);
        }
        
        public byte[] GetPlugIn(int SessionID, string PlugInName)
        {
            return base.Channel.GetPlugIn(SessionID, PlugInName);
        }
        
        public System.Threading.Tasks.Task<byte[]> GetPlugInAsync(int SessionID, string PlugInName)
        {
            return base.Channel.GetPlugInAsync(SessionID, PlugInName);
        }

        public int TestConn(int SessionID)
        {
            return base.Channel.TestConn(SessionID);
        }
        
        public System.Threading.Tasks.Task<int> TestConnAsync(int SessionID)
        {
            return base.Channel.TestConnAsync(SessionID);
        }
        
        public object GetImages(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsImages)
        {
            return base.Channel.GetImages(SessionID, exstsImages);
        }
        
        public System.Threading.Tasks.Task<object> GetImagesAsync(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsImages)
        {
            return base.Channel.GetImagesAsync(SessionID, exstsImages);
        }
        
        public bool UploadFile(int SessionID, string FileName, string SavePath, byte[] FileData)
        {
            return base.Channel.UploadFile(SessionID, FileName, SavePath, FileData);
        }
        
        public System.Threading.Tasks.Task<bool> UploadFileAsync(int SessionID, string FileName, string SavePath, byte[] FileData)
        {
            return base.Channel.UploadFileAsync(SessionID, FileName, SavePath, FileData);
        }
        
        public byte[] DownloadFile(int SessionID, string Folder, string FileName)
        {
            return base.Channel.DownloadFile(SessionID, Folder, FileName);
        }
        
        public System.Threading.Tasks.Task<byte[]> DownloadFileAsync(int SessionID, string Folder, string FileName)
        {
            return base.Channel.DownloadFileAsync(SessionID, Folder, FileName);
        }
        
        public bool SendMail(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files)
        {
            return base.Channel.SendMail(SessionID, MailServerType, MailServer, Port, isEnableSsl, UserName, Password, MailTos, MailToCCs, MailTitle, MailContent, files);
        }
        
        public System.Threading.Tasks.Task<bool> SendMailAsync(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files)
        {
            return base.Channel.SendMailAsync(SessionID, MailServerType, MailServer, Port, isEnableSsl, UserName, Password, MailTos, MailToCCs, MailTitle, MailContent, files);
        }
        
        public object GetExcelDataBySheet(int SessionID, byte[] FileData, string FileName, string[] Sheets)
        {
            return base.Channel.GetExcelDataBySheet(SessionID, FileData, FileName, Sheets);
        }
        
        public System.Threading.Tasks.Task<object> GetExcelDataBySheetAsync(int SessionID, byte[] FileData, string FileName, string[] Sheets)
        {
            return base.Channel.GetExcelDataBySheetAsync(SessionID, FileData, FileName, Sheets);
        }
        
        public object GetExcelData(int SessionID, byte[] FileData, string FileName)
        {
            return base.Channel.GetExcelData(SessionID, FileData, FileName);
        }
        
        public System.Threading.Tasks.Task<object> GetExcelDataAsync(int SessionID, byte[] FileData, string FileName)
        {
            return base.Channel.GetExcelDataAsync(SessionID, FileData, FileName);
        }
        
        public byte[] DownloadExcel(int SessionID, byte[] DataSetItem)
        {
            return base.Channel.DownloadExcel(SessionID, DataSetItem);
        }
        
        public System.Threading.Tasks.Task<byte[]> DownloadExcelAsync(int SessionID, byte[] DataSetItem)
        {
            return base.Channel.DownloadExcelAsync(SessionID, DataSetItem);
        }
        
        public string DateSetToExcel(int SessionID, byte[] DataSetItem)
        {
            return base.Channel.DateSetToExcel(SessionID, DataSetItem);
        }
        
        public System.Threading.Tasks.Task<string> DateSetToExcelAsync(int SessionID, byte[] DataSetItem)
        {
            return base.Channel.DateSetToExcelAsync(SessionID, DataSetItem);
        }
        
        public byte[] ExportDataTableToExcel(int SessionID, byte[] dt, int pageCount, string fileName)
        {
            return base.Channel.ExportDataTableToExcel(SessionID, dt, pageCount, fileName);
        }
        
        public System.Threading.Tasks.Task<byte[]> ExportDataTableToExcelAsync(int SessionID, byte[] dt, int pageCount, string fileName)
        {
            return base.Channel.ExportDataTableToExcelAsync(SessionID, dt, pageCount, fileName);
        }
        
        public object GetFaceInfo(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, string osCode)
        {
            return base.Channel.GetFaceInfo(ImageData, scfName, dataType, isLogin, isEncrypt, osCode);
        }
        
        public System.Threading.Tasks.Task<object> GetFaceInfoAsync(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, string osCode)
        {
            return base.Channel.GetFaceInfoAsync(ImageData, scfName, dataType, isLogin, isEncrypt, osCode);
        }
        
        public bool SetFaceInfo(int SessionID, byte[] imageData, string name)
        {
            return base.Channel.SetFaceInfo(SessionID, imageData, name);
        }
        
        public System.Threading.Tasks.Task<bool> SetFaceInfoAsync(int SessionID, byte[] imageData, string name)
        {
            return base.Channel.SetFaceInfoAsync(SessionID, imageData, name);
        }
        
        public string[] GetOPCValues(int SessionID, string opcCode, string[] nodename)
        {
            return base.Channel.GetOPCValues(SessionID, opcCode, nodename);
        }
        
        public System.Threading.Tasks.Task<string[]> GetOPCValuesAsync(int SessionID, string opcCode, string[] nodename)
        {
            return base.Channel.GetOPCValuesAsync(SessionID, opcCode, nodename);
        }

        public bool SetOPCValues(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues)
        {
            return base.Channel.SetOPCValues(SessionID, opcUrl, nodeNames, nodeValues);
        }
        
        public System.Threading.Tasks.Task<bool> SetOPCValuesAsync(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues)
        {
            return base.Channel.SetOPCValuesAsync(SessionID, opcUrl, nodeNames, nodeValues);
        }
        
        public string[] GetPrintList(int SessionID)
        {
            return base.Channel.GetPrintList(SessionID);
        }
        
        public System.Threading.Tasks.Task<string[]> GetPrintListAsync(int SessionID)
        {
            return base.Channel.GetPrintListAsync(SessionID);
        }
        
        public bool SendStringToPrinter(int SessionID, string szPrinterName, string szString, string docName)
        {
            return base.Channel.SendStringToPrinter(SessionID, szPrinterName, szString, docName);
        }
        
        public System.Threading.Tasks.Task<bool> SendStringToPrinterAsync(int SessionID, string szPrinterName, string szString, string docName)
        {
            return base.Channel.SendStringToPrinterAsync(SessionID, szPrinterName, szString, docName);
        }
        
        public bool SendFileToPrinter(int SessionID, string szPrinterName, byte[] FileData, string docName)
        {
            return base.Channel.SendFileToPrinter(SessionID, szPrinterName, FileData, docName);
        }
        
        public System.Threading.Tasks.Task<bool> SendFileToPrinterAsync(int SessionID, string szPrinterName, byte[] FileData, string docName)
        {
            return base.Channel.SendFileToPrinterAsync(SessionID, szPrinterName, FileData, docName);
        }
        
        public bool SendReportDataToPrinter(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string szPrinterName)
        {
            return base.Channel.SendReportDataToPrinter(SessionID, ReportID, sql, parameter, szPrinterName);
        }
        
        public System.Threading.Tasks.Task<bool> SendReportDataToPrinterAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string szPrinterName)
        {
            return base.Channel.SendReportDataToPrinterAsync(SessionID, ReportID, sql, parameter, szPrinterName);
        }
        
        public bool SendReportToPrinter(int SessionID, string ReportID, byte[] dt, string szPrinterName)
        {
            return base.Channel.SendReportToPrinter(SessionID, ReportID, dt, szPrinterName);
        }
        
        public System.Threading.Tasks.Task<bool> SendReportToPrinterAsync(int SessionID, string ReportID, byte[] dt, string szPrinterName)
        {
            return base.Channel.SendReportToPrinterAsync(SessionID, ReportID, dt, szPrinterName);
        }
        
        public byte[][] GetFileByReportData(int SessionID, string ReportID, byte[] dt, int fileType, int dpi)
        {
            return base.Channel.GetFileByReportData(SessionID, ReportID, dt, fileType, dpi);
        }
        
        public System.Threading.Tasks.Task<byte[][]> GetFileByReportDataAsync(int SessionID, string ReportID, byte[] dt, int fileType, int dpi)
        {
            return base.Channel.GetFileByReportDataAsync(SessionID, ReportID, dt, fileType, dpi);
        }

        public byte[][] GetFileByReport(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi)
        {
            return base.Channel.GetFileByReport(SessionID, ReportID, sql, parameter, fileType, dpi);
        }
        
        public System.Threading.Tasks.Task<byte[][]> GetFileByReportAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi)
        {
            return base.Channel.GetFileByReportAsync(SessionID, ReportID, sql, parameter, fileType, dpi);
        }
        
        public byte[][] GetFileByReportCMD(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code)
        {
            return base.Channel.GetFileByReportCMD(SessionID, ReportID, sql, parameter, cmdType, dpi, Code);
        }
        
        public System.Threading.Tasks.Task<byte[][]> GetFileByReportCMDAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code)
        {
            return base.Channel.GetFileByReportCMDAsync(SessionID, ReportID, sql, parameter, cmdType, dpi, Code);
        }
        
        public string SendSMS(int SessionID, string SignName, string TemplateCode, string phoneMobile, string TemplateParam)
        {
            return base.Channel.SendSMS(SessionID, SignName, TemplateCode, phoneMobile, TemplateParam);
        }
    }
}
