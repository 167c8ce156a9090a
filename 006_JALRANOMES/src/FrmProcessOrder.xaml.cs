/*
 * Lets a user post a card against the current work date and shift at their workstation, or at
 * their production line when no workstation is set. OnAppearing runs LoadData once. LoadData reads
 * the menu's function settings and the server time, then runs a three-part query to fill the
 * ProcessOrder model bound to the page with a name, shift and status. A card code can come from
 * the scanner popup, the entry's Completed event or the confirm button. Each of these calls
 * LoadCard, which runs a stored procedure, shows its message, clears the card and calls LoadData
 * again. IsBusy is set before each load and cleared after it, so a second request made during a
 * load is ignored.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmProcessOrder : ContentPage
    {
        /// <summary>
        /// The one model shared by data binding and every method here; only the menu constructor
        /// creates it.
        /// </summary>
        ProcessOrder _model;

        /// <summary>
        /// Its FuncID selects the function settings in LoadData; when it is null, OnAppearing loads
        /// nothing.
        /// </summary>
        private UserMenu CurrUserMenu;

        /// <summary>
        /// 记录第一次加载窗体
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Creates no model and sets no binding context; CurrUserMenu stays null, so no data is
        /// ever loaded.
        /// </summary>
        public FrmProcessOrder()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The menu and model are set here, before OnAppearing can run, because LoadData reads
        /// both.
        /// </summary>
        public FrmProcessOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            _model = new ProcessOrder();
            BindingContext = _model;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                //不自动关窗，需要在openpage之后，这样才能允许自动关闭
                AppData.IsAllowClose = false;

                // The flag is cleared before the busy check, so later appearances never reload;
                // the data is refreshed only after a card action.
                if (isFirstLoad)
                {
                    isFirstLoad = false;

                    #region 绑定数据
                    // 如果正在加载返回
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;

                    // Copies the page title into the model so bound controls can show it.
                    _model.Title = Title;

                    // ContinueWith runs whether LoadData completes or throws, so IsBusy is cleared
                    // either way.
                    await LoadData().ContinueWith(_ =>
                    {
                        IsBusy = false;
                    });
                    #endregion
                }
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private async Task LoadData()
        {
            // The settings come back as a JSON object whose "Table" rows carry FuncType and Value
            // columns.
            var setmodel = await JALRANO.Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (setmodel != null && setmodel.Count > 0 && setmodel.ContainsKey("Table"))
            {
                foreach (var set in setmodel["Table"].ToArray())
                {
                    // If several rows have the type Setting, the last one read wins.
                    if (set["FuncType"].ToString() == "Setting")
                    {
                        _model.Setting = set.Value<string>("Value");
                    }
                }

                // The server time is the default work date; the ProcessDate of the latest status
                // row may replace it below.
                _model.WorkDate = await AppData.session.GetServerTime();
                _model.WorkStationCode = await AppData.session.GetUserSetting("WorkStation");
                JObject lineororder;
                // With no workstation setting, the production line code becomes Code and is used
                // as @Code in the queries.
                if (String.IsNullOrWhiteSpace(_model.WorkStationCode))
                {
                    _model.ProduceLineCode = await AppData.session.GetUserSetting("ProduceLine");
                    _model.Code = _model.ProduceLineCode;
                    var parameters = new Dictionary<string, object>
                    {
                        { "@Code", _model.ProduceLineCode ?? "" },
                        { "@SiteCode", await AppData.session.GetUserSetting("SiteCode") ?? "" }
                    };
                    // The three statements return Table (code and name), Table1 (the latest open
                    // or closed status) and Table2 (the site's current shift from
                    // FN_WMS_GetShiftCode).
                    lineororder = await AppData.session.GetData(@"select ProduceLineCode Code,ProduceLineName Name from MDC_ProduceLine where ProduceLineCode=@Code;select ShiftCode,ShiftName,ProcessOrderType,ProcessDate,(case when isnull(ProcessOrderType,'')='Open' then '已开班' else '未开班' end) ProcessOrderTypeName from VW_MES_ProduceLineStatus where ProduceLineCode=@Code;select ShiftCode,ShiftName from MDC_Shift where ShiftCode = dbo.FN_WMS_GetShiftCode(@SiteCode)", parameters);
                }
                else
                {
                    _model.Code = _model.WorkStationCode;

                    var parameters = new Dictionary<string, object>
                    {
                        { "@Code", _model.WorkStationCode },
                        { "@SiteCode", await AppData.session.GetUserSetting("SiteCode") ?? "" }
                    };
                    lineororder = await AppData.session.GetData(@"select WorkStationCode Code,WorkStationName Name from MDC_WorkStation where WorkStationCode=@Code;select ShiftCode,ShiftName,ProcessOrderType,ProcessDate,(case when isnull(ProcessOrderType,'')='Open' then '已开班' else '未开班' end) ProcessOrderTypeName from VW_MES_WorkStationStatus where WorkStationCode=@Code;select ShiftCode,ShiftName from MDC_Shift where ShiftCode = dbo.FN_WMS_GetShiftCode(@SiteCode)", parameters);
                }

                // All three result sets must be present. Otherwise the workstation code field is
                // replaced with the user ID and a message, so the page shows that text.
                if (lineororder != null && lineororder.Count == 3 && lineororder.ContainsKey("Table"))
                {
                    if (lineororder.ContainsKey("Table"))
                    {
                        var lines = lineororder["Table"].ToArray();
                        if (lines.Length > 0)
                        {
                            // The name from the first row goes into WorkStationName even when it
                            // is a production line name.
                            _model.WorkStationName = lines.FirstOrDefault().Value<string>("Name");
                        }
                    }

                    #region 获取最近工单
                    if (lineororder.ContainsKey("Table1") && lineororder["Table1"].Count() > 0)
                    {
                        var LastOrders = lineororder["Table1"].ToArray();
                        if (LastOrders.Length > 0)
                        {
                            JToken LastOrder = LastOrders.FirstOrDefault();
                            // A status row with a shift code supplies the shift, work date, order
                            // type and status text. A blank shift code falls back to the site's
                            // current shift from Table2.
                            if (Common.ConvertTo<string>(LastOrder.Value<string>("ShiftCode"), "").Length > 0)
                            {
                                _model.ShiftCode = LastOrder.Value<string>("ShiftCode");
                                _model.ShiftName = LastOrder.Value<string>("ShiftName");
                                _model.WorkDate = LastOrder.Value<DateTime>("ProcessDate");
                                _model.ProcessOrderType = LastOrder.Value<string>("ProcessOrderType");
                                _model.ProcessOrderTypeName = LastOrder.Value<string>("ProcessOrderTypeName");
                            }
                            else
                            {
                                var shifts = lineororder.ContainsKey("Table2") ? lineororder["Table2"].ToArray() : new JToken[0];
                                if (shifts.Length > 0)
                                {
                                    LastOrder = shifts.ToArray().FirstOrDefault();
                                    _model.ShiftCode = LastOrder.Value<string>("ShiftCode");
                                    _model.ShiftName = LastOrder.Value<string>("ShiftName");
                                }
                                else
                                {
                                    // With no shift found, empty strings are passed to the stored
                                    // procedure later as @ShiftCode.
                                    _model.ShiftCode = "";
                                    _model.ShiftName = "";
                                }
                            }
                        }
                    }
                    else
                    {
                        // No status row means the line or station has not opened a shift, so the
                        // default status text is set here and the shift comes from Table2.
                        _model.ProcessOrderTypeName = "未开班";
                        var shifts = lineororder.ContainsKey("Table2") ? lineororder["Table2"].ToArray() : new JToken[0];
                        if (shifts.Length > 0)
                        {
                            var LastOrder = shifts.ToArray().FirstOrDefault();
                            _model.ShiftCode = LastOrder.Value<string>("ShiftCode");
                            _model.ShiftName = LastOrder.Value<string>("ShiftName");
                        }
                        else
                        {
                            _model.ShiftCode = "";
                            _model.ShiftName = "";
                        }
                    }
                    #endregion
                }
                else
                {
                    _model.WorkStationCode = AppData.session.CurrentUser.UserID + " 未维护工位!";
                }

                // Makes sure the status text is never empty, for example when the status row had a
                // blank shift code and only the shift was filled.
                if (Common.ConvertTo<string>(_model.ProcessOrderTypeName, "") == "")
                {
                    _model.ProcessOrderTypeName = "未开班";
                }

            }
            else
            {
                // Missing settings leave the model as it was and only show a message.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
                return;
            }

        }


        /// <summary>
        /// IsBusy stays set while the popup is open and is cleared only by the scanned or cancelled
        /// callback.
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            // 如果正在加载返回
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            FrmScan frmScan = new FrmScan();
            frmScan.OnScaned += async result =>
            {
                // The scanned text is put into CardCode first, because LoadCard reads the card
                // from the model.
                _model.CardCode = result;
                await LoadCard().ContinueWith(_ =>
                {
                    IsBusy = false;
                }); ;
            };
            frmScan.OnCancel += result =>
            {
                IsBusy = false;
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan, true);
        }

        /// <summary>
        /// Fires when the card entry is completed and takes the same path as the confirm button.
        /// </summary>
        private async void CardCode_Completed(object sender, EventArgs e)
        {
            // 如果正在加载返回
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            await LoadCard().ContinueWith(_ =>
            {
                IsBusy = false;
            });
        }

        private async Task LoadCard()
        {
            // The stored procedure gets the setting, work date, shift, card code and user ID; null
            // strings are sent as empty strings.
            var script = "exec [dbo].[SP_MES_WorkOnOff] @Setting,@WorkDate,@ShiftCode,@CardCode,@UserID";
            var parameters = new Dictionary<string, object>
            {
                { "@Setting", _model.Setting ?? "" },
                { "@WorkDate", _model.WorkDate },
                { "@ShiftCode", _model.ShiftCode ?? "" },
                { "@CardCode", _model.CardCode ?? "" },
                { "@UserID", AppData.session.CurrentUser.UserID ?? "" }
            };

            var jb = await AppData.session.GetData(script, parameters);

            if (jb != null && jb.ContainsKey("Table"))
            {
                var rows = jb["Table"].ToArray();
                if (rows.Length > 0)
                {
                    var row = rows.FirstOrDefault();
                    // A RESULT of "0" and any other value show the same MSG text, but with a
                    // different third argument to ShowMsg.
                    if (row.Value<string>("RESULT") == "0")
                    {
                        await AppData.ShowMsg("系统提示", row.Value<string>("MSG"), false, 1500);
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提示", row.Value<string>("MSG"), true, 1500);
                    }
                    // The card is cleared and the data reloaded so the status shown matches the
                    // posting. If no result rows come back, nothing is shown and the card text
                    // stays.
                    _model.CardCode = "";
                    await LoadData();
                }
            }

        }

        /// <summary>
        /// Posts the card code currently typed in, the same way as CardCode_Completed.
        /// </summary>
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // 如果正在加载返回
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            await LoadCard().ContinueWith(_ =>
            {
                IsBusy = false;
            });
        }
    }
}
