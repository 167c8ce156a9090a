/*
 * Runs a label-scan screen that either splits one label's quantity into several new labels
 * (strSetting "S") or combines several scanned labels into one (strSetting "C"), and then submits
 * and prints the result. A scan goes through Validlable, which first creates a transaction number
 * through CreateTranMaster when none exists, then calls SP_LabelScanSplitMerge. The base class
 * answers through ValidlableSucess or ValidlableError. In split mode, ValidShowView turns the
 * transaction's total into the parts list qtydrs according to the chosen split mode. Submit writes
 * Print/PrintLabel rows, runs SP_LabelSubmitSplitMerge and hands the returned rows to printing.
 * tranModel, qtydrs, CLQty and the isChange/lastInputQty pair carry state between these steps, and
 * isCSUpdLabel switches many of them to updating existing label quantities instead of creating new
 * ones.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSplitMerge : FrmTrBase
    {
        /// <summary>
        /// Only read after a successful submit, where true suppresses the success message.
        /// </summary>
        private bool isDebug = false;
        /// <summary>
        /// Quantity of the target label in combine mode with isCSUpdLabel. ValidlableSucess sets it
        /// from the scanned target label, and LoadNotComplete sums it from TQty. Every total in
        /// that mode is the sum of qtydrs plus this value.
        /// </summary>
        decimal CLQty = 0;

        bool isCSLabel = false;

        /// <summary>
        /// Marks the parts list as stale. A mode change, a toggle of the double check box, or an
        /// input value that differs from lastInputQty sets it. ValidShowView rebuilds qtydrs and
        /// clears it. While it is set, Submit refuses to post and rebuilds instead.
        /// </summary>
        bool isChange = false;

        /// <summary>
        /// The input value accepted by the last list rebuild, which GetIsChangeQty compares
        /// against. Cleartext resets it to 0, so after a reset any positive input counts as a
        /// change.
        /// </summary>
        decimal lastInputQty = 0;

        /// <summary>
        /// Parts list shown and submitted, with one entry per resulting label. Entries with
        /// IsEnable false are locked source or target labels; enabled entries are the new parts.
        /// The new modifier hides a base member of the same name, so code in this class always uses
        /// this instance.
        /// </summary>
        public new ObservableCollection<Label> qtydrs = new ObservableCollection<Label>();

        public FrmSplitMerge()
        {
            InitializeComponent();
            // Starts with the target-label field shown. EnableLabel decides the real visibility
            // once the page loads.
            tranModel.TLabelIsVisiabled = true;
            // OnLoad is deferred to the OnLoaded event instead of running inside the constructor.
            OnLoaded += (loaded) =>
            {
                OnLoad();
            };
        }

        public FrmSplitMerge(UserMenu userMenu)
        {
            // The menu supplies Func_ID, which every stored procedure call and both history pages
            // rely on, so it is assigned before anything else runs.
            CurrUserMenu = userMenu;
            InitializeComponent();
            tranModel.TLabelIsVisiabled = true;
            OnLoaded += (loaded) =>
            {
                OnLoad();
            };
        }

        /// <summary>
        /// Resets the entry controls for a fresh scan. Quantity, to-location and submit are
        /// switched off, then the method chooses which scan field gets activated. The target-label
        /// field is used only in combine mode with isCSUpdLabel; every other case hides it and
        /// activates the label field.
        /// </summary>
        private void EnableLabel()
        {
            tranModel.ToLocationIsEnabled = false;
            tranModel.QtyIsEnabled = false;
            tranModel.SubmitIsVisiabled = false;
            // isDelete is sent as @IsDelete on the next scan, so clearing it makes the next scan
            // an add again.
            if (isDelete)
            {
                isDelete = false;
            }
            if ("C".Equals(strSetting))
            {
                if (isCSUpdLabel)
                {
                    isCSLabel = true;
                    tranModel.LabelIDIsEnabled = false;
                    tranModel.TLabelIsVisiabled = true;
                    // The false-then-true pair makes TLabelIsEnabled always pass through a change
                    // to true, even if it was already true, so anything bound to that change
                    // reacts again.
                    if (tranModel.TLabelIsEnabled)
                    {
                        tranModel.TLabelIsEnabled = false;
                    }
                    tranModel.TLabelIsEnabled = true;
                }
                else
                {
                    isCSLabel = true;
                    tranModel.TLabelIsVisiabled = false;
                    tranModel.TLabelIsEnabled = false;
                    FocuseLabel();
                }
            }
            else
            {
                if (isCSUpdLabel)
                {
                    isCSLabel = true;
                }
                tranModel.TLabelIsVisiabled = false;
                tranModel.TLabelIsEnabled = false;
                FocuseLabel();
            }
            // Control properties are set on the main thread because this method also runs after
            // awaits in Cancel and Submit.
            Device.BeginInvokeOnMainThread(() =>
            {
                if ("C".Equals(strSetting))
                {
                    // Combine mode has no split modes, so the split-mode, double and box-count
                    // areas are hidden.
                    SplitMode.IsVisible = false;
                    Stack_IsDouble.IsVisible = false;
                    Stack_BoxCount.IsVisible = false;
                }
                TxtInputBoxCount.Text = "";
                TxtInputNum.Text = "";
            });

        }
        /// <summary>
        /// Clears the current transaction from the screen. Because Number becomes empty, the next
        /// scan makes Validlable create a new transaction master.
        /// </summary>
        public void Cleartext()
        {
            lastInputQty = 0;
            tranModel.Remark = "";
            tranModel.Number = "";
            tranModel.TLabel = "";
            tranModel.LabelID = "";
            tranModel.QtyBox = 0;
            tranModel.QtyBoxTitle = "";
            tranModel.Qty = decimal.Zero;
            qtydrs?.Clear();
        }

        /// <summary>
        /// Called once a source label has been validated in split mode. It unlocks the split-mode
        /// controls and moves input from the label field to the quantity field. The label field is
        /// disabled so that no second source label can be scanned into the split.
        /// </summary>
        public void SplitEnableQty()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                txtSplitModeName.IsEnabled = true;
                BtnChooseMode.IsEnabled = true;
                txtIsDouble.IsEnabled = true;
                BtnInputNum.IsEnabled = true;
            });
            tranModel.LabelIDIsEnabled = false;
            FocuseQty();
        }

        /// <summary>
        /// Forces QtyIsEnabled through a false-to-true change even when it is already true, so a
        /// binding that reacts to the change fires every time this is called. FocuseLabel does the
        /// same for the label field.
        /// </summary>
        public void FocuseQty()
        {
            if (tranModel.QtyIsEnabled)
            {
                tranModel.QtyIsEnabled = false;
            }
            tranModel.QtyIsEnabled = true;
        }

        public void FocuseLabel()
        {
            if (tranModel.LabelIDIsEnabled)
            {
                tranModel.LabelIDIsEnabled = false;
            }
            tranModel.LabelIDIsEnabled = true;
        }

        /// <summary>
        /// async void, so callers do not wait for the split-mode lookup. Combine mode only resets
        /// the entry state.
        /// </summary>
        public async void OnLoad()
        {
            EnableLabel();
            if (!"C".Equals(strSetting))
            {
                // Fallback used when VW_Code has no enabled default split mode or the query
                // returns no table.
                string defaultSplitMode = "Mode1";
                string defaultSplitModeName = "按SNP拆分";

                string sql = @"select Code, Name from VW_Code where CodeGroup_Code = 'SplitMode' and IsEnable = 1 and IsDefault = 1";
                var dr = await AppData.session.GetData(sql);
                if (dr != null && dr.Count != 0 && dr.ContainsKey("Table"))
                {
                    var rows = dr["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        defaultSplitMode = rows[0]["Code"].ConvertToString("");
                        defaultSplitModeName = rows[0]["Name"].ConvertToString("");
                    }
                }
                // InitModel sets isChange whenever the loaded mode differs from the mode text
                // currently shown.
                InitModel(defaultSplitMode, defaultSplitModeName);
            }
        }

        /// <summary>
        /// Opens the history page filtered to the current transaction number and to open records
        /// (IsClose = 0). Nothing happens while the number is blank or an error dialog is showing.
        /// </summary>
        public async void BTNNumber_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(tranModel.Number) && tranModel.Number.Length > 0 && !isErrorShowing)
            {
                await AppData.ShowWaitForm();

                FrmSplitMergeHist detailPage = new FrmSplitMergeHist(CurrUserMenu);
                detailPage.ReportID = ReportID;
                detailPage.isCSUpdLabel = isCSUpdLabel;
                // The filter is spliced into SQL text, so the number goes through EscapeLiteral to
                // keep quotes inside the literal.
                detailPage.Filters = $"and Number = '{EscapeLiteral(tranModel.Number)}' and IsClose = 0";
                detailPage.Title = $"{Title}{tranModel.Number}";
                // The wait form is closed in a continuation that runs after the push task
                // completes.
                await base.Navigation.PushAsync(detailPage).ContinueWith(async a =>
                {
                    await AppData.CloseWaitForm();
                });
            }
        }
        /// <summary>
        /// Opens the history page for closed records (IsClose = 1) last updated by the current
        /// user. The title suffix is the localized word for the "HISTORY" key.
        /// </summary>
        public async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (isErrorShowing)
            {
                return;
            }

            await AppData.ShowWaitForm();

            FrmSplitMergeHist detailPage = new FrmSplitMergeHist(CurrUserMenu);
            detailPage.ReportID = ReportID;
            detailPage.isCSUpdLabel = isCSUpdLabel;
            detailPage.Filters = $"and UpdateUser = '{EscapeLiteral(AppData.session.CurrentUser.Code)}' and IsClose = 1";
            string strShowTitle = await AppData.session.GetWord("HISTORY");
            detailPage.Title = $"{Title}{strShowTitle}";
            await base.Navigation.PushAsync(detailPage).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
            });
        }

        /// <summary>
        /// Restores the screen when an unfinished transaction is reopened. It reloads the
        /// transaction's label rows, recomputes the total and re-enables the step that follows
        /// scanning. With isCSUpdLabel in combine mode, for example, source rows of 10 and 15
        /// without a target label plus one row whose target label has TQty 40 give Qty = 25 + 40 =
        /// 65.
        /// </summary>
        public override async void LoadNotComplete(JToken token)
        {
            // Once the transaction already holds boxes, later scans are sent with @IsCTLabel
            // False.
            if (tranModel.QtyBox > 0)
            {
                isCSLabel = false;
            }
            await GetTranLabel((rtall) =>
            {
                if (isCSUpdLabel)
                {
                    // Recomputed from scratch because the callback rebuilds the totals from all
                    // rows of the transaction.
                    CLQty = 0;
                    foreach (JToken jToken in rtall)
                    {
                        // A row without a TLabelID has no target label entry yet, so in combine
                        // mode it becomes a locked source entry.
                        if ("C".Equals(strSetting) && string.IsNullOrWhiteSpace(jToken.Value<string>("TLabelID")))
                        {
                            Label label = new Label();
                            label.ID = jToken.Value<string>("Label_ID");
                            label.Qty = jToken.Value<string>("Qty").ConvertTo(0f);
                            label.IsEnable = false;
                            qtydrs.Add(label);
                        }
                        // Each row that carries a target label adds its TQty to CLQty. When
                        // several rows carry one, the last row's code ends up in TLabel.
                        if (!string.IsNullOrWhiteSpace(jToken.Value<string>("TLabelCode")))
                        {
                            CLQty += jToken.Value<decimal>("TQty");
                            tranModel.TLabel = jToken.Value<string>("TLabelCode");
                        }
                    }
                    if ("C".Equals(strSetting))
                    {
                        if (!string.IsNullOrWhiteSpace(tranModel.TLabel))
                        {
                            // With a target label already present, scanning continues in the
                            // source-label field.
                            tranModel.TLabelIsEnabled = false;
                            tranModel.LabelIDIsEnabled = true;
                        }
                        tranModel.Qty = qtydrs.Sum(a => a.Qty).ConvertTo(decimal.Zero) + CLQty;
                    }
                    else
                    {
                        // In split mode with isCSUpdLabel, only the target label's quantity
                        // counts, not the source rows.
                        tranModel.Qty = CLQty;
                    }
                    if (rtall.Length > 0)
                    {
                        if ("C".Equals(strSetting))
                        {
                            tranModel.SubmitIsVisiabled = true;
                        }
                        else if ("S".Equals(strSetting))
                        {
                            SplitEnableQty();
                        }
                    }
                }
                else
                {
                    // Without isCSUpdLabel the total is simply the sum of every row's Qty.
                    tranModel.Qty = rtall.Sum(a => a.Value<decimal>("Qty"));
                    if (rtall.Length > 0)
                    {
                        if ("C".Equals(strSetting))
                        {
                            tranModel.SubmitIsVisiabled = true;
                        }
                        else if ("S".Equals(strSetting))
                        {
                            SplitEnableQty();
                        }
                    }
                }
                return true;
            });
        }
        /// <summary>
        /// Handles a label the base class accepted. Split: the label's LabelQty becomes the total
        /// and input moves to the quantity field. Combine with the target field shown: the scan is
        /// either the target label or another source label, decided by which field is active.
        /// Combine without it: each label's quantity is added to the running total.
        /// </summary>
        public override void ValidlableSucess(JToken currrow)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if ("S".Equals(strSetting))
                {
                    // Same rule as in LoadNotComplete: a transaction that already has boxes stops
                    // sending the @IsCTLabel flag as true.
                    if (tranModel.QtyBox > 0)
                    {
                        isCSLabel = false;
                    }
                    tranModel.Qty = currrow.Value<decimal>("LabelQty");
                    SplitEnableQty();
                }
                else if ("C".Equals(strSetting))
                {
                    if (tranModel.TLabelIsVisiabled)
                    {
                        // An active target field means this scan was the target label. Its
                        // quantity goes to CLQty, and the field is then disabled so the following
                        // scans take the source-label branch.
                        if (tranModel.TLabelIsEnabled)
                        {
                            isCSLabel = false;
                            FocuseLabel();
                            tranModel.TLabelIsEnabled = false;
                            CLQty = currrow.Value<decimal>("LabelQty");
                            tranModel.SubmitIsVisiabled = true;
                        }
                        else if (tranModel.LabelIDIsEnabled)
                        {
                            // A source label becomes a locked entry carrying its scanned quantity.
                            // Locked entries are the pool that BtnAddQty_Clicked takes quantity
                            // from.
                            Label label = new Label();
                            label.ID = tranModel.LabelID;
                            label.Qty = (float)currrow.Value<float>("LabelQty");
                            label.IsEnable = false;
                            qtydrs.Add(label);
                        }
                        // Total in this mode is always the sum of all entries plus the target
                        // label's quantity.
                        tranModel.Qty = qtydrs.Sum(a => a.Qty).ConvertTo(decimal.Zero) + CLQty;
                    }
                    else
                    {
                        // Plain combine mode accumulates. For example, scans of 20 and 30 give Qty
                        // 50.
                        tranModel.Qty += currrow.Value<decimal>("LabelQty");
                        tranModel.SubmitIsVisiabled = true;
                    }
                }
            });

        }
        /// <summary>
        /// Puts focus back on the field that produced the rejected scan: the label field in split
        /// mode, and the target or label field in combine mode depending on which one is active.
        /// </summary>
        public override void ValidlableError(string labelid, string msgkey, string val, string msgs)
        {
            if ("S".Equals(strSetting))
            {
                txtLabel.Focus();
            }
            else if ("C".Equals(strSetting))
            {
                if (tranModel.TLabelIsVisiabled)
                {
                    if (tranModel.TLabelIsEnabled)
                    {
                        txtTlabel.Focus();
                    }
                    else if (tranModel.LabelIDIsEnabled)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            txtLabel.Focus();
                        });
                    }
                }
                else
                {
                    FocuseLabel();
                }
            }
        }

        /// <summary>
        /// In combine mode with isCSUpdLabel, keeps Qty equal to the sum of qtydrs plus CLQty after
        /// any edit in an entry wired to this handler.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isCSUpdLabel && "C".Equals(strSetting))
            {
                tranModel.Qty = qtydrs.Sum(a => a.Qty).ConvertTo(decimal.Zero) + CLQty;
            }
        }

        /// <summary>
        /// Takes tranModel.Qty out of the first locked entry and adds it as a new numbered part. It
        /// works only with isCSUpdLabel. IsBusy blocks a second click while this runs, and the
        /// finally block clears it even after the early returns and after any exception, which the
        /// empty catch swallows.
        /// </summary>
        private void BtnAddQty_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                if (isCSUpdLabel)
                {
                    var unEnables = qtydrs.Where(a => !a.IsEnable);
                    if (unEnables.Count() == 0)
                    {
                        SetMsg("未找到需要更改的标签", true);
                        return;
                    }
                    var sumqty = unEnables.Sum(a => a.Qty);
                    // The new part must be smaller than the locked quantity. For example, with 30
                    // locked, an input of 30 or more is rejected, while 12 leaves 18 locked and
                    // adds a part of 12. A zero input is not rejected here; Submit refuses entries
                    // of 0 or less.
                    if (tranModel.Qty.ConvertTo(0f) >= sumqty && tranModel.Qty > 0)
                    {
                        SetMsg($"数量不能超过{sumqty}", true);
                        return;
                    }


                    Label label = new Label();
                    // New parts are numbered 1, 2, 3 and so on by counting the enabled entries
                    // that already exist.
                    label.ID = (qtydrs.Where(a => a.IsEnable).Count() + 1).ToString();
                    label.Qty = tranModel.Qty.ConvertTo(0f);
                    unEnables.FirstOrDefault().Qty -= label.Qty;
                    label.IsEnable = true;
                    qtydrs.Add(label);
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
        /// Removes the part bound to the clicked button. With isCSUpdLabel, its quantity goes back
        /// to the first locked entry, and the remaining parts are renumbered so IDs stay
        /// consecutive. For example, removing part 2 of parts 1, 2 and 3 turns part 3 into part 2.
        /// </summary>
        private void BtnRemoveQty_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                if (sender is Button clk)
                {
                    if (clk.CommandParameter is Label label)
                    {
                        if (isCSUpdLabel)
                        {
                            var unEnables = qtydrs.Where(a => !a.IsEnable);
                            if (unEnables.Count() == 0)
                            {
                                SetMsg("未找到需要更改的标签", true);
                                return;
                            }
                            unEnables.FirstOrDefault().Qty += label.Qty;
                            qtydrs.Remove(label);
                            var index = 1;
                            foreach (Label item in qtydrs)
                            {
                                if (item.IsEnable)
                                {
                                    item.ID = index.ToString();
                                    index++;
                                }
                            }
                        }
                        else
                        {
                            qtydrs.Remove(label);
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
        /// Copies the target label into LabelID so that the shared ExecLabel path validates it like
        /// any other scan. ValidlableSucess then recognises it as the target because the target
        /// field is still active.
        /// </summary>
        private async void BTNTLabelID_Completed(object sender, EventArgs e)
        {
            tranModel.LabelID = tranModel.TLabel;
            await ExecLabel();
            Xamarin.Forms.Entry entry = sender as Entry;
            if (entry != null)
            {
                entry.Focus();
            }
        }

        /// <summary>
        /// Lets the user pick any enabled split mode from VW_Code. The choice goes through
        /// InitModel, and focus returns to the quantity field even when the popup yields no
        /// GridModel.
        /// </summary>
        private async void BtnChooseMode_Clicked(object sender, EventArgs e)
        {
            var sql = @"select Code S1 ,Name S2 ,IsDefault S3 from VW_Code where CodeGroup_Code='SplitMode' and IsEnable = 1";
            var showfield = new[] { "S1", "S2" };
            FrmGetList frmGetList = new FrmGetList(sql, "S1", showfield);
            frmGetList.OnSelected += (value) =>
            {
                if (value is GridModel info)
                {
                    InitModel(info.S1, info.S2);
                }
                FocuseQty();
            };
            await PopupNavigation.Instance.PushAsync(frmGetList);
        }

        /// <summary>
        /// Applies a split mode. Mode1 shows the per-box quantity entry and the double check box,
        /// checked by default. Every other mode shows the box-count entry instead. The comparison
        /// runs before the text is overwritten, so isChange is set only when the mode really
        /// changes.
        /// </summary>
        private void InitModel(string strModel, string strModelName)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (txtSplitModeName.Text != strModel)
                {
                    isChange = true;
                }
                LblSplitModeName.Text = strModelName;
                txtSplitModeName.Text = strModel;
                if (strModel == "Mode1")
                {
                    Stack_Input.IsVisible = true;
                    TxtInputNum.IsVisible = true;
                    Stack_IsDouble.IsVisible = true;
                    Stack_BoxCount.IsVisible = false;
                    TxtInputBoxCount.IsVisible = false;

                    txtIsDouble.IsChecked = true;
                }
                else
                {
                    Stack_Input.IsVisible = false;
                    TxtInputNum.IsVisible = false;
                    Stack_IsDouble.IsVisible = false;
                    Stack_BoxCount.IsVisible = true;
                    TxtInputBoxCount.IsVisible = true;

                    txtIsDouble.IsChecked = false;
                }
            });
        }

        /// <summary>
        /// Completing the quantity entry both marks a change and rebuilds and shows the parts list.
        /// </summary>
        private void TxtInputNum_Completed(object sender, EventArgs e)
        {
            GetIsChangeQty(sender);
            ValidShowView();
        }

        /// <summary>
        /// Typing a box count only marks the list stale. The list is rebuilt later through
        /// ValidShowView, which Submit calls while isChange is set.
        /// </summary>
        private void TxtInputBoxCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            GetIsChangeQty(sender);
        }

        /// <summary>
        /// Reloads the transaction rows and, when the list is empty or stale, rebuilds qtydrs from
        /// the chosen split mode, then shows submit and opens the list page. When the callback
        /// returns false, GetTranLabel returns false and no page opens. An existing, unchanged list
        /// is reused as it is.
        /// </summary>
        private async void ValidShowView()
        {
            await GetTranLabel((rtallQty) =>
            {
                decimal allQty = 0;
                if (isCSUpdLabel)
                {
                    // Only rows linked to a target label can be re-split in this mode. Without
                    // one, the method stops with a "label to change not found" message.
                    var query = rtallQty.Where(a => !string.IsNullOrWhiteSpace(a.Value<string>("TLabelID")));

                    if (query.Count() == 0)
                    {
                        SetMsg("未找到需要更改的标签", true);
                        return false;
                    }

                    // The quantity to split is the Qty of rows whose own label is the target
                    // label.
                    allQty = rtallQty.Where(a => a.Value<string>("Label_ID") == a.Value<string>("TLabelID")).Sum(a => a.Value<decimal>("Qty"));
                    // In this branch, as in the one below, a rebuild happens when the list is
                    // empty or when an input has changed.
                    if (qtydrs.Count == 0 || isChange)
                    {
                        isChange = false;
                        if (txtSplitModeName.Text == "Mode1")
                        {
                            if (!decimal.TryParse(TxtInputNum.Text, out decimal qty))
                            {
                                SetMsg("请输入正确的数字", true);
                                return false;
                            }
                            if (qty <= 0)
                            {
                                return false;
                            }
                            if (qty > allQty)
                            {
                                SetMsg($"数量不能超过{allQty}", true);
                                return false;
                            }
                            lastInputQty = qty;
                            // Mode1 keeps the original label as a locked entry with the remainder
                            // and adds one new part. For example, allQty 100 and an input of 30
                            // give a locked 70 carrying TLabelID and LabelCode, plus a new part
                            // "1" of 30.
                            var firstlbl = query.FirstOrDefault();
                            qtydrs.Clear();
                            Label label = new Label();
                            label.ID = firstlbl.Value<string>("TLabelID");
                            label.Remark = firstlbl.Value<string>("LabelCode");
                            label.Qty = (float)(allQty - qty);
                            label.IsEnable = false;
                            qtydrs.Add(label);

                            label = new Label();
                            label.Remark = "1";
                            label.Qty = qty.ConvertTo(0f);
                            label.IsEnable = true;
                            qtydrs.Add(label);
                        }
                        else if (txtSplitModeName.Text == "Mode2")
                        {
                            if (!decimal.TryParse(TxtInputBoxCount.Text, out decimal boxqty))
                            {
                                SetMsg("请输入正确的数字", true);
                                return false;
                            }
                            if (boxqty < 2)
                            {
                                SetMsg("拆分的箱数不能少于两箱", true);
                                return false;
                            }
                            lastInputQty = boxqty;
                            var firstlbl = query.FirstOrDefault();
                            qtydrs.Clear();
                            // Mode2 divides the total equally. The first part keeps the target
                            // label's ID, and every part stays locked.
                            var list = CalculateQuantity(allQty, Convert.ToInt32(boxqty));
                            if (list == null)
                            {
                                return false;
                            }

                            for (int i = 0; i < list.Length; i++)
                            {
                                Label label = new Label();
                                label.IsEnable = false;
                                if (i == 0)
                                {
                                    label.ID = firstlbl.Value<string>("TLabelID");
                                    label.Remark = firstlbl.Value<string>("LabelCode");
                                }
                                else
                                {
                                    label.Remark = i.ToString();
                                }
                                label.Qty = (float)list[i];
                                qtydrs.Add(label);
                                label.IsEnable = false;
                            }
                        }
                    }

                }
                else
                {
                    allQty = rtallQty.Sum(a => a.Value<decimal>("Qty"));
                    if (qtydrs.Count == 0 || isChange)
                    {
                        isChange = false;
                        if (txtSplitModeName.Text == "Mode1")
                        {
                            if (!decimal.TryParse(TxtInputNum.Text, out decimal qty))
                            {
                                SetMsg("请输入正确的数字", true);
                                return false;
                            }
                            if (qty <= 0)
                            {
                                return false;
                            }
                            if (qty > allQty)
                            {
                                SetMsg($"数量不能超过{allQty}", true);
                                return false;
                            }
                            lastInputQty = qty;
                            qtydrs.Clear();
                            // With the double box checked, exactly two parts result. For example,
                            // 100 with 30 entered gives 30 and 70. An input equal to the total
                            // gives a second part of 0, which Submit later rejects.
                            if (txtIsDouble.IsChecked)
                            {
                                Label label = new Label();
                                label.Remark = "1";
                                label.Qty = qty.ConvertTo(0f);
                                label.IsEnable = true;
                                qtydrs.Add(label);

                                label = new Label();
                                label.Remark = "2";
                                label.Qty = (allQty - qty).ConvertTo(0f);
                                label.IsEnable = true;
                                qtydrs.Add(label);
                            }
                            else
                            {
                                // Unchecked, the input is a per-box quantity. For example, 100 at
                                // 30 gives 30, 30, 30, 10.
                                var list = CalculateQuantityBySNP(allQty, Convert.ToDecimal(qty));
                                if (list == null)
                                {
                                    return false;
                                }

                                for (int i = 0; i < list.Length; i++)
                                {
                                    Label label = new Label();
                                    label.Remark = (i + 1).ToString();
                                    label.Qty = (float)list[i];
                                    label.IsEnable = true;
                                    qtydrs.Add(label);
                                }
                            }
                        }
                        else if (txtSplitModeName.Text == "Mode2")
                        {
                            if (!decimal.TryParse(TxtInputBoxCount.Text, out decimal boxqty))
                            {
                                SetMsg("请输入正确的数字", true);
                                return false;
                            }
                            if (boxqty < 2)
                            {
                                SetMsg("拆分的箱数不能少于两箱", true);
                                return false;
                            }
                            qtydrs.Clear();
                            // For example, 100 into 3 boxes gives 33, 33, 34. CalculateQuantity
                            // returns null when the boxes would hold less than one unit each, and
                            // the rebuild stops there.
                            var list = CalculateQuantity(allQty, Convert.ToInt32(boxqty));
                            if (list == null)
                            {
                                return false;
                            }

                            for (int i = 0; i < list.Length; i++)
                            {
                                Label label = new Label();
                                label.Remark = (i + 1).ToString();
                                label.Qty = (float)list[i];
                                label.IsEnable = true;
                                qtydrs.Add(label);
                            }
                        }
                    }
                }
                tranModel.SubmitIsVisiabled = true;
                ShowLabelView(qtydrs, allQty);
                return true;
            });
        }

        /// <summary>
        /// Marks the list stale when an enabled entry holds a positive number different from
        /// lastInputQty. Disabled entries, non-positive values and unchanged values leave isChange
        /// as it is, and this method never clears it.
        /// </summary>
        private void GetIsChangeQty(object sender)
        {
            Entry entry = sender as Entry;
            if (entry != null && entry.IsEnabled)
            {
                if (!decimal.TryParse(entry.Text, out decimal qty))
                {
                    SetMsg("请输入正确的数字", true);
                    return;
                }
                if (qty <= 0)
                {
                    return;
                }

                if (qty != lastInputQty)
                {
                    isChange = true;
                }
            }
        }

        /// <summary>
        /// Opens the parts list page for the given list and total. Focus returns to the quantity
        /// field when the page reports a selection.
        /// </summary>
        public async void ShowLabelView(ObservableCollection<Label> labels, decimal allQty)
        {
            FrmLabelListView frmLabel = new FrmLabelListView(labels, allQty);
            frmLabel.OnSelected += (value) =>
             {
                 if (value is ObservableCollection<Label> models)
                 {
                     labels = models;
                 }
                 FocuseQty();
             };
            await Navigation.PushAsync(frmLabel);
        }

        /// <summary>
        /// Messages go to tranModel.Msg, shown in red for errors and in black otherwise.
        /// </summary>
        public override void SetMsg(string msg, bool isError)
        {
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
        /// Creates the transaction header for the first scanned label through SP_TranMasterCreate.
        /// It returns true only when a number came back, and that number is stored in
        /// tranModel.Number.
        /// </summary>
        public async Task<bool> CreateTranMaster(string labelid)
        {
            // A move type is required first; without one the move-type message is shown.
            if (string.IsNullOrWhiteSpace(tranModel.MoveType_Code))
            {
                SetMsg(msgInvMove, true);
                return false;
            }
            var sql = "exec [dbo].[SP_TranMasterCreate] @FuncID,@LabelID,@MoveTypeCode,@UserCode";
            var param = new Dictionary<string, object>();
            param.Add("FuncID", CurrUserMenu.Func_ID.ConvertTo(""));
            param.Add("LabelID", labelid.ConvertTo(""));
            param.Add("MoveTypeCode", tranModel.MoveType_Code.ConvertTo(""));
            param.Add("UserCode", AppData.session.CurrentUser.Code.ConvertTo(""));
            try
            {
                var dr = await AppData.session.GetData(sql, param);
                // A single result table is an error row. Its Msg key is looked up and formatted
                // with the label ID and the returned Value.
                if (dr != null && dr.Count == 1 && dr.ContainsKey("Table"))
                {
                    var rows = dr["Table"] as JArray;
                    var states = rows[0].Value<int>("States");
                    var value = rows[0].Value<string>("Value");
                    var msg = rows[0].Value<string>("Msg");
                    SetMsg(string.Format(await AppData.session.GetMsg(msg), labelid, value), true);
                }
                else if (dr != null && dr.Count == 2 && dr.ContainsKey("Table1"))
                {
                    //单据赋值
                    var rows1 = dr["Table1"] as JArray;
                    var number = rows1[0].Value<string>("Value");
                    if (string.IsNullOrWhiteSpace(number))
                    {
                        SetMsg("创建单据出错", true);
                        return false;
                    }

                    tranModel.Number = number;
                    tranModel.SubmitIsVisiabled = true;
                    return true;
                }
                else
                {
                    SetMsg("创建单据出错", true);
                    tranModel.Number = "";
                }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            return false;
        }

        /// <summary>
        /// Scans a label into the current transaction, creating the transaction first if there is
        /// none. When that creation fails, ValidlableError refocuses the scan field. The incoming
        /// sql is replaced by a literal SP_LabelScanSplitMerge call. String values are quoted
        /// through EscapeLiteral, and booleans appear as True or False.
        /// </summary>
        public override async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo, bool isReLoc)
        {
            if (string.IsNullOrEmpty(tranModel.Number) || tranModel.Number.Trim().Length == 0)
            {
                if (!await CreateTranMaster(labelid))
                {
                    ValidlableError(labelid, "", "", "");
                    return;
                }
            }
            // An empty label ID does nothing beyond the master creation above.
            if (labelid.Length > 0)
            {
                // Cleared right before the call, so @Loc_Code is always sent empty from here.
                tranModel.ToLocation = "";
                sql = $@"
                exec [dbo].[SP_LabelScanSplitMerge]
	                 @Func_ID = '{EscapeLiteral(CurrUserMenu.Func_ID)}',
	                 @User_Code = '{EscapeLiteral(AppData.session.CurrentUser.Code)}',
	                 @TransHeader_Number = '{EscapeLiteral(tranModel.Number)}',
	                 @Site_Code = '{EscapeLiteral(tranModel.ToSite)}',
	                 @Loc_Code = '{EscapeLiteral(tranModel.ToLocation)}',
  	                 @Label_Code = '{EscapeLiteral(labelid)}',
 	                 @IsDelete = '{isDelete}',
	                 @IsCSUpdLabel = '{isCSUpdLabel}',
	                 @IsCTLabel = '{isCSLabel}',
	                 @IsCheckLot = '{isCheckLot}',
	                 @IsCheckLoc = '{isCheckLoc}'";
                await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo, isReLoc);
            }
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a T-SQL string literal. For
        /// example, a'b becomes a''b. Convert.ToString turns null into an empty string.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Loads the transaction's label rows for the current number and move type. The left joins
        /// add the print header quantity as TQty and the target print label as TLabelID/TLabelCode;
        /// these stay null when no print rows exist. The callback runs only when at least one row
        /// came back, and its result is returned; otherwise the method returns false.
        /// </summary>
        private async Task<bool> GetTranLabel(Func<JToken[], bool> sucess)
        {
            var sql = "select tl.Qty,tl.Label_ID,tl.LabelCode,P.Qty TQty,PL.Label_ID TLabelID,PL.LabelCode TLabelCode from VW_TransLabel tl left join VW_Print P on tl.Number = P.Number and tL.MoveType_ID = P.MoveType_ID left join VW_PrintLabel PL on P.ID=PL.Print_ID AND tl.Label_ID = PL.Label_ID where tl.number = @Number and tl.MoveTypeCode = @MoveTypeCode and  IsClose=0 AND IsCancel=0";
            var param = new Dictionary<string, object>();
            param.Add("Number", tranModel.Number.ConvertTo(""));
            param.Add("MoveTypeCode", tranModel.MoveType_Code.ConvertTo(""));
            var dr = await AppData.session.GetData(sql, param);
            if (dr == null || dr.Count == 0 || !dr.ContainsKey("Table"))
            {
                return false;
            }
            var rtall = dr["Table"].ToArray();
            if (rtall.Length == 0)
            {
                return false;
            }
            return sucess(rtall);
        }

        /// <summary>
        /// Cancels the current transaction through SP_LabelCancelSplitMerge; the incoming sql is
        /// replaced. The user confirms first, and only then is an empty number checked. A positive
        /// row count resets the screen for a new scan.
        /// </summary>
        public override async Task Cancel(string sql)
        {
            sql = "exec [dbo].[SP_LabelCancelSplitMerge] @FuncID,@Number,@MoveTypeCode,@UserCode";
            var param = new Dictionary<string, object>();
            param.Add("FuncID", CurrUserMenu.Func_ID.ConvertTo(""));
            param.Add("Number", tranModel.Number.ConvertTo(""));
            param.Add("MoveTypeCode", tranModel.MoveType_Code.ConvertTo(""));
            param.Add("UserCode", AppData.session.CurrentUser.Code.ConvertTo(""));
            if (!await DisplayAlert(msgInformation, msgWarningCancel, msgOK, msgNOK))
            {
                return;
            }

            if (string.IsNullOrEmpty(tranModel.Number))
            {
                return;
            }

            // Status is Canceled while the call runs and is set to Canceling afterwards, whether
            // the call succeeded, failed or threw.
            mstatus = TRMStatus.Canceled;
            await AppData.ShowWaitForm();
            try
            {
                int result = await AppData.session.DoSQL(sql, param);
                if (result > 0)
                {
                    SetBox();
                    SetMsg(msgCancelNbr, false);
                    Cleartext();
                    EnableLabel();
                    await AppData.CloseWaitForm();
                }
                else
                {
                    string errormsg = $"{msgError}{tranModel.Number}";
                    SetMsg(errormsg, true);
                    await AppData.CloseWaitForm();
                }
            }
            catch
            {
                await AppData.CloseWaitForm();
                mstatus = TRMStatus.Canceling;
            }
            mstatus = TRMStatus.Canceling;
        }

        /// <summary>
        /// Submits the transaction in a fixed order of checks. The order is: a number exists, no
        /// part is 0 or less, the list is not stale, and the status is InProcess or Reported. Then
        /// come the mode checks, the print-data batch, SP_LabelSubmitSplitMerge and printing. Each
        /// early return closes the wait form if it was opened.
        /// </summary>
        public override async Task Submit(string sql)
        {
            if (string.IsNullOrWhiteSpace(tranModel.Number))
            {
                mstatus = TRMStatus.Canceling;
                return;
            }
            if (qtydrs.Where(a => a.Qty <= 0).Count() > 0)
            {
                SetMsg("输入的数量不能存在小于0", true);
                return;
            }
            // A stale list is rebuilt and shown instead of submitted, so the user sees the new
            // parts before posting.
            if (isChange)
            {
                ValidShowView();
                return;
            }
            if (mstatus != TRMStatus.InProcess && mstatus != TRMStatus.Reported)
            {
                SetMsg($"单据已关闭，请创建新单据进行操作！", true);
                return;
            }
            await AppData.ShowWaitForm();
            if ("C".Equals(strSetting))
            {
                if (!isCSUpdLabel)
                {
                    // Plain combine needs at least two boxes. The list is then replaced by a
                    // single locked entry holding the combined total, which becomes the one new
                    // label.
                    if (tranModel.QtyBox <= 1)
                    {
                        await DisplayAlert("系统提醒", "当前操作至少需要扫描两箱后才能提交！", "继续扫描");
                        await AppData.CloseWaitForm();
                        return;
                    }
                    if (!await DisplayAlert("系统提醒", "确定要提交当前单据吗？", "确定提交", "返回"))
                    {
                        await AppData.CloseWaitForm();
                        return;
                    }
                    qtydrs.Clear();
                    Label label = new Label();
                    label.Remark = "1";
                    label.Qty = tranModel.Qty.ConvertTo(0f);
                    label.IsEnable = false;
                    qtydrs.Add(label);
                }
                else
                {
                    if (!await DisplayAlert("系统提醒", "确定要提交当前单据吗？", "确定提交", "返回"))
                    {
                        await AppData.CloseWaitForm();
                        return;
                    }
                }
            }
            else
            {
                // Split mode requires the parts to add up exactly to the transaction quantity.
                // With isCSUpdLabel, only the target label's rows count. For example, parts 30 and
                // 70 against a quantity of 100 pass.
                if (!await GetTranLabel((rtallQty) =>
                {
                    var sumqty = qtydrs.Sum(a => (decimal)a.Qty);
                    decimal qty = 0;
                    if (isCSUpdLabel)
                    {
                        var query = rtallQty.Where(a => a.Value<string>("Label_ID") == a.Value<string>("TLabelID"));

                        if (query.Count() == 0)
                        {
                            SetMsg("未找到需要更改的标签", true);
                            return false;
                        }

                        qty = query.Sum(a => a.Value<decimal>("Qty"));
                    }
                    else
                    {
                        qty = rtallQty.Sum(a => a.Value<decimal>("Qty"));
                    }
                    // The split parts must add up to the quantity on the transfer. Both sums are
                    // taken in decimal, so the comparison is exact in decimal terms.
                    if (sumqty != qty)
                    {
                        SetMsg($"数量不匹配{qty}", true);
                        return false;
                    }
                    return true;
                }))
                {
                    await AppData.CloseWaitForm();
                    return;
                }
            }
            var param = new Dictionary<string, object>();
            param.Add("Number", tranModel.Number.ConvertTo(""));
            param.Add("MoveTypeCode", tranModel.MoveType_Code.ConvertTo(""));
            // One batch returns the enabled printers as Table and the transaction's site and part
            // as Table1. Both are needed to go on.
            var str = "select PrinterType,Source from VW_Printer with(nolock) where IsEnable = 1;select Site_Code,PartCode from VW_TransDetail with(nolock) where Number = @Number and MoveTypeCode = @MoveTypeCode;";
            var printlist = await AppData.session.GetData(str, param);
            if (printlist != null && printlist.Count == 2 && printlist["Table"] != null && printlist["Table1"] != null)
            {
                try
                {
                    var SiteCode = string.Empty;
                    var PartCode = string.Empty;

                    var printrows1 = printlist["Table1"].ToArray();
                    if (printrows1.Length > 0)
                    {
                        SiteCode = printrows1.First().Value<string>("Site_Code");
                        PartCode = printrows1.First().Value<string>("PartCode");
                    }
                    else
                    {
                        SetMsg("未找到零件地点信息！", true);
                        await AppData.CloseWaitForm();
                        return;
                    }

                    // Both SQL variants below write UpdateUser, so the user code is added once
                    // here.
                    param.Add("UserCode", AppData.session.CurrentUser.Code.ConvertTo(""));
                    // Combine with isCSUpdLabel rewrites quantities in place. Each entry updates
                    // the TransLabel rows whose label code equals the entry's ID, and the print
                    // header and print labels get the new total. These statements are appended to
                    // the sql passed in.
                    if ("C".Equals(strSetting) && isCSUpdLabel)
                    {
                        var index = 0;
                        foreach (var item in qtydrs)
                        {
                            sql += $@"
                            UPDATE TransLabel
                            SET    Qty = @ItemQty{index}
                            WHERE  TransDetail_ID IN(SELECT ID
                                                     FROM   TransDetail WITH(nolock)
                                                     WHERE  TransHeader_ID IN(SELECT ID
                                                                              FROM   TransHeader WITH(nolock)
                                                                              WHERE  Number = @Number
                                                                                     AND MoveType_ID IN(SELECT ID
                                                                                                        FROM   MoveType
                                                                                                        WHERE  Code = @MoveTypeCode)))
                                   AND Label_ID IN(SELECT ID
                                                   FROM   vw_label
                                                   WHERE  Code = @ItemID{index});";
                            param.Add($"ItemQty{index}", item.Qty.ToString());
                            param.Add($"ItemID{index}", item.ID.ConvertTo(""));
                            index++;
                        }
                        param.Add("Qty", tranModel.Qty.ToString());
                        sql += @"
                        UPDATE [Print]
                        SET    Qty = @Qty
                        WHERE  Number = @Number
                               AND MoveType_ID IN(SELECT ID
                                                  FROM   MoveType
                                                  WHERE  Code = @MoveTypeCode);

                        UPDATE [PrintLabel]
                        SET    Qty = @Qty
                        WHERE  Print_ID IN(SELECT ID
                                           FROM   VW_Print
                                           WHERE  Number = @Number
                                                  AND MoveType_ID IN(SELECT ID
                                                                     FROM   MoveType
                                                                     WHERE  Code = @MoveTypeCode));";
                    }
                    else
                    {
                        // Every other case starts by deleting any print rows already written for
                        // this transaction, so a resubmit does not leave duplicates. A fresh print
                        // header and one print label per entry follow.
                        sql = @"
                        DELETE PrintLabel
                        WHERE  Print_ID IN (SELECT ID
                                           FROM   [Print] WITH(nolock)
                                           WHERE  Number = @Number
                                                  AND MoveType_ID IN (SELECT ID
                                                                      FROM   MoveType
                                                                      WHERE  Code = @MoveTypeCode));
                        DELETE [Print]
                        WHERE  Number = @Number
                               AND MoveType_ID IN (SELECT ID
                                                  FROM   MoveType
                                                  WHERE  Code = @MoveTypeCode);";
                        Guid printId = Guid.NewGuid();
                        param.Add("PrintID", printId.ToString());
                        param.Add("PartCode", PartCode.ConvertTo(""));
                        param.Add("Qty", tranModel.Qty.ToString());
                        // SNP is the per-box entry text converted with a 0 default.
                        param.Add("SNP", TxtInputNum.Text.ConvertTo(0).ToString());
                        sql += @"
                            INSERT INTO [Print]
                                        (ID,
                                         Number,
                                         MoveType_ID,
                                         Effdate,
                                         Part_ID,
                                         Qty,
                                         SNP,
                                         Lot,
                                         Ref,
                                         Remark,
                                         IsEnable,
                                         UpdateTime,
                                         UpdateUser)
                            VALUES      (@PrintID,
                                         @Number,
                                         (SELECT ID
                                          FROM   MoveType
                                          WHERE  Code = @MoveTypeCode),
                                         Getdate(),
                                         (SELECT ID
                                          FROM   Part
                                          WHERE  Code = @PartCode),
                                         @Qty,
                                         @SNP,
                                         '',
                                         '',
                                         '',
                                         1,
                                         Getdate(),
                                         @UserCode);";
                        var index = 0;
                        foreach (var item in qtydrs)
                        {
                            var labelid = string.Empty;
                            // Entries whose ID is not a GUID, such as newly numbered parts, are
                            // written with the empty GUID as Label_ID. The submit procedure then
                            // works from the print rows.
                            if (!(item.ID.IsGuid()))
                            {
                                labelid = Guid.Empty.ToString();
                            }
                            else
                            {
                                labelid = item.ID;
                            }
                            sql += $@"
                            INSERT INTO PrintLabel
                                        (ID,
                                         Print_ID,
                                         Label_ID,
                                         Qty,
                                         IsEnable,
                                         UpdateTime,
                                         UpdateUser,
                                         Remark)
                            VALUES     (Newid(),
                                        @PrintID,
                                        @LabelID{index},
                                        @ItemQty{index},
                                        1,
                                        Getdate(),
                                        @UserCode,
                                        @ItemRemark{index})";
                            param.Add($"LabelID{index}", labelid.ConvertTo(""));
                            param.Add($"ItemQty{index}", item.Qty.ToString());
                            param.Add($"ItemRemark{index}", item.Remark.ConvertTo(""));
                            index++;
                        }
                    }
                    param.Add("FuncID", CurrUserMenu.Func_ID.ConvertTo(""));
                    param.Add("CSUpdLabel", isCSUpdLabel.ToString());
                    // The procedure runs at the end of the same batch, so it sees the print rows
                    // just written.
                    sql += @"
                    exec [dbo].[SP_LabelSubmitSplitMerge]
	                     @Func_ID = @FuncID,
	                     @User_Code = @UserCode,
	                     @TransHeader_Number = @Number,
	                     @Site_Code = '',
	                     @Loc_Code = '',
	                     @Label_Code = '',
	                     @IsCSUpdLabel = @CSUpdLabel";
                    var dr = await AppData.session.GetData(sql, param);
                    // Success is recognised by three result tables. Table2 holds the labels to
                    // print, and Table1 is passed along with it.
                    if (dr != null && dr.Count == 3 && dr.ContainsKey("Table2"))
                    {
                        // Setting Canceling means a second Submit on this state fails the status
                        // check until the status changes again.
                        mstatus = TRMStatus.Canceling;
                        var rows = dr["Table2"].ToArray();
                        var rows1 = dr["Table1"].ToArray();
                        if (rows.Length > 0)
                        {
                            var printrows = printlist["Table"].ToArray();
                            SplitMergeViewModel.PrintLabel(this, printrows, rows, rows1, CurrUserMenu.Func_ID, tranModel.Number, tranModel.MoveType_Code, isCSUpdLabel, ReportID);
                            SetBox();

                            if (!isDebug)
                            {
                                SetMsg(msgSubmitNbr, false);
                            }
                            Cleartext();
                            EnableLabel();
                            await AppData.CloseWaitForm();
                        }
                        else
                        {
                            SetMsg("返回结果错误！无条码信息返回！", true);
                        }
                    }
                    else if (dr != null && dr.Count == 1)
                    {
                        // A single table is a procedure error, which SetDataMsg turns into the
                        // message shown.
                        SetMsg(await SetDataMsg(dr), true);
                    }
                    else
                    {
                        SetMsg("返回结果错误！", true);
                    }
                    await AppData.CloseWaitForm();
                }
                catch
                {
                    await AppData.CloseWaitForm();
                }
            }
            else
            {
                // Without printer data the user either gives up printing, which ends the submit,
                // or goes back. Nothing is written in either case.
                if (!await DisplayAlert("系统提醒", "未找到维护的打印机列表，是否放弃打印？", "放弃打印", "返回"))
                {
                    await AppData.CloseWaitForm();
                    return;
                }
                await AppData.CloseWaitForm();
            }
        }

        /// <summary>
        /// Splits allQty into n parts. The first n-1 parts get the quotient truncated to the
        /// total's own decimal places, and the last part gets the remainder, so the parts always
        /// add back to the total. For example, 10.5 into 4 has precision 1, quotient 2.625, parts
        /// 2.6, 2.6, 2.6 and 10.5 - 7.8 = 2.7.
        /// </summary>
        private decimal[] CalculateQuantity(decimal allQty, int n)
        {
            decimal allNumber;
            // A decimal keeps trailing zeros in its text, so "10.500" is trimmed to "10.5" to
            // count only significant places. Whole numbers skip trimming, which would turn "100"
            // into "1".
            if (allQty.ToString().Contains("."))
            {
                allNumber = Convert.ToDecimal(allQty.ToString().TrimEnd(new char[] { '0' }));
            }
            else
            {
                allNumber = allQty;
            }
            decimal[] result = new decimal[n];
            if (n <= 0)
            {
                return result;
            }
            var numStr = allNumber.ToString();
            int index = numStr.IndexOf('.');
            int precision = 0;
            if (index > 0)
            {
                precision = numStr.Length - numStr.IndexOf('.') - 1;
            }
            decimal quotient = allNumber / (decimal)n;
            // A whole-number total split into more boxes than units would produce parts below 1.
            // The method returns null with an input-error message.
            if (precision == 0 && quotient < 1.0M)
            {
                SetMsg("输入错误", true);
                return null;
            }

            var cumulativeSum = 0M;
            for (int i = 0; i < result.Length; i++)
            {
                // The parts before the last are all equal, so adding result[0] each time gives the
                // same running sum as adding result[i].
                if (i < result.Length - 1)
                {
                    result[i] = CutDecimalWithN(quotient, precision);
                    cumulativeSum += result[0];
                }
                else
                {
                    result[i] = allNumber - cumulativeSum;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills whole packs of snp and adds the leftover as a final part. For example, 100 with
        /// snp 30 gives 30, 30, 30 and 10, while 90 gives three parts of 30 and no leftover. A
        /// negative snp returns null.
        /// </summary>
        private decimal[] CalculateQuantityBySNP(decimal allQty, decimal snp)
        {
            var result = new List<decimal>();
            if (snp < 0)
            {
                return null;
            }
            // The number of full packs is the quotient truncated to a whole number, not rounded.
            var n = Convert.ToInt32(CutDecimalWithN(allQty / snp, 0));
            for (int i = 0; i < n; i++)
            {
                result.Add(snp);
            }
            if ((allQty - result.Sum()) > 0)
            {
                result.Add(allQty - result.Sum());
            }

            return result.ToArray();
        }

        /// <summary>
        /// 保留小数点后几位，不四舍五入
        /// </summary>
        public static decimal CutDecimalWithN(decimal d, int n)
        {
            // Works on the decimal's text. With no decimal point or too few digits, the value is
            // formatted with F{n}, which pads zeros: 5 with n=2 becomes 5.00. Otherwise the text
            // is cut after n digits: 2.625 with n=1 becomes 2.6, and 3.3333 with n=0 is cut at the
            // point to 3.
            var str = d.ToString();
            var i = str.IndexOf(".");
            if (i == -1 || str.Length < i + n + 1)
            {
                str = string.Format("{0:F" + n.ToString() + "}", d);
            }
            else
            {
                var plus = i;
                if (n != 0)
                {
                    plus = i + n + 1;
                }
                str = str.Substring(0, plus);
            }
            return decimal.Parse(str);
        }

        /// <summary>
        /// Picks a print type by priority: the user's PrintType setting first, then the function's
        /// setting. When the function setting exists but is empty text, the format header linked to
        /// the part is used. Any empty result or exception falls back to defaultPrintType.
        /// </summary>
        public async Task<PrintType> GetFrmPrintType(object frmTag, string SiteCode, string PartCode, PrintType defaultPrintType)
        {
            var objPrintType = await AppData.session.GetUserSetting("PrintType");
            if (string.IsNullOrWhiteSpace(objPrintType))
            {
                try
                {
                    var objFuncPrintType = await PluginLib.Utility.GetFrmFuncD(frmTag.ConvertTo(""), "PrintType");
                    if (objFuncPrintType != null && string.IsNullOrEmpty(objFuncPrintType.ToString()))
                    {
                        var param = new Dictionary<string, object>();
                        param.Add("SiteCode", SiteCode);
                        param.Add("PartCode", PartCode);
                        var ExecuteSql = @"select PrintType from VW_FormatHeader where ID in (select top 1 FormatHeader_ID from VW_FormatPart where PartCode=@PartCode)";
                        var rValue = await AppData.session.GetValue(ExecuteSql, param);
                        if (string.IsNullOrEmpty(rValue.ConvertTo(string.Empty)))
                        {
                            return defaultPrintType;
                        }
                        else
                        {
                            return rValue.ConvertTo<PrintType>(defaultPrintType);
                        }
                    }
                    return objFuncPrintType.ConvertTo<PrintType>(defaultPrintType);
                }
                catch (Exception)
                {
                    return defaultPrintType;
                }

            }
            return objPrintType.ConvertTo<PrintType>(defaultPrintType);
        }

        /// <summary>
        /// Clears the target label and puts the cursor back in its field for a rescan.
        /// </summary>
        private void BTNDeleteTLabel_Clicked(object sender, EventArgs e)
        {
            tranModel.TLabel = "";
            txtTlabel.Focus();
        }
        public override void BTNDeleteLabel_Clicked(object sender, EventArgs e)
        {
            tranModel.LabelID = "";
            txtLabel.Focus();
        }

        /// <summary>
        /// After the base class loads the transaction, shows a summary of the earliest-updated
        /// detail row. The summary covers part, name, quantity, unit, source location and lot, and
        /// the row's label code goes to ScanMsg.
        /// </summary>
        public override async Task<bool> LoadTRM(string number)
        {
            bool result = await base.LoadTRM(number);
            var strSql = @"
                SELECT TOP 1 t4.code as Part_Code,
                             t4.name as Part_Name,
                             t2.qty,
                             t4.um,
                             t5.code as Loc_Code,
                             t2.lot,
                             t6.code as Label_Code
                FROM   TransHeader t1
                       INNER JOIN TransDetail t2
                               ON t1.ID = t2.TransHeader_ID
                       INNER JOIN TransLabel t3
                               ON t2.ID = t3.TransDetail_ID
                       LEFT JOIN vw_part t4
                              ON t2.Part_ID = t4.id
                       LEFT JOIN loc t5
                              ON t2.fromloc_id = t5.id
                       LEFT JOIN label t6
                              ON t3.label_id = t6.id
                WHERE  t1.number = @Number
                ORDER  BY t2.updatetime";
            var param = new Dictionary<string, object>();
            param.Add("Number", tranModel.Number.ConvertTo(""));
            var dr = await AppData.session.GetData1(strSql, param);
            if (dr != null && dr.Length > 0)
            {
                var strPartCode = dr[0].Value<string>("Part_Code");
                var strPartName = dr[0].Value<string>("Part_Name");
                // The quantity is read as a float and converted to decimal, defaulting to 0.
                var qty = dr[0].Value<float>("qty").ConvertTo(0M);
                var strUM = dr[0]["um"].ConvertTo<string>();
                var lot = dr[0].Value<string>("lot");
                var locCode = dr[0].Value<string>("Loc_Code");
                tranModel.ScanMsg = dr[0].Value<string>("Label_Code");
                var msg = string.Format(msgScanLabelRet, strPartCode, strPartName, qty, strUM, locCode, lot);
                SetMsg(msg, false);
            }
            return result;
        }

        /// <summary>
        /// Switching between two parts and per-box packs changes how the list is built, so any
        /// toggle marks it stale.
        /// </summary>
        private void txtIsDouble_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            isChange = true;
        }
    }
}
