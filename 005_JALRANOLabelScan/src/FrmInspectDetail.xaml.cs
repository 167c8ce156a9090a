/*
 * Shows one inspection record bound to a GridModel and lets the user lock it or pass it, writing
 * the result to three tables in a single SQL batch. The toolbar is built once, on the first
 * appearance. When the record has no S3 value, an extra button opens a pick list of unpassed trace
 * records for the user's site, and the chosen row's fields are copied into the bound model. Lock
 * and pass both go through ExecValue. The model's S19, B2 and B3 change only when the batch
 * reports more than zero affected rows.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JALRANO.Core;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmInspectDetail : ContentPage
    {
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Keeps InitFrm from adding a second set of toolbar items when the page appears again, for
        /// example after the pick-list popup closes.
        /// </summary>
        private bool isFirstLoad = true;
        private GridModel ItemContent;
        private ObservableCollection<GridModel> maindrs;

        public FrmInspectDetail()
        {
            this.InitializeComponent();
            this.BindingContext = ItemContent = new GridModel();
        }

        /// <summary>
        /// A key that is null or not a GridModel falls back to an empty model, so the handlers
        /// never see a null ItemContent.
        /// </summary>
        public FrmInspectDetail(UserMenu userMenu, object key, ObservableCollection<GridModel> mains)
        {
            CurrUserMenu = userMenu;
            this.InitializeComponent();
            maindrs = mains;
            var item = key as GridModel;
            if (item != null)
            {
                this.BindingContext = ItemContent = item;
            }
            else
            {
                this.BindingContext = ItemContent = new GridModel();
            }
        }

        async void btnLock_Clicked(object sender, EventArgs e)
        {
            // An S19 of "3" means the record is already locked, so no update is sent again.
            if (ItemContent.S19 == "3")
                return;
            var result = await ExecValue(3, ItemContent);
            // B2 and B3 are always set as opposites, so only one of the pass and lock states is on
            // at a time.
            if (result > 0)
            {
                ItemContent.S19 = "3";
                ItemContent.B2 = false;
                ItemContent.B3 = true;
            }
        }

        async void BtnPass_ClickedAsync(object sender, EventArgs e)
        {
            if (ItemContent.S19 == "2")
                return;
            var result = await ExecValue(2, ItemContent);
            if (result > 0)
            {
                ItemContent.S19 = "2";
                ItemContent.B2 = true;
                ItemContent.B3 = false;
            }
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

        async void InitFrm()
        {
            ToolbarItem TbLock = new ToolbarItem();
            TbLock.Clicked += btnLock_Clicked;
            this.ToolbarItems.Add(TbLock);
            ToolbarItem btnPass = new ToolbarItem();
            btnPass.Clicked += BtnPass_ClickedAsync;
            this.ToolbarItems.Add(btnPass);
            // Both branches create the lock and check buttons; the choose button is added only
            // when S3 is empty.
            if (!string.IsNullOrEmpty(ItemContent.S3))
            {
                await PageLanguage.InitBarButton(TbLock, "lock");
                await PageLanguage.InitBarButton(btnPass, "check");
            }
            else
            {
                ToolbarItem tbFind = new ToolbarItem();
                tbFind.Clicked += tbFind_Clicked;
                this.ToolbarItems.Add(tbFind);
                await PageLanguage.InitBarButton(TbLock, "lock");
                await PageLanguage.InitBarButton(btnPass, "check");
                await PageLanguage.InitBarButton(tbFind, "choose");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private static string SqlText(object value)
        {
            // Null becomes an empty string, and each single quote is doubled so the text fits
            // inside a quoted literal, e.g. O'Neil becomes O''Neil.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// With an empty S1 this returns 0 and sends nothing. With passType 3, the trace master
        /// gets IsPass '3' and InspectStatus '30', and the detail and master rows get IsPass
        /// 'False' and Status 'Close'. With passType 2, those two rows get 'True'.
        /// </summary>
        public static async Task<int> ExecValue(int passType, GridModel item)
        {
            if (string.IsNullOrEmpty(item.S1))
                return 0;
            string sql = string.Format("Update QCS_TraceMaster set InspectNumber = '{0}',IsPass = '{1}', InspectStatus = '{2}',UpdateDate=GetDate(),UpdateUser = '{3}'  where ID = '{4}';"
                , SqlText(item.S3), passType, passType == 1 ? "20" : "30", SqlText(AppData.session.CurrentUser.Code), SqlText(item.S2));
            // The Remark comes from S10 with quotes and hyphens stripped, e.g. A-1'2 becomes A12.
            sql += string.Format("Update QCS_InspectDetail set IsPass = '{1}',UpdateDate=GetDate(),UpdateUser = '{3}' where ID = '{0}';" +
                    "Update QCS_InspectMaster set IsPass = '{1}',Status = '{2}',UpdateDate=GetDate(),UpdateUser = '{3}',Remark='{4}' where ID = '{0}'",
                SqlText(item.S1), passType == 2, passType == 1 ? "Save" : "Close", SqlText(AppData.session.CurrentUser.Code), ConvertHelper.ConvertTo<string>(item.S10, string.Empty).Replace("'", string.Empty).Replace("-", string.Empty));
            // All three updates go in one DoSQL call, and its count is returned unchanged to the
            // click handlers.
            return await AppData.session.DoSQL(sql, null);
        }

        async void tbFind_Clicked(object sender, EventArgs e)
        {
            var site = await AppData.session.GetUserSetting("SiteCode");
            // Columns are aliased to S1 through S11 so each row fills a GridModel; the list
            // displays S2 and filters on S1 and S2.
            string sql = string.Format("select LabelID S1,PartName + '['+ PartCode + ']' S2,ID S3,PartCode S4,CompanyCode S5,Lot S6,Ref S7,ProduceLineCode S8,ShiftCode S9,LabelID S10,PID S11 from VW_QCS_TraceMaster with(nolock) where SiteCode = '{0}' and IsPass = '0'", SqlText(site));
            string[] filterlst = { "S1", "S2" };
            FrmGetList frmlist = new FrmGetList(sql, "S2", filterlst);
            frmlist.OnSelected += (object value) =>
            {
                var item = value as GridModel;
                if (item != null)
                {
                    // The EndsWith check keeps later selections from adding more asterisks.
                    if (!this.Title.EndsWith("*"))
                        this.Title += "*";
                    // The trace ID from the list's S3 goes into S2, which ExecValue uses as the
                    // QCS_TraceMaster ID.
                    ItemContent.S2 = item.S3;
                    ItemContent.S7 = item.S4;
                    ItemContent.S8 = "0";
                    ItemContent.S9 = item.S5;
                    ItemContent.S11 = item.S6;
                    ItemContent.S12 = item.S7;
                    ItemContent.S14 = item.S8;
                    ItemContent.S15 = item.S9;
                    ItemContent.S16 = item.S10;
                    ItemContent.S17 = item.S11;
                    ItemContent.I1 = item.I1;
                    ItemContent.I2 = item.I2;
                    this.BindingContext = ItemContent;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist, true);
        }
    }
}
