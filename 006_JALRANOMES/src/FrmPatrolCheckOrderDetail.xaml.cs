/*
 * Runs a patrol check on a handheld: the first scan or list pick loads a scatter order by number,
 * later scans go to the view model's ScanPID, and the page then walks through the check items
 * whose CheckValue is still blank. Each value, whether typed, set by the OK and NG buttons or
 * fetched from an interface, is judged by ShowResultBtn, which sets CheckResult, the OK/NG markers
 * and IsNext. Next_Clicked saves the value and copies it into the item list, and GetNext picks the
 * next blank item. The single view model holds all this state, and IsBusy keeps scan and history
 * handlers from running twice.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolCheckOrderDetail : ContentPage
    {
        PatrolCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and then OnAppearing loads
        /// nothing.
        /// </summary>
        UserMenu CurrUserMenu;
        /// <summary>
        /// Cleared before the awaits below, so appearing again while loading does not start a
        /// second load.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Creates the page with no menu and no patrol order, and leaves IsShowRO at the view
        /// model's default.
        /// </summary>
        public FrmPatrolCheckOrderDetail() : base()
        {
            this.InitializeComponent();

            viewModel = new PatrolCheckOrderDetailViewModel();
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;
            txtScanText.Focus();
        }
        public FrmPatrolCheckOrderDetail(UserMenu menu, PatrolCheckOrder patrolcheckorder) : base()
        {
            CurrUserMenu = menu;
            this.InitializeComponent();
            viewModel = new PatrolCheckOrderDetailViewModel();
            viewModel.patrolCheckOrder = patrolcheckorder;

            viewModel.IsShowScanText = true;
            // With IsShowRO false, ExecScan treats the first scan as a scatter order number, not a
            // PID.
            viewModel.IsShowRO = false;           
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Set on every appearance, not only the first one.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("RuleType");
                    // Runs after the list boxes load, and only once per page because of
                    // isFirstLoad.
                    await LoadSetting();
                }
            }
        }
        private async Task LoadSetting()
        {
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await AppData.session.GetUserSetting("deviceCode");
            JObject jsonData = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            // If the function table is missing or empty, only an error message is shown, and
            // LoadCheckingScatter is never called.
            if (jsonData != null && jsonData.Count > 0 && jsonData.ContainsKey("Table"))
            {
                foreach (var item in jsonData["Table"].ToArray())
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "Setting":
                            // The value needs exactly two comma-separated parts: "R1,T1" gives
                            // strRule "R1" and CheckType "T1", while "R1" or "R1,T1,X" is skipped.
                            // A later Setting row overwrites an earlier one.
                            var values = item.Value<string>("Value").Split(',');
                            if (values.Length != 2)
                                continue;
                            viewModel.strRule = values[0];
                            viewModel.CheckType = values[1];
                            break;
                        case "MES_CheckType":
                            viewModel.CheckGroupType = item.Value<string>("Value");
                            break;
                        default:
                            continue;
                    }
                }

                // The continuation runs on the UI synchronization context, and Unwrap makes the
                // await wait for the inner async lambda. IsCompleted is also true for a faulted
                // task, so only the ID check decides whether the order counts as loaded.
                await viewModel.LoadCheckingScatter().ContinueWith(async (a) =>
                {
                    if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                    {
                        viewModel.IsShowRO = true;
                    }
                    viewModel.ScanText = "";

                    Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
            }
            else { await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！"); }
        }

        /// <summary>
        /// An empty scan box opens the camera scan popup. A filled box is handled directly as a
        /// scan.
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                var frmScan = new FrmScan();
                frmScan.OnScaned += async (result) =>
                {
                    viewModel.ScanText = result;
                    //执行扫描操作
                    await ExecScan();
                };
                // IsBusy is released once the popup has been pushed, so the OnScaned callback
                // later runs ExecScan without the busy guard.
                await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan).ContinueWith((a) => { IsBusy = false; });
            }
            else
            {
                //执行扫描操作
                await ExecScan().ContinueWith((a) => { IsBusy = false; });
            }

        }

        /// <summary>
        /// IsShowRO picks the meaning of the scan: before an order is loaded it is an order number,
        /// after that it is a PID. GetNext only runs when ScanPID succeeds and returned items.
        /// </summary>
        private async Task ExecScan()
        {
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
            }
            else
            {
                if (await viewModel.ScanPID() && viewModel.potrolCheckDetailListItems.Count > 0)
                {
                    await GetNext();
                }
                viewModel.ScanText = string.Empty;
            }
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            // Each guard returns silently: no outcome yet, no items, an end date reached, a blank
            // value, or a value the view model rejects when saving.
            if (!viewModel.currPatrolCheckOrderDetail.IsNext) return;
            if (viewModel.potrolCheckDetailListItems.Count == 0 || viewModel.IsEndDate) return;
            if (string.IsNullOrWhiteSpace(viewModel.currPatrolCheckOrderDetail.CheckValue)) return;
            if (!await viewModel.ScanCheckValue()) return;
            if (viewModel.potrolCheckDetailListItems.Count == 0) return;
            // The list entry is matched by PatrolOrderDetailPIDCheck_ID. Copying the value into it
            // is what makes GetNext skip it next time.
            var PatrolCheckDetail = viewModel.potrolCheckDetailListItems.Where(a =>
            a.PatrolOrderDetailPIDCheck_ID.Equals(viewModel.currPatrolCheckOrderDetail.PatrolOrderDetailPIDCheck_ID));

            if (PatrolCheckDetail.Count() > 0)
            {
                PatrolCheckDetail.FirstOrDefault().CheckValue = viewModel.currPatrolCheckOrderDetail.CheckValue;
                PatrolCheckDetail.FirstOrDefault().CheckResult = viewModel.currPatrolCheckOrderDetail.CheckResult;
            }
            await GetNext();
        }
        private async Task GetNext()
        {
            // Pending items are those with a blank CheckValue. With 5 items and 2 blank, the title
            // shows 5 - 2 + 1, which is "4/5".
            var items = from a in viewModel.potrolCheckDetailListItems where String.IsNullOrWhiteSpace(a.CheckValue) select a;
            if (items.Count() > 0)
            {//继续
                viewModel.NextBtnTitle = $"下一项【{ viewModel.potrolCheckDetailListItems.Count - items.Count() + 1}/{viewModel.potrolCheckDetailListItems.Count }】";

                var currItem = items.FirstOrDefault();
                // Makes the first pending item the current detail through ToMap.
                viewModel.currPatrolCheckOrderDetail.ToMap(currItem);

                viewModel.IsShowCD = true;
                // Evaluates straight away, so an interface-type item fetches its value without
                // user input.
                await ShowResultBtn();
                txtInput.Focus();

            }
            else
            {//结束
                // No blank items remain, so the completion message is shown for 1500 ms and the
                // history button appears.
                var msg = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", msg, false, 1500);
                viewModel.IsShowHis = true;
                viewModel.IsShowCD = false;
                Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
            }
        }

        private async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            // Single quotes in the order ID are doubled inside the literal. S1 holds the scatter
            // order number and S2 the part code and name, and only orders in Start, Pause or Stop
            // status are listed.
            var sql = @"select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so left join VW_MES_PatrolOrderDetail pod on pod.MID='" + (viewModel.patrolCheckOrder.ID ?? "").Replace("'", "''") + @"' and so.ID=pod.ScatterOrderID where ScatterOrderStatus in('Start','Pause','Stop')";
            string[] showColumn = {"S1","S2"};
            string gridModel = null;
            var page = new FrmGetList(sql, "S1 desc", showColumn, gridModel);
            page.OnSelected += async (object value) => {
                GridModel cnt = value as GridModel;
                if (cnt != null)
                {
                    // The picked S1 is loaded exactly like a scanned number.
                    await LoadOrder(cnt.S1);
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(page);

        }
        private async Task LoadOrder(string number)
        {
            viewModel.scatterOrder.Number = number;
            // The ID is cleared first, so a stale ID from an earlier order cannot count as found
            // if GetScatter finds nothing.
            viewModel.scatterOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async (a) =>
            {
                if (a.IsCompleted && !String.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                {
                    viewModel.IsShowRO = true;
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!");
                }
                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();


        }
        private async void Ok_Clicked(object sender, EventArgs e)
        {
            // OK stores "1" and NG stores "0", and both are then judged by the item's rule like
            // any typed value.
            viewModel.currPatrolCheckOrderDetail.CheckValue = "1";
            await ShowResultBtn(); 
        }
        private async void NG_Clicked(object sender, EventArgs e)
        {

            viewModel.currPatrolCheckOrderDetail.CheckValue = "0";
            await ShowResultBtn();        
        }
        /// <summary>
        /// Judges the current value and sets which result marker shows and whether Next may
        /// proceed.
        /// </summary>
        private async Task ShowResultBtn()
        {
            var InputType = JALRANO.Core.Common.ConvertTo(viewModel.currPatrolCheckOrderDetail.InputType, "");
            var InputMethod = JALRANO.Core.Common.ConvertTo(viewModel.currPatrolCheckOrderDetail.InputMethod, "");
            var ruleVaule = viewModel.currPatrolCheckOrderDetail.CheckValue?.ToString().Trim() ?? "";
            // A blank value blocks Next until a later call judges a non-blank value.
            if (String.IsNullOrWhiteSpace(ruleVaule)) viewModel.currPatrolCheckOrderDetail.IsNext = false;
            if (InputType == "Interface")
            {
                ruleVaule = await viewModel.GetInterfaceVal();
                // An empty interface result clears the value and both markers, then stops before
                // any rule check.
                if (ruleVaule == "")
                {
                    await AppData.ShowMsg("系统提醒", "接口方法未获取到有效值 ！");
                    viewModel.IsShowOK = false;
                    viewModel.IsShowNG = false;
                    viewModel.currPatrolCheckOrderDetail.CheckResult = false;
                    viewModel.currPatrolCheckOrderDetail.CheckValue = "";
                    return;
                }
                switch (InputMethod)
                {
                    case "GetDevicePID":
                    case "GetDeviceZXPID":
                        //GetDevicePID扫描条码需要包括子条码的返回处理;
                        var tmpresult = ruleVaule.Split(new string[] { "&&" }, StringSplitOptions.None);
                        if (tmpresult.Length >= 2)
                        {
                            viewModel.currPatrolCheckOrderDetail.CheckValue = tmpresult[0];
                            viewModel.currPatrolCheckOrderDetail.Note = tmpresult[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.currPatrolCheckOrderDetail.CheckValue = ruleVaule;
                        break;
                }
            }

            // The rule type, the lower and upper limits and the matching string all come from the
            // current item. The other two arguments are fixed at 0 and "".
            viewModel.currPatrolCheckOrderDetail.CheckResult = await Utility.Utility.IsCheckValue(
                viewModel.currPatrolCheckOrderDetail.RuleType,
                viewModel.currPatrolCheckOrderDetail.CheckValue,
                viewModel.currPatrolCheckOrderDetail.TLLimit,
                viewModel.currPatrolCheckOrderDetail.TULimit,
                0,
                viewModel.currPatrolCheckOrderDetail.MatchingString,
                "");
            // A failed interval-time check is not kept as an NG result: the value is cleared and
            // Next stays blocked.
            if (!viewModel.currPatrolCheckOrderDetail.CheckResult
                && InputType == "Interface"
                && InputMethod == "GetIntervalTime")
            {
                await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.currPatrolCheckOrderDetail.CheckValue + " ！");
                viewModel.IsShowOK = false;
                viewModel.IsShowNG = false;
                viewModel.currPatrolCheckOrderDetail.CheckResult = false;
                viewModel.currPatrolCheckOrderDetail.CheckValue = "";
                viewModel.currPatrolCheckOrderDetail.IsNext = false;
                return;
            }
            // A passing and a failing non-blank value both set IsNext, so an NG result can still
            // be saved. A blank value hides both markers.
            if (viewModel.currPatrolCheckOrderDetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.currPatrolCheckOrderDetail.CheckValue))
            {
                viewModel.IsShowOK = true;
                viewModel.currPatrolCheckOrderDetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowOK = false;
            }
            if (!viewModel.currPatrolCheckOrderDetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.currPatrolCheckOrderDetail.CheckValue))
            {
                viewModel.IsShowNG = true;
                viewModel.currPatrolCheckOrderDetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowNG = false;
            }
        }

        private async void txtInput_Completed(object sender, EventArgs e)
        {
            // Typing Enter in an empty input does nothing, so IsNext keeps its last state.
            if (!string.IsNullOrWhiteSpace(viewModel.currPatrolCheckOrderDetail.CheckValue))
            {
                await ShowResultBtn();
            }

        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the detail panel but keeps any value already entered for the current item.
            viewModel.IsShowCD = false;
            Device.BeginInvokeOnMainThread(() => { txtScanText.Focus(); });
        }

        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Uses a separate view model that shares the current detail and order, so the history
            // it loads does not replace this page's item list.
            var view = new PatrolCheckOrderDetailViewModel();
            view.currPatrolCheckOrderDetail = viewModel.currPatrolCheckOrderDetail;
            view.patrolCheckOrder = viewModel.patrolCheckOrder;
            await view.BindHistDataDetail();

            FrmPatrolTaskItems taskItems = new FrmPatrolTaskItems(CurrUserMenu, view);
            taskItems.Title = $"{Title}-{"检验项目历史"}";
            await Navigation.PushAsync(taskItems).ContinueWith((a) => { IsBusy = false; }); ;
        }

        private async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Passes this page's own view model, so the history page sees the live items.
            FrmPatrolTaskItems taskItems = new FrmPatrolTaskItems(CurrUserMenu, viewModel);
            taskItems.Title = $"{Title}-{"检验项目历史"}";
            await Navigation.PushAsync(taskItems).ContinueWith((a) => { IsBusy = false; }); ;
        }

        private async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // Enter in the scan box runs the same scan path as the Scan button, under the busy
            // guard.
            IsBusy = true;

            //执行扫描操作
            await ExecScan().ContinueWith((a) => { IsBusy = false; });
        }

        private async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // Saves the note whenever its field loses focus, even if it was not changed.
            await viewModel.SaveNote();
        }
    }
}
