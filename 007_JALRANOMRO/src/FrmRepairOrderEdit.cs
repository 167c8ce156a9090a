/*
 * Moves one repair order through its stages, with the stage fixed by the setting passed in. The
 * page binds to the order, loads the status, fault level and fault type list boxes once, and lets
 * the user pick staff, device, fault type and fault level from popup lists. Photos taken or picked
 * are kept as local paths. At stage 10 the button first saves the order and uploads those photos;
 * at every stage it then calls the stage procedure and returns to the list. Cancel uses the same
 * procedure with status 15, and IsBusy keeps both handlers from running twice at once.
 */
using JALRANO.Core;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MRO
{
    /// <summary>
    /// 设备报修明细: a repair order at the stage its menu's Setting gives (10 report, 20 accept, 30 arrive, 40 repair,
    /// 50 check): report a fault with its photos, move the order on to the stage, or cancel it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRepairOrderEdit : ContentPage
    {
        UserMenu CurrUserMenu;
        RepairOrder repairOrder;
        string Setting;
        /// <summary>
        /// Limits the list box loading and image loading in OnAppearing to the first appearance.
        /// Closing a popup or camera can raise OnAppearing again.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// 新拍或选的故障图片 (local paths), uploaded on submit
        /// </summary>
        List<string> photos = new List<string>();

        public FrmRepairOrderEdit(UserMenu menu, RepairOrder order, string setting)
        {
            CurrUserMenu = menu;
            repairOrder = order;
            Setting = setting;
            InitializeComponent();
            BindingContext = repairOrder;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // The three list boxes are awaited one after another, so the rebind below runs
                // only once all of them are loaded.
                await AppData.session.GetListBox("MRO_RepairOrderStatus");
                await AppData.session.GetListBox("MRO_FaultLevel");
                await AppData.session.GetListBox("MRO_FaultType");
                // Bound again once the list boxes are loaded, so the status shows when no list page loaded them (006's 报修).
                BindingContext = null;
                BindingContext = repairOrder;
                // Images already stored for the order are loaded by its ID. For a new order the ID
                // is still empty at this point.
                await Utility.Utility.LoadImages(slImg, repairOrder.ID);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted literal in the picker queries.
        /// Null becomes empty.
        /// </summary>
        static string SqlText(string value) => (value ?? "").Replace("'", "''");

        /// <summary>
        /// Opens a picker popup over the query's S1 and S2 columns, keyed on S1. The callback runs
        /// only when the selected value is a GridModel, so a closed or empty pick changes nothing.
        /// </summary>
        async Task Pick(string sql, Action<GridModel> selected)
        {
            var page = new FrmGetList(sql, "S1", new[] { "S1", "S2" });
            page.OnSelected += (value) =>
            {
                if (value is GridModel grid) selected(grid);
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(page);
        }

        async void Staff_Clicked(object sender, EventArgs e)
        {
            // The staff and device lists are limited to the order's site, and both the code and
            // the name are copied from the picked row.
            await Pick($"select StaffCode S1,StaffName S2 from MDC_Staff where SiteCode = '{SqlText(repairOrder.SiteCode)}'", grid =>
            {
                repairOrder.StaffCode = grid.S1;
                repairOrder.StaffName = grid.S2;
            });
        }

        async void DeviceCode_Clicked(object sender, EventArgs e)
        {
            await Pick($"select DeviceCode S1,DeviceName S2 from VW_MDC_Device where IsDelete = 0 and SiteCode = '{SqlText(repairOrder.SiteCode)}'", grid =>
            {
                repairOrder.DeviceCode = grid.S1;
                repairOrder.DeviceName = grid.S2;
            });
        }

        async void FaultType_Clicked(object sender, EventArgs e)
        {
            // Fault type and fault level store only the code. The name column appears only in the
            // picker.
            await Pick($"select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID = 'MRO_FaultType' and Lang = '{AppData.Language}'",
                grid => repairOrder.FaultType = grid.S1);
        }

        async void FaultLevel_Clicked(object sender, EventArgs e)
        {
            await Pick($"select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID = 'MRO_FaultLevel' and Lang = '{AppData.Language}'",
                grid => repairOrder.FaultLevel = grid.S1);
        }

        /// <summary>
        /// 拍照
        /// </summary>
        async void Pick_Clicked(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await AppData.ShowMsg("系统提醒", "没有可用的相机");
                return;
            }
            // The file name carries the current time to the millisecond. A cancelled capture
            // returns null, which AddPhoto ignores.
            AddPhoto(await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "MRO", Name = "IMG_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png" }));
        }

        /// <summary>
        /// 相册
        /// </summary>
        async void Photo_Clicked(object sender, EventArgs e)
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await AppData.ShowMsg("系统提醒", "无法打开相册");
                return;
            }
            AddPhoto(await CrossMedia.Current.PickPhotoAsync());
        }

        void AddPhoto(MediaFile file)
        {
            // Null comes from a cancelled capture or pick.
            if (file == null) return;
            photos.Add(file.Path);
            // Shows the new photo together with those still waiting to be uploaded.
            Utility.Utility.SetImages(slImg, photos, file.Path);
        }

        /// <summary>
        /// The report: a new order gets its id and number (the menu's code rule); the photos are uploaded and listed under the order,
        /// each under a name of its own (the order's number and a unique part).
        /// </summary>
        async Task<bool> Save()
        {
            // Device, fault type and fault level are required before anything is written. Staff,
            // department and fault content may be empty.
            if (string.IsNullOrWhiteSpace(repairOrder.DeviceCode) || string.IsNullOrWhiteSpace(repairOrder.FaultType) || string.IsNullOrWhiteSpace(repairOrder.FaultLevel))
            {
                await AppData.ShowMsg("系统提醒", "请选择设备、故障类型和故障等级！");
                return false;
            }
            var isNew = string.IsNullOrEmpty(repairOrder.ID);
            var dic = new Dictionary<string, object>();
            // A new order gets its ID here rather than from the database, so the same ID can be
            // written back to the order and used for the photos below.
            dic.Add("ID", isNew ? Guid.NewGuid().ToString() : repairOrder.ID);
            // A number is drawn only for a new order. An existing order keeps its number.
            dic.Add("Number", isNew ? await AppData.session.GetNextID(CurrUserMenu, null) : repairOrder.Number);
            dic.Add("SiteCode", repairOrder.SiteCode ?? "");
            dic.Add("DepartmentCode", repairOrder.DepartmentCode ?? "");
            dic.Add("StaffCode", repairOrder.StaffCode ?? "");
            dic.Add("DeviceCode", repairOrder.DeviceCode);
            dic.Add("FaultType", repairOrder.FaultType);
            dic.Add("FaultLevel", repairOrder.FaultLevel);
            dic.Add("FaultContent", repairOrder.FaultContent ?? "");
            dic.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            // Inserts start at status '0'. An update only matches an order still in status '0' or
            // '10', so an order that has moved on updates no row and the save reports failure.
            var sql = isNew
                ? "insert into MRO_RepairOrder (ID,Number,Status,SiteCode,DepartmentCode,StaffCode,DeviceCode,FaultType,FaultLevel,FaultContent,CreateUser,CreateDate) values (@ID,@Number,'0',@SiteCode,@DepartmentCode,@StaffCode,@DeviceCode,@FaultType,@FaultLevel,@FaultContent,@UserID,getdate())"
                : "update MRO_RepairOrder set DepartmentCode=@DepartmentCode,StaffCode=@StaffCode,DeviceCode=@DeviceCode,FaultType=@FaultType,FaultLevel=@FaultLevel,FaultContent=@FaultContent,UpdateUser=@UserID,UpdateDate=getdate() where ID=@ID and Status in ('0','10')";
            if (await AppData.session.DoSQL(sql, dic) <= 0)
            {
                await AppData.ShowMsg("系统提醒", "保存失败！");
                return false;
            }
            // Written back only after a successful write. A retry after a photo failure therefore
            // updates the order instead of inserting it again.
            repairOrder.ID = (string)dic["ID"];
            repairOrder.Number = (string)dic["Number"];
            // The loop walks a copy because uploaded paths are removed from photos as it goes. If
            // an upload fails, the remaining paths stay queued for the next save.
            foreach (var path in photos.ToList())
            {
                // Each upload gets its own name: for number R1 and a .jpg path, R1_ followed by 32
                // hex digits and .jpg.
                var fileName = repairOrder.Number + "_" + Guid.NewGuid().ToString("N") + Path.GetExtension(path);
                if (!await AppData.session.UploadFile("MRO", fileName, path))
                {
                    await AppData.ShowMsg("系统提醒", "图片上传失败！");
                    return false;
                }
                var file = new Dictionary<string, object>();
                file.Add("ID", Guid.NewGuid().ToString());
                file.Add("ColumnID", repairOrder.ID);
                file.Add("FileName", fileName);
                // Links the uploaded file to the order by the order's ID, under business type MRO.
                await AppData.session.DoSQL("insert into MDC_FileList (ID,ColumnID,FileName,BusinessType) values (@ID,@ColumnID,@FileName,'MRO')", file);
                photos.Remove(path);
            }
            return true;
        }

        /// <summary>
        /// Moves the order to <paramref name="status"/> (SP_MRO_RepairOrderStage), then goes back to the list.
        /// </summary>
        async Task Stage(string status)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("ID", repairOrder.ID ?? "");
            dic.Add("Status", status);
            dic.Add("HisRemark", repairOrder.HisRemark ?? "");
            dic.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            // The procedure returns the order's row when the move is allowed. No row means the
            // order's status no longer allows this move.
            var sqlvalue = await AppData.session.GetData("exec [dbo].[SP_MRO_RepairOrderStage] @ID,@Status,@HisRemark,@UserID", dic);
            var rows = sqlvalue != null && sqlvalue.ContainsKey("Table") ? sqlvalue["Table"].ToArray() : new Newtonsoft.Json.Linq.JToken[0];
            if (rows.Length == 0)
            {
                await AppData.ShowMsg("系统提醒", "操作失败！单据状态已变更");
                return;
            }
            // Takes the status the procedure returns, falling back to the requested one if the
            // column is empty. SetSubmit then updates the order for this page's setting.
            repairOrder.Status = Common.ConvertTo<string>(rows[0]["Status"], status);
            repairOrder.SetSubmit(Setting);
            await AppData.ShowMsg("系统提醒", "操作成功！", false);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// 提交 / 确认接单 / 到场确认 / 维修完成 / 验收确认: the one button the stage shows moves the order to that stage.
        /// </summary>
        async void BTN_Clicked(object sender, EventArgs e)
        {
            // Only stage 10 saves first, and a failed save stops the stage call. Later stages move
            // the order as it was loaded.
            if (IsBusy) return;
            IsBusy = true;
            if (Setting != "10" || await Save())
            {
                await Stage(Setting);
            }
            IsBusy = false;
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            if (await DisplayAlert("提示", "确认要取消报修单？", "确定", "取消"))
            {
                // Cancelling is a stage move to status 15, so it is refused in the same way when
                // the order's status has already changed.
                await Stage("15");
            }
            IsBusy = false;
        }
    }
}
