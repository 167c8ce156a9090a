/*
 * Lets a user print labels against one detail line of an executive order. The page is bound to a
 * LabelEOPrintDetail, and the button handler checks the standard pack and the requested quantity
 * before calling PrintData. PrintData passes a callback to PrintCommon.PrintLabel, which supplies
 * the printer, data and report settings. Inside that callback the label-creation procedure runs
 * once, its label rows become print text through PrintCommon.GetPrintLabel, and the text is sent
 * over Bluetooth. IsBusy and the wait form bracket each print, so a second tap cannot start an
 * overlapping run.
 */
using JALRANO.Core;
using JALRANO.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelExecutiveOrderEdit : ContentPage
    {
        /// <summary>
        /// The same instance is the page's BindingContext, so the values checked and printed are
        /// the ones the user edited on screen.
        /// </summary>
        LabelEOPrintDetail order;

        JALRANO.Core.UserMenu CurrUserMenu;

        public FrmLabelExecutiveOrderEdit()
        {
            InitializeComponent();
        }
        string functype;
        public FrmLabelExecutiveOrderEdit(UserMenu menu, LabelEOPrintDetail od,string ft)
        {
            functype = ft;
            this.CurrUserMenu = menu;
            InitializeComponent();

            this.order = od;
            this.BindingContext = od;
        }

        bool isFirstLoad=true;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Only a page opened with a menu clears AppData.IsAllowClose; isFirstLoad is
                // cleared on the first appearance and is not read anywhere else here.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad =false;
                }
            }
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (order.SNP <= 0)
            {
                await AppData.ShowMsg("系统提醒", "标准包装必须大于0", true, 1500);
                return ;
            }
            if (order.CurrPrintQty <= 0)
            {
                await AppData.ShowMsg("系统提醒", "打印数量必须大于0", true, 1500);
                return ;
            }

            // The quantity must lie between 1 and what remains unprinted: with Qty 100 and
            // PrintedQty 60, at most 40 can be printed, so 41 is rejected here.
            if (order.CurrPrintQty <= 0 || order.CurrPrintQty > (order.Qty - order.PrintedQty) )
            {
                await AppData.ShowMsg("系统提醒", "超过允许打印数量", true, 1500);
                return ;
            }
            // This check comes after validation, so a rejected tap never sets the flag; a tap
            // while a print is running returns silently.
            if (IsBusy)
                return ;

            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation is scheduled on the UI context and runs however PrintData ends, so
            // the wait form is closed and IsBusy is cleared.
            await PrintData(order.SiteCode, order.PartCode, order.CurrPrintQty,order.SNP,order.Lot, order.Weight).ContinueWith(async (a) => {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 打印标签
        /// </summary>
        /// <param name="SiteCode">组织编码</param>
        /// <param name="PartCode">物料编码</param>
        /// <param name="CurrPrintQty">打印数量</param>
        /// <param name="SNP">标准包装</param>
        public async Task<bool> PrintData(string SiteCode, string PartCode, decimal CurrPrintQty, decimal SNP,string lot,decimal Weight)
        {
            try {
                
            Newtonsoft.Json.Linq.JObject rt = null;
            // The lambda returns the Bluetooth send result or false; PrintData itself does not use
            // that value.
            await PrintCommon.PrintLabel(SiteCode, PartCode, this.CurrUserMenu.FuncID, LabelSpecCoe.报工可打印数量少于, async (printerName, dt, isprint, printQty, ptType, reportid) =>
            {

                Boolean isError = true;
                string err = "";
                // rt lives outside the callback, so if the callback runs again after a successful
                // creation, the existing labels are rendered and sent again without rerunning the
                // procedure or adding to PrintedQty.
                if (rt != null && rt.Count > 2)
                {
                    try
                    {
                                //首先读取数据
                                var dtLabel = rt["Table2"].ToArray();


                                string prtSql = "select * from VW_WMS_Label where LabelID in (";
                        // Each LabelID from Table2 is quoted with inner apostrophes doubled, so
                        // the IDs A1 and B'2 give the list 'A1','B''2'.
                        prtSql += string.Join(",", from a in dtLabel select "'" + a.Value<string>("LabelID")?.Replace("'", "''") + "'");
                        prtSql += ")";
                        var prttext = PrintCommon.GetPrintLabel(ptType, dtLabel, prtSql, dt, printQty, reportid);

                        isError = false;
                        err = "打印完成，已发送至打印机";
                        await AppData.ShowMsg("系统提醒", err, isError, 1500);
                        return await FileHelper.Instance.BLESendText(prttext, printerName);
                    }
                    catch
                    {
                        err = "数据异常";
                        await AppData.ShowMsg("系统提醒", err, true, 1500);
                        return false;
                    }
                }


                // Lot and func type have their apostrophes doubled, and Location is always passed
                // empty.
                string getvp = string.Format("exec [SP_WMS_LabelCreate_ByExecutiveOrder] @DetailID = '{0}', @Lot = N'{1}', @PrintQty = {2},@SNP = {3}, @UserID = N'{4}',@FuncType=N'{5}',@Location='{6}',@Weight={7}"
                    , order.ID, lot?.Replace("'", "''"), CurrPrintQty,SNP, AppData.session.CurrentUser.UserID,functype?.Replace("'", "''"),"",Weight);
                rt = await AppData.session.GetData(getvp, null);
                // More than two result tables means labels were created, with the label rows in
                // Table2; exactly two means a message in Table1; any other count means a message
                // in Table.
                if (rt != null && rt.Count > 2)
                {
                    

                    try
                    {
                        //首先读取数据
                        var dtLabel = rt["Table2"].ToArray();


                        string prtSql = "select * from VW_WMS_Label where LabelID in (";
                        prtSql += string.Join(",", from a in dtLabel select "'" + a.Value<string>("LabelID")?.Replace("'", "''") + "'");
                        prtSql += ")";
                        var prttext = PrintCommon.GetPrintLabel(ptType, dtLabel, prtSql, dt, printQty, reportid);

                        isError = false;
                        err = "打印完成，已发送至打印机";
                        await AppData.ShowMsg("系统提醒", err, isError, 1500);

                        // PrintedQty is counted only on this first successful creation, before the
                        // send result is known.
                        order.PrintedQty += CurrPrintQty;
                        return await FileHelper.Instance.BLESendText(prttext, printerName);
                    }
                    catch
                    {
                        err = "数据异常";
                        await AppData.ShowMsg("系统提醒", err, true, 1500);
                        return false;
                    }
                }
                else if (rt != null && rt.Count == 2)
                {
                    var rtData = rt["Table1"].ToArray();
                    if (rtData.Length > 0)
                    {
                        var Msg = Common.ConvertTo<String>(rtData.FirstOrDefault()["Msg"], "");
                        // The Msg value is passed through session.GetMsg to get the text shown to
                        // the user.
                        err = await AppData.session.GetMsg(Msg);
                    }
                    else
                    {
                        err = "数据异常";
                    }
                }
                else
                {
                    var rtData = rt["Table"].ToArray();
                    if (rtData.Length > 0)
                    {
                        var Msg = Common.ConvertTo<String>(rtData.FirstOrDefault()["Msg"], "");
                        err = await AppData.session.GetMsg(Msg);
                    }
                    else
                    {
                        err = "数据异常";
                    }
                }
                // Only the failure paths reach this point, so isError is still true and the
                // message is shown as an error.
                if (!string.IsNullOrWhiteSpace(err))
                    await AppData.ShowMsg("系统提醒", err, isError, 1500);
                return false;
            });
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message, true, 1500);
                await AppData.session.AppendLog("FrmLabelExecutiveOrderEdit.PrintData", LogOPTTypeEnum.系统处理, ex.Message, ex.StackTrace);
                return false;
            }
		// Reached whenever PrintLabel completes without throwing.
		return true;
	}
    }
}
