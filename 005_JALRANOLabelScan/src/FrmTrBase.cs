/*
 * Base page for label-move documents. On the first appearance it adds Scan, Submit and Cancel
 * toolbar items. It then loads the function's settings in the background, raises OnLoaded on the
 * main thread, and finally reopens the user's open document through LoadTRM. Scans from the
 * device, the camera popup or the label entry all pass through SetScanMsg and ExecLabel to
 * Validlable. Validlable, Submit and Cancel run the SQL a derived page supplies; the base toolbar
 * passes empty SQL, which makes them return at once. All state lives in tranModel, the page's
 * binding context, and mstatus tracks the document's stage.
 */
extern alias utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using TranDet = utility::JALRANO.Utility.TranDet;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 标签移动单据的基础页面 (FrmInPallet, FrmSplitMerge): the function's settings, the user's open document of the move type
    /// (TransHeader), a new document, the labels scanned into it (the page's procedure), its submit and cancel. Scans come from the
    /// hardware scanner, the camera (toolbar) or the label entry; the toolbar also submits and cancels.
    /// </summary>
    public class FrmTrBase : ContentPage
    {
        /// <summary>
        /// Fixed texts shown in message boxes and toasts.
        /// </summary>
        public const string msgInvMove = "未设置移动代码";
        public const string msgInformation = "提示";
        public const string msgWarningCancel = "确定要取消当前单据，取消后需要重新扫描标签？";
        public const string msgOK = "确定";
        public const string msgNOK = "点错了";
        public const string msgCancelNbr = "单据已经取消，可继续操作！";
        public const string msgError = "操作失败,未发生任何移动";
        public const string msgSubmitNbr = "提交成功完成，可继续操作！";
        public const string msgNotRule = "未找到单据规则！";
        /// <summary>
        /// Filled by Validlable: {0} part code, {1} part name, {2} label quantity, {3} unit, {4}
        /// location, {5} lot.
        /// </summary>
        public const string msgScanLabelRet = "品号:{0}\r\n品名:{1}\r\n数量:{2} {3}\r\n储位:{4}\r\n批号:{5}";

        /// <summary>
        /// The flag is true only when the settings task completed without error.
        /// </summary>
        public delegate void OnEventHandler(bool loaded);
        /// <summary>Raised on the main thread once the settings are loaded; then the open document loads.</summary>
        public event OnEventHandler OnLoaded;

        public UserMenu CurrUserMenu;
        /// <summary>
        /// Binding context of the page; every entry, title and message the page shows is read from
        /// here.
        /// </summary>
        public TranDet tranModel = new TranDet();
        /// <summary>
        /// The check and update flags are filled from the function's settings in Loaddata; isDelete
        /// is passed to Validlable by ExecLabel.
        /// </summary>
        public bool isDelete, isCSUpdLabel, isErrorShowing, isCheckLot, isCheckLoc;
        public string strSetting = "", ReportID = "", PKMfunctype = "";
        /// <summary>
        /// Moves from Create to InProcess when a document is opened or created, to Reported after a
        /// good scan, and to Canceled or Canceling around submit and cancel.
        /// </summary>
        public TRMStatus mstatus = TRMStatus.Create;
        public ObservableCollection<Label> qtydrs = new ObservableCollection<Label>();
        bool isFirstLoad = true;
        ToolbarItem tbScan, tbSubmit, tbCancel;

        public FrmTrBase()
        {
            BindingContext = tranModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            // Subscribed on every appearance and removed in OnDisappearing, so scans reach only
            // the page in front.
            AppData.OnPageScaned += PageScaned;
            // Toolbar and settings are set up once; later appearances only resubscribe to scans.
            if (!isFirstLoad) return;
            isFirstLoad = false;
            ToolbarItems.Add(tbScan = new ToolbarItem());
            ToolbarItems.Add(tbSubmit = new ToolbarItem { Text = "提交" });
            ToolbarItems.Add(tbCancel = new ToolbarItem { Text = "取消" });
            tbScan.Clicked += BtnScan_Clicked;
            tbSubmit.Clicked += SaveItem_Clicked;
            tbCancel.Clicked += CancelItem_Clicked;
            // The chain runs in order: settings on a worker thread, then OnLoaded on the main
            // thread (even after a failure, with false), then LoadTRM with an empty number to
            // reopen the newest open document.
            Task.Run(async () =>
            {
                await tbScan.InitBarButton("scanlable", "");
                await Loaddata();
            }).ContinueWith(a => Device.InvokeOnMainThreadAsync(() => OnLoaded?.Invoke(a.IsCompletedSuccessfully))).Unwrap().ContinueWith(a => LoadTRM(""));
        }

        protected override void OnDisappearing()
        {
            AppData.OnPageScaned -= PageScaned;
            base.OnDisappearing();
        }

        bool PageScaned(string value)
        {
            // Every scan is handed on; SetScanMsg drops it while the label entry is disabled.
            SetScanMsg(value);
            return true;
        }

        async Task Loaddata()
        {
            // The move code is reset first, so without a MoveCode setting it stays empty and
            // CreateTRM refuses.
            tranModel.MoveType_Code = "";
            tranModel.ToSite = AppData.session.CurrentUser.Site_Code;
            JObject table = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // Each setting row has a FuncType key and a Value; unknown keys are ignored.
            foreach (var item in Utility.ToArray(table?["Table"]))
            {
                var value = item["Value"];
                switch (item["FuncType"].ToString())
                {
                    case "MoveCode": tranModel.MoveType_Code = ConvertHelper.ConvertTo(value, ""); break;
                    case "FIFO": tranModel.IsFIFO = ConvertHelper.GetBool(value); break;
                    case "ValidREF": tranModel.ReqIsVisiabled = ConvertHelper.GetBool(value); break;
                    case "IsEditQty": tranModel.QtyIsVisiabled = ConvertHelper.GetBool(value); break;
                    case "PKMInvMove": PKMfunctype = ConvertHelper.ConvertTo(value, ""); break;
                    case "Setting": strSetting = ConvertHelper.ConvertTo(value, ""); break;
                    case "ReportID": ReportID = ConvertHelper.ConvertTo(value, ""); break;
                    case "IsCSUpdLabel": isCSUpdLabel = ConvertHelper.GetBool(value); break;
                    case "IsCheckLot": isCheckLot = ConvertHelper.GetBool(value); break;
                    case "IsCheckLoc": isCheckLoc = ConvertHelper.GetBool(value); break;
                }
            }
            // A failed settings load is only reported; the page goes on with the defaults above.
            if (table == null) await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            if (tranModel.TolocationisSetDefault) tranModel.ToLocation = await AppData.session.GetUserSetting("LocationCode");
            tranModel.LabelIDTitle = "标签";
            tranModel.QtyTitle = "数量";
            tranModel.ToLocationTitle = "储位";
            tranModel.ReqTitle = "验证单号";
            // The location stays editable until LoadTRM opens a document and locks it.
            tranModel.ToLocationIsEnabled = true;
        }

        /// <summary>
        /// Opens the document <paramref name="number"/>, or (empty) the user's newest open document of the move type; then the page
        /// goes on with it (LoadNotComplete). False when there is none.
        /// </summary>
        public virtual async Task<bool> LoadTRM(string number)
        {
            // A null number is sent as empty, and empty means the user's newest open document of
            // this move type.
            var p = new Dictionary<string, object> { { "Number", number ?? "" }, { "MoveTypeCode", tranModel.MoveType_Code }, { "UserCode", AppData.session.CurrentUser.Code } };
            // Only documents that are neither closed nor cancelled match; with a number given, any
            // user's document of that number and move type is found.
            var rows = await AppData.session.GetData1("select top 1 Number,ToLoc_Code,Packlabel_Code,Req,Remark,QtyBox from VW_TransHeader where MoveType_Code = @MoveTypeCode "
                + "and IsClose = 0 and IsCancel = 0 and (Number = @Number or (@Number = '' and UpdateUser = @UserCode)) order by UpdateTime desc", p);
            var row = rows?.FirstOrDefault();
            if (row == null)
            {
                tranModel.Number = "";
                return false;
            }
            tranModel.Number = row.Value<string>("Number");
            tranModel.ToLocation = row.Value<string>("ToLoc_Code");
            tranModel.TLabel = row.Value<string>("Packlabel_Code");
            tranModel.Req = row.Value<string>("Req");
            tranModel.Remark = row.Value<string>("Remark");
            tranModel.QtyBox = ConvertHelper.ConvertTo(row["QtyBox"], 0);
            // The location of an open document can no longer be changed.
            tranModel.ToLocationIsEnabled = false;
            SetBox();
            mstatus = TRMStatus.InProcess;
            // The status is set before the derived page continues with the header row.
            LoadNotComplete(row);
            return true;
        }

        /// <summary>The page goes on with the open document that LoadTRM found.</summary>
        public virtual void LoadNotComplete(JToken token)
        {
            // The base page only opens the label entry; derived pages may load the document's
            // lines.
            tranModel.LabelIDIsEnabled = true;
        }

        /// <summary>A new document of the move type (number from the menu's code rule) to the location, the pallet and the request.</summary>
        public async Task<bool> CreateTRM()
        {
            // Without a move code from the settings no document can be numbered or inserted.
            if (string.IsNullOrWhiteSpace(tranModel.MoveType_Code))
            {
                SetMsg(msgInvMove, true);
                return false;
            }
            try
            {
                var p = new Dictionary<string, object> { { "MoveTypeCode", tranModel.MoveType_Code }, { "SiteCode", tranModel.ToSite }, { "ToLocation", tranModel.ToLocation },
                    { "PackLabelCode", tranModel.TLabel }, { "Req", tranModel.Req }, { "Remark", tranModel.Remark }, { "UserCode", AppData.session.CurrentUser.Code } };
                // The next number comes from the menu's code rule; an empty answer means no rule
                // was found.
                var number = await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID, p);
                if (string.IsNullOrWhiteSpace(number))
                {
                    SetMsg(msgNotRule, true);
                    return false;
                }
                // The same parameter set, now with the number, feeds the insert.
                p["Number"] = number;
                // Codes are resolved to IDs by subqueries; a code that matches nothing leaves that
                // column null. One row or more affected counts as created.
                if (await AppData.session.DoSQL("insert into TransHeader (ID,Number,MoveType_ID,Site_ID,ToLoc_ID,Packlabel_ID,Req,Remark,IsClose,IsCancel,UpdateUser,UpdateTime) "
                    + "values (newid(),@Number,(select ID from MoveType where Code = @MoveTypeCode),(select ID from Site where Code = @SiteCode),(select ID from Loc where Code = @ToLocation),"
                    + "(select ID from Packlabel where Code = @PackLabelCode),@Req,@Remark,0,0,@UserCode,getdate())", p) > 0)
                {
                    tranModel.Number = number;
                    tranModel.LabelIDIsEnabled = true;
                    mstatus = TRMStatus.InProcess;
                    return true;
                }
                SetMsg(msgError, true);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            // Reached on every failure after the numbering step, so no half-made number stays on
            // the page.
            tranModel.Number = "";
            return false;
        }

        /// <summary>The label in the label entry goes through the page's Validlable.</summary>
        public async Task ExecLabel()
        {
            // An empty entry is ignored; the label is trimmed before validation.
            if (string.IsNullOrWhiteSpace(tranModel.LabelID)) return;
            // The SQL passed is empty, so the base Validlable returns at once; a derived page's
            // override builds its own procedure call.
            await Validlable("", tranModel.LabelID.Trim(), isDelete, PKMfunctype, tranModel.Req, tranModel.Qty, tranModel.IsFIFO, false);
        }

        /// <summary>
        /// Runs the page's scan procedure <paramref name="sql"/> for the label. Its row: States (1: taken), Value, Msg, and the label's
        /// Part_Code, Part_Name, LabelQty, UM, Loc_Code, Lot with the document's box count QtyBox.
        /// </summary>
        public virtual async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo, bool isReLoc)
        {
            // Without a procedure there is nothing to check.
            if (string.IsNullOrWhiteSpace(sql)) return;
            tranModel.ScanMsg = labelid;
            try
            {
                var ds = await AppData.session.GetData(sql);
                var row = Utility.ToArray(ds?["Table"]).FirstOrDefault();
                // Only the text "1" in States counts as taken; any other value, or no row, is an
                // error.
                if (row != null && row.Value<string>("States") == "1")
                {
                    tranModel.PartCode = row.Value<string>("Part_Code");
                    tranModel.LabelQty = ConvertHelper.ConvertTo(row["LabelQty"], 0m);
                    // The current box count is the fallback value handed to ConvertTo when the row
                    // has none.
                    tranModel.QtyBox = ConvertHelper.ConvertTo(row["QtyBox"], tranModel.QtyBox);
                    SetBox();
                    mstatus = TRMStatus.Reported;
                    SetMsg(string.Format(msgScanLabelRet, tranModel.PartCode, row["Part_Name"], tranModel.LabelQty, row["UM"], row["Loc_Code"], row["Lot"]));
                    ValidlableSucess(row);
                    return;
                }
                // No row gives a fixed text; otherwise the row's message code is looked up and
                // formatted.
                var msg = row == null ? "未返回任何信息" : await SetDataMsg(ds);
                SetMsg(msg, true);
                // The procedure's message code and value go to the page's error hook along with
                // the text shown.
                ValidlableError(labelid, row?.Value<string>("Msg"), row?.Value<string>("Value"), msg);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
                ValidlableError(labelid, "", "", ex.Message);
            }
        }

        public virtual void ValidlableSucess(JToken currrow) { }

        public virtual void ValidlableError(string labelid, string msgkey, string val, string msgs) { }

        /// <summary>Submits the document with the page's procedure <paramref name="sql"/> (its row: States 1 when done, Value, Msg).</summary>
        public virtual async Task Submit(string sql)
        {
            // Needs an open document and a procedure; the toolbar passes empty SQL, so the base
            // submit does nothing.
            if (string.IsNullOrWhiteSpace(tranModel.Number) || string.IsNullOrWhiteSpace(sql)) return;
            await AppData.ShowWaitForm();
            try
            {
                var ds = await AppData.session.GetData(sql);
                if (Utility.ToArray(ds?["Table"]).FirstOrDefault()?.Value<string>("States") == "1")
                {
                    // After a successful submit the status becomes Canceling, the same value
                    // Cancel ends with, and the document is cleared.
                    mstatus = TRMStatus.Canceling;
                    ClearTRM();
                    SetMsg(msgSubmitNbr);
                }
                else SetMsg(ds == null ? msgError : await SetDataMsg(ds), true);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            await AppData.CloseWaitForm();
        }

        /// <summary>Cancels the document with the page's procedure <paramref name="sql"/> once the user confirms (rows answered: done).</summary>
        public virtual async Task Cancel(string sql)
        {
            if (string.IsNullOrWhiteSpace(tranModel.Number) || string.IsNullOrWhiteSpace(sql)) return;
            // Choosing the second button (点错了) keeps the document unchanged.
            if (!await DisplayAlert(msgInformation, msgWarningCancel, msgOK, msgNOK)) return;
            // Canceled is held while the command runs; afterwards the status is Canceling whether
            // or not it worked.
            mstatus = TRMStatus.Canceled;
            await AppData.ShowWaitForm();
            try
            {
                // Any affected row counts as cancelled; otherwise the error text ends with the
                // document number.
                if (await AppData.session.DoSQL(sql) > 0)
                {
                    ClearTRM();
                    SetMsg(msgCancelNbr);
                }
                else SetMsg(msgError + tranModel.Number, true);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            mstatus = TRMStatus.Canceling;
            await AppData.CloseWaitForm();
        }

        /// <summary>
        /// The location and pallet values are kept for the next document, but the label and pallet
        /// entries are disabled, so scans are ignored until a new document opens.
        /// </summary>
        void ClearTRM()
        {
            tranModel.Number = "";
            tranModel.Req = "";
            tranModel.Remark = "";
            tranModel.LabelID = "";
            tranModel.QtyBox = 0;
            tranModel.LabelIDIsEnabled = false;
            tranModel.TLabelIsEnabled = false;
            SetBox();
        }

        /// <summary>The box count of the document in its title.</summary>
        public void SetBox()
        {
            // A count of 0 shows no title; 12 shows "12".
            tranModel.QtyBoxTitle = tranModel.QtyBox > 0 ? tranModel.QtyBox.ToString() : "";
        }

        /// <summary>The message of a procedure's row (Msg, a message code) with {0} the document number and {1} its Value.</summary>
        public async Task<string> SetDataMsg(JObject dsresult)
        {
            var row = Utility.ToArray(dsresult?["Table"]).FirstOrDefault();
            // No row in Table gives the literal "Error".
            if (row == null) return "Error";
            // Msg holds a message code that the session turns into text; {0} becomes the document
            // number and {1} the row's Value, so "{0}: {1}" gives "Number: Value".
            var m = await AppData.session.GetMsg(ConvertHelper.ConvertTo(row["Msg"], ""));
            return string.Format(m, tranModel.Number, ConvertHelper.ConvertTo(row["Value"], ""));
        }

        /// <summary>The page's message, also shown for a moment (a page may bind Msg).</summary>
        public virtual void SetMsg(string msg, bool isError = false)
        {
            tranModel.Msg = msg;
            // Errors are red and other messages black.
            tranModel.MsgColor = isError ? Color.IndianRed : Color.Black;
            // An empty message clears the text without a toast.
            if (!string.IsNullOrEmpty(msg)) PageHelper.Instance.ShowToast(msg, 2);
        }

        /// <summary>A scan (scanner, camera) goes to the label entry.</summary>
        public virtual async void SetScanMsg(string value)
        {
            // Scans are dropped while no document is open, because only LoadNotComplete and
            // CreateTRM enable the entry.
            if (string.IsNullOrWhiteSpace(value) || !tranModel.LabelIDIsEnabled) return;
            tranModel.LabelID = value.Trim();
            await ExecLabel();
        }

        public async void BtnScan_Clicked(object sender, EventArgs e)
        {
            // Each click makes a new scan popup whose result goes through the same path as the
            // device scanner.
            var scan = new FrmScan();
            scan.OnScaned += SetScanMsg;
            await PopupNavigation.Instance.PushAsync(scan, true);
        }

        public async void BTNLabelID_Completed(object sender, EventArgs e)
        {
            // Focus returns to the entry so the next label can be scanned right away.
            await ExecLabel();
            (sender as Entry)?.Focus();
        }

        public virtual void BTNDeleteLabel_Clicked(object sender, EventArgs e)
        {
            // Only the entry is cleared; nothing is removed from the document.
            tranModel.LabelID = "";
        }

        public async void SaveItem_Clicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from running a submit or cancel while one is in progress.
            if (IsBusy) return;
            IsBusy = true;
            await Submit("");
            IsBusy = false;
        }

        public async void CancelItem_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            await Cancel("");
            IsBusy = false;
        }
    }
}
