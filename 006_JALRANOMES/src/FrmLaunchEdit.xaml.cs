/*
 * Shows one scatter order (work ticket) and lets the user start, pause, restart, report, void,
 * view pictures and history, pick device, shift, work centre, staff and status, and raise a repair
 * order. The ticket passed to the constructor is the page's BindingContext, and every handler
 * changes the page by setting properties on that same object. Each action sends a SQL batch or
 * stored-procedure call through AppData.session. A result row whose RESULT is "0" runs a callback
 * that updates the ticket's status. Reporting takes two presses of Complete: the first loads the
 * reportable quantity and makes the quantity fields editable, and the second validates and posts
 * the report.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLaunchEdit : ContentPage
    {
        /// <summary>
        /// The ticket every handler reads and writes; the two-argument constructor also sets it as
        /// BindingContext, so the page shows changes made to it.
        /// </summary>
        ScatterOrder scatterOrder;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and OnAppearing then does no
        /// setup.
        /// </summary>
        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Set by the first press of Complete from FN_MES_GetReportCount and used as the upper
        /// limit on the second press; it stays zero until that first press succeeds.
        /// </summary>
        decimal reportQty;//可报工数量
        /// <summary>
        /// Makes the quantity-mode reset and list-box load run on the first appearance only, not
        /// each time the page reappears after a pushed page is popped.
        /// </summary>
        bool isFirstLoad = true;
        public FrmLaunchEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The menu is stored before InitializeComponent, and the binding context is assigned only
        /// after the XAML is built.
        /// </summary>
        public FrmLaunchEdit(JALRANO.Core.UserMenu menu, ScatterOrder scatterorder)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            scatterOrder = scatterorder;
            BindingContext = scatterOrder;
        }

        /// <summary>
        /// Converts any value to a string, turns null into an empty string and doubles single
        /// quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil becomes O''Neil.
        /// </summary>
        static string SqlText(object value)
        {
            return (Common.ConvertTo(value, "") ?? "").Replace("'", "''");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Assigned on every appearance while a menu is present, not only on the first one.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // Starts in read-only quantity mode; the first Complete press switches to edit
                    // mode.
                    scatterOrder.IsReadQty = true;
                    scatterOrder.IsEditQty = false;
                    await AppData.session.GetListBox("MES_ProcessStatus");
                }
            }
        }

        async void LookPicture_Clicked(object sender, EventArgs e)
        {
            // Joins file records to the routing step of the executive order whose ProcessStep
            // matches this ticket's Number, then hands the file rows to ImagePopup for display.
            var lst = await AppData.session.GetData("select f.FileName,f.ID,f.IsPhysicalPath,f.FilePath from MDC_FileLists f inner join [MDC_Record_File] rf on f.ID = rf.FileID " +
                "inner join VW_MES_ExecutiveOrderRouting s on rf.RecordID = convert(nvarchar(50),s.ID) inner join VW_MES_ScatterOrder so on so.ExecutiveOrderID = s.MID and so.ProcessStep = s.ProcessStep where so.Number = '" +
                SqlText(scatterOrder.Number) + "'", null);
            await ImagePopup.ShowImage(lst);
        }

        async void Start_Clicked(object sender, EventArgs e)
        {
            // IsBusy is set before the first await and cleared after it, so a second tap during
            // the call is ignored.
            if (IsBusy) return;
            IsBusy = true;
            if (sender is Button btn)
            {
                // Sends "Launch" through Execute; the status becomes Start only when the procedure
                // returns RESULT "0".
                await Execute("Launch", () => { scatterOrder.ScatterOrderStatus = "Start"; });
            }
            IsBusy = false;
        }

        async void Complete_Clicked(object sender, EventArgs e)
        {
            // The confirmation is asked only on the second press, when quantities are editable;
            // the first press goes straight to loading the reportable quantity.
            if (scatterOrder.IsEditQty)
            {
                var r = await DisplayAlert("系统提示", "您确定完工报工吗？" + "\r\n", "确定报工", "返回");
                if (!r) return;
            }
            if (IsBusy) return;

            IsBusy = true;
            if (scatterOrder.IsEditQty)
            {
                // A null ReportWorkMethod counts as Manual, so only an explicit other method
                // blocks reporting.
                if (Common.ConvertTo(scatterOrder.ReportWorkMethod, "Manual") != "Manual")
                {
                    await AppData.ShowMsg("系统提示", "工票" + scatterOrder.Number + "报工方式不为手工，不可进行报工操作。");
                    IsBusy = false;
                    return;
                }
                // The OK plus NG total must be positive; e.g. OK 0 and NG 0 gives 0 and stops
                // here.
                if (scatterOrder.OKQty + scatterOrder.NGQty <= 0)
                {
                    await AppData.ShowMsg("系统提示", $"工票{scatterOrder.Number}报工总数【{scatterOrder.OKQty + scatterOrder.NGQty}】不能小于零。");
                    IsBusy = false;
                    return;
                }
                if (scatterOrder.OKQty + scatterOrder.NGQty > reportQty)
                {
                    await AppData.ShowMsg("系统提示", $"工票{scatterOrder.Number}报工总数【{scatterOrder.OKQty + scatterOrder.NGQty}】超过工票可报工总数【{reportQty}】");
                }
                // When IsReportWriteWeight is ticked, a null or zero Weight is rejected.
                if (Common.ConvertTo(scatterOrder.IsReportWriteWeight, false)
                    && Common.ConvertTo(scatterOrder.Weight, decimal.Zero) == decimal.Zero)
                {
                    await AppData.ShowMsg("系统提示", $"工票{scatterOrder.Number} 是否报工写重量为勾选状态，重量不允许为0");
                    IsBusy = false;
                    return;
                }
                // Reporting needs a role whose FuncCMD contains "FrmSubmittedList", and that
                // role's CodeID drives report numbering. Without such a role nothing is posted,
                // but the OK/NG refresh further down still runs.
                var lstMenu = AppData.session.CurrentUser.ListRole.Where(a => Common.ConvertTo(a.FuncCMD, "").Contains(nameof(FrmSubmittedList)));
                if (lstMenu.Count() > 0)//判断是否有报工菜单权限
                {bool isCreateSO = false;
                    var p = new Dictionary<string, object>();
                    // Gets the next report number; an empty result shows the AutoError message and
                    // aborts.
                    var snumber = await AppData.session.GetNextID(lstMenu.FirstOrDefault().CodeID, p);
                    if (string.IsNullOrEmpty(snumber))
                    {
                        var m = await AppData.session.GetMsg("AutoError");
                        await AppData.ShowMsg("系统提示", m);
                        IsBusy = false;
                        return;
                    }
                    // One id links the MES_Submitted header row to its MES_SubmittedDetail row in
                    // the same batch.
                    Guid guid = Guid.NewGuid();
                    //在保存报工的时候，	
                    //1、最后一笔：如果工票投产数等于报工总数数量，将工票状态更新为完工状态工票状态（ScatterOrderStatus）改为Complete。
                    //2、不是最后一笔：如果工票投产数大于报工总数数量，工票状态（ScatterOrderStatus）状态改为Pause。
                    //如果工票投产数量 - 报工数量>0 是否生成新工票分批流转 newScatter
                    var sql = $"if exists (select * from MES_ScatterOrder where Number = '{SqlText(scatterOrder.Number)}' and (ScatterOrderStatus = 'Complete' or dbo.FN_MES_GetReportCount(Number) < '{scatterOrder.OKQty + scatterOrder.NGQty}') ) begin return end ";
                    // The batch opens with a guard that ends it early when the ticket is already
                    // Complete or its server-side reportable count is below the entered total.
                    // ProcessStatus is worked out on the server: with Qty 100 and 60 already
                    // submitted, entering 40 gives 100 <= 100 and so Complete, while entering 30
                    // gives Normal. A SubmitedStatus of Complete forces Complete.
                    sql += $"insert MES_Submitted(ID,Number,ScatterOrderNumber,ProcessStep,ProcessStatus,EffectiveDate,ShiftID,DeviceID,DeviceCode,WorkCenterID,ShiftGroup,IsEnable,IsDelete,CreateDate,CreateUser,StaffCode) values('{guid}','{SqlText(snumber)}', '{SqlText(scatterOrder.Number)}', '{SqlText(scatterOrder.ProcessStepCode)}', case when {scatterOrder.Qty}< = dbo.FN_MES_GetSubmittedCount('{SqlText(scatterOrder.Number)}')+{scatterOrder.OKQty+ scatterOrder.NGQty} or '{SqlText(scatterOrder.SubmitedStatus)}' = 'Complete' then 'Complete' else 'Normal' end, getdate(), '{scatterOrder.ShiftID}', '{SqlText(scatterOrder.DeviceID)}','{SqlText(scatterOrder.DeviceCode)}','{SqlText(scatterOrder.WorkCenterID)}','{SqlText(scatterOrder.ShiftGroup)}', 1, 0, getdate(), '{SqlText(AppData.session.CurrentUser.UserID)}','{SqlText(scatterOrder.CompleteUser)}');";
                    // The detail row carries the total as ProcessingQty, OK as IsProductQty and NG
                    // as NoProduct; Weight is written without quotes.
                    sql += $"insert MES_SubmittedDetail(id,MID,Status,EmployeesQty,ProcessingQty,IsProductQty,NoProduct,Weight,IsEnable,IsDelete,CreateDate,CreateUser) values(newid(),'{guid}', 'JG', 1, '{scatterOrder.OKQty + scatterOrder.NGQty}', '{scatterOrder.OKQty}', '{scatterOrder.NGQty}', {scatterOrder.Weight}, 1, 0, GETDATE(),'{SqlText(AppData.session.CurrentUser.UserID)}');";
                    // The split prompt appears only when the ticket quantity exceeds this report's
                    // total and the chosen status is not Complete; e.g. Qty 100 with OK 25 and NG
                    // 5 gives 100 > 30, so the user is asked.
                    if (scatterOrder.Qty > scatterOrder.OKQty + scatterOrder.NGQty && Common.ConvertTo(scatterOrder.SubmitedStatus,"") != "Complete")
                    {
                        var r = await DisplayAlert("系统提示", "是否生成新工票分批流转？" + "\r\n", "确定", "返回");
                        if (r)
                        {
                            isCreateSO=true;
                        }
                    }
                    // The header's OK/NG totals are recomputed from all submitted rows, and its
                    // status becomes Complete once the submitted count reaches Qty.
                    sql += $"Update MES_ScatterOrder set ScatterOrderStatus=case when dbo.FN_MES_GetSubmittedCount(Number) >= Qty or '{SqlText(scatterOrder.SubmitedStatus)}' = 'Complete' then 'Complete' else ScatterOrderStatus end,OKQty=dbo.FN_MES_GetSubmittedOKCount(Number), NGQty=dbo.FN_MES_GetSubmittedNGCount(Number),UpdateDate=getdate(),UpdateUser='{SqlText(AppData.session.CurrentUser.UserID)}' where Number='{SqlText(scatterOrder.Number)}';";//更新工单已报工数量为当前报工总数量
                    // The batch ends with SP_MES_Submitted, which gets the report number, the
                    // user, the chosen status and the split choice.
                    sql += $"exec [SP_MES_Submitted] '{SqlText(snumber)}','{SqlText(AppData.session.CurrentUser.UserID)}','{SqlText(scatterOrder.SubmitedStatus)}',{isCreateSO};";

                    var result = await AppData.session.GetData(sql, null);
                    if (result != null && result.Count > 0 && result.ContainsKey("Table"))
                    {
                        var rows = result["Table"].ToArray();
                        if (rows.Length > 0)
                        {
                            // The ticket Number is replaced by the Value column of the first
                            // returned row, so the completion check and the OK/NG refresh below
                            // query that number.
                            scatterOrder.Number = Common.ConvertTo(rows.FirstOrDefault()["Value"], "");
                            scatterOrder.IsReadQty = true;
                            scatterOrder.IsEditQty = false;
                            // When the server shows the ticket as Complete and a split was chosen,
                            // Qty shrinks to the reported total; e.g. Qty 100 with 30 reported
                            // becomes 30.
                            if (Common.ConvertTo<int>(await AppData.session.GetValue("if exists(select * from VW_MES_ScatterOrder where Number = '" + SqlText(scatterOrder.Number) + "' and ScatterOrderStatus = 'Complete') begin select 1 end else begin select 0 end", null), 0) > 0)
                            {
                                scatterOrder.ScatterOrderStatus = "Complete";
                                if (isCreateSO)
                                {
                                    scatterOrder.Qty = scatterOrder.OKQty + scatterOrder.NGQty;
                                }
                            }
                        }
                    }
                }
                // OK and NG are reloaded from the submitted rows after every second press, whether
                // or not a report was posted.
                scatterOrder.OKQty = Common.ConvertTo<int>(await AppData.session.GetValue("select [dbo].[FN_MES_GetSubmittedOKCount]('" + SqlText(scatterOrder.Number) + "')", null), 0);
                scatterOrder.NGQty = Common.ConvertTo<int>(await AppData.session.GetValue("select [dbo].[FN_MES_GetSubmittedNGCount]('" + SqlText(scatterOrder.Number) + "')", null), 0);
            }
            else
            {
                
                // First press: the query returns no row when the ticket is Complete or missing,
                // and that case counts the same as zero reportable.
                var sql = "select dbo.FN_MES_GetReportCount(Number) Qty from MES_ScatterOrder where Number = '" + SqlText(scatterOrder.Number) + "' and ScatterOrderStatus <> 'Complete'";
                var o = await AppData.session.GetValue(sql, null);
                if (o == null || Common.ConvertTo<int>(o, 0) <= 0)
                {
                    await AppData.ShowMsg("系统提示", $"没有可报工数量，不允许报工");
                }
                else
                {
                    // Fills OK with the whole reportable quantity and NG with zero before
                    // unlocking the fields; e.g. 50 reportable gives OK 50 and NG 0, and 50
                    // becomes the limit for the second press.
                    reportQty = Common.ConvertTo(o, 0.00M);
                    scatterOrder.OKQty=reportQty;
                    scatterOrder.NGQty=0;

                    scatterOrder.IsReadQty = false;
                    scatterOrder.IsEditQty = true;
                }
            }
            IsBusy = false;
        }

        async void Pause_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // On success only the local status is set to Pause; StartDate is still copied from the
            // result inside Execute.
            await Execute("Pause", () => { scatterOrder.ScatterOrderStatus = "Pause"; });
            IsBusy = false;
        }

        async void ReStart_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Restart uses the same "Launch" action as Start.
            await Execute("Launch", () => { scatterOrder.ScatterOrderStatus = "Start"; });
            IsBusy = false;
        }

        async void NGScatter_Clicked(object sender, EventArgs e)
        {
            // The void confirmation comes before the busy check, so a declined prompt never
            // touches IsBusy.
            var r = await DisplayAlert("系统提示", "确定作废当前工票吗？"+"\r\n"+"取消后需要重新创建。", "确定作废", "返回");
            if (!r) return;
            if (IsBusy) return;
            IsBusy = true;
            // After a successful delete the ticket also leaves its ParentCollection, so the list
            // page no longer shows it.
            await OrderOperate("Delete", () => { scatterOrder.ScatterOrderStatus = "Delete"; scatterOrder.ParentCollection.Remove(scatterOrder); });
            IsBusy = false;
        }

        /// <summary>
        /// Calls SP_MES_OrderOperate with type 'SO'. RESULT "0" shows MSG for 2000 ms and then runs
        /// the callback; any other RESULT shows MSG as a prompt. With no result table or no rows,
        /// nothing is shown.
        /// </summary>
        private async System.Threading.Tasks.Task OrderOperate(string strProcessType, Action sucess)
        {
            var p = "exec [SP_MES_OrderOperate] 'SO','" + SqlText(scatterOrder.Number) + "','" + SqlText(strProcessType) + "','" + SqlText(AppData.session.CurrentUser.UserID) + "'";
            var o = await AppData.session.GetData(p, null);
            if (o != null && o.Count > 0 && o.ContainsKey("Table"))
            {
                var rows = o["Table"].ToArray();
                if (rows.Length > 0)
                {
                    var r = Common.ConvertTo(rows.FirstOrDefault()["RESULT"], "");
                    if ("0".Equals(r))
                    {
                        await AppData.ShowMsg("操作成功", Common.ConvertTo(rows[0]["MSG"], ""), false, 2000);
                        sucess();
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提示", Common.ConvertTo(rows[0]["MSG"], ""));
                    }
                }
            }
        }

        /// <summary>
        /// Same result handling as OrderOperate, but calls SP_MES_ProcessOrder with the action
        /// first and the ticket number second.
        /// </summary>
        private async System.Threading.Tasks.Task Execute(string strProcessType, Action sucess)
        {
            var p = "exec [SP_MES_ProcessOrder] '" + SqlText(strProcessType) + "','" + SqlText(scatterOrder.Number) + "','" + SqlText(AppData.session.CurrentUser.UserID) + "'";
            var o = await AppData.session.GetData(p, null);
            if (o != null && o.Count > 0 && o.ContainsKey("Table"))
            {
                var rows = o["Table"].ToArray();
                if (rows.Length > 0)
                {
                    var r = Common.ConvertTo(rows.FirstOrDefault()["RESULT"], "");
                    if ("0".Equals(r))
                    {
                        await AppData.ShowMsg("操作成功", Common.ConvertTo(rows[0]["MSG"], ""), false, 2000);
                        // StartDate becomes null when the column is empty; it is set before the
                        // callback changes the status.
                        scatterOrder.StartDate = Common.ConvertTo(rows.FirstOrDefault()["StartDate"], (DateTime?)null);
                        sucess();
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提示", Common.ConvertTo(rows[0]["MSG"], ""));
                    }
                }
            }
        }

        async void Repair_Clicked(object sender, EventArgs e)
        {
            // Without a device code the handler returns silently, before IsBusy is set.
            if(string.IsNullOrWhiteSpace(scatterOrder.DeviceCode)){ return;}
            if (IsBusy) return;
            IsBusy = true;
            // Four result sets come back: the FuncID of the repair-order list set up with Setting
            // value 10, then the current user's staff record, department and site, each limited to
            // the user's SiteCode settings.
            var sql = $"select ft.FuncID from SYS_FuncType ft inner join SYS_FuncD fd on ft.FuncID = fd.FuncID where ft.FuncType = 4 and ft.FuncCMD = 'MUYAMRO.FrmRepairOrderList' and fd.FuncType = 'Setting' and [Value] = '10';" +
                $"select StaffCode,StaffName from MDC_Staff where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{SqlText(AppData.session.CurrentUser.UserID)}' and SetID = 'SiteCode') and UserID = '{SqlText(AppData.session.CurrentUser.UserID)}';" +
                $"select DepartmentCode,DepartmentName from MDC_Department where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{SqlText(AppData.session.CurrentUser.UserID)}' and SetID = 'SiteCode') and DepartmentCode in (select SetValue from SYS_UserSetting where UserID = '{SqlText(AppData.session.CurrentUser.UserID)}' and SetID = 'Department');" +
                $"select SiteCode,SiteName from MDC_Site where SiteCode in (select SetValue from SYS_UserSetting where UserID = '{SqlText(AppData.session.CurrentUser.UserID)}' and SetID = 'SiteCode')";
            var result = await AppData.session.GetData(sql,null);
            // Proceeds only when all four tables come back; otherwise the handler just clears
            // IsBusy.
            if (result != null && result.Count == 4)
            {
                var typeFunc = result["Table"].ToArray();
                if (typeFunc.Length > 0)
                {
                    var funcID = typeFunc.FirstOrDefault().Value<string>("FuncID");
                    // The user must hold a role with that FuncID; with none, no page opens.
                    var lstMenu = AppData.session.CurrentUser.ListRole.Where(a => funcID.Equals(a.FuncID));
                    if (lstMenu.Count() > 0)
                    {
                        var staff = result["Table1"].ToArray();
                        var department = result["Table2"].ToArray();
                        var site = result["Table3"].ToArray();
                        // A missing staff, department or site row leaves that field as an empty
                        // string, and the device is copied from the ticket.
                        var ro = new JALRANO.MRO.RepairOrder { Status="0", StaffCode = staff.Length > 0 ? staff.FirstOrDefault().Value<string>("StaffCode") : "", StaffName = staff.Length > 0 ? staff.FirstOrDefault().Value<string>("StaffName") : "", SiteCode = site.Length > 0 ? site.FirstOrDefault().Value<string>("SiteCode") : "", SiteName = site.Length > 0 ? site.FirstOrDefault().Value<string>("SiteName") : "", DepartmentCode = department.Length > 0 ? department.FirstOrDefault().Value<string>("DepartmentCode") : "", DepartmentName = department.Length > 0 ? department.FirstOrDefault().Value<string>("DepartmentName") : "",DeviceCode =scatterOrder.DeviceCode,DeviceName=scatterOrder.DeviceName };
                        // Uses the same "10" as the Setting value that selected the FuncID above,
                        // and passes it again to the edit page.
                        ro.SetSubmit("10");
                        var efrm = new JALRANO.MRO.FrmRepairOrderEdit(lstMenu.FirstOrDefault(), ro,"10");
                        efrm.Title = await AppData.session.GetMsg("New");
                        await Navigation.PushAsync(efrm);
                    }
                }
            }
            IsBusy = false;
        }
        async void Hist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
                IsBusy = true;
                // The history page is keyed by the ticket's current Number, which can change after
                // a report.
                var efrm = new FrmSubmittedHist(CurrUserMenu,scatterOrder.Number);
                efrm.Title = $"报工{await AppData.session.GetMsg("Hist")}";
                await Navigation.PushAsync(efrm);
            IsBusy = false;
        }
        async void SubmitedStatus_Clicked(object sender, EventArgs e)
        {
            // Status options are filtered by the app language; S1 is the code stored in
            // SubmitedStatus, which the Complete flow uses to force completion.
            var sql = $"select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID = '{"MES_ProcessStatus"}' and Lang = '{SqlText(AppData.Language)}'";
            string[] CloumnName = { "S1", "S2" };
            var efrm = new FrmGetList(sql, "S1", CloumnName);
            // The selection is written back only when it is a GridModel.
            efrm.OnSelected += (value) =>
            {
                var grid = value as GridModel;
                if (grid != null)
                {
                    scatterOrder.SubmitedStatus = grid.S1;
                    scatterOrder.SubmitedStatusName = grid.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(efrm);
        }
        async void CompleteUser_Clicked(object sender, EventArgs e)
        {
            // Staff are limited to sites the current user may use; the code goes to CompleteUser,
            // which becomes StaffCode on the report header.
            var sql = $"select StaffCode S1,StaffName S2 from VW_MDC_Staff where IsDelete=0 and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='{SqlText(AppData.session.CurrentUser.UserID)}' and IsDelete=0)";
            string[] CloumnName = { "S1", "S2" };
            var efrm = new FrmGetList(sql, "S1", CloumnName);
            efrm.OnSelected += (value) =>
            {
                var grid = value as GridModel;
                if (grid != null)
                {
                    scatterOrder.CompleteUser = grid.S1;
                    scatterOrder.CompleteUserName = grid.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(efrm);
        }
        async void Device_Clicked(object sender, EventArgs e)
        {
            // Devices come from the ticket's site only. S4 (ID) becomes DeviceID, with the empty
            // Guid string when it is missing; S3 is fetched but never written back.
            var sql = $"select DeviceCode S1,DeviceName S2,DeviceGroupName S3,ID S4 from [dbo].[VW_MDC_Device] with(nolock) where IsDelete=0 and SiteCode='{SqlText(scatterOrder.SiteCode)}'";
            string[] CloumnName = { "S1", "S2" };
            var efrm = new FrmGetList(sql, "S1", CloumnName);
            efrm.OnSelected += (value) =>
            {
                var grid = value as GridModel;
                if (grid != null)
                {
                    scatterOrder.DeviceID = Common.ConvertTo(grid.S4,Guid.Empty.ToString());
                    scatterOrder.DeviceCode = grid.S1;
                    scatterOrder.DeviceName = grid.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(efrm);
        }
        async void Shift_Clicked(object sender, EventArgs e)
        {
            // ShiftID is kept as a number, with 0 when S3 cannot be converted.
            var sql = $"select ShiftCode S1,ShiftName S2,ShiftID S3 from MDC_Shift with(nolock) where IsDelete=0 and SiteCode='{SqlText(scatterOrder.SiteCode)}'";
            string[] CloumnName = { "S1", "S2" };
            var efrm = new FrmGetList(sql, "S1", CloumnName);
            efrm.OnSelected += (value) =>
            {
                var grid = value as GridModel;
                if (grid != null)
                {
                    scatterOrder.ShiftID = Common.ConvertTo(grid.S3,0);                    
                    scatterOrder.ShiftCode = grid.S1;
                    scatterOrder.ShiftName = grid.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(efrm);
        }
        async void WorkCenter_Clicked(object sender, EventArgs e)
        {
            // WorkCenterID falls back to the empty Guid string when S3 is missing.
            var sql = $"select WorkCenterCode S1,WorkCenterName S2,ID S3 from VW_MDC_WorkCenter where IsDelete=0 and SiteCode='{SqlText(scatterOrder.SiteCode)}'";
            string[] CloumnName = { "S1", "S2" };
            var efrm = new FrmGetList(sql, "S1", CloumnName);
            efrm.OnSelected += (value) =>
            {
                var grid = value as GridModel;
                if (grid != null)
                {
                    scatterOrder.WorkCenterID = Common.ConvertTo(grid.S3,Guid.Empty.ToString());
                    scatterOrder.WorkCenterCode = grid.S1;
                    scatterOrder.WorkCenterName = grid.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(efrm);
        }

        /// <summary>
        /// The entry's text is converted when the field loses focus, and empty or non-numeric text
        /// becomes 0.
        /// </summary>
        private void OKQty_Unfocused(object sender, FocusEventArgs e)
        {
            Entry fControl = (Entry)sender;
            scatterOrder.OKQty = Common.ConvertTo(fControl.Text, 0);
        }

        /// <summary>
        /// Same conversion as OKQty_Unfocused, for the NG quantity.
        /// </summary>
        private void NGQty_Unfocused(object sender, FocusEventArgs e)
        {
            Entry fControl = (Entry)sender;
            scatterOrder.NGQty = Common.ConvertTo(fControl.Text, 0);
        }
    }
}
