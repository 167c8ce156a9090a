/*
 * Plain settings object handed to PIDPrintViewModel. It uses MoveCode and userMenu.FuncID in its
 * procedure calls and print requests, and no other member here is read by that view model.
 */
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    public class PackPrintSetting : BaseViewModel<PackPrintSetting>
    {
        public PackPrintSetting()
        {

        }
        public UserMenu userMenu { get; set; }
        public string SiteCode { get; set; }
        public string Location { get; set; }
        public string PalletReportID { get; set; }
        public string PalletCode { get; set; }
        public string PrintType { get; set; }
        public string FormatCode { get; set; }
        public string ReportID { get; set; }
        public string MoveCode { get; set; }
        public string PKMfunctype { get; set; }
    }
}
