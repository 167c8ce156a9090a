namespace JALRANO.Core {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class JALRANOServiceClient : System.ServiceModel.ClientBase<JALRANO.Core.IMUYAService>, JALRANO.Core.IMUYAService {
        
        public JALRANOServiceClient() {
        }
        
        public JALRANOServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public JALRANOServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public JALRANOServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public JALRANOServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string[] GetProfiles() {
            return base.Channel.GetProfiles();
        }
        
        public string[] GetLanguage() {
            return base.Channel.GetLanguage();
        }
        
        public object UserLogin(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, int platform) {
            return base.Channel.UserLogin(userID, password, certvalue, check, scfName, dataType, isEncrypt, sessionid, platform);
        }
        
        public void UserLogoff(int SessionID) {
            base.Channel.UserLogoff(SessionID);
        }
        
        public void AppendLog(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string Remark) {
            base.Channel.AppendLog(SessionID, UserID, LogScource, LogType, LogMsg, Remark);
        }
        
        public bool ChangePassword(int SessionID, string OldPwd, string NewPwd) {
            return base.Channel.ChangePassword(SessionID, OldPwd, NewPwd);
        }
        
        public bool LockRecord(int SessionID, string EntityID, string RecordID) {
            return base.Channel.LockRecord(SessionID, EntityID, RecordID);
        }
        
        public bool UnlockRecord(int SessionID, string EntityID, string RecordID) {
            return base.Channel.UnlockRecord(SessionID, EntityID, RecordID);
        }
        
        public object GetNotice(int SessionID) {
            return base.Channel.GetNotice(SessionID);
        }
        
        public object GetNoticeByDate(int SessionID, System.DateTime DateFrom, System.DateTime DateTo) {
            return base.Channel.GetNoticeByDate(SessionID, DateFrom, DateTo);
        }
        
        public object GetSessionList(int SessionID) {
            return base.Channel.GetSessionList(SessionID);
        }
        
        public bool DeleteSession(int SessionID) {
            return base.Channel.DeleteSession(SessionID);
        }
        
        public object GetLockList(int SessionID) {
            return base.Channel.GetLockList(SessionID);
        }
        
        public string GetMsg(int SessionID, string MessageID, string Language) {
            return base.Channel.GetMsg(SessionID, MessageID, Language);
        }
        
        public object GetListBox(int SessionID, string ListID, string Language) {
            return base.Channel.GetListBox(SessionID, ListID, Language);
        }
        
        public object GetPlugInList(int SessionID) {
            return base.Channel.GetPlugInList(SessionID);
        }
        
        public object LoadUserFunctions(int SessionID, int FuncType) {
            return base.Channel.LoadUserFunctions(SessionID, FuncType);
        }
        
        public System.DateTime GetServerTime() {
            return base.Channel.GetServerTime();
        }
        
        public System.DateTime GetServerTimeByDB(int SessionID) {
            return base.Channel.GetServerTimeByDB(SessionID);
        }
        
        public object GetData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.GetData(SessionID, sql, parameter);
        }
        
        public int GetDataCount(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.GetDataCount(SessionID, sql, filter, parameter);
        }
        
        public object GetPageData(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.GetPageData(SessionID, sql, filter, orderby, page, pagesize, parameter);
        }
        
        public object GetValue(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.GetValue(SessionID, sql, parameter);
        }
        
        public int DoSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.DoSQL(SessionID, sql, parameter);
        }
        
        public void BulkInsert(int SessionID, string TableName, byte[] dsByte) {
            base.Channel.BulkInsert(SessionID, TableName, dsByte);
        }
        
        public int UpdateDataTable(int SessionID, string TableName, byte[] dt) {
            return base.Channel.UpdateDataTable(SessionID, TableName, dt);
        }
        
        public int UpdateDataSet(int SessionID, string TableName, byte[] dt) {
            return base.Channel.UpdateDataSet(SessionID, TableName, dt);
        }
        
        public object GetTableSchema(int SessionID, string EntityCode) {
            return base.Channel.GetTableSchema(SessionID, EntityCode);
        }
        
        public int GetNextID(int SessionID, string idnum, string seed, int count) {
            return base.Channel.GetNextID(SessionID, idnum, seed, count);
        }
        
        public void BeginUpdate(int SessionID) {
            base.Channel.BeginUpdate(SessionID);
        }
        
        public int DoTranSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.DoTranSQL(SessionID, sql, parameter);
        }
        
        public void EndUpdate(int SessionID, bool commit) {
            base.Channel.EndUpdate(SessionID, commit);
        }
        
        public object GetTranData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter) {
            return base.Channel.GetTranData(SessionID, sql, parameter);
        }
        
        public bool UploadPlugIn(int SessionID, string PlugInName, byte[] PlugInData) {
            return base.Channel.UploadPlugIn(SessionID, PlugInName, PlugInData);
        }
        
        public byte[] GetPlugIn(int SessionID, string PlugInName) {
            return base.Channel.GetPlugIn(SessionID, PlugInName);
        }
        
        public bool TestConn(int SessionID) {
            return base.Channel.TestConn(SessionID);
        }
        
        public bool UploadFile(int SessionID, string FileName, string SavePath, byte[] FileData) {
            return base.Channel.UploadFile(SessionID, FileName, SavePath, FileData);
        }
        
        public byte[] DownloadFile(int SessionID, string Folder, string FileName, bool IsPhysicalPath) {
            return base.Channel.DownloadFile(SessionID, Folder, FileName, IsPhysicalPath);
        }
        
        public bool SendMail(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files) {
            return base.Channel.SendMail(SessionID, MailServerType, MailServer, Port, isEnableSsl, UserName, Password, MailTos, MailToCCs, MailTitle, MailContent, files);
        }
        
        public object GetExcelDataBySheet(int SessionID, byte[] FileData, string FileName, string[] Sheets) {
            return base.Channel.GetExcelDataBySheet(SessionID, FileData, FileName, Sheets);
        }
        
        public object GetExcelData(int SessionID, byte[] FileData, string FileName) {
            return base.Channel.GetExcelData(SessionID, FileData, FileName);
        }
        
        public byte[] DownloadExcel(int SessionID, byte[] DataSetItem) {
            return base.Channel.DownloadExcel(SessionID, DataSetItem);
        }
        
        public string DateSetToExcel(int SessionID, byte[] DataSetItem) {
            return base.Channel.DateSetToExcel(SessionID, DataSetItem);
        }
        
        public string[] GetPrintList(int SessionID) {
            return base.Channel.GetPrintList(SessionID);
        }
        
        public bool SendStringToPrinter(int SessionID, string szPrinterName, string szString, string docName) {
            return base.Channel.SendStringToPrinter(SessionID, szPrinterName, szString, docName);
        }
        
        public bool SendFileToPrinter(int SessionID, string szPrinterName, byte[] FileData, string docName) {
            return base.Channel.SendFileToPrinter(SessionID, szPrinterName, FileData, docName);
        }
        
        public byte[] ExportDataTableToExcel(int SessionID, byte[] dt, int pageCount, string fileName) {
            return base.Channel.ExportDataTableToExcel(SessionID, dt, pageCount, fileName);
        }
        
        public byte[][] GetFileByReportData(int SessionID, string ReportID, byte[] dt, int fileType, int dpi) {
            return base.Channel.GetFileByReportData(SessionID, ReportID, dt, fileType, dpi);
        }
        
        public byte[][] GetFileByReport(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi) {
            return base.Channel.GetFileByReport(SessionID, ReportID, sql, parameter, fileType, dpi);
        }
        
        public byte[][] GetFileByReportCMD(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code) {
            return base.Channel.GetFileByReportCMD(SessionID, ReportID, sql, parameter, cmdType, dpi, Code);
        }
        
        public object GetFaceInfo(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, int platform) {
            return base.Channel.GetFaceInfo(ImageData, scfName, dataType, isLogin, isEncrypt, platform);
        }
        
        public bool SetFaceInfo(int SessionID, byte[] imageData, string name) {
            return base.Channel.SetFaceInfo(SessionID, imageData, name);
        }
        
        public string[] GetOPCValues(int SessionID, string opcCode, string[] nodename) {
            return base.Channel.GetOPCValues(SessionID, opcCode, nodename);
        }
        
        public bool SetOPCValues(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues) {
            return base.Channel.SetOPCValues(SessionID, opcUrl, nodeNames, nodeValues);
        }
        
        public bool[] ReadCoils(int SessionID, string ipAddress, int port, int startingAddress, int quantity) {
            return base.Channel.ReadCoils(SessionID, ipAddress, port, startingAddress, quantity);
        }
        
        public bool[] ReadDiscreteInputs(int SessionID, string ipAddress, int port, int startingAddress, int quantity) {
            return base.Channel.ReadDiscreteInputs(SessionID, ipAddress, port, startingAddress, quantity);
        }
        
        public int[] ReadHoldingRegisters(int SessionID, string ipAddress, int port, int startingAddress, int quantity) {
            return base.Channel.ReadHoldingRegisters(SessionID, ipAddress, port, startingAddress, quantity);
        }
        
        public int[] ReadInputRegisters(int SessionID, string ipAddress, int port, int startingAddress, int quantity) {
            return base.Channel.ReadInputRegisters(SessionID, ipAddress, port, startingAddress, quantity);
        }
        
        public bool WriteSingleCoil(int SessionID, string ipAddress, int port, int startingAddress, bool value) {
            return base.Channel.WriteSingleCoil(SessionID, ipAddress, port, startingAddress, value);
        }
        
        public bool WriteSingleRegister(int SessionID, string ipAddress, int port, int startingAddress, int value) {
            return base.Channel.WriteSingleRegister(SessionID, ipAddress, port, startingAddress, value);
        }
        
        public bool WriteMultipleCoils(int SessionID, string ipAddress, int port, int startingAddress, bool[] value) {
            return base.Channel.WriteMultipleCoils(SessionID, ipAddress, port, startingAddress, value);
        }
        
        public bool WriteMultipleRegisters(int SessionID, string ipAddress, int port, int startingAddress, int[] value) {
            return base.Channel.WriteMultipleRegisters(SessionID, ipAddress, port, startingAddress, value);
        }
        
        public string SendSMS(int SessionID, string SignName, string TemplateCode, string phoneMobile, string TemplateParam) {
            return base.Channel.SendSMS(SessionID, SignName, TemplateCode, phoneMobile, TemplateParam);
        }
        
        public object CreateSession(int CurrSessionID, string scfName, int dataType, bool isEncrypt, int sessionid, int platform) {
            return base.Channel.CreateSession(CurrSessionID, scfName, dataType, isEncrypt, sessionid, platform);
        }
        
        public bool TestConnServer(string scfName, byte[] dtByte) {
            return base.Channel.TestConnServer(scfName, dtByte);
        }
        
        public bool CreateConnServer(int SessionID, string scfName, byte[] dtByte) {
            return base.Channel.CreateConnServer(SessionID, scfName, dtByte);
        }
        
        public string[] GetCompanyInfo(int SessionID) {
            return base.Channel.GetCompanyInfo(SessionID);
        }
    }
}
