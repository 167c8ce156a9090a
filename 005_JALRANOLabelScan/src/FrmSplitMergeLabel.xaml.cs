/*
 * Shows a split/merge label on a page bound to a SplitMergeLabel and prints it. The constructor
 * sets the bound item, and the print handler later reads its part code, number and move type, so
 * the item must be set before printing. Printing runs one SQL batch that returns printers and
 * print formats, then hands both lists to the view model.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSplitMergeLabel : ContentPage
    {
        UserMenu CurrUserMenu;
        SplitMergeLabel item;
        public bool isCSUpdLabel = false;
        public FrmSplitMergeLabel(UserMenu userMenu,object key)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            // A key of any other type, or null, falls back to a new empty SplitMergeLabel.
            var Split = key as SplitMergeLabel;
            if (Split != null)
            {
                BindingContext = item = Split;
            }   
            else
            {
                BindingContext = item = new SplitMergeLabel();
            }
        }
        bool isFirstLoad = true;
        public string ReportID = "";
        public FrmSplitMergeLabel()
        {
            InitializeComponent();
            BindingContext = item;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Cleared on every appearance, not just the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Doubles single quotes so values can sit inside quoted SQL literals; a null value yields
        /// null, which interpolates as an empty string.
        /// </summary>
        static string SqlText(object value) => value?.ToString().Replace("'", "''");

        private async void PrintItem_Clicked(object sender, EventArgs e) {
            var sbSql=$"select PrinterType,Source from VW_Printer with(nolock) where IsEnable = 1;exec dbo.[SP_GetPrintFormat] '{SqlText(CurrUserMenu.Func_ID)}','{SqlText(AppData.session.CurrentUser.Site_Code)}','{SqlText(item.Part_Code)}'";
            JObject jObject = await AppData.session.GetData(sbSql, null);
            // Printing goes ahead only when the result holds exactly the two tables, printers and
            // then formats; any other result ends the handler silently.
            if (jObject !=null && jObject.Count == 2 
                && jObject["Table"] !=null&& jObject["Table1"] != null)
            {
                var printers = Utility.ToArray(jObject["Table"]);
                var formats = Utility.ToArray(jObject["Table1"]);

                SplitMergeViewModel.PrintLabel(this, printers, null,formats, CurrUserMenu.Func_ID, item.Number, item.MoveType_Code,isCSUpdLabel, ReportID);
            }
        }
    }
}
