/*
 * Shows a paged list of stocked labels that share a part with the given code, plus their total
 * quantity, and opens a label's detail page when one is tapped. Both constructors set the same
 * fields, bind the list view to drs and bind the page to a new GridModel. OnAppearing runs the
 * first load only once. Loaddata builds one shared FROM/WHERE clause that serves both the page
 * query and the quantity sum. BtnMore_Clicked advances pageindex and calls Loaddata in append
 * mode, so new rows follow the existing ones.
 */
using JALRANO.Core;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPartShow : ContentPage
    {
        UserMenu CurrUserMenu;
        GridModel ItemContent;
        bool isFirstLoad;
        /// <summary>
        /// Starts at zero by default and only grows through the More button; the first load never
        /// resets it.
        /// </summary>
        int pageindex;
        int pagesize;
        string PartCode;
        /// <summary>
        /// Bound as the list view's ItemsSource, so adding or clearing items updates the list
        /// directly.
        /// </summary>
        ObservableCollection<Label> drs;
        public FrmPartShow()
        {
            isFirstLoad = true;
            pagesize = 10;
            PartCode = "";
            drs = new ObservableCollection<Label>();
            InitializeComponent();
            this.listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        public FrmPartShow(UserMenu userMenu, string Part_Code)
        {
            isFirstLoad = true;
            pagesize = 10;
            PartCode = "";
            drs = new ObservableCollection<Label>();
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            this.listView.ItemsSource = drs;
            PartCode = Part_Code;
            this.BindingContext = ItemContent = new GridModel();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            // The flag keeps a return from the detail page from reloading the list and losing the
            // rows already paged in.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = true;
                await Loaddata(PartCode);
            }
        }
        async System.Threading.Tasks.Task Loaddata(string strPartCode, bool isRefsh = false)
        {
            // An empty or whitespace code ends the load before the wait form is shown, so there is
            // nothing to close.
            if (string.IsNullOrWhiteSpace(strPartCode)) { return; }
            await AppData.ShowWaitForm(null);
            // Single quotes are doubled because the code is placed inside SQL string literals in
            // the clause below.
            string code = strPartCode.Replace("'", "''");
            // Matches labels whose Part_Code equals the part of the label with this code, or
            // equals the code itself, and keeps only statuses flagged as stocked.
            string sql = string.Format(" from [dbo].[VB_Label]" +
                $" where (Part_Code in (select Part_Code from VB_Label where Code = '{code}' union select '{code}'))" +
                $" and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1)");
            var result = await AppData.session.GetData1("select *" + sql, "", "Code", pageindex, pagesize);
            if (result != null && result.Length > 0)
                try
                {
                    var hj = await AppData.session.GetValue("select sum(Qty) Qty" + sql);
                    // In append mode the existing rows stay and the new page is added after them.
                    if (isRefsh == false)
                        drs.Clear();
                    foreach (var item in result)
                    {
                        var row = LabelViewModel.BindRows(item);
                        this.drs.Add(row);
                    }
                    if (hj != null)
                        this.ItemContent.S2 = ConvertHelper.ConvertToString(hj, "f2");
                    // A full page suggests more rows may exist, so More is shown. With a pagesize
                    // of 10, a page of 7 rows hides it.
                    if (result.Length == pagesize)
                        this.listViewMore.IsVisible = true;
                    else
                        this.listViewMore.IsVisible = false;
                }
                catch (Exception ex)
                {
                    this.listViewMore.IsVisible = false;
                    this.drs.Clear();
                    await AppData.ShowMsg("ex", ex.Message);
                }
            else
            {
                this.listViewMore.IsVisible = false;
                // In append mode an empty page only hides More; the rows already shown stay and no
                // message appears.
                if (!isRefsh)
                {
                    this.drs.Clear();
                    await AppData.ShowMsg("NotContent", "暂时没有数据", false);
                }
            }
            await AppData.CloseWaitForm();
        }
        async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var row = e.Item as JALRANO.LabelScan.Label;
            if (row != null)
            {
                FrmLabel frm = new FrmLabel(CurrUserMenu, row.Code);
                string listViewText = await AppData.session.GetWord("Detail");
                frm.Title = string.Format("{0}{1}", Title, listViewText);
                await Navigation.PushAsync(frm);
                ((ListView)sender).SelectedItem = null;
            }
        }

        async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // Adds one to pageindex before the next page is requested.
            this.pageindex = ++this.pageindex;
            await Loaddata(PartCode, true);
        }
    }

}
