/*
 * Backs the location count screen. It loads the count sheets of one location at the user's site a
 * page at a time, turns each row into a CntLoc with its colour and step buttons, and runs the
 * server procedures that make a quick count or move a sheet's step. GetCntLocList fills
 * CntLocListItems and the list-state flags. CreateCntLoc and CntOperation report through
 * ShowResult, and CreateCntLoc reloads from page 0 when it succeeds. LocCode, Pageidx, IsEdit and
 * Model are read at call time.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.LabelCnt
{
    /// <summary>
    /// 库位盘点: the count sheets of a location of the user's site, a quick count for a location, and a sheet's steps.
    /// </summary>
    public class CntLocViewModel : BaseViewModel<CntLoc>
    {
        private UserMenu CurrUserMenu;
        /// <summary>"0": quick counts may be made</summary>
        public string Setting;
        public string IsVARConfirm;
        /// <summary>The sheets' steps may be taken</summary>
        public bool IsEdit;
        /// <summary>
        /// The zero-based page for GetCntLocList. Page 0 starts a new list.
        /// </summary>
        public int Pageidx;
        /// <summary>
        /// The number of rows per page. A full page turns IsShowMore on.
        /// </summary>
        public int PageSize = 10;
        public string Number;
        /// <summary>The sheet whose step is taken</summary>
        public CntLoc Model;
        public ObservableCollection<CntLoc> CntLocListItems { get; set; }

        public CntLocViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            CntLocListItems = new ObservableCollection<CntLoc>();
        }

        private bool _isShowCrateBtn;
        public bool IsShowCrateBtn
        {
            get { return _isShowCrateBtn; }
            set { SetProperty(ref _isShowCrateBtn, value); }
        }

        private string _locCode;
        public string LocCode
        {
            get { return _locCode; }
            set { SetProperty(ref _locCode, value); }
        }

        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private bool _isShowIcoMSG;
        public bool IsShowIcoMSG
        {
            get { return _isShowIcoMSG; }
            set { SetProperty(ref _isShowIcoMSG, value); }
        }

        private string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        private bool _isshowmore;
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        /// <summary>
        /// Page Pageidx of the sheets of the location LocCode (newest first); page 0 replaces the list, a later page adds to it.
        /// </summary>
        public async Task GetCntLocList()
        {
            try
            {
                var ps = new Dictionary<string, object>();
                ps.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
                ps.Add("Loc_Code", LocCode ?? "");
                // Pages are ordered by CntHeader_Number, newest first. With PageSize 10, Pageidx 1
                // asks for the 11th to 20th sheets.
                var data = await AppData.session.GetData("select * from VW_CntLoc where Site_ID = @Site_ID and Loc_Code = @Loc_Code", "", "CntHeader_Number desc", Pageidx, PageSize, ps);
                var rows = Utility.ToArray(data?["Table"]);
                // The "NotContext" message is fetched only for an empty first page, and it is
                // fetched before switching to the main thread. Otherwise the current message
                // stays. For example, no sheets on page 0 shows that message, while an empty page
                // 2 keeps both the list and its message.
                var msg = rows.Length == 0 && Pageidx == 0 ? await AppData.session.GetMsg("NotContext") : ShowListItemsMsg;
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // Changes to the ObservableCollection and the flags are made on the main
                    // thread.
                    if (Pageidx == 0)
                        CntLocListItems.Clear();
                    foreach (var row in rows)
                        CntLocListItems.Add(BindRow(row));
                    // A page holding exactly PageSize rows may have more after it. With PageSize
                    // 10, a page of 10 rows shows "more" and a page of 7 hides it. When the total
                    // is a multiple of PageSize, the last load fetches an empty page.
                    IsShowMore = rows.Length == PageSize;
                    IsShowIcoMSG = false;
                    // Counts the whole list, not just this page, so an empty later page still
                    // shows the rows loaded before it.
                    IsShowEmptyListItems = CntLocListItems.Count == 0;
                    ShowListItemsMsg = msg;
                });
            }
            catch (Exception ex)
            {
                // A failed load shows the exception text with the icon and marks the list empty.
                // The rows already loaded stay in the collection.
                IsShowEmptyListItems = true;
                IsShowIcoMSG = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        private CntLoc BindRow(JToken row)
        {
            var cl = new CntLoc
            {
                ID = ConvertHelper.ConvertTo(row["ID"], string.Empty),
                CntHeader_Number = ConvertHelper.ConvertTo(row["CntHeader_Number"], string.Empty),
                Status = ConvertHelper.ConvertTo(row["Status"], string.Empty),
                Site_Code = ConvertHelper.ConvertTo(row["Site_Code"], string.Empty),
                Site_Name = ConvertHelper.ConvertTo(row["Site_Name"], string.Empty),
                Loc_Code = ConvertHelper.ConvertTo(row["Loc_Code"], string.Empty),
                Loc_Name = ConvertHelper.ConvertTo(row["Loc_Name"], string.Empty),
                WH_Code = ConvertHelper.ConvertTo(row["WH_Code"], string.Empty),
                WH_Name = ConvertHelper.ConvertTo(row["WH_Name"], string.Empty),
                InventoryStatus_Code = ConvertHelper.ConvertTo(row["InventoryStatus_Code"], string.Empty),
                InventoryStatus_Name = ConvertHelper.ConvertTo(row["InventoryStatus_Name"], string.Empty),
                Msg = ConvertHelper.ConvertTo(row["Msg"], string.Empty),
                OperationTitle = ConvertHelper.ConvertTo(row["OperationTitle"], string.Empty),
                OperationBackTitle = ConvertHelper.ConvertTo(row["OperationBackTitle"], string.Empty),
            };
            // A step button shows only when editing is allowed and the server gave a title for
            // that direction. A blank title hides the button.
            cl.IsOperationVisible = IsEdit && cl.OperationTitle != "";
            cl.IsOperationBackVisible = IsEdit && cl.OperationBackTitle != "";
            // 新建 and 盘点中 are open, 已盘点 waits for the review, 已审核 is done.
            switch (cl.Status)
            {
                case "0":
                    cl.StatusColor = (Color)Application.Current.Resources["MsgColor"];
                    break;
                case "1":
                    cl.StatusColor = (Color)Application.Current.Resources["WarningColor"];
                    break;
                case "2":
                    cl.StatusColor = (Color)Application.Current.Resources["SelectBGColor"];
                    break;
                // Any status other than "0", "1" and "2", including an empty one, gets the done
                // colour.
                default:
                    cl.StatusColor = (Color)Application.Current.Resources["SucessColor"];
                    break;
            }
            return cl;
        }

        /// <summary>
        /// Takes Model's step on, or back (<paramref name="back"/>), and shows what the server answers.
        /// </summary>
        public async Task CntOperation(bool back)
        {
            // Model must be set before this call, or reading Model.ID throws. The server decides
            // from IsBack whether the step goes on or back. The list is not reloaded here.
            var ps = new Dictionary<string, object>();
            ps.Add("ID", Model.ID);
            ps.Add("IsBack", back);
            ps.Add("User", AppData.session.CurrentUser.Code);
            await ShowResult(await AppData.session.GetData("exec [dbo].[SP_CntLoc_Operation] @ID,@IsBack,@User", ps));
        }

        /// <summary>
        /// Makes a quick count of the location LocCode; once made, the list shows the location's sheets again.
        /// </summary>
        public async Task CreateCntLoc()
        {
            var ps = new Dictionary<string, object>();
            ps.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
            ps.Add("LocCode", LocCode);
            ps.Add("User", AppData.session.CurrentUser.Code);
            // Reloads from the first page only when the server reports success. Because sheets are
            // listed by number, newest first, a new sheet with the highest number shows at the
            // top.
            if (await ShowResult(await AppData.session.GetData("exec [dbo].[SP_CntLoc_Create] @Site_ID,@LocCode,@User", ps)))
            {
                Pageidx = 0;
                await GetCntLocList();
            }
        }

        /// <summary>Shows the Msg of the first row; true when its States is "1".</summary>
        private async Task<bool> ShowResult(JObject data)
        {
            // Only the first row of the table counts. When there is no data or no row, the message
            // is "数据异常" and the result is false.
            var row = Utility.ToArray(data?["Table"]).FirstOrDefault();
            // States must be exactly "1". A missing value or any other value counts as failure.
            bool isDone = row != null && ConvertHelper.ConvertTo(row["States"], "") == "1";
            await AppData.ShowMsg("系统提醒", row == null ? "数据异常" : ConvertHelper.ConvertTo(row["Msg"], ""), !isDone);
            return isDone;
        }
    }
}
