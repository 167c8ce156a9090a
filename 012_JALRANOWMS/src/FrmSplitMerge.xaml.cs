/*
 * Lets an operator split one scanned label's quantity into several new labels (setting "S") or
 * combine several scanned labels into one quantity (setting "C"), with isCSUpdLabel switching to a
 * variant that moves quantity between an existing target label and new ones. Each scan goes
 * through Validlable, which creates the transaction number on first use and runs the split/merge
 * stored procedure; the base class then calls ValidlableSucess or LoadNotComplete to update
 * tranModel. ExecQty and the add/remove buttons fill qtydrs, the grid of label numbers and
 * quantities, and Submit prints labels from it. CLQty, isCSLabel and qtydrs are shared by these
 * steps and are reset only by Cancel.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSplitMerge : FrmTrBase
    {
        /// <summary>
        /// Once true, the debug button prints the ZPL at once instead of asking first;
        /// stopButton_Clicked sets it back to false.
        /// </summary>
        bool isDebug = false;
        /// <summary>
        /// Sum of TQty over the rows that carry a target label, in the isCSUpdLabel flow; it is
        /// added to the grid total to give tranModel.Qty.
        /// </summary>
        decimal CLQty = 0;
        /// <summary>
        /// Passed as the seventh argument of the scan procedure; it is set on load when
        /// isCSUpdLabel is on and cleared once a target label is scanned or a box quantity exists.
        /// </summary>
        bool isCSLabel = false;
        /// <summary>
        /// Grid rows: S1 is a label number or a sequence number, I1 the quantity and B1 marks a new
        /// label row that may be removed or renumbered.
        /// </summary>
        public ObservableCollection<GridModel> qtydrs = new ObservableCollection<GridModel>();

        public FrmSplitMerge()
        {
            InitializeComponent();
            // Sets which entries are enabled and visible once the base page has loaded its
            // settings.
            OnLoaded += (loaded) =>
            {
                tranModel.LabelIDIsEnabled = true;
                if ("C".Equals(strSetting))
                {
                    if (isCSUpdLabel)
                    {
                        tranModel.TLabelIsVisiabled = isCSUpdLabel;
                        tranModel.TLabelIsEnabled = true;
                        tranModel.LabelIDIsEnabled = false;
                        tranModel.QtyIsVisiabled = true;
                        tranModel.QtyIsEnabled = false;
                        return;
                    }
                    tranModel.QtyIsVisiabled = false;
                    tranModel.QtyIsEnabled = false;
                    return;
                }
                tranModel.QtyIsVisiabled = true;
                tranModel.QtyIsEnabled = false;
            };
            listView.ItemsSource = qtydrs;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one also sets the debug state, the
        /// double-split switch visibility and the row template.
        /// </summary>
        public FrmSplitMerge(UserMenu userMenu)
        {
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            // Only the admin user gets the debug print button.
            if (AppData.session.CurrentUser.UserID.ToLower() == "admin")
            {
                btnDebug.IsVisible = true;
            }
            OnLoaded += (loaded) =>
            {
                tranModel.LabelIDIsEnabled = true;
                if ("C".Equals(strSetting))
                {
                    if (isCSUpdLabel)
                    {
                        isCSLabel = true;
                        tranModel.TLabelIsVisiabled = true;
                        tranModel.TLabelIsEnabled = true;
                        tranModel.LabelIDIsEnabled = false;
                        tranModel.QtyIsVisiabled = true;
                        tranModel.QtyIsEnabled = false;
                    }
                    else
                    {
                        tranModel.QtyIsVisiabled = true;
                        tranModel.QtyIsEnabled = false;
                    }
                }
                else
                {
                    if (isCSUpdLabel)
                    {
                        isCSLabel = true;
                    }
                    tranModel.QtyIsVisiabled = true;
                    tranModel.QtyIsEnabled = false;
                }

                // Setting "C" hides the quantity edit button, and the two-label switch isDouble is
                // shown only for a plain split.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if ("C".Equals(strSetting))
                    {
                        btnEditQty.IsVisible = false;
                    }
                    if (isCSUpdLabel || "C".Equals(strSetting))
                    {
                        isDouble.IsVisible = false;
                    }
                    else
                    {
                        isDouble.IsVisible = true;
                    }
                });
            };
            listView.ItemsSource = qtydrs;
            // The rows show each label's number and quantity, with the remove button of a new label.
            listView.ItemTemplate = new DataTemplate(CreateItemCell);
        }
        /// <summary>
        /// Toggles between scanning labels and typing the split quantity, hiding the message panels
        /// while the quantity is being typed.
        /// </summary>
        private void BtnUQty_Clicked(object sender, EventArgs e)
        {
            if (tranModel.LabelIDIsEnabled)
            {
                tranModel.LabelIDIsEnabled = false;
                tranModel.QtyIsEnabled = true;
                slmsg.IsVisible = false;
                slmsg1.IsVisible = false;
            }
            else
            {
                tranModel.QtyIsEnabled = false;
                tranModel.LabelIDIsEnabled = true;
                slmsg.IsVisible = true;
                slmsg1.IsVisible = true;
            }
        }
        /// <summary>
        /// IsBusy guards against a second tap while a print is sending.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Pressing the first alert button (or debug already on) prints; the second button only
            // switches debug mode on, so the next tap prints without asking.
            bool rt = isDebug;
            if (!rt)
                rt = await DisplayAlert("选择", "是否启用调试？", "打印测试页", "启用");
            if (rt)
            {
                btnDebug.Text = "发送中..";
                string printzpl = "^XA^CWK,E:000.TTF^FS^LH15,40^FO10,10,^AKN,30,30^CI28^FD123456789ABCDEFG中国^FS^FO50,60^BQR,2,6^FH^FDMM,A123456789ABCDEFG中国^FS^XZ";
                // A ZPL typed into Remark is printed as is; with Remark empty the built-in test
                // page is printed and copied into Remark so it can be edited.
                if (!string.IsNullOrWhiteSpace(tranModel.Remark))
                {
                    printzpl = tranModel.Remark;
                }
                else
                {
                    tranModel.Remark = printzpl;
                }
                SetMsg(printzpl);
                // The ZPL goes to the connected printer over Bluetooth LE; the button text returns
                // to its idle text whether or not the send works.
                if (!await FileHelper.Instance.BLESendText(printzpl))
                {
                    btnDebug.Text = "打印测试";
                    await AppData.ShowMsg("打印失败！", "失败提示");
                }
                else
                {
                    btnDebug.Text = "打印测试";
                }
            }
            else
            {
                btnDebug.Text = "打印测试";
                tranModel.RemarkTitle = "ZPL";
                btnStopDebug.IsVisible = true;
                isDebug = true;
            }
            IsBusy = false;
        }
        /// <summary>
        /// Ends debug mode: clears the ZPL in Remark, restores the remark title and hides this
        /// button.
        /// </summary>
        private void stopButton_Clicked(object sender, EventArgs e)
        {
            btnDebug.Text = "调试";
            tranModel.Remark = "";
            tranModel.RemarkTitle = msgRemark;
            btnStopDebug.IsVisible = false;
            isDebug = false;
        }
        /// <summary>
        /// Rebuilds the page state from the transaction's open labels after a scan has been
        /// recorded.
        /// </summary>
        public override async void LoadNotComplete(JToken token)
        {
            // A box quantity above zero turns off the flag sent with the next scan.
            if (tranModel.QtyBox > 0)
            {
                isCSLabel = false;
            }
            // The rows and the total are the server's (after a delete too): none when no label is left.
            qtydrs.Clear();
            tranModel.Qty = 0;
            await GetTranLabel((JToken[] rtall) =>
            {
                // In the target-label flow, rows without a target label are source labels shown in
                // the grid (setting "C" only), and rows with one add TQty to CLQty; the last such
                // row's target becomes tranModel.TLabel.
                if (isCSUpdLabel)
                {
                    CLQty = 0;
                    foreach (var rtrow in rtall)
                    {
                        if ("C".Equals(strSetting) && (string.IsNullOrWhiteSpace(rtrow.Value<string>("TLabelID"))))
                        {
                            qtydrs.Add(new GridModel()
                            {
                                S1 = rtrow.Value<string>("LabelID"),
                                I1 = rtrow.Value<string>("Qty").ConvertTo<float>(),
                                B1 = false,
                            });
                        }
                        if (!string.IsNullOrWhiteSpace(rtrow.Value<string>("TLabelID")))
                        {
                            CLQty += rtrow.Value<decimal>("TQty");
                            tranModel.TLabel = rtrow.Value<string>("TLabelID");
                        }
                    }
                    // With a target label known, scanning moves from the target entry to the
                    // source label entry.
                    if ("C".Equals(strSetting))
                    {
                        if (!string.IsNullOrWhiteSpace(tranModel.TLabel))
                        {
                            tranModel.TLabelIsEnabled = false;
                            tranModel.LabelIDIsEnabled = true;
                        }
                        tranModel.Qty = qtydrs.Sum(a => a.I1).ConvertTo<decimal>() + CLQty;
                    }
                    else
                    {
                        tranModel.Qty = CLQty;
                    }
                }
                else
                {
                    // Otherwise the total is the Qty of every open label, e.g. labels of 40 and 60
                    // give 100.
                    tranModel.Qty = rtall.Sum(a => a.Value<decimal>("Qty"));
                }
                if (rtall.Length > 0)
                {
                    // In split mode, a loaded label moves the user straight to typing the split
                    // quantity.
                    if ("C".Equals(strSetting))
                    {
                        tranModel.SubmitIsVisiabled = true;
                    }
                    else if ("S".Equals(strSetting))
                    {
                        tranModel.LabelIDIsEnabled = false;
                        tranModel.QtyIsEnabled = true;
                        slmsg.IsVisible = false;
                        slmsg1.IsVisible = false;
                    }
                }
                return true;
            });
        }
        /// <summary>
        /// Applies one validated scan, whose TranQty is the scanned label's quantity, to the total
        /// and the entry states.
        /// </summary>
        public override void ValidlableSucess(JToken currrow)
        {
            if ("S".Equals(strSetting))
            {
                if (tranModel.QtyBox > 0)
                {
                    isCSLabel = false;
                }
                // A split works on one label, so its quantity replaces the total.
                tranModel.Qty = currrow.Value<decimal>("TranQty");
                tranModel.LabelIDIsEnabled = false;
                tranModel.QtyIsEnabled = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    slmsg.IsVisible = false;
                    slmsg1.IsVisible = false;
                });
            }
            else if ("C".Equals(strSetting))
            {
                // With the target entry shown, the first scan is the target label: its quantity
                // becomes CLQty and scanning moves to source labels, each of which is then added
                // as a grid row.
                if (tranModel.TLabelIsVisiabled)
                {
                    if (tranModel.TLabelIsEnabled)
                    {
                        isCSLabel = false;
                        tranModel.LabelIDIsEnabled = true;
                        tranModel.TLabelIsEnabled = false;
                        CLQty = currrow.Value<decimal>("TranQty");
                        tranModel.SubmitIsVisiabled = true;
                    }
                    else if (tranModel.LabelIDIsEnabled)
                    {
                        qtydrs.Add(new GridModel()
                        {
                            S1 = tranModel.LabelID,
                            I1 = currrow.Value<float>("TranQty"),
                            B1 = false,
                        });
                    }
                    // Example: source rows of 10 and 15 with CLQty 50 give Qty 75.
                    tranModel.Qty = qtydrs.Sum(a => a.I1).ConvertTo<decimal>() + CLQty;
                }
                else
                {
                    // Without a target label, each scanned label's quantity is added to the
                    // running total.
                    tranModel.Qty += currrow.Value<decimal>("TranQty");
                    tranModel.SubmitIsVisiabled = true;
                }
            }
        }
        /// <summary>
        /// Shows the message panels and colours the text red for errors, black otherwise.
        /// </summary>
        public override void SetMsg(string msg, bool isError = false)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                slmsg.IsVisible = true;
                slmsg1.IsVisible = true;
            });
            tranModel.Msg = msg;
            if (isError)
            {
                tranModel.MsgColor = Color.IndianRed;
            }
            else
            {
                tranModel.MsgColor = Color.Black;
            }
        }
        /// <summary>
        /// Empty labelid does nothing; otherwise the scan is sent to SP_WMS_LabelScanSplitMerge and
        /// the base method runs it and calls back ValidlableSucess or LoadNotComplete.
        /// </summary>
        public override async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo)
        {
            // The first scan creates the transaction number; if that fails the scan stops here.
            if (string.IsNullOrEmpty(tranModel.Number) || tranModel.Number.Trim().Length == 0)
            {
                if (!await CreateTRM())
                    return;
            }
            if (labelid.Length > 0)
            {
                // The target location is cleared with each scan.
                tranModel.ToLocation = "";
                tranModel.ToLocationName = "";

                // The values are embedded in quotes in the SQL text, so text values have their
                // quotes doubled; the bool values format as True or False.
                sql = string.Format("exec [dbo].[SP_WMS_LabelScanSplitMerge] '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}'",
                    QuoteLiteral(labelid), QuoteLiteral(tranModel.Number), QuoteLiteral(tranModel.FuncType), QuoteLiteral(AppData.session.CurrentUser.UserID), isdel, isCSUpdLabel, isCSLabel, isCheckLot, isCheckLoc);
                await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo);
            }
        }
        /// <summary>
        /// Doubles each single quote, e.g. O'Neil becomes O''Neil; null stays null, which
        /// string.Format writes as empty.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
        /// <summary>
        /// Loads the open labels of the current transaction with their target label data; the
        /// callback runs only when there is at least one row, and its result is returned.
        /// </summary>
        private async Task<bool> GetTranLabel(Func<JToken[], bool> sucess)
        {
            var drs = await AppData.session.GetData("select tl.Qty,tl.LabelID,wpd.Qty TQty,wpd.LabelID TLabelID " +
                " from WMS_TranLabel tl left join WMS_PrintDetail wpd on tl.Number = wpd.Number and tl.FuncType = wpd.FuncType and tl.LabelID = wpd.LabelID " +
                " where tl.number = @Number and tl.FuncType = @FuncType and [Status] = 'Open'",
                new Dictionary<string, object> { { "@Number", tranModel.Number }, { "@FuncType", tranModel.FuncType } });
            // No result, no "Table" or no rows all return false, which callers treat as nothing to
            // work on.
            if (drs == null || drs.Count == 0 || !drs.ContainsKey("Table"))
            {
                return false;
            }
            var rtall = drs["Table"].ToArray();
            if (rtall.Length > 0)
            {
                return sucess(rtall);
            }
            return false;
        }
        /// <summary>
        /// Builds the grid of new labels from the typed quantity; zero or less does nothing.
        /// </summary>
        public override async Task ExecQty()
        {
            if (tranModel.Qty <= 0)
            {
                return;
            }
            await GetTranLabel((JToken[] rtallQty) =>
            {
                // Target-label flow: the typed quantity is taken off the target label's own
                // quantity, the Qty of rows whose LabelID equals TLabelID.
                if (isCSUpdLabel)
                {
                    var rtallNull = rtallQty.Where(a => !string.IsNullOrWhiteSpace(a.Value<string>("TLabelID")));
                    if (rtallNull.Count() == 0)
                    {
                        SetMsg("未找到需要更改的标签", true);
                        return false;
                    }
                    var rtallCQty = rtallQty.Where(a => a.Value<string>("LabelID") == a.Value<string>("TLabelID")).Sum(a => a.Value<float>("Qty"));
                    // The quantity must be strictly less than the target's, so the target always
                    // keeps some quantity.
                    if (tranModel.Qty.ConvertTo<float>() >= rtallCQty)
                    {
                        SetMsg(string.Format("数量不能超过{0}", rtallCQty), true);
                        return false;
                    }
                    var mrow = rtallNull.FirstOrDefault();
                    qtydrs.Clear();
                    // Example: target quantity 100 and Qty 30 give the target row 70 and a new row
                    // "1" of 30; the add button then allows more new rows.
                    qtydrs.Add(new GridModel()
                    {
                        S1 = mrow.Value<string>("TLabelID"),
                        I1 = rtallCQty - tranModel.Qty.ConvertTo<float>(),
                        B1 = false,
                    });
                    qtydrs.Add(new GridModel()
                    {
                        S1 = "1",
                        I1 = tranModel.Qty.ConvertTo<float>(),
                        B1 = true,
                    });
                    btnAdd.IsVisible = true;
                }
                else
                {
                    // Plain split: the quantity may equal the total of all open labels, but not
                    // exceed it.
                    var dqty = rtallQty.Sum(a => a.Value<decimal>("Qty"));
                    if (tranModel.Qty > dqty)
                    {
                        SetMsg(string.Format("数量不能超过{0}", dqty), true);
                        return false;
                    }
                    qtydrs.Clear();
                    // With the switch on, the result is two labels: "1" with the typed quantity
                    // and "2" with the rest, e.g. 100 and 30 give 30 and 70.
                    if (isDouble.IsToggled)
                    {
                        qtydrs.Add(new GridModel()
                        {
                            S1 = "1",
                            I1 = tranModel.Qty.ConvertTo<float>(),
                            B1 = false,
                        });
                        if (isCSUpdLabel)
                        {
                            qtydrs.Add(new GridModel()
                            {
                                S1 = rtallQty[0].Value<string>("LabelID"),
                                I1 = (dqty - tranModel.Qty).ConvertTo<float>(),
                                B1 = false,
                            });
                        }
                        else
                        {
                            qtydrs.Add(new GridModel()
                            {
                                S1 = "2",
                                I1 = (dqty - tranModel.Qty).ConvertTo<float>(),
                                B1 = false,
                            });
                        }
                    }
                    else
                    {
                        // Otherwise the total is cut into labels of the typed size plus one for
                        // the remainder, e.g. 100 and 30 give "1" to "3" of 30 and "4" of 10.
                        int n = (int)(dqty / tranModel.Qty);
                        for (int i = 1; i <= n; i++)
                        {
                            qtydrs.Add(new GridModel()
                            {
                                S1 = i.ToString(),
                                I1 = tranModel.Qty.ConvertTo<float>(),
                                B1 = true,
                            });
                        }
                        // An exact division adds no remainder row.
                        if (dqty % tranModel.Qty > 0)
                        {
                            qtydrs.Add(new GridModel()
                            {
                                S1 = (n + 1).ToString(),
                                I1 = (dqty % tranModel.Qty).ConvertTo<float>(),
                                B1 = true,
                            });
                        }
                    }
                }
                // The grid is ready, so Submit is shown and the messages are hidden.
                tranModel.SubmitIsVisiabled = true;
                listView.ItemsSource = qtydrs;
                slmsg.IsVisible = false;
                slmsg1.IsVisible = false;
                return true;
            });
        }
        /// <summary>
        /// Cancels the transaction after confirmation and resets the page so labels must be scanned
        /// again; the sql argument is replaced by the cancel procedure.
        /// </summary>
        public override async Task Cancel(string sql)
        {
            sql = "exec [dbo].[SP_WMS_LabelSplitMergeCancel] @Number,@FuncType,@UserID";
            if (!await DisplayAlert("系统提醒", "确定要取消当前单据\r\n取消后需要重新扫描标签？", "确定取消", "返回"))
            {
                return;
            }
            // Without a transaction number there is nothing to cancel on the server.
            if (string.IsNullOrEmpty(tranModel.Number))
            {
                return;
            }
            await AppData.ShowWaitForm();
            try
            {
                // The reset happens only when the procedure reports affected rows; otherwise an
                // error with the number is shown.
                if (await AppData.session.DoSQL(sql, new Dictionary<string, object>
                    {
                        { "@Number", tranModel.Number },
                        { "@FuncType", tranModel.FuncType },
                        { "@UserID", AppData.session.CurrentUser.UserID }
                    }) > 0)
                {
                    tranModel.Remark = "";
                    tranModel.Number = "";
                    tranModel.TLabel = "";
                    tranModel.QtyBox = 0;
                    tranModel.ToLocationIsEnabled = false;
                    tranModel.LabelIDIsEnabled = true;
                    tranModel.QtyIsEnabled = false;
                    tranModel.SubmitIsVisiabled = false;
                    // After a cancel, isCSLabel, CLQty and the merge's entries are restored to what
                    // they were on load, because scanning may have changed them.
                    if (isCSUpdLabel)
                    {
                        isCSLabel = true;
                        CLQty = 0;
                        tranModel.TLabelIsEnabled = "C".Equals(strSetting);
                        tranModel.LabelIDIsEnabled = !tranModel.TLabelIsEnabled;
                    }
                    qtydrs.Clear();
                    SetBox();
                    SetMsg(msgCancelNbr);
                    if (isDelete)
                    {
                        isDelete = false;
                    }
                    await AppData.CloseWaitForm();
                    return;
                }
                msg = string.Format("{0}{1}", msgErrorMessage, tranModel.Number);
                SetMsg(msg, true);
                await AppData.CloseWaitForm();
            }
            catch
            {
                // Any error only closes the wait form, leaving the page state as it was.
                await AppData.CloseWaitForm();
            }
        }
        /// <summary>
        /// Checks the grid and the transaction, then prints labels for it.
        /// </summary>
        public override async Task Submit(string sql)
        {
            string[] strJson = { };
            if (string.IsNullOrWhiteSpace(tranModel.Number))
            {
                return;
            }
            // Any row of zero or less stops the submit, e.g. a split whose remainder row is 0.
            if (qtydrs.Where(a => a.I1 <= 0).Count() > 0)
            {
                SetMsg("输入的数量不能存在小于0", true);
                return;
            }
            await AppData.ShowWaitForm();
            if ("C".Equals(strSetting))
            {
                if (!await DisplayAlert("系统提醒", "确定要提交当前单据吗？", "确定提交", "返回"))
                {
                    await AppData.CloseWaitForm();
                    return;
                }
                // A plain merge prints one label, so the grid is replaced by a single row with the
                // total.
                if (!isCSUpdLabel)
                {
                    qtydrs.Clear();
                    qtydrs.Add(new GridModel()
                    {
                        S1 = "1",
                        I1 = tranModel.Qty.ConvertTo<float>(),
                        B1 = false,
                    });
                }
            }
            else
            {
                // Outside setting "C", submit needs at least one open label in the transaction.
                if (!await GetTranLabel((JToken[] rtall) =>
                 {
                     return true;
                 }))
                {
                    await AppData.CloseWaitForm();
                    return;
                }
            }
            // Site and part are read as one string joined by "#$#"; anything other than exactly
            // two parts stops the submit.
            strJson = (await AppData.session.GetValue("select SiteCode+'#$#'+PartCode from WMS_TranDetail with(nolock) where Number = @Number and FuncType = @FuncType",
                new Dictionary<string, object> { { "@Number", tranModel.Number }, { "@FuncType", tranModel.FuncType } })).ConvertTo<string>("")
                .Split(new string[] { "#$#" }, StringSplitOptions.RemoveEmptyEntries);
            if (strJson.Length != 2)
            {
                SetMsg("未找到零件地点信息！", true);
                await AppData.CloseWaitForm();
                return;
            }
            // Each printer of the format gets the labels SetPrintLabel makes from the quantities in the grid.
            await PrintCommon.PrintLabel(strJson[0], strJson[1], CurrUserMenu.FuncID, default(LabelSpecCoe), SetPrintLabel);
        }
        /// <summary>
        /// When a grid quantity is edited in the "C" target-label flow, the total is recomputed as
        /// the grid sum plus CLQty.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isCSUpdLabel && "C".Equals(strSetting))
            {
                tranModel.Qty = qtydrs.Sum(a => a.I1).ConvertTo<decimal>() + CLQty;
            }
        }
        /// <summary>
        /// Adds one more new label in the target-label flow, taking the typed quantity off the
        /// first original row.
        /// </summary>
        private void BtnAddQty_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                if (isCSUpdLabel)
                {
                    // Original rows are those not marked B1; there must be at least one.
                    var rtallNull = qtydrs.Where(a => !a.B1);
                    if (rtallNull.Count() == 0)
                    {
                        SetMsg("未找到需要更改的标签", true);
                        return;
                    }
                    var rtallCQty = rtallNull.Sum(a => a.I1);
                    // A positive quantity must be less than the original rows' sum.
                    if (tranModel.Qty.ConvertTo<float>() >= rtallCQty && tranModel.Qty > 0)
                    {
                        SetMsg(string.Format("数量不能超过{0}", rtallCQty), true);
                        return;
                    }
                    // New rows are numbered after the new rows already present, e.g. with "1"
                    // present the next is "2".
                    var drow = new GridModel()
                    {
                        S1 = (qtydrs.Where(a => a.B1).Count() + 1).ToString(),
                        I1 = tranModel.Qty.ConvertTo<float>(),
                    };
                    // Example: original 70 and Qty 20 leave the original at 50 with a new row of
                    // 20. The empty catch discards errors, and finally frees IsBusy on every path.
                    rtallNull.FirstOrDefault().I1 -= drow.I1;
                    drow.B1 = true;
                    qtydrs.Add(drow);
                }
            }
            catch
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Removes the row whose remove button was tapped; the row arrives as the button's
        /// CommandParameter.
        /// </summary>
        private void BtnRemoveQty_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var dbtn = sender as Button;
                if (dbtn != null)
                {
                    var drow = dbtn.CommandParameter as GridModel;
                    if (drow != null)
                    {
                        if (isCSUpdLabel)
                        {
                            var rtallNull = qtydrs.Where(a => !a.B1);
                            if (rtallNull.Count() == 0)
                            {
                                SetMsg("未找到需要更改的标签", true);
                                return;
                            }
                            // In the target-label flow the removed quantity returns to the first
                            // original row, e.g. 50 plus 20 gives 70.
                            rtallNull.FirstOrDefault().I1 += drow.I1;
                            qtydrs.Remove(drow);
                            // New rows are renumbered 1, 2, … in grid order so no number is
                            // skipped.
                            int i = 1;
                            foreach (var item in qtydrs)
                            {
                                if (item.B1)
                                {
                                    item.S1 = i.ToString();
                                    i++;
                                }
                            }
                        }
                        else
                        {
                            qtydrs.Remove(drow);
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// A completed target label entry is processed as a label scan, then the entry regains
        /// focus for the next scan.
        /// </summary>
        private async void BTNTLabelID_Completed(object sender, EventArgs e)
        {
            tranModel.LabelID = tranModel.TLabel;
            await ExecLabel();
            Entry dentry = sender as Entry;
            if (dentry != null)
                dentry.Focus();
        }
    }
}
