/*
 * Shows the current user's plan master rows for one function type in a list view, and switches
 * between current plans (PlanStatus '1') and all other statuses. On first appearance, InitFrm runs
 * on a background task: it loads a list box, sets up the toolbar button and reads the function
 * settings, then calls ExecuteGetItemsCommand. That method queries the view and rebuilds the
 * observable collection bound to the list, posting every change to the main thread. Returning from
 * the detail page, pulling to refresh and the toolbar toggle all reload through that same method.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Threading;
using Newtonsoft.Json.Linq;
using JALRANO.Utility;
using JALRANO.Core;

namespace JALRANO.PGM
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPHDMaster : ContentPage
    {

        /// <summary>
        /// Set from the "MoveCode" settings row in Loaddata. Until then it is null, which
        /// string.Format renders as an empty FuncType filter.
        /// </summary>
        public string functype = default(string);
        /// <summary>
        /// Set from the "PKMInvMove" settings row in Loaddata.
        /// </summary>
        public string PKMfunctype = default(string);

        private UserMenu CurrUserMenu = null;
        private CancellationTokenSource cts = new CancellationTokenSource();
        /// <summary>
        /// A raw SQL condition appended as the last WHERE clause. TbList_ClickedAsync compares
        /// against this exact text to decide which way to toggle.
        /// </summary>
        private string planstatus = "PlanStatus = '1'";
        /// <summary>
        /// Guards only the refresh and toggle handlers. The initial load and the reload after the
        /// detail page do not set it.
        /// </summary>
        bool IsBusy = default(bool);
        /// <summary>
        /// OnAppearing fires again whenever the detail page is popped, so this keeps InitFrm to the
        /// first appearance only.
        /// </summary>
        bool isFirstLoad = true;

        /// <summary>
        /// The list view's item source, also handed to the detail page. Loads run off the UI
        /// thread, so every change goes through BeginInvokeOnMainThread.
        /// </summary>
        private ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();
        public FrmPHDMaster()
        {
            InitializeComponent();
            listView.ItemsSource = drs;
        }

        public FrmPHDMaster(UserMenu userMenu)
        {
            // Loaddata reads FuncID from this menu, so this constructor is the one that supplies
            // what the initial load needs.
            CurrUserMenu = userMenu;
            InitializeComponent();
            listView.ItemsSource = drs;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;

            if (isFirstLoad)
            {
                isFirstLoad = false;
                InitFrm();
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // The token is only given to Task.Run in InitFrm, so cancelling stops that load only
            // if it has not started yet.
            cts.Cancel();///////取消异步线程
            return base.OnBackButtonPressed();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            FrmPHDDetail fr = new FrmPHDDetail(this.CurrUserMenu, e.Item, drs);
            fr.Title = "配货单明细";
            // Reloads the list when the detail page closes, so edits made there show up.
            fr.Disappearing += D_Disappearing;
            await Navigation.PushAsync(fr);
            (sender as ListView).SelectedItem = null;
        }

        private async void D_Disappearing(object sender, EventArgs e)
        {

            await Task.Run(async () =>
            {
                await ExecuteGetItemsCommand();
            });
        }

        void InitFrm()
        {
            // The steps are awaited in sequence. The settings lookup in Loaddata must finish
            // before the query, because the query filters on functype.
            Task.Run(async () =>
            {

                await AppData.session.GetListBox("PGM_PlanStatus");
                await PageLanguage.InitBarButton(tbList, "alldata", "");
                await Loaddata(CurrUserMenu);
            }, cts.Token);
        }

        async Task Loaddata(UserMenu userMenu)
        {
            // Only "MoveCode" and "PKMInvMove" rows are used, and other FuncType values are
            // ignored. A null or empty result skips the query, leaving the list empty.
            JObject ja = await Utility.Utility.GetFrmAllFuncD(userMenu.FuncID);
            if (ja != null && ja.Count > 0)
            {
                JToken[] jts = ja["Table"].ToArray();

                foreach (JToken jt in jts)
                {
                    switch (jt["FuncType"].ToString())
                    {
                        case "MoveCode":
                            functype = jt["Value"].ToString();
                            break;
                        case "PKMInvMove":
                            PKMfunctype = jt["Value"].ToString();
                            break;
                        default:
                            break;
                    }
                }
                await ExecuteGetItemsCommand();
            }
        }

        public async Task ExecuteGetItemsCommand()
        {
            // For example, with functype "A" and the default status, the query ends "FuncType='A'
            // and CreateUser='<user>' and IsDelete = 0 and PlanStatus = '1'".
            string strsql = string.Format("select Number,Ref,FromWHCode,WHCode,PartCode,Remark,PartQty,CreateUser,UpdateUser,CreateDate,UpdateDate,PartName,PlanStatus from VW_PGM_PlanMaster where FuncType='{0}' and CreateUser='{1}' and IsDelete = {2} and {3}", functype, AppData.session.CurrentUser.UserID,0,planstatus);
            JObject js = await AppData.session.GetData(strsql, null);
            if (js != null && js.Count > 0)
            {
                try
                {
                    JToken[] jtMasters = js["Table"].ToArray();
                    if (jtMasters.Length > 0)
                    {
                        // The Clear is posted before the Adds below, so the old rows are removed
                        // as the new ones arrive.
                        if (drs.Count > 0)
                            Device.BeginInvokeOnMainThread(() => drs.Clear());
                        foreach (JToken jt in jtMasters)
                        {
                            GridModel g = new GridModel();
                            // S1 and S2 are combined display lines. The remaining fields carry
                            // single columns, and ConvertTo turns null into an empty string where
                            // it is used.
                            g.S1 = $"工单：{jt["Ref"]} 配货单：{jt["Number"]}";
                            g.S2 = $"日期：{jt["CreateDate"]} 备注：{jt["Remark"]}";
                            g.S3 = $"{jt["Number"]}";
                            g.S4 = $"{jt["Ref"]}";
                            g.S5 = Common.ConvertTo<string>(jt["CreateUser"], string.Empty);
                            g.S6 = Common.ConvertTo<string>(jt["UpdateUser"], string.Empty);
                            g.S7 = $"{jt["PartCode"]}";
                            g.S8 = $"{jt["FromWHCode"]}";
                            g.S9 = $"{jt["WHCode"]}";
                            g.S10 = Common.ConvertTo<string>(jt["Remark"], string.Empty);
                            g.S12 = Common.ConvertTo<string>(jt["PartName"], string.Empty);
                            g.S13 = Common.ConvertTo<string>(jt["PlanStatus"], string.Empty);
                            g.S14 = functype;
                            g.D1 = Common.ConvertTo<DateTime>(jt["CreateDate"]);
                            g.D2 = Common.ConvertTo<DateTime>(jt["UpdateDate"]);
                            // PartQty is stored as a float in I1.
                            g.I1 = Common.ConvertTo<float>(jt["PartQty"]);
                            Device.BeginInvokeOnMainThread(() => drs.Add(g));
                        }
                    }
                    else
                    {
                        // A response whose table has no rows clears the list and shows a 1500 ms
                        // notice.
                        Device.BeginInvokeOnMainThread(() => drs.Clear());
                        await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while mapping rows is reported as a message. Rows already posted
                    // stay in the list.
                    await AppData.ShowMsg("ex", ex.Message, true, 1500);
                }
            }
            else
            {
                // A null or empty response is handled the same way as an empty table.
                Device.BeginInvokeOnMainThread(() => drs.Clear());
                await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await Task.Run(async () => {

                await ExecuteGetItemsCommand();
                // Stops the pull-to-refresh spinner once the reload finishes. It must run on the
                // main thread.
                Device.BeginInvokeOnMainThread(() => listView.EndRefresh());

            });
            IsBusy = false;
        }

        private async void TbList_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Each click flips between current and history. The title suffix is appended or
            // removed in step, so repeated clicks never stack it.
            if (planstatus == "PlanStatus = '1'")
            {
                planstatus = "PlanStatus <> '1'";
                this.Title = this.Title + "历史";

            }
            else
            {
                planstatus = "PlanStatus = '1'";
                this.Title = this.Title.Replace("历史", "");
            }
            await Task.Run(async () => {
                await ExecuteGetItemsCommand();
                Device.BeginInvokeOnMainThread(() => listView.EndRefresh());
            });
            IsBusy = false;
        }
    }
}
