/*
 * Runs a packing screen where the user picks or scans a work order, scans PIDs into a box and
 * prints a box label that a stored procedure creates. Both constructors build a PIDPrintViewModel
 * and keep its CurrBoxLabel as Model, so Model and viewModel.CurrBoxLabel are the same label
 * object. That object's IsShowReq, IsEditPID and IsEditQty flags decide which input is active. On
 * first appearance the page loads the default site and then the per-function settings into
 * CurrSetting. ExecNumber fills the label from the order row and refreshes the detail list, and
 * scan, cancel, print and delete all work on that shared label state.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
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
    public partial class FrmPackPrintIn : ContentPage
    {
        /// <summary>
        /// Holds the menu and the values LoadData reads from the function settings. It stays null
        /// with the parameterless constructor, so OnAppearing skips all loading, and the print and
        /// settings paths that read CurrSetting.CurrUserMenu.Func_ID need the menu constructor.
        /// </summary>
        PackPrintSetting CurrSetting;
        /// <summary>
        /// Makes the button setup, site lookup and settings load run only on the first OnAppearing,
        /// although that method runs each time the page appears.
        /// </summary>
        bool isFirstLoad;
        PIDPrintViewModel viewModel;
        /// <summary>
        /// Same object as viewModel.CurrBoxLabel, so any change made through Model is also seen by
        /// the view model.
        /// </summary>
        PIDLabel Model;
        public FrmPackPrintIn()
        {
            isFirstLoad = true;
            InitializeComponent();
            BindingContext = viewModel = new PIDPrintViewModel(this);
            Model = viewModel.CurrBoxLabel;
            // The page starts in PID-entry mode, so a scan goes to the PID before any order is
            // chosen.
            viewModel.CurrBoxLabel.IsEditPID = true;
        }
        public FrmPackPrintIn(UserMenu menu)
        {
            CurrSetting = new PackPrintSetting()
            {
                CurrUserMenu = menu
            };
            isFirstLoad = true;
            InitializeComponent();
            BindingContext = viewModel = new PIDPrintViewModel(this);
            Model = viewModel.CurrBoxLabel;
            viewModel.CurrBoxLabel.IsEditPID = true;
            // Sets the view model's menu as well as CurrSetting's menu, so both hold the same
            // UserMenu.
            viewModel.CurrUserMenu = menu;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrSetting != null)
            {
                // Cleared on every appearance, not only the first, as long as the page was built
                // with a menu.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;

                    await PageLanguage.InitBarButton(btnScan, "scanlable");
                    // The site is set before the settings load so that Site_ID is ready before any
                    // order lookup, because ExecNumber filters on CurrBoxLabel.Site_ID.
                    await SetDefaultSite();
                    await LoadData();
                }
            }
        }

        async Task LoadData()
        {
            var obj = await PluginLib.Utility.GetFrmAllSetting(CurrSetting.CurrUserMenu.Func_ID);
            // Without a "Table" result the settings keep their defaults and the user only gets an
            // error message.
            if (obj != null && obj.Count > 0 && obj.ContainsKey("Table"))
            {
                //读取外包装标签报表号
                var arr = obj["Table"].ToArray();

                // Each row carries a FuncType and a Value. A later row with the same FuncType
                // overwrites the earlier one, and an unknown FuncType is ignored.
                foreach (var drv in arr)
                {
                    switch (drv["FuncType"].ToString())
                    {
                        case "Setting":
                            {
                                // The value is a comma list, for example "R01,PC01" gives
                                // PalletReportID "R01" and PalletCode "PC01". Any parts after the
                                // second are ignored. With fewer than two parts, continue moves on
                                // to the next row and leaves both fields unchanged.
                                string[] reportids = ConvertHelper.ConvertTo<string>(drv["Value"], "").Split(',');
                                if (reportids.Length < 2)
                                    continue;
                                CurrSetting.PalletReportID = reportids[0];
                                CurrSetting.PalletCode = reportids[1];
                                break;
                            }
                        case "PrintType":
                            CurrSetting.PrintType = ConvertHelper.ConvertTo<string>(drv["Value"], "");
                            break;
                        case "FormatCode":
                            CurrSetting.FormatCode = ConvertHelper.ConvertTo<string>(drv["Value"], "");
                            break;
                        case "ReportID":
                            CurrSetting.ReportID = ConvertHelper.ConvertTo<string>(drv["Value"], "");
                            break;
                        case "MoveCode":
                            CurrSetting.MoveCode = ConvertHelper.ConvertTo<string>(drv["Value"], "");
                            break;
                        case "PKMInvMove":
                            CurrSetting.PKMfunctype = ConvertHelper.ConvertTo<string>(drv["Value"], "");
                            break;
                    }
                }
                // The "LabelStatus" list is requested here, but its result is not used in this
                // method.
                await AppData.session.GetListBox("LabelStatus", null);
            }
            else
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
        }

        #region 扫描
        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            // The scan result is routed by the current mode. While order entry is shown it is
            // taken as an order number and looked up. Otherwise, in PID mode, it is taken as a
            // PID. In any other mode the result is dropped.
            frm.OnScaned += async (result) =>
            {
                if (Model.IsShowReq)
                {
                    Model.Number = result;
                    await ExecNumber();
                }
                else if (Model.IsEditPID)
                {
                    Model.PID = result;
                    await ScanPID(result);
                }
            };
            await PopupNavigation.Instance.PushAsync(frm, true);
        }
        /// <summary>
        /// Uses the PID already bound to the label from the entry, then puts focus back on txtPID
        /// so the next PID can be typed or scanned at once.
        /// </summary>
        private async Task ScanPID()
        {
            await viewModel.ScanPID(CurrSetting);
            txtPID.Focus();
        }
        /// <summary>
        /// Writes the PID into the label first, because viewModel.ScanPID reads it from
        /// CurrBoxLabel rather than taking it as an argument.
        /// </summary>
        public async Task ScanPID(string pid)
        {
            viewModel.CurrBoxLabel.PID = pid;
            await viewModel.ScanPID(CurrSetting);
        }

        private async void btnPID_Completed(object sender, EventArgs e)
        {
            await ScanPID();
        }

        private async void btnScanPID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanPID(CurrSetting);
        }
        private async void TxtQty_Completed(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Switches between PID and quantity editing. After a click exactly one of the two flags is
        /// true.
        /// </summary>
        private void BtnQty_Clicked(object sender, EventArgs e)
        {
            if (viewModel.CurrBoxLabel.IsEditQty)
            {
                viewModel.CurrBoxLabel.IsEditQty = false;
                viewModel.CurrBoxLabel.IsEditPID = true;
            }
            else
            {
                viewModel.CurrBoxLabel.IsEditPID = false;
                viewModel.CurrBoxLabel.IsEditQty = true;

            }
        }
        /// <summary>
        /// Focuses an Entry as soon as it becomes enabled, so flipping IsEditPID or IsEditQty moves
        /// the cursor to the input that is now active.
        /// </summary>
        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Entry.IsEnabled))
            {
                var txt = sender as Entry;
                if (txt != null && txt.IsEnabled)
                {
                    txt.Focus();
                }
            }

        }

        #region 单据扫描
        /// <summary>
        /// IsBusy blocks a second tap. It is cleared once the popup has been pushed, not when a row
        /// is chosen.
        /// </summary>
        private async void BtnWONumber_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // S1 is the order number, S2 is the part code and name, and S3 is the detail ID. The
            // list shows S1 and S2 and sorts by S2 descending.
            string sql = "select Number S1, Concat(Part_Code,' ',Part_Name) S2,WOOrderDetail_ID S3 from VW_WO_OrderHeader wo where IsEnable=1 and Site_ID = '"
                + AppData.session.CurrentUser.Site_ID + "'";
            string[] fields = new string[2] { "S1", "S2" };
            FrmGetList frm = new FrmGetList(sql, "S2 desc", fields);
            frm.OnSelected += async (value) =>
            {
                var gridModel = value as GridModel;
                if (gridModel != null)
                {
                    // Only the number is taken from the chosen row. ExecNumber then reloads the
                    // full order by site and number.
                    viewModel.CurrBoxLabel.Number = gridModel.S1;
                    if (!string.IsNullOrEmpty(viewModel.CurrBoxLabel.Number))
                    {
                        await ExecNumber();
                    }
                }
            };
            await PopupNavigation.Instance.PushAsync(frm);
            IsBusy = false;
        }

        private async void TxtWONumber_Completed(object sender, EventArgs e)
        {
            await ExecNumber();
        }
        /// <summary>
        /// Looks up the order by site and number. PackQty counts the closed PID labels already tied
        /// to this order detail.
        /// </summary>
        public async Task ExecNumber()
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Site_ID", viewModel.CurrBoxLabel.Site_ID);
            param.Add("Number", viewModel.CurrBoxLabel.Number);
            //添加条件
            var sql = @"select WOOrderDetail_ID ID,Number,Part_Code,Part_Name,Qty,(select Count(ID) from VW_PIDLabel where OrderDetail_ID=wo.WOOrderDetail_ID and Status='Close') AS PackQty  from VW_WO_OrderHeader wo where IsEnable=1 and Site_ID =@Site_ID and Number=@Number";

            JObject obj = await AppData.session.GetData(sql, param);
            if (obj != null && obj["Table"] != null)
            {
                var arr = obj["Table"].ToArray();
                if (arr.Length != 0)
                {
                    // Only the first matching row is used.
                    viewModel.CurrBoxLabel.OrderDetail_ID = arr[0].Value<string>("ID");
                    viewModel.CurrBoxLabel.Number = arr[0].Value<string>("Number");
                    viewModel.CurrBoxLabel.Part_Code = arr[0].Value<string>("Part_Code");
                    viewModel.CurrBoxLabel.Part_Name = arr[0].Value<string>("Part_Name");
                    viewModel.CurrBoxLabel.Qty = arr[0].Value<int>("Qty");
                    viewModel.CurrBoxLabel.PackQty = arr[0].Value<int>("PackQty");
                    // For example, Qty 100 and PackQty 30 give UnPackQty 70.
                    viewModel.CurrBoxLabel.UnPackQty = arr[0].Value<int>("Qty") - arr[0].Value<int>("PackQty"); ;
                    // A valid order hides order entry, switches to PID mode and resets the current
                    // box count.
                    viewModel.CurrBoxLabel.IsShowReq = false;
                    viewModel.CurrBoxLabel.IsEditPID = true;
                    viewModel.CurrBoxLabel.CurrQty = 0;
                }
                else
                {
                    // When the number matches nothing, the order fields are cleared and the screen
                    // goes back to order entry with PID editing turned off.
                    await AppData.ShowMsg("系统提示", "单据无效", true, 1500);
                    viewModel.CurrBoxLabel.OrderDetail_ID = "";
                    viewModel.CurrBoxLabel.Number = "";
                    viewModel.CurrBoxLabel.Part_Code = "";
                    viewModel.CurrBoxLabel.Qty = 0;
                    viewModel.CurrBoxLabel.UnPackQty = 0;
                    viewModel.CurrBoxLabel.PackQty = 0;
                    viewModel.CurrBoxLabel.CurrQty = 0;
                    viewModel.CurrBoxLabel.IsShowReq = true;
                    viewModel.CurrBoxLabel.IsEditPID = false;
                }

                // The detail list is refreshed for both a found and an unfound order. It is
                // skipped only when the query returns no table.
                await viewModel.GetPIDDetailList();
            }
        }
        #endregion
        #region 站点功能
        /// <summary>
        /// The query sorts by IsDefault descending, so the first row is the user's default site. If
        /// no row comes back, Site_ID and Site_Code stay as they were.
        /// </summary>
        public async Task SetDefaultSite()
        {
            //设置默认站点
            var sql2 = "select Site_ID,Site_Code from VW_UserSite where User_ID = @User_ID and Domain_Code = @Domain_Code and Company_Code = @Company_Code and IsEnable = 1 order by IsDefault desc";
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("User_ID", AppData.session.CurrentUser.ID);
            param.Add("Domain_Code", AppData.Domain);
            param.Add("Company_Code", AppData.session.CurrentUser.Company_Code);

            JObject obj1 = await AppData.session.GetData(sql2, param);
            if (obj1 != null && obj1["Table"] != null)
            {
                var arr1 = obj1["Table"].ToArray();
                if (arr1.Length != 0)
                {
                    viewModel.CurrBoxLabel.Site_ID = arr1[0].Value<string>("Site_ID");
                    viewModel.CurrBoxLabel.Site_Code = arr1[0].Value<string>("Site_Code");

                }
            }

        }
        #endregion
        #region 取消
        /// <summary>
        /// Clears only the screen state and makes no database change, unlike delete. The site stays
        /// set.
        /// </summary>
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            Model.OrderDetail_ID = "";
            Model.Number = "";
            Model.Part_ID = "";
            Model.Part_Code = "";
            Model.Part_Name = "";
            Model.Qty = 0;
            Model.IsShowReq = true;
            Model.IsEditPID = false;
            Model.IsEditQty = false;


            Model.PackQty = 0;
            Model.UnPackQty = 0;
            await viewModel.GetPIDDetailList();
        }
        #endregion
        #region 打印
        private async void btnPrint_Clicked(object sender, EventArgs e)
        {
            // The number of selected labels must equal CurrQty, taken as an int. For example,
            // CurrQty 5 with 4 selected items shows a message and prints nothing.
            if (viewModel.boxPrintListItems.Count != ConvertHelper.ConvertTo<int>(Model.CurrQty, 0))
            {
                viewModel.SetMsg("选择的标签数不等于包装数量！", true);
                return;
            }
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            await PrintCommon.GetFrmPrintType(CurrSetting.CurrUserMenu.Func_ID, Model.Site_Code, Model.Part_Code, PrintType.LP);
            try
            {
                // CurrQty is passed as both PrintQty and SNP. The lot is today's date as yyyyMMdd
                // and the reference is empty.
                await PrintData(this, Model.Site_Code, Model.Part_Code, Model.CurrQty, Model.CurrQty, DateTime.Now.ToString("yyyyMMdd"), "");
            }
            finally
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }
        }
        /// <summary>
        /// The outcome is chosen by how many tables the stored procedure returns. More than two
        /// means a label was created. Exactly two means a message comes back in Table1. Any other
        /// count means the message is in Table.
        /// </summary>
        public async Task<bool> PrintData(ContentPage page, string SiteCode, string PartCode, decimal PrintQty, decimal SNP, string Lot, string Ref)
        {
            //添加条件
            try
            {
                JObject obj = null;
                string msg = "";
                var isError = true;
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("Func_ID", CurrSetting.CurrUserMenu.Func_ID);
                param.Add("OrderDetail_ID", Model.OrderDetail_ID);
                param.Add("FuncType", CurrSetting.MoveCode);
                param.Add("SNP", SNP);
                param.Add("PrintDate", DateTime.Now);
                param.Add("PrintQty", PrintQty);
                param.Add("Location", "");
                param.Add("Lot", Lot);
                param.Add("Ref", Ref);
                param.Add("FiFoDate", DateTime.Now);
                param.Add("User", AppData.session.CurrentUser.Code);

                var sqlstr = @" exec [SP_LabelCreate_BatchNew] @Func_ID,@OrderDetail_ID,@FuncType,@SNP,@PrintDate,@PrintQty,@Location,@Lot,@Ref,@FiFoDate,@User";
                obj = await AppData.session.GetData(sqlstr, param);
                // On success, Table2 holds the rows of the newly created label.
                if (obj != null && obj.Count > 2)
                {
                    try
                    {
                        var arraypid = obj["Table2"].ToArray();
                        if (arraypid.Length > 0)
                        {
                            // The first row's ID becomes Label_ID. The update closes this order
                            // detail's open on-line PIDs and points them at that label, so
                            // ExecNumber counts them in PackQty afterwards.
                            Model.Label_ID = arraypid[0].Value<string>("ID");
                            //更新单号
                            var strpid = "update PIDLabel set Label_ID = @Label_ID,Status='Close' where ID in (select PID_ID from OrderPID where OrderDetail_ID =@OrderDetail_ID) and Status='Open' and Type='On-Line'";
                            Dictionary<string, object> updateParam = new Dictionary<string, object>();
                            updateParam.Add("Label_ID", Model.Label_ID);
                            updateParam.Add("OrderDetail_ID", Model.OrderDetail_ID);
                            await AppData.session.DoSQL(strpid, updateParam);
                        }
                        isError = false;
                        msg = "标签已生成，已发送至打印机";
                        //提示消息
                        await AppData.ShowMsg("系统提醒", msg, isError);
                        // The order is reloaded before printing, so the counts and the list
                        // already reflect the PIDs that were just closed.
                        await ExecNumber();
                        //打印
                        await PrintCommon.PrintLabel(null, SiteCode, PartCode, CurrSetting.CurrUserMenu.Func_ID, async (printerName, dt, printQty, reportid) =>
                         {
                             return await Task.Run(async () =>
                             {
                                 try
                                 {
                                     var str = PrintCommon.GetPrintLabel(arraypid, dt, printQty);
                                     return await FileHelper.Instance.BLESendText(str, printerName);
                                 }
                                 catch
                                 {
                                     return false;
                                 }
                             });
                         });
                    }
                    catch
                    {
                        msg = "数据异常";
                        await AppData.ShowMsg("系统提醒", msg);
                        return false;
                    }
                }
                else if (obj != null && obj.Count == 2)   //外包条码已经包过箱
                {
                    // The Msg column holds a code that GetMsg turns into the text shown to the
                    // user.
                    var arr1 = obj["Table1"].ToArray();
                    if (arr1.Length != 0)
                    {
                        string strMsg = ConvertHelper.ConvertTo<string>(arr1.FirstOrDefault()["Msg"], "");
                        msg = await AppData.session.GetMsg(strMsg);
                    }
                    else
                    {
                        msg = "数据异常";
                    }
                }
                else
                {
                    var arr = obj["Table"].ToArray();
                    if (arr.Length != 0)
                    {
                        string strMsg = ConvertHelper.ConvertTo<string>(arr.FirstOrDefault()["Msg"], "");
                        msg = await AppData.session.GetMsg(strMsg);
                    }
                    else
                    {
                        msg = "数据异常";
                    }
                }
                // An empty message text means nothing is shown.
                if (!string.IsNullOrWhiteSpace(msg))
                    await AppData.ShowMsg("系统提醒", msg, isError);
                return false;
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message);
                // Besides the message to the user, the exception is logged with its stack trace
                // under this method's name.
                await AppData.session.AppendLog("FrmPackPrintIn.PrintData", LogOPTTypeEnum.Exception, ex.Message, ex.StackTrace);
                return false;
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// Acts only when an order is loaded. It deletes the detail's open on-line PID labels, then
        /// removes the order-PID links except those pointing to closed labels, so boxes already
        /// printed are kept. Afterwards the screen returns to order entry.
        /// </summary>
        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            if (ConvertHelper.ConvertTo<string>(Model.OrderDetail_ID, "") != "")
            {
                var strpid = " delete PIDLabel where ID in (select ID from VW_PIDLabel where  Status='Open' and Type='ON-Line' and OrderDetail_ID =@OrderDetail_ID); "
                    + "delete OrderPID where OrderDetail_ID =@OrderDetail_ID and PID_ID not in (select ID from VW_PIDLabel where  Status='Close' and Type='ON-Line' and OrderDetail_ID =@OrderDetail_ID); ";
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("OrderDetail_ID", Model.OrderDetail_ID);
                await AppData.session.DoSQL(strpid, param);
                Model.OrderDetail_ID = "";
                Model.Number = "";
                Model.Part_ID = "";
                Model.Part_Code = "";
                Model.Part_Name = "";
                Model.Qty = 0;
                Model.PackQty = 0;
                Model.UnPackQty = 0;
                Model.IsShowReq = true;
                Model.IsEditPID = false;
                Model.IsEditQty = false;
                await viewModel.GetPIDDetailList();
            }
        }
        #endregion
    }
}
