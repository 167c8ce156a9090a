/*
 * Shows one label-order record on a Xamarin.Forms page and prints labels for it. The constructor
 * binds the page to the passed order, so the entries edit that object directly. The
 * entry-completion handlers fill an empty Lot from FiFoDate. The print button checks SNP and
 * PrintQty, shows a wait form and calls PrintData. PrintData gives PrintCommon.PrintLabel a
 * callback that runs a stored procedure to create labels, queries the created label codes, starts
 * printing and, on success, updates the order's printed counts. Every handler uses IsBusy as a
 * re-entry guard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using JALRANO.PluginLib;

namespace JALRANO.LabelPrint
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelDetailTL : ContentPage
    {
        /// <summary>
        /// Supplies the Functype value sent to the label-creation procedure.
        /// </summary>
        OrderMasterDetailTLViewModel viewModel;
        /// <summary>
        /// Bound as the BindingContext, so the user's edits land here; the printed counts on it are
        /// changed after a successful print.
        /// </summary>
        OrderMasterDetailTL order;
        /// <summary>
        /// Set only by the three-argument constructor; OnAppearing does nothing extra when it is
        /// null.
        /// </summary>
        UserMenu CurrUserMenu;
        /// <summary>
        /// Only builds the XAML controls; the three fields stay null.
        /// </summary>
        public FrmOrderLabelDetailTL()
        {
            InitializeComponent();
        }
        public FrmOrderLabelDetailTL(UserMenu menu, OrderMasterDetailTL orderMasterDetail, OrderMasterDetailTLViewModel vm)
        {
            viewModel = vm;
            CurrUserMenu = menu;
            InitializeComponent();
            order = orderMasterDetail;
            // Binding to the order means Button_Clicked reads the values the user typed without
            // copying them from controls.
            BindingContext = order;
        }

        bool isFirstLoad = true;


        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The value checks come before the IsBusy guard, so the messages still appear while a
            // print is running.
            if (order.SNP <= 0)
            {
                await AppData.ShowMsg("系统提醒", "标准包装必须大于0", true);
                return;
            }
            if (order.PrintQty <= 0)
            {
                await AppData.ShowMsg("系统提醒", "打印数量必须大于0", true);
                return;
            }
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI synchronization context whether PrintData completes
            // or faults, so the wait form closes and IsBusy is cleared on the UI thread.
            await PrintData(this, order.Site_Code, order.Part_Code, order.PrintQty, order.SNP, order.Lot, order.Ref).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void TextSNP_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // An empty Lot defaults to FiFoDate as an eight-digit year-month-day string; a Lot the
            // user has already entered is kept.
            if (string.IsNullOrEmpty(order.Lot)) order.Lot = order.FiFoDate.ConvertToString("yyyyMMdd");
            IsBusy = false;
        }

        private void TextPrintQty_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            if (string.IsNullOrEmpty(order.Lot)) order.Lot = order.FiFoDate.ConvertToString("yyyyMMdd");
            IsBusy = false;
        }
        /// <summary>
        /// Returns true whenever no exception reaches the catch below; the callback's own true or
        /// false result is not passed back to the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> PrintData(ContentPage page, string SiteCode, string PartCode, decimal PrintQty, decimal SNP, string Lot, string Ref)
        {
            try
            {
                JObject rt = null;
                // PrintCommon supplies the printer name, format, copy quantity and report id to
                // this callback.
                await PrintCommon.PrintLabel(page, SiteCode, PartCode, CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty, reportid) =>
                 {
                     string msg = "";
                     // Stays true unless labels were created, so the messages on the failure paths
                     // are shown as errors.
                     bool isError = true;
                     Dictionary<string, object> parameter = new Dictionary<string, object>() {
                        {"Func_ID",CurrUserMenu.Func_ID },
                        {"ID",order.ID},
                        {"FuncType",viewModel.Functype},
                        {"SNP",SNP },
                        {"PrintDate",order.PrintDate },
                        {"PrintQty",PrintQty },
                        {"Location",order.LocCode},
                        {"Lot",Lot},
                        {"Ref",Ref },
                        {"FiFoDate",order.FiFoDate },
                        {"User",AppData.session.CurrentUser.Code},
                        {"Part_ID",order.Part_ID.ConvertTo(Guid.Empty) }
                    };
                     var sql = "exec [SP_LabelCreate_BatchTL] @Func_ID,@ID,@FuncType,@SNP,@PrintDate,@PrintQty,@Location,@Lot,@Ref,@FiFoDate,@User,@Part_ID";
                     rt = await AppData.session.GetData(sql, parameter);
                     // The number of result tables selects the case: more than two means labels
                     // were created and their codes are in Table2; exactly two means a message id
                     // in Table1; otherwise the message id is read from Table.
                     if (rt != null && rt.Count > 2)
                     {
                         try
                         {
                             var lt = rt["Table2"].ToArray();
                             var sql1 = "select * from VB_Label where Code in (";
                             // Each code is quoted, with inner single quotes doubled and a null
                             // code treated as empty; codes A1 and O'K give 'A1','O''K'.
                             sql1 += string.Join(",", lt.Select(a => "'" + (a.Value<string>("Code") ?? "").Replace("'", "''") + "'"));
                             sql1 += ")";
                             isError = false;
                             msg = "标签已生成，已发送至打印机";
                             // The success message is shown before printing starts, so it appears
                             // even if the printer step then fails.
                             await AppData.ShowMsg("系统提醒", msg, isError);
                             var print = await PrintCommon.StartPrintLabel(page, printerName, sql1, dtFromat, printQty, reportid);
                             if (print)
                             {
                                 // Example: Qty 100, AlreadyPrintQty 40 and PrintQty 20 give
                                 // AlreadyPrintQty 60 and CurrPrintQty 40.
                                 order.AlreadyPrintQty += PrintQty;
                                 order.CurrPrintQty = order.Qty - order.AlreadyPrintQty;
                             }
                             return print;
                         }
                         catch
                         {
                             msg = "数据异常";
                             await AppData.ShowMsg("系统提醒", msg);
                             return false;
                         }
                     }
                     else if (rt != null && rt.Count == 2)
                     {
                         var dt = rt["Table1"].ToArray();
                         if (dt.Length > 0)
                         {
                             // The Msg column of the first row holds an id that GetMsg turns into
                             // display text.
                             var resultid = dt.FirstOrDefault()["Msg"].ConvertTo<string>("");
                             msg = await AppData.session.GetMsg(resultid);
                         }
                         else
                         {
                             msg = "数据异常";
                         }
                     }
                     else
                     {
                         var dt = rt["Table"].ToArray();
                         if (dt.Length > 0)
                         {
                             var resultid = dt.FirstOrDefault()["Msg"].ConvertTo<string>("");
                             msg = await AppData.session.GetMsg(resultid);
                         }
                         else
                         {
                             msg = "数据异常";
                         }
                     }
                     // An empty message is not shown.
                     if (!string.IsNullOrWhiteSpace(msg))
                         await AppData.ShowMsg("系统提醒", msg, isError);
                     return false;
                 });
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message, true);
                // Records the form and method name with the exception text and stack trace.
                await AppData.session.AppendLog("FrmOrderLabelDetailTL.PrintData", LogOPTTypeEnum.Form, ex.Message, ex.StackTrace, "");
                return false;
            }
            return true;
        }

        private async void btnHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Opens the reprint page for the same order; IsBusy is cleared only after the
            // navigation push completes.
            FrmLabelTLPrint page = new FrmLabelTLPrint(CurrUserMenu, order);
            var a = "重打印";
            page.Title = Title + a;
            await Navigation.PushAsync(page);
            IsBusy = false;
        }
    }
}
