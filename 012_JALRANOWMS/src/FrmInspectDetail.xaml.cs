/*
 * Shows one inspection record bound to a GridModel and lets the user freeze or pass it from the
 * toolbar, writing the result to the database. On first appearance the page builds its toolbar,
 * adding a choose button only when the item's S3 is empty. Choosing opens a list of unpassed trace
 * records and copies the picked row into the bound item. The lock and pass handlers call ExecValue
 * and change S19, B2 and B3 only when it reports affected rows.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmInspectDetail : ContentPage
    {
        UserMenu CurrUserMenu;

        /// <summary>
        /// Guards OnAppearing so the toolbar is built once; without it, every reappearance would
        /// add another set of buttons.
        /// </summary>
        bool isFirstLoad;

        GridModel ItemContent;

        ObservableCollection<GridModel> maindrs;

        public FrmInspectDetail()
        {
            isFirstLoad = true;
            InitializeComponent();
            BindingContext = ItemContent = new GridModel();
        }

        public FrmInspectDetail(UserMenu userMenu, object key, ObservableCollection<GridModel> mains)
        {
            isFirstLoad = true;
            CurrUserMenu = userMenu;
            InitializeComponent();
            maindrs = mains;
            // A key that is not a GridModel, including null, falls back to a fresh model, so
            // ItemContent is never null.
            var Item = key as GridModel;
            if (Item != null)
                BindingContext = ItemContent = Item;
            else
                BindingContext = ItemContent = new GridModel();
        }

        async void btnLock_Clicked(object sender, EventArgs e)
        {
            // Already frozen items skip the database call; S19 holds the passType last written
            // successfully.
            if (ItemContent.S19 == "3")
                return;
            // The local flags change only when the count is positive, so a zero-row update leaves
            // the page as it was.
            if (await ExecValue(3, ItemContent) > 0)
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
            if (await ExecValue(2, ItemContent) > 0)
            {
                ItemContent.S19 = "2";
                ItemContent.B2 = true;
                ItemContent.B3 = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                InitFrm();
            }
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        async void InitFrm()
        {
            var btnLock = new ToolbarItem();
            btnLock.Clicked += btnLock_Clicked;
            ToolbarItems.Add(btnLock);
            var btnPass = new ToolbarItem();
            btnPass.Clicked += BtnPass_ClickedAsync;
            ToolbarItems.Add(btnPass);

            // Items that already have S3 get only lock and pass; the choose button for binding a
            // trace record is added only when S3 is empty.
            if (!string.IsNullOrEmpty(ItemContent.S3))
            {
                await PageLanguage.InitBarButton(btnLock, "lock");
                await PageLanguage.InitBarButton(btnPass, "check");
            }
            else
            {
                var tbFind = new ToolbarItem();
                tbFind.Clicked += tbFind_Clicked;
                ToolbarItems.Add(tbFind);

                await PageLanguage.InitBarButton(btnLock, "lock");
                await PageLanguage.InitBarButton(btnPass, "check");
                await PageLanguage.InitBarButton(tbFind, "choose");
            }
        }

        /// <summary>
        /// 页面消失事件
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        static string SqlText(object value)
        {
            // Doubles each single quote so the value fits inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil.
            return Common.ConvertTo(value, string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 执行通过/报检操作
        /// </summary>
        /// <param name="passType">操作方式1暂存2通过3冻结</param>
        /// <param name="item">执行对象</param>
        public static async Task<int> ExecValue(int passType, GridModel item)
        {
            // Without S1 there is no inspection row to update, so nothing runs and 0 is returned,
            // which the handlers treat as failure.
            if (string.IsNullOrEmpty(item.S1))
                return 0;
            // TraceMaster is keyed by S2 and stores passType itself as IsPass; InspectStatus is 20
            // for passType 1 and 30 otherwise.
            var strSql = string.Format("Update QCS_TraceMaster set InspectNumber = '{0}',IsPass = '{1}', InspectStatus = '{2}',UpdateDate=GetDate(),UpdateUser = '{3}'  where ID = '{4}';"
               , SqlText(item.S3), passType, passType == 1 ? "20" : "30", SqlText(AppData.session.CurrentUser.UserID), SqlText(item.S2));
            // Both inspection tables are keyed by S1; IsPass is a bool that formats as True only
            // for passType 2, and Status is Save for 1 and Close otherwise. Remark is S10 with
            // quotes and hyphens removed, so A-1'2 becomes A12. Example: passType 3 writes IsPass
            // 3 and status 30 to TraceMaster, and False and Close to the other two tables.
            strSql += string.Format("Update QCS_InspectDetail set IsPass = '{1}',UpdateDate=GetDate(),UpdateUser = '{3}' where ID = '{0}';"
                            + "Update QCS_InspectMaster set IsPass = '{1}',Status = '{2}',UpdateDate=GetDate(),UpdateUser = '{3}',Remark='{4}' where ID = '{0}'",
                                SqlText(item.S1), passType == 2 ? true : false, passType == 1 ? "Save" : "Close", SqlText(AppData.session.CurrentUser.UserID), Common.ConvertTo(item.S10, string.Empty).Replace("'", string.Empty).Replace("-", string.Empty)
                                );
            // All three updates are sent as one batch, and DoSQL's result is passed back
            // unchanged.
            return await AppData.session.DoSQL(strSql);
        }

        /// <summary>
        /// 标签绑定
        /// </summary>
        async void tbFind_Clicked(object sender, EventArgs e)
        {
            // Lists only trace records of the user's site whose IsPass is 0, aliasing their
            // columns to S1 through S11 so the popup's GridModel rows can carry them.
            string sql = string.Format("select LabelID S1,PartName + '['+ PartCode + ']' S2,ID S3,PartCode S4,CompanyCode S5,Lot S6,Ref S7,ProduceLineCode S8,ShiftCode S9,LabelID S10,PID S11 from VW_QCS_TraceMaster with(nolock) where SiteCode = '{0}' and IsPass = '0'", SqlText(AppData.session.CurrentUser.SiteCode));
            var popUp = new FrmGetList(sql, "S2", new string[] { "S1", "S2" });
            popUp.OnSelected += (value) =>
            {
                var mm = value as GridModel;
                if (mm != null)
                {
                    // Marks the page as changed, appending the asterisk only once.
                    if (!this.Title.EndsWith("*"))
                        this.Title += "*";
                    // Fields shift position on copy: the trace ID in the row's S3 lands in
                    // ItemContent.S2, the key that ExecValue uses for the TraceMaster update.
                    ItemContent.S2 = mm.S3;
                    ItemContent.S7 = mm.S4;
                    // S8 is reset to 0 on each selection instead of being taken from the row.
                    ItemContent.S8 = "0";
                    ItemContent.S9 = mm.S5;
                    ItemContent.S11 = mm.S6;
                    ItemContent.S12 = mm.S7;
                    ItemContent.S14 = mm.S8;
                    ItemContent.S15 = mm.S9;
                    ItemContent.S16 = mm.S10;
                    ItemContent.S17 = mm.S11;
                    ItemContent.I1 = mm.I1;
                    ItemContent.I2 = mm.I2;

                    BindingContext = ItemContent;
                }
            };
            await PopupNavigation.Instance.PushAsync(popUp, true);
        }
    }
}
