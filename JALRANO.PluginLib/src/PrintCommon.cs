using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.PluginLib
{
    /// <summary>
    /// Label printing of the parts 004 and 005: the printer (a bonded Bluetooth printer or a server printer of VW_Printer) and the
    /// function's label format (SP_GetPrintFormat) from the server; a Bluetooth printer gets the label text, a server printer the report.
    /// </summary>
    public static class PrintCommon
    {
        /// <summary>
        /// 获取打印类型: the user's PrintType setting, else the function's, else (when the function's is empty) the part's format's.
        /// </summary>
        public async static Task<PrintType> GetFrmPrintType(object frmTag, string SiteCode, string PartCode, PrintType defaultPrintType)
        {
            var objPrintType = await AppData.session.GetUserSetting("PrintType");
            if (!string.IsNullOrWhiteSpace(objPrintType))
                return Common.ConvertTo<PrintType>(objPrintType, defaultPrintType);
            try
            {
                var objFuncPrintType = await Utility.GetFrmFuncD(Common.ConvertTo<string>(frmTag, ""), "PrintType");
                if (objFuncPrintType != null && string.IsNullOrEmpty(objFuncPrintType.ToString()))
                {
                    var param = new Dictionary<string, object>();
                    param.Add("SiteCode", SiteCode);
                    param.Add("PartCode", PartCode);
                    var rValue = await AppData.session.GetValue("select PrintType from VW_FormatHeader where ID in (select top 1 FormatHeader_ID from VW_FormatPart where PartCode=@PartCode)", param);
                    return Common.ConvertTo<PrintType>(rValue, defaultPrintType);
                }
                return Common.ConvertTo<PrintType>(objFuncPrintType, defaultPrintType);
            }
            catch (Exception)
            {
                return defaultPrintType;
            }
        }

        /// <summary>
        /// 打印标签: asks on <paramref name="page"/> for the printer (no page: the first Bluetooth printer), then hands the printer's
        /// name, the format rows, the copies (the format's PrintQty) and the function's ReportID to <paramref name="sucess"/>.
        /// </summary>
        /// <returns>false when no printer is chosen or a Bluetooth printer has no format; else what <paramref name="sucess"/> answers</returns>
        public async static Task<bool> PrintLabel(ContentPage page, string SiteCode, string PartCode, object FuncID, Func<string, JToken[], int, string, Task<bool>> sucess)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("FuncID", Convert.ToString(FuncID));
            dict.Add("SiteCode", SiteCode ?? "");
            dict.Add("PartCode", PartCode ?? "");
            JToken[] format = Utility.ToArray((await AppData.session.GetData("exec [dbo].[SP_GetPrintFormat] @FuncID,@SiteCode,@PartCode", dict))?["Table"]);
            List<string> listPrint = FileHelper.Instance.BleBondedDevices().Select(a => "蓝牙:" + a).ToList();
            if (page != null)
                listPrint.AddRange(Utility.ToArray((await AppData.session.GetData("select PrinterType,Source from VW_Printer where IsEnable = 1", null))?["Table"])
                    .Select(a => "服务:" + a.Value<string>("Source")));
            string selPrint = page == null ? listPrint.FirstOrDefault() : await page.DisplayActionSheet("请选择打印机", "放弃打印", null, listPrint.Distinct().ToArray());
            if (string.IsNullOrWhiteSpace(selPrint) || selPrint == "放弃打印")
                return false;
            if (selPrint.StartsWith("蓝牙:") && format.Length == 0)
            {
                await AppData.ShowMsg("蓝牙打印缺少参数", "未配置【标签格式】菜单或未找到默认格式(SP_GetPrintFormat)");
                return false;
            }
            int printQty = Common.ConvertTo<int>(format.FirstOrDefault()?["PrintQty"], 1);
            string reportID = Common.ConvertTo<string>(await Utility.GetFrmFuncD(FuncID, "ReportID"), "");
            return await sucess(selPrint.Substring("蓝牙:".Length), format, printQty, reportID);
        }

        /// <summary>
        /// 开始打印: the labels of <paramref name="sql"/> to the printer, a Bluetooth printer as the format's report text, a server
        /// printer as the report (once a copy); after a failure <paramref name="page"/> asks whether to print again.
        /// </summary>
        public async static Task<bool> StartPrintLabel(ContentPage page, string printerName, string sql, JToken[] dtFormat, int printQty, string reportID)
        {
            while (true)
            {
                bool result = true;
                if (FileHelper.Instance.BleBondedDevices().Contains(printerName))
                    result = await FileHelper.Instance.BLESendText(GetPrintLabelByReport(sql, dtFormat, printQty, reportID), printerName);
                else
                    for (int i = 0; i < printQty; i++)
                        result &= await AppData.session.SendReportToPrinter(reportID, sql, new Dictionary<string, object>(), printerName);
                if (result || page == null || await page.DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                    return result;
            }
        }

        /// <summary>
        /// 根据Code构建打印标签: the text of the label rows in the format's "Code" rows, <paramref name="printQty"/> times each.
        /// </summary>
        public static string GetPrintLabel(JToken[] Label, JToken[] Detail, int printQty)
        {
            return global::JALRANO.Utility.PrintCommon.GetPrintLabelByCode(Label, Detail, printQty);
        }

        /// <summary>
        /// 根据报表构建打印标签: the report command of the format's "Report" rows for <paramref name="sql"/>.
        /// </summary>
        public static string GetPrintLabelByReport(string sql, JToken[] Detail, int printQty, string menuReportID)
        {
            return global::JALRANO.Utility.PrintCommon.GetPrintLabelByReport(sql, Detail, printQty, menuReportID);
        }
    }
}
