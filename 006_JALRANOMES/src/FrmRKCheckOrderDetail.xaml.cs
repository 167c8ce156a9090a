/*
 * Drives a page that works through the check items of one check order. The first appearance with a
 * menu loads lookup lists and user settings and fetches the order. After that, scans first load an
 * order by number and then identify a part. Each scanned part gets the next check item that has no
 * value yet. The value is entered by hand, by OK/NG, or from a device interface, and is evaluated
 * by ShowResultBtn. Next saves it and moves on until every item is filled. IsBusy keeps the scan
 * and history handlers from running twice at once.
 */
using JALRANO.Core;
using JALRANO.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRKCheckOrderDetail : ContentPage
    {
        /// <summary>
        /// Shared with the XAML bindings; every handler reads and writes page state through this
        /// object.
        /// </summary>
        RKCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and then OnAppearing skips all
        /// loading.
        /// </summary>
        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Ensures lookup lists and settings load only once, not each time the page reappears after
        /// a pushed history page.
        /// </summary>
        bool isFirstLoad = true;

        public FrmRKCheckOrderDetail()
        {
            InitializeComponent();
            viewModel = new RKCheckOrderDetailViewModel();
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        /// <summary>
        /// The given check order is stored before loading, and the order row stays hidden until
        /// LoadSetting confirms the order has an ID.
        /// </summary>
        public FrmRKCheckOrderDetail(JALRANO.Core.UserMenu menu, QCSCheckOrder qcsCheckOrder)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            viewModel = new RKCheckOrderDetailViewModel();
            viewModel.qcsCheckOrder = qcsCheckOrder;

            viewModel.IsShowScanText = true;
            viewModel.IsShowRO = false;
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // Lookup lists are awaited one after another, and LoadSetting runs only after
                    // all five have returned.
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("WMS_CheckMethod");
                    await AppData.session.GetListBox("MES_InputType");
                    await AppData.session.GetListBox("RuleType");
                    await AppData.session.GetListBox("MES_InputMethod");
                    await LoadSetting();
                }
            }
        }

        private async Task LoadSetting()
        {
            // WorkStation and DeviceCode are kept on the view model, presumably for later calls
            // such as the interface reads.
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await AppData.session.GetUserSetting("DeviceCode");

            // The continuation runs on the captured UI context, and Unwrap makes the outer await
            // also wait for the async lambda. IsCompleted is also true for a faulted task, so only
            // the non-blank order ID decides whether the order row appears.
            await viewModel.GetScatter().ContinueWith(async a => {
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
                {
                    viewModel.IsShowRO = true;
                }
                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() => txtScanText.Focus());
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }


        private async void Scan_Clicked(object sender, EventArgs e)
        {
            // IsBusy is cleared only in the continuations below, so a handler that returns early
            // must not set it.
            if (IsBusy) return;
            IsBusy = true;

            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                var scan = new FrmScan();
                // With an empty scan box a scanner popup opens instead. Its result runs ExecScan
                // later, outside the IsBusy guard, because IsBusy is cleared once the popup is
                // pushed.
                scan.OnScaned += async (String result) =>
                {
                    viewModel.ScanText = result;
                    await ExecScan();
                };
                await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(scan, true).ContinueWith(a => { IsBusy = false; });
            }
            else
            {
                await ExecScan().ContinueWith(a => { IsBusy = false; });
            }
        }
        private async Task ExecScan()
        {
            // Before an order is shown, the scanned text is an order number; afterwards it
            // identifies a part, and a successful part scan opens its first unfilled item.
            if (viewModel.IsShowRO==false)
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
            // All three guards must pass: the current value was evaluated, items exist and the
            // order is not past its end date, and a value is present.
            if (!viewModel.checkorderdetail.IsNext) return;
            if (viewModel.potrolCheckDetailListItems.Count == 0 || viewModel.IsEndDate) return;
            if (string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue)) return;
            if (await viewModel.ScanCheckValue() && viewModel.potrolCheckDetailListItems.Count > 0)
            {
                // The saved value and result are copied onto the matching list item. Without this,
                // GetNext would keep finding the same item still blank.
                var newResult = viewModel.potrolCheckDetailListItems.Where(a => a.CheckOrderDetailPIDCheck_ID.Equals(viewModel.checkorderdetail.CheckOrderDetailPIDCheck_ID));
                if (newResult.Count() > 0)
                {
                    newResult.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                    newResult.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                }
                await GetNext();
            }
        }

        private async Task GetNext()
        {
            // The first item with a blank CheckValue is the next to check, so list order sets the
            // check order.
            var result = viewModel.potrolCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (result.Count() > 0)//未完成检验单
            {
                // Progress counts filled items plus one. For example, 5 items with 2 blank gives
                // 5-2+1 = 4, shown as 4/5.
                viewModel.NextBtnTitle = $"下一项【{viewModel.potrolCheckDetailListItems.Count-result.Count()+1}/{viewModel.potrolCheckDetailListItems.Count}】";

                var rkcheckorderdetail = result.FirstOrDefault();
                // Copies the chosen item into the single editing object that the detail panel
                // binds to.
                viewModel.checkorderdetail.ToMap(rkcheckorderdetail);

                viewModel.IsShowCD = true;
                await ShowResultBtn();//检验按钮
                txtInput.Focus();

            }
            else
            {
                // When no blank items remain, a completion message shows and the history area
                // appears in place of the detail panel.
                var sCompletewords = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", sCompletewords, false, 1500);
                viewModel.IsShowHis = true;
                viewModel.IsShowCD = false;
                Device.BeginInvokeOnMainThread(() => txtScanText.Focus());
            }
        }

        private async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            // Lists scatter orders in Start status for picking. Single quotes in the check order
            // ID are doubled so it stays one SQL string literal.
            var strWhere = $"select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so left join VW_MES_PatrolOrderDetail pod on pod.MID='{viewModel.qcsCheckOrder.ID?.Replace("'", "''")}' and so.ID=pod.ScatterOrderID where ScatterOrderStatus='Start'";
            string[] showCols = { "S1", "S2" };

            var frm = new FrmGetList(strWhere, "S1 desc", showCols);
            frm.OnSelected += async (object value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    // The picked row's S1 column holds the order number and goes through the same
                    // path as a scanned number.
                    await LoadOrder(model.S1);
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }


        private async Task LoadOrder(string number)
        {
            // Clearing ID first means a non-blank ID afterwards can only come from this GetScatter
            // call.
            viewModel.scatterOrder.Number = number;
            viewModel.scatterOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async a => {
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                {
                     viewModel.IsShowRO = true;
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }
                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() => txtScanText.Focus());
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        } 

        private async void Ok_Clicked(object sender, EventArgs e)
        {
            // OK and NG only fill in 1 or 0. The pass result still comes from the rule check in
            // ShowResultBtn.
            viewModel.checkorderdetail.CheckValue = "1";
            await ShowResultBtn();
        }

        private async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "0";
            await ShowResultBtn();
        }

        private async Task ShowResultBtn()
        {
            // Null InputType or InputMethod become empty strings, so the comparisons below never
            // see null.
            var InputType = Common.ConvertTo<string>(viewModel.checkorderdetail.InputType, "");
            var InputMethod = Common.ConvertTo<string>(viewModel.checkorderdetail.InputMethod, "");
            var value = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";

            if (string.IsNullOrWhiteSpace(value))
            {
                viewModel.checkorderdetail.IsNext = false;
            }
            // For interface input, the typed value is replaced by one read through the view model.
            // An empty read clears the value and hides both result buttons.
            if (InputType == "Interface")
            {
                value = await viewModel.GetInterfaceVal();
                if (value == "")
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
                    case "GetDeviceZXPID"://序列号&&规格
                        // Values such as A&&B are split into CheckValue A and Note B, and the note
                        // is saved at once. With fewer than two parts, CheckValue keeps its
                        // earlier content.
                        var values = value.Split(new string[] { "&&" }, StringSplitOptions.None);
                        if (values.Length >= 2)
                        {
                            viewModel.checkorderdetail.CheckValue = values[0];
                            viewModel.checkorderdetail.Note = values[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.checkorderdetail.CheckValue = value;
                        break;
                }
            }
            // The rule type, lower and upper limits and matching string decide pass or fail for
            // the current value.
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue, viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString);
            // A failed interval-time check is not shown as NG. The value is cleared and Next stays
            // blocked, so the item must be checked again later.
            if (!viewModel.checkorderdetail.CheckResult && InputType == "Interface" && InputMethod == "GetIntervalTime")
            {
                await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                viewModel.IsShowOK = false;
                viewModel.IsShowNG = false;
                viewModel.checkorderdetail.CheckResult = false;
                viewModel.checkorderdetail.CheckValue = "";
                viewModel.checkorderdetail.IsNext = false;
                return;
            }
            // Only a non-blank value can enable Next. A pass shows OK, a fail shows NG, and a
            // blank value shows neither.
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
        
        private async void txtInput_Completed(object sender, EventArgs e)
        {
            // Pressing enter on an empty input does nothing, leaving the earlier IsNext state
            // unchanged.
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                await ShowResultBtn();
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the detail panel without saving. The item keeps its blank value in the list,
            // so GetNext will offer it again.
            viewModel.IsShowCD = false;
            Device.BeginInvokeOnMainThread(() => txtScanText.Focus());
        }

        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            //查看历史
            if (IsBusy) return;
            IsBusy = true;
            // A separate view model carries the current detail and order, so loading history data
            // does not alter this page's lists.
            var viewmodel = new RKCheckOrderDetailViewModel { checkorderdetail = viewModel.checkorderdetail, qcsCheckOrder = viewModel.qcsCheckOrder };
            await viewmodel.BindHistDataDetail();
            var page = new FrmRKCheckOrderItems(CurrUserMenu, viewmodel);
            page.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(page).ContinueWith(a => { IsBusy = false; });
        }

        private async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Unlike the per-item history, this passes the page's own view model to the history
            // page.
            var page = new FrmRKCheckOrderItems(CurrUserMenu, viewModel);
            page.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(page).ContinueWith(a => { IsBusy = false; });
        }

        private async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Entering text in the scan box is handled like the scan button with a non-empty box.
            await ExecScan().ContinueWith(a => { IsBusy = false; });
        }

        private async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // Saves the note each time the field loses focus, edited or not.
            await viewModel.SaveNote();
        }
    }
}
