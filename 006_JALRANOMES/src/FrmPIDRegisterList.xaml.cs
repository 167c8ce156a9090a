/*
 * Shows a paged list of PID register records for one check group, opens the edit page for a new or
 * tapped record, and supports pull-to-refresh and loading more pages. On its first appearance with
 * a menu, the page adds the new-record button and looks up the check group for the menu's
 * function. Every appearance then reloads from the first page. The shared IsBusy flag makes taps,
 * refreshes and page requests that arrive during another operation return without acting.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using JALRANO.Utility;
namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPIDRegisterList : ContentPage
    {
        PIDViewModel _viewModel; 

        UserMenu CurrUserMenu;

        /// <summary>
        /// Keeps the button creation and check group lookup to the first appearance, since
        /// OnAppearing runs again each time the page returns to view.
        /// </summary>
        bool isFirstLoad = true;

        public int pageSize = 20;

        /// <summary>
        /// Appended as-is after the check group condition, so a non-empty value must begin with its
        /// own connector, such as "and ...".
        /// </summary>
        public string Filters = "";

        public FrmPIDRegisterList()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Only this constructor sets the menu and view model; with the parameterless one,
        /// OnAppearing skips all loading.
        /// </summary>
        public FrmPIDRegisterList(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();

            _viewModel =  new PIDViewModel();
            this.BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad == true)
                {
                    isFirstLoad = false;
                    ToolbarItem add = new ToolbarItem();
                    add.Order = ToolbarItemOrder.Primary;
                    add.Clicked += tbNew_Clicked;                   
                    this.ToolbarItems.Add(add);

                    await PageLanguage.InitBarButton(add, "new");
                    // Must finish before loading because the filter is built from ckgroup; if it
                    // is null, the group is compared with an empty string.
                    await InitFrm();
                    
                }                
                await loadData(true);
            }
        }

        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
           
            // The new record takes this list's check group so that it matches the filter once
            // saved, and all six flags start true.
            var item = new PIDRegister { CheckGroup = JALRANO.Core.Common.ConvertTo<string>(ckgroup,"") };
            item.IsND = true;
            item.IsCPWD = true;
            item.IsGL = true;
            item.IsJWGZ = true;
            item.IsTY = true;
            item.IsZRGZ = true;

            FrmPIDRegisterEdit navpage = new FrmPIDRegisterEdit(CurrUserMenu, item);
            string title = await (AppData.session.GetMsg("New"));
            navpage.Title = $"{Title}{title}";           

            await Navigation.PushAsync(navpage);
            IsBusy = false;
        }

        object ckgroup;
        private async Task InitFrm()
        {
           
            ckgroup = await JALRANO.Utility.Utility.GetFrmFuncD(CurrUserMenu.FuncID, "MES_CheckType");
        }

        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            var user = e.Item as PIDRegister;
            if (user != null)
            {
                FrmPIDRegisterEdit navpage = new FrmPIDRegisterEdit(CurrUserMenu, user);
                string title = await (AppData.session.GetMsg("Detail"));
                navpage.Title = $"{Title}{title}";
                await Navigation.PushAsync(navpage);
                //Deselect Item
                ((ListView)sender).SelectedItem = null;
            }
            // Cleared even when the tapped item is not a PIDRegister.
            IsBusy = false;
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var lv = sender as ListView;
            if (lv != null)
            {
                // EndRefresh is sent to the main thread because the continuation may run
                // elsewhere; it still runs when loadData returns early while busy.
                await loadData(true).ContinueWith((a) =>{
                    Device.BeginInvokeOnMainThread(
                  () =>
                  {
                      lv.EndRefresh();
                  });
                });

            }

        }

        async Task loadData(bool isrefsh)
        {
            // Single quotes are doubled so the group value cannot close the string literal, e.g.
            // A'B becomes 'A''B'.
            string filters = $"IsDelete = 0 and CheckGroup = '{this.ckgroup?.ToString().Replace("'", "''")}' {this.Filters}";
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (isrefsh == true)
            {
                // A refresh restarts paging at page index 0.
                idx = 0;
                
            }
            else
            {
                // Incremented only after the busy check, so a request that is ignored while busy
                // does not skip a page.
                idx++;
                
            }


            await AppData.ShowWaitForm();
            await _viewModel.ExecuteGetItemsCommand(isrefsh, filters, "Number Desc", idx, pageSize).ContinueWith(async(a) =>
            {

                await AppData.CloseWaitForm();
                IsBusy = false;


            });

        }
        /// <summary>
        /// Current page index, passed with pageSize to the view model.
        /// </summary>
        int idx = 0;
        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData(false);
        }
    }
}
