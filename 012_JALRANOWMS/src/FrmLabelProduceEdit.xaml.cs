/*
 * A Xamarin.Forms page that prints production labels for one order line. Button_Clicked checks the
 * standard pack, the print quantity and the remaining quantity. It then shows a wait form and
 * calls PrintData. PrintData passes a callback to PrintCommon.PrintLabel. On its first run, the
 * callback runs a stored procedure that creates the labels and caches the returned tables in rt.
 * It then builds a query for those labels and sends the print text over BLE to the chosen printer.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelProduceEdit : ContentPage
    {
        OrderMasterDetail order = null;
        UserMenu CurrUserMenu = null;
        private string functype;
        public FrmLabelProduceEdit()
        {
            InitializeComponent();
        }
        bool isFirstLoad = true;
        public FrmLabelProduceEdit(UserMenu menu, OrderMasterDetail orderMasterDetail, string ft)
        {
            functype = ft;
            CurrUserMenu = menu;
            InitializeComponent();
            order = orderMasterDetail;
            this.BindingContext = order;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Runs only when a menu was supplied; the parameterless constructor leaves
                // CurrUserMenu null, so this block is skipped.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            {
                if (order.SNP <= 0)
                {
                    await AppData.ShowMsg("系统提醒", "标准包装必须大于0", true, 1500);
                    return;
                }
                if (order.CurrPrintQty <= 0)
                {
                    await AppData.ShowMsg("系统提醒", "打印数量必须大于0", true, 1500);
                    return;
                }
                // This limits a print to what is still unprinted. For example, with OrderQty 100
                // and PrintedQty 60, up to 40 passes and 41 is rejected.
                if (order.CurrPrintQty <= 0 || order.CurrPrintQty > order.OrderQty - order.PrintedQty)
                {
                    await AppData.ShowMsg("系统提醒", "超过允许打印数量", true, 1500);
                    return;
                }
                // The busy check comes after validation. A second tap during a running print then
                // returns silently.
                if (IsBusy) return;
                this.IsBusy = true;
                await AppData.ShowWaitForm();
                // The continuation is scheduled on the UI synchronization context. It closes the
                // wait form and clears IsBusy whatever PrintData returns.
                await PrintData(order.SiteCode, order.PartCode, order.CurrPrintQty, order.SNP, order.Lot,order.Weight).ContinueWith(async a =>
                {
                    await AppData.CloseWaitForm();
                    IsBusy = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. A null value
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return (Convert.ToString(value) ?? "").Replace("'", "''");
        }

        public async Task<bool> PrintData(string SiteCode, string PartCode, decimal CurrPrintQty, decimal SNP, string lot,decimal Weight)
        {
            try
            {
                // Captured by the callback and kept across its calls. It is null until the stored
                // procedure has run once.
                JObject rt = null;
                await PrintCommon.PrintLabel(SiteCode, PartCode, CurrUserMenu.FuncID, LabelSpecCoe.A1, async (printerName, dt, isprint, printQty, ptType, reportid) =>
                {
                    string msg = "";
                    {
                        bool isError = true;
                        // More than two tables means labels were already created. This path
                        // rebuilds and resends them without calling the procedure again and leaves
                        // PrintedQty unchanged.
                        if (rt != null && rt.Count > 2)
                        {
                            try
                            {
                                JToken[] drlabels = rt["Table2"].ToArray();
                                string sql = "select * from VW_WMS_Label where LabelID in (";
                                // Builds a quoted, comma-separated ID list. Labels L1 and L2 give
                                // "select * from VW_WMS_Label where LabelID in ('L1','L2')".
                                sql += string.Join(",", drlabels.Select(a => "'" + SqlText(a.Value<string>("LabelID")) + "'"));
                                sql += ")";
                                var prttext = PrintCommon.GetPrintLabel(ptType, drlabels, sql, dt, printQty, reportid);
                                isError = false;
                                msg = "打印完成，已发送至打印机";
                                await AppData.ShowMsg("系统提醒", msg, isError, 1500);
                                // The success message is shown before sending. The callback's
                                // result is whatever BLESendText returns.
                                return await FileHelper.Instance.BLESendText(prttext, printerName);
                            }
                            catch
                            {
                                msg = "数据异常";
                                await AppData.ShowMsg("系统提醒", msg, true, 1500);
                                return false;
                            }
                        }
                        else
                        {
                            // Numeric values go in unquoted and text values are escaped through
                            // SqlText. The @Location value is always empty.
                            string cmdText = string.Format(@"exec [SP_WMS_LabelCreate_ByProduce] @DetailID = '{0}', @Lot = N'{1}', @PrintQty = {2},@SNP = {3}, @UserID = N'{4}',@FuncType=N'{5}',@Location='{6}',@Weight={7}",
                            SqlText(order.ID), SqlText(lot), CurrPrintQty, SNP, SqlText(AppData.session.CurrentUser.UserID), SqlText(functype), "",Weight);
                            rt = await AppData.session.GetData(cmdText, null);
                            if (rt != null && rt.Count > 2)
                            {
                                try
                                {
                                    JToken[] drlabels = rt["Table2"].ToArray();
                                    string sql = "select * from VW_WMS_Label where LabelID in (";
                                    sql += string.Join(",", drlabels.Select(a => "'" + SqlText(a.Value<string>("LabelID")) + "'"));
                                    sql += ")";
                                    var prttext = PrintCommon.GetPrintLabel(ptType, drlabels, sql, dt, printQty, reportid);
                                    isError = false;
                                    msg = "打印完成，已发送至打印机";
                                    await AppData.ShowMsg("系统提醒", msg, isError, 1500);

                                    // PrintedQty grows only on this creation path. The remaining
                                    // quantity checked by the next tap shrinks accordingly.
                                    order.PrintedQty += CurrPrintQty;
                                    return await FileHelper.Instance.BLESendText(prttext, printerName);
                                }
                                catch
                                {
                                    msg = "数据异常";
                                    await AppData.ShowMsg("系统提醒", msg, true, 1500);
                                    return false;
                                }
                            }
                            // A two-table result carries a message code in the first row of
                            // Table1. GetMsg turns that code into the text shown to the user.
                            if (rt != null && rt.Count == 2)
                            {
                                JToken[] drmsg = rt["Table1"].ToArray();
                                if (drmsg.Length > 0)
                                {
                                    string MsgCode = Common.ConvertTo(drmsg.FirstOrDefault()["Msg"], "");
                                    msg = await AppData.session.GetMsg(MsgCode);
                                }
                                else
                                {
                                    msg = "数据异常";
                                }
                            }
                            else
                            {
                                // Any other result shape takes the message code from the first row
                                // of Table instead.
                                JToken[] drmsg = rt["Table"].ToArray();
                                if (drmsg.Length > 0)
                                {
                                    string MsgCode = Common.ConvertTo(drmsg.FirstOrDefault()["Msg"], "");
                                    msg = await AppData.session.GetMsg(MsgCode);
                                }
                                else
                                {
                                    msg = "数据异常";
                                }
                            }

                            // isError is still true here, so the message is shown as an error and
                            // the callback reports false.
                            if (!string.IsNullOrWhiteSpace(msg))
                            {
                                await AppData.ShowMsg("系统提醒", msg, isError, 1500);
                            }
                            return false;
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                // An exception reaching here is shown to the user and logged with its stack trace,
                // and the method returns false.
                await AppData.ShowMsg("系统提醒", ex.Message, true, 1500);
                await AppData.session.AppendLog("FrmLabelProduceEdit.PrintData", LogOPTTypeEnum.App, ex.Message, ex.StackTrace);
                return false;
            }
            // True only means PrintLabel finished without throwing. It does not confirm that a
            // label was sent.
            return true;
        }
    }
}
