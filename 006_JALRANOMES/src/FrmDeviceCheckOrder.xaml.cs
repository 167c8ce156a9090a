/*
 * Walks an operator through a device check on a Xamarin.Forms page. A scatter order is first
 * scanned, typed or picked from a list. Then each check detail item without a value is shown in
 * turn until every item is filled. Scans go through ExecScan, which loads the order with LoadOrder
 * or, once IsShowRO is true, scans a PID and moves on with GetNext. ShowResultBtn checks the
 * current item's value against its rule and sets the OK/NG flags and IsNext, which Next_Clicked
 * needs before it saves. The page's IsBusy flag keeps the scan and navigation handlers from
 * running twice at once, and all state lives in the one bound viewModel.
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
    public partial class FrmDeviceCheckOrder : ContentPage
    {
        /// <summary>
        /// The one view model shared by every handler on this page and passed whole to the history
        /// page by ShowHis_Clicked; it holds the order, the current detail item and the visibility
        /// flags.
        /// </summary>
        DeviceCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and then OnAppearing skips all
        /// loading.
        /// </summary>
        UserMenu CurrUserMenu;
        public FrmDeviceCheckOrder()
        {
            InitializeComponent();
            // CurrUserMenu has not been assigned in this constructor, so the view model receives
            // null.
            viewModel = new DeviceCheckOrderDetailViewModel(CurrUserMenu);
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        public FrmDeviceCheckOrder(UserMenu menu)
        {
            // Assigned first so the view model created below receives the menu.
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new DeviceCheckOrderDetailViewModel(CurrUserMenu);
            viewModel.IsShowScanText = true;
            // Starts in order mode: while IsShowRO is false, ExecScan treats scanned text as an
            // order number.
            viewModel.IsShowRO = false;
            BindingContext = viewModel;
            txtScanText.Focus();
        }

        /// <summary>
        /// Makes lookups and settings load only on the first appearance, not again when the user
        /// returns from the history page or a popup.
        /// </summary>
        bool isFirstLoad = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // The four lookup lists are awaited one after another, and LoadSetting starts
                    // only after all of them finish.
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("RuleType");
                    await LoadSetting();
                }
            }
        }

        async Task LoadSetting()
        {
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await AppData.session.GetUserSetting("deviceCode");
            // Reads this menu's function settings: a Table row with FuncType Setting gives strRule
            // and one with MES_CheckType gives CheckType; other types are ignored, and a later row
            // of the same type overwrites an earlier one.
            var jo = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (jo != null && jo.Count > 0 && jo.ContainsKey("Table"))
            {
                foreach (var j1 in jo["Table"].ToArray())
                {
                    switch (j1["FuncType"].ToString())
                    {
                        case "Setting":
                            viewModel.strRule = j1.Value<string>("Value");
                            break;
                        case "MES_CheckType":
                            viewModel.CheckType = j1.Value<string>("Value");
                            break;
                    }
                }
                // The continuation runs on the captured UI context, and Unwrap makes the await
                // wait for the whole async lambda; if a started scatter order with an ID comes
                // back, the page switches straight to PID mode.
                await viewModel.LoadStartScatter().ContinueWith(async a =>
                {
                    if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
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
            else {
                // Without a Table result no settings are applied and no started order is loaded.
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！", true, 1500);
            }
        }

        /// <summary>
        /// With an empty scan box this opens the FrmScan popup and runs ExecScan when it reports a
        /// result; otherwise it processes the typed text. IsBusy is released once the popup has
        /// been pushed, so the popup's callback runs outside this guard.
        /// </summary>
        async void Scan_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                FrmScan scan = new FrmScan();
                scan.OnScaned += new FrmScan.OnEventHandler(async result =>
                {
                    viewModel.ScanText = result;
                    await ExecScan();
                });
                await Core.Popup.Services.PopupNavigation.Instance.PushAsync(scan, true).ContinueWith(a =>
                {
                    IsBusy = false;
                });
            }
            else
            {
                await ExecScan().ContinueWith(a =>
                {
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Before an order is loaded the text is an order number; afterwards it is a PID for
        /// ScanPID, and on success with at least one detail item the first unfilled item is shown.
        /// </summary>
        async Task ExecScan()
        {
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
            }
            else
            {
                if (await viewModel.ScanPID())
                {
                    if (viewModel.mesCheckDetailListItems.Count > 0)
                    {
                        await GetNext();
                    }
                }
                // Cleared whether or not the PID scan succeeded.
                viewModel.ScanText = string.Empty;
            }
        }

        /// <summary>
        /// Advances only when ShowResultBtn has set IsNext, items exist, IsEndDate is false and a
        /// value is present.
        /// </summary>
        async void Next_Clicked(object sender, EventArgs e)
        {
            if (!viewModel.checkorderdetail.IsNext)
                return;
            if (viewModel.mesCheckDetailListItems.Count == 0)
                return;
            if (viewModel.IsEndDate)
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                if (await viewModel.ScanCheckValue())
                {
                    if (viewModel.mesCheckDetailListItems.Count > 0)
                    {
                        // After ScanCheckValue succeeds, the value and result are copied onto the
                        // list row with the same CheckOrderDetail_ID, so GetNext no longer counts
                        // it as unfilled; only the first matching row is updated.
                        var ckrow = viewModel.mesCheckDetailListItems.Where(a => a.CheckOrderDetail_ID.Equals(viewModel.checkorderdetail.CheckOrderDetail_ID));
                        if (ckrow.Count() > 0)
                        {
                            ckrow.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                            ckrow.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                        }
                        await GetNext();
                    }
                }
            }
        }

        /// <summary>
        /// Picks the first item whose CheckValue is blank. The title counts filled items plus one:
        /// with 5 items and 3 blank it reads 3/5.
        /// </summary>
        async Task GetNext()
        {
            var nextrow = viewModel.mesCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (nextrow.Count() > 0)
            {
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.mesCheckDetailListItems.Count - nextrow.Count() + 1, viewModel.mesCheckDetailListItems.Count);
                var row = nextrow.FirstOrDefault();
                // Copies the row into the shared checkorderdetail; ShowResultBtn then evaluates it
                // at once, so Interface items fetch their value as soon as they are shown.
                viewModel.checkorderdetail.ToMap(row);
                viewModel.IsShowCD = true;
                await ShowResultBtn();
                txtInput.Focus();
            }
            else
            {
                // With no blank item left, shows the completion message, enables the history view
                // and hides the detail panel.
                var CheckOrderComplete = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", CheckOrderComplete, false, 1500);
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
            // Lists this work station's orders that are not deleted and are in Register, Start,
            // Pause or Stop status; single quotes in the station code are doubled for the SQL
            // literal, so A'1 becomes A''1.
            string key = string.Format(@"select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so where so.WorkStationCode='{0}' and so.ScatterOrderStatus in('Register','Start','Pause','Stop') and so.IsDelete=0", viewModel.workStation?.Replace("'", "''"));
            string[] showFields = new string[] { "S1", "S2" };
            // Sorted by order number S1, newest first; choosing a row loads that order by its S1
            // value.
            FrmGetList nvwPage = new FrmGetList(key, "S1 desc", showFields, null);
            nvwPage.OnSelected += new FrmGetList.OnEventHandler(async value =>
            {
                var subval = value as GridModel;
                if (subval != null)
                {
                    await LoadOrder(subval.S1);
                }
            });
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(nvwPage, true);
        }

        async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await ExecScan().ContinueWith(a =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// The ID is cleared before the lookup so that a non-empty ID afterwards means GetScatter
        /// found the order; in both outcomes the scan text is cleared and focus returns to the scan
        /// box.
        /// </summary>
        async Task LoadOrder(string number)
        {
            viewModel.scatterOrder.Number = number;
            viewModel.scatterOrder.ID = "";
            await viewModel.GetScatter().ContinueWith(async a =>
            {
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                {
                    viewModel.IsShowRO = true;
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }
                viewModel.ScanText = "";

                Device.BeginInvokeOnMainThread(() =>
                {
                    txtScanText.Focus();
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        /// <summary>
        /// OK stores "1" and NG stores "0" as the value, and then the item is evaluated like any
        /// entered value.
        /// </summary>
        async void Ok_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "1";
            await ShowResultBtn();
        }

        async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "0";
            await ShowResultBtn();
        }

        /// <summary>
        /// Evaluates the current item: takes its value, fetches it through GetInterfaceVal for
        /// Interface items, checks it with IsCheckValue, and sets the OK/NG flags and IsNext from
        /// the result.
        /// </summary>
        async Task ShowResultBtn()
        {
            var InputType = Common.ConvertTo<string>(viewModel.checkorderdetail.InputType, "");
            var InputMethod = Common.ConvertTo<string>(viewModel.checkorderdetail.InputMethod, "");
            var _checkvalue = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";
            if (string.IsNullOrWhiteSpace(_checkvalue))
            {
                // A blank value clears IsNext first; an Interface item may still fill the value
                // below.
                viewModel.checkorderdetail.IsNext = false;
            }
            if (InputType == "Interface")
            {
                _checkvalue = await viewModel.GetInterfaceVal();
                // An empty interface result resets the item and returns before any check, so
                // neither OK nor NG shows.
                if (_checkvalue == "")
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
                        // These methods return "value&&note"; for example "A12&&line 3" stores A12
                        // as the value and saves "line 3" as the note. With no separator the value
                        // is left unchanged.
                        var vals = _checkvalue.Split(new string[] { "&&" }, StringSplitOptions.None);
                        // Only the first two parts are used, so "A&&B&&C" stores A with note B.
                        if (vals.Length >= 2)
                        {
                            viewModel.checkorderdetail.CheckValue = vals[0];
                            viewModel.checkorderdetail.Note = vals[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.checkorderdetail.CheckValue = _checkvalue;
                        break;
                }
            }

            // The result comes from the item's RuleType, TLLimit, TULimit and MatchingString
            // applied to the stored CheckValue.
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue, viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString, "");
            // A failed GetIntervalTime check is not recorded as NG: it shows the current interval,
            // clears the value and blocks Next, so the item has to be checked again later.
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

            //无论对与错 只要填写了值 就显示Next按钮
            if (viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowOK = true;
                viewModel.checkorderdetail.IsNext = true;
            }
            else
            {
                viewModel.IsShowOK = false;
            }

            // OK and NG exclude each other; with a blank value neither shows and IsNext keeps
            // whatever it was before.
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
        /// Typed input is evaluated only when it is not blank.
        /// </summary>
        async void txtInput_Completed(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                await ShowResultBtn();
            }
        }

        /// <summary>
        /// Hides the detail panel without saving, so the item stays unfilled and GetNext will offer
        /// it again.
        /// </summary>
        void Cancel_Clicked(object sender, EventArgs e)
        {
            viewModel.IsShowCD = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                txtScanText.Focus();
            });
        }

        /// <summary>
        /// Builds a separate view model that shares the current detail, check order and scatter
        /// order, sets CheckGroupType from CheckType, and loads the history before pushing the
        /// page.
        /// </summary>
        async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var gm = new DeviceCheckOrderDetailViewModel(CurrUserMenu)
            {
                checkorderdetail = viewModel.checkorderdetail,
                mesCheckOrder = viewModel.mesCheckOrder,
                scatterOrder = viewModel.scatterOrder
            };
            gm.CheckGroupType = viewModel.CheckType;
            await gm.BindHistDataDetail();
            FrmDeviceCheckOrderItems nvwPage = new FrmDeviceCheckOrderItems(CurrUserMenu, gm);
            nvwPage.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(nvwPage).ContinueWith(a =>
            {
                IsBusy = false;
            });
        }

        async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Unlike btnHist_Clicked, this hands over the live view model itself, without loading
            // extra history data.
            FrmDeviceCheckOrderItems nvwPage = new FrmDeviceCheckOrderItems(CurrUserMenu, viewModel);
            nvwPage.Title = string.Format("{0}-{1}", Title, "检验项目历史");
            await Navigation.PushAsync(nvwPage).ContinueWith(a =>
            {
                IsBusy = false;
            });
        }

        /// <summary>
        /// Saves the note every time the note field loses focus, whether or not it changed.
        /// </summary>
        async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            await viewModel.SaveNote();
        }
    }
}
