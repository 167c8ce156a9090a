/*
 * Lets a user print labels for one order line. The page binds to an OrderMasterDetail and checks
 * the standard pack and print quantity when the print button is pressed. It then calls
 * PrintCommon.PrintLabel, which calls back with a printer, format, quantity and report id. The
 * callback runs a stored procedure that creates label records, builds a query for the new label
 * codes and starts printing, adding the printed quantity to the order when printing reports
 * success. The page's IsBusy flag is the shared guard that keeps the click and completion handlers
 * from overlapping.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelDetail : ContentPage
    {
        OrderMasterDetailViewModel viewModel = null;
        OrderMasterDetail order = null;
        private JALRANO.Core.UserMenu CurrUserMenu = null;
        public FrmOrderLabelDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used when opening the page for an order. The menu supplies Func_ID and the view model
        /// supplies FuncType to the stored procedure. The parameterless constructor leaves order,
        /// viewModel and CurrUserMenu null.
        /// </summary>
        public FrmOrderLabelDetail(UserMenu menu,OrderMasterDetail orderMasterDetail, OrderMasterDetailViewModel vm)
        {
            viewModel = vm;
            CurrUserMenu = menu;

            InitializeComponent();
            order = orderMasterDetail;
            // Bindings on the page resolve against the order itself, so edits to SNP, PrintQty and
            // Lot land on the same object that Button_Clicked and PrintData read.
            this.BindingContext = order;
        }

        /// <summary>
        /// Is cleared on the first appearance that has a menu and is never set back.
        /// </summary>
        bool isFirstLoad = true;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Is set on every appearance, but only when the page was built with a menu.
                AppData.IsAllowClose = false;
               
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                   
                }
            }

        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Both checks run before the IsBusy guard, so an invalid pack or quantity only shows a
            // warning and leaves the busy state and wait form untouched.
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
            // The continuation is scheduled on the UI synchronization context, so the wait form is
            // closed and IsBusy is reset on the UI thread after PrintData finishes, whatever it
            // returns.
            await PrintData(this, order.Site_Code, order.Part_Code, order.PrintQty, order.SNP, order.Lot, order.Ref).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());


        }



        /// <summary>
        /// 批次号为空时，按先进先出日期生成批次号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextSNP_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Only fills Lot when it is empty, so a typed lot is kept. The FIFO date becomes a
            // year, month and day string with no separators.
            if (string.IsNullOrEmpty(order.Lot))
            {
                order.Lot = ConvertHelper.ConvertToString(order.FiFoDate, "yyyyMMdd");
            }
            IsBusy = false;

        }
        /// <summary>
        /// 批次号为空时，按先进先出日期生成批次号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextPrintQty_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            if (string.IsNullOrEmpty(order.Lot))
            {
                order.Lot = ConvertHelper.ConvertToString(order.FiFoDate, "yyyyMMdd");
            }
            IsBusy = false;
        }


        /// <summary>
        /// 打印主加载公共打印组件    
        /// </summary>
        /// <param name="page"></param>
        /// <param name="SiteCode"></param>
        /// <param name="PartCode"></param>
        /// <param name="PrintQty"></param>
        /// <param name="SNP"></param>
        /// <param name="Lot"></param>
        /// <param name="Ref"></param>
        /// <returns></returns>
        public async Task<bool> PrintData(ContentPage page, string SiteCode, string PartCode, decimal PrintQty, decimal SNP, string Lot, string Ref)
        {
            try
            {
                JObject rt = null;
                // CurrUserMenu.Func_ID is passed here and inside the callback, so this needs the
                // constructor that takes a menu. The lambda's bool goes back to PrintLabel. This
                // method's own result depends only on whether an exception escapes.
                await PrintCommon.PrintLabel(page, SiteCode, PartCode, CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty, reportid) =>
                 {
                     string msg = "";
                     bool isError = true;
                     // Keys match the named parameters in the procedure call below. Part_ID falls
                     // back to Guid.Empty when it cannot be converted.
                     var prop = new Dictionary<string, object>();
                     prop.Add("Func_ID", CurrUserMenu.Func_ID);
                     prop.Add("ID", order.ID);
                     prop.Add("FuncType", this.viewModel.Functype);
                     prop.Add("SNP", SNP);
                     prop.Add("PrintDate", order.PrintDate);
                     prop.Add("PrintQty", PrintQty);
                     prop.Add("Location", order.LocCode);
                     prop.Add("Lot", Lot);
                     prop.Add("Ref", Ref);
                     prop.Add("FiFoDate", order.FiFoDate);
                     prop.Add("User", AppData.session.CurrentUser.Code);
                     prop.Add("Part_ID", ConvertHelper.ConvertTo(order.Part_ID, Guid.Empty));

                     string procSQl = "exec [SP_LabelCreate_BatchNew] @Func_ID,@ID,@FuncType,@SNP,@PrintDate,@PrintQty,@Location,@Lot,@Ref,@FiFoDate,@User,@Part_ID";

                     rt = await AppData.session.GetData(procSQl, prop);
                     // The result's property count picks the branch. Three or more tables means
                     // labels were created and listed in Table2. Exactly two means a blocking
                     // message in Table1. Anything else reads a message from Table.
                     if (rt != null && rt.Count > 2)
                     {

                         try
                         {
                             var labels = Utility.ToArray(rt["Table2"]);
                             string sql1 = $"select * from VB_Label where Code in (";
                             // Each code is wrapped in single quotes with embedded quotes doubled,
                             // and a missing code becomes an empty string. For example, codes A1
                             // and B'2 give in ('A1','B''2').
                             sql1 += $"{string.Join(",", labels.Select(a => { return "'" + (a.Value<string>("Code") ?? "").Replace("'", "''") + "'"; }))}";
                             sql1 += ")";
                             isError = false;
                             msg = "标签已生成，已发送至打印机";
                             await AppData.ShowMsg("系统提醒", msg, isError);

                             // The success message is shown before printing starts, so it appears
                             // even if StartPrintLabel later returns false.
                             var flag = await PrintCommon.StartPrintLabel(page, printerName, sql1, dtFromat, printQty, reportid);//标签                                
                             if (flag)
                             {
                                 // Added only when printing reports success. For example, 10
                                 // already printed plus a PrintQty of 5 gives 15.
                                 order.AlreadyPrintQty += PrintQty;
                             }
                             return flag;
                         }
                         catch
                         {
                             msg = "数据异常";
                             await AppData.ShowMsg("系统提醒", msg);
                             return false;
                         }
                     }
                     else
                     {
                         if (rt != null && rt.Count == 2) //卡控提示
                         {
                             var token = Utility.ToArray(rt["Table1"]);
                             if (token.Length > 0)
                             {
                                 // The first row's Msg value is passed through session.GetMsg to
                                 // get the text that is shown. An empty table falls back to a
                                 // generic data error message.
                                 var Msg = ConvertHelper.ConvertTo<string>(token.FirstOrDefault()["Msg"], "");
                                 msg = await AppData.session.GetMsg(Msg);
                             }
                             else
                             {
                                 msg = "数据异常";
                             }
                         }
                         else
                         {
                             var token = Utility.ToArray(rt["Table"]);
                             if (token.Length > 0)
                             {
                                 var Msg = ConvertHelper.ConvertTo<string>(token.FirstOrDefault()["Msg"], "");
                                 msg = await AppData.session.GetMsg(Msg);
                             }
                             else
                             {
                                 msg = "数据异常";
                             }
                         }

                         // isError is still true on this path, so the message is shown as an
                         // error.
                         if (!string.IsNullOrWhiteSpace(msg))
                         {
                             await AppData.ShowMsg("系统提醒", msg, isError);
                         }
                         return false;
                     }
                 });

            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message, true);
                await AppData.session.AppendLog("FrmOrderLabelDetail.PrintData", LogOPTTypeEnum.Error, ex.Message, ex.StackTrace);
                return false;
            }

            // Reached whenever PrintLabel completes without throwing, including when the callback
            // returned false.
            return true;
        }

        private async void btnHis_Clicked(object sender, EventArgs e)
        {
            // The guard stays set until PushAsync completes, so a second tap cannot push the
            // history page twice.
            if (IsBusy) return;
            IsBusy = true;
            FrmLabelPrintHist frm = new FrmLabelPrintHist(CurrUserMenu, order);
            string invokeText = "重打印";
            // The history page title is this page's title with a reprint suffix appended.
            frm.Title = $"{this.Title}{invokeText}";
            await Navigation.PushAsync(frm);
            IsBusy = false;
        }
    }
}
