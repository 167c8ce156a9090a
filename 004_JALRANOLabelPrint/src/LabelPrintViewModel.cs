/*
 * Serves the custom label print screens. It owns one LabelPrintDetail as Model, flags that enable
 * the part, location and supplier fields and show the submit button, and a coloured message line.
 * GetPartCode looks up a part at Model's site. It then fills in the pack size, counts and lot, or
 * clears the part and shows an error.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.LabelPrint
{
    /// <summary>
    /// FrmCustomLabelPrint and FrmCustomLabelPrint_PD: the form (Model), the screen's settings and the message line.
    /// </summary>
    public class LabelPrintViewModel : BaseViewModel<LabelPrintDetail>
    {
        public string Functype;
        public string formatCode;
        public string strPartDataSource;
        public string ReportID;
        public string Setting;

        public LabelPrintDetail Model { get; set; }

        public LabelPrintViewModel()
        {
            // Created once and never replaced in this class, so bindings to Model keep the same
            // object.
            Model = new LabelPrintDetail();
        }

        private bool _Part_CodeIsEnabled = true;
        public bool Part_CodeIsEnabled
        {
            get { return _Part_CodeIsEnabled; }
            set { SetProperty(ref _Part_CodeIsEnabled, value); }
        }
        private bool _LocCodeIsEnabled = true;
        public bool LocCodeIsEnabled
        {
            get { return _LocCodeIsEnabled; }
            set { SetProperty(ref _LocCodeIsEnabled, value); }
        }
        private bool _Supplier_CodeIsEnabled = true;
        public bool Supplier_CodeIsEnabled
        {
            get { return _Supplier_CodeIsEnabled; }
            set { SetProperty(ref _Supplier_CodeIsEnabled, value); }
        }
        private bool _SubmitIsVisiabled = true;
        public bool SubmitIsVisiabled
        {
            get { return _SubmitIsVisiabled; }
            set { SetProperty(ref _SubmitIsVisiabled, value); }
        }
        private Color _BackGroundColor = Color.Default;
        public Color BackGroundColor
        {
            get { return _BackGroundColor; }
            set { SetProperty(ref _BackGroundColor, value); }
        }
        private string scanmsg;
        public string ScanMsg
        {
            get { return scanmsg; }
            set { SetProperty(ref scanmsg, value); }
        }
        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            get { return scanmsgcolor; }
            set { SetProperty(ref scanmsgcolor, value); }
        }

        public void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            // The colour is read from the app resources by key. When the value is not a Color, the
            // old colour stays, but the text still changes.
            if (Application.Current.Resources[isError ? "ErrorColor" : "TextColor"] is Color color)
            {
                ScanMsgColor = color;
            }
        }

        /// <summary>
        /// A part typed or scanned: as picking it from the list, its pack size fills one label and its latest lot replaces the lot;
        /// a part the site does not hold is refused and cleared.
        /// </summary>
        public async Task GetPartCode(string partCode, string funcId)
        {
            // Blank or whitespace input does nothing: there is no lookup and no message, and the
            // form is unchanged.
            if (string.IsNullOrWhiteSpace(partCode))
                return;
            // The code is trimmed before the lookup, so " P01 " finds P01. An error message still
            // shows the code as it was typed.
            var param = new Dictionary<string, object>
            {
                { "Site_ID", Model.Site_ID ?? "" },
                { "Part_Code", partCode.Trim() },
            };
            JObject jo = await AppData.session.GetData("select Part_Code,SNP,[dbo].[FN_GetMaxLot](Site_ID,Part_ID) Lot from VW_PartSite where Site_ID=@Site_ID and Part_Code=@Part_Code", param);
            // Only the first matching row is used. No data, no Table or no row all count as an
            // unknown part.
            var row = jo?["Table"]?.FirstOrDefault();
            if (row == null)
            {
                SetMsg(partCode + " " + await AppData.session.GetMsg("NotPart"), true);
                // Only the part is cleared. Pack size, counts and lot keep the values from the
                // previous part.
                Model.Part_Code = "";
                return;
            }
            Model.Part_Code = ConvertHelper.ConvertTo<string>(row["Part_Code"], "");
            Model.SNP = ConvertHelper.ConvertTo<decimal>(row["SNP"], 0m);
            // For example, SNP 24 gives PrintQty 24 with BoxQty 1. A missing SNP gives 0 for both
            // SNP and PrintQty.
            Model.PrintQty = Model.SNP;
            Model.BoxQty = 1;
            Model.Lot = ConvertHelper.ConvertTo<string>(row["Lot"], "");
            // On success the message is cleared and the normal text colour is set.
            SetMsg("", false);
        }
    }
}
