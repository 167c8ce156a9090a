/*
 * Shows the detail lines of one order as a list, read from a SQL table-valued function for the
 * order number, function type and menu function. A toolbar button toggles between all lines and
 * only lines with a non-zero NotQty, reloading each time. Tapping a line opens a label history
 * page filtered to that order and part.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmReqDetail : ContentPage
    {
        /// <summary>
        /// Set only by the three-argument constructor; while it is null, OnAppearing skips both the
        /// toolbar setup and the data load.
        /// </summary>
        UserMenu CurrUserMenu;

        string Number;
        string FuncType;
        public ObservableCollection<ReqDetail> boxPrintListItems{get; set;}

        /// <summary>
        /// Makes the toolbar item and the first load happen once, so coming back from the history
        /// page neither adds a second button nor reloads.
        /// </summary>
        bool isFirstLoad = true;

        /// <summary>
        /// True means no filter; the first toolbar click switches to outstanding lines only.
        /// </summary>
        bool IsShowAll = true;

        public FrmReqDetail()
        {
            InitializeComponent();

            boxPrintListItems = new ObservableCollection<ReqDetail>();
            reqListView.ItemsSource = boxPrintListItems;
        }

        public FrmReqDetail(UserMenu menu,string number,string functype)
        {
            this.CurrUserMenu = menu;

            this.Number = number;

            this.FuncType = functype;

            InitializeComponent();

            boxPrintListItems = new ObservableCollection<ReqDetail>();
            reqListView.ItemsSource = boxPrintListItems;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    ToolbarItem item = new ToolbarItem();
                    item.Clicked += BtnSearch_Clicked;
                    item.Order = ToolbarItemOrder.Primary;
                    this.ToolbarItems.Add(item);
                    await PageLanguage.InitBarButton(item, "alldata", "");

                    isFirstLoad = false;

                    await LoadData();
                }
            }
        }

        public async void BtnSearch_Clicked(object sender, EventArgs e)
        {
            if (IsShowAll)
            {
                IsShowAll = false;
            }
            else
            {
                IsShowAll = true;
            }

            await LoadData();
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its SQL literal, e.g. O'Brien becomes
        /// O''Brien; null stays null and interpolates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        private async Task LoadData()
        {
            await AppData.ShowWaitForm();

            string filters = "";
            if (!IsShowAll)
            {
                // Applied to the function's result set, so only rows whose NotQty is non-zero come
                // back.
                filters = " where NotQty!=0";
            }

            var js = await AppData.session.GetData($"select * from dbo.[FN_GetTranOrder](null,'{SqlText(Number)}','{SqlText(FuncType)}','{CurrUserMenu.Func_ID}') {filters}", null);

            if (js != null && js.Count > 0)
            {
                if (js.ContainsKey("Table"))
                {
                    // Cleared only when a Table is returned; an empty or missing result leaves the
                    // previous rows on screen.
                    boxPrintListItems.Clear();
                    foreach (var item in Utility.ToArray(js["Table"]))
                    {
                        // The source column NotQty maps to ShortQty and ScanQty maps to UsedQty.
                        ReqDetail qi = new ReqDetail()
                        {
                            OrderHeader_ID = item.Value<string>("OrderHeader_ID"),
                            Part_Code = ConvertHelper.ConvertTo<string>(item["Part_Code"], ""),
                            Part_Name = ConvertHelper.ConvertTo<string>(item["Part_Name"], ""),
                            OrderQty = ConvertHelper.ConvertTo<decimal>(item["OrderQty"], 0),
                            ShortQty = ConvertHelper.ConvertTo<decimal>(item["NotQty"], 0),
                            UsedQty = ConvertHelper.ConvertTo<decimal>(item["ScanQty"], 0),
                            InvQty=ConvertHelper.ConvertTo<decimal>(item["InvQty"], 0)
                        };
                        boxPrintListItems.Add(qi);
                    }
                }

            }
            // Reached on every path, so the wait form closes even when no rows came back.
            await AppData.CloseWaitForm();
        }

        async void reqListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            //单据明细
            if (e.Item == null)
                return;
            // Ignores further taps until this one finishes, so a double tap cannot push two
            // history pages.
            if (IsBusy)
                return;
            IsBusy = true;

            var CurrOrderDetail = e.Item as ReqDetail;
            if (CurrOrderDetail != null)
            {
                FrmLabelHist frmLabelHist = new FrmLabelHist(CurrUserMenu);

                // The filter text starts with "and". The order ID goes through a Guid conversion
                // with Guid.Empty as the default, and the part code is quote-escaped.
                frmLabelHist.Filters = $"and Link_Order_ID = '{ConvertHelper.ConvertTo(CurrOrderDetail.OrderHeader_ID,Guid.Empty)}' and Part_Code = '{SqlText(CurrOrderDetail.Part_Code)}' and IsCancel = 0";

                var word = await AppData.session.GetWord("HISTORY");

                frmLabelHist.Title = string.Format("标签{0}", word);

                // The continuation closes the wait form only after the push task completes.
                await this.Navigation.PushAsync(frmLabelHist).ContinueWith(async (a) =>
                {
                    await AppData.CloseWaitForm();
                });
                
            }
            (sender as ListView).SelectedItem = null;
            IsBusy = false;
        }
    }
}
