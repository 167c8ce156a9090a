/*
 * Bindable state for a customer label check screen. Each private field backs one property whose
 * setter goes through the base view model's SetProperty, so the page reads and writes these values
 * only through binding. Nothing here computes or checks a value: the counts, captions, enabled
 * flags, visibility and colour all come from whoever owns the model.
 */
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 客户标签验证 (FrmPartValid): the customer, the internal and the customer label, the extra codes, the counts of the last 24 hours.
    /// </summary>
    public class PartValid : BaseViewModel<PartValid>
    {
        /// <summary>
        /// The box quantity and the three counts start at 0. They have no range check here, so any
        /// int a caller sets is shown as given.
        /// </summary>
        int qtybox, registercount, novalidcount, validcount;
        bool isshowconfirm, tolocationisenabled, labelidisenabled, custlabelidisenabled, custpartisenabled, custpartisvisiable;
        /// <summary>
        /// Every code, caption and message starts as null rather than an empty string until
        /// something sets it.
        /// </summary>
        string tosite, tolocation, tolocationtitle, labelid, labelidtitle, custlabelid, custlabelidtitle, custpart, custparttitle, scanmsg;
        /// <summary>
        /// Starts Transparent, so the screen shows no colour before the first result sets one.
        /// Every other field takes its type's default.
        /// </summary>
        Color backgroundcolor = Color.Transparent;

        public int QtyBox { get => qtybox; set => SetProperty(ref qtybox, value); }
        public int RegisterCount { get => registercount; set => SetProperty(ref registercount, value); }
        public int NoValidCount { get => novalidcount; set => SetProperty(ref novalidcount, value); }
        public int ValidCount { get => validcount; set => SetProperty(ref validcount, value); }
        public bool IsShowConfirm { get => isshowconfirm; set => SetProperty(ref isshowconfirm, value); }
        public string ToSite { get => tosite; set => SetProperty(ref tosite, value); }
        public string ToLocation { get => tolocation; set => SetProperty(ref tolocation, value); }
        public string ToLocationTitle { get => tolocationtitle; set => SetProperty(ref tolocationtitle, value); }
        public bool ToLocationIsEnabled { get => tolocationisenabled; set => SetProperty(ref tolocationisenabled, value); }
        public string LabelID { get => labelid; set => SetProperty(ref labelid, value); }
        public string LabelIDTitle { get => labelidtitle; set => SetProperty(ref labelidtitle, value); }
        public bool LabelIDIsEnabled { get => labelidisenabled; set => SetProperty(ref labelidisenabled, value); }
        public string CustLabelID { get => custlabelid; set => SetProperty(ref custlabelid, value); }
        public string CustLabelIDTitle { get => custlabelidtitle; set => SetProperty(ref custlabelidtitle, value); }
        public bool CustLabelIDIsEnabled { get => custlabelidisenabled; set => SetProperty(ref custlabelidisenabled, value); }
        public string CustPart { get => custpart; set => SetProperty(ref custpart, value); }
        public string CustPartTitle { get => custparttitle; set => SetProperty(ref custparttitle, value); }
        public bool CustPartIsEnabled { get => custpartisenabled; set => SetProperty(ref custpartisenabled, value); }
        public bool CustPartIsVisiable { get => custpartisvisiable; set => SetProperty(ref custpartisvisiable, value); }
        public string ScanMsg { get => scanmsg; set => SetProperty(ref scanmsg, value); }
        public Color BackGroundColor { get => backgroundcolor; set => SetProperty(ref backgroundcolor, value); }
    }
}
