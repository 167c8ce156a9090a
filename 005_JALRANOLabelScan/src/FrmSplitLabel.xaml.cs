/*
 * Lists the labels of one ASNR+ order line at the current user's site and lets the user tap one to
 * record its label code on the TranDet passed in. Every load reads the order number and part code
 * text boxes, builds a where clause from them plus Filters, and asks the view model for one page
 * sorted by Label_Code descending. Two popup lists fill those boxes and reload at once; the part
 * list is filtered by the order number already in its box, so the order is picked first.
 */
extern alias utility;
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.Core.Popup.Pages;
using TranDet = utility::JALRANO.Utility.TranDet;


namespace JALRANO.LabelScan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmSplitLabel : ContentPage
	{
        private SplitLabelViewModel _viewModel;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Makes sure only the first appearance triggers a load, so returning from a popup keeps
        /// the current list.
        /// </summary>
        bool isFirstLoad = true;
        public int pageSize = 10;
        public string Filters = "";
        /// <summary>
        /// Zero-based page index handed to the view model; InitFrm resets it to 0 and each More tap
        /// adds 1, so pages are 0, 1, 2 of pageSize rows.
        /// </summary>
        int idx = 0;
        public string ReportID = "";
        public bool isCSUpdLabel;
        public string OrderHeader_Number = "";
        public string Part_Code = "";
       
       
        public TranDet tranModel;
        public FrmSplitLabel(UserMenu menu,TranDet tm)
		{
            CurrUserMenu = menu;
            InitializeComponent();
			BindingContext = _viewModel = new SplitLabelViewModel();
            tranModel = tm;
		}

        /// <summary>
        /// Doubles single quotes so a value cannot close the quoted literal it is placed in, e.g.
        /// O'B becomes O''B; null gives an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        protected override async void OnAppearing()
        {
            // 必须调用基类OnAppearing方法
            base.OnAppearing();
            // Without a menu the page neither loads nor changes AppData.IsAllowClose.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await InitFrm();    /// 初始加载
                }
            }
        }
        private async Task InitFrm()
        {
            /////加载显示Loading图标，数据加载完之后关闭
            await AppData.ShowWaitForm();

            OrderHeader_Number = ConvertHelper.ConvertTo<String>(txtOrderHeader_Number.Text, "");
            Part_Code = ConvertHelper.ConvertTo<String>(txtPart_Code.Text, "");
            idx = 0;
            // ContinueWith runs whether GetOrderLabel finishes or faults, so the wait form is
            // closed on either outcome, on the UI thread through the captured context.
            await _viewModel.GetOrderLabel(true, " od.Site_ID = '" + AppData.session.CurrentUser.Site_ID + "' and od.Number='" + SqlText(OrderHeader_Number) + "' and od.Part_Code='" + SqlText(Part_Code) + "' and od.OrderType_Code = 'ASNR+' " + Filters, "Label_Code Desc", idx, pageSize).ContinueWith(async  a =>
              {
                  await AppData.CloseWaitForm();
              }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void Clicked_BtnMore(object sender, EventArgs e)
        {
            // The page index moves on before the text boxes are read, so edited filters apply from
            // this page onward, not from page 0.
            idx = idx + 1;
            OrderHeader_Number = ConvertHelper.ConvertTo<String>(txtOrderHeader_Number.Text, "");
            Part_Code = ConvertHelper.ConvertTo<String>(txtPart_Code.Text, "");
            await _viewModel.GetOrderLabel(true, " od.Site_ID = '" + AppData.session.CurrentUser.Site_ID + "' and od.Number='" + SqlText(OrderHeader_Number) + "' and od.Part_Code='" + SqlText(Part_Code) + "' and od.OrderType_Code = 'ASNR+' " + Filters, "Label_Code Desc", idx, pageSize).ContinueWith(async a =>
              {
                  await AppData.CloseWaitForm();
              }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void Clicked_BtnSearch(object sender, EventArgs e)
        {
            txtOrderHeader_Number.Text = "DH2308040003";
            txtPart_Code.Text = "214125BC0A";
            await InitFrm();

        }

        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            // IsBusy blocks a second tap from being handled while one is being processed.
            if (this.IsBusy) return;
            this.IsBusy = true;
            SplitLabel aModel = e.Item as SplitLabel;
            if (aModel != null)
            {
                // The chosen label code is written onto the TranDet given to the constructor.
                tranModel.TLabel = aModel.Label_Code;

                /////选择一组操作数据之后，点选关闭
                ((ListView)sender).SelectedItem = null;
            }

            this.IsBusy = false;

        }
        #region 输入回车获取订单详情
        private async void BTNTOrderHeader_Number_Completed(object sender, EventArgs e)
        {
            await GetOrderHeader_Number();
        }
        #endregion
        #region 输入回车选择物料
        private async void BTNTPart_Code_Completed(object sender, EventArgs e)
        {
            await GetPart_Code();
        }
        #endregion
        #region  按钮获取订单详情

        public async Task GetOrderHeader_Number()
        {
            string strSQL;

            // Only the site is filtered here, so every ASNR+ order at the site is offered, newest
            // OrderDate first, showing number and type.
            strSQL = "select Number S1,OrderType_Code S2,OrderDate S3 from VW_OrderHeader where Site_ID='"+ AppData.session.CurrentUser.Site_ID + "' and OrderType_Code='ASNR+'";
            FrmGetList fListPage = new FrmGetList(strSQL, "S3 desc", new string[] { "S1", "S2" });
            // The handler runs when the popup reports a choice; a value that is not a GridModel is
            // ignored.
            fListPage.OnSelected += async delegate (object value)
            {
                GridModel item = value as GridModel;
                if (item != null)
                {
                    txtOrderHeader_Number.Text = item.S1;
                    // InitFrm rereads both boxes, so the part code left from an earlier order
                    // stays in the new filter.
                    await InitFrm();
                }
            };
            await PopupNavigation.Instance.PushAsync(fListPage);
        }
        #endregion

        #region  按钮选择物料
         
        public async Task GetPart_Code()
        {
            string strSQL;
           
            // Uses the order number box as it stands; if it is empty, the query matches only an
            // empty Number.
            strSQL = "select Part_Code S1,Part_Name S2 from VW_OrderDetail where Site_ID='" + AppData.session.CurrentUser.Site_ID + "' and Number='" + SqlText(txtOrderHeader_Number.Text) + "' and OrderType_Code='ASNR+'";
            FrmGetList fListPage = new FrmGetList(strSQL, "S1", new string[] { "S1", "S2" });
            fListPage.OnSelected += async delegate (object value)
            {
                GridModel item = value as GridModel;
                if (item != null)
                {
                    txtPart_Code.Text = item.S1;
                    // Reloads page 0 with the new part code and the current order number.
                    await InitFrm(); 
                }
            };
            await PopupNavigation.Instance.PushAsync(fListPage);
        }
        #endregion

      
    }
}
