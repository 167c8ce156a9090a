/*
 * Edits one detail line of an order against a linked order, then appends it to the header's detail
 * collection when it is new. The constructor binds the page to the detail model, so picking a part
 * or a reason type writes into that model and the UI shows the change. Both pickers open a
 * FrmGetList popup over a SQL query and copy the chosen GridModel's S-columns into the model.
 * Every handler shares the IsBusy flag, so a second tap is ignored while one is running.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderHeaderBSSQDetailEdit : ContentPage
    {
        #region 变量
        OrderHeader OHModel;
        OrderDetail Model;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        #endregion

        #region 初始化
        /// <summary>
        /// With this constructor CurrUserMenu stays null, so OnAppearing skips its session setup.
        /// </summary>
        public FrmOrderHeaderBSSQDetailEdit()
        {
            InitializeComponent();
        }

        public FrmOrderHeaderBSSQDetailEdit(UserMenu menu, OrderHeader oh, OrderDetail od)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            OHModel = oh;
            Model = od;
            this.BindingContext = Model;
        }
        #endregion


        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // The reason list is fetched only on the first appearance, not each time a popup
                // closes and the page reappears.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("BLTZReason", null);
                }
            }
        }

        #region 选择物料
        private async void BtnPart_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            string sql = "select Part_Code S1,Part_Name S2,Part_ID S3,Qty S4,DueDate S5," +
               "ReqDate S6,Seq S7,UM S8 from VW_OrderDetail where Type='WB' and IsClose=0 " +
               "and IsEnable=1 and Number = '" + OHModel.LinkOrder_Number?.Replace("'", "''") + "'";

            FrmGetList page = new FrmGetList(sql, "S1", new string[] { "S1", "S2" });
            page.OnSelected += (object value) =>
            {
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    Model.Part_ID = gm.S3;
                    Model.Part_Code = gm.S1;
                    Model.Part_Name = gm.S2;

                    // Quantity is reset to zero after picking a part, so the user must enter a new
                    // one before the zero check in ItemAdd_Clicked lets the line be added.
                    Model.Qty = decimal.Zero;
                    Model.DueDate = gm.S5.ConvertTo<DateTime>(DateTime.Now);
                    // ReqDate falls back to DueDate, which itself falls back to the current time.
                    Model.ReqDate = gm.S6.ConvertTo<DateTime>(Model.DueDate);
                    Model.Seq = gm.S7.ConvertTo<int>(0);
                    Model.UM = gm.S8.ConvertTo<string>("");
                }
            };
            await PopupNavigation.Instance.PushAsync(page, true);

            IsBusy = false;
        }
        #endregion

        #region 确定新增明细
        private async void ItemAdd_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            if (Model.Qty.ConvertTo<int>(0) == 0)
            {
                await AppData.ShowMsg("系统提示", "数量不允许为0", true, 1500);
                IsBusy = false;
                return;
            }

            // An existing detail is already edited in place through the binding, so only a new one
            // is given an ID and appended.
            if (Model.IsNew)
            {
                Model.ID = Guid.NewGuid().ToString();
                if (OHModel.OrderDetailListItems.Count == 0)
                {
                    Model.Line = 1;
                }
                else
                {
                    Model.Line = OHModel.OrderDetailListItems.ToList().OrderByDescending(a => a.Line).ToList().First().Line + 1;
                }
            	OHModel.OrderDetailListItems.Add(Model);
            }
            await Navigation.PopAsync();
            IsBusy = false;
        }
        #endregion

        #region 类型
        private async void BtnType_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            string sql = "select Code S1,Name S2,Sort S3 from VW_Code where CodeGroup_Code='BLTZReason' and IsEnable = 1";
            // The reason choices are ordered by the Sort column (S3), and the code and name
            // columns are shown.
            FrmGetList page = new FrmGetList(sql, "S3", new string[] { "S1", "S2" });
            page.OnSelected += (object value) =>
            {
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    Model.Type = gm.S1;
                    Model.TypeName = gm.S2;
                }
            };

            await PopupNavigation.Instance.PushAsync(page, true);
            IsBusy = false;
        }
        #endregion
    }
}
