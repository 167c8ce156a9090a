/*
 * Shows the labels packed inside one pallet label as a paged list. The first appearance loads page
 * zero, the more button fetches and appends further pages, and tapping a row opens a detail page
 * for that label. The page index and page size are shared between the load method and the button
 * handler, and the pallet code set by the constructor drives every query.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using Label = JALRANO.LabelScan.Label;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmShowLabel : ContentPage
	{
		private UserMenu CurrUserMenu;
		private GridModel ItemContent;
		private bool isFirstLoad = true;
		private int pagesize = 10;
		/// <summary>
		/// Starts at zero and only grows, one step per more click.
		/// </summary>
		private int pageindex;
		public string PalletCode = "";
		private ObservableCollection<Label> drs = new ObservableCollection<Label>();
 		public FrmShowLabel()
		{
			InitializeComponent();
			listView.ItemsSource = drs;
		}

        public FrmShowLabel(UserMenu userMenu,string palletcode)
        {
			CurrUserMenu = userMenu;
			InitializeComponent();
			listView.ItemsSource = drs;
			PalletCode = palletcode;
		}
		

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			AppData.IsAllowClose = false;
			// Loads only once, so coming back from a detail page keeps the rows already fetched.
			if (isFirstLoad)
			{
				isFirstLoad = false;
				await Loaddata(PalletCode);
			}
		}


        private async Task Loaddata(string strPalletCode)
        {
            // Returns before the wait form is shown, so there is nothing to close.
            if (string.IsNullOrWhiteSpace(strPalletCode))
            {
                return;
            }
            await AppData.ShowWaitForm();
            // Single quotes are doubled so the code stays inside the SQL string literal, e.g. A'1
            // becomes A''1.
            var fromsql = $@" from [dbo].[VB_Label] where Code in (select Label_Code from VW_PackInLabels where PackLabel_Code='{strPalletCode.Replace("'", "''")}')";

            var objs = await AppData.session.GetData1("select *" + fromsql, "", "Code", this.pageindex, this.pagesize);
            if (objs != null && objs.Length > 0)
            {
                try
                {
                    // Page zero replaces the list; later pages append to it.
                    if (pageindex == 0)
                        drs.Clear();
                    foreach (var token in objs)
                    {
                        var dr = LabelViewModel.BindRows(token);
                        drs.Add(dr);
                    }
                    // A full page means more rows may exist: 10 of 10 shows the button, 7 hides
                    // it; if the last page is exactly full, the next click returns nothing and the
                    // pageindex > 0 branch hides it.
                    if (objs.Length == pagesize)
                        listViewMore.IsVisible = true;
                    else
                        listViewMore.IsVisible = false;
                }
                catch (Exception ex)
                {
                    listViewMore.IsVisible = false;
                    // A failure drops every row, earlier pages included.
                    drs.Clear();
                    await AppData.ShowMsg("ex", ex.Message, true, 1500);
                }
            }
            else if (pageindex > 0)
                listViewMore.IsVisible = false;
            else
            {
                listViewMore.IsVisible = false;
                drs.Clear();
                await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
            }
            await AppData.CloseWaitForm();
        }

        async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Label;
            if (item != null)
            {
                var frm = new FrmLabel(CurrUserMenu,item.Code);
                frm.Title = $"{this.Title}{await AppData.session.GetWord("Detail")}";
                await this.Navigation.PushAsync(frm);
                (sender as ListView).SelectedItem = null;
            }
        }


        async void BtnMore_Clicked(object sender, EventArgs e)
		{
			pageindex = ++pageindex;
			await this.Loaddata(PalletCode);
		}

	}
}
