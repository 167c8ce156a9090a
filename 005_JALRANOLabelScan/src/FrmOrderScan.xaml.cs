/*
 * Runs a scan page for source order numbers: an order number arrives from the FrmScan popup or
 * from the entry's Completed event, and the view model checks it. On the first appearance, the
 * page adds a scan toolbar button, picks the user's default site and loads the function settings
 * that control scanning. When a scan fails and reasons are enabled, the entry is locked and a
 * reason picker opens. Save_Clicked then writes the reason to OrderHeaderHis. IsBusy is shared by
 * scanning and saving, so only one of them runs at a time.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderScan : ContentPage
    {
        public delegate void OnEventHandler(bool loaded);
        /// <summary>
        /// Raised with true once the first-time load finishes.
        /// </summary>
        public event OnEventHandler OnLoaded;
        FrmOrderScanViewModel viewModel;
        /// <summary>
        /// OnAppearing fires every time the page is shown, so this flag keeps the toolbar button
        /// and the data load to the first time only.
        /// </summary>
        private bool isFirstLoad = true;
        public const string ReqNumberTitle = "来源单据号";
        /// <summary>
        /// Taken from the view model and assigned only in the constructor that receives a UserMenu.
        /// </summary>
        private FrmOrderScanDetail Model;
        private UserMenu CurrUserMenu;
        public FrmOrderScan()
        {
            InitializeComponent();
            viewModel = new FrmOrderScanViewModel(null);
            BindingContext = viewModel;
        }

        /// <summary>
        /// OnAppearing passes CurrUserMenu to Loaddata, which reads its Func_ID, so this is the
        /// constructor the page's loading depends on.
        /// </summary>
        public FrmOrderScan(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();

            viewModel = new FrmOrderScanViewModel(userMenu);
            this.Model = viewModel.Model;
            BindingContext = viewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                var scanTool = new ToolbarItem();
                scanTool.Order = ToolbarItemOrder.Primary;
                scanTool.Clicked += BtnScan_Clicked;
                this.ToolbarItems.Add(scanTool);
                await PageLanguage.InitBarButton(scanTool, "scanlable", "");
                // The default site is set before the settings are loaded. ContinueWith runs its
                // callback even if Loaddata faults, so OnLoaded is still raised and the fault is
                // not rethrown here.
                await SetDefaultSite();
                await Loaddata(CurrUserMenu).ContinueWith((a) =>
                {
                    OnLoaded?.Invoke(true);
                });
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="userMenu"></param>
        /// <returns></returns>
        public async Task Loaddata(UserMenu userMenu)
        {
            JObject jo = await Utility.GetFrmAllSetting(userMenu.Func_ID);

            if (jo != null && jo.Count > 0)
            {
                // Each row of the "Table" array holds a FuncType key and its Value.
                JToken[] funcTypes = Utility.ToArray(jo["Table"]);
                foreach (JToken row in funcTypes)
                {
                    // FuncType keys not listed below are ignored.
                    switch ((row["FuncType"]).ToString())
                    {
                        case "MoveCode":
                            viewModel.MoveCode = row.Value<string>("Value");
                            break;
                        case "ReqType":
                            viewModel.ReqType = row.Value<string>("Value");
                            break;
                        case "ReasonIsEnable":
                            // Falls back to false, so failed scans do not ask for a reason unless
                            // this setting turns them on.
                            viewModel.ReasonIsEnable = ConvertHelper.ConvertTo<bool>(row["Value"], false);
                            break;
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
            // The counters and field states are reset whether or not the settings loaded.
            Model.TotalCount = 0;
            Model.ReqNumberIsEnabled = true;
            Model.ReasonIsVisiabled = false;
            Model.SubmitIsVisiabled = false;
            Model.ScanMsg = "";
        }

        /// <summary>
        /// Focuses an Entry whenever it becomes enabled, so the cursor returns to the order number
        /// field after cancel or save enables it again.
        /// </summary>
        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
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
            // A new popup is created and subscribed on every click.
            var page = new FrmScan();
            page.OnScaned += SetScanMsg;
            await PopupNavigation.Instance.PushAsync(page, true);
        }
        /// <summary>
        /// 获取扫描数据
        /// </summary>
        /// <param name="value"></param>
        public virtual async void SetScanMsg(string value)
        {
            // IsNullOrWhiteSpace already covers the trimmed-empty case. Non-empty values are
            // stored untrimmed.
            if (string.IsNullOrWhiteSpace(value) || value.Trim() == "")
            {
                return;
            }
            Model.ReqNumber = value;
            await OrderNumber_Scan();
        }
        public async void ReqNumber_Completed(object sender, EventArgs e)
        {
            await OrderNumber_Scan();
        }

        /// <summary>
        /// Returns the page to the scanning state without saving anything.
        /// </summary>
        public void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Model.ID = "";
            Model.ReqNumber = "";
            Model.Reason = "";
            Model.ReqNumberIsEnabled = true;
            Model.ReasonIsVisiabled = false;
            Model.SubmitIsVisiabled = false;
            viewModel.SetMsg("");
        }

        private void TxtReason_Completed(object sender, FocusEventArgs e)
        {

        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            // IsBusy serves as a reentrancy flag shared with OrderNumber_Scan, so a save cannot
            // overlap a scan or another save.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // A reason is required, so the picker is reopened.
                if (string.IsNullOrEmpty(Model.Reason))
                {
                    viewModel.SetMsg("原因" + await AppData.session.GetMsg("NotNull"), true);
                    SelReason();
                    return;
                }
                // A non-empty Model.ID identifies the header row to update. Without it, the user
                // is asked to scan again.
                if (!string.IsNullOrEmpty(Model.ID))
                {
                    string sql = "update OrderHeaderHis set Reason='" + SqlText(Model.Reason) + "' where ID='" + SqlText(Model.ID) + "'";
                    if (await AppData.session.DoSQL(sql) > 0)
                    {
                        viewModel.SetMsg("操作完成");

                        Model.ID = "";
                        Model.ReqNumber = "";
                        Model.Reason = "";
                        Model.ReqNumberIsEnabled = true;
                        Model.ReasonIsVisiabled = false;
                        Model.SubmitIsVisiabled = false;
                        // TotalCount counts saved reasons as well as scans that need no reason.
                        Model.TotalCount++;
                        return;
                    }
                    viewModel.SetMsg("操作失败", true);
                    return;
                }
                viewModel.SetMsg("请重新扫描单据信息", true);
                return;
            }
            catch (System.Exception ex)
            {
                viewModel.SetMsg(ex.Message, true);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }


        /// <summary>
        /// 来源单据扫描处理方法
        /// </summary>
        /// <returns></returns>
        private async Task OrderNumber_Scan()
        {
            if (IsBusy)
            {
                return;
            }
            // Cleared in finally before the result is handled below. This keeps the save button
            // usable once the reason fields appear.
            IsBusy = true;

            bool result;
            try
            {
                result = await viewModel.OrderNumber_Scan();
            }
            catch (System.Exception ex)
            {
                viewModel.SetMsg(ex.Message, true);
                return;
            }
            finally
            {
                IsBusy = false;
            }
            {
                // If the scan passed, or reasons are disabled, the number is counted and cleared
                // for the next scan. Otherwise the entry is locked and the reason and submit
                // controls are shown.
                if (result || !viewModel.ReasonIsEnable)
                {
                    Model.ReqNumber = "";
                    Model.TotalCount++;
                }
                else
                {
                    Model.ReqNumberIsEnabled = false;
                    Model.ReasonIsVisiabled = true;
                    Model.SubmitIsVisiabled = true;
                    // SelReason shows an action sheet, so it is queued on the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SelReason();
                    });
                }
            }
        }

        private async void SelReason()
        {
            // Sorting IsDefault descending puts the default reasons first in the sheet.
            string sql = "select Name from VW_Code where CodeGroup_Code='OrderReason' and IsEnable = 1 order by IsDefault desc";
            JObject jo = await AppData.session.GetData(sql, null);
            if (jo != null && jo["Table"] != null)
            {
                List<string> strs = new List<string>();
                string name = "";
                foreach (JToken row in Utility.ToArray(jo["Table"]))
                {
                    name = row.Value<string>("Name");
                    // Duplicate names are listed only once.
                    if (!strs.Contains(name))
                    {
                        strs.Add(name);
                    }
                }
                string action = await DisplayActionSheet("选择拒收原因", "取消", "", strs.ToArray());
                // A dismissed sheet returns null and the cancel button returns its own text. Both
                // leave the reason empty, so Save will reject it.
                if (action != null && action != "取消" && !string.IsNullOrWhiteSpace(action))
                {
                    Model.Reason = action;
                    // This entry clears the reason and focuses txtReason so a reason can be typed
                    // instead.
                    if (Model.Reason == "其它")
                    {
                        Model.Reason = "";
                        txtReason.Focus();
                    }
                }
                else
                {
                    Model.Reason = "";
                }
            }
        }

        /// <summary>
        /// 设置默认仓库
        /// </summary>
        /// <returns></returns>
        public async Task SetDefaultSite()
        {
            // The first row, ordered by IsDefault descending, is taken as the default site.
            string sql = "select Site_ID,Site_Code from VW_UserSite where User_ID = '"
                + SqlText(AppData.session.CurrentUser.ID) + "' "
+ "and Domain_Code = '" + SqlText(AppData.Domain) + "' and Company_Code = '" + SqlText(AppData.session.CurrentUser.Company_Code) + "' and IsEnable = 1 order by IsDefault desc";

            JObject data = await AppData.session.GetData(sql, null);
            if (data != null && data["Table"] != null)
            {
                JToken[] jts = Utility.ToArray(data["Table"]);
                // With no rows, Site_ID and Site_Code keep their current values.
                if (jts.Length > 0)
                {
                    Model.Site_ID = jts[0].Value<string>("Site_ID");
                    Model.Site_Code = jts[0].Value<string>("Site_Code");
                }
            }
        }

        /// <summary>
        /// Converts the value to a string and doubles each single quote so it stays inside a quoted
        /// SQL literal. For example, A'B becomes A''B.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }
    }
}
