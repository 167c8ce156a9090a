/*
 * Loads patrol check orders for the current user's sites into a bindable collection and exposes
 * flags and a message that tell the view whether to show the list or an empty-state notice.
 * ExecuteGetItemsCommand queries the session, maps each row of the "Table" result into a
 * PatrolCheckOrder, and then sets IsShowEmptyListItems and ShowListItemsMsg. IsBusy keeps a second
 * load from starting while one is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    public class PatrolCheckOrderViewModel : JALRANO.Core.BaseViewModel<PatrolCheckOrder>
    {
        private bool _isShowEmptyListItems;
        private bool _isShowmore;
        private string _showListItemsMsg;
        public ObservableCollection<PatrolCheckOrder> potrolCheckListItems { get; set; }
        public PatrolCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<PatrolCheckOrder>();
        }
        /// <summary>
        /// Setting this also sets IsShowMore to its opposite, so the two flags never need to be set
        /// separately.
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get
            {
                return _isShowEmptyListItems;
            }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
                IsShowMore = !_isShowEmptyListItems;
            }
        }
        public bool IsShowMore
        {
            get
            {
                return _isShowmore;
            }
            set
            {
                SetProperty(ref _isShowmore, value);
            }
        }
        public string ShowListItemsMsg
        {
            get
            {
                return _showListItemsMsg;
            }
            set
            {
                SetProperty(ref _showListItemsMsg, value);
            }
        }

        /// <summary>
        /// With isRefsh false the fetched page is appended to the existing items, which suits
        /// paging; with true the list is replaced.
        /// </summary>
        public async Task ExecuteGetItemsCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            // An overlapping call returns at once and loads nothing, and it leaves the flags and
            // message unchanged.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // A null user ID becomes empty, and single quotes are doubled so the value stays
                // inside the quoted SQL literal, for example O'Neil becomes O''Neil.
                var userId = (Core.AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''");
                var sql = @"select * from [VW_MES_PatrolOrder] with(nolock) where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='" + userId + "')";
                // The filter, sort order and paging values are passed through to GetData alongside
                // the site-restricted query.
                var dataPage = await Core.AppData.session.GetData(sql, filter, orderby, page, pagesize);
                if (dataPage != null && dataPage.Count > 0)
                {
                    if (dataPage.ContainsKey("Table"))
                    {
                        try
                        {
                            var dataList = dataPage["Table"].ToArray();
                            if (isRefsh)
                            {
                                // Clearing happens only after a "Table" result is found, so a
                                // refresh that returns no data leaves the old items in place.
                                potrolCheckListItems.Clear();
                            }
                            foreach (var data in dataList)
                            {
                                var checkOrder = new PatrolCheckOrder();
                                checkOrder.ID = Core.Common.ConvertTo<string>(data["ID"], string.Empty);
                                checkOrder.Number = Core.Common.ConvertTo<string>(data["Number"], string.Empty);
                                checkOrder.PatrolOrderStatus = Core.Common.ConvertTo<string>(data["CheckStatus"], string.Empty);
                                checkOrder.SiteCode = Core.Common.ConvertTo<string>(data["SiteCode"], string.Empty);
                                checkOrder.SiteName = Core.Common.ConvertTo<string>(data["SiteName"], string.Empty);
                                checkOrder.CreateDate = Core.Common.ConvertTo<DateTime>(data["CreateDate"], DateTime.Now);

                                potrolCheckListItems.Add(checkOrder);
                            }

                            // This tests the whole collection, not just this page, so an empty
                            // later page still counts as non-empty when earlier pages were loaded.
                            if (potrolCheckListItems.Count > 0)
                            {
                                IsShowEmptyListItems = false;
                            }
                            else
                            {
                                IsShowEmptyListItems = true;
                                ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
                            }
                        }
                        catch (Exception ex)
                        {
                            IsShowEmptyListItems = true;
                            ShowListItemsMsg = ex.Message;
                        }
                    }
                    else
                    {
                        // The empty state is also shown when the result has no "Table" entry.
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
                    }
                }
                else
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
                }
            }
            catch (Exception Ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = Ex.Message;
            }
            finally
            {
                // Resetting IsBusy in finally lets the next call run even after an exception.
                IsBusy = false;
            }
        }
    }
}
