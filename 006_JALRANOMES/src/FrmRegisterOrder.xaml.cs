/*
 * Runs a page that registers card codes against a work ticket at the user's workstation. On first
 * appearance it reads the menu's function settings, splits the Setting value into register type,
 * status and card prefix rule, loads the user's line, workstation and server time, then fills in
 * the single started ticket for that workstation. The user picks or scans a ticket, then scans or
 * confirms a card code: LoadCard checks the prefix, ScanValue runs the register procedure and, on
 * success, BindDataState reloads the register list. Every handler shares the page's IsBusy flag to
 * block overlapping work and clears it in a continuation once the async step ends.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using JALRANO.Utility;
using JALRANO.Core.Popup.Services;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRegisterOrder : ContentPage
    {
        #region private
        private RegisterOrder processOrder; //界面实体类
        private UserMenu CurrUserMenu;
        private bool isFirstLoad = true;

        /// <summary>
        /// SQL 字符串常量转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion

        /// <summary>
        /// With this constructor CurrUserMenu and processOrder stay null, so OnAppearing loads
        /// nothing.
        /// </summary>
        public FrmRegisterOrder()
        {
            InitializeComponent();
        }

        #region 初始化
        public FrmRegisterOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            processOrder = new RegisterOrder();
            // The RegisterOrder instance is the binding source for the page and the shared state
            // that every handler below reads and writes.
            BindingContext = processOrder;
        } 
        #endregion

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Data loads only on the first appearance; later appearances keep the current
                // state.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    processOrder.Title = this.Title;
                    // The continuation clears IsBusy whether LoadData completes or faults.
                    await LoadData().ContinueWith(a => { IsBusy = false; });
                }

            }
        }

        /// <summary>
        /// 绑定窗体相关数据
        /// </summary>
        async Task LoadData()
        {
            //读取界面所有功能配置数据（包含已保存的）
            JObject rst = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            // Nothing is set up unless the result carries a Table; the scatter-order load also
            // depends on this.
            if (rst != null && rst.Count > 0 && rst.ContainsKey("Table"))
            {
                foreach (var item in rst["Table"].ToArray())
                {
                    // If several Setting rows exist, the last one read wins.
                    if (item["FuncType"].ToString() == "Setting")
                        processOrder.Setting = item.Value<string>("Value");
                }

                string[] list = processOrder.Setting.Split(',');
                // Expects exactly three comma-separated parts, e.g. "A,On,E" gives type A, status
                // On, rule E; any other count blanks all three, and an empty rule makes LoadCard
                // accept any card code as is.
                if (list.Length == 3)
                {
                    processOrder.RegisterType = list[0];
                    processOrder.RegisterStatus = list[1];
                    processOrder.RegisterRule = list[2];
                }
                else
                {
                    processOrder.RegisterType = "";
                    processOrder.RegisterStatus = "";
                    processOrder.RegisterRule = "";
                }

                processOrder.ProduceLineCode = await AppData.session.GetUserSetting("ProduceLine");
                processOrder.WorkStationCode = await AppData.session.GetUserSetting("WorkStation");
                processOrder.CreateDate = await AppData.session.GetServerTime();

                //绑定开工工票
                await LoadStartScatterOrder();
            }
        }
        //绑定开工工票
        async Task LoadStartScatterOrder()
        {
            // One batch returns two tables, Table for the started ticket and Table1 for the
            // workstation name; {0} fills both workstation filters.
            string sSql = @"select wss.ScatterOrderNumber Number,wss.ScatterOrderID ID,so.ProcessStep,so.ProcessStepCode,so.ProcessStepName,so.ProcessType,so.ProcessTypeName from VW_MES_WorkStationStatus wss
inner join VW_MES_ScatterOrder so on wss.ScatterOrderID=so.ID where wss.ScatterOrderStatus='Start' and wss.WorkStationCode='{0}';
select WorkStationName from MDC_WorkStation with(nolock) where WorkStationCode = '{0}'";
            sSql = string.Format(sSql, SqlText(processOrder.WorkStationCode));

            JObject rst = await AppData.session.GetData(sSql, null);
            // Requires exactly two tables; otherwise neither ticket nor workstation name is set.
            if (rst != null && rst.ContainsKey("Table") && rst.Count == 2)
            {
                var rows = rst["Table"].ToArray();
                // The ticket is filled only when exactly one ticket is started at the workstation;
                // with none or several the user must pick or scan one.
                if (rows.Length == 1)
                {
                    JToken dr = rows.FirstOrDefault();

                    processOrder.ScatterOrderNumber = dr.Value<string>("Number");
                    // Display text joins step code, step name and process type name with spaces,
                    // matching the format LoadScatter uses.
                    processOrder.ProcessStepName = dr.Value<string>("ProcessStep") + " " + dr.Value<string>("ProcessStepName") + " "
                       + dr.Value<string>("ProcessTypeName");

                }

                var rows1 = rst["Table1"].ToArray();
                if (rows1.Length > 0)
                {
                    JToken dr = rows1.FirstOrDefault();
                    processOrder.WorkStationName = dr.Value<string>("WorkStationName");

                }
            }
        }

        /// <summary>
        /// 读卡器扫描功能
        /// </summary>
        async void Scan_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            //获取扫描系统上面扫描枪的输入值
            FrmScan frmScan = new FrmScan();
            // IsBusy stays set until LoadCard finishes after a scan or the scan is cancelled.
            frmScan.OnScaned += async (result) =>
            {
                processOrder.CardCode = result;

                await LoadCard().ContinueWith(a => { IsBusy = false; });
            };
            frmScan.OnCancel += (result) =>
            {
                IsBusy = false;
            };
            await PopupNavigation.Instance.PushAsync(frmScan);
        }

        /// <summary>
        /// 列表下拉刷新
        /// </summary>

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // The list is reloaded from the register view, and the spinner is stopped even if
                // the reload faults.
                await BindDataState().ContinueWith(a =>
                {
                    //因为这个方法在非主线程加载的，Refreshing必须在主线程才有效，否则就是转圈不停
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                    IsBusy = false;
                });
            }

        }
        async void ScatterOrder_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // LoadScatter returns as soon as the picker is pushed, so IsBusy clears before the
            // user chooses a ticket.
            await LoadScatter().ContinueWith(a => { IsBusy = false; });
        }

        async void ScatterOrderScan_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            //获取扫描系统上面扫描枪的输入值
            FrmScan frmScan = new FrmScan();
            // The scanned text is taken as the ticket number without a lookup, so ProcessStepName
            // keeps its earlier value.
            frmScan.OnScaned += (result) =>
            {
                processOrder.ScatterOrderNumber = result;
                IsBusy = false;
            };
            frmScan.OnCancel += (result) =>
            {
                IsBusy = false;
            };
            await PopupNavigation.Instance.PushAsync(frmScan);
        }

        #region 事件
        /// <summary>
        /// 绑定工票
        /// </summary>
        async Task LoadScatter()
        {
            string workStationCode = processOrder.WorkStationCode;
            // Lists tickets in an open status whose ProcessType is one of the workstation's
            // comma-separated process types (split by FN_WMS_SplitString and left-trimmed),
            // limited to the user's site.
            string siteCode = await AppData.session.GetUserSetting("SiteCode");
            //弹出界面让用户选择工票
            string sql = "select Number S1,PartName S2,ProcessStep S3,ProcessStepName S4,ProcessTypeName S5 from VW_MES_ScatterOrder with(nolock)" +
                " where ScatterOrderStatus in ('Release','Register','Start','Pause','Stop') and IsDelete=0 " +
                "and ProcessType in (select ltrim(Val) from dbo.FN_WMS_SplitString(" +
                "( select top 1 ProcessType from MDC_WorkStation where WorkStationCode='" + SqlText(workStationCode) + "'),','))" +
                " and SiteCode='" + SqlText(siteCode) + "'";
            var orderbys = new string[] { "S1", "S3" };
            // Columns are aliased S1 to S5 to fit GridModel; S1 (ticket number) and S3 (step) are
            // passed as the ordering columns.
            var frmGetList = new FrmGetList(sql, "S1", orderbys);
            frmGetList.OnSelected += (value) =>
            {
                // Only a GridModel selection updates the ticket; anything else is ignored.
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    processOrder.ScatterOrderNumber = gm.S1;
                    processOrder.ProcessStepName = gm.S3 + " " + gm.S4 + " " + gm.S5;
                }
            };

            await PopupNavigation.Instance.PushAsync(frmGetList);


        }

        //读卡器卡号作为编码扫描处理
        async Task LoadCard()
        {
            if (string.IsNullOrWhiteSpace(processOrder.CardCode))
            {
                await AppData.ShowMsg("系统提示", "员工卡号不能为空！", true, 1500);
                return;
            }

            // Card codes must start with RegisterRule, which is stripped before ScanValue, e.g.
            // rule "E" and card "E1234" send "1234".
            if (processOrder.CardCode.StartsWith(processOrder.RegisterRule))
            {
                // An empty rule matches every code, so the whole code is sent unchanged.
                if (string.IsNullOrWhiteSpace(processOrder.RegisterRule))
                {
                    await ScanValue(processOrder.CardCode);
                }
                else
                {
                    await ScanValue(processOrder.CardCode.Substring(processOrder.RegisterRule.Length));
                }

            }
            else
            {
                // A code without the prefix is cleared and the expected form is shown.
                processOrder.CardCode = "";
                await AppData.ShowMsg("系统提示", "代码规则为：" + processOrder.RegisterRule + "+代码！", true, 1500);
            }


        }

        /// <summary>
        /// 扫描调用处理
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        async Task<bool> ScanValue(string v)
        {

            // The card field is cleared before the call so the next scan starts empty.
            processOrder.CardCode = "";

            string msg = "";
            bool isError = true;
            // Passes ticket, stripped card code, register type, register status, workstation and
            // user ID to SP_MES_RegisterScan.
            string sSql = string.Format("exec [dbo].[SP_MES_RegisterScan] '{0}','{1}','{2}','{3}','{4}','{5}'", SqlText(processOrder.ScatterOrderNumber), SqlText(v), SqlText(processOrder.RegisterType), SqlText(processOrder.RegisterStatus), SqlText(processOrder.WorkStationCode), AppData.session.CurrentUser.UserID);
            JObject rst = await AppData.session.GetData(sSql, null);
            // The table count tells the outcome: no Table is a fetch error, one table is a
            // rejection, two tables is a success.
            if (rst == null || !rst.ContainsKey("Table"))
            {
                msg = "数据执行获取异常";
            }
            else if (rst.Count == 1)
            {
                var rows = rst["Table"].ToArray();
                if (rows.Length > 0)
                {
                    int stat = rows.FirstOrDefault().Value<int>("States");
                    string val = rows.FirstOrDefault().Value<string>("Value");
                    string Msg = rows.FirstOrDefault().Value<string>("Msg");
                    // The Msg column is a message key; its text is a format template filled with
                    // {0} code, {1} Value, {2} register type and {3} States.
                    msg = string.Format(await AppData.session.GetMsg(Msg), v, val, processOrder.RegisterType, stat);
                }

                isError = true;
            }
            else if (rst.Count == 2)
            {
                var rows = rst["Table"].ToArray();
                if (rows.Length > 0)
                {
                    // Success needs at least one row in the first table; two tables with no rows
                    // leave msg empty and isError true.
                    isError = false;
                    var dr = rows.FirstOrDefault();
                    msg = string.Format(await AppData.session.GetMsg("ScanLabelDisplay"), v, processOrder.RegisterType, dr.Value<string>("ResourceCode"), processOrder.RegisterStatus, dr.Value<string>("RegisterName"));
                    await BindDataState();//显示登记员工信息
                }


            }
            await AppData.ShowMsg("系统提示", msg, isError, 1500);
            // Returns true only on the success branch.
            return !isError;//返回执行成功
        }

        /// <summary>
        /// 绑定员工登记状态
        /// </summary>
        async Task BindDataState()
        {
            // Lists enabled, undeleted registrations at this workstation with the configured type
            // and status.
            string sSql = string.Format(@"select RegisterCode,RegisterName,WorkStationCode,WorkStationName,RegisterTime,RegisterStatus,RegisterType from VW_MES_RegisterOrder with(nolock) 
where RegisterType = '{0}' and RegisterStatus = '{1}' and IsEnable = 1 and IsDelete = 0 and WorkStationCode = '{2}'", SqlText(processOrder.RegisterType), SqlText(processOrder.RegisterStatus), SqlText(processOrder.WorkStationCode));

            JObject rst = await AppData.session.GetData(sSql, null);
            if (rst != null && rst.ContainsKey("Table"))
            {
                var rows = rst["Table"].ToArray();
                // When no rows come back the previous list is left as it is.
                if (rows.Length > 0)
                {
                    // Each load builds a fresh collection, so rows from earlier loads are never
                    // duplicated.
                    processOrder.RegisterStuffList = new System.Collections.ObjectModel.ObservableCollection<RegisterStuff>();
                    foreach (var dr in rows)
                    {
                        RegisterStuff rs = new RegisterStuff();
                        rs.RegisterDate = dr.Value<DateTime>("RegisterTime");
                        rs.StaffCode = dr.Value<string>("RegisterCode");
                        rs.StaffName = dr.Value<string>("RegisterName");
                        rs.ReusltMsg = dr.Value<string>("RegisterStatus");
                        // Status "On" takes the SucessColor resource and every other status takes
                        // ErrorColor; both resource keys must hold Color values for the cast.
                        if (rs.ReusltMsg == "On")
                            rs.RegisterStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        else
                            rs.RegisterStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        processOrder.RegisterStuffList.Add(rs);
                    }
                }
            }
        } 
        #endregion

        async void OkConfirm_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // Confirms the current CardCode by the same LoadCard path that a scan uses.
            await LoadCard().ContinueWith(a => { IsBusy = false; });
        }
    }
}
