/*
 * Holds the screen's print and movement settings as plain auto-properties. PIDPrintViewModel reads
 * only MoveCode, which it sends to both stored procedures, and userMenu.Func_ID, which it passes
 * on for printing.
 */
using JALRANO.Core;

namespace JALRANO.LabelScan
{
    public class PackPrintSetting : BaseViewModel<PackPrintSetting>
    {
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
