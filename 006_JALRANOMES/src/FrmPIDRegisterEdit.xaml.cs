/*
 * Edits one PID registration. The constructor writes captions and enabled flags onto the register
 * it is given and binds to it, and a typed or scanned PID is looked up to fill the part code and
 * name. Saving runs that lookup again before writing anything. A register without an ID is
 * inserted with a number from the menu's code rule and one detail row; a register with an ID has
 * its header and its matching detail row updated. The detail button reads the register's detail
 * rows and opens them on another page. All handlers act on the one bound register, so lookups and
 * saves use exactly what the screen shows.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    /// <summary>One PID registration, new (the list's toolbar) or tapped in FrmPIDRegisterList: a PID typed or scanned fills its PID and part
    /// (a piece of WMS_PID, or a part), 保存 writes it (a new one numbered by the menu's code rule, with its piece) or updates it; PID明细
    /// lists its pieces (FrmPIDRegisterDetail).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPIDRegisterEdit : ContentPage
    {
        UserMenu CurrUserMenu;
        PIDRegister pidRegister;

        /// <summary>
        /// The captions and enabled flags are set before binding, so the first layout already shows
        /// them.
        /// </summary>
        public FrmPIDRegisterEdit(UserMenu menu, PIDRegister register)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            register.PIDTitle = "PID";
            register.PartCodeTitle = "料号";
            register.RemarkTitle = "备注";
            register.IsMixTitle = "混合PID";
            register.IsNDTitle = "抽检";
            register.IsGLTitle = "关联";
            register.IsCPWDTitle = "成品外定点";
            register.IsJWGZTitle = "委外管制";
            register.IsZRGZTitle = "自(客)";
            register.IsTYTitle = "通用";
            register.ScanMsg = "请扫描/录入PID";
            register.SubmitTitle = "保存";
            register.RemarkIsEnabled = true;
            register.SaveIsEnabled = true;
            BindingContext = pidRegister = register;
        }

        private async void PID_Completed(object sender, EventArgs e)
        {
            await LoadPID(pidRegister.PID);
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            // A scan result goes through the same lookup as a typed PID, so the field, part code
            // and message end up just as they would after typing.
            frm.OnScaned += async (string result) =>
            {
                await LoadPID(result);
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        /// <summary>The PID's part: its piece's (WMS_PID), else the part of that code. Empty or unknown: says why and answers false.</summary>
        private async Task<bool> LoadPID(string pid)
        {
            // The trimmed PID is written back to the bound field, so a padded scan or entry is
            // shown and saved without its spaces. Null counts as empty.
            pidRegister.PID = pid = (pid ?? "").Trim();
            // Red is set before the outcome is known. On success the message is cleared rather
            // than recoloured.
            pidRegister.MsgColor = Color.Red;
            if (pid.Length == 0)
            {
                pidRegister.Msg = "PID不能为空";
                return false;
            }
            // Both queries match @PID: the first as a piece in WMS_PID (with its part's name
            // joined), the second as a part code. Only the first row read is used.
            JObject jo = await AppData.session.GetData("select d.PartCode, p.PartName from WMS_PID d left join MDC_Part p on p.PartCode = d.PartCode where d.PID = @PID "
                + "union all select PartCode, PartName from MDC_Part where PartCode = @PID", new Dictionary<string, object> { ["PID"] = pid });
            var row = jo?["Table"]?.FirstOrDefault();
            pidRegister.PartCode = row == null ? "" : Common.ConvertTo<string>(row["PartCode"], "");
            pidRegister.PartName = row == null ? "" : Common.ConvertTo<string>(row["PartName"], "");
            // For an unknown PID the code and name are cleared and the message names it, e.g.
            // "X1不存在" for X1.
            pidRegister.Msg = row == null ? $"{pid}不存在" : "";
            return row != null;
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from starting another save while the first is still
            // awaiting. It is cleared on every path that reaches the end.
            if (IsBusy) return;
            IsBusy = true;
            // The lookup runs again so the part code saved matches the PID as it is now, even if
            // the field was edited without pressing enter. If the lookup fails, nothing is
            // written.
            if (await LoadPID(pidRegister.PID))
            {
                var pars = new Dictionary<string, object>
                {
                    ["ID"] = pidRegister.ID ?? "", ["PID"] = pidRegister.PID, ["PartCode"] = pidRegister.PartCode, ["Remark"] = pidRegister.Remark ?? "",
                    ["IsND"] = pidRegister.IsND, ["IsGL"] = pidRegister.IsGL, ["IsCPWD"] = pidRegister.IsCPWD, ["IsJWGZ"] = pidRegister.IsJWGZ,
                    ["IsZRGZ"] = pidRegister.IsZRGZ, ["IsTY"] = pidRegister.IsTY, ["UserID"] = AppData.session.CurrentUser.UserID,
                };
                // The detail update must come first, because its subquery reads the register's old
                // PID. Run after the header update, it would find the new PID and miss the detail
                // row.
                string sql = "update MES_PIDRegisterDetail set PID = @PID, PartCode = @PartCode where MID = @ID and PID = (select PID from MES_PIDRegister where ID = @ID); "
                    + "update MES_PIDRegister set PID = @PID, PartCode = @PartCode, Remark = @Remark, IsND = @IsND, IsGL = @IsGL, IsCPWD = @IsCPWD, "
                    + "IsJWGZ = @IsJWGZ, IsZRGZ = @IsZRGZ, IsTY = @IsTY, UpdateUser = @UserID, UpdateDate = getdate() where ID = @ID";
                // No ID means a new register. It gets a number, its check group and the user's
                // site, and the update batch is replaced by two inserts.
                if (string.IsNullOrEmpty(pidRegister.ID))
                {
                    pars["Number"] = await AppData.session.GetNextID(CurrUserMenu.CodeID, new Dictionary<string, object>());
                    pars["CheckGroup"] = pidRegister.CheckGroup ?? "";
                    pars["SiteCode"] = AppData.session.CurrentUser.SiteCode ?? "";
                    // @MID is generated once in the batch, so the header and its single detail row
                    // (Qty 1) share the same new ID.
                    sql = "declare @MID uniqueidentifier = newid() insert into MES_PIDRegister (ID, Number, CheckGroup, SiteCode, PID, PartCode, Remark, IsND, IsGL, "
                        + "IsCPWD, IsJWGZ, IsZRGZ, IsTY, CreateUser, CreateDate) values (@MID, @Number, @CheckGroup, @SiteCode, @PID, @PartCode, @Remark, @IsND, @IsGL, "
                        + "@IsCPWD, @IsJWGZ, @IsZRGZ, @IsTY, @UserID, getdate()); insert into MES_PIDRegisterDetail (ID, MID, PID, PartCode, Qty) "
                        + "values (newid(), @MID, @PID, @PartCode, 1)";
                }
                // Only a positive affected-row count closes the page. Otherwise the page stays
                // open with its values, so the user can try again.
                if (await AppData.session.DoSQL(sql, pars) > 0)
                    await Navigation.PopAsync();
                else
                    pidRegister.Msg = "保存失败";
            }
            IsBusy = false;
        }

        private async void Detail_Clicked(object sender, EventArgs e)
        {
            // Rows are read by the register's ID (an empty string when it has not been saved yet)
            // and ordered by PID. A missing result becomes an empty list.
            JObject jo = await AppData.session.GetData("select d.ID, d.MID, d.PID, d.Qty, d.PartCode, p.PartName, p.PartPicture from MES_PIDRegisterDetail d "
                + "left join MDC_Part p on p.PartCode = d.PartCode where d.MID = @MID order by d.PID", new Dictionary<string, object> { ["MID"] = pidRegister.ID ?? "" });
            var details = new ObservableCollection<PIDRegisterDetail>((jo?["Table"]?.ToArray() ?? new JToken[0]).Select(item => new PIDRegisterDetail
            {
                ID = Common.ConvertTo<string>(item["ID"], ""),
                MID = Common.ConvertTo<string>(item["MID"], ""),
                PID = Common.ConvertTo<string>(item["PID"], ""),
                Qty = Common.ConvertTo<decimal>(item["Qty"], 0m),
                PartCode = Common.ConvertTo<string>(item["PartCode"], ""),
                PartName = Common.ConvertTo<string>(item["PartName"], ""),
                PartPicture = Common.ConvertTo<string>(item["PartPicture"], ""),
            }));
            // The detail page is given this page's title.
            await Navigation.PushAsync(new FrmPIDRegisterDetail(details) { Title = Title });
        }
    }
}
