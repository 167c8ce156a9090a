using JALRANO.Core;
namespace JALRANO.API.JALRANOService {
    
    
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="JALRANOService.IMUYAService")]
    public interface IMUYAService {
    
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetProfiles", ReplyAction="http://tempuri.org/IMUYAService/GetProfilesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetProfilesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetProfiles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetProfiles", ReplyAction="http://tempuri.org/IMUYAService/GetProfilesResponse")]
        System.Threading.Tasks.Task<string[]> GetProfilesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLanguage", ReplyAction="http://tempuri.org/IMUYAService/GetLanguageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetLanguageFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetLanguage(string scfName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLanguage", ReplyAction="http://tempuri.org/IMUYAService/GetLanguageResponse")]
        System.Threading.Tasks.Task<string[]> GetLanguageAsync(string scfName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangeDomain", ReplyAction="http://tempuri.org/IMUYAService/ChangeDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ChangeDomainFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool ChangeDomain(int sessionID, string domainCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangeDomain", ReplyAction="http://tempuri.org/IMUYAService/ChangeDomainResponse")]
        System.Threading.Tasks.Task<bool> ChangeDomainAsync(int sessionID, string domainCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangeUserGroup", ReplyAction="http://tempuri.org/IMUYAService/ChangeUserGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ChangeUserGroupFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool ChangeUserGroup(int sessionID, string CompanyID, string SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangeUserGroup", ReplyAction="http://tempuri.org/IMUYAService/ChangeUserGroupResponse")]
        System.Threading.Tasks.Task<bool> ChangeUserGroupAsync(int sessionID, string CompanyID, string SiteID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogin", ReplyAction="http://tempuri.org/IMUYAService/UserLoginResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UserLoginFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object UserLogin(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, string osCode, string domainCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogin", ReplyAction="http://tempuri.org/IMUYAService/UserLoginResponse")]
        System.Threading.Tasks.Task<object> UserLoginAsync(string userID, string password, string certvalue, string check, string scfName, int dataType, bool isEncrypt, int sessionid, string osCode, string domainCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ObjectAuthorize", ReplyAction="http://tempuri.org/IMUYAService/ObjectAuthorizeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ObjectAuthorizeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool ObjectAuthorize(int SessionID, string funcID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ObjectAuthorize", ReplyAction="http://tempuri.org/IMUYAService/ObjectAuthorizeResponse")]
        System.Threading.Tasks.Task<bool> ObjectAuthorizeAsync(int SessionID, string funcID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetMenuWord", ReplyAction="http://tempuri.org/IMUYAService/GetMenuWordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetMenuWordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetMenuWord(int SessionID, string langID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetMenuWord", ReplyAction="http://tempuri.org/IMUYAService/GetMenuWordResponse")]
        System.Threading.Tasks.Task<object> GetMenuWordAsync(int SessionID, string langID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogoff", ReplyAction="http://tempuri.org/IMUYAService/UserLogoffResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UserLogoffFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void UserLogoff(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UserLogoff", ReplyAction="http://tempuri.org/IMUYAService/UserLogoffResponse")]
        System.Threading.Tasks.Task UserLogoffAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetUserDomain", ReplyAction="http://tempuri.org/IMUYAService/GetUserDomainResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetUserDomainFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetUserDomain(string scfName, string userCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetUserDomain", ReplyAction="http://tempuri.org/IMUYAService/GetUserDomainResponse")]
        System.Threading.Tasks.Task<string[]> GetUserDomainAsync(string scfName, string userCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetUserGroupInfo", ReplyAction="http://tempuri.org/IMUYAService/GetUserGroupInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetUserGroupInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetUserGroupInfo(int SessionID, string userCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetUserGroupInfo", ReplyAction="http://tempuri.org/IMUYAService/GetUserGroupInfoResponse")]
        System.Threading.Tasks.Task<object> GetUserGroupInfoAsync(int SessionID, string userCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/AppendLog", ReplyAction="http://tempuri.org/IMUYAService/AppendLogResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/AppendLogFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void AppendLog(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string logText, string Remark);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/AppendLog", ReplyAction="http://tempuri.org/IMUYAService/AppendLogResponse")]
        System.Threading.Tasks.Task AppendLogAsync(int SessionID, string UserID, string LogScource, int LogType, string LogMsg, string logText, string Remark);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangePassword", ReplyAction="http://tempuri.org/IMUYAService/ChangePasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ChangePasswordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool ChangePassword(int SessionID, string OldPwd, string NewPwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ChangePassword", ReplyAction="http://tempuri.org/IMUYAService/ChangePasswordResponse")]
        System.Threading.Tasks.Task<bool> ChangePasswordAsync(int SessionID, string OldPwd, string NewPwd);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetSetting", ReplyAction="http://tempuri.org/IMUYAService/GetSettingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetSettingFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string GetSetting(int SessionID, string SetCode, bool isUser, string UserIDOrObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetSetting", ReplyAction="http://tempuri.org/IMUYAService/GetSettingResponse")]
        System.Threading.Tasks.Task<string> GetSettingAsync(int SessionID, string SetCode, bool isUser, string UserIDOrObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetSetting", ReplyAction="http://tempuri.org/IMUYAService/SetSettingResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetSettingFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetSetting(int SessionID, string SetCode, string SetValue, bool isUser, string UserIDOrObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetSetting", ReplyAction="http://tempuri.org/IMUYAService/SetSettingResponse")]
        System.Threading.Tasks.Task<bool> SetSettingAsync(int SessionID, string SetCode, string SetValue, bool isUser, string UserIDOrObjectID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LockRecord", ReplyAction="http://tempuri.org/IMUYAService/LockRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/LockRecordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] LockRecord(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LockRecord", ReplyAction="http://tempuri.org/IMUYAService/LockRecordResponse")]
        System.Threading.Tasks.Task<string[]> LockRecordAsync(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UnlockRecord", ReplyAction="http://tempuri.org/IMUYAService/UnlockRecordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UnlockRecordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool UnlockRecord(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UnlockRecord", ReplyAction="http://tempuri.org/IMUYAService/UnlockRecordResponse")]
        System.Threading.Tasks.Task<bool> UnlockRecordAsync(int SessionID, string EntityID, string RecordID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNotice", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNoticeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetNotice(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNotice", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeResponse")]
        System.Threading.Tasks.Task<object> GetNoticeAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNoticeByDate", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeByDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNoticeByDateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetNoticeByDate(int SessionID, System.DateTime DateFrom, System.DateTime DateTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNoticeByDate", ReplyAction="http://tempuri.org/IMUYAService/GetNoticeByDateResponse")]
        System.Threading.Tasks.Task<object> GetNoticeByDateAsync(int SessionID, System.DateTime DateFrom, System.DateTime DateTo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetNotice", ReplyAction="http://tempuri.org/IMUYAService/SetNoticeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetNoticeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetNotice(int SessionID, string NoticeID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetNotice", ReplyAction="http://tempuri.org/IMUYAService/SetNoticeResponse")]
        System.Threading.Tasks.Task<bool> SetNoticeAsync(int SessionID, string NoticeID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPageWord", ReplyAction="http://tempuri.org/IMUYAService/GetPageWordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPageWordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetPageWord(int SessionID, string funcid, string Language, string[] words);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPageWord", ReplyAction="http://tempuri.org/IMUYAService/GetPageWordResponse")]
        System.Threading.Tasks.Task<object> GetPageWordAsync(int SessionID, string funcid, string Language, string[] words);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetSessionList", ReplyAction="http://tempuri.org/IMUYAService/GetSessionListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetSessionListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetSessionList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetSessionList", ReplyAction="http://tempuri.org/IMUYAService/GetSessionListResponse")]
        System.Threading.Tasks.Task<object> GetSessionListAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DeleteSession", ReplyAction="http://tempuri.org/IMUYAService/DeleteSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DeleteSessionFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool DeleteSession(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DeleteSession", ReplyAction="http://tempuri.org/IMUYAService/DeleteSessionResponse")]
        System.Threading.Tasks.Task<bool> DeleteSessionAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLockList", ReplyAction="http://tempuri.org/IMUYAService/GetLockListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetLockListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetLockList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetLockList", ReplyAction="http://tempuri.org/IMUYAService/GetLockListResponse")]
        System.Threading.Tasks.Task<object> GetLockListAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetMsg", ReplyAction="http://tempuri.org/IMUYAService/GetMsgResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetMsgFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string GetMsg(int SessionID, string MessageID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetMsg", ReplyAction="http://tempuri.org/IMUYAService/GetMsgResponse")]
        System.Threading.Tasks.Task<string> GetMsgAsync(int SessionID, string MessageID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetListBox", ReplyAction="http://tempuri.org/IMUYAService/GetListBoxResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetListBoxFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetListBox(int SessionID, string ListID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetListBox", ReplyAction="http://tempuri.org/IMUYAService/GetListBoxResponse")]
        System.Threading.Tasks.Task<object> GetListBoxAsync(int SessionID, string ListID, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetWord", ReplyAction="http://tempuri.org/IMUYAService/GetWordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetWordFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetWord(int SessionID, string WordCode, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetWord", ReplyAction="http://tempuri.org/IMUYAService/GetWordResponse")]
        System.Threading.Tasks.Task<string[]> GetWordAsync(int SessionID, string WordCode, string Language);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugInList", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPlugInListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetPlugInList(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsPlugins);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugInList", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInListResponse")]
        System.Threading.Tasks.Task<object> GetPlugInListAsync(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsPlugins);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LoadUserFunctions", ReplyAction="http://tempuri.org/IMUYAService/LoadUserFunctionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/LoadUserFunctionsFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object LoadUserFunctions(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LoadUserFunctions", ReplyAction="http://tempuri.org/IMUYAService/LoadUserFunctionsResponse")]
        System.Threading.Tasks.Task<object> LoadUserFunctionsAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LoadUserFavored", ReplyAction="http://tempuri.org/IMUYAService/LoadUserFavoredResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/LoadUserFavoredFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object LoadUserFavored(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/LoadUserFavored", ReplyAction="http://tempuri.org/IMUYAService/LoadUserFavoredResponse")]
        System.Threading.Tasks.Task<object> LoadUserFavoredAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetServerTime", ReplyAction="http://tempuri.org/IMUYAService/GetServerTimeResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetServerTimeFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        System.DateTime GetServerTime(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetServerTime", ReplyAction="http://tempuri.org/IMUYAService/GetServerTimeResponse")]
        System.Threading.Tasks.Task<System.DateTime> GetServerTimeAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetData", ReplyAction="http://tempuri.org/IMUYAService/GetDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetData", ReplyAction="http://tempuri.org/IMUYAService/GetDataResponse")]
        System.Threading.Tasks.Task<object> GetDataAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetCount", ReplyAction="http://tempuri.org/IMUYAService/GetCountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetCountFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int GetCount(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetCount", ReplyAction="http://tempuri.org/IMUYAService/GetCountResponse")]
        System.Threading.Tasks.Task<int> GetCountAsync(int SessionID, string sql, string filter, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetDataByPage", ReplyAction="http://tempuri.org/IMUYAService/GetDataByPageResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetDataByPageFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetDataByPage(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetDataByPage", ReplyAction="http://tempuri.org/IMUYAService/GetDataByPageResponse")]
        System.Threading.Tasks.Task<object> GetDataByPageAsync(int SessionID, string sql, string filter, string orderby, int page, int pagesize, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetValue", ReplyAction="http://tempuri.org/IMUYAService/GetValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetValueFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetValue(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetValue", ReplyAction="http://tempuri.org/IMUYAService/GetValueResponse")]
        System.Threading.Tasks.Task<object> GetValueAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetIDValue", ReplyAction="http://tempuri.org/IMUYAService/GetIDValueResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetIDValueFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int GetIDValue(int SessionID, string tbCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetIDValue", ReplyAction="http://tempuri.org/IMUYAService/GetIDValueResponse")]
        System.Threading.Tasks.Task<int> GetIDValueAsync(int SessionID, string tbCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoSQL", ReplyAction="http://tempuri.org/IMUYAService/DoSQLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DoSQLFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int DoSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoSQL", ReplyAction="http://tempuri.org/IMUYAService/DoSQLResponse")]
        System.Threading.Tasks.Task<int> DoSQLAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataTable", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UpdateDataTableFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int UpdateDataTable(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataTable", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataTableResponse")]
        System.Threading.Tasks.Task<int> UpdateDataTableAsync(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataSet", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataSetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UpdateDataSetFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int UpdateDataSet(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UpdateDataSet", ReplyAction="http://tempuri.org/IMUYAService/UpdateDataSetResponse")]
        System.Threading.Tasks.Task<int> UpdateDataSetAsync(int SessionID, string TableName, byte[] dt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SaveTableSchema", ReplyAction="http://tempuri.org/IMUYAService/SaveTableSchemaResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SaveTableSchemaFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SaveTableSchema(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SaveTableSchema", ReplyAction="http://tempuri.org/IMUYAService/SaveTableSchemaResponse")]
        System.Threading.Tasks.Task<bool> SaveTableSchemaAsync(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SaveTableIndex", ReplyAction="http://tempuri.org/IMUYAService/SaveTableIndexResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SaveTableIndexFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SaveTableIndex(int SessionID, string IndexCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SaveTableIndex", ReplyAction="http://tempuri.org/IMUYAService/SaveTableIndexResponse")]
        System.Threading.Tasks.Task<bool> SaveTableIndexAsync(int SessionID, string IndexCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DropTable", ReplyAction="http://tempuri.org/IMUYAService/DropTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DropTableFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool DropTable(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DropTable", ReplyAction="http://tempuri.org/IMUYAService/DropTableResponse")]
        System.Threading.Tasks.Task<bool> DropTableAsync(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DropIndex", ReplyAction="http://tempuri.org/IMUYAService/DropIndexResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DropIndexFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool DropIndex(int SessionID, string IndexCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DropIndex", ReplyAction="http://tempuri.org/IMUYAService/DropIndexResponse")]
        System.Threading.Tasks.Task<bool> DropIndexAsync(int SessionID, string IndexCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTableSchema", ReplyAction="http://tempuri.org/IMUYAService/GetTableSchemaResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetTableSchemaFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetTableSchema(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTableSchema", ReplyAction="http://tempuri.org/IMUYAService/GetTableSchemaResponse")]
        System.Threading.Tasks.Task<object> GetTableSchemaAsync(int SessionID, string TableCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DBRename", ReplyAction="http://tempuri.org/IMUYAService/DBRenameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DBRenameFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool DBRename(int SessionID, string objName, string NameType, string Name, string NewName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DBRename", ReplyAction="http://tempuri.org/IMUYAService/DBRenameResponse")]
        System.Threading.Tasks.Task<bool> DBRenameAsync(int SessionID, string objName, string NameType, string Name, string NewName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNextID", ReplyAction="http://tempuri.org/IMUYAService/GetNextIDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetNextIDFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetNextID(int SessionID, string CodeID, System.Collections.Generic.Dictionary<string, object> parameter, int Count, string CustExpression);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetNextID", ReplyAction="http://tempuri.org/IMUYAService/GetNextIDResponse")]
        System.Threading.Tasks.Task<string[]> GetNextIDAsync(int SessionID, string CodeID, System.Collections.Generic.Dictionary<string, object> parameter, int Count, string CustExpression);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/BeginUpdate", ReplyAction="http://tempuri.org/IMUYAService/BeginUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/BeginUpdateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void BeginUpdate(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/BeginUpdate", ReplyAction="http://tempuri.org/IMUYAService/BeginUpdateResponse")]
        System.Threading.Tasks.Task BeginUpdateAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoTranSQL", ReplyAction="http://tempuri.org/IMUYAService/DoTranSQLResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DoTranSQLFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int DoTranSQL(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DoTranSQL", ReplyAction="http://tempuri.org/IMUYAService/DoTranSQLResponse")]
        System.Threading.Tasks.Task<int> DoTranSQLAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/EndUpdate", ReplyAction="http://tempuri.org/IMUYAService/EndUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/EndUpdateFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        void EndUpdate(int SessionID, bool commit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/EndUpdate", ReplyAction="http://tempuri.org/IMUYAService/EndUpdateResponse")]
        System.Threading.Tasks.Task EndUpdateAsync(int SessionID, bool commit);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTranData", ReplyAction="http://tempuri.org/IMUYAService/GetTranDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetTranDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetTranData(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetTranData", ReplyAction="http://tempuri.org/IMUYAService/GetTranDataResponse")]
        System.Threading.Tasks.Task<object> GetTranDataAsync(int SessionID, string sql, System.Collections.Generic.Dictionary<string, object> parameter);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugIn", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPlugInFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] GetPlugIn(int SessionID, string PlugInName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPlugIn", ReplyAction="http://tempuri.org/IMUYAService/GetPlugInResponse")]
        System.Threading.Tasks.Task<byte[]> GetPlugInAsync(int SessionID, string PlugInName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/TestConn", ReplyAction="http://tempuri.org/IMUYAService/TestConnResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/TestConnFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        int TestConn(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/TestConn", ReplyAction="http://tempuri.org/IMUYAService/TestConnResponse")]
        System.Threading.Tasks.Task<int> TestConnAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetImages", ReplyAction="http://tempuri.org/IMUYAService/GetImagesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetImagesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetImages(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsImages);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetImages", ReplyAction="http://tempuri.org/IMUYAService/GetImagesResponse")]
        System.Threading.Tasks.Task<object> GetImagesAsync(int SessionID, System.Collections.Generic.Dictionary<string, string> exstsImages);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UploadFile", ReplyAction="http://tempuri.org/IMUYAService/UploadFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/UploadFileFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool UploadFile(int SessionID, string FileName, string SavePath, byte[] FileData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/UploadFile", ReplyAction="http://tempuri.org/IMUYAService/UploadFileResponse")]
        System.Threading.Tasks.Task<bool> UploadFileAsync(int SessionID, string FileName, string SavePath, byte[] FileData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadFile", ReplyAction="http://tempuri.org/IMUYAService/DownloadFileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DownloadFileFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] DownloadFile(int SessionID, string Folder, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadFile", ReplyAction="http://tempuri.org/IMUYAService/DownloadFileResponse")]
        System.Threading.Tasks.Task<byte[]> DownloadFileAsync(int SessionID, string Folder, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendMail", ReplyAction="http://tempuri.org/IMUYAService/SendMailResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendMailFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendMail(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendMail", ReplyAction="http://tempuri.org/IMUYAService/SendMailResponse")]
        System.Threading.Tasks.Task<bool> SendMailAsync(int SessionID, string MailServerType, string MailServer, int Port, bool isEnableSsl, string UserName, string Password, string[] MailTos, string[] MailToCCs, string MailTitle, string MailContent, string[] files);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelDataBySheet", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataBySheetResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetExcelDataBySheetFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetExcelDataBySheet(int SessionID, byte[] FileData, string FileName, string[] Sheets);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelDataBySheet", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataBySheetResponse")]
        System.Threading.Tasks.Task<object> GetExcelDataBySheetAsync(int SessionID, byte[] FileData, string FileName, string[] Sheets);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelData", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetExcelDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetExcelData(int SessionID, byte[] FileData, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetExcelData", ReplyAction="http://tempuri.org/IMUYAService/GetExcelDataResponse")]
        System.Threading.Tasks.Task<object> GetExcelDataAsync(int SessionID, byte[] FileData, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadExcel", ReplyAction="http://tempuri.org/IMUYAService/DownloadExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DownloadExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] DownloadExcel(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DownloadExcel", ReplyAction="http://tempuri.org/IMUYAService/DownloadExcelResponse")]
        System.Threading.Tasks.Task<byte[]> DownloadExcelAsync(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DateSetToExcel", ReplyAction="http://tempuri.org/IMUYAService/DateSetToExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/DateSetToExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string DateSetToExcel(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/DateSetToExcel", ReplyAction="http://tempuri.org/IMUYAService/DateSetToExcelResponse")]
        System.Threading.Tasks.Task<string> DateSetToExcelAsync(int SessionID, byte[] DataSetItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ExportDataTableToExcel", ReplyAction="http://tempuri.org/IMUYAService/ExportDataTableToExcelResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/ExportDataTableToExcelFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[] ExportDataTableToExcel(int SessionID, byte[] dt, int pageCount, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/ExportDataTableToExcel", ReplyAction="http://tempuri.org/IMUYAService/ExportDataTableToExcelResponse")]
        System.Threading.Tasks.Task<byte[]> ExportDataTableToExcelAsync(int SessionID, byte[] dt, int pageCount, string fileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/GetFaceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFaceInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(string[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, string>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(byte[][]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.FaultException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.ServiceModel.CommunicationException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultCodeData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(FaultExceptionFaultReasonData[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.SystemException))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Exception))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.DBNull))]
        object GetFaceInfo(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, string osCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/GetFaceInfoResponse")]
        System.Threading.Tasks.Task<object> GetFaceInfoAsync(byte[] ImageData, string scfName, int dataType, bool isLogin, bool isEncrypt, string osCode);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/SetFaceInfoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetFaceInfoFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetFaceInfo(int SessionID, byte[] imageData, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetFaceInfo", ReplyAction="http://tempuri.org/IMUYAService/SetFaceInfoResponse")]
        System.Threading.Tasks.Task<bool> SetFaceInfoAsync(int SessionID, byte[] imageData, string name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/GetOPCValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetOPCValuesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetOPCValues(int SessionID, string opcCode, string[] nodename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/GetOPCValuesResponse")]
        System.Threading.Tasks.Task<string[]> GetOPCValuesAsync(int SessionID, string opcCode, string[] nodename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/SetOPCValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SetOPCValuesFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SetOPCValues(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SetOPCValues", ReplyAction="http://tempuri.org/IMUYAService/SetOPCValuesResponse")]
        System.Threading.Tasks.Task<bool> SetOPCValuesAsync(int SessionID, string opcUrl, string[] nodeNames, string[] nodeValues);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPrintList", ReplyAction="http://tempuri.org/IMUYAService/GetPrintListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetPrintListFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string[] GetPrintList(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetPrintList", ReplyAction="http://tempuri.org/IMUYAService/GetPrintListResponse")]
        System.Threading.Tasks.Task<string[]> GetPrintListAsync(int SessionID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendStringToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendStringToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendStringToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendStringToPrinter(int SessionID, string szPrinterName, string szString, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendStringToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendStringToPrinterResponse")]
        System.Threading.Tasks.Task<bool> SendStringToPrinterAsync(int SessionID, string szPrinterName, string szString, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendFileToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendFileToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendFileToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendFileToPrinter(int SessionID, string szPrinterName, byte[] FileData, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendFileToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendFileToPrinterResponse")]
        System.Threading.Tasks.Task<bool> SendFileToPrinterAsync(int SessionID, string szPrinterName, byte[] FileData, string docName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendReportDataToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendReportDataToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendReportDataToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendReportDataToPrinter(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string szPrinterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendReportDataToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendReportDataToPrinterResponse")]
        System.Threading.Tasks.Task<bool> SendReportDataToPrinterAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string szPrinterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendReportToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendReportToPrinterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendReportToPrinterFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        bool SendReportToPrinter(int SessionID, string ReportID, byte[] dt, string szPrinterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendReportToPrinter", ReplyAction="http://tempuri.org/IMUYAService/SendReportToPrinterResponse")]
        System.Threading.Tasks.Task<bool> SendReportToPrinterAsync(int SessionID, string ReportID, byte[] dt, string szPrinterName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportData", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportDataFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReportData(int SessionID, string ReportID, byte[] dt, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportData", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportDataResponse")]
        System.Threading.Tasks.Task<byte[][]> GetFileByReportDataAsync(int SessionID, string ReportID, byte[] dt, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReport", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReport(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReport", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportResponse")]
        System.Threading.Tasks.Task<byte[][]> GetFileByReportAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, int fileType, int dpi);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportCMD", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportCMDResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/GetFileByReportCMDFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        byte[][] GetFileByReportCMD(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/GetFileByReportCMD", ReplyAction="http://tempuri.org/IMUYAService/GetFileByReportCMDResponse")]
        System.Threading.Tasks.Task<byte[][]> GetFileByReportCMDAsync(int SessionID, string ReportID, string sql, System.Collections.Generic.Dictionary<string, object> parameter, string cmdType, int dpi, string Code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMUYAService/SendSMS", ReplyAction="http://tempuri.org/IMUYAService/SendSMSResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(System.ServiceModel.FaultException), Action="http://tempuri.org/IMUYAService/SendSMSFaultExceptionFault", Name="FaultException", Namespace="http://schemas.datacontract.org/2004/07/System.ServiceModel")]
        string SendSMS(int SessionID, string SignName, string TemplateCode, string phoneMobile, string TemplateParam);
    }
}
