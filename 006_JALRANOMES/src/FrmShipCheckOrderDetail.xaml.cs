/*
 * Drives a shipment inspection page: the operator scans or picks an order number, the view model
 * loads the matching scatter order, and then the order's check items are worked through one at a
 * time until each has a value. Scanning has two modes, switched by IsShowRO. While it is false,
 * scanned text is an order number for LoadOrder. Once an order ID has loaded, scans go to the view
 * model's PID check and then to GetNext. GetNext copies the first item without a CheckValue into
 * checkorderdetail, ShowResultBtn judges it against its rule and sets the OK/NG flags and IsNext,
 * and Next_Clicked submits it and moves on.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class FrmShipCheckOrderDetail : ContentPage
    {
        /// <summary>
        /// Binding context shared by every handler; the history pages receive either this object or
        /// its current detail and order.
        /// </summary>
        ShipCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Makes list boxes and settings load only on the first appearance, not every time the page
        /// reappears after a pushed history page is closed.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Set only by the menu constructor; OnAppearing loads nothing while this is null, so a
        /// page built with the parameterless constructor never loads settings.
        /// </summary>
        Core.UserMenu CurrUserMenu;
        public FrmShipCheckOrderDetail()
        {
            InitializeComponent();
            viewModel = new ShipCheckOrderDetailViewModel();
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;
            txtScanText.Focus();
        }
        /// <summary>
        /// IsShowRO starts false so scans are read as order numbers until LoadSetting or LoadOrder
        /// resolves an order ID.
        /// </summary>
        public FrmShipCheckOrderDetail(Core.UserMenu menu,QCSCheckOrder qcsCheckOrder)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new ShipCheckOrderDetailViewModel();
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
                // Cleared on every appearance while a menu is set, not only the first.
                Core.AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // The list box categories are fetched one after another, and all finish before
                    // LoadSetting starts.
                    await Core.AppData.session.GetListBox("MES_CheckStatus");
                    await Core.AppData.session.GetListBox("WMS_CheckMethod");
                    await Core.AppData.session.GetListBox("MES_InputType");
                    await Core.AppData.session.GetListBox("RuleType");
                    await Core.AppData.session.GetListBox("MES_InputMethod");
                    await Core.AppData.session.GetListBox("MES_ArrivalStatus");
                   await  LoadSetting();
                }

            }
        }
        /// <summary>
        /// Workstation and device settings are stored on the view model before GetScatter runs. If
        /// the passed order resolves to an ID, the continuation switches scanning to item mode,
        /// then clears the scan box and refocuses it.
        /// </summary>
        async Task LoadSetting()
        {
            viewModel.workStation =await Core.AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await Core.AppData.session.GetUserSetting("DeviceCode");
            // FromCurrentSynchronizationContext runs the continuation on the UI context. Unwrap
            // makes this await wait for the async continuation to finish, not just to start.
            await viewModel.GetScatter().ContinueWith(async a =>
            {
                if (a.IsCompleted&&!string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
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
            // With an empty scan box a camera scan popup opens, and its result fills ScanText
            // before ExecScan runs. IsBusy is cleared once the popup is pushed, not when the scan
            // finishes.
            if (IsBusy)
                return;
            IsBusy = true;
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                Core.FrmScan frm = new Core.FrmScan();
                frm.OnScaned += async result =>
                {
                    viewModel.ScanText = result;
                    await ExecScan();
                };
                await PopupNavigation.Instance.PushAsync(frm).ContinueWith(a => { IsBusy = false; });
            }
            else
            {

                await ExecScan().ContinueWith(a => { IsBusy = false; });
            }

        }
        async Task ExecScan()
        {
            if (viewModel.IsShowRO == false)
            {
                await LoadOrder(viewModel.ScanText);
            }
            else
            {
                // GetNext runs only when ScanPID returns true and the item list is not empty. In
                // this branch the scan box is cleared whatever the outcome.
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
        async void Next_Clicked(object sender, EventArgs e)
        {
            // IsNext turns true only after ShowResultBtn has judged a nonblank value, so an
            // unjudged item cannot be submitted.
            if (!viewModel.checkorderdetail.IsNext)
                return;
            if (viewModel.potrolCheckDetailListItems.Count == 0 || viewModel.IsEndDate)
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                if (await viewModel.ScanCheckValue())
                {
                    if (viewModel.potrolCheckDetailListItems.Count > 0)
                    {
                        // Copies the submitted value and result back onto the list item with the
                        // same CheckOrderDetailPIDCheck_ID, so GetNext no longer counts it as
                        // pending.
                        var list = viewModel.potrolCheckDetailListItems.Where(a => a.CheckOrderDetailPIDCheck_ID.Equals(viewModel.checkorderdetail.CheckOrderDetailPIDCheck_ID));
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
        async Task GetNext()
        {
            // Pending items are those with a blank CheckValue. With 5 items of which 2 are filled,
            // 3 are pending and the button shows position 5 - 3 + 1 = 3 of 5.
            var list = viewModel.potrolCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (list.Count() > 0)
            {
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.potrolCheckDetailListItems.Count - list.Count() + 1, viewModel.potrolCheckDetailListItems.Count);
                var LastM = list.FirstOrDefault();
                // The first pending item is mapped into the shared checkorderdetail and judged
                // right away, which lets Interface items fetch their value without operator input.
                viewModel.checkorderdetail.ToMap(LastM);
                viewModel.IsShowCD = true;
     
                await ShowResultBtn();
                txtInput.Focus();
            }
            else
            {
               // With nothing pending, a completion message shows for 1500, the history view is
               // shown and the detail panel is hidden.
               string msg= await Core.AppData.session.GetMsg("ExistCheckOrderComplete");
                await JALRANO.Core.AppData.ShowMsg("系统提醒",msg,false,1500);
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
            // Single quotes are doubled so the ID can sit inside a SQL string literal. The query
            // lists scatter orders whose ScatterOrderStatus is 'Start', joined to this order's
            // patrol details and sorted by S1 descending. Picking a row loads its number.
            string orderId = viewModel.qcsCheckOrder.ID?.Replace("'", "''");
            string sql = $"select so.Number S1,so.PartCode + '  ' +so.PartName S2 " +
                       $"from VW_MES_ScatterOrder so " +
                       $"left join VW_MES_PatrolOrderDetail pod on pod.MID='{orderId}' and so.ID=pod.ScatterOrderID " +
                       $"where ScatterOrderStatus='Start'";
            string[] column = new string[]{
                "S1","S2"
            };
            Core.FrmGetList frmGetList = new Core.FrmGetList(sql, $"S1 desc",column); ;
            frmGetList.OnSelected += async (value) =>
            {

                var data = value as Core.GridModel;
                if (data != null)
                {
                    await LoadOrder(data.S1);
                }
            };
            await PopupNavigation.Instance.PushAsync(frmGetList);
        }
        async Task LoadOrder(string number)
        {
            // ID is cleared so an earlier order's ID cannot count as a match; GetScatter must fill
            // it again for the order to be found.
            viewModel.qcsCheckOrder.Number = number;
            viewModel.qcsCheckOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async a =>
            {
                if (a.IsCompleted&&!string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
                {
                    viewModel.IsShowRO = true;
                }else
                {
                    // A failed lookup shows ScanBtnTitle with a not-found message. In both cases
                    // the scan box is then cleared and refocused.
                    await Core.AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }
                    viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        async void Ok_Clicked(object sender, EventArgs e)
        {
            // OK stores "1" and NG stores "0". ShowResultBtn then judges the value against the
            // rule, so the shown result comes from IsCheckValue, not from which button was
            // pressed.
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
            string InputType = Core.Common.ConvertTo<string>(viewModel.checkorderdetail.InputType, "");
            string InputMethod = Core.Common.ConvertTo<string>(viewModel.checkorderdetail.InputMethod, "");
            string checkvalue = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";
            // A blank value locks Next until the evaluation below finds a value.
            if (string.IsNullOrWhiteSpace(checkvalue))
            {
                viewModel.checkorderdetail.IsNext = false;
            }
            if (InputType == "Interface")
            {
                // Interface items take their value from GetInterfaceVal. An empty reply clears the
                // value and result, hides both buttons and stops here.
                checkvalue = await viewModel.GetInterfaceVal();
                if (checkvalue == "")
                {

                    await Core.AppData.ShowMsg("系统提醒", "接口方法未获取到有效值 ！", true, 1500);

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
                        string[] result = checkvalue.Split(new[] { "&&" }, StringSplitOptions.None);
                        if (result.Length >= 2)
                        {
                            viewModel.checkorderdetail.CheckValue = result[0];
                            viewModel.checkorderdetail.Note = result[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.checkorderdetail.CheckValue = checkvalue;
                        break;
                }
              
            }
            

           

            ShipCheckOrderDetail M = viewModel.checkorderdetail;
            // RuleType is applied with the TLLimit/TULimit bounds and MatchingString; the other
            // two arguments are always 0 and "".
            M.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue, viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString, "");

            // A failed GetIntervalTime check is not shown as NG. The value is cleared and Next is
            // locked, so the item cannot be submitted as a failure.
            if (!viewModel.checkorderdetail.CheckResult && InputType == "Interface"&&InputMethod=="GetIntervalTime")
            {
                await Core.AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                viewModel.IsShowOK = false;
                viewModel.IsShowNG = false;
                viewModel.checkorderdetail.CheckResult = false;
                viewModel.checkorderdetail.CheckValue = "";
                viewModel.checkorderdetail.IsNext = false;
                return;
            }
            // OK and NG cannot both show, because they depend on opposite CheckResult values. Both
            // need a nonblank value, and either one unlocks Next.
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
        /// <summary>
        /// A typed value is judged only when it is not blank.
        /// </summary>
        async void txtInput_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                await ShowResultBtn();
            }
        }

        /// <summary>
        /// Hides the detail panel without touching item values or IsNext.
        /// </summary>
        void Cancel_Clicked(object sender, EventArgs e)
        {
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
            // A separate view model shares the current detail and order to load history for this
            // one item, so the page's own item list stays as it is.
            ShipCheckOrderDetailViewModel view = new ShipCheckOrderDetailViewModel();
            view.checkorderdetail = viewModel.checkorderdetail;
            view.qcsCheckOrder = viewModel.qcsCheckOrder;
            await view.BindHistDataDetail();
            FrmShipCheckOrderItems frm = new FrmShipCheckOrderItems(CurrUserMenu, view);
            frm.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(frm).ContinueWith(a => { IsBusy = false; });
        }
        async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Passes the page's own view model, so the history page works on the same state.
            FrmShipCheckOrderItems frm = new FrmShipCheckOrderItems(CurrUserMenu, viewModel);
            frm.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(frm).ContinueWith(a => { IsBusy = false; });
        }

        /// <summary>
        /// Enter in the scan box uses the same busy guard as the scan button.
        /// </summary>
        async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await ExecScan().ContinueWith(a => { IsBusy = false; });
        }

        /// <summary>
        /// The note is saved each time its field loses focus.
        /// </summary>
        async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            await viewModel.SaveNote();
        }
    }
}
