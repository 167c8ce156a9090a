/*
 * Runs a special check order on a scanning device in two stages. First, a scanned or picked
 * scatter order number loads the order. Once the order is loaded, each scan is treated as a PID,
 * and the page walks through that PID's check items one at a time. For each item, a value is
 * typed, set with OK/NG, or fetched from an interface, then judged against the item's rule and
 * limits. Every handler reads and writes the single view model bound to the page, and the IsShowRO
 * flag decides what a scan means. IsBusy stops a second scan or navigation from starting while one
 * is still running.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSpecialCheckOrderDetail : ContentPage
    {
        /// <summary>
        /// Shared state for every handler; it is also the page's BindingContext, so flag changes
        /// here drive which panels and buttons are visible.
        /// </summary>
        private SpecialCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Makes the list-box and setting loads in OnAppearing run once, not again each time the
        /// page reappears after a pushed history page is popped.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and OnAppearing then skips all
        /// loading.
        /// </summary>
        private UserMenu CurrUserMenu;
        public FrmSpecialCheckOrderDetail()
        {
            InitializeComponent();
            viewModel = new SpecialCheckOrderDetailViewModel();
            viewModel.IsShowScanText = true;
            this.BindingContext = viewModel;
            txtScanText.Focus();
        }
        /// <summary>
        /// IsShowRO starts false, so the first scan is read as a scatter order number rather than a
        /// PID.
        /// </summary>
        public FrmSpecialCheckOrderDetail(UserMenu menu, QCSCheckOrder qcsCheckOrder)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new SpecialCheckOrderDetailViewModel();
            viewModel.qcsCheckOrder = qcsCheckOrder;
            viewModel.IsShowScanText = true;
            viewModel.IsShowRO = false;
            this.BindingContext = viewModel;
            txtScanText.Focus();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Equals(null, CurrUserMenu))
                return;
            // Set on every appearance, before the first-load check.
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
        /// <summary>
        /// Loads the station and device settings before LoadCheckingScatter. The continuation runs
        /// on the UI synchronization context, and Unwrap makes the await wait for the inner async
        /// lambda as well, not just for its scheduling.
        /// </summary>
        private async Task LoadSetting()
        {
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await AppData.session.GetUserSetting("DeviceCode");
            await viewModel.LoadCheckingScatter().ContinueWith(async a =>
            {
                if (a.IsCompleted)
                {
                    // A non-blank scatter order ID means an order is already in progress, so
                    // scanning switches straight to PID mode.
                    if (!string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                    {
                        this.viewModel.IsShowRO = true;
                    }
                }
                viewModel.ScanText = "";
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        /// <summary>
        /// With an empty scan box, a scanner popup is opened instead. IsBusy is cleared as soon as
        /// the popup has been pushed, so the later OnScaned callback runs ExecScan without the busy
        /// guard.
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            this.IsBusy = true;
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                var s = new FrmScan();
                s.OnScaned += async (result) =>
                {
                    viewModel.ScanText = result;
                    await ExecScan();
                };
                await PopupNavigation.Instance.PushAsync(s).ContinueWith(a =>
                {
                    this.IsBusy = false;
                });
            }
            else
            {
                await this.ExecScan().ContinueWith(a =>
                {
                    this.IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Chooses what the scan text means. While no order is loaded it is an order number; after
        /// that it is a PID. When ScanPID succeeds and the PID has check items, the first unfilled
        /// item is shown.
        /// </summary>
        private async Task ExecScan()
        {
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
            }
            else
            {
                if (await viewModel.ScanPID())
                {
                    if (viewModel.potrolCheckDetailListItems.Count > 0)
                    {
                        await GetNext();
                    }
                }
                viewModel.ScanText = string.Empty;
            }
        }
        /// <summary>
        /// Requires IsNext, which ShowResultBtn sets once a non-blank value has been judged OK or
        /// NG. Nothing happens after the end date or with an empty item list.
        /// </summary>
        private async void Next_Clicked(object sender, EventArgs e)
        {
            if (!viewModel.checkorderdetail.IsNext) return;
            if (viewModel.potrolCheckDetailListItems.Count > 0 && !viewModel.IsEndDate)
            {
                if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
                {
                    if (await viewModel.ScanCheckValue())
                    {
                        if (viewModel.potrolCheckDetailListItems.Count > 0)
                        {
                            // Copies the saved value and result back into the matching list item
                            // by PatrolOrderDetailPIDCheck_ID. That copy is what lets GetNext skip
                            // this item; if no item matches, GetNext offers the same item again.
                            var list = viewModel.potrolCheckDetailListItems.Where(a => a.PatrolOrderDetailPIDCheck_ID.Equals(viewModel.checkorderdetail.PatrolOrderDetailPIDCheck_ID));
                            if (list.Count() > 0)
                            {
                                list.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                                list.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                            }
                            await GetNext();
                        }
                    }
                }
            }

        }
        /// <summary>
        /// The first item with a blank CheckValue becomes the current one. When none remain, the
        /// completion message is shown, the detail panel is hidden and the history button appears.
        /// </summary>
        private async Task GetNext()
        {
            var list = viewModel.potrolCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (list.Count() > 0)
            {
                // Shows position/total. For example, with 5 items of which 2 are still blank: 5 -
                // 2 + 1 = 4, giving 4/5.
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.potrolCheckDetailListItems.Count - list.Count() + 1, viewModel.potrolCheckDetailListItems.Count);
                var item = list.FirstOrDefault();
                viewModel.checkorderdetail.ToMap(item);
                viewModel.IsShowCD = true;
                // Evaluated right away so that interface-type items fetch their value without user
                // input.
                await ShowResultBtn();
                txtInput.Focus();
            }
            else
            {
                var msg = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", msg, false, 1500);
                viewModel.IsShowHis = true;
                viewModel.IsShowCD = false;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }
        }
        private async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            // Lists scatter orders with status Start. Single quotes in the check order ID are
            // doubled so they cannot end the SQL string literal. A null ID formats as an empty
            // string.
            var cmd = string.Format("select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so left join VW_MES_PatrolOrderDetail pod on pod.MID='{0}' and so.ID=pod.ScatterOrderID where ScatterOrderStatus='Start'", viewModel.qcsCheckOrder.ID?.Replace("'", "''"));

            var t = new[] { "S1", "S2" };
            FrmGetList frm = new FrmGetList(cmd, "S1 desc", t);
            frm.OnSelected += async (object value) =>
             {
                 var items = value as GridModel;
                 if (!Equals(items, null))
                 {
                     // S1 holds the order number, so picking a row behaves like scanning that
                     // number.
                     await LoadOrder(items.S1);
                 }
             };
            await PopupNavigation.Instance.PushAsync(frm);

        }
        /// <summary>
        /// Clears the ID before the lookup so that an ID left from an earlier order cannot switch
        /// the page to PID mode. IsShowRO only turns true if GetScatter leaves a non-blank ID.
        /// </summary>
        private async Task LoadOrder(string number)
        {
            viewModel.scatterOrder.Number = number;
            viewModel.scatterOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async a =>
            {
                if (a.IsCompleted)
                {
                    if (!string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                    {
                        this.viewModel.IsShowRO = true;
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                    }
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }
                // Clears the scan box whatever the outcome, then refocuses it on the main thread,
                // ready for the next scan.
                viewModel.ScanText = "";
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        private async void Ok_Clicked(object sender, EventArgs e)
        {
            // OK and NG store "1" and "0" and are then judged by the same rule check as a typed
            // value.
            viewModel.checkorderdetail.CheckValue = "1";
            await ShowResultBtn();
        }
        private async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "0";
            await ShowResultBtn();
        }
        /// <summary>
        /// Judges the current item and sets which of the OK/NG indicators and the Next action are
        /// enabled. For interface items, the value is fetched first; an empty fetch clears the
        /// value and result and stops there.
        /// </summary>
        private async Task ShowResultBtn()
        {
            string InputType = Common.ConvertTo<string>(viewModel.checkorderdetail.InputType, "");
            string InputMethod = Common.ConvertTo<string>(viewModel.checkorderdetail.InputMethod, "");
            string checkValue = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";
            if (string.IsNullOrWhiteSpace(checkValue))
            {
                viewModel.checkorderdetail.IsNext = false;
            }
            if (InputType == "Interface")
            {
                checkValue = await viewModel.GetInterfaceVal();
                if (checkValue == "")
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
                        {
                            // A device PID reply packs the value and a note as "value&&note". For
                            // example, "A12&&line2" sets CheckValue to A12, sets Note to line2 and
                            // saves the note. With fewer than two parts, CheckValue is left as it
                            // was.
                            string[] r = checkValue.Split(new string[] { "&&" }, StringSplitOptions.None);
                            if (r.Length >= 2)
                            {
                                viewModel.checkorderdetail.CheckValue = r[0];
                                viewModel.checkorderdetail.Note = r[1];
                                await viewModel.SaveNote();
                            }
                            break;
                        }
                    default:
                        viewModel.checkorderdetail.CheckValue = checkValue;
                        break;
                }
            }
            // The result comes from the item's rule type, lower and upper limits and matching
            // string, applied to the final CheckValue.
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue,
             viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit,
             0, viewModel.checkorderdetail.MatchingString, "");
            if (!viewModel.checkorderdetail.CheckResult)
            {
                if (InputType == "Interface")
                {
                    // A failed interval-time check is not kept as an NG. The value is cleared and
                    // Next stays disabled, so the item must be measured again.
                    if (InputMethod == "GetIntervalTime")
                    {
                        await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                        viewModel.IsShowOK = false;
                        viewModel.IsShowNG = false;
                        viewModel.checkorderdetail.CheckResult = false;
                        viewModel.checkorderdetail.CheckValue = "";
                        viewModel.checkorderdetail.IsNext = false;
                        return;
                    }
                }
            }
            // OK and NG are mutually exclusive, and both need a non-blank value. Either one
            // enables Next; a blank value leaves both hidden.
            if (viewModel.checkorderdetail.CheckResult && !(string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue)))
            {
                viewModel.IsShowOK = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowOK = false;
            }
            if (!viewModel.checkorderdetail.CheckResult && !(string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue)))
            {
                viewModel.IsShowNG = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowNG = false;
            }
        }
        /// <summary>
        /// Typing alone does not judge the value. Judging happens on completion, and only when the
        /// value is non-blank.
        /// </summary>
        private async void txtInput_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                await ShowResultBtn();
            }
        }
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the detail panel without saving anything. Unsaved items keep a blank
            // CheckValue in the list, so GetNext will offer them again.
            viewModel.IsShowCD = false;
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                txtScanText.Focus();
            });
        }
        /// <summary>
        /// Builds a separate view model that shares the current checkorderdetail and check order,
        /// loads that item's history into it, and shows it. The page's own view model is left
        /// unchanged.
        /// </summary>
        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            this.IsBusy = true;
            FrmSpecialCheckOrderItems form;
            SpecialCheckOrderDetailViewModel view = new SpecialCheckOrderDetailViewModel()
            {
                checkorderdetail = this.viewModel.checkorderdetail,
                qcsCheckOrder = viewModel.qcsCheckOrder
            };
            await view.BindHistDataDetail();
            form = new FrmSpecialCheckOrderItems(this.CurrUserMenu, view);
            form.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
            await this.Navigation.PushAsync(form).ContinueWith(a =>
            {
                this.IsBusy = false;
            });
        }
        private async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            this.IsBusy = true;
            FrmSpecialCheckOrderItems form;
            // Unlike btnHist_Clicked, this passes the page's own view model, so the history page
            // sees the live list state.
            form = new FrmSpecialCheckOrderItems(this.CurrUserMenu, this.viewModel);
            form.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
            await this.Navigation.PushAsync(form).ContinueWith(a =>
            {
                this.IsBusy = false;
            });
        }
        private async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy) return;
            this.IsBusy = true;
            await this.ExecScan().ContinueWith(a =>
            {
                this.IsBusy = false;
            });
        }
        private async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // The note is saved every time the note field loses focus, not only when Next is
            // pressed.
            await viewModel.SaveNote();
        }
    }
}
