/*
 * Shows one shared popup that gathers label alerts and lets the operator scan a label to see the
 * alerts recorded for it. The static ShowAlert overloads run on the main thread and either create
 * and push that single page or add messages to the page that is already open. The static field
 * holding the page is the shared state; it is cleared only after a button has removed the page.
 * The scan box, list taps and clear button all rewrite the bound view model's message text, and
 * ReqDetail is a separate bindable record of part quantities.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.Core.Popup.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using System.Text;
using JALRANO.PluginLib;

namespace JALRANO.LabelScan
{
    // <summary>
    // 扫描警告窗口
    // </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmShowLabelAlert : PopupPage
    {
        /// <summary>
        /// Holds the page while it is open, so later alerts are added to it instead of opening a
        /// second popup; it is reset to null in both button handlers.
        /// </summary>
        static private FrmShowLabelAlert instanctAlert = null;
        private ShowLabelViewModel viewmodel;

        public event EventHandler CancelAlter;
        public event EventHandler OKAlter;



        /// <summary>
        /// 窗口调用
        /// </summary>
        public static void ShowAlert(string labelid, string msg, string title, Action action)
        {
            // Running on the main thread keeps the null check and creation of the shared page on
            // one thread, and lets the page be built and pushed from any calling thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (instanctAlert == null)
                {
                    instanctAlert = new FrmShowLabelAlert();
                    // Only the action from the call that creates the page is attached; actions
                    // passed while the page is already open are not subscribed.
                    instanctAlert.CancelAlter += (a, e) =>
                      {
                          action.Invoke();
                      };
                    instanctAlert.SetMsg(labelid, msg, title);
                    await PopupNavigation.Instance.PushAsync(instanctAlert, true);
                }
                else
                {
                    instanctAlert.SetMsg(labelid, msg, title);
                }
            });
        }

        /// <summary>
        /// Same create-or-append flow as the overload above, but it adds whole prepared LabelAlert
        /// entries, including their Line values, instead of building one entry.
        /// </summary>
        internal static void ShowAlert(List<LabelAlert> scanLabels, string title, Action action)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (instanctAlert == null)
                {
                    instanctAlert = new FrmShowLabelAlert();
                    instanctAlert.CancelAlter += (a, e) =>
                      {
                          action.Invoke();
                      };
                    instanctAlert.SetMsg(scanLabels, title);
                    await PopupNavigation.Instance.PushAsync(instanctAlert, true);
                }
                else
                {
                    instanctAlert.SetMsg(scanLabels, title);
                }
            });
        }

        public FrmShowLabelAlert()
        {
            InitializeComponent();

            BindingContext = viewmodel = new ShowLabelViewModel();
        }

        public FrmShowLabelAlert(string msg)
        {
            InitializeComponent();

            BindingContext = viewmodel = new ShowLabelViewModel();
            viewmodel.Msg = msg;
        }

        public FrmShowLabelAlert(string msg, bool isShowOK)
        {
            InitializeComponent();

            BindingContext = viewmodel = new ShowLabelViewModel();
            viewmodel.Msg = msg;
            viewmodel.IsShowOK = isShowOK;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the shared AppData flag to false every time the popup appears.
            AppData.IsAllowClose = false;

            // Focuses the scan box so the next scan goes straight into it.
            txtScanLabel.Focus();
        }


        //设置消息
        public void SetMsg(string LabelID, string Msg, string title)
        {
            // Appends to the existing text rather than replacing it, so repeated alerts on an open
            // page build up in Msg.
            viewmodel.Msg += Msg;
            viewmodel.MenuTitle = title;
            // The entry's Line keeps its default of 0, so scan lookups show it as "0--message".
            viewmodel.ListItems.Add(new LabelAlert() { Code = LabelID, Msg = Msg });
        }
        //设置消息
        private void SetMsg(List<LabelAlert> scanLabels, string title)
        {
            viewmodel.MenuTitle = title;
            foreach (var alt in scanLabels)
            {
                // Entries are added one by one so the bound list view receives a change
                // notification for each.
                viewmodel.ListItems.Add(alt); ;
            }
        }

        //放弃
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // The page is removed before the event fires, so the caller's action runs after the
            // popup has closed.
            await PopupNavigation.Instance.RemovePageAsync(this, true);
            CancelAlter?.Invoke(this, EventArgs.Empty);
            // Clearing the shared instance last means the next ShowAlert creates and pushes a
            // fresh page.
            instanctAlert = null;
        }

        //确定
        private async void btnOK_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.RemovePageAsync(this, true);
            OKAlter?.Invoke(this, EventArgs.Empty);
            instanctAlert = null;
        }

        private void txtScanLabel_Completed(object sender, EventArgs e)
        {
            // Blank or whitespace input is ignored, and the box keeps its text.
            if (string.IsNullOrWhiteSpace(viewmodel.ScanLabel)) return;
            // The value returned for the scanned text is matched against each entry's Code.
            var lbid = TkBar.GetLabel(viewmodel.ScanLabel);
            // The box is emptied and refocused before matching, so it is ready for the next scan
            // whatever the result.
            viewmodel.ScanLabel = "";
            txtScanLabel.Focus();

            var Group = from a in viewmodel.ListItems where a.Code == lbid select a;
            if(Group.Count() > 0)
            {
                StringBuilder str = new StringBuilder();
                foreach(var alert in Group)
                {
                    str.AppendLine($"{alert.Line}--{alert.Msg}");
                }
                viewmodel.Msg = str.ToString();
            }
            else
            {
                // Shown when no entry has the scanned code.
                viewmodel.Msg = "当前记录本次范围没有扫描过";
            }

        }

        /// <summary>
        /// Clears only the scan box and message text; the alert list is left unchanged.
        /// </summary>
        private void BTNClearLabel_Clicked(object sender, EventArgs e)
        {
            viewmodel.ScanLabel = "";
            viewmodel.Msg = "";
            txtScanLabel.Focus();
        }

        private void trlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items that are not LabelAlert are ignored.
            var alert = e.Item as LabelAlert;
            if (alert != null)
            {
                viewmodel.ScanLabel = "";
                viewmodel.Msg = $"{alert.Line}--{alert.Msg}";
                // Clearing the selection lets the same row raise ItemTapped again on a later tap.
                trlListView.SelectedItem = null;
                txtScanLabel.Focus();
            }
        }
    }

    /// <summary>
    /// A bindable row of part and order quantities; each setter goes through SetProperty from the
    /// base view model.
    /// </summary>
    public class ReqDetail : BaseViewModel<ReqDetail>
    {
        private string partcode;
        private string partname;
        private decimal planqty;
        private decimal shortqty;
        private string orderheaderid;
        private decimal notusedqty;
        private decimal usedqty;
        private decimal invqty;

        public ReqDetail()
        {

        }

        public string Part_Code
        {
            set { SetProperty(ref partcode, value); }
            get { return partcode; }
        }

        public string Part_Name
        {
            set { SetProperty(ref partname, value); }
            get { return partname; }
        }
        public decimal OrderQty
        {
            // OrderQty is backed by the planqty field.
            set { SetProperty(ref planqty, value); }
            get { return planqty; }
        }
        public decimal ShortQty
        {
            set { SetProperty(ref shortqty, value); }
            get { return shortqty; }
        }
        public decimal UsedQty
        {
            set { SetProperty(ref usedqty, value); }
            get { return usedqty; }
        }
        public decimal NotUsedQty
        {
            set { SetProperty(ref notusedqty, value); }
            get { return notusedqty; }
        }
        public decimal InvQty
        {
            set { SetProperty(ref invqty, value); }
            get { return invqty; }
        }
        public string OrderHeader_ID
        {
            set { SetProperty(ref orderheaderid, value); }
            get { return orderheaderid; }
        }

    }

    /// <summary>
    /// The popup's binding context: ScanLabel is the scan entry text, Msg the detail text,
    /// MenuTitle the header and IsShowOK the OK-button flag, which only the (msg, isShowOK)
    /// constructor sets.
    /// </summary>
    class ShowLabelViewModel : BaseViewModel<ShowLabelViewModel>
    {
        private string scanlabel;
        private string msg;
        private bool isShowOK;
        private string menutitle;

        /// <summary>
        /// Created once in the constructor; SetMsg adds to this same collection so the bound list
        /// view keeps following it.
        /// </summary>
        public ObservableCollection<LabelAlert> ListItems { get; set; }
        public ShowLabelViewModel()
        {
            ListItems = new ObservableCollection<LabelAlert>();
        }
        public string ScanLabel
        {
            set { SetProperty(ref scanlabel, value); }
            get { return scanlabel; }
        }

        public string Msg
        {
            set { SetProperty(ref msg, value); }
            get { return msg; }
        }

        public string MenuTitle
        {
            set { SetProperty(ref menutitle, value); }
            get { return menutitle; }
        }

        public bool IsShowOK
        {
            set { SetProperty(ref isShowOK, value); }
            get { return isShowOK; }
        }

    }

    /// <summary>
    /// One alert row: Code is the label the scan lookup matches, and Line and Msg are joined as
    /// "Line--Msg" in the message text.
    /// </summary>
    public class LabelAlert : BaseViewModel<LabelAlert>
    {
        private string code;
        private string msg;
        private bool isruning;
        /// <summary>
        /// ID and IsRuning are only stored here; nothing on this page reads them.
        /// </summary>
        private Guid id;
        private int line;

        public Guid ID
        {
            set { SetProperty(ref id, value); }
            get { return id; }
        }

        public int Line
        {
            set { SetProperty(ref line, value); }
            get { return  line; }
        }

        public LabelAlert()
        {

        }
        public string Code
        {
            set { SetProperty(ref code, value); }
            get { return code; }
        }

        public string Msg
        {
            set { SetProperty(ref msg, value); }
            get { return msg; }
        }
        public bool IsRuning
        {
            set { SetProperty(ref isruning, value); }
            get { return isruning; }
        }
    }
}
