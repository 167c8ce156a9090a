/*
 * Holds print settings for the packing label screen. PIDPrintViewModel.UpdateQty reads its
 * CurrUserMenu's Func_ID and its MoveCode.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using JALRANO.LabelPrint;
namespace JALRANO.LabelPrint
{
    public class PackPrintSetting : BaseViewModel<PackPrintSetting>
    {
        public PackPrintSetting() : base() { }
        //功能号
        public UserMenu CurrUserMenu { get; set; }

        public string SiteCode { get; set; }
        public string Location { get; set; }
        public string PalletReportID { get; set; }
        public string PalletCode { get; set; }
        public string PrintType { get; set; }
        public string FormatCode { get; set; }
        public string ReportID { get; set; }
        /// <summary>
        /// Passed as the second argument of the quantity procedure in UpdateQty.
        /// </summary>
        public string MoveCode { get; set; }
        public string PKMfunctype { get; set; }
       
    }
}
