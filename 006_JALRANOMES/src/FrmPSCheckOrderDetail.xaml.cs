/*
 * Runs the detail screen of a check order, where an operator first picks a production order and
 * then scans parts and records a value for each check item. IsShowRO acts as the mode switch:
 * while it is false a scan is looked up as an order number through LoadOrder, and once it is true
 * a scan goes to ScanPID and then GetNext. GetNext loads the first item with a blank CheckValue
 * into checkorderdetail. ShowResultBtn checks the entered, button-set or interface-fetched value
 * and sets IsNext. Next_Clicked saves the value, copies it back into the item list and moves on
 * until no blank item remains.
 */
using JALRANO.Core;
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
	public partial class FrmPSCheckOrderDetail : ContentPage
	{
        /// <summary>
        /// Holds all screen state (orders, current item, visibility flags) and is the page's
        /// BindingContext, so the XAML bindings read from it.
        /// </summary>
        private PSCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// Set only by the two-argument constructor; OnAppearing loads data only when it is
        /// non-null, so a page built with the parameterless constructor never loads list boxes or
        /// settings.
        /// </summary>
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Makes the loading in OnAppearing run on the first appearance only, not again when the
        /// page reappears after a pushed history page is closed.
        /// </summary>
        bool isFirstLoad = true;

        public FrmPSCheckOrderDetail ()
		{
			InitializeComponent ();
            viewModel = new PSCheckOrderDetailViewModel();
            viewModel.IsShowScanText = true;//部件扫码 
            BindingContext = viewModel;
            // txtScanText exists only after InitializeComponent, which is why focusing it comes
            // after that call.
            this.txtScanText.Focus(); 
        }
        public FrmPSCheckOrderDetail(UserMenu menu, QCSCheckOrder qcsCheckOrder)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PSCheckOrderDetailViewModel();
            // Its ID decides in LoadSetting whether the page opens in part-scan mode, and it
            // filters the order list built in ShowMoreBtn_Clicked.
            viewModel.qcsCheckOrder = qcsCheckOrder;
            viewModel.IsShowScanText = true;//部件扫码 
            // Starting with false means the first scan is treated as an order number by ExecScan.
            viewModel.IsShowRO = false;//工单信息
            BindingContext = viewModel; 
            this.txtScanText.Focus();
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
                    // The list boxes are loaded one after another and all are awaited before
                    // LoadSetting runs.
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
            // WorkStation and DeviceCode are read before GetScatter so the view model already has
            // them when it loads the order.
            viewModel.workStation = await AppData.session.GetUserSetting("WorkStation");
            viewModel.deviceCode = await AppData.session.GetUserSetting("DeviceCode");
            // The continuation runs on the UI synchronization context, and Unwrap makes the outer
            // await wait for the async lambda itself rather than only for the task that started
            // it.
            await viewModel.GetScatter().ContinueWith(async (a) =>
            {
                // Part-scan mode is switched on only when the check order passed in has a
                // non-blank ID.
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.qcsCheckOrder.ID))
                {
                    viewModel.IsShowRO = true;//工单信息 
                }
                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.txtScanText.Focus();//部件扫码 
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        /// <summary>
        /// 扫码按钮
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            // IsBusy guards against repeated taps; each path resets it in a continuation whatever
            // the outcome.
            if (IsBusy)
            { return; }
            IsBusy = true;
            // With an empty scan box the camera scanner popup opens and its result is fed through
            // ExecScan; otherwise the typed text is processed directly.
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {
                FrmScan scan = new FrmScan();
                scan.OnScaned += async (string result) =>
                {
                    viewModel.ScanText = result;
                    await ExecScan(); ;
                };
                // IsBusy is cleared once the popup has been pushed, so the later OnScaned callback
                // runs outside the busy guard.
                await PopupNavigation.Instance.PushAsync(scan, true).ContinueWith((a) =>
                {
                    IsBusy = false;
                });
            }
            else
            {
                await ExecScan().ContinueWith((a) =>
                {
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        ///  验证信息
        /// </summary>
        private async Task ExecScan()
        {
            // Before order information is shown the scanned text is an order number; afterwards it
            // is a part ID. LoadOrder clears the scan box itself, so only the part branch clears
            // it here.
            if (!viewModel.IsShowRO)
            {
                await LoadOrder(viewModel.ScanText);
            }
            else
            {
                // Only advances to the first unfinished item when ScanPID succeeds and the part
                // has at least one check item.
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

        private async void Next_Clicked(object sender, EventArgs e)
        {
            // IsNext is set only by ShowResultBtn after a non-blank value was validated, so Next
            // does nothing until then.
            if (!viewModel.checkorderdetail.IsNext)
            {
                return;
            }
            // Saving through ScanCheckValue requires check items, IsEndDate false and a non-blank
            // value.
            if (viewModel.potrolCheckDetailListItems.Count > 0 && !viewModel.IsEndDate && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))//有记录
            {
                if (await viewModel.ScanCheckValue())
                {
                    if (viewModel.potrolCheckDetailListItems.Count > 0)
                    {
                        //更新数值
                        var checkNextList = viewModel.potrolCheckDetailListItems.Where(a => a.CheckOrderDetailPIDCheck_ID.Equals(viewModel.checkorderdetail.CheckOrderDetailPIDCheck_ID));
                        if (checkNextList.Count() > 0)
                        {
                            // The value and result are copied onto the list item with the same
                            // CheckOrderDetailPIDCheck_ID so that GetNext, which looks for blank
                            // values, skips it next time.
                            checkNextList.FirstOrDefault().CheckValue = viewModel.checkorderdetail.CheckValue;
                            checkNextList.FirstOrDefault().CheckResult = viewModel.checkorderdetail.CheckResult;
                        }
                        //继续下一步
                        await GetNext();
                    }
                }
            }
        }
        private async Task GetNext()
        {
            // A deferred query, so each Count and FirstOrDefault call scans the list again.
            var checklist = viewModel.potrolCheckDetailListItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue));
            if (checklist.Count() > 0)//找到最近一次未确认的检验项目
            {
                // Shows the position of the current item: with 5 items of which 2 are still blank,
                // 5 - 2 + 1 = 4 gives 4/5.
                viewModel.NextBtnTitle = string.Format("下一项【{0}/{1}】", viewModel.potrolCheckDetailListItems.Count - checklist.Count() + 1, viewModel.potrolCheckDetailListItems.Count);
                var pTrolOrderDetail = checklist.FirstOrDefault();
                // ToMap copies the first unfinished item into checkorderdetail, the object bound
                // to the input fields.
                viewModel.checkorderdetail.ToMap(pTrolOrderDetail);
                viewModel.IsShowCD = true;//点检相关内容 
                // Evaluating straight away means interface-type items fetch their value as soon as
                // they are shown.
                await ShowResultBtn();
                this.txtInput.Focus();
            }
            else
            {
                //任务结束
                string msg = await AppData.session.GetMsg("ExistCheckOrderComplete");
                await AppData.ShowMsg("系统提醒", msg, false, 1500);
                viewModel.IsShowHis = true;//部件检验历史
                viewModel.IsShowCD = false;//点检相关内容 
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.txtScanText.Focus();
                });
            }
        }
        private async void ShowMoreBtn_Clicked(object sender, EventArgs e)
        {
            // Lists started scatter orders joined to this check order's details; single quotes in
            // the ID are doubled to stay inside the SQL literal, and a null ID becomes an empty
            // string.
            string sql = string.Format("select so.Number S1,so.PartCode + '  ' +so.PartName S2 from VW_MES_ScatterOrder so left join VW_MES_PatrolOrderDetail pod on pod.MID='{0}' and so.ID=pod.ScatterOrderID where ScatterOrderStatus='Start'", (viewModel.qcsCheckOrder.ID ?? "").Replace("'", "''"));
            string[] fields = new string[] { "S1", "S2" };
            // Rows are sorted by S1 descending, and the S1 of the selected row is passed to
            // LoadOrder as the order number.
            FrmGetList selectPage = new FrmGetList(sql, "S1 desc", fields);
            selectPage.OnSelected += async (object value) =>
            {
                GridModel gridModel = value as GridModel;
                if (gridModel != null)
                {
                    await LoadOrder(gridModel.S1);
                }
            };
            await PopupNavigation.Instance.PushAsync(selectPage, true);
        }
        private async Task LoadOrder(string number)
        {
            // Blanking ID makes GetScatter look the order up by Number, so a non-blank ID
            // afterwards means it was found.
            viewModel.scatterOrder.Number = number;
            viewModel.scatterOrder.ID = "";  //获取完工订单需要重置ID
            await viewModel.GetScatter().ContinueWith(async (a) =>
            {
                if (a.IsCompleted && !string.IsNullOrWhiteSpace(viewModel.scatterOrder.ID))
                {
                    viewModel.IsShowRO = true;//工单信息
                }
                else
                {
                    // On a miss the page stays in order-lookup mode and shows a message built from
                    // ScanBtnTitle.
                    await AppData.ShowMsg("系统提醒", viewModel.ScanBtnTitle + "未找到!", true, 1500);
                }
                viewModel.ScanText = "";
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.txtScanText.Focus();//部件扫码 
                });
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        private async void Ok_Clicked(object sender, EventArgs e)
        {
            // The OK and NG buttons set "1" or "0" and then follow the same validation path as a
            // typed value.
            viewModel.checkorderdetail.CheckValue = "1";
            await ShowResultBtn();
        }
        private async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.checkorderdetail.CheckValue = "0";
            await ShowResultBtn();
        }
        /// <summary>
        /// 按钮显示，以及接口现在的方式
        /// </summary>
        /// <returns></returns>
        private async Task ShowResultBtn()
        {
            // ConvertTo with an empty default turns a null setting into "", which compares as
            // non-interface.
            string InputType = Common.ConvertTo(viewModel.checkorderdetail.InputType, "");//输入方式 
            string InputMethod = Common.ConvertTo(viewModel.checkorderdetail.InputMethod, "");//输入接口

            string ckval = viewModel.checkorderdetail.CheckValue?.ToString().Trim() ?? "";
            // A blank value clears IsNext; only the display block at the end can set it back to
            // true.
            if (string.IsNullOrWhiteSpace(ckval))
            {
                viewModel.checkorderdetail.IsNext = false;
            }
            /****接口校验不合格不能传入数据库*******/
            if (InputType == "Interface")
            {
                // For interface items the fetched value replaces whatever was typed; an empty
                // result clears the value, hides both buttons and returns before any rule check.
                ckval = await viewModel.GetInterfaceVal();
                if (ckval == "")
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
                        //采集设备解析特殊
                        string[] inputStr = ckval.Split(new string[] { "&&" }, StringSplitOptions.None);
                        if (inputStr.Length >= 2)
                        {
                            viewModel.checkorderdetail.CheckValue = inputStr[0];
                            viewModel.checkorderdetail.Note = inputStr[1];
                            await viewModel.SaveNote();
                        }
                        break;
                    default:
                        viewModel.checkorderdetail.CheckValue = ckval;
                        break;
                }
            }
            // IsCheckValue applies the rule type, lower and upper limits and matching string to
            // the value to produce CheckResult.
            viewModel.checkorderdetail.CheckResult = await Utility.Utility.IsCheckValue(viewModel.checkorderdetail.RuleType, viewModel.checkorderdetail.CheckValue, viewModel.checkorderdetail.TLLimit, viewModel.checkorderdetail.TULimit, 0, viewModel.checkorderdetail.MatchingString,"");//校验 
            // For GetIntervalTime a failed check is not recorded as NG: the measured interval is
            // shown, the value is cleared and Next stays blocked.
            if (!viewModel.checkorderdetail.CheckResult && InputType == "Interface" && InputMethod == "GetIntervalTime")//相邻时间间隔与上一次暂停机时间配合
            {
                await AppData.ShowMsg("系统提醒", "未达到规定间隔时间，当前间隔时间为 " + viewModel.checkorderdetail.CheckValue + " ！", true, 1500);
                viewModel.IsShowOK = false;
                viewModel.IsShowNG = false;
                viewModel.checkorderdetail.CheckResult = false;
                viewModel.checkorderdetail.CheckValue = "";
                viewModel.checkorderdetail.IsNext = false;
                return;
            }

            /************控制显示*****************/
            if (viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowOK = true;
                viewModel.checkorderdetail.IsNext = true;//是否下一步
            }
            else
            {
                viewModel.IsShowOK = false;
            }
            if (!viewModel.checkorderdetail.CheckResult && !string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                viewModel.IsShowNG = true;
                viewModel.checkorderdetail.IsNext = true;//是否下一步
            }
            else
            {
                viewModel.IsShowNG = false;
            }
        }

        private async void txtInput_Completed(object sender, EventArgs e)
        {
            // Pressing Enter revalidates only when something was entered.
            if (!string.IsNullOrWhiteSpace(viewModel.checkorderdetail.CheckValue))
            {
                await ShowResultBtn();//按钮显示，以及接口现在的方式
            }
        }
        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Hides the check panel without saving; the item stays blank, so the next GetNext
            // returns to it.
            viewModel.IsShowCD = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                this.txtScanText.Focus();
            });
        }
        /// <summary>
        /// 检验历史
        /// </summary>
        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            { return; }
            IsBusy = true;
            // Builds a separate view model that shares the current item and check order and loads
            // its history, while ShowHis_Clicked passes the page's own view model instead.
            PSCheckOrderDetailViewModel view = new PSCheckOrderDetailViewModel()
            {
                checkorderdetail = viewModel.checkorderdetail,
                qcsCheckOrder = viewModel.qcsCheckOrder
            };
            await view.BindHistDataDetail();
            FrmPSCheckOrderItems page = new FrmPSCheckOrderItems(CurrUserMenu, view);
            page.Title = $"{this.Title}-{"检验项目历史"}";
            await Navigation.PushAsync(page).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }
        /// <summary>
        /// 检验历史
        /// </summary>
        private async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            { return; }
            IsBusy = true;
            FrmPSCheckOrderItems page = new FrmPSCheckOrderItems(CurrUserMenu, viewModel);
            page.Title = $"{this.Title}-{"检验项目历史"}";
            await Navigation.PushAsync(page).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        private async void txtScanText_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
            { return; }
            IsBusy = true;
            // Pressing Enter in the scan box acts like the scan button with text present, under
            // the same IsBusy guard.
            await ExecScan().ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        private async void Note_Unfocused(object sender, FocusEventArgs e)
        {
            // The note is saved each time its field loses focus, not only when Next is pressed.
            await viewModel.SaveNote();
        }
    }
}
