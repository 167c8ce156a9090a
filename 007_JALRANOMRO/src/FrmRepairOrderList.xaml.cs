/*
 * Shows a list of repair orders and opens them for editing. On the first appearance with a menu,
 * it loads three list-box sources and this function's settings, then loads the list through the
 * view model. Refresh, "more", scan and confirm all go through loadData. The page's IsBusy flag is
 * shared by loading and opening an order, so neither can start while the other is running. When
 * the setting is "10", a toolbar item creates a new order prefilled from the current user's staff,
 * department and site.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRepairOrderList : ContentPage
    {
        RepairOrderViewModel viewModel;
        UserMenu CurrUserMenu;
        /// <summary>
        /// Keeps LoadSetting to the first appearance, so coming back from the edit page does not
        /// add a second create item or reload the settings.
        /// </summary>
        bool isFirstLoad = true;

        /// <summary>
        /// With no menu or view model, OnAppearing skips all loading because CurrUserMenu is null.
        /// </summary>
        public FrmRepairOrderList()
        {
            InitializeComponent();
        }

        public FrmRepairOrderList(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new RepairOrderViewModel();
            this.BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await this.LoadSetting();
                }
            }
        }

        async Task LoadSetting()
        {
            await AppData.session.GetListBox("MRO_RepairOrderStatus");
            await AppData.session.GetListBox("MRO_FaultLevel");
            await AppData.session.GetListBox("MRO_FaultType");
            JObject j = await JALRANO.Utility.Utility.GetFrmAllFuncD(this.CurrUserMenu.FuncID);
            // If the result is null, empty or has no "Table", only the error message is shown and
            // the list is never loaded.
            if (j != null && j.Count > 0 && j.ContainsKey("Table"))
            {
                foreach (var row in j["Table"].ToArray())
                {
                    // If several rows have FuncType "Setting", the last one sets the value.
                    if (row["FuncType"].ToString() == "Setting")
                    {
                        viewModel.Setting = row.Value<string>("Value");
                    }
                }
                // Only the exact string "10" adds the create item, and its text is set by
                // InitBarButton after it is added to the toolbar.
                if (viewModel.Setting == "10")
                {
                    var tbCreate = new ToolbarItem();
                    tbCreate.Clicked += TbCreate_ClickedAsync;
                    this.ToolbarItems.Add(tbCreate);
                    await PageLanguage.InitBarButton(tbCreate, "new");
                }
                await loadData();
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                // The continuation runs whether loadData finished or faulted, so the spinner
                // always stops. EndRefresh is sent to the main thread because the continuation may
                // run elsewhere.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });

                });
            }
        }

        async Task loadData()
        {
            // A call made while busy returns at once without loading, and the caller is not told.
            // A pull-to-refresh during a load still gets its EndRefresh.
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI context even if GetRepairOrderList faults, so the
            // wait form closes and IsBusy clears. Unwrap makes the outer await wait for that async
            // continuation.
            await viewModel.GetRepairOrderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        async void BtnMore(object sender, EventArgs e)
        {
            await loadData();
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // This busy flag also blocks loadData, so a reload cannot start while the edit page is
            // being pushed.
            IsBusy = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                RepairOrder repairOrder = btn.CommandParameter as RepairOrder;
                if (repairOrder != null)
                {
                    var page = new FrmRepairOrderEdit(this.CurrUserMenu, repairOrder, viewModel.Setting);
                    // The edit page takes the tapped button's text as its title.
                    page.Title = btn.Text;
                    await Navigation.PushAsync(page);
                }
            }
            IsBusy = false;
        }

        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan page = new FrmScan();
            page.OnScaned += async (result) =>
            {
                // The scanned text is stored as the view model's Code before reloading, so the new
                // query uses it.
                viewModel.Code = result;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(page, true);
        }

        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }

        async void TbCreate_ClickedAsync(object sender, EventArgs e)
        {
            // Single quotes are doubled because the user ID is put into the SQL text. A null
            // UserID becomes an empty string in every condition.
            var userId = AppData.session.CurrentUser.UserID?.Replace("'", "''");
            // The three statements return three tables in order: Table holds staff, Table1
            // departments and Table2 sites, each limited to the user's SiteCode settings.
            var data = $"select StaffCode,StaffName from MDC_Staff where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{userId}' and SetID = 'SiteCode') and UserID = '{userId}';select DepartmentCode,DepartmentName from MDC_Department where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{userId}' and SetID = 'SiteCode') and DepartmentCode in (select SetValue from SYS_UserSetting where UserID = '{userId}' and SetID = 'Department');select SiteCode,SiteName from MDC_Site where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{userId}' and SetID = 'SiteCode')";
            var j = await AppData.session.GetData(data, null);
            // Anything other than exactly three tables does nothing, with no message.
            if (j != null && j.Count == 3)
            {
                var staff = j["Table"].ToArray();
                var dept = j["Table1"].ToArray();
                var site = j["Table2"].ToArray();
                // Only the first row of each table is used, and an empty table leaves its code and
                // name as "".
                RepairOrder repairOrder = new RepairOrder()
                {
                    Status="0",
                    StaffCode = staff.Length > 0 ? staff.FirstOrDefault().Value<string>("StaffCode") : "",
                    StaffName = staff.Length > 0 ? staff.FirstOrDefault().Value<string>("StaffName") : "",
                    SiteCode = site.Length > 0 ? site.FirstOrDefault().Value<string>("SiteCode") : "",
                    SiteName = site.Length > 0 ? site.FirstOrDefault().Value<string>("SiteName") : "",
                    DepartmentCode = dept.Length > 0 ? dept.FirstOrDefault().Value<string>("DepartmentCode") : "",
                    DepartmentName = dept.Length > 0 ? dept.FirstOrDefault().Value<string>("DepartmentName") : ""
                };
                // The same Setting value goes to the order and to the edit page.
                repairOrder.SetSubmit(viewModel.Setting);
                var page = new FrmRepairOrderEdit(this.CurrUserMenu, repairOrder, viewModel.Setting);
                page.Title = await AppData.session.GetMsg("New");
                await Navigation.PushAsync(page);
            }
        }

        async void repairOrderList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            RepairOrder repairOrder = e.Item as RepairOrder;
            if (repairOrder != null)
            {
                var page = new FrmRepairOrderEdit(this.CurrUserMenu, repairOrder, viewModel.Setting);
                // The edit page reuses this list page's title.
                page.Title = this.Title;
                await Navigation.PushAsync(page);
            }
            IsBusy = false;
        }
    }
}
