/*
 * Drives a scan screen that takes a PID out of its packing box. ScanPID sends the scanned PID, the
 * move code, the menu function and the user to SP_WMS_PackExtract, and the number of tables that
 * come back decides how the answer is read. A single table carries only a state and a message
 * code. Two or more tables carry the label's site, part and quantities, plus a record naming the
 * box the PID left. That record fills CurrBoxLabel.Number and LabelID, after which
 * GetPIDDetailList reloads boxPrintListItems, and SetMsg turns each outcome into ScanMsg text and
 * a theme colour.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    public class PackExtractViewModel : BaseViewModel<PackModel>
    {
        /// <summary>
        /// The same instance is kept for the whole screen. ScanPID overwrites its fields in place
        /// and, after any scan that passes the entry checks, clears its PID, so bindings on this
        /// object see each change.
        /// </summary>
        public PackModel CurrBoxLabel { get; set; }
        /// <summary>
        /// Written only by GetPIDDetailList, which clears it before each reload.
        /// </summary>
        public ObservableCollection<PackModel> boxPrintListItems { get; set; }


        /// <summary>
        /// Backing field for the status line; within this class it is written only through SetMsg.
        /// </summary>
        private string scanmsg;
        public string ScanMsg
        {
            get { return scanmsg; }
            set { this.SetProperty(ref scanmsg, value); }
        }
        /// <summary>
        /// Colour of the status line, chosen by SetMsg from the application's ErrorColor or
        /// TextColor resource.
        /// </summary>
        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            get { return scanmsgcolor; }
            set { this.SetProperty(ref scanmsgcolor, value); }
        }

        /// <summary>
        /// Both objects are created up front, so the checks on CurrBoxLabel fields and the list
        /// bindings always have an instance to work on.
        /// </summary>
        public PackExtractViewModel()
        {
            CurrBoxLabel = new PackModel();
            this.boxPrintListItems = new ObservableCollection<PackModel>();
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal in the SQL text
        /// built below; for example A'B becomes A''B. A null value gives null, which string
        /// interpolation writes as empty text.
        /// </summary>
        static string Quote(object value)
        {
            return value?.ToString()?.Replace("'", "''");
        }
        /// <summary>
        /// Reloads the list with the rows of VW_WMS_PID_Label whose FuncType is the move code,
        /// whose LabelID is the current label's and whose Status is Open. Any exception is shown
        /// through SetMsg instead of being thrown; when called from ScanPID, that text is then
        /// replaced by ScanPID's final SetMsg.
        /// </summary>
        public async Task GetPIDDetailList(PackPrintSetting setting)
        {
            // Number is filled by an extraction's answer, so the list is not refreshed until a
            // PID has left its box.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                return;

            try
            {

                // The guard above tests Number, but the filter uses LabelID; ScanPID sets both
                // from the same record just before calling here.
                var sql = $"select * from VW_WMS_PID_Label where FuncType='{Quote(setting.MoveCode)}' and LabelID = '{Quote(CurrBoxLabel.LabelID)}' and Status='Open'";
                var ss = await AppData.session.GetData(sql);
                // A null or empty result leaves the current list as it was rather than clearing
                // it.
                if (ss != null && ss.Count > 0)
                    if (ss.ContainsKey("Table"))
                    {
                        try
                        {
                            var tables = ss["Table"].ToArray();
                            // Clear runs at once on the calling thread, while each Add below is
                            // queued to the main thread, so the old rows go before the new ones
                            // arrive.
                            boxPrintListItems.Clear();
                            foreach (var r in tables)
                            {
                                // Each row keeps only the columns the list shows, with empty text
                                // or 0 passed to ConvertTo as fallbacks.
                                var m = new PackModel()
                                {
                                    PID = Common.ConvertTo<string>(r["PID"], string.Empty),
                                    Number = Common.ConvertTo<string>(r["Number"], string.Empty),
                                    PackQty = Common.ConvertTo<decimal>(r["PackQty"], 0),
                                    PartCode = Common.ConvertTo<string>(r["PartCode"], string.Empty),
                                    PartName = Common.ConvertTo<string>(r["PartName"], string.Empty),
                                    PartSpec = Common.ConvertTo<string>(r["PartSpec"], string.Empty),
                                    UnPackQty = Common.ConvertTo<decimal>(r["UnPackQty"], 0),
                                    Qty = Common.ConvertTo<decimal>(r["Qty"], 0),

                                };
                                // The collection is bound to the view, so adds are marshalled to
                                // the UI thread; they may run after this method has already
                                // returned.
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {

                                    boxPrintListItems.Add(m);
                                });


                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure partway through leaves the rows built before it still
                            // queued for adding.
                            SetMsg(ex.Message, true);
                        }
                    }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }


        }
        /// <summary>
        /// Sends the scanned PID to SP_WMS_PackExtract and applies the answer. No result or no
        /// tables is a data fault. One table is a state and message only. Two or more tables mean
        /// success and update the label and list.
        /// </summary>
        public async Task ScanPID(PackPrintSetting setting)
        {
            // An empty PID does nothing and leaves IsBusy untouched.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.PID))
                return;
            // A scan arriving while another awaits the server is dropped, and its PID stays in the
            // field because the finally below is not reached.
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            try
            {
                // Shows the scanned PID in the normal colour while the call runs.
                SetMsg(CurrBoxLabel.PID, false);
                var msg = "";
                bool isError = true;
                var ddd = $"exec [dbo].[SP_WMS_PackExtract] '{Quote(setting.MoveCode)}','{Quote(CurrBoxLabel.PID)}','{Quote(setting.userMenu.FuncID)}','{Quote(AppData.session.CurrentUser.UserID)}'";
                var ss = await AppData.session.GetData(ddd);
                // When Count is 0, the key check is always true, so this reads as "no result, or
                // no tables".
                if (ss == null || (ss.Count == 0 && !ss.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else
                {
                    if (ss.Count == 1)//只有一个表格
                    {
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常1";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();
                            // States is read with 1 as the fallback, and only 1 counts as success
                            // here, so a returned 0 or 2 colours the message as an error.
                            var States = Common.ConvertTo<int>(row0["States"], 1);
                            isError = States != 1;
                            var Value = Common.ConvertTo<string>(row0["Value"], "");
                            var MessageCode = Common.ConvertTo<string>(row0["Msg"], "");
                            // The row supplies a message code, and the session turns it into the
                            // display text.
                            msg = await AppData.session.GetMsg(MessageCode);
                            SetMsg(msg, isError);
                        }
                    }
                    else if (ss.Count >= 2)
                    {
                        // Two or more tables are taken as success: isError is false and the first
                        // row describes the label the PID belonged to.
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常2";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();
                            CurrBoxLabel.SiteCode = Common.ConvertTo<string>(row0["SiteCode"], "");
                            CurrBoxLabel.SiteName = Common.ConvertTo<string>(row0["SiteName"], "");

                            CurrBoxLabel.ExecutiveOrderNumber = Common.ConvertTo<string>(row0["ExecutiveOrderNumber"], "");

                            CurrBoxLabel.PartCode = Common.ConvertTo<string>(row0["PartCode"], "");
                            CurrBoxLabel.PartName = Common.ConvertTo<string>(row0["PartName"], "");
                            CurrBoxLabel.PartSpec = Common.ConvertTo<string>(row0["PartSpec"], "");
                            CurrBoxLabel.Qty = Common.ConvertTo<decimal>(row0["Qty"], 0);
                            CurrBoxLabel.PackQty = Common.ConvertTo<decimal>(row0["PackQty"], 0);
                            CurrBoxLabel.UnPackQty = Common.ConvertTo<decimal>(row0["UnPackQty"], 0);
                            // Unlike the one-table path, Msg is read here without a fallback.
                            var MessageCode = Common.ConvertTo<string>(row0[("Msg")]);
                            msg = await AppData.session.GetMsg(MessageCode);
                            SetMsg(msg, isError);

                            // The record (the second table) names the box the PID left, whose
                            // remaining pieces the list then shows.
                            var record = ss["Table1"]?.FirstOrDefault();
                            CurrBoxLabel.Number = Common.ConvertTo<string>(record?["Number"], "");
                            CurrBoxLabel.LabelID = Common.ConvertTo<string>(record?["LabelID"], "");
                            // Number has just been set from the record, so the list reloads only
                            // if that record carried a Number.
                            await GetPIDDetailList(setting);


                        }
                    }
                }
                // Shows the message again so the fault branches, which only set msg, are displayed
                // too. On the other paths it rewrites the same text and replaces any error
                // GetPIDDetailList showed.
                SetMsg(msg, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                // Runs on every outcome, including exceptions, so the busy flag is released and
                // the PID field is emptied for the next scan.
                IsBusy = false;
                CurrBoxLabel.PID = "";
            }



        }
        /// <summary>
        /// Sets the status text and takes ErrorColor or TextColor from the application resources.
        /// If the resource found is not a Color, the previous colour stays.
        /// </summary>
        void SetMsg(string msg, bool isError)
        {

            ScanMsg = msg;
            if (isError)
            {
                if (Xamarin.Forms.Application.Current.Resources["ErrorColor"] is Color color)
                {
                    ScanMsgColor = color;
                }
            }
            else
            {
                if (Xamarin.Forms.Application.Current.Resources["TextColor"] is Color color)
                    ScanMsgColor = color;

            }


        }
    }
    /// <summary>
    /// Bindable record used both for the label being scanned and for each list row. Every setter
    /// goes through SetProperty so the view sees changes. List rows fill only PID, Number, part
    /// fields and quantities.
    /// </summary>
    public class PackModel : BaseViewModel<PackModel>
    {
        public PackModel()
        {

        }
        private ObservableCollection<PackModel> parentcollection;
        public ObservableCollection<PackModel> ParentCollection
        {
            get { return parentcollection; }
            set { this.SetProperty(ref parentcollection, value); }
        }

        private string pid;
        public string PID
        {
            get { return pid; }
            set { this.SetProperty(ref pid, value); }
        }

        private decimal snp;
        public decimal SNP
        {
            get { return snp; }
            set { this.SetProperty(ref snp, value); }
        }
        private bool iseditpid;
        /// <summary>
        /// PackViewModel sets this and IsEditLabelID together, always to opposite values.
        /// </summary>
        public bool IsEditPID
        {
            get { return iseditpid; }
            set { this.SetProperty(ref iseditpid, value); }
        }
        /// <summary>
        /// GetPIDDetailList runs only when this is non-empty.
        /// </summary>
        private string number;
        public string Number
        {
            get { return number; }
            set { this.SetProperty(ref number, value); }
        }

        private string executiveordernumber;
        public string ExecutiveOrderNumber
        {
            get { return executiveordernumber; }
            set { this.SetProperty(ref executiveordernumber, value); }
        }
        private string partcode;
        public string PartCode
        {
            get { return partcode; }
            set { this.SetProperty(ref partcode, value); }
        }
        private string _partName;
        public string PartName
        {

            get { return _partName; }
            set { this.SetProperty(ref _partName, value); }
        }
        private string _partSpec;
        public string PartSpec
        {

            get { return _partSpec; }
            set { this.SetProperty(ref _partSpec, value); }
        }
        private decimal qty;
        public decimal Qty
        {
            get { return qty; }
            set { this.SetProperty(ref qty, value); }
        }
        private decimal packqty;
        public decimal PackQty
        {
            get { return packqty; }
            set { this.SetProperty(ref packqty, value); }
        }
        private decimal unpackqty;
        public decimal UnPackQty
        {
            get { return unpackqty; }
            set { this.SetProperty(ref unpackqty, value); }
        }

        /// <summary>
        /// The key used to fetch the box's open PIDs from VW_WMS_PID_Label.
        /// </summary>
        private string labelid;
        public string LabelID
        {
            get { return labelid; }
            set { this.SetProperty(ref labelid, value); }
        }
        private bool iseditlabelid;
        public bool IsEditLabelID
        {
            get { return iseditlabelid; }
            set { this.SetProperty(ref iseditlabelid, value); }
        }
        private string sitecode;
        public string SiteCode
        {
            get { return sitecode; }
            set { this.SetProperty(ref sitecode, value); }
        }

        private string sitename;
        public string SiteName
        {
            get { return sitename; }
            set { this.SetProperty(ref sitename, value); }
        }
        private string functype;
        public string FuncType
        {
            get { return functype; }
            set { this.SetProperty(ref functype, value); }
        }

        private string movename;
        public string MoveName
        {
            get { return movename; }
            set { this.SetProperty(ref movename, value); }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set { this.SetProperty(ref status, value); }
        }

    }
}
