/*
 * Loads pages of PID registrations, limited to the sites the current user may use, into one
 * observable collection that the list binds to. Each call either replaces the collection (refresh)
 * or appends a page, then sets the empty-state flag and its message. A failure does not throw: its
 * message is shown in that same empty-state slot.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    /// <summary>The PID registrations of the user's sites, a page at a time (FrmPIDRegisterList).</summary>
    public class PIDViewModel : BaseViewModel<PIDRegister>
    {
        /// <summary>
        /// Bound by the list. It is cleared only on refresh, so paging calls keep adding to it.
        /// </summary>
        public ObservableCollection<PIDRegister> pidListItems { get; set; } = new ObservableCollection<PIDRegister>();

        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems { get => _isShowEmptyListItems; set => SetProperty(ref _isShowEmptyListItems, value); }
        private string _showListItemsMsg;
        public string ShowListItemsMsg { get => _showListItemsMsg; set => SetProperty(ref _showListItemsMsg, value); }

        public async Task ExecuteGetItemsCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            try
            {
                // Single quotes are doubled because the user ID is spliced into a quoted SQL
                // literal. A null user ID becomes empty.
                string userId = (AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''");
                // Filter, ordering and paging are passed to GetData alongside the base query, so
                // the caller's page and pagesize decide which rows come back.
                JObject jo = await AppData.session.GetData("select * from VW_MES_PIDRegister where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='" + userId + "')",
                    filter, orderby, page, pagesize);
                // Clearing waits until the new rows have been read. On refresh the old rows stay
                // visible during the fetch, and they stay if the fetch throws.
                if (isRefsh) pidListItems.Clear();
                foreach (JToken item in jo?["Table"]?.ToArray() ?? new JToken[0])
                {
                    pidListItems.Add(new PIDRegister
                    {
                        ID = Common.ConvertTo<string>(item["ID"], ""),
                        Number = Common.ConvertTo<string>(item["Number"], ""),
                        CheckGroup = Common.ConvertTo<string>(item["CheckGroup"], ""),
                        PID = Common.ConvertTo<string>(item["PID"], ""),
                        PartCode = Common.ConvertTo<string>(item["PartCode"], ""),
                        PartName = Common.ConvertTo<string>(item["PartName"], ""),
                        Remark = Common.ConvertTo<string>(item["Remark"], ""),
                        IsND = Common.ConvertTo<bool>(item["IsND"], false),
                        IsGL = Common.ConvertTo<bool>(item["IsGL"], false),
                        IsCPWD = Common.ConvertTo<bool>(item["IsCPWD"], false),
                        IsJWGZ = Common.ConvertTo<bool>(item["IsJWGZ"], false),
                        IsZRGZ = Common.ConvertTo<bool>(item["IsZRGZ"], false),
                        IsTY = Common.ConvertTo<bool>(item["IsTY"], false),
                        CreateUser = Common.ConvertTo<string>(item["CreateUser"], ""),
                        CreateUserName = Common.ConvertTo<string>(item["CreateUserName"], ""),
                        CreateDate = Common.ConvertTo<DateTime>(item["CreateDate"], DateTime.MinValue),
                        UpdateUser = Common.ConvertTo<string>(item["UpdateUser"], ""),
                        UpdateUserName = Common.ConvertTo<string>(item["UpdateUserName"], ""),
                        UpdateDate = Common.ConvertTo<DateTime>(item["UpdateDate"], DateTime.MinValue),
                    });
                }
                // Judged on the whole collection, not just this page: an empty later page that
                // follows full ones leaves the flag false.
                IsShowEmptyListItems = pidListItems.Count == 0;
                if (IsShowEmptyListItems) ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
            catch (Exception ex)
            {
                // Any failure, including one inside GetMsg, is shown through the empty-state view.
                // Rows already in the list are left in place.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
    }
}
