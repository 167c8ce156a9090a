/*
 * A handheld page for working through a quality check order, built around one bound view model. A
 * scan or a picked number first loads an order through GetScatter. After that, each scan goes to
 * ScanPID, and GetNext walks the detail items whose CheckValue is still blank, one at a time.
 * ShowResultBtn evaluates the current value against its rule, fetching it from an interface when
 * needed, and sets the OK/NG buttons and IsNext. Next_Clicked then submits the value and copies it
 * back into the list before moving on.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.MES;
using JALRANO.MRO;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmQCSCheckOrderDetail : ContentPage
    {
        /// <summary>
        /// Bound as BindingContext; its checkorderdetail holds the item being edited, and
        /// potrolCheckDetailListItems holds every item of the loaded order.
        /// </summary>
        QCSCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, so OnAppearing then loads no list
        /// boxes or settings.
        /// </summary>
        UserMenu CurrUserMenu;
        /// <summary>
        /// Keeps the list box and settings loading to the first appearance, so returning from a
        /// pushed history page does not reload the order.
        /// </summary>
        bool isFirstLoad = true;
        public FrmQCSCheckOrderDetail()
        {
            InitializeComponent();
            viewModel = new QCSCheckOrderDetailViewModel();

            viewModel.IsShowScanText = true;
            BindingContext = viewModel;

            txtScanText.Focus();
        }

        public FrmQCSCheckOrderDetail(UserMenu menu, QCSCheckOrder qcsCheckOrder)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new QCSCheckOrderDetailViewModel();

            viewModel.qcsCheckOrder = qcsCheckOrder;
            viewModel.IsShowScanText = true;
            // While IsShowRO is false, ExecScan treats scanned text as an order number rather than
            // a PID.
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
                if(isFirstLoad)
                {
                    isFirstLoad = false;

                    // The list boxes are fetched one after another, and all of them finish before
                    // LoadSetting runs.
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("WMS_CheckMethod");
                    await AppData.session.GetListBox("MES_InputType");
                    await AppData.session.GetListBox("RuleType");
                    await AppData.session.GetListBox("MES_InputMethod");
                    await AppData.session.GetListBox("MES_ArrivalStatus");
                    await LoadSetting();
                }
            }
        }

        async Task LoadSetting()
        {
            // Work station and device code are set on the view model before GetScatter runs.
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");

            viewModel.deviceCode = await AppData.session.GetUserSetting("DeviceCode");

   

            // The continuation runs on the UI context. Unwrap makes the await wait for the async
            // lambda itself. IsCompleted is also true for a faulted task, so it is the non-empty
            // order ID that decides whether IsShowRO turns on.
            await viewModel.GetScatter().ContinueWith(
                async (a) =>
                {
                    if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
                    {
                        viewModel.IsShowRO = true;
                    }
                    viewModel.ScanText = "";

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        txtScanText.Focus();
                    });
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        async void Scan_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // With nothing typed, the scanner popup opens and its result runs ExecScan. IsBusy is
            // cleared once the popup has been pushed, not after the scan.
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                FrmScan frmScan = new FrmScan();
                frmScan.OnScaned += async (result) =>
                {
                    viewModel.ScanText = result;
                    await ExecScan();
                };
                await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan).ContinueWith((a) =>
                {
                    IsBusy = false;
                });
            }
            else
            {
                // ContinueWith clears IsBusy even when ExecScan faults, so the button is never
                // left locked.
                await ExecScan().ContinueWith((a) =>
                {
                    IsBusy = false;
                });
            }
        }

        async Task ExecScan()
        {
            // Before an order is loaded, the scanned text is looked up as an order number.
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
                return;
            }

            // Only a successful PID scan on an order that has detail items moves to the next
            // pending item.
            if (await viewModel.ScanPID())
            {
                if (viewModel.potrolCheckDetailListItems.Count > 0)
                    await GetNext();
            }

            // The scan field is cleared even when ScanPID fails, ready for the next scan.
            viewModel.ScanText = string.Empty;
        }

        async void Next_Clicked(object sender, EventArgs e)
        {
            // IsNext is set only by ShowResultBtn, once a non-empty value has been evaluated, so
            // an unchecked item cannot be submitted.
            if (!viewModel.checkorderdetail.IsNext)
                return;

            if ((viewModel.potrolCheckDetailListItems.Count == 0 || viewModel.IsEndDate))
                return;

            if (string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
                return;


            if (await viewModel.ScanCheckValue())
            {
                if (viewModel.potrolCheckDetailListItems.Count > 0)
                {
                    // Copying the value back into the matching list row makes that row non-blank,
                    // so the GetNext call below skips it.
                    var rows = viewModel.potrolCheckDetailListItems.Where(a => a.CheckOrderDetailPIDCheck_ID.Equals(viewModel.checkorderdetail.CheckOrderDetailPIDCheck_ID));
                    if (rows.Count() > 0)
                    {
                        rows.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                        rows.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                    }
                    await GetNext();
                }
            }
        }

        async Task GetNext()
        {
            // Pending items are those with a blank CheckValue. With 10 items and 3 pending, the
            // title shows position 10 - 3 + 1 = 8 of 10.
            var rows = viewModel.potrolCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (rows.Count() > 0)
            {
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.potrolCheckDetailListItems.Count - rows.Count() + 1, viewModel.potrolCheckDetailListItems.Count);
                var rw = rows.FirstOrDefault();
                // Copies the first pending row into the shared detail object that the input fields
                // are bound to.
                viewModel.checkorderdetail.ToMap(rw);
                viewModel.IsShowCD = true;
                // Evaluates any value the row already holds; a blank value turns IsNext off.
                await ShowResultBtn();
                txtInput.Focus();
            }
            else
            {
                // When no item is pending, a completion message is shown, the history button
                // appears and the detail panel is hidden.
                string txt = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", txt, false, 1500);
                viewModel.IsShowHis = true;
                viewModel.IsShowCD = false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }
        }

        async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            // Single quotes in the order ID are doubled before it is embedded in the query text;
            // column S1 is the order number passed to LoadOrder.
            var sql = string.Format("select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so left join VW_MES_PatrolOrderDetail pod on pod.MID='{0}' and so.ID=pod.ScatterOrderID where ScatterOrderStatus='Start'",
                viewModel.qcsCheckOrder.ID?.Replace("'", "''"));
            string[] cn = { "S1", "S2" };

            FrmGetList frmGetList = new FrmGetList(sql, "S1 desc", cn);
            frmGetList.OnSelected += async (value) =>
             {
                 GridModel model = value as GridModel;
                 if (model != null)
                 {
                     await LoadOrder(model.S1);
                 }
             };

            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmGetList);
        }

        async Task LoadOrder(string number)
        {
            viewModel.qcsCheckOrder.Number = number;
            // Clearing the ID first means a non-empty ID afterwards can only come from this
            // lookup, not from a previously loaded order.
            viewModel.qcsCheckOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(
                async (a) =>
                {
                    if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
                    {
                        viewModel.IsShowRO = true;
                    }
                    else
                        await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);

                    viewModel.ScanText = "";

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        txtScanText.Focus();
                    });
                }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        async void Ok_Clicked(object sender, EventArgs e)
        {
            // OK and NG only fill in "1" or "0"; whether the item passes is still decided by the
            // rule check in ShowResultBtn.
            viewModel.checkorderdetail.CheckValue = "1";
            await ShowResultBtn();
        }

        async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "0";
            await ShowResultBtn();
        }

        async Task ShowResultBtn()
        {
            var InputType = Common.ConvertTo(viewModel.checkorderdetail.InputType, "");
            var InputMethod = Common.ConvertTo(viewModel.checkorderdetail.InputMethod, "");
            // A null CheckValue becomes an empty string, so the checks below need no null
            // handling.
            var value = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";

            // IsNext is turned off for a blank value; the result branches at the end turn it back
            // on only if a value is present.
            if(string.IsNullOrWhiteSpace(value))
            {
                viewModel.checkorderdetail.IsNext = false;
            }

            if (InputType == "Interface")
            {
                // For interface input, the typed or button value is replaced by the value the
                // interface returns.
                value = await viewModel.GetInterfaceVal();
                // An empty interface result clears the value and hides both buttons, and returns
                // before any rule check.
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
                    case "GetDeviceZXPID":
                        // Device PID values come as "value&&note"; with fewer than two parts the
                        // value and note are left unchanged.
                        var info = value.Split(new[] { "&&" }, StringSplitOptions.None);
                        if (info.Length >= 2)
                        {
                            // Splitting on "&&" with StringSplitOptions.None keeps empty parts, so
                            // "5&&" gives value "5" and an empty note, which is still saved.
                            viewModel.checkorderdetail.CheckValue = info[0];
                            viewModel.checkorderdetail.Note = info[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.checkorderdetail.CheckValue = value;
                        break;
                }
            }


            // Checks the value against the item's rule type, lower and upper limits and matching
            // string to give the pass/fail result.
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue,
                viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString);

            if (!viewModel.checkorderdetail.CheckResult && InputType == "Interface")
            {
                switch (InputMethod)
                {
                    // An interval-time failure is not shown as NG. The value is cleared and IsNext
                    // is turned off, so Next_Clicked refuses the item until it is measured again.
                    case "GetIntervalTime":
                        await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                        viewModel.IsShowOK = false;
                        viewModel.IsShowNG = false;
                        viewModel.checkorderdetail.CheckResult = false;
                        viewModel.checkorderdetail.CheckValue = "";
                        viewModel.checkorderdetail.IsNext = false;
                        break;
                    default:
                        break;
                }
            }

            // Both outcomes need a non-empty value, and both set IsNext. A failing value such as
            // "0" shows NG and can still be submitted.
            if (viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowOK = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
                viewModel.IsShowOK = false;

            if (!viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowNG = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
                viewModel.IsShowNG = false;
        }

        async void txtInput_Completed(object sender, EventArgs e)
        {
            // Pressing Enter on an empty input does nothing, so a blank value is never evaluated
            // from here.
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
                await ShowResultBtn();
        }
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the detail panel without saving; the item keeps its blank value and stays
            // pending for the next GetNext.
            viewModel.IsShowCD = false;

            Device.BeginInvokeOnMainThread(() =>
            {
                txtScanText.Focus();
            });
        }

        async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // History is bound on a separate view model that is given this page's detail and order
            // objects.
            QCSCheckOrderDetailViewModel tempModel = new QCSCheckOrderDetailViewModel()
            {
                checkorderdetail = viewModel.checkorderdetail,
                qcsCheckOrder = viewModel.qcsCheckOrder
            };

            await tempModel.BindHistDataDetail();

            FrmQCSCheckOrderItems page = new FrmQCSCheckOrderItems(CurrUserMenu, tempModel);
            page.Title = string.Format("{0}-{1}", Title, "检验项目历史");

            await Navigation.PushAsync(page).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // This view model is passed unchanged, so the pushed page works on the same order and
            // items as this one.
            FrmQCSCheckOrderItems page = new FrmQCSCheckOrderItems(CurrUserMenu, viewModel);
            page.Title = string.Format("{0}-{1}", Title, "检验项目历史");

            await Navigation.PushAsync(page).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Pressing Enter in the scan field follows the same busy-guarded path as the scan
            // button.
            await ExecScan().ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // The note is saved each time its field loses focus, not only when the item is
            // submitted.
            await viewModel.SaveNote();
        }
    }
}
