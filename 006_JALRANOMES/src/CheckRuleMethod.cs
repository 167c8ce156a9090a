/*
 * Serves inspection-rule callbacks that query the database through AppData.session and read device
 * result files. GetDevicePID is the main chain. It reads the device code from the user settings
 * and fetches the device's interface type, its file settings and the part specification in one
 * two-table query. It passes that result to GetDeviceZLXPID or GetDeviceZXPID to find the barcode
 * in the device file named after the current server time. It then records the barcode pair through
 * UpdPID. Most text results take the form flag&&detail, where "1" means pass and "0" means fail.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JALRANO.MRO;
using JALRANO.Core;
using JALRANO.Utility;

namespace JALRANO.MES
{
    /// <summary>
    /// Has no fields, so each method works only from its arguments, AppData.session and the file
    /// system.
    /// </summary>
    public class CheckRuleMethod
    {
        /// <summary>
        /// 获取两个时间的间隔
        /// </summary>
        /// <param name="strCheckOrderID"></param>
        /// <returns></returns>
        public async Task<object> GetIntervalTime(string txtCMD = "", string strCheckOrderID = "", string timeType = "")
        {
            // Returns the seconds since the record's CreateDate, converted by Utility.GetTime
            // according to timeType. MES_CheckOrder is tried first. When that value converts to 0,
            // the same ID is looked up in MES_PatrolOrderDetailPID. A 0 covers the ConvertTo
            // default and a record created within the same second.
            Dictionary<string, object> sqldetParameter = new Dictionary<string, object>();
            sqldetParameter.Add("CheckOrderID", strCheckOrderID);
            string strSQL = "select isnull(DATEDIFF(second,CreateDate,getdate()),0) from MES_CheckOrder with(nolock) where ID = @CheckOrderID";
            double result = Common.ConvertTo<double>(await AppData.session.GetValue(strSQL, sqldetParameter), 0);
            if (result == 0)
            {
                strSQL = "select isnull(DATEDIFF(second,CreateDate,getdate()),0) from MES_PatrolOrderDetailPID with(nolock) where ID = @CheckOrderID";
                result = Common.ConvertTo<double>(await AppData.session.GetValue(strSQL, sqldetParameter), 0);
            }
            result = Utility.Utility.GetTime(timeType, result);
            return result;
        }

        public async Task<object> GetIsExistsFile(string txtCMD = "", string strCheckRuleDetailID = "")
        {
            // Returns 1 only when the rule that owns the given rule detail has a non-blank
            // FilePath and the file named by txtCMD exists under it. Every other case returns 0.
            int result = 0;
            Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
            sqlParameter.Add("CheckRuleDetailID", strCheckRuleDetailID);
            string strSQL =
                "select isnull(FilePath,'') from MES_CheckRule with(nolock) where ID in(select MID from MES_CheckRuleDetail with(nolock) where ID=@CheckRuleDetailID)";
            string strFilePath = Common.ConvertTo<string>(await AppData.session.GetValue(strSQL, sqlParameter), "");
            if (!string.IsNullOrWhiteSpace(strFilePath))
            {
                // Path.Combine returns txtCMD unchanged when it is a rooted path, so an absolute
                // name is checked as given rather than under FilePath.
                string strFile = Path.Combine(strFilePath, txtCMD);
                try
                {
                    if (File.Exists(strFile))
                    {
                        result = 1;
                    }
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// 从设备文件里面获取条码对应的相关信息
        /// </summary>
        /// <param name="strPID"></param>
        /// <param name="strOtherPID"></param>
        /// <returns></returns>
        public async Task<object> GetDevicePID(string strPID, string strOtherPID, string deviceCode, string strScatterOrderID)
        {
            // Stays empty unless both barcodes are non-empty, a device code is set and UpdPID
            // reports 1. Otherwise it holds the flag&&detail text from the matching file reader.
            string retuslt = string.Empty;
            //如果为空则不继续获取
            if (strPID == "" || strOtherPID == "")
            {
                return retuslt;
            }
            // The deviceCode argument is replaced by the DeviceCode user setting, so the value
            // passed in does not decide which device is read.
            deviceCode = await AppData.session.GetUserSetting("DeviceCode");//保持点检的时候切换和更改预制参数的设备保持一致
            if (deviceCode != "")
            {
                try
                {
                    string strinterfaceType = "";
                    Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
                    sqlParameter.Add("DeviceCode", deviceCode);
                    sqlParameter.Add("ScatterOrderID", strScatterOrderID);
                    // Two statements in one batch give two tables. Table holds the device's
                    // interface name and Remark settings. Table1 holds the part specification for
                    // the scatter order's site and part. Both file readers expect this shape.
                    string strSQL = "select CommunicationInterface,Remark from VW_MDC_Device where IsDelete=0 and DeviceCode=@DeviceCode; " +
                        "select ps.PartSpec from VW_MDC_PartSite ps inner join VW_MES_ScatterOrder so on ps.SiteCode=so.SiteCode and ps.PartCode=so.PartCode where so.ID=@ScatterOrderID";
                    JObject dsResult = await AppData.session.GetData(strSQL, sqlParameter);
                    // Count == 2 confirms that both tables came back. Table1 may still be empty,
                    // in which case the readers build the file name with a blank PartSpec.
                    if (dsResult != null && dsResult.Count == 2)
                    {
                        JToken[] arrJtokenTable0 = dsResult["Table"].ToArray();
                        if (arrJtokenTable0.Length >= 1)
                        {
                            strinterfaceType = Common.ConvertTo<string>(arrJtokenTable0.FirstOrDefault()["CommunicationInterface"], "");
                            var strNote = "";
                            if (strinterfaceType == "GetDeviceZLXPID")
                            {
                                strNote = await GetDeviceZLXPID(strOtherPID, dsResult);
                            }
                            else if (strinterfaceType == "GetDeviceZXPID")
                            {
                                strNote = await GetDeviceZXPID(strOtherPID, dsResult);
                            }
                            // UpdPID runs whenever the device row exists, even for an interface
                            // type matching neither reader. In that case the pair is saved but the
                            // returned note stays empty.
                            if (await UpdPID(strPID, strOtherPID) == 1)
                            {
                                retuslt = strNote;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure in the query, either reader or UpdPID ends here with the empty
                    // string.
                    return retuslt;
                }
            }
            return retuslt;
        }

        /// <summary>
        /// 获取设备中最新2小时的设备文件进行解析关联
        /// </summary>
        /// <param name="strOtherPID"></param>
        /// <param name="dsResult"></param>
        /// <returns></returns>
        private async Task<string> GetDeviceZLXPID(string strOtherPID, JObject dsResult)
        {
            // Stays empty if any step throws, for example when the dated file does not exist yet.
            string retuslt = string.Empty;
            try
            {
                if (dsResult != null && dsResult.Count == 2)
                {
                    string PartSpec = "";
                    string strURL = "";
                    string strDevFileExtName = ".csv";
                    string strFileNameType = "yyyy-MM-dd";
                    JToken[] arrJtokenTable0 = dsResult["Table"].ToArray();
                    if (arrJtokenTable0.Length >= 1)
                    {
                        // 获取 制螺芯 设备的扩展属性，如文件地址、文件名前缀和后缀
                        string[] tempArr = Common.ConvertTo<string>(arrJtokenTable0.FirstOrDefault()["Remark"], "").Split(',');
                        // Remark must split into at least four comma-separated parts. The first,
                        // third and fourth give the folder, extension and date format. With fewer
                        // parts the folder stays blank and the defaults .csv and yyyy-MM-dd are
                        // used.
                        if (tempArr.Length >= 4)
                        {
                            strURL = tempArr[0];
                            var strFilePrefixName = tempArr[1];
                            strDevFileExtName = tempArr[2] ?? ".csv";
                            strFileNameType = tempArr[3] ?? "yyyy-MM-dd";
                        }
                    }

                    // 获取产品型号对应的型号描述
                    JToken[] arrJtokenTable1 = dsResult["Table1"].ToArray();
                    if (arrJtokenTable1.Length >= 1)
                    {
                        JToken temp = arrJtokenTable1.FirstOrDefault();
                        PartSpec = Common.ConvertTo<string>(temp["PartSpec"], "");
                    }
                    // 获取当前时间并加工为字符串
                    string formatedTime = (await AppData.session.GetServerTime()).ToString(strFileNameType);
                    // Example: folder D:\Dev, PartSpec A1, extension .csv and format yyyyMMdd give
                    // D:\Dev\A1, then the server time in that format, then .csv.
                    string strFile = strURL + @"\" + PartSpec + formatedTime + strDevFileExtName;
                    System.Text.Encoding encoding = CSVFileHelper.GetType(strFile);//获取某文件的编码格式
                    FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs, encoding);//如果打开文件乱码，需要更换要编码格式utf-8 或者 GB2312
                    string strResult = sr.ReadToEnd();
                    // Lines are split on CRLF only. A file with bare LF endings becomes a single
                    // line, and the exact-line search below then fails.
                    string[] temparr = strResult.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    string retuslt1 = "";
                    string strAccordingPID = ",产品条码," + strOtherPID;
                    // IndexOf needs a whole line equal to ",产品条码," followed by the barcode. Extra
                    // columns or spaces give -1, which leads to the not-found branch.
                    int num = temparr.ToList().IndexOf(strAccordingPID);
                    int num2 = 0;
                    var sb = new System.Text.StringBuilder();
                    // A record is taken as the 24 lines before the barcode line. It is used only
                    // when the line at num-24 contains "开始检测"; otherwise the not-found branch
                    // below applies.
                    if (num >= 24 && temparr[num - 24].IndexOf("开始检测") >= 0)
                    {
                        retuslt1 = "1";// 0:不合格 1:合格 因为文件中的值是直接取的文件中的值，所以直接赋值合格
                        if (temparr[num - 24].IndexOf("开始检测") >= 0)
                        {
                            num2 = num - 24;
                        }
                        for (int m = 0; m < 24; m++)
                        {
                            sb.Append(temparr[num2 + m]);
                        }
                        sb.Append(strAccordingPID);
                    }
                    else
                    {
                        // Not-found case. The text after the last 产品条码 in the file, minus its
                        // first 19 characters, is returned under flag 0. Split always yields at
                        // least one piece, and when the marker is absent the whole file is that
                        // piece.
                        retuslt1 = "0";
                        string[] temparr1 = strResult.Split(new string[] { "产品条码" }, StringSplitOptions.None);
                        if (temparr1.Length >= 1)
                        {
                            string temparr2 = temparr1[temparr1.Length - 1];
                            if (temparr2.Length > 19)
                            {
                                temparr2 = temparr2.Substring(19, temparr2.Length - 19);
                                sb.Append(temparr2);
                            }
                        }
                    }
                    sr.Close();
                    fs.Close();
                    // Gives "1&&" plus the record lines, or "0&&" plus the trailing text.
                    retuslt = retuslt1 + "&&" + sb.ToString();//检验是否合格
                }
            }
            catch (Exception)
            {
                return retuslt;
            }
            return retuslt;
        }

        /// <summary>
        /// 装-X胶检查类型的设备 ， 区分 哪个液晶屏吃的螺钉（通过规则获取PID来区分液晶屏的二维码，螺钉外壳上的二维码通过拍摄来获取）
        /// </summary>
        /// <param name="strOtherPID"></param>
        /// <param name="dsResult"></param>
        /// <returns></returns>
        private async Task<string> GetDeviceZXPID(string strOtherPID, JObject dsResult)
        {
            // Finds the file the same way as GetDeviceZLXPID, then scans every line that contains
            // the other barcode as a substring.
            string retuslt = string.Empty;
            try
            {
                if (dsResult != null && dsResult.Count == 2)
                {
                    string PartSpec = "";
                    string strURL = "";
                    string strDevFileExtName = ".csv";
                    string strFileNameType = "yyyy-MM-dd";
                    JToken[] arrJtokenTable0 = dsResult["Table"].ToArray();
                    if (arrJtokenTable0.Length >= 1)
                    {
                        // 获取设备的扩展属性，如文件地址、文件名前缀和后缀
                        string[] tempArr = Common.ConvertTo<string>(arrJtokenTable0.FirstOrDefault()["Remark"], "").Split(',');
                        if (tempArr.Length >= 4)
                        {
                            strURL = tempArr[0];
                            var strFilePrefixName = tempArr[1];
                            strDevFileExtName = tempArr[2] ?? ".csv";
                            strFileNameType = tempArr[3] ?? "yyyy-MM-dd";
                        }
                    }

                    // 获取产品型号对应的型号描述
                    JToken[] arrJtokenTable1 = dsResult["Table1"].ToArray();
                    if (arrJtokenTable1.Length >= 1)
                    {
                        JToken temp = arrJtokenTable1.FirstOrDefault();
                        PartSpec = Common.ConvertTo<string>(temp["PartSpec"], "");
                    }
                    // 获取当前时间并加工为字符串
                    string formatedTime = (await AppData.session.GetServerTime()).ToString(strFileNameType);
                    string strFile = strURL + @"\" + PartSpec + formatedTime + strDevFileExtName;
                    System.Text.Encoding encoding = CSVFileHelper.GetType(strFile);//获取某文件的编码格式
                    FileStream fs = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                    StreamReader sr = new StreamReader(fs, encoding);//如果打开文件乱码，需要更换要编码格式utf-8 或者 GB2312
                    string[] temparr = sr.ReadToEnd().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    var sb = new System.Text.StringBuilder();
                    string data = "";
                    string strstatus = "";
                    // Each matching line is appended to sb. The flag comes from the first
                    // character of each match: "X" gives 0 and "√" gives 1. Any other first
                    // character appends the line but keeps the earlier result. Example: matches
                    // "√..P1" then "X..P1" return "0&&√..P1X..P1".
                    for (int i = 0; i < temparr.Length; i++)
                    {
                        if (temparr[i].IndexOf(strOtherPID) >= 0)
                        {
                            data = temparr[i];
                            if (data.Length > 0)
                            {
                                sb.Append(data);
                                strstatus = data.Substring(0, 1);
                                if (strstatus == "X")//X胶检验不合格
                                {
                                    retuslt = "0&&" + sb.ToString();
                                }
                                else if (strstatus == "√")//X胶检验合格
                                {
                                    retuslt = "1&&" + sb.ToString();
                                }
                            }
                        }
                    }
                    sr.Close();
                    fs.Close();
                }
            }
            catch (Exception)
            {
                return retuslt;
            }
            // Empty when no line matches, when no match starts with X or √, or when reading fails.
            return retuslt;
        }

        /// <summary>
        /// 保存设备的相关预制参数
        /// </summary>
        /// <param name="strPID"></param>
        /// <param name="OtherPID"></param>
        /// <returns></returns>
        private async Task<int> UpdPID(string strPID, string OtherPID)
        {
            // Returns 1 when the batch's single result table has a RESULT row, otherwise 0.
            int result = 0;
            Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
            sqlParameter.Add("PID", strPID);
            sqlParameter.Add("OtherPID", OtherPID);
            sqlParameter.Add("UserID", AppData.session.CurrentUser.UserID);
            // An existing PID/OtherPID pair only has UpdateUser and UpdateDate refreshed. A new
            // pair is inserted along with a history row whose MID is the new ID. Both branches
            // select 1, so a return of 1 shows that the batch ran, not which branch was taken.
            string strSQL = @"declare @NewID [uniqueidentifier]=newid()
                                    if exists(select 1 from [MES_PID_OtherPID] with(nolock) where PID=@PID and OtherPID=@OtherPID)
                                    begin
                                          update MES_PID_OtherPID set OtherPID=@OtherPID,UpdateUser=@UserID,UpdateDate=getdate() where PID=@PID and OtherPID=@OtherPID
                                          select 1 RESULT
                                    end
                                    else
                                    begin
                                          insert into MES_PID_OtherPID(ID,PID,OtherPID,Remark,IsEnable,IsDelete,CreateUser,CreateDate) values(@NewID,@PID,@OtherPID,'',1,0,@UserID,getdate());
                                          insert into MES_PID_OtherPIDHis(ID,MID,PID,OtherPID,Remark,IsEnable,IsDelete,CreateUser,CreateDate) values(newid(),@NewID,@PID,@OtherPID,'',1,0,@UserID,getdate());
                                          select 1 RESULT
                                    end";
            JObject dsResult = await AppData.session.GetData(strSQL, sqlParameter);
            // Count == 1 expects exactly one result table from the batch.
            if (dsResult != null && dsResult.Count == 1)
            {
                JToken[] arrJtokenTable0 = dsResult["Table"].ToArray();
                if (arrJtokenTable0.Length >= 1)
                {
                    JToken temp = arrJtokenTable0.FirstOrDefault();
                    result = Common.ConvertTo<int>(temp["RESULT"], 0);
                }
            }
            return result;
        }


        /// <summary>
        /// 性能检验中对入BOM数量进行控制
        /// </summary>
        /// <param name="strPID">条码</param>
        /// <param name="strScatterOrderID">工单ID</param>
        /// <returns></returns>
        public async Task<object> CheckBomQty(string strPID, string strScatterOrderID)
        {
            // RESULT "0" from the stored procedure becomes "0&&" plus its MSG, and any other
            // RESULT gives "1". A null or multi-table response gives "0&&接口异常". An empty table
            // leaves the empty string.
            string result = "";
            Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
            sqlParameter.Add("PID", strPID);
            sqlParameter.Add("ScatterOrderID", strScatterOrderID);
            sqlParameter.Add("UserID", AppData.session.CurrentUser.UserID);
            string strSQL = $@"EXEC [SP_GetBomQty] @PID,@ScatterOrderID,@UserID";
            JObject dsResult = await AppData.session.GetData(strSQL, sqlParameter);
            if (dsResult != null && dsResult.Count == 1)
            {
                JToken[] arrJtokenTable0 = dsResult["Table"].ToArray();
                if (arrJtokenTable0.Length >= 1)
                {
                    JToken temp = arrJtokenTable0.FirstOrDefault();
                    if (Common.ConvertTo<string>(temp["RESULT"], "") == "0")
                    {
                        result = "0" + "&&" + Common.ConvertTo<string>(temp["MSG"], "");
                    }
                    else
                    {
                        result = "1";
                    }
                }
            }
            else
            {
                result = "0" + "&&" + "接口异常";
            }
            return result;
        }

    }
}
