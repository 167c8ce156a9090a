/*
 * Runs a process inspection page: the operator scans or picks a production order, then scans a
 * part and works through that order's check items one at a time. Startup loads lookup lists and
 * per-function settings once. While no order is shown (IsShowRO false), ExecScan treats scanned
 * text as an order number; after that it treats it as a part ID. GetNext picks the first item with
 * no value, and ShowResultBtn judges the entered or fetched value against the item's rule.
 * Next_Clicked then writes the result back into mesCheckDetailListItems and moves on. The IsBusy
 * flag guards the scan and navigation handlers against running twice at once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.Core.Popup.Pages;
using JALRANO.Utility;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmProcessCheckOrder : ContentPage
    {
        CheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;

        /// <summary>
        /// Makes sure the lookup lists and settings load only on the first appearance of this page,
        /// not again after returning from a pushed history page.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// With this constructor CurrUserMenu stays null, so OnAppearing never loads lists or
        /// settings, and LoadSetting is never reached.
        /// </summary>
        public FrmProcessCheckOrder()
        {
            InitializeComponent();

            viewModel = new CheckOrderDetailViewModel(CurrUserMenu);
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;
            txtScanText.Focus();
        }
        public FrmProcessCheckOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            viewModel = new CheckOrderDetailViewModel(CurrUserMenu);
            viewModel.IsShowScanText = true;
            // Starts in order-scan mode; IsShowRO turns true only once an order's ID has been
            // found.
            viewModel.IsShowRO = false;
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Only a page opened from a menu loads data; IsAllowClose is set false on each such
            // appearance.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("RuleType");

                    await LoadSetting();
                }
            }
        }

        /// <summary>
        /// 加载当前界面的设置参数
        /// </summary>
        /// <returns></returns>
        async Task LoadSetting()
        {
            
            // WorkStation is later used to filter the order list in ShowMoreBtn_Clicked, and
            // deviceCode is stored on the view model.
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");

            viewModel.deviceCode = await AppData.session.GetUserSetting("deviceCode");

            var json = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            // A missing or empty "Table" result skips order loading and only shows an error asking
            // the user to re-enter.
            if (json != null && json.Count > 0 && json.ContainsKey("Table"))
            {
                //赋值

                foreach (var item in json["Table"].ToArray())
                {
                    // Rows of other types are ignored, and a later row of the same type overwrites
                    // an earlier one.
                    switch (item["FuncType"].ToString())
                    {
                        case "Setting":
                            {
                                viewModel.strRule = item.Value<string>("Value");
                                break;
                            }
                        case "MES_CheckType":
                            {
                                viewModel.CheckGroupType = item.Value<string>("Value");
                                break;
                            }
                    }
                }
                // If an order is already started, LoadStartScatter leaves its ID set and the page
                // switches straight into part-scan mode; either way the scan box is cleared and
                // focused.
                await viewModel.LoadStartScatter().ContinueWith(async a =>
                {
                    if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                    {
                        viewModel.IsShowRO = true;
                    }
                    viewModel.ScanText = "";
                    Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();

            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！", true, 1500);
            }
        }

        /// <summary>
        /// 执行扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Scan_Clicked(object sender, EventArgs e)
        {
            // The page's IsBusy flag blocks a second tap while a scan or popup is still in
            // progress; each path clears it in a continuation.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // An empty scan box opens the camera scanner popup, and its result is run through
            // ExecScan. A typed value is run directly.
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                FrmScan frm = new FrmScan();
                frm.OnScaned += async (string result) =>
                {
                    viewModel.ScanText = result;
                    //执行
                    await ExecScan();
                };
                await PopupNavigation.Instance.PushAsync(frm, true).ContinueWith(a => { IsBusy = false; });
            }
            else
            {
                await ExecScan().ContinueWith(a => { IsBusy = false; });
            }
        }
        /// <summary>
        /// 扫描
        /// </summary>
        /// <returns></returns>
        async Task ExecScan()
        {

            // Mode switch: without a loaded order the text is an order number; with one, it is a
            // part ID checked by ScanPID.
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
                return;
            }
            // GetNext runs only if the part scan succeeded and the order has check items. The scan
            // box is cleared in both cases.
            if (await viewModel.ScanPID() && viewModel.mesCheckDetailListItems.Count > 0)
            {
                await GetNext();
            }
            viewModel.ScanText = string.Empty;

        }
        async void Next_Clicked(object sender, EventArgs e)
        {
            // IsNext is set by ShowResultBtn, so Next does nothing until the current value has
            // been evaluated.
            if (!viewModel.checkorderdetail.IsNext)
            {
                //提示未通过不能下一个
                return;
            }
            // Once IsEndDate is set, Next no longer records values.
            if (viewModel.mesCheckDetailListItems.Count > 0 && !viewModel.IsEndDate)
            {
                if (string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
                {
                    return;
                }
                // The value and its pass/fail result are copied onto the matching list item.
                // Because GetNext looks for items whose CheckValue is empty, this write is what
                // marks the item done.
                if (await viewModel.ScanCheckValue())
                {
                    //保存填写值到这条记录里
                    var tempList = viewModel.mesCheckDetailListItems.Where(a => { return a.CheckOrderDetail_ID.Equals(viewModel.checkorderdetail.CheckOrderDetail_ID); });
                    if (tempList.Count() > 0)
                    {
                        tempList.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                        tempList.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                    }
                    if (viewModel.mesCheckDetailListItems.Count > 0)
                    {
                        //获取下一条要检验项目
                        await GetNext();
                    }
                }
            }
         }


        async Task GetNext()
        {
            //获取下一条要检验项目
            var list = viewModel.mesCheckDetailListItems.Where(a => { return string.IsNullOrWhiteSpace(a.CheckValue); });
            if (list.Count() > 0)
            {
                // The counter shows the position of the next item. Example: 5 items with 2 still
                // empty gives 5 - 2 + 1, shown as 3/5.
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.mesCheckDetailListItems.Count - list.Count() + 1, viewModel.mesCheckDetailListItems.Count);
                CheckOrderDetail item = list.FirstOrDefault();
                //判断输入方式线条码或接口获取，、否则等待手动输入
                viewModel.checkorderdetail.ToMap(item);
                viewModel.IsShowCD = true;
                await this.ShowResultBtn();

                txtInput.Focus();
            }
            else
            {
                //提示检验已完成
                string info = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", info, false, 1500);

                viewModel.IsShowHis = true;
                viewModel.IsShowCD = false;
                Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });

            }
        }


        /// <summary>
        /// 打开其他工单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            //获取当前工位正在生产的工单
            string sql = string.Format("select wss.ScatterOrderNumber S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_WorkStationStatus wss inner join VW_MES_ScatterOrder so on wss.ScatterOrderID=so.ID "
           + " where wss.ScatterOrderStatus='Start' and wss.WorkStationCode='{0}' and isnull(so.IsProcessCheck,0)=1",
             (viewModel.workStation ?? "").Replace("'", "''"));
            FrmGetList frm = new FrmGetList(sql, "S1 desc", new string[] { "S1", "S2" }, null);
            frm.OnSelected += async (object value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    // S1 holds the order number from the query, so picking a row loads that order
                    // as if it had been scanned.
                    await LoadOrder(model.S1);
                }

            };
            await PopupNavigation.Instance.PushAsync(frm, true);
        }

        /// <summary>
        /// 根据工单号加载工单
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        async Task LoadOrder(string number)
        {
            viewModel.scatterOrder.Number = number;
            // The old ID is cleared first because success is judged by a non-empty ID afterwards;
            // a leftover ID from the previous order would otherwise look like a match.
            viewModel.scatterOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async a => {
                // The continuation runs on the calling context and is awaited in full.
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                {
                    viewModel.IsShowRO = true;
                }
                else
                {
                    // ScanBtnTitle names the kind of entry that was not found.
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }

                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        /// <summary>
        /// 填写值为1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Ok_Clicked(object sender, EventArgs e)
        {

            // The OK and NG buttons set the value to "1" or "0" and then re-run the same
            // evaluation as typed input.
            viewModel.checkorderdetail.CheckValue = "1";
            await this.ShowResultBtn();
        }
        /// <summary>
        /// 填写值为0
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void NG_Clicked(object sender, EventArgs e)
        {

            viewModel.checkorderdetail.CheckValue = "0";
            await this.ShowResultBtn();
        }

        /// <summary>
        /// 显示结果按钮的状态
        /// </summary>
        async Task ShowResultBtn()
        {
            // Leaving this method, IsNext is true exactly when a non-empty value remains. When it
            // does, one of IsShowOK or IsShowNG is true: OK for a pass, NG for a fail. The early
            // returns leave both false.
            viewModel.checkorderdetail.IsNext = false;

            string InputType = viewModel.checkorderdetail.InputType.ConvertTo<string>("");//获取方式接口\Boolean
            string InputMethod = viewModel.checkorderdetail.InputMethod.ConvertTo<string>("");//是集方法
            string CheckValue = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";
            //接口获取需重新赋值
            if (InputType == "Interface")
            {
                // Interface items ignore any typed value and use what GetInterfaceVal returns. An
                // empty return clears the value and blocks Next.
                string newCheckValue = await viewModel.GetInterfaceVal();
                CheckValue = newCheckValue;
                if (CheckValue == "")
                {
                    await AppData.ShowMsg("系统提醒", "接口方法未获取到有效值 ！", true, 1500);
                    viewModel.IsShowOK = false;
                    viewModel.IsShowNG = false;
                    viewModel.checkorderdetail.CheckResult = false;
                    viewModel.checkorderdetail.CheckValue = "";
                    return;
                }
                switch (InputMethod)
                {
                    case "GetDevicePID":
                    case "GetDeviceZXPID":
                    case "CheckBomQty":
                        {
                            // These methods return "value&&note". For example, "12.5&&ok" stores
                            // 12.5 as the value and ok as the note, and the note is saved right
                            // away. Without "&&", the value keeps whatever it held before.
                            string[] arrNewValue = CheckValue.Split(new string[] { "&&" }, StringSplitOptions.None);
                            if (arrNewValue.Length >= 2)
                            {
                                viewModel.checkorderdetail.CheckValue = arrNewValue[0];
                                viewModel.checkorderdetail.Note = arrNewValue[1];
                                await viewModel.SaveNote();
                            }
                            // For CheckBomQty a first part of "0" counts as a failure. The note
                            // returned by the interface is shown, and the value is cleared so Next
                            // stays blocked.
                            if (InputMethod == "CheckBomQty" && arrNewValue[0] == "0")
                            {
                                //未通过
                                await AppData.ShowMsg("系统提醒", viewModel.checkorderdetail.Note, true, 1500);
                                viewModel.IsShowOK = false;
                                viewModel.IsShowNG = false;
                                viewModel.checkorderdetail.CheckResult = false;
                                viewModel.checkorderdetail.CheckValue = "";
                                viewModel.checkorderdetail.IsNext = false;
                                return;
                            }
                            break;
                        }
                    default:
                        // Other interface methods store the fetched text unchanged as the value.
                        viewModel.checkorderdetail.CheckValue = CheckValue;
                        break;
                }
            }
            else if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                // 填写方式为输入时，如果规定值有值，即可下一步
                viewModel.checkorderdetail.IsNext = true;
            }

            //验证规定值
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue, viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString, "");
            // For GetIntervalTime a failed check is not recorded as NG. The value is cleared so
            // the item cannot be passed until the interval is met.
            if (!viewModel.checkorderdetail.CheckResult && InputType == "Interface" && InputMethod == "GetIntervalTime")
            {
                //未通过
                await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                viewModel.IsShowOK = false;
                viewModel.IsShowNG = false;
                viewModel.checkorderdetail.CheckResult = false;
                viewModel.checkorderdetail.CheckValue = "";
                viewModel.checkorderdetail.IsNext = false;
                return;
            }
            if (viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowOK = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowOK = false;
            }
            if (!viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowNG = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowNG = false;
            }
        }

        async void txtInput_Completed(object sender, EventArgs e)
        {
            // Pressing Enter on an empty input does nothing, so IsNext keeps its last state.
            if (string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                return;
            }
            await this.ShowResultBtn();

        }
        void Cancel_Clicked(object sender, EventArgs e)
        {

            // Cancel only hides the detail panel. Values already saved into the list stay, and the
            // next part scan resumes at the first item still empty.
            viewModel.IsShowCD = false;
            Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
        }




        async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            //绑定维度的历史记录
            CheckOrderDetailViewModel vm = new CheckOrderDetailViewModel(CurrUserMenu)
            {
                checkorderdetail = viewModel.checkorderdetail,
                mesCheckOrder = viewModel.mesCheckOrder,
                scatterOrder = viewModel.scatterOrder,
            };
            vm.CheckGroupType = this.viewModel.CheckGroupType;
            await vm.BindHistDataDetail();

            FrmProcessCheckOrderItems frm = new FrmProcessCheckOrderItems(CurrUserMenu, vm);
            frm.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
            await Navigation.PushAsync(frm).ContinueWith(a => { IsBusy = false; });
        }

        async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // Unlike btnHist_Clicked, this passes the page's own view model to the history page.
            FrmProcessCheckOrderItems frm = new FrmProcessCheckOrderItems(CurrUserMenu, viewModel);
            frm.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");

            await Navigation.PushAsync(frm).ContinueWith(a => { IsBusy = false; });
        }

        async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            // Enter in the scan box goes through the same ExecScan path as the scan button, under
            // the same busy guard.
            await ExecScan().ContinueWith(a => { IsBusy = false; });
        }

        async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // The note is saved every time the note field loses focus, whether or not it changed.
            await viewModel.SaveNote();
        }
    }
}
