/*
 * Loads pages of special check orders limited to the current user's valid sites and maps each
 * returned row into a QCSCheckOrder in a bindable collection. ExecuteGetItemsCommand builds the
 * site-restricted query, hands filter, ordering and paging to the session's GetData, and reads the
 * "Table" array from the reply. Every outcome ends by setting IsShowEmptyListItems, which also
 * sets IsShowMore to the opposite value, and ShowListItemsMsg carries the empty-state or error
 * text. IsBusy stops a second load from starting while one is running.
 */
namespace JALRANO.MES
{
    using JALRANO.Core;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    public class SpecialCheckOrderViewModel : BaseViewModel<QCSCheckOrder>
    {
        /// <summary>
        /// Rows from each page are appended here; it is cleared only when a refresh returns a
        /// "Table".
        /// </summary>
        public ObservableCollection<QCSCheckOrder> potrolCheckListItems { get; set; }

        private bool _isShowEmptyListItems = false;
        private bool _isShowmore = false;

        public SpecialCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<QCSCheckOrder>();

        }
        public bool IsShowEmptyListItems
        {
            get => _isShowEmptyListItems;
            set
            {
                _ = SetProperty(ref _isShowEmptyListItems, value);
                // Keeps the two flags opposite: an empty list hides the show-more option, and a
                // filled list enables it.
                IsShowMore = !_isShowEmptyListItems;
            }
        }


        public bool IsShowMore
        {
            get => _isShowmore;
            set => SetProperty(ref _isShowmore, value);
        }

        private string _showListItemsMsg = null;

        public string ShowListItemsMsg
        {
            get => _showListItemsMsg;
            set => SetProperty(ref _showListItemsMsg, value);
        }

        /// <summary>
        /// With isRefsh true the list is replaced; with false the page's rows are appended after
        /// the existing ones.
        /// </summary>
        public async Task ExecuteGetItemsCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            // A call made while a load is running is dropped, not queued.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Single quotes in the user ID are doubled so the value stays inside the quoted
                // literal; a null ID becomes an empty string.
                string sql = "select * from [VW_QCS_CheckOrder_Special] with(nolock) where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='" + (AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''") + "')";
                JObject json = await AppData.session.GetData(sql, filter, orderby, page, pagesize, null);
                if (json != null && json.Count > 0)
                {
                    if (json.ContainsKey("Table"))
                    {
                        try
                        {
                            var items = json["Table"].ToArray();
                            // Clearing happens only once a "Table" has arrived, so an empty or
                            // missing reply keeps the old rows.
                            if (isRefsh)
                                potrolCheckListItems.Clear();

                            foreach (var item in items)
                            {
                                var x = new QCSCheckOrder();
                                x.ScatterOrderID = Common.ConvertTo(item["ScatterOrderID"], string.Empty);
                                x.ID = Common.ConvertTo(item["ID"], string.Empty);
                                x.Number = Common.ConvertTo(item["Number"], string.Empty);
                                x.CheckStatus = Common.ConvertTo(item["CheckStatus"], string.Empty);
                                x.SiteCode = Common.ConvertTo(item["SiteCode"], string.Empty);
                                x.SiteName = Common.ConvertTo(item["SiteName"], string.Empty);
                                x.CreateDate = Common.ConvertTo(item["CreateDate"], DateTime.Now);
                                potrolCheckListItems.Add(x);
                            }
                            // Checks the whole collection, so an empty later page still counts as
                            // a filled list if earlier pages loaded rows.
                            if (potrolCheckListItems.Count > 0)
                            {
                                IsShowEmptyListItems = false;
                            }
                            else
                            {
                                IsShowEmptyListItems = true;
                                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");

                            }

                        }
                        catch (Exception e)
                        {
                            // Rows added before the failing row stay in the collection, while the
                            // empty state shows the exception text.
                            IsShowEmptyListItems = true;
                            ShowListItemsMsg = e.Message;
                        }
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }

                }
                else
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }


            }
            catch (Exception e)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = e.Message;
            }
            finally
            {
                // Runs even after an exception, so later loads are not blocked.
                IsBusy = false;
            }
        }

    }
}
