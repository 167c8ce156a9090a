/*
 * Turns print settings from the database into label text and hands each print job to a callback
 * supplied by the caller. PrintLabel fetches the settings through GetPrintOption's stored
 * procedure and checks their shape and printer setup. For each option row, it then calls the
 * callback with that row's printer, its matching detail rows, and its copy count, type and report
 * ID. GetPrintLabel builds text from such detail rows in one of two ways. It works either field by
 * field from label data (Code) or as a report header plus SQL (Report), repeated once per copy.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Utility
{
    public class PrintCommon
    {
        /// <summary>
        /// 获取打印标签
        /// </summary>
        /// <param name="printType">打印类型</param>
        /// <param name="Label">基础资料</param>
        /// <param name="sql">执行Sql打印</param>
        /// <param name="Detail">标签内容</param>
        /// <param name="printQty">打印份数</param>
        /// <param name="menuReportID">菜单报表ID</param>
        /// <returns></returns>
        public static string GetPrintLabel(PrintType printType, JToken[] Label, string sql, JToken[] Detail, int printQty, string menuReportID)
        {
            string result = "";
            // Any print type other than Code or Report leaves the result empty.
            if (printType == PrintType.Code)
                result = GetPrintLabelByCode(Label, Detail, printQty);
            else if (printType == PrintType.Report)
                result = GetPrintLabelByReport(sql, Detail, printQty, menuReportID);
            return result;
        }
        /// <summary>
        /// 根据Code构建打印标签
        /// </summary>
        /// <param name="Label"></param>
        /// <param name="Detail"></param>
        /// <param name="printQty"></param>
        /// <returns></returns>
        public static string GetPrintLabelByCode(JToken[] Label, JToken[] Detail, int printQty)
        {
            StringBuilder labelsb = new StringBuilder();
            StringBuilder result = new StringBuilder();
            // This lazy query is re-run for every label row, and rows are used in the order given.
            // A newline is written whenever Line differs from the previous row, so rows of one
            // line must be adjacent to stay together.
            var dts = Detail.Where(a => a["PrintType"].Value<string>() == PrintType.Code.ToString());
            foreach (var l in Label)
            {
                int line = 1;
                foreach (var d in dts)
                {
                    int currline = d["Line"].Value<int>();
                    int ctype = d["Type"].Value<int>();
                    if (currline != line)
                    {
                        labelsb.AppendLine();
                        line = currline;
                    }
                    // Type 1 writes Content literally. Any other type treats Content as a field
                    // name in the label row and passes that field and ShowFormat to
                    // Common.ConvertToString. For example, the rows (1, Type 1, 'P:'), (1, Type 0,
                    // 'PartCode') and (2, Type 1, 'END') give 'P:' followed by the converted part
                    // code, then a newline and 'END'.
                    if (ctype != 1)
                        labelsb.AppendFormat("{0}", Common.ConvertToString(l[d["Content"].Value<string>()], d["ShowFormat"].ToString()));
                    else
                        labelsb.AppendFormat("{0}", d["Content"].ToString());
                }
                // Each label is written printQty times, with a newline after each copy; a count of
                // zero or less writes nothing.
                for (int i = 0; i < printQty; i++)
                {
                    result.AppendLine(labelsb.ToString());
                }
                labelsb.Clear();
            }
            return result.ToString();
        }
        /// <summary>
        /// 根据报表构建打印标签
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="Detail"></param>
        /// <param name="printQty"></param>
        /// <param name="menuReportID"></param>
        /// <returns></returns>
        public static string GetPrintLabelByReport(string sql, JToken[] Detail, int printQty, string menuReportID)
        {
            StringBuilder labelsb = new StringBuilder();
            StringBuilder result = new StringBuilder();
            string reportID = string.Empty;
            int line = 1;
            // Unlike the Code path, all matching rows build one single block rather than one block
            // per label.
            foreach (var d in Detail.Where(a => a["PrintType"].Value<string>() == PrintType.Report.ToString()))
            {
                int currline = d["Line"].Value<int>();
                if (currline != line)
                {
                    labelsb.AppendLine();
                    line = currline;
                }
                if (line == 1)
                {
                    reportID = Common.ConvertTo<string>(d["Content"], "");
                    // A blank Content falls back to the report ID from the menu.
                    if (string.IsNullOrWhiteSpace(reportID))
                        reportID = menuReportID;
                    labelsb.AppendLine("@Report " + reportID);
                    labelsb.Append("@Sql " + sql + "");
                }
                else if (line == 2)
                {
                    labelsb.AppendFormat("{0}", d["Content"].ToString());
                }
                else
                {
                    labelsb.AppendFormat("{0}", d["Content"].ToString());
                }
            }
            for (int i = 0; i < printQty; i++)
            {
                result.AppendLine(labelsb.ToString());
            }
            return result.ToString();

        }

        /// <summary>
        /// 获取打印配置
        /// </summary>
        /// <param name="SiteCode"></param>
        /// <param name="PartCode"></param>
        /// <param name="FuncID"></param>
        /// <param name="EOID"></param>
        /// <returns></returns>
        public async static Task<JObject> GetPrintOption(string SiteCode, string PartCode, object FuncID, LabelSpecCoe LabelSpec, Guid EOID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // LabelSpec is sent as its ToString text, and the values are bound by name to the
            // stored procedure's parameters.
            dict.Add("LabelSpec", LabelSpec.ToString());
            dict.Add("SiteCode", SiteCode);
            dict.Add("PartCode", PartCode);
            dict.Add("FuncID", FuncID);
            dict.Add("EOID", EOID);
            string sql = string.Format("exec [SP_MDC_GetPrintOption] @LabelSpec,@SiteCode,@PartCode,@FuncID,@EOID");
            return await AppData.session.GetData(sql, dict);
        }
        /// <summary>
        /// 打印标签并执行Sucess委托方法  返回*条码、(Detail)*打印方式、*打印份数、*打印类型、ReportID*
        /// </summary> 
        /// <param name="SiteCode">*站点编码*</param>
        /// <param name="PartCode">*料件编码*</param>
        /// <param name="FuncID">*功能菜单*</param>
        /// <param name="LabelSpec">*标签规格*</param>
        /// <param name="sucess">*返回委托方法*</param>
        /// <returns>true:成功|false:失败*</returns>
        public async static Task<bool> PrintLabel(string SiteCode, string PartCode, object FuncID, LabelSpecCoe LabelSpec, Func<string, JToken[], bool, int, PrintType, string, Task<bool>> sucess)
        {
            // Always requests the options with an empty EOID.
            return await PrintLabel(await GetPrintOption(SiteCode, PartCode, FuncID, LabelSpec, Guid.Empty), sucess);
        }
        /// <summary>
        /// 打印标签并执行Sucess委托方法  返回*条码、(Detail)*打印方式、*打印份数、*打印类型、ReportID*
        /// </summary>
        /// <param name="printoption">*打印标签返回对象*</param>
        /// <param name="sucess">*返回委托方法*</param>
        /// <returns>true:成功|false:失败*</returns>
        private async static Task<bool> PrintLabel(JObject printoption, Func<string, JToken[], bool, int, PrintType, string, Task<bool>> sucess)
        {
            JToken[] table;
            JToken[] detail;
            string Error;
            // The result must hold exactly two sets: Table, whose rows each drive one callback,
            // and Table1, which holds the format detail rows. Anything else shows the NotFormat
            // message and returns false.
            if (printoption == null || printoption.Count != 2 || !printoption.ContainsKey("Table") || !printoption.ContainsKey("Table1"))
            {
                Error = await AppData.session.GetMsg("NotFormat");
                string title = await AppData.session.GetMsg("Error");
                await AppData.ShowMsg(Error, title, true, 1500);
                return false;
            }
            table = printoption["Table"].ToArray();
            detail = printoption["Table1"].ToArray();
            if (table.Length == 0 || detail.Length == 0)
            {
                string notformat = await AppData.session.GetMsg("NotFormatDetail");
                string title = await AppData.session.GetMsg("Error");
                await AppData.ShowMsg(notformat, title, true, 1500);
                return false;
            }

            // Every row is checked before any callback runs. A single direct-print row with no
            // printer name therefore stops the whole job, and nothing is printed.
            if (table.Where(a => string.IsNullOrWhiteSpace(a.Value<string>("PrinterName")) && "PrintDirectly".Equals(a.Value<string>("PrintWay"))).Count() > 0)
            {
                Error = await AppData.session.GetMsg("NotDefaultPrint");
                string title = await AppData.session.GetMsg("Warning");
                await AppData.ShowMsg(Error, title, true, 1500);
                return false;
            }

            foreach (var optionrow in table)
            {
                string printerName = Common.ConvertTo<string>(optionrow["PrinterName"], "");
                bool printDirectly = "PrintDirectly".Equals(Common.ConvertTo<string>(optionrow["PrintWay"], ""));
                // Missing values fall back to one copy, the Report type, and an empty printer name
                // and report ID.
                int printQty = Common.ConvertTo<int>(optionrow["PrintQty"], 1);
                PrintType printType = Common.ConvertTo<PrintType>(optionrow["PrintType"], PrintType.Report);
                string ReportID = Common.ConvertTo<string>(optionrow["ReportID"], "");
                // Detail rows are matched to this option row by FormatCode.
                var formatDetail = detail.Where(a => a.Value<string>("FormatCode") == optionrow.Value<string>("FormatCode"));
                // The callback's bool result is not checked. Once the checks pass, the method
                // returns true, and an exception from the callback propagates to the caller.
                await sucess(printerName, formatDetail.ToArray(), printDirectly, printQty, printType, ReportID);
            }
            return true;
        }

    }
}
