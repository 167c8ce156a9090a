namespace JALRANO.Core {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="JALRANOService.IMUYAService")]
    public interface IMUYAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetProfiles", ReplyAction="http://tempuri.org/IMUYAService/GetProfilesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetProfilesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetProfiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLanguage", ReplyAction="http://tempuri.org/IMUYAService/GetLanguageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetLanguageFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetLanguage();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogin", ReplyAction="http://tempuri.org/IMUYAService/UserLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UserLoginFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object UserLogin(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, int platform);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogoff", ReplyAction="http://tempuri.org/IMUYAService/UserLogoffResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UserLogoffFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void UserLogoff(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/AppendLog", ReplyAction="http://tempuri.org/IMUYAService/AppendLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/AppendLogFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void AppendLog(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string Remark);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangePassword", ReplyAction="http://tempuri.org/IMUYAService/ChangePasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ChangePasswordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool ChangePassword(int SessionID, string OldPwd, string NewPwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LockRecord", ReplyAction="http://tempuri.org/IMUYAService/LockRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/LockRecordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool LockRecord(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UnlockRecord", ReplyAction="http://tempuri.org/IMUYAService/UnlockRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UnlockRecordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool UnlockRecord(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNotice", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNoticeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetNotice(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNoticeByDate", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeByDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNoticeByDateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetNoticeByDate(int SessionID, System.DateTime DateFrom, System.DateTime DateTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetSessionList", ReplyAction="http://tempuri.org/IMUYAService/GetSessionListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetSessionListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetSessionList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DeleteSession", ReplyAction="http://tempuri.org/IMUYAService/DeleteSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DeleteSessionFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool DeleteSession(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLockList", ReplyAction="http://tempuri.org/IMUYAService/GetLockListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetLockListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetLockList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetMsg", ReplyAction="http://tempuri.org/IMUYAService/GetMsgResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetMsgFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string GetMsg(int SessionID, string MessageID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetListBox", ReplyAction="http://tempuri.org/IMUYAService/GetListBoxResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetListBoxFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetListBox(int SessionID, string ListID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugInList", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPlugInListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetPlugInList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LoadUserFunctions", ReplyAction="http://tempuri.org/IMUYAService/LoadUserFunctionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/LoadUserFunctionsFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object LoadUserFunctions(int SessionID, int FuncType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetServerTime", ReplyAction="http://tempuri.org/IMUYAService/GetServerTimeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetServerTimeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        System.DateTime GetServerTime();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetServerTimeByDB", ReplyAction="http://tempuri.org/IMUYAService/GetServerTimeByDBResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetServerTimeByDBFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        System.DateTime GetServerTimeByDB(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetData", ReplyAction="http://tempuri.org/IMUYAService/GetDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetDataCount", ReplyAction="http://tempuri.org/IMUYAService/GetDataCountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetDataCountFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int GetDataCount(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPageData", ReplyAction="http://tempuri.org/IMUYAService/GetPageDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPageDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetPageData(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetValue", ReplyAction="http://tempuri.org/IMUYAService/GetValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetValueFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetValue(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoSQL", ReplyAction="http://tempuri.org/IMUYAService/DoSQLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DoSQLFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int DoSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/BulkInsert", ReplyAction="http://tempuri.org/IMUYAService/BulkInsertResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/BulkInsertFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void BulkInsert(int SessionID, string TableName, byte[] dsByte);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataTable", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UpdateDataTableFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int UpdateDataTable(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataSet", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UpdateDataSetFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int UpdateDataSet(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTableSchema", ReplyAction="http://tempuri.org/IMUYAService/GetTableSchemaResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetTableSchemaFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetTableSchema(int SessionID, string EntityCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNextID", ReplyAction="http://tempuri.org/IMUYAService/GetNextIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNextIDFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int GetNextID(int SessionID, string idnum, string seed, int count);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/BeginUpdate", ReplyAction="http://tempuri.org/IMUYAService/BeginUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/BeginUpdateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void BeginUpdate(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoTranSQL", ReplyAction="http://tempuri.org/IMUYAService/DoTranSQLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DoTranSQLFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int DoTranSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/EndUpdate", ReplyAction="http://tempuri.org/IMUYAService/EndUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/EndUpdateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void EndUpdate(int SessionID, bool commit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTranData", ReplyAction="http://tempuri.org/IMUYAService/GetTranDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetTranDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetTranData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UploadPlugIn", ReplyAction="http://tempuri.org/IMUYAService/UploadPlugInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UploadPlugInFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool UploadPlugIn(int SessionID, string PlugInName, byte[] PlugInData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugIn", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPlugInFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] GetPlugIn(int SessionID, string PlugInName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/TestConn", ReplyAction="http://tempuri.org/IMUYAService/TestConnResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/TestConnFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool TestConn(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UploadFile", ReplyAction="http://tempuri.org/IMUYAService/UploadFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UploadFileFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool UploadFile(int SessionID, string FileName, string SavePath, byte[] FileData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadFile", ReplyAction="http://tempuri.org/IMUYAService/DownloadFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DownloadFileFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] DownloadFile(int SessionID, string Folder, string FileName, bool IsPhysicalPath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendMail", ReplyAction="http://tempuri.org/IMUYAService/SendMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendMailFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendMail(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelDataBySheet", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataBySheetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetExcelDataBySheetFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetExcelDataBySheet(int SessionID, byte[] FileData, string FileName, string[] Sheets);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelData", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetExcelDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetExcelData(int SessionID, byte[] FileData, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadExcel", ReplyAction="http://tempuri.org/IMUYAService/DownloadExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DownloadExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] DownloadExcel(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DateSetToExcel", ReplyAction="http://tempuri.org/IMUYAService/DateSetToExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DateSetToExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string DateSetToExcel(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPrintList", ReplyAction="http://tempuri.org/IMUYAService/GetPrintListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPrintListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetPrintList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendStringToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendStringToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendStringToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendStringToPrinter(int SessionID, string szPrinterName, string szString, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendFileToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendFileToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendFileToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendFileToPrinter(int SessionID, string szPrinterName, byte[] FileData, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ExportDataTableToExcel", ReplyAction="http://tempuri.org/IMUYAService/ExportDataTableToExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ExportDataTableToExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] ExportDataTableToExcel(int SessionID, byte[] dt, int pageCount, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportData", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReportData(int SessionID, string ReportID, byte[] dt, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReport", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReport(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportCMD", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportCMDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportCMDFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReportCMD(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/GetFaceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFaceInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object GetFaceInfo(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, int platform);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/SetFaceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetFaceInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetFaceInfo(int SessionID, byte[] imageData, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/GetOPCValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetOPCValuesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetOPCValues(int SessionID, string opcCode, string[] nodename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/SetOPCValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetOPCValuesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetOPCValues(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ReadCoils", ReplyAction="http://tempuri.org/IMUYAService/ReadCoilsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ReadCoilsFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool[] ReadCoils(int SessionID, string ipAddress, int port, int startingAddress, int quantity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ReadDiscreteInputs", ReplyAction="http://tempuri.org/IMUYAService/ReadDiscreteInputsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ReadDiscreteInputsFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool[] ReadDiscreteInputs(int SessionID, string ipAddress, int port, int startingAddress, int quantity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ReadHoldingRegisters", ReplyAction="http://tempuri.org/IMUYAService/ReadHoldingRegistersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ReadHoldingRegistersFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int[] ReadHoldingRegisters(int SessionID, string ipAddress, int port, int startingAddress, int quantity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ReadInputRegisters", ReplyAction="http://tempuri.org/IMUYAService/ReadInputRegistersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ReadInputRegistersFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int[] ReadInputRegisters(int SessionID, string ipAddress, int port, int startingAddress, int quantity);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/WriteSingleCoil", ReplyAction="http://tempuri.org/IMUYAService/WriteSingleCoilResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/WriteSingleCoilFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool WriteSingleCoil(int SessionID, string ipAddress, int port, int startingAddress, bool value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/WriteSingleRegister", ReplyAction="http://tempuri.org/IMUYAService/WriteSingleRegisterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/WriteSingleRegisterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool WriteSingleRegister(int SessionID, string ipAddress, int port, int startingAddress, int value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/WriteMultipleCoils", ReplyAction="http://tempuri.org/IMUYAService/WriteMultipleCoilsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/WriteMultipleCoilsFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool WriteMultipleCoils(int SessionID, string ipAddress, int port, int startingAddress, bool[] value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/WriteMultipleRegisters", ReplyAction="http://tempuri.org/IMUYAService/WriteMultipleRegistersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/WriteMultipleRegistersFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool WriteMultipleRegisters(int SessionID, string ipAddress, int port, int startingAddress, int[] value);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendSMS", ReplyAction="http://tempuri.org/IMUYAService/SendSMSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendSMSFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string SendSMS(int SessionID, string SignName, string TemplateCode, string phoneMobile, string TemplateParam);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/CreateSession", ReplyAction="http://tempuri.org/IMUYAService/CreateSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/CreateSessionFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(bool[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(int[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        object CreateSession(int CurrSessionID, string scfName, int dataType, bool isEncrypt, int sessionid, int platform);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/TestConnServer", ReplyAction="http://tempuri.org/IMUYAService/TestConnServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/TestConnServerFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool TestConnServer(string scfName, byte[] dtByte);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/CreateConnServer", ReplyAction="http://tempuri.org/IMUYAService/CreateConnServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/CreateConnServerFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool CreateConnServer(int SessionID, string scfName, byte[] dtByte);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetCompanyInfo", ReplyAction="http://tempuri.org/IMUYAService/GetCompanyInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetCompanyInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetCompanyInfo(int SessionID);
    }
}
