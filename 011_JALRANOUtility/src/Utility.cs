using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Utility
{
    public static class Utility
    {
        /// <summary>
        /// 菜单自定义功能
        /// </summary>
        /// <param name="frmTag"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public async static Task<object> GetFrmFuncD(object frmTag, string key)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("FuncID", Convert.ToString(frmTag));
            dict.Add("FuncType", key ?? "");
            return await AppData.session.GetValue("select Value from SYS_FuncD where FuncID = @FuncID and FuncType = @FuncType", dict);
        }

        /// <summary>
        /// 菜单所有自定义功能
        /// </summary>
        /// <param name="frmTag"></param>
        /// <returns></returns>
        public static async Task<JObject> GetFrmAllFuncD(object frmTag)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("FuncID", Convert.ToString(frmTag));
            return await AppData.session.GetData("select  FuncID, FuncType ,Value,Remark from SYS_FuncD where FuncID = @FuncID ", dict);
        }
        /// <summary>
        /// 加载料件的图片
        /// </summary>
        /// <param name="slImg"></param>
        /// <param name="partcode"></param>
        /// <returns></returns>
        public async static Task LoadPartImage(StackLayout slImg, string partcode)
        {
            // All exceptions are swallowed, so on failure the panel is left cleared or only partly
            // filled.
            try
            {
                if (!string.IsNullOrWhiteSpace(partcode))
                {
                    // Touches a UI element, so the clear is posted to the main thread.
                    Device.BeginInvokeOnMainThread(() => slImg.Children.Clear());
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("ColumnID", partcode);
                    // Matches files stored under the part code itself and under the code with an
                    // "A" or "B" suffix.
                    await ImagePopup.DlownloadImage(await AppData.session.GetData(
                    " select [FileName],BusinessType FilePath from MDC_FileList fl where ColumnID in (@ColumnID,@ColumnID + 'A',@ColumnID + 'B')", dict),
                    (paths, path) =>
                    {
                        SetImages(slImg, paths, path);
                    });

                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 根据指定的ID加载图片
        /// </summary>
        /// <param name="slImg"></param>
        /// <param name="colid"></param>
        /// <returns></returns>
        public async static Task LoadImages(StackLayout slImg, string colid)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(colid))
                {
                    Device.BeginInvokeOnMainThread(() => slImg.Children.Clear());
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("ColumnID", colid);
                    await ImagePopup.DlownloadImage(await AppData.session.GetData(
                        " select [FileName],BusinessType FilePath from MDC_FileList fl where ColumnID in (@ColumnID)", dict),
                        (paths, path) =>
                        {
                            SetImages(slImg, paths, path);
                        });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 设置图片大小和绑定点击事件
        /// </summary>
        /// <param name="slImg"></param>
        /// <param name="paths"></param>
        /// <param name="path"></param>
        public static void SetImages(StackLayout slImg, List<string> paths, string path)
        {
            var img = new Xamarin.Forms.Image();
            // Each image is a fixed 40x40 thumbnail. Tapping any thumbnail opens the popup with
            // every path, not just this one.
            img.HeightRequest = 40;
            img.WidthRequest = 40;
            var _tgr = new TapGestureRecognizer();
            _tgr.Tapped += async (a, e) =>
            {
                await ImagePopup.ShowImage(paths.ToArray());
            };
            img.GestureRecognizers.Add(_tgr);
            img.Source = ImageSource.FromFile(path);
            slImg.Children.Add(img);
        }
#if U9_POSTING // The U9/ERP posting block: nothing calls it, and it needs an HttpHelper that the program does not have.
        /// <summary>
        /// 更新U9数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string PostApiGetNumber(string url, string data)
        {
            return HttpHelper.SendPost(url, data);
        }

        public async static Task<bool> APIPost(string Number,string FuncType)
        {
            var APIUrl = await AppData.session.GetSetting("APIUrl.MESAPIURL");
            // When no URL is configured, nothing is sent and false is returned.
            if (APIUrl == "" || APIUrl == null)
                return false;
            else
            {
                try
                {
                    // The response body is ignored, and only an exception counts as a failure.
                    PostApiGetNumber(APIUrl, "{\"FuncType\":\"" + FuncType + "\",\"Number\":\"" + Number + "\",\"LinkNumber\":\"-1\"}");
                }
                catch (Exception ex)
                {
                    await AppData.session.AppendLog("APIPOST", LogOPTTypeEnum.API, ex.Message, "U9");
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// 异步U9调用接口
        /// </summary>
        /// <param name="sqlParamer"></param>
        /// <returns></returns>
        public async static Task<string> U9APIPostString(Dictionary<string, object> sqlParamer)
        {
            // Returns "true" on success, the server's Message on rejection, "NoData" when the
            // procedure does not return exactly two tables, and "Error" otherwise.
            string APIUrl;
            string data = "";
            string result = "Error";
            try
            {
                string sql = " exec [SP_U9POST] @FuncType ,@Number ";
                var q = await AppData.session.GetData(sql,sqlParamer);
                if (q == null || q.Count != 2)
                    return "NoData";
                var table = q["Table"];
                var rows = table != null ? table.ToArray() : null;
                if (table != null && rows != null && rows.Length > 0)
                {
                    string UserID = AppData.session.CurrentUser.UserID;
                    // Added to the caller's own dictionary, so the caller sees UserID afterwards.
                    // The log insert needs @UserID.
                    if (!sqlParamer.ContainsKey("UserID"))
                        sqlParamer.Add("UserID", UserID);
                    string APIEndCode = await AppData.session.GetSetting("APIUrl.APIEndCode");
                    APIUrl = await AppData.session.GetSetting("APIUrl.APIUrl");
                    // Envelope: context, cust, aPIType, then paramList built from every row.
                    // SiteCode and U9Type are taken from the first row only.
                    data = "{ \"context\":{\"CultureName\":\"zh-CN\",\"EntCode\":\"" + APIEndCode + "\",\"OrgCode\":\"" +
                            Common.ConvertTo<string>(rows.FirstOrDefault()["SiteCode"],"")+ "\",\"UserCode\":\"" +
                            UserID + "\"},";
                    data += " \"cust\":\"XJ\",";
                    data += "\"aPIType\":\"" +
                           Common.ConvertTo<string>(rows.FirstOrDefault()["U9Type"],"") + "\",";
                    data += Utility.ArrayToJson(rows);
                    data += "}";
                    // A log row with status 0 is written before sending, so a call that never
                    // returns still leaves a pending record.
                    await GetU9LogSql(sqlParamer, "", "U9", "0", data);
                    // SendPost is synchronous, so it runs on a pool thread to keep the caller
                    // responsive.
                    string str = await Task.Run(() =>
                    {
                        return HttpHelper.SendPost(APIUrl, data);

                    });
                    JObject obj = JObject.Parse(str);
                    if (obj != null && obj.Count > 0 && obj.ContainsKey("d"))
                    {
                        JToken retVal = obj["d"];
                        var retrows = retVal.ToArray();
                        // Success requires Flag to be true on the first returned row. DocNo and
                        // DocLineNo from that row are logged with status 1.
                        if (retrows.Length > 0 && Common.ConvertTo<bool>(retrows.FirstOrDefault()["Flag"],false))
                        {
                            result = "true";
                            await GetU9LogSql(sqlParamer, "U9回传成功！", "U9", "1", data,
                                Common.ConvertTo<string>(retrows.FirstOrDefault()["DocNo"],""), Common.ConvertTo<string>(retrows.FirstOrDefault()["DocLineNo"],""));
                            return result;
                        }
                        else
                        {
                            result = Common.ConvertTo<string>(retrows.FirstOrDefault()["Message"],"");
                            await GetU9LogSql(sqlParamer, result, "U9", "0", data,
                                Common.ConvertTo<string>(retrows.FirstOrDefault()["DocNo"],""), Common.ConvertTo<string>(retrows.FirstOrDefault()["DocLineNo"],""));
                            return result;
                        }
                    }
                    else
                    {
                        // A reply without "d" logs the raw reply plus the request, and the method
                        // returns "Error".
                        await GetU9LogSql(sqlParamer, str + "  \n\r " + data, "U9", "0", data);
                    }
                }
            }
            catch (Exception exc)
            {
                //插入到WMS_U9TableLog表中当U9POST错误时
                await GetU9LogSql(sqlParamer, exc.Message + "\n\r" + data, exc.StackTrace, "0", data);
            }
            return result;
        }



        #region InsertU9Postgone

        /// <summary>
        /// Builds the "paramList": [...] fragment, with every value written as a string. For
        /// example, one row {A:1,B:2} gives "paramList": [{"A":"1","B":"2"}]. A non-empty
        /// SubLineDTOS becomes an array holding one WHCode object. The trailing commas are cut off
        /// by the Substring calls.
        /// </summary>
        public static string ArrayToJson(JToken[] dt)
        {
            string strJonTKPOU9DTO = "";
            strJonTKPOU9DTO += "\"paramList\": [";
            for (int i = 0; i < dt.Length; i++)
            {
                strJonTKPOU9DTO += "{";
                foreach (var item in dt[i].ToArray())
                {
                    JProperty property = item.ToObject<JProperty>();
                    if (property.Name == "SubLineDTOS" && !string.IsNullOrWhiteSpace(property.Value.ToString()))
                    {
                        strJonTKPOU9DTO += "\"" + property.Name + "\": [{ \"WHCode\":";
                        strJonTKPOU9DTO += "\"" + property.Value.ToString() + "\" }],";
                    }
                    else
                        strJonTKPOU9DTO += "\"" + property.Name + "\":\"" + property.Value.ToString() + "\",";
                }
                strJonTKPOU9DTO = strJonTKPOU9DTO.ToString().Substring(0, strJonTKPOU9DTO.Length - 1);
                strJonTKPOU9DTO += "},";
            }
            strJonTKPOU9DTO = strJonTKPOU9DTO.ToString().Substring(0, strJonTKPOU9DTO.Length - 1);
            strJonTKPOU9DTO += "]";
            return strJonTKPOU9DTO.ToString();
        }

        /// <summary>
        /// 插入U9日志
        /// </summary>
        /// <param name="sqlParamer"></param>
        /// <param name="remark"></param>
        /// <param name="text"></param>
        /// <param name="stat"></param>
        /// <param name="jsoncentent"></param>
        /// <param name="docno"></param>
        /// <param name="doclineno"></param>
        /// <returns></returns>
        private async static Task<int> GetU9LogSql(Dictionary<string, object> sqlParamer, string remark, string text, string stat,
            string jsoncentent, string docno = "", string doclineno = "")
        {
            // Works on a copy so the Log* keys never reach the caller's dictionary.
            Dictionary<string, object> logParamer = sqlParamer != null ? new Dictionary<string, object>(sqlParamer) : new Dictionary<string, object>();
            logParamer["LogStatus"] = stat ?? "";
            logParamer["LogRemark"] = remark ?? "";
            logParamer["LogDocNo"] = docno ?? "";
            logParamer["LogDocLineNo"] = doclineno ?? "";
            logParamer["LogJson"] = jsoncentent ?? "";
            logParamer["LogUser"] = AppData.session.CurrentUser.UserID ?? "";
            // Upsert keyed by Number and FuncType, so there is one row per document and function,
            // and each post overwrites its status. The insert records @UserID, while the update
            // records @LogUser.
            string sql = "if not exists (select 1 from WMS_U9TableLog where Number=@Number and FuncType=@FuncType ) " +
                " begin insert into WMS_U9TableLog(ID, Number, FuncType, OrderStatus, Remark, IsEnable, IsDelete, CreateDate, CreateUser,UpdateDate,UpdateUser,DocNo,DocLineNo,JsonCentent) " +
                "values(newid(), @Number, @FuncType, @LogStatus, @LogRemark, 1, 0, getdate(), @UserID,getdate(), @UserID,@LogDocNo,@LogDocLineNo,@LogJson) end " +
                "else begin Update WMS_U9TableLog set OrderStatus = @LogStatus," +
                "Remark = @LogRemark,UpdateUser = @LogUser" +
                ",UpdateDate = getdate(),DocNo=@LogDocNo,DocLineNo=@LogDocLineNo,JsonCentent=@LogJson where Number = @Number and FuncType = @FuncType end ";
            // The app log entry is written before the table row.
            await AppData.session.AppendLog("U9POST", LogOPTTypeEnum.API, remark, text);

            return await AppData.session.DoSQL(sql, logParamer);
        }
        #endregion
#endif
        /// <summary>
        /// 判断是否通过
        /// </summary>
        /// <param name="RuleType">文字校验类型 0:文字对 1:文字范围2:长度3:条码</param>
        /// <param name="CheckValue">实际值</param>
        /// <param name="TLLimit">文字时最小值，长度时最小长度</param>
        /// <param name="TULimit">文字时最大值，长度时最大长度</param>
        /// <param name="DecimalPlace">小数点位数，0则验证位整数</param>
        /// <param name="MatchingString">匹配的文字</param>
        /// <param name="PartCode">料件编码</param>
        /// <returns></returns>
        public async static Task<bool> IsCheckValue(string RuleType, string CheckValue, decimal TLLimit, decimal TULimit, int DecimalPlace,
           string MatchingString, string PartCode = "")
        {
            // Rule types: 0 requires an affirmative word, 1 requires every value to fall within
            // the limits, 2 checks length and substring, 3 requires a matching supplier label
            // rule. Unknown types fail.
            bool CheckResult = false;
            switch (RuleType)
            {
                case "0":
                    // Compared in lower case, so "OK" and "True" pass. A null CheckValue throws.
                    if (new List<string>() { "ok", "1", "true", "是", "确认", "完成" }.Contains(CheckValue.ToLower()))
                        CheckResult = true;
                    break;
                case "1":
                    // Each comma-separated value must lie within [TLLimit, TULimit] inclusive, and
                    // text that cannot be parsed counts as 0. For example, with limits 1..5, "2,6"
                    // fails at 6.
                    string[] strs = CheckValue.Split(',');
                    for (int i = 0; i < strs.Length; i++)
                    {
                        var val = Common.ConvertTo<decimal>(strs[i], 0.00M);
                        if (val < TLLimit || TULimit < val)
                        {
                            CheckValue = strs[i];
                            CheckResult = false;
                            return CheckResult;
                        }
                    }
                    CheckResult = true;
                    break;
                case "2":
                    // Both limits at 0 means no length check. With limits 3..8, "ABCD" passes.
                    if (TLLimit != 0 || TULimit != 0)
                        if (!(TLLimit <= CheckValue.Length && CheckValue.Length <= TULimit))
                            return false;
                    // A plain, case-sensitive substring match.
                    if (!string.IsNullOrEmpty(MatchingString))
                        if (CheckValue.IndexOf(MatchingString) < 0)
                            return false;
                    CheckResult = true;
                    break;
                case "3":
                    if (Common.ConvertTo<string>(CheckValue, "") == "")
                        return false;
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("PartCode", PartCode ?? "");
                    dict.Add("CheckValue", CheckValue);
                    // Passes when an active supplier part for PartCode either has a LIKE pattern
                    // matching the value or has no pattern at all.
                    string rule = "select 1 from MDC_SupplierPart where IsDelete=0 and CompanyPartCode=@PartCode" +
                        " and (@CheckValue like SupplierPartLabelRule or isNull(SupplierPartLabelRule,'')='')";
                    if (Common.ConvertTo<int>(await AppData.session.GetValue(rule, dict), 0) > 0)
                    {
                        CheckResult = true;
                    }
                    break;
                default:
                    break;
            }
            return CheckResult;
        }


        /// <summary>
        /// 根据标准时长转换长度单位
        /// </summary>
        /// <param name="timeType"></param>
        /// <param name="dateVal"></param>
        /// <returns></returns>
        public static double GetTime(string timeType, double dateVal)
        {
            // dateVal is in seconds. "h" gives hours, "s" leaves it unchanged, and anything else
            // gives minutes, rounded to 2 places. For example, 5400 gives 1.5 with "h" and 90 by
            // default.
            double returnData = 0;
            switch (timeType)
            {
                case "h":
                    returnData = dateVal / 3600.0;
                    break;
                case "s":
                    returnData = dateVal;
                    break;
                default:
                    returnData = (dateVal / 60.0);
                    break;
            }
            return Math.Round(returnData, 2);
        }
    }
}
