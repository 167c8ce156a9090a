/*
 * Drives a two-step scan page in which a user enters or scans an order number and then, if the
 * page settings ask for it, a location code. On first appearance the page adds a scan toolbar
 * button, looks up the user's default site, and reads the form's settings; it then raises
 * OnLoaded. Scans, Completed events and list picks all go into OrderNumber_Scan and
 * OrderLocCode_Scan. These call the view model and then switch which entry is enabled, using the
 * shared Model flags. Page.IsBusy acts as a lock, so a second request that arrives while one is
 * running is dropped.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.LabelScan;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLoc : ContentPage
    {
        public delegate void OnEventHandler(bool loaded);
        /// <summary>
        /// Raised once after the first-load setup, with true passed every time.
        /// </summary>
        public event OnEventHandler OnLoaded;
        /// <summary>
        /// Makes sure the toolbar button and settings are created only once, even though
        /// OnAppearing runs each time the page is shown again.
        /// </summary>
        bool isFirstLoad = true;
        private FrmOrderLocViewModel viewModel;
        /// <summary>
        /// Refers to the same object as viewModel.Model; only the constructor that takes a menu
        /// sets it.
        /// </summary>
        private FrmOrderLocDetail Model;
        private UserMenu CurrUserMenu;

        public FrmOrderLoc()
        {
            InitializeComponent();
            viewModel = new FrmOrderLocViewModel(null);
            BindingContext = viewModel;
        }

        public FrmOrderLoc(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            viewModel = new FrmOrderLocViewModel(userMenu);
            Model = viewModel.Model;
            BindingContext = viewModel;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ToolbarItem toolbarItem = new ToolbarItem();
                toolbarItem.Clicked += BtnScan_Clicked;
                toolbarItem.Order = ToolbarItemOrder.Default;
                ToolbarItems.Add(toolbarItem);
                await PageLanguage.InitBarButton(toolbarItem, "scanlable", "");
                await SetDefaultSite();

                // A plain ContinueWith runs when the task ends in any state, so OnLoaded fires
                // even if Loaddata threw.
                await Loaddata(CurrUserMenu).ContinueWith((a) =>
                {
                    OnLoaded?.Invoke(true);
                });
            }            
        }

        public async Task Loaddata(UserMenu userMenu)
        {
            JObject jo = await Utility.GetFrmAllSetting(userMenu.Func_ID);//获取窗体的全部参数
            if (jo != null && jo.Count > 0)
            {
                // Each row holds a FuncType and a Value; FuncTypes not listed here are ignored. If
                // a FuncType appears twice, the later row wins.
                foreach (JToken jsonData in Utility.ToArray(jo["Table"]))
                {
                    string fs = jsonData["FuncType"].ToString();
                    switch (fs)
                    {
                        case "ReqType":
                            viewModel.ReqType = jsonData.Value<string>("Value");
                            break;
                        case "LocIsVisiabled":
                            viewModel.LocIsVisiabled = ConvertHelper.GetBool(jsonData["Value"]);
                            break;
                        default:
                            break;
                    }
                }
                // Runs only after the settings are read, because it copies LocIsVisiabled into the
                // model.
                InitPageinfo();
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }

        /// <summary>
        /// Puts the page back to its starting step: the order-number entry is on, the location
        /// entry is off, and its visibility follows the setting.
        /// </summary>
        private void InitPageinfo()
        {
            Model.TotalCount = 0;
            Model.ReqNumberIsEnabled = true;
            Model.LocIsVisiabled = viewModel.LocIsVisiabled;
            Model.LocIsEnabled = false;
            Model.SubmitIsVisiabled = false;
            Model.ScanMsg = "";
        }

        /// <summary>
        /// Gives focus to an entry as soon as it becomes enabled, so the user can type or scan
        /// without tapping it.
        /// </summary>
        public void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                Entry entry = sender as Entry;
                if (entry != null && entry.IsEnabled)
                {
                    entry.Focus();
                }
            }
        }

        public async void BtnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            frmScan.OnScaned += SetScanMsg;
            await PopupNavigation.Instance.PushAsync(frmScan);
        }

        public virtual async void SetScanMsg(string value)
        {
            // A null, empty or whitespace-only scan is dropped.
            if (string.IsNullOrWhiteSpace(value) || value.Trim() == "") { return; }
            // Sends the value to whichever step is active: the order number while its entry is
            // enabled, otherwise the location if that entry is visible and enabled. If neither is
            // active, the scan is ignored.
            if (Model.ReqNumberIsEnabled)
            {
                Model.ReqNumber = value;
                await OrderNumber_Scan();
            }
            else if (Model.LocIsVisiabled && Model.LocIsEnabled)
            {
                Model.Loc = value;
                await OrderLocCode_Scan();
            }
        }

        public async void ReqNumber_Completed(object sender, EventArgs e)
        {
            await OrderNumber_Scan();
        }

        private async void LocCode_Completed(object sender, EventArgs e)
        {
            await OrderLocCode_Scan();
        }

        public void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Cancel();
        }

        private void Cancel()
        {
            Model.ReqNumber = "";
            Model.Loc = "";
            Model.LocListItems?.Clear();
            // Turning the flag off and then on makes it change even when it was already true, so
            // an IsEnabled change handler such as Entry_PropertyChanged can run and refocus.
            if (Model.ReqNumberIsEnabled) { Model.ReqNumberIsEnabled = false; }
            Model.ReqNumberIsEnabled = true;

            InitPageinfo();
        }

        private async Task OrderNumber_Scan()
        {
            // Page.IsBusy stops a second lookup from starting while one is still running.
            if (IsBusy) { return; }
            IsBusy = true;
            // The continuation runs on the UI synchronization context, so the model and entry
            // changes happen on the UI thread.
            await viewModel.OrderNumber_Scan().ContinueWith((a) =>
            {
                IsBusy = false;
                if (a.Result)
                {
                    // With a location step, the order number is locked and the location entry is
                    // enabled. Without one, the order is finished in one step, so the number is
                    // cleared for the next scan.
                    if (Model.LocIsVisiabled)
                    {
                        Model.ReqNumberIsEnabled = false;
                        if (Model.LocIsEnabled) { Model.LocIsEnabled = false; }
                        Model.LocIsEnabled = true;
                    }
                    else
                    {
                        Model.ReqNumber = "";
                        if (Model.ReqNumberIsEnabled) { Model.ReqNumberIsEnabled = false; }
                        Model.ReqNumberIsEnabled = true;
                    }
                }
                else
                {
                    // If the lookup fails, the number is cleared and the entry is turned back on
                    // so the user can try again.
                    Model.ReqNumber = "";
                    if (Model.ReqNumberIsEnabled) { Model.ReqNumberIsEnabled = false; }
                    Model.ReqNumberIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async Task OrderLocCode_Scan()
        {
            if (IsBusy) { return; }
            IsBusy = true;
            // The location scan submits the order and the location together through
            // OrderNumber_Submit.
            await viewModel.OrderNumber_Submit().ContinueWith((a) =>
            {
                IsBusy = false;
                // On success the whole page goes back to the first step. On failure only the
                // location is cleared, and the order number stays locked.
                if (a.Result)
                {
                    Model.ReqNumberIsEnabled = true;
                    Model.ReqNumber = "";
                    Model.Loc = "";
                    Model.LocIsVisiabled = viewModel.LocIsVisiabled;
                    Model.LocIsEnabled = false;
                    Model.SubmitIsVisiabled = false;
                }
                else
                {
                    Model.Loc = "";
                    if (Model.LocIsEnabled) { Model.LocIsEnabled = false; }
                    Model.LocIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Doubles single quotes so a value fits inside a quoted SQL literal: a'b becomes a''b, and
        /// a null value becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 设置默认站点
        /// </summary>
        /// <returns></returns>
        public async Task SetDefaultSite()
        {
            // Sorting by IsDefault descending puts the user's default site first; if there is
            // none, another enabled site is taken.
            string sql = "select Site_ID,Site_Code from VW_UserSite where User_ID = '" + SqlText(AppData.session.CurrentUser.ID) + "' and Domain_Code = '" + SqlText(AppData.Domain) + "' and Company_Code = '" + SqlText(AppData.session.CurrentUser.Company_Code) + "' and IsEnable = 1 order by IsDefault desc";
            JObject jo = await AppData.session.GetData(sql, null);
            if (jo != null && jo["Table"] != null)
            {
                JToken[] jsonarr = Utility.ToArray(jo["Table"]);
                // If no rows come back, Site_ID and Site_Code keep their earlier values.
                if (jsonarr.Length > 0)
                {
                    Model.Site_ID = jsonarr[0].Value<string>("Site_ID");
                    Model.Site_Code = jsonarr[0].Value<string>("Site_Code");
                }
            }
        }

        private async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) { return; }
            IsBusy = true;
            Button button = sender as Button;
            if (button != null && button.CommandParameter != null)
            {
                // The button's CommandParameter carries the Locs row that it deletes.
                if (button.CommandParameter is JALRANO.LabelScan.Locs lc)
                {
                    // Marks the row with IsEnable = 0 and records the user, instead of deleting
                    // it.
                    string sql = "update OrderLoc set IsEnable = 0,UpdateTime = getdate(),UpdateUser='" + SqlText(AppData.session.CurrentUser.Code) + "' where ID = '" + SqlText(lc.ID) + "'";
                    // The item is removed from the list only if the update changed at least one
                    // row.
                    if (await AppData.session.DoSQL(sql, null) > 0)
                    {
                        Model.LocListItems.Remove(lc);
                    }
                }
            }
            IsBusy = false;
        }

        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) { return; }
            IsBusy = true;

            // S1, S2 and S3 are aliases that the picker shows as columns; S3 sorts it newest
            // first.
            string sql = "select Number S1,Loc_Code S2,UpdateTime S3 from VW_OrderHeader where OrderType_Code='" + SqlText(viewModel.ReqType) + "' and Site_ID = '" + SqlText(AppData.session.CurrentUser.Site_ID) + "'";
            // With no location step, only orders that still have an enabled OrderLoc row are
            // offered. With a location step, orders requested in the last 60 days are offered
            // instead.
            if (!Model.LocIsVisiabled)
            {
                sql += " and ID in (select distinct OrderHeader_ID from OrderLoc with(nolock) where OrderLoc.IsEnable = 1)";
            }
            else
            {
                sql += " and ReqDate >= GetDate() - 60";
            }
            string[] _columns = { "S1", "S2" };
            FrmGetList frmGetList = new FrmGetList(sql, "S3 desc", _columns, null);
            frmGetList.OnSelected += async (value) =>
            {
                if (value is GridModel result)
                {
                    // A picked order is handled the same way as a typed or scanned number.
                    viewModel.Model.ReqNumber = result.S1;
                    await OrderNumber_Scan();
                }
            };
            await PopupNavigation.Instance.PushAsync(frmGetList);
            IsBusy = false;
        }
    }
}
