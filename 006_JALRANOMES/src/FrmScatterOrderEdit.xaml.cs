/*
 * Provides an edit page for a scatter order: it fills device, tooling fixture, responsible staff,
 * shift group and supplier fields, then writes the order to the database through raw SQL. The page
 * and every handler share one ScatterOrder instance, which is also the BindingContext, so field
 * pickers and scan handlers mutate that object and the save paths read from it. Pickers open
 * FrmGetList popups over a query that returns S1/S2 columns, and scan buttons open FrmScan and
 * check the scanned code with a stored procedure. Save updates an existing order, while New
 * inserts a new order plus its map row. Either one, on success, replaces this page with
 * FrmLaunchEdit for the same order.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmScatterOrderEdit : ContentPage
    {
        /// <summary>
        /// Shared with the XAML bindings and with FrmLaunchEdit after a successful save, so field
        /// changes made here travel to the next page.
        /// </summary>
        private ScatterOrder scatterOrder;
        /// <summary>
        /// Stays null when the parameterless constructor is used; OnAppearing then skips all its
        /// setup.
        /// </summary>
        private UserMenu CurrUserMenu;
        /// <summary>
        /// OnAppearing can run again each time the page reappears, so this flag keeps the
        /// first-load defaults from being applied more than once.
        /// </summary>
        bool isFirstLoad = true; 
        public FrmScatterOrderEdit()
        {
            InitializeComponent();
        }
        public FrmScatterOrderEdit(UserMenu menu, ScatterOrder scatterorder)
        {
            // Set before InitializeComponent, while the order and BindingContext are set after it.
            CurrUserMenu = menu;
            InitializeComponent();
            scatterOrder = scatterorder;
            BindingContext = scatterorder;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    // Only orders with no device yet get a default; SetDeviceCode is started
                    // without awaiting, so the device code may appear after the page is already
                    // shown.
                    if (Common.ConvertTo(scatterOrder.DeviceCode, "") == "")
                    {
                        SetDeviceCode();
                    }
                    if (scatterOrder.IsCarryDown)
                    {
                        // Marks carried-down orders as new.
                        scatterOrder.IsNew = true;
                    }
                    isFirstLoad = false; 
                }
            }
        }

        private async void SaveItem_Clicked(object sender, System.EventArgs e)
        {
            // IsBusy guards against double taps starting a second save while the first is still
            // awaiting the database.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (sender is Button)
            {
                // A planned quantity of zero or less ends the handler quietly, with no message
                // shown.
                if (scatterOrder.PQty > 0)
                {
                    // The update runs only if the current user has a non-empty WorkStation user
                    // setting; the workstation ID is resolved from that setting and IsDelete=0
                    // excludes deleted orders, so either condition failing yields zero affected
                    // rows.
                    string Sqlstr = string.Format(@"if exists(select SetValue from SYS_UserSetting where UserID = '{4}' and SetID = 'WorkStation' and isnull(SetValue ,'') > '') begin update MES_ScatterOrder set Qty = '{0}',ScatterOrderStatus='{1}',DeviceCode='{2}',SecurityStaffCode='{3}',UpdateUser='{4}',UpdateDate=getdate(),WorkStationID = (select ID from MDC_WorkStation where WorkStationCode in (select SetValue from SYS_UserSetting where UserID = '{4}' and SetID = 'WorkStation') ) where ID = '{5}' and IsDelete=0 end",
                        scatterOrder.PQty, "Register", SqlText(scatterOrder.DeviceCode), SqlText(scatterOrder.BUserCode), SqlText(AppData.session.CurrentUser.UserID), SqlText(scatterOrder.ID));
                    // DoSQL's result is compared as a row count; zero falls to the failure
                    // message, which names both causes (no default workstation, or a voided
                    // ticket).
                    if (await AppData.session.DoSQL(Sqlstr) > 0)
                    {
                        scatterOrder.Qty = scatterOrder.PQty;
                        scatterOrder.ScatterOrderStatus = "Register";
                        // The current page is removed before FrmLaunchEdit is pushed, so going
                        // back skips this edit page.
                        Navigation.RemovePage(this);
                        FrmLaunchEdit fle = new FrmLaunchEdit(CurrUserMenu, scatterOrder);
                        fle.Title = this.Title;
                        await Navigation.PushAsync(fle);
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提示", "派工失败：您没有默认工位或工票已经作废", true, 1500);
                    }
                }
            }
            IsBusy = false;
        }

        private async void LookPicture_Clicked(object sender, System.EventArgs e)
        {
            string SqlStr;
            // Orders still in New status are matched to routing rows by Number and ProcessStep,
            // while other statuses go through the scatter order view via its RoutingDetailID; both
            // join files through MDC_Record_File on a string-converted record ID.
            if(scatterOrder.ScatterOrderStatus=="New")
            {
                SqlStr = @"select f.FileName,f.ID,f.IsPhysicalPath,f.FilePath from MDC_FileLists f inner join [MDC_Record_File] rf on f.ID = rf.FileID inner join VW_MES_ExecutiveOrderRouting s on rf.RecordID = convert(nvarchar(50),s.ID) where Number = '" + SqlText(scatterOrder.Number) + "' and ProcessStep = '"+SqlText(scatterOrder.ProcessStep)+"'";
            }
            else
            {
                SqlStr = @"select f.FileName,f.ID,f.IsPhysicalPath,f.FilePath from MDC_FileLists f inner join [MDC_Record_File] rf on f.ID = rf.FileID inner join VW_MES_ScatterOrder s on rf.RecordID = convert(nvarchar(50),s.RoutingDetailID) where Number = '" + SqlText(scatterOrder.Number) + "'";
            }
             await ImagePopup.ShowImage(await JALRANO.Core.AppData.session.GetData(SqlStr));
        }
        private async void BUserCode_Clicked(object sender, System.EventArgs e)//责任人
        {
            // Staff are limited to non-deleted entries in sites listed for the current user in
            // VW_MDC_SiteValid.
            string SqlStr = string.Format("select StaffCode S1,StaffName S2 from VW_MDC_Staff where IsDelete=0 and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='{0}' and IsDelete=0)",
                 SqlText(AppData.session.CurrentUser.UserID));
            string[] DispalyColumns = new string[] { "S1", "S2" };
            // S1 is the key column and S1/S2 are shown, so selection hands back a row whose S1 is
            // the staff code.
            FrmGetList list = new FrmGetList(SqlStr, "S1", DispalyColumns);
            list.OnSelected += (value) =>
            {
                // Selections that are not GridModel are ignored and leave the field unchanged.
                var model = value as GridModel;
                if (model != null)
                {
                    scatterOrder.BUserCode = model.S1;
                }
            };
            await PopupNavigation.Instance.PushAsync(list);
        }
        
        private async void DevoceCode_Clicked(object sender, System.EventArgs e)//设备
        {
            // ProcessStep falls back to -1 when it cannot be converted, and it is inserted without
            // quotes, so the function receives it as a number.
            string SqlStr = string.Format("select distinct DeviceCode S1,DeviceName S2 from dbo.[FN_MES_GetDeviceCode]('{0}',{1},'DeviceCode')" ,SqlText(Common.ConvertTo(scatterOrder.Number, "")), Common.ConvertTo(scatterOrder.ProcessStep, -1));
            string[] DispalyColumns = new string[] { "S1", "S2" };
            FrmGetList list = new FrmGetList(SqlStr, "S1", DispalyColumns);
            list.OnSelected += async (value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    // Counts other scatter orders of the same executive order, found by Number,
                    // that are in Start or Register status on the chosen device.
                    string sqlStr = " Select Count(1) from MES_ScatterOrder where ExecutiveOrderID =(select ID from MES_ExecutiveOrder where Number='" + SqlText(scatterOrder.Number) + "') and ScatterOrderStatus in('Start','Register') and DeviceCode='" + SqlText(model.S1)+"'";
                    if ((int)await AppData.session.GetValue(sqlStr)>0)
                    {
                        // Declining the prompt returns before the assignment, so the earlier
                        // device code is kept.
                        if (!await DisplayAlert("系统提示", "当前设备有启动工序，是否继续选择？", "确定", "取消"))
                        {
                            return;
                        }
                    }
                    scatterOrder.DeviceCode = model.S1;
                    scatterOrder.DeviceName = model.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(list);
        }

        private async void ToolingFixtureCode_Clicked(object sender, System.EventArgs e)//工装夹具
        {
            // Same function as the device picker, but with the 'ToolingFixture' category instead
            // of 'DeviceCode'.
            string SqlStr = string.Format("select distinct DeviceCode S1,DeviceName S2 from dbo.[FN_MES_GetDeviceCode]('{0}',{1},'ToolingFixture')", SqlText(Common.ConvertTo(scatterOrder.Number, "")), Common.ConvertTo(scatterOrder.ProcessStep, -1));
            string[] DispalyColumns = new string[] { "S1", "S2" };
            FrmGetList list = new FrmGetList(SqlStr, "S1", DispalyColumns);
            list.OnSelected += (value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    scatterOrder.ToolingFixtureCode = model.S1;
                    scatterOrder.ToolingFixtureName = model.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(list);
        }

        private async void NewItem_Clicked(object sender, System.EventArgs e)// 新建
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // The checks run in order and only the first failing one is reported: missing supplier
            // on an outsourced order, then zero weight when weight is required, then the quantity
            // range.
            if (string.IsNullOrWhiteSpace(scatterOrder.SupplierCode) && scatterOrder.IsOutsource == true)
            {
                await AppData.ShowMsg("系统提示", "供应商不能为空！", true, 1500);
            }
            else if (Common.ConvertTo(scatterOrder.IsNewWriteWeight, false) && Common.ConvertTo(scatterOrder.SOWeight, 0m) == 0m)
            {
                await AppData.ShowMsg("系统提示", "工票 是否新建必填重量为勾选状态，工票重量不允许为0", true, 1500);
            }
            else if (scatterOrder.PQty > 0 && scatterOrder.PQty <= scatterOrder.Qty)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // The order's Number is replaced by a newly generated ID before the insert, so the
                // inserted row, and later screens, carry the new number.
                scatterOrder.Number = await AppData.session.GetNextID(CurrUserMenu.CodeID, dic);
                // One batch inserts the scatter order with a fresh @ID, links it to the executive
                // order in MES_ScatterOrderMap, and sets that executive order to Register; here
                // scatterOrder.ID is used directly as the executive order ID.
                string Sqlstr = string.Format(@"declare @ID uniqueidentifier = newid()
insert into MES_ScatterOrder([ID],[Number],[ProcessStep],[ExecutiveOrderID],[OrderDate],[PartCode],[Qty],[ScatterOrderStatus],[IsComplete],[WorkStationID],[IsEnable],[IsDelete],[CreateUser],[CreateDate],[DeviceCode],[ToolingFixtureCode],[SecurityStaffCode],SupplierCode,[SOWeight],[ShiftGroup])
values(@ID, '{0}', '{1}', '{2}', getdate(), '{3}', '{4}', '{5}', 0, (select top 1 ID from MDC_WorkStation where WorkStationCode in (select SetValue from SYS_UserSetting where UserID = '{6}' and SetID = 'WorkStation')),1,0,'{6}',getdate(),'{7}','{8}','{9}','{10}','{11}','{12}');
insert into MES_ScatterOrderMap([ID],[ScatterOrderID],[LinkID],[IsEnable],[IsDelete],[CreateUser],[CreateDate])
values (newid(),@ID,'{2}',1,0,'{6}',getdate());update MES_ExecutiveOrder set ExecutiveOrderStatus = 'Register' where ID = '{2}';",
                    SqlText(scatterOrder.Number), SqlText(scatterOrder.ProcessStep), SqlText(scatterOrder.ID), SqlText(scatterOrder.PartCode), scatterOrder.PQty, "Register", SqlText(AppData.session.CurrentUser.UserID), SqlText(scatterOrder.DeviceCode), SqlText(scatterOrder.ToolingFixtureCode), SqlText(scatterOrder.BUserCode), SqlText(scatterOrder.SupplierCode), Common.ConvertTo(scatterOrder.SOWeight, 0m), SqlText(scatterOrder.ShiftGroup));
                // The carry-down batch differs only in the ExecutiveOrderID value, which is looked
                // up from the existing MES_ScatterOrder row whose ID is scatterOrder.ID; the row
                // is still inserted as Register.
                if (scatterOrder.IsCarryDown)//如果产生了贯通工序则直接将贯通中的派工数量派工出去
                {
                    // This local status is overwritten with Register on success and kept as
                    // Release only if the insert fails.
                    scatterOrder.ScatterOrderStatus = "Release";
                    Sqlstr = string.Format(@"declare @ID uniqueidentifier = newid()
insert into MES_ScatterOrder([ID],[Number],[ProcessStep],[ExecutiveOrderID],[OrderDate],[PartCode],[Qty],[ScatterOrderStatus],[IsComplete],[WorkStationID],[IsEnable],[IsDelete],[CreateUser],[CreateDate],[DeviceCode],[ToolingFixtureCode],[SecurityStaffCode],SupplierCode,[SOWeight],[ShiftGroup])
values(@ID, '{0}', '{1}', (select ExecutiveOrderID from MES_ScatterOrder where ID='{2}'), getdate(), '{3}', '{4}', '{5}', 0, (select top 1 ID from MDC_WorkStation where WorkStationCode in (select SetValue from SYS_UserSetting where UserID = '{6}' and SetID = 'WorkStation')),1,0,'{6}',getdate(),'{7}','{8}','{9}','{10}','{11}','{12}');
insert into MES_ScatterOrderMap([ID],[ScatterOrderID],[LinkID],[IsEnable],[IsDelete],[CreateUser],[CreateDate])
values (newid(),@ID,'{2}',1,0,'{6}',getdate());update MES_ExecutiveOrder set ExecutiveOrderStatus = 'Register' where ID = '{2}';",
                    SqlText(scatterOrder.Number), SqlText(scatterOrder.ProcessStep), SqlText(scatterOrder.ID), SqlText(scatterOrder.PartCode), scatterOrder.PQty, "Register", SqlText(AppData.session.CurrentUser.UserID), SqlText(scatterOrder.DeviceCode), SqlText(scatterOrder.ToolingFixtureCode), SqlText(scatterOrder.BUserCode), SqlText(scatterOrder.SupplierCode), Common.ConvertTo(scatterOrder.SOWeight, 0m), SqlText(scatterOrder.ShiftGroup));
                }
                // Success means DoSQL reported more than zero affected rows for the whole batch.
                if (await AppData.session.DoSQL(Sqlstr) > 0)
                {
                    scatterOrder.ScatterOrderStatus = "Register";
                    scatterOrder.Qty = scatterOrder.PQty;
                    Navigation.RemovePage(this);
                    FrmLaunchEdit fle = new FrmLaunchEdit(CurrUserMenu, scatterOrder);
                    fle.Title = Title;
                    await Navigation.PushAsync(fle);
                }
                else
                {
                    await AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
                }
            }
            else
            {
                await AppData.ShowMsg("系统提示", string.Format("新建数量必须在0和{0}之间。", scatterOrder.Qty), true, 1500);
            }
            IsBusy = false;
        }

        private async void ShiftGroup_Clicked(object sender, System.EventArgs e)//班组
        {
            // Shift groups use the same site filter as the staff picker.
            string SqlStr = string.Format("select ShiftGroupCode S1,ShiftGroupName S2 from VW_MDC_ShiftGroup where IsDelete=0 and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='{0}' and IsDelete=0)",
                SqlText(AppData.session.CurrentUser.UserID));
            string[] DispalyColumns = new string[] { "S1", "S2" };
            FrmGetList list = new FrmGetList(SqlStr, "S1", DispalyColumns);
            list.OnSelected += (value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    scatterOrder.ShiftGroup = model.S1;
                    scatterOrder.ShiftGroupName = model.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(list);
        }
        private async void SupplierCode_Clicked(object sender, System.EventArgs e)//供应商
        {
            // Lists every non-deleted partner of type Supplier, with no per-user filter.
            string SqlStr = string.Format(@"select PartnerCode S1,PartnerName S2 from VW_MDC_Partner p where PartnerType='Supplier' and p.IsDelete = 0 ",
               AppData.session.CurrentUser.UserID);
            string[] DispalyColumns = new string[] { "S1", "S2" };
            FrmGetList list = new FrmGetList(SqlStr, "S1", DispalyColumns);
            list.OnSelected += (value) =>
            {
                var model = value as GridModel;
                if (model != null)
                {
                    scatterOrder.SupplierCode = model.S1;
                    scatterOrder.SupplierName = model.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(list);
        }

        private async void DevoceCodeScan_Clicked(object sender, System.EventArgs e)//扫描设备
        {
            FrmScan fs = new FrmScan();
            // The scanned text is not assigned directly; it goes first to SP_MES_CheckCode under
            // the 'DeviceCode' category for this order number and process step.
            fs.OnScaned += async (result) =>
            {
                string SqlStr = "exec [SP_MES_CheckCode] '" + SqlText(scatterOrder.Number) + "','" + SqlText(scatterOrder.ProcessStep) + "','DeviceCode','" + SqlText(result)+"'";
                JObject data = await AppData.session.GetData(SqlStr);
                // A null result, an empty result, a missing "Table" entry, or zero rows all leave
                // DeviceCode unchanged and show no message.
                if(data != null)
                {
                    if(data.Count>0)
                    {
                        if (data.ContainsKey("Table"))
                        {
                            JToken[] list = data["Table"].ToArray();
                            if (list.Length > 0)
                            {
                                string result1 = Common.ConvertTo(list.FirstOrDefault()["RESULT"], "");
                                // A RESULT of "0" accepts the code; any other value shows the
                                // procedure's MSG text from the first row.
                                if ("0".Equals(result1))
                                {
                                    scatterOrder.DeviceCode = result;
                                }
                                else
                                {
                                    await AppData.ShowMsg("系统提示", Common.ConvertTo(list[0]["MSG"], ""), true, 1500);
                                    return;
                                }
                            }
                        }
                    }
                }
            };
            await PopupNavigation.Instance.PushAsync(fs);
        }
        private async void ToolingFixtureCodeScan_Clicked(object sender, System.EventArgs e)//扫描工装夹具
        {
            FrmScan fs = new FrmScan();
            // Same check as the device scan but with the 'ToolingFixture' category, and the
            // accepted code goes to ToolingFixtureCode.
            fs.OnScaned += async (result) =>
            {
                string SqlStr = "exec [SP_MES_CheckCode] '" + SqlText(scatterOrder.Number) + "','" + SqlText(scatterOrder.ProcessStep) + "','ToolingFixture','" + SqlText(result) + "'";
                JObject data = await AppData.session.GetData(SqlStr);
                if (data != null)
                {
                    if (data.Count > 0)
                    {
                        if (data.ContainsKey("Table"))
                        {
                            JToken[] list = data["Table"].ToArray();
                            if (list.Length > 0)
                            {
                                string result1 = Common.ConvertTo(list.FirstOrDefault()["RESULT"], "");
                                if ("0".Equals(result1))
                                {
                                    scatterOrder.ToolingFixtureCode = result;
                                }
                                else
                                {
                                    await AppData.ShowMsg("系统提示", Common.ConvertTo(list[0]["MSG"], ""), true, 1500);
                                    return;
                                }
                            }
                        }
                    }
                }
            };
            await PopupNavigation.Instance.PushAsync(fs);
        }

        private async void SetDeviceCode()
        {
            // Repeats the caller's emptiness check, so an existing device code is never
            // overwritten.
            if (Common.ConvertTo(scatterOrder.DeviceCode, "")=="")//没有配置设备则根据设备组找一台设备
            {
                // The routing's DeviceCode column is read into deviceGroupCode and then used as a
                // device group code.
                string SqlStr1 = "select isnull(DeviceCode,'') from VW_MES_ExecutiveOrderRouting  where Number='" + SqlText(scatterOrder.Number) + "' and ProcessStep='" + SqlText(scatterOrder.ProcessStep) + "'";
                string deviceGroupCode = (string)await AppData.session.GetValue(SqlStr1);
                // The second query returns a device only when the group has exactly one member; a
                // group of three returns '' and leaves DeviceCode empty.
                SqlStr1 = "if (select Count(1) from VW_MDC_DeviceGroupDetail where DeviceGroupCode='" + SqlText(deviceGroupCode) + "') =1 begin" +
                "	select top 1 isnull(DeviceCode,'') from  VW_MDC_DeviceGroupDetail where DeviceGroupCode='" + SqlText(deviceGroupCode) + "' end else begin "+
                "	select '' end ";
                // The same variable is reused to hold the resolved device code.
                deviceGroupCode = (string)await AppData.session.GetValue(SqlStr1);
                if(!string.IsNullOrEmpty(deviceGroupCode))
                {
                    scatterOrder.DeviceCode = deviceGroupCode;
                }
            }
        }

        private static string SqlText(object value)
        {
            // Doubles each single quote so the value can sit inside the quoted SQL literals built
            // above; for example O'Neil becomes O''Neil.
            return System.Convert.ToString(value)?.Replace("'", "''");
        }
    }
}
