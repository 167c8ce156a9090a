/*
 * Loads the quality-check orders visible to the current user into a bindable collection, one page
 * at a time, and sets the empty-list and show-more flags the view binds to. ExecuteGetItemsCommand
 * builds a query limited to the user's valid sites. It passes filter, ordering and paging through
 * to the session's GetData, maps each row of the returned Table into a QCSCheckOrder and appends
 * it to potrolCheckListItems. IsBusy stays set for the whole call, so calls that overlap are
 * dropped rather than queued. Every failed or empty outcome leaves IsShowEmptyListItems true and a
 * message in ShowListItemsMsg, and that setter keeps IsShowMore as its opposite.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
namespace JALRANO.MES
{
    public class QCSCheckOrderViewModel : BaseViewModel<QCSCheckOrder>
    {
        /// <summary>
        /// Keeps its contents across calls: a refresh clears it, and otherwise each page's rows are
        /// appended, so it holds every page loaded since the last refresh.
        /// </summary>
        public ObservableCollection<QCSCheckOrder> potrolCheckListItems { get; set; }
        private bool _isShowEmptyListItems;
        private bool _isShowmore;
        private string _showListItemsMsg;
        public QCSCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<QCSCheckOrder>();
        }

        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set {
                // Setting this flag also sets IsShowMore to the opposite value, so showing the
                // empty message hides the load-more control. IsShowMore can still be set on its
                // own without changing this flag.
                SetProperty(ref _isShowEmptyListItems, value);
                IsShowMore = !_isShowEmptyListItems;
            }
        }

        public bool IsShowMore
        {
            get { return _isShowmore; }
            set { SetProperty(ref _isShowmore, value); }
        }
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }
        public async Task ExecuteGetItemsCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            // A call made while another is still loading returns at once with no effect, and the
            // caller is not told it was skipped.
            if (IsBusy)
                return;

            // This is set before the try, so the finally below always clears it once the guard has
            // been passed.
            IsBusy = true;

            try
            {
                // Single quotes in the user ID are doubled so the value stays inside the quoted
                // literal built on the next line. If the conversion yields null, the ?. keeps
                // userId null, and interpolation then inserts nothing.
                string userId = Convert.ToString(Core.AppData.session.CurrentUser.UserID)?.Replace("'", "''");
                string sql = $"select * from VW_QCS_CheckOrder where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='{userId}')";

                // filter, orderby, page and pagesize are passed to GetData unchanged, and this
                // method does no paging of its own.
                var temp = await Core.AppData.session.GetData(sql, filter, orderby, page, pagesize, null);
                // Only a non-empty result that holds a Table key counts as data. Anything else
                // goes to the else branch, which shows the no-content message but leaves the
                // existing list untouched.
                if (temp != null && temp.Count > 0 && temp.ContainsKey("Table"))
                {
                    try
                    {
                        var checkOrders = temp["Table"].ToArray();
                        // With isRefsh false, loading page 2 after page 1 appends to the list. For
                        // example, 20 rows and then 20 more leave 40 items.
                        if (isRefsh)
                        {
                            potrolCheckListItems.Clear();
                        }

                        foreach (var data in checkOrders)
                        {
                            // Each column is converted with ConvertTo and a default for its type:
                            // empty string, 0, false, or DateTime.Now for dates.
                            QCSCheckOrder deitem_checkorder = new QCSCheckOrder();

                            deitem_checkorder.ID = JALRANO.Core.Common.ConvertTo<string>(data["ID"], string.Empty);
                            deitem_checkorder.Number = JALRANO.Core.Common.ConvertTo<string>(data["Number"], string.Empty);
                            deitem_checkorder.CheckType = JALRANO.Core.Common.ConvertTo<string>(data["CheckType"], string.Empty);
                            deitem_checkorder.CheckQty = JALRANO.Core.Common.ConvertTo<int>(data["CheckQty"], 0);
                            deitem_checkorder.CheckStatus = JALRANO.Core.Common.ConvertTo<string>(data["CheckStatus"], string.Empty);
                            deitem_checkorder.CheckResult = JALRANO.Core.Common.ConvertTo<bool>(data["CheckResult"], false);
                            deitem_checkorder.Remark = JALRANO.Core.Common.ConvertTo<string>(data["Remark"], string.Empty);
                            deitem_checkorder.Ratio = JALRANO.Core.Common.ConvertTo<int>(data["Ratio"], 0);
                            deitem_checkorder.CheckRatio = JALRANO.Core.Common.ConvertTo<int>(data["CheckRatio"], 0);
                            deitem_checkorder.CheckOrderID = JALRANO.Core.Common.ConvertTo<string>(data["CheckOrderID"], string.Empty);
                            deitem_checkorder.CheckRuleInspectionID = JALRANO.Core.Common.ConvertTo<string>(data["CheckRuleInspectionID"], string.Empty);

                            deitem_checkorder.CheckMethod = JALRANO.Core.Common.ConvertTo<string>(data["CheckMethod"], string.Empty);
                            deitem_checkorder.PIDQty = JALRANO.Core.Common.ConvertTo<int>(data["PIDQty"], 0);
                            deitem_checkorder.OKQty = JALRANO.Core.Common.ConvertTo<int>(data["OKQty"], 0);
                            deitem_checkorder.NGQty = JALRANO.Core.Common.ConvertTo<int>(data["NGQty"], 0);
                            deitem_checkorder.SurplusQty = JALRANO.Core.Common.ConvertTo<int>(data["SurplusQty"], 0);
                            deitem_checkorder.LabelDetailQty = JALRANO.Core.Common.ConvertTo<int>(data["LabelDetailQty"], 0);

                            deitem_checkorder.ArrivalQty = JALRANO.Core.Common.ConvertTo<int>(data["ArrivalQty"], 0);
                            deitem_checkorder.RejectionQty = JALRANO.Core.Common.ConvertTo<int>(data["RejectionQty"], 0);
                            deitem_checkorder.CreateUser = JALRANO.Core.Common.ConvertTo<string>(data["CreateUser"], string.Empty);
                            deitem_checkorder.CreateUserName = JALRANO.Core.Common.ConvertTo<string>(data["CreateUserName"], string.Empty);
                            deitem_checkorder.CreateDate = JALRANO.Core.Common.ConvertTo<DateTime>(data["CreateDate"], DateTime.Now);
                            deitem_checkorder.UpdateUser = JALRANO.Core.Common.ConvertTo<string>(data["UpdateUser"], string.Empty);
                            deitem_checkorder.UpdateUserName = JALRANO.Core.Common.ConvertTo<string>(data["UpdateUserName"], string.Empty);
                            deitem_checkorder.UpdateDate = JALRANO.Core.Common.ConvertTo<DateTime>(data["UpdateDate"], DateTime.Now);
                            deitem_checkorder.Number = JALRANO.Core.Common.ConvertTo<string>(data["Number"], string.Empty);
                            deitem_checkorder.SiteCode = JALRANO.Core.Common.ConvertTo<string>(data["SiteCode"], string.Empty);
                            deitem_checkorder.SiteName = JALRANO.Core.Common.ConvertTo<string>(data["SiteName"], string.Empty);

                            deitem_checkorder.PartCode = JALRANO.Core.Common.ConvertTo<string>(data["PartCode"], string.Empty);
                            deitem_checkorder.PartName = JALRANO.Core.Common.ConvertTo<string>(data["PartName"], string.Empty);
                            deitem_checkorder.PartType = JALRANO.Core.Common.ConvertTo<string>(data["PartType"], string.Empty);
                            deitem_checkorder.PartSpec = JALRANO.Core.Common.ConvertTo<string>(data["PartSpec"], string.Empty);
                            deitem_checkorder.PartPicture = JALRANO.Core.Common.ConvertTo<string>(data["PartPicture"], string.Empty);
                            deitem_checkorder.RoutingID = JALRANO.Core.Common.ConvertTo<string>(data["RoutingID"], string.Empty);
                            deitem_checkorder.RoutingCode = JALRANO.Core.Common.ConvertTo<string>(data["RoutingCode"], string.Empty);
                            deitem_checkorder.RoutingDetailID = JALRANO.Core.Common.ConvertTo<string>(data["RoutingDetailID"], string.Empty);
                            deitem_checkorder.ProcessStep = JALRANO.Core.Common.ConvertTo<string>(data["ProcessStep"], string.Empty);
                            deitem_checkorder.ProcessStepCode = JALRANO.Core.Common.ConvertTo<string>(data["ProcessStepCode"], string.Empty);
                            deitem_checkorder.ProcessStepName = JALRANO.Core.Common.ConvertTo<string>(data["ProcessStepName"], string.Empty);
                            deitem_checkorder.ProcessStepDesciption = JALRANO.Core.Common.ConvertTo<string>(data["ProcessStepDesciption"], string.Empty);
                            deitem_checkorder.ProcessTypeName = JALRANO.Core.Common.ConvertTo<string>(data["ProcessTypeName"], string.Empty);
                            deitem_checkorder.SupplierCode = JALRANO.Core.Common.ConvertTo<string>(data["SupplierCode"], string.Empty);
                            deitem_checkorder.SupplierName = JALRANO.Core.Common.ConvertTo<string>(data["SupplierName"], string.Empty);
                            deitem_checkorder.Lot = JALRANO.Core.Common.ConvertTo<string>(data["Lot"], string.Empty);
                            deitem_checkorder.Req = JALRANO.Core.Common.ConvertTo<string>(data["Req"], string.Empty);
                            potrolCheckListItems.Add(deitem_checkorder);
                        }

                        // The check is on the whole list, not on this page. Appending an empty
                        // page 3 to 40 loaded items still counts as non-empty, so the empty
                        // message appears only when nothing is loaded at all.
                        if (potrolCheckListItems.Count > 0)
                        {
                            IsShowEmptyListItems = false;
                        }
                        else
                        {
                            IsShowEmptyListItems = true;
                            // The text is fetched by the key "NotContext" through the session, so
                            // it depends on the session's message lookup rather than a fixed
                            // string.
                            ShowListItemsMsg = await JALRANO.Core.AppData.session.GetMsg("NotContext");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while mapping rows leaves any items already added in the list,
                        // but still raises the empty flag and shows the exception text.
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = ex.Message;
                    }

                }
                else
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = await JALRANO.Core.AppData.session.GetMsg("NotContext");
                }
            }
            catch (Exception e)
            {
                // Reached by failures outside the mapping, such as those raised while building the
                // query or by GetData, or by GetMsg in the else branch. The exception text becomes
                // the shown message.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = e.Message;
            }
            //执行完成
            finally
            {
                // Runs on every path after the busy guard, including the failures above, so a
                // failed load does not block later calls.
                IsBusy = false;
            }
        }

    }
}
