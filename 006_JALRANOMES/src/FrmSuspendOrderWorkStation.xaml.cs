/*
 * Suspends a work order for the device's configured workstation, identified by a staff card
 * scanned or entered on the page. On first appearance it reads the menu function's settings to get
 * the card prefix rule and reads the workstation code from the user settings. A scan popup fills
 * the card code. Confirming checks the reason and prefix, then ScanValue strips the prefix, runs
 * the SP_MES_SuspendOrder stored procedure and shows a message built from the returned row. IsBusy
 * keeps loading and scanning from overlapping.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{ 
    /// <summary>
    /// 暂停恢复工单
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSuspendOrderWorkStation : ContentPage
    {
        /// <summary>
        /// Bound view model holding CardCode, SuspendReason, WorkStationCode and CreateDate, shared
        /// by every handler.
        /// </summary>
        SuspendOrder suspendOrder;
        UserMenu CurrUserMenu;
        private string workStationCode;
        /// <summary>
        /// Keeps LoadData to a single run even if OnAppearing fires again when the page is shown
        /// again.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Prefix every card code must start with; stays empty until LoadData finds a Setting row,
        /// and the last such row wins.
        /// </summary>
        string strRule = "";
        /// <summary>
        /// This constructor leaves CurrUserMenu and suspendOrder null, so OnAppearing returns
        /// before loading anything.
        /// </summary>
        public FrmSuspendOrderWorkStation()
        {
            InitializeComponent();
        }
        public FrmSuspendOrderWorkStation(UserMenu menu)
        {
            this.isFirstLoad = true;
            this.strRule = "";
            this.CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = suspendOrder = new SuspendOrder();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu == null) return;
            AppData.IsAllowClose = false;
            if (isFirstLoad == true)
            {
                isFirstLoad = false;
                if (IsBusy) { return; }
                IsBusy = true;
                // The continuation clears IsBusy whether LoadData finishes normally or faults.
                await LoadData().ContinueWith(a =>
                {
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// 员工卡号规则
        /// </summary>
        /// <returns></returns>
        private async Task LoadData()
        {
            #region 员工卡号规则
            var dParse = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);

            if (dParse != null && dParse.Count > 0 && dParse.ContainsKey("Table"))
            {
                foreach (var item in dParse["Table"].ToArray())
                {
                    // Example: a row with FuncType "Setting" and Value "E" sets strRule to "E".
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        this.strRule = item.Value<string>("Value");
                    }
                }
                //读取工位代码
                workStationCode = await AppData.session.GetUserSetting("WorkStation");
                suspendOrder.WorkStationCode = workStationCode;
            }
            #endregion
        }
        /// <summary>
        ///ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {  
            if (string.IsNullOrWhiteSpace(suspendOrder.SuspendReason))
            {
                await AppData.ShowMsg("系统提示", "暂停原因不能为空。", true, 1500);//暂停原因不能为空
            }
            else
            {
                // The prefix rule is checked against the card code, which the request sends.
                if (!string.IsNullOrEmpty(suspendOrder.CardCode) && suspendOrder.CardCode.StartsWith(strRule))
                {
                    await ScanValue("Suspend");
                }
                else
                {
                    await AppData.ShowMsg("系统提示", "员工卡号规则为：" + strRule + "+代码", true, 1500);
                }
            }

            // Cleared after every attempt, whether or not the request was sent.
            suspendOrder.SuspendReason = string.Empty;
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanValue(string type)
        {
            var result = false;
            try
            {
                suspendOrder.CreateDate = await AppData.session.GetServerTime();
                // Example: strRule "E" and card "E1234" give "1234"; Replace removes every
                // occurrence, so "E12E" gives "12".
                var STFCode = string.IsNullOrWhiteSpace(strRule) ? suspendOrder.CardCode : suspendOrder.CardCode.Replace(strRule, "");
                var strSql = ""; string strMsg = "";
                if (workStationCode == "")
                {
                    var aa = await AppData.session.GetMsg("NotExistsWorkStation"); //不存在的工位
                    await AppData.ShowMsg("系统提示", aa, true, 1500);//不存在的工位！
                    return false;
                }
                // Arguments in order: action type, the literal source 'WorkStation', staff code,
                // workstation code and user ID, each passed through SqlQuote.
                strSql = "exec [dbo].[SP_MES_SuspendOrder] '" + SqlQuote(type) + "','WorkStation','" + SqlQuote(STFCode) + "','" + SqlQuote(workStationCode) + "','" + SqlQuote(Convert.ToString(AppData.session.CurrentUser.UserID)) + "'";
                var dsResult = await AppData.session.GetData(strSql, null);
                if (dsResult == null || !dsResult.ContainsKey("Table"))
                {
                    await AppData.ShowMsg("数据异常", "数据异常", true, 1500);
                    return false;
                }
                // With one table, the first row's Msg is a message key; its text is formatted with
                // {0} as the staff code and {1} as States.
                if (dsResult.Count == 1 && dsResult.ContainsKey("Table"))
                {
                    var rows = dsResult["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        var row = rows.FirstOrDefault();

                        int States = row.Value<int>("States");
                        string Msg = row.Value<string>("Msg"); ;
                        strMsg = string.Format(await AppData.session.GetMsg(Msg), STFCode, States);
                        await AppData.ShowMsg("数据异常", strMsg, true, 1500);
                    }
                }
                else if (dsResult.Count == 2 && dsResult.ContainsKey("Table"))
                {
                    var rows = dsResult["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        var row = rows.FirstOrDefault();
                        // With two tables, CreateDate is refreshed from the server time again.
                        suspendOrder.CreateDate = await AppData.session.GetServerTime();
                        string main = row.Value<string>("StaffCode");
                    }

                }
                return result;
            }
            catch (Exception)
            {
                await AppData.ShowMsg("数据异常","数据异常", true, 1500);
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so each value stays inside its SQL literal, e.g. O'Neil becomes
        /// O''Neil; null returns null.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            // This shares the IsBusy flag with OnAppearing, so a scan is ignored while settings
            // are still loading.
            if (IsBusy) { return; }
            IsBusy = true;
            FrmScan frmScan = new FrmScan();
            //扫描
            frmScan.OnScaned += (result) =>
            {
                suspendOrder.CardCode = result; //设置员工卡号
                IsBusy = false;
            };
            frmScan.OnCancel += (result) => IsBusy = false;
            await PopupNavigation.Instance.PushAsync(frmScan, true);
        }
        private void Reson_Clicked(object sender, EventArgs e)
        {
        }
    }
}
