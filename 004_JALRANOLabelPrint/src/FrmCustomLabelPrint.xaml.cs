/*
 * A label-printing page that walks the user through choosing a site, location and part, then
 * creates labels on the server and sends them to a printer. On first appearance it picks the
 * user's default site and loads the function's settings into the view model, then raises OnLoaded.
 * Lookup buttons open list pop-ups filled by SQL queries, and each choice writes back into the
 * shared LabelPrintDetail model that the form binds to. The quantity entries keep print quantity,
 * standard pack and box count in step with each other. Printing checks the input, draws a document
 * number, runs a stored procedure that creates the labels, then prints the returned label codes.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCustomLabelPrint : ContentPage
    {
        /// <summary>
        /// Bound as the page's BindingContext; it holds the settings read by Loaddata and the
        /// messages set through SetMsg.
        /// </summary>
        private LabelPrintViewModel viewModel = null;
        /// <summary>
        /// Raised with true once the first-appearance load has run.
        /// </summary>
        public event OnEventHandler OnLoaded;

        public delegate void OnEventHandler(bool loaded);
        /// <summary>
        /// Lets OnAppearing do the site and settings load only once, even though the page can
        /// appear many times.
        /// </summary>
        private Boolean isFirstLoad = true;
        /// <summary>
        /// Refers to the view model's Model, so every assignment here changes the data the form
        /// shows.
        /// </summary>
        private LabelPrintDetail Model;
        public FrmCustomLabelPrint()
        {
            InitializeComponent();
            this.viewModel = new LabelPrintViewModel();
            this.BindingContext = this.viewModel;
        }
        /// <summary>
        /// Provides Func_ID for settings, printing and logging, and CodeRules_ID for drawing
        /// document numbers.
        /// </summary>
        private JALRANO.Core.UserMenu CurrUserMenu;

        /// <summary>
        /// 标签
        /// </summary>
        public const string LabelIDTitle = "标签";

        /// <summary>
        /// Takes the menu entry the page was opened from; the rest of the page reads its IDs.
        /// </summary>
        public FrmCustomLabelPrint(JALRANO.Core.UserMenu userMenu)
        {
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            this.viewModel = new LabelPrintViewModel();
            // Keeps a reference to the view model's Model so that handlers and the page write into
            // one shared object.
            this.Model = viewModel.Model;
            this.BindingContext = this.viewModel;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the app-wide close flag to false while this page is shown.
            JALRANO.Core.AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // The default site is set first, so that Site_ID is ready before anything else
                // reads it.
                await this.SetDefaultSite();
                // The continuation runs once Loaddata's task has finished in any state and then
                // raises OnLoaded.
                await this.Loaddata(this.CurrUserMenu).ContinueWith(a =>
                {
                    this.OnLoaded?.Invoke(true);
                });
            }
        }
        public async Task Loaddata(Core.UserMenu userMenu)
        {
            // Reads the per-function settings as rows with FuncType and Value columns; FuncType
            // values not named below are ignored.
            JObject jo = await PluginLib.Utility.GetFrmAllSetting(userMenu.Func_ID);

            if (jo != null && jo.Count > 0)
            {
                foreach (JToken jt in PluginLib.Utility.ToArray(jo["Table"]))
                {
                    switch (jt["FuncType"].ToString())
                    {
                        case "MoveCode":
                            this.viewModel.Functype = jt.Value<string>("Value");
                            break;
                        case "FormatCode":
                            this.viewModel.formatCode = ConvertHelper.ConvertTo<string>(jt["Value"], "");
                            break;
                        case "DataSource":
                            this.viewModel.strPartDataSource = ConvertHelper.ConvertTo<string>(jt["Value"], "");
                            break;
                        case "ReportID":
                            this.viewModel.ReportID = ConvertHelper.ConvertTo<string>(jt["Value"], "");
                            break;
                        case "Setting":
                            this.viewModel.Setting = ConvertHelper.ConvertTo<string>(jt["Value"], "");
                            break;
                    }
                }
            }
            else
            {
                // If no settings come back, the message is shown but the date and lot defaults
                // below are still filled in.
                await Core.AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }

            // Server time, not device time, sets the effective date, and its yyyyMMdd form becomes
            // the default lot.
            DateTime now = await Core.AppData.session.GetServerTime();
            this.Model.EffDate = ConvertHelper.ConvertTo<DateTime>(now);
            this.Model.Lot = ConvertHelper.ConvertToString(now, "yyyyMMdd");
            this.Model.Ref = "";
            this.Model.ScanMsg = "";
        }

        /// <summary>
        /// Clears the entry fields and resets the date and lot in the same way as Loaddata, but
        /// leaves the chosen site as it is.
        /// </summary>
        public async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Model.Number = "";
            this.Model.LocCode = "";
            this.Model.Part_Code = "";
            this.Model.SNP = 0;
            this.Model.PrintQty = 0;
            this.Model.BoxQty = 0;
            DateTime now = await Core.AppData.session.GetServerTime();
            this.Model.EffDate = ConvertHelper.ConvertTo<DateTime>(now);
            this.Model.Lot = ConvertHelper.ConvertToString(now, "yyyyMMdd");
            this.Model.Ref = "";
            this.viewModel.SetMsg("", false);
        }

        /// <summary>
        /// Moves focus into an Entry as soon as it becomes enabled, so the user can type straight
        /// away.
        /// </summary>
        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                var entry = sender as Entry;
                if (entry?.IsEnabled ?? false)
                    entry.Focus();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; Convert.ToString turns null into an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        public async void BtnSite_Clicked(object sender, EventArgs e)
        {
            // Lists the enabled sites of the current user, company and domain; S3 carries Site_ID
            // and S1 the site code.
            string sql = $@"select Site_Code S1,Site_Name S2,Site_ID S3, IsDefault S4 from VW_UserSite where User_ID = '{SqlText(AppData.session.CurrentUser.ID)}' and Company_Code = '{SqlText(AppData.session.CurrentUser.Company_Code)}' and Domain_Code = '{SqlText(AppData.Domain)}' and IsEnable = 1";
            string[] headers = new string[] { "S1", "S2" };
            FrmGetList frm = new FrmGetList(sql, "S2 desc", headers);
            frm.OnSelected += (value) =>
            {
                // A selection that is not a GridModel leaves the model unchanged.
                GridModel Item = value as GridModel;
                if (Item != null)
                {
                    this.Model.Site_ID = Item.S3;
                    this.Model.Site_Code = Item.S1;
                }
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        public async void BtnLocation_Clicked(object sender, EventArgs e)
        {
            // Offers only the locations of the current Site_ID, so a site should be chosen first.
            string sql = @"select Code S1,[Name] S2 from VW_loc where Site_ID='" + SqlText(this.Model.Site_ID) + "'";
            string[] headers = new string[] { "S1", "S2" };
            FrmGetList frm = new FrmGetList(sql, "S1", headers);
            frm.OnSelected += (value) =>
            {
                GridModel Item = value as GridModel;
                if (Item != null)
                {
                    this.Model.LocCode = Item.S1;
                }
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        private async void BtnPart_Code_Clicked(object sender, EventArgs e)
        {
            // S3 is the part's standard pack (SNP) and S4 the lot returned by FN_GetMaxLot for
            // that site and part.
            string sql = @"select Part_Code S1,Part_Name S2,SNP S3,[dbo].[FN_GetMaxLot](Site_ID,Part_ID) S4 from VW_PartSite where Site_ID='" + SqlText(this.Model.Site_ID) + "'";
            string[] headers = new string[] { "S1", "S2" };
            FrmGetList frm = new FrmGetList(sql, "S2", headers);
            frm.OnSelected += (value) =>
            {
                GridModel Item = value as GridModel;
                if (Item != null)
                {
                    this.Model.Part_Code = Item.S1;
                    // If S3 will not convert to an integer, SNP falls back to 0.
                    this.Model.SNP = ConvertHelper.ConvertTo<Int32>(Item.S3, 0);
                    // The print quantity starts at one full pack, which is why BoxQty is set to 1.
                    this.Model.PrintQty = ConvertHelper.ConvertTo<Int32>(Item.S3, 0);
                    this.Model.BoxQty = 1;
                    this.Model.Lot = Item.S4;
                }
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        private void TxtLocCode_Completed(object sender, EventArgs e)
        {
        }

        private async void TxtPartCode_Completed(object sender, EventArgs e)
        {
            // Looks up the typed part code through the view model for this function.
            await viewModel.GetPartCode(this.Model.Part_Code, this.CurrUserMenu.Func_ID);
        }

        private void TextSNP_Completed(object sender, EventArgs e)
        {
            // A changed standard pack resets the quantities to exactly one box.
            this.Model.PrintQty = this.Model.SNP;
            this.Model.BoxQty = 1;
        }

        private void TextPrintQty_Completed(object sender, EventArgs e)
        {
            var PrintQty = this.Model.PrintQty;
            var SNP = this.Model.SNP;
            // An SNP of 0 is treated as 1, so the box count then equals the print quantity.
            if (SNP == 0)
                SNP = 1;

            if (SNP > 0)
            {
                // Rounds up to whole boxes: PrintQty 25 with SNP 10 gives 25 % 10 = 5, so (25 - 5)
                // / 10 + 1 = 3 boxes; with 20 it gives 2 exactly.
                int BoxQty = (PrintQty % SNP) > 0 ? ConvertHelper.ConvertTo<int>((PrintQty - (PrintQty % SNP)) / SNP) + 1 : ConvertHelper.ConvertTo<int>(PrintQty / SNP);
                this.Model.BoxQty = BoxQty;
            }
        }

        private void TextBoxQty_Completed(object sender, EventArgs e)
        {
            var BoxQty = this.Model.BoxQty;
            var SNP = this.Model.SNP;
            // Goes the other way and always gives full boxes, for example 3 boxes of 10 gives 30,
            // so 25 typed earlier turns into 30 here.
            this.Model.PrintQty = BoxQty * SNP;
        }

        private async void Print_Clicked(object sender, EventArgs e)
        {
            // Checks run in this order and stop at the first failure: move code from settings,
            // lot, part, standard pack, then print quantity.
            if (string.IsNullOrWhiteSpace(viewModel.Functype))
            {
                viewModel.SetMsg((await AppData.session.GetMsg("MoveCode")) + (await AppData.session.GetMsg("NotNull")), true);
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Lot))
            {
                viewModel.SetMsg("批次序号" + (await AppData.session.GetMsg("NotNull")), true);
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Part_Code))
            {
                viewModel.SetMsg("物料" + (await AppData.session.GetMsg("NotNull")), true);
                return;
            }
            if (Model.SNP <= 0)
            {
                await AppData.ShowMsg("系统提醒", "标准包装必须大于0", true, 1500);
                return;
            }
            if (Model.PrintQty <= 0)
            {
                await AppData.ShowMsg("系统提醒", "打印数量必须大于0", true, 1500);
                return;
            }
            // The busy check comes after validation, so a repeated tap during printing is ignored
            // but still validated first.
            if (this.IsBusy)
                return;
            this.IsBusy = true;

            await AppData.ShowWaitForm();

            try
            {
                // Values passed to the number generator along with the menu's code rule.
                Dictionary<string, object> order = new Dictionary<string, object>() {
                    { "MoveTypeCode",viewModel.Functype },
                    { "CreateDate",DateTime.Now },
                    { "CreateUser",AppData.session.CurrentUser.Code }
                };

                // A fresh document number is drawn for each print; the stored procedure receives
                // it as @Number.
                this.Model.Number = await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID, order);
            }
            catch (Exception ex)
            {
                // Each early return closes the wait form and clears IsBusy, because the final
                // continuation that would do so is never reached.
                viewModel.SetMsg(ex.Message, true);
                await AppData.CloseWaitForm();
                this.IsBusy = false;
                return;
            }
            if (string.IsNullOrEmpty(this.Model.Number))
            {
                viewModel.SetMsg("请检查发号规格设置", true);
                await AppData.CloseWaitForm();
                this.IsBusy = false;
                return;
            }


            // Sets up the print type for this function, site and part before printing starts.
            await PrintCommon.GetFrmPrintType(CurrUserMenu.Func_ID, this.Model.Site_Code, this.Model.Part_Code, PrintType.LaserPrint);

            // Closes the wait form and clears IsBusy on the UI context once PrintData's task is
            // complete.
            await PrintData(this, this.Model.Site_Code, this.Model.Part_Code, this.Model.PrintQty, this.Model.SNP, this.Model.Lot, this.Model.Ref).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async Task SetDefaultSite()
        {
            // Sorting by IsDefault descending puts the user's default site in the first row, which
            // is the row taken below.
            string sql = "select Site_ID,Site_Code from VW_UserSite where User_ID = '{0}' and Domain_Code = '{1}' and Company_Code = '{2}' and IsEnable = 1 order by IsDefault desc";
            sql = string.Format(sql, SqlText(AppData.session.CurrentUser.ID), SqlText(AppData.Domain), SqlText(AppData.session.CurrentUser.Company_Code));

            JObject jo = await AppData.session.GetData(sql, null);
            if (jo != null && jo["Table"] != null)
            {
                var ItemArray = PluginLib.Utility.ToArray(jo["Table"]);
                // With no rows the site stays as it was.
                if (ItemArray.Length > 0)
                {
                    this.Model.Site_ID = ItemArray[0].Value<string>("Site_ID");
                    this.Model.Site_Code = ItemArray[0].Value<string>("Site_Code");
                }
            }
        }

        /// <summary>
        /// 打印
        /// </summary>
        public async Task<bool> PrintData(ContentPage page, string SiteCode, string PartCode, decimal PrintQty, decimal SNP, string Lot, string Ref)
        {
            // Returns true once PrintCommon.PrintLabel completes without throwing, whatever the
            // callback returned; exceptions are shown and logged, and false is returned.
            try
            {
                JObject rt = null;
                // PrintCommon.PrintLabel supplies the printer name, format, print quantity and
                // report ID to this callback, which creates the labels and then starts the actual
                // print.
                await PrintCommon.PrintLabel(page, SiteCode, PartCode, CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty, reportid) =>
                {
                    string error = "";
                    bool isError = true;
                    // PrintQty and SNP come from the method's arguments, while the other values
                    // are read from Model at the time the callback runs.
                    Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"Func_ID", CurrUserMenu.Func_ID},
                        {"Number", Model.Number},
                        {"FuncType", viewModel.Functype},
                        {"Effdate", Model.EffDate},
                        {"Loc", ConvertHelper.ConvertTo<string>(Model.LocCode,"") },
                        {"PartCode", Model.Part_Code},
                        {"PrintQty", PrintQty},
                        {"SNP", SNP},
                        {"User", AppData.session.CurrentUser.Code},
                        {"Lot", Model.Lot},
                        {"Ref", Model.Ref},
                    };

                    string sqlLabel = "exec [dbo].[SP_LabelCreate] @Func_ID,@Number,@FuncType,@Effdate,@Loc,@PartCode,@PrintQty,@SNP,@User,@Lot,@Ref";
                    rt = await AppData.session.GetData(sqlLabel, param);

                    // The shape of the procedure's result decides the case: more than two tables
                    // means labels were created, with their codes in Table2.
                    if (rt != null && rt.Count > 2)
                    {
                        try
                        {
                            JToken[] jcRows = PluginLib.Utility.ToArray(rt["Table2"]);

                            // Builds an IN list of the new label codes, each quoted and escaped,
                            // for example ('A1','A2').
                            string sql1 = "select * from VB_Label where Code in (";
                            sql1 += string.Join(",", jcRows.Select(jt => "'" + SqlText(jt.Value<string>("Code")) + "'"));
                            sql1 += ")";

                            isError = false;
                            error = "标签已生成，已发送至打印机";
                            await JALRANO.Core.AppData.ShowMsg("系统提醒", error, isError, 1500);

                            // The callback's result is the result of StartPrintLabel only in this
                            // case.
                            return await PrintCommon.StartPrintLabel(page, printerName, sql1, dtFromat, printQty, reportid);
                        }
                        catch
                        {
                            // Any exception while reading the codes or printing ends here with a
                            // generic message and false.
                            error = "数据异常";
                            await AppData.ShowMsg("系统提醒", error);
                            return false;
                        }
                    }
                    else if (rt != null && rt.Count == 2)
                    {
                        JToken[] jcRows = PluginLib.Utility.ToArray(rt["Table1"]);
                        if (jcRows.Length > 0)
                        {
                            string key = ConvertHelper.ConvertTo<string>(jcRows.FirstOrDefault()["Msg"], "");

                            error = await AppData.session.GetMsg(key);
                        }
                        else
                        {
                            error = "数据异常";
                        }
                    }
                    else
                    {
                        // In any other case the message key is read from the first row of Table.
                        JToken[] jcRows = PluginLib.Utility.ToArray(rt["Table"]);
                        if (jcRows.Length > 0)
                        {
                            string key = ConvertHelper.ConvertTo<string>(jcRows.FirstOrDefault()["Msg"], "");

                            error = await AppData.session.GetMsg(key);
                        }
                        else
                        {
                            error = "数据异常";
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        await AppData.ShowMsg("系统提醒", error, isError, 1500);
                    }

                    // Every case except the one that printed returns false after showing its
                    // message.
                    return false;
                });


                return true;
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message, true, 1500);
                // Logs the message and stack trace under the tag string passed here.
                await AppData.session.AppendLog("FrmOrderLabelDetail.PrintData", LogOPTTypeEnum.Other, ex.Message, ex.StackTrace);
                return false;
            }
        }
    }
}
