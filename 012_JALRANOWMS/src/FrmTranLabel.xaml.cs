/*
 * Binds the page to a GridModel: the one passed as key if there is one, else a new empty model. On
 * first appearance it loads the "WMS_TranOrderStatus" list box through the shared session.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using JALRANO.Core;

namespace JALRANO.WMS
{
    public partial class FrmTranLabel : ContentPage
    {
        /*参数*/
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        GridModel item = new GridModel();
        public FrmTranLabel(UserMenu userMenu, Object key)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();

            // A null key, or one that is not a GridModel, leaves the default empty model bound.
            GridModel m1 = key as GridModel;
            if (m1 != null)
            {
                // Setting item as well keeps the field and the binding context on one object.
                BindingContext = item = m1;
                return;
            }


            BindingContext = item;

        }
        public FrmTranLabel()
        {
            InitializeComponent();

            BindingContext = item;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();    
            AppData.IsAllowClose = false; //处理翻译时报错的问题

            if (isFirstLoad)
            {               
                await AppData.session.GetListBox("WMS_TranOrderStatus");
                // This is cleared only after the await completes, so the load is skipped on every
                // later appearance.
                isFirstLoad = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }
    }
}
