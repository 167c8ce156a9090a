/*
 * Runs a page for printing custom labels. On its first appearance it picks the user's default site
 * and loads the function's settings; the pickers and Completed handlers then fill the shared
 * Model. Print_Clicked validates those values, draws a new Number from the code rules and hands
 * off to PrintData. PrintData runs a stored procedure that creates the labels, reads the label
 * codes it returns and sends them to the chosen printer. Both viewModel and Model are shared by
 * every handler, so the Model field has to be set, which only the UserMenu constructor does.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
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
    /// <summary>
    /// 自定义标签打印
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCustomLabelPrint_PD : ContentPage
    {
       /// <summary>
       /// Holds the settings that Loaddata reads and serves as the binding context for the XAML.
       /// </summary>
       private LabelPrintViewModel viewModel;
        /// <summary>
        /// Refers to the same object as viewModel.Model, so edits made here reach the bindings. It
        /// is assigned only in the UserMenu constructor.
        /// </summary>
        private LabelPrintDetail Model;//主对象Model

        /// <summary>
        /// Supplies Func_ID, which keys the settings and the label procedure, and CodeRules_ID,
        /// which Print_Clicked uses to draw the Number.
        /// </summary>
        private UserMenu CurrUserMenu;

        /// <summary>
        /// Raised with true after the first load finishes, so a host can wait for the settings
        /// before it acts.
        /// </summary>
        public delegate void OnEventHandler(bool loaded);
        public event OnEventHandler OnLoaded;
        /// <summary>
        /// Makes the site lookup and settings load run on the first OnAppearing only, not each time
        /// the page comes back into view.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// 标签常量
        /// </summary>
        public const string LabelIDTitle = "标签";

        /// <summary>
        /// Builds a view model but leaves CurrUserMenu and Model unset, so the handlers that read
        /// them have nothing to work on.
        /// </summary>
        public FrmCustomLabelPrint_PD()
        {
            InitializeComponent();

            viewModel = new LabelPrintViewModel();
            this.BindingContext = viewModel;
        }

        public FrmCustomLabelPrint_PD(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;//保存UserMenu

            InitializeComponent();

            viewModel = new LabelPrintViewModel();
            // Aliases the view model's Model before binding, so later handler writes reach the UI.
            this.Model = viewModel.Model;

            this.BindingContext = viewModel;

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // Sets Site_ID and Site_Code before anything else, because the location and part
                // pickers filter on Model.Site_ID.
                await SetDefaultSite();
                // ContinueWith with no options runs whether Loaddata succeeds or faults, so
                // OnLoaded(true) fires either way.
                await Loaddata(CurrUserMenu).ContinueWith(a =>
                {
                    OnLoaded?.Invoke(true);
                });
            }
        }



        /// <summary>
        /// 加载参数
        /// </summary>
        public async Task Loaddata(UserMenu userMenu)
        {
            // Each row of the returned Table pairs a FuncType key with a Value. Keys outside the
            // switch are ignored, and a repeated key keeps the last value.
            var setdata = await PluginLib.Utility.GetFrmAllSetting(userMenu.Func_ID);
            if (setdata != null && setdata.Count > 0)
            {
                foreach (var item in PluginLib.Utility.ToArray(setdata["Table"]))
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = item.Value<string>("Value");
                            break;
                        case "FormatCode":
                            viewModel.formatCode = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                        case "DataSource":
                            viewModel.strPartDataSource = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                        case "ReportID":
                            viewModel.ReportID = ConvertHelper.ConvertTo<string>(item["Value"], "");//标签打印
                            break;
                    }
                }
            }
            else
            {
                // On an empty or null result it shows the message but goes on to set the date
                // defaults below.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }

            var server = await AppData.session.GetServerTime();
            // EffDate and Lot both come from server time, so devices with wrong clocks still
            // agree. Lot is the server date formatted as yyyyMMdd, and a part selection later
            // replaces it.
            Model.EffDate = ConvertHelper.ConvertTo<DateTime>(server);
            Model.Lot = ConvertHelper.ConvertToString(server, "yyyyMMdd");
            Model.Ref = "";
            Model.Supplier_Code = "";
            Model.ScanMsg = "";
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Clears the quantities and identifiers but leaves the site and the supplier fields as
            // they are. EffDate and Lot go back to the server-date defaults that Loaddata sets.
            Model.Number = "";
            Model.LocCode = "";
            Model.Part_Code = "";
            Model.SNP = 0;
            Model.PrintQty = 0;
            Model.BoxQty = 0;
            var server = await AppData.session.GetServerTime();
            Model.EffDate = ConvertHelper.ConvertTo<DateTime>(server);
            Model.Lot = ConvertHelper.ConvertToString(server, "yyyyMMdd");
            Model.Ref = "";
            viewModel.SetMsg("", false);
        }


        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Moves focus to an Entry as soon as it becomes enabled, so the user can type into it
            // without tapping it first.
            if (e.PropertyName == "IsEnabled")
            {
                var entry = sender as Entry;
                if (entry != null && entry.IsEnabled)
                {
                    entry.Focus();
                }
            }
        }

        public async void BtnSite_Clicked(object sender, EventArgs e)
        {

            // Values are inlined through SqlLiteral, which quotes them and doubles embedded
            // apostrophes. The query lists only the sites this user may use in the current company
            // and domain.
            string strSql = "select Site_Code S1,Site_Name S2,Site_ID S3, IsDefault S4 from VW_UserSite where User_ID = " + SqlLiteral(AppData.session.CurrentUser.ID) + " " +
                                "and Company_Code = " + SqlLiteral(AppData.session.CurrentUser.Company_Code) + " and Domain_Code = " + SqlLiteral(AppData.Domain) + " and IsEnable = 1";

            // S1 and S2 are the columns shown, and S2 desc is passed as the list ordering.
            FrmGetList f = new FrmGetList(strSql, "S2 desc", new string[] { "S1", "S2" });

            f.OnSelected += new FrmGetList.OnEventHandler(obj =>
            {
                GridModel t = obj as GridModel;
                if (t != null)
                {
                    // Site_ID comes from column S3 and Site_Code from S1, so both stay in step
                    // with a single pick.
                    Model.Site_ID = t.S3;
                    Model.Site_Code = t.S1;
                }

            });


            await PopupNavigation.Instance.PushAsync(f);


        }

        public async void BtnLocation_Clicked(object sender, EventArgs e)
        {
            // Offers only locations whose code contains PDPY within the currently selected site.
            // If Model.Site_ID is null, Convert.ToString yields an empty string and the filter
            // compares against ''.
            string strSql = "select l.Code S1,l.Name S2  from VW_loc l left join WH wh on l.WH_ID = wh.ID where l.Code like '%PDPY%' and  l.Site_ID=" + SqlLiteral(Model.Site_ID);
            FrmGetList f = new FrmGetList(strSql, "S1", new string[] { "S1", "S2" });

            f.OnSelected += new FrmGetList.OnEventHandler(obj =>
            {
                GridModel t = obj as GridModel;
                if (t != null)
                {
                    Model.LocCode = t.S1;
                }

            });
            await PopupNavigation.Instance.PushAsync(f);
        }

        async void BtnPart_Code_Clicked(object sender, EventArgs e)
        {
            // S3 carries the part's standard pack (SNP), and S4 is the database function
            // FN_GetMaxLot evaluated for that site and part.
            string strSql = "select Part_Code S1,Part_Name S2,SNP S3,[dbo].[FN_GetMaxLot](Site_ID,Part_ID) S4 from VW_PartSite where Site_ID=" + SqlLiteral(Model.Site_ID);
            FrmGetList f = new FrmGetList(strSql, "S2", new string[] { "S1", "S2" });
            f.OnSelected += new FrmGetList.OnEventHandler(obj =>
            {
                GridModel t = obj as GridModel;
                if (t != null)
                {
                    Model.Part_Code = t.S1;
                    // One standard pack becomes the default print quantity in one box. For
                    // example, with S3 = "50" both SNP and PrintQty become 50 and BoxQty becomes
                    // 1. A value that does not convert becomes 0.
                    Model.SNP = ConvertHelper.ConvertTo<int>(t.S3, 0);
                    Model.PrintQty = ConvertHelper.ConvertTo<int>(t.S3, 0);
                    Model.BoxQty = 1;
                    // Replaces the date-based default lot with the lot returned for this part.
                    Model.Lot = t.S4;
                }
            });
            await PopupNavigation.Instance.PushAsync(f);
        }


        async void BtnSupplier_Code_Clicked(object sender, EventArgs e)
        {
            // Lists suppliers of type '40' only, the same type that GetSupplierCode checks
            // against.
            string strSql = "select Partner_Code S1,Partner_Name S2 from VW_Supplier where SupplierType_Code='40'";
            FrmGetList f = new FrmGetList(strSql, "S2", new string[] { "S1", "S2" });
            f.OnSelected += new FrmGetList.OnEventHandler(obj =>
            {
                GridModel t = obj as GridModel;
                if (t != null)
                {
                    Model.Supplier_Code = t.S1;
                    Model.Supplier_Name = t.S2;
                }
            });
            await PopupNavigation.Instance.PushAsync(f);
        }

        async void TxtSupplier_Completed(object sender, EventArgs e)
        {
            await GetSupplierCode(Model.Supplier_Code);
        }


        void TxtLocCode_Completed(object sender, EventArgs e)
        {
        }


        async void TxtPartCode_Completed(object sender, EventArgs e)
        {
            // Looks up the typed part code through the view model, passing Func_ID along with it.
            await viewModel.GetPartCode(Model.Part_Code, CurrUserMenu.Func_ID);
        }
        private async Task GetSupplierCode(string strSupplierCode)
        {
            // The code is sent as a bound parameter and null becomes an empty string. When DoSQL
            // returns zero or less, a not-found message appears, but the typed code stays in
            // Model.
            var strSql = "select* from VW_Supplier where SupplierType_Code = '40' and code = @code";
            var param = new Dictionary<string, object>()
            {
                { "code", strSupplierCode ?? "" }
            };
            if (await AppData.session.DoSQL(strSql, param) <= 0)
            {
                await AppData.ShowMsg("NotSupplier", "未找到改供应商", true, 1500);
                return;
            }
        }

        void TextSNP_Completed(object sender, EventArgs e)
        {
            // A new standard pack resets the request to exactly one box of that pack.
            Model.PrintQty = Model.SNP;
            Model.BoxQty = 1;
        }

        void TextPrintQty_Completed(object sender, EventArgs e)
        {
            decimal PrintQty = Model.PrintQty;
            decimal SNP = Model.SNP;

            // An SNP of 0 is treated as 1, so the box count equals the print quantity rounded up.
            // A negative SNP fails the check below and leaves BoxQty unchanged.
            if (SNP == 0)
            {
                SNP = 1;
            }
            if (SNP > 0)
            {
                // Rounds PrintQty/SNP up. For example, 25 with SNP 10 leaves a remainder of 5, so
                // (25-5)/10 + 1 = 3 boxes, while 30 gives exactly 3.
                int i = (PrintQty % SNP) > 0 ? (ConvertHelper.ConvertTo<int>((PrintQty - (PrintQty % SNP)) / SNP) + 1) : ConvertHelper.ConvertTo<int>(PrintQty / SNP);
                Model.BoxQty = i;
            }
        }

        void TextBoxQty_Completed(object sender, EventArgs e)
        {
            decimal BoxQty = Model.BoxQty;
            decimal SNP = Model.SNP;

            // Recomputes the total from the box count. For example, 3 boxes with SNP 10 gives
            // PrintQty 30.
            Model.PrintQty = BoxQty * SNP;
        }


        /// <summary>
        /// 生成标签
        /// </summary>
        async void Print_Clicked(object sender, EventArgs e)
        {
            // Checks run in order (move type setting, lot, location, part), and the first one that
            // fails stops the print.
            if (string.IsNullOrWhiteSpace(viewModel.Functype))
            {
                viewModel.SetMsg(await AppData.session.GetMsg("MoveCode") + await AppData.session.GetMsg("NotNull"), true);
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Lot))
            {
                viewModel.SetMsg("批次序号"+ await AppData.session.GetMsg("NotNull"), true);
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.LocCode))
            {
                viewModel.SetMsg("储位"+ await AppData.session.GetMsg("NotNull"), true);
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Part_Code))
            {
                viewModel.SetMsg("物料"+ await AppData.session.GetMsg("NotNull"), true);
                return;
            }

            // Locations whose code contains VMI-PDPY need a supplier before a label can be made.
            string sqlLoc = "select count(*) from VW_Loc where code =@LocCode and code like '%VMI-PDPY%'";
            var locParam = new Dictionary<string, object>()
            {
                { "LocCode", Model.LocCode }
            };
            if (ConvertHelper.ConvertTo<int>(await AppData.session.GetValue(sqlLoc, locParam), 0) > 0)
            {
                if (string.IsNullOrWhiteSpace(Model.Supplier_Code))
                {
                    viewModel.SetMsg( await AppData.session.GetMsg("IsVMISupplierNotNull") , true);
                    return;
                }
            }

            // SNP and PrintQty are checked only after the VMI test, so an empty supplier is
            // reported before bad quantities.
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


            // Uses the page's own IsBusy as a guard against a second print starting while one
            // runs. Every exit path below must reset it and close the wait form.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            await AppData.ShowWaitForm();

          
            try
            {
                Dictionary<string, object> parameter = new Dictionary<string, object>()
                {
                    { "MoveTypeCode",viewModel.Functype},
                    { "CreateDate",DateTime.Now},
                    { "CreateUser",AppData.session.CurrentUser.Code}
                };

                // Draws the next Number from the menu's code rule, passing the move type, the
                // creation time and the user code as inputs. The procedure below uses this Number.
                Model.Number =  await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID, parameter);

            }
            catch (Exception exp)
            {
                viewModel.SetMsg(exp.Message, true);
                await AppData.CloseWaitForm();
                IsBusy = false;
                return;
            }
            // An empty Number means the code rule produced nothing, so printing stops here.
            if (string.IsNullOrEmpty(Model.Number))
            {
                viewModel.SetMsg("请检查发号规格设置", true);
                await AppData.CloseWaitForm();
                IsBusy = false;
                return;
            }

            // Resolves the print settings for production labels for this function, site and part
            // before PrintData asks PrintLabel for a printer.
            await PluginLib.PrintCommon.GetFrmPrintType(CurrUserMenu.Func_ID, Model.Site_Code, Model.Part_Code, PrintType.生产标签打印);

            // The continuation runs on the UI context and closes the wait form and clears IsBusy
            // whatever PrintData returns.
            await PrintData(this, Model.Site_Code, Model.Part_Code, Model.PrintQty, Model.SNP, Model.Lot,Model.Ref, Model.Supplier_Code).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        public async Task SetDefaultSite()
        {
            // Sorting by IsDefault desc puts the user's default site first, and only that first
            // row is used. With no rows the site stays unset.
            var sql = "select Site_ID,Site_Code from VW_UserSite where User_ID = @UserID and Domain_Code = @DomainCode and Company_Code = @CompanyCode and IsEnable = 1 order by IsDefault desc";
            var siteParam = new Dictionary<string, object>()
            {
                { "UserID", Convert.ToString(AppData.session.CurrentUser.ID) },
                { "DomainCode", Convert.ToString(AppData.Domain) },
                { "CompanyCode", Convert.ToString(AppData.session.CurrentUser.Company_Code) }
            };
            var val = await AppData.session.GetData(sql, siteParam);
            if (val != null && val["Table"] != null)
            {
                var jo = PluginLib.Utility.ToArray(val["Table"]);
                if (jo.Length > 0)
                {
                    Model.Site_ID = jo[0].Value<string>("Site_ID");
                    Model.Site_Code = jo[0].Value<string>("Site_Code");
                }
            }
        }

        /// <summary>
        /// Returns true whenever PrintCommon.PrintLabel completes without throwing, whatever the
        /// callback returned. It returns false only when an exception is caught.
        /// </summary>
        public async Task<bool> PrintData(
            ContentPage page,
            string SiteCode,
            string PartCode,
            decimal PrintQty,
            decimal SNP,
            string Lot,
            string Ref,
            string Supplier_Code)
        {
            try
            {
                JObject rt = null;
                // PrintLabel calls back with the chosen printer, format, copy count and report id.
                // The callback creates the labels and then prints them.
                await PrintCommon.PrintLabel(page, SiteCode, PartCode, CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty, reportid) =>
                {
                    string msg = "";
                    bool isError = true;

                    // PrintQty and SNP come from the arguments, while every other value is read
                    // from Model as it stands when the callback runs.
                    var param = new Dictionary<string, object>()
                    {
                        { "Func_ID", CurrUserMenu.Func_ID },
                        { "Number", Model.Number },
                        { "FuncType", viewModel.Functype },
                        { "Effdate",Model.EffDate },
                        { "Loc", ConvertHelper.ConvertTo<string>(Model.LocCode, "") },
                        { "PartCode", Model.Part_Code },
                        { "PrintQty", PrintQty },
                        { "SNP", SNP },
                        { "User", AppData.session.CurrentUser.Code },
                        { "Lot", Model.Lot },
                        { "Ref", Model.Ref },
                        { "SupplierCode", Model.Supplier_Code }

                    };
                    string sql = "exec [dbo].[SP_LabelCreate] @Func_ID,@Number,@FuncType,@Effdate,@Loc,@PartCode,@PrintQty,@SNP,@User,@Lot,@Ref,@SupplierCode";
                    rt = await AppData.session.GetData(sql, param);
                    // rt holds one property per result table. More than two tables, for example
                    // Table, Table1 and Table2 giving a Count of 3, means the labels were created
                    // and Table2 lists their codes.
                    if (rt != null && rt.Count > 2)
                    {
                        try
                        {
                            var objs = PluginLib.Utility.ToArray(rt["Table2"]);
                            string sql1 = "select * from VB_Label where Code in (";
                            // Builds an IN list of quoted codes. For example, codes A and B give
                            // in ('A','B').
                            sql1 += string.Join(",", objs.Select(a => SqlLiteral(a.Value<string>("Code"))));
                            sql1 += ")";
                            isError = false;
                            msg = "标签已生成，已发送至打印机";
                            // isError is false here, so the notice is shown as a success before
                            // printing starts.
                            await AppData.ShowMsg("系统提醒", msg, isError, 1500);
                            return await PrintCommon.StartPrintLabel(page, printerName, sql1, dtFromat, printQty, reportid);

                        }
                        catch
                        {
                            msg = "数据异常";
                            return false;
                        }
                    }
                    else
                    {
                        // With exactly two tables, Table1's first row carries a message code. With
                        // any other count the code is read from Table. GetMsg turns either code
                        // into display text.
                        if (rt != null && rt.Count == 2)
                        {
                            var row = PluginLib.Utility.ToArray(rt["Table1"]);
                            if (row.Length > 0)
                            {
                                string code = ConvertHelper.ConvertTo<string>(row.FirstOrDefault()["Msg"], "");
                                msg = await AppData.session.GetMsg(code);
                            }
                            else
                            {
                                msg = "数据异常";
                            }
                        }
                        else
                        {
                            var row = PluginLib.Utility.ToArray(rt["Table"]);
                            if (row.Length > 0)
                            {
                                string code = ConvertHelper.ConvertTo<string>(row.FirstOrDefault()["Msg"], "");

                                msg = await AppData.session.GetMsg(code);
                            }
                            else
                            {
                                msg = "数据异常";
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(msg))
                        {
                            await AppData.ShowMsg("系统提醒", msg, isError, 1500);
                        }
                        return false;
                    }
                });
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("系统提醒", ex.Message, true, 1500);
                // Logs under the name FrmOrderLabelDetail.PrintData, not this page's own name.
                await AppData.session.AppendLog("FrmOrderLabelDetail.PrintData", LogOPTTypeEnum.Error, ex.Message, ex.StackTrace, "");
                return false;
            }
            return true;
        }

        private static string SqlLiteral(object value)
        {
            // Converts the value to text, doubles every apostrophe and wraps the result in single
            // quotes. For example, A'B becomes 'A''B'. A null value gives ''.
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

    }

}
