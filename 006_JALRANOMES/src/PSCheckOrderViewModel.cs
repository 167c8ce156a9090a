/*
 * Loads completed check orders for the sites the current user may access and exposes them as a
 * bindable list, along with flags and a message that tell the view whether to show the list or an
 * empty-state text. ExecuteGetItemsCommand builds a query, fetches one page through
 * AppData.session.GetData, maps each row of the returned "Table" array into a QCSCheckOrder, and
 * then sets IsShowEmptyListItems and ShowListItemsMsg from the outcome. IsShowEmptyListItems in
 * turn always drives IsShowMore, so the two flags stay opposite. The IsBusy flag makes overlapping
 * calls return at once instead of loading twice.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    public class PSCheckOrderViewModel : BaseViewModel<QCSCheckOrder>
    {
        /// <summary>
        /// Rows are appended page by page and removed only on a refresh, so the collection holds
        /// every page loaded since the last refresh.
        /// </summary>
        public ObservableCollection<QCSCheckOrder> potrolCheckListItems { get; set; }

        public PSCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<QCSCheckOrder>();
        }

        // 設定某個值來顯示 可不顯示EmptyListItems
        private bool _isShowEmptyListItems;
        /// <summary>
        /// Setting this also sets IsShowMore to its inverse, so code elsewhere only has to set this
        /// flag. For example, assigning true here leaves IsShowMore false.
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);

                // 根據是否顯示EmptyListItems的UI, 來決定是否顯示第一列的項目
                // 如果設為false 則會顯示第一列的項目
                // 如果設定為true 則會不顯示第一列的項目
                IsShowMore = !_isShowEmptyListItems;
            }
        }

        // 設定IsShowMore開關 來顯示第一列的項目是否可被顯示
        private bool _isShowmore;
        /// <summary>
        /// Nothing in this class assigns this except the IsShowEmptyListItems setter, so any value
        /// set directly is overwritten the next time that flag changes.
        /// </summary>
        public bool IsShowMore
        {
            get { return _isShowmore; }
            set
            {
                SetProperty(ref _isShowmore, value);
            }
        }

        // 設定清單的顯示訊息
        private string _showListItemsMsg;
        /// <summary>
        /// Holds either the "NotContext" text looked up from the session or the message of a caught
        /// exception, depending on how loading ended.
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }


        /// <summary>
        /// isRefsh decides whether earlier rows are cleared; filter, orderby, page and pagesize go
        /// unchanged to GetData.
        /// </summary>
        public async Task ExecuteGetItemsCommand(Boolean isRefsh, string filter, string orderby, int page, int pagesize)
        {
            // A call made while another load is running returns without doing anything, so it
            // neither waits for that load nor queues a reload.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // A null user ID becomes an empty string, and each single quote is doubled so the
                // ID stays inside the quoted SQL literal, e.g. O'Neil becomes O''Neil.
                string userId = (AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''");
                // The subquery limits the rows to site codes listed for this user in
                // VW_MDC_SiteValid.
                string query = @"select * from VW_QCS_CheckOrder_CompletePS where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='" + userId + "')";
                JObject jo = await AppData.session.GetData(query, filter, orderby, page, pagesize);

                // A result counts as data only if it is non-null, has at least one property and
                // contains a "Table" key; anything else takes the empty-state branch.
                if ((jo != null) && (jo.Count > 0) && jo.ContainsKey("Table"))
                {
                    try
                    {
                        JToken[] ja = jo["Table"].ToArray<JToken>();
                        // The clear happens only after data has arrived, so a failed refresh
                        // leaves the old rows on screen; with isRefsh false, for example on page
                        // 2, the new rows are added after the page 1 rows.
                        if (isRefsh == true)
                            potrolCheckListItems.Clear();

                        foreach (JToken item in ja)
                        {
                            // Each column is read by name from the row; some columns, such as
                            // Number, are read twice, and the later read wins.
                            QCSCheckOrder spitem = new QCSCheckOrder();
                            spitem.ID = Common.ConvertTo<string>(item["ID"], string.Empty);
                            spitem.Number = Common.ConvertTo<string>(item["Number"], string.Empty);
                            spitem.CheckType = Common.ConvertTo<string>(item["CheckType"], string.Empty);
                            spitem.CheckQty = Common.ConvertTo<int>(item["CheckQty"], 0);
                            spitem.CheckStatus = Common.ConvertTo<string>(item["CheckStatus"], string.Empty);
                            spitem.CheckResult = Common.ConvertTo<bool>(item["CheckResult"], false);
                            spitem.Remark = Common.ConvertTo<string>(item["Remark"], string.Empty);
                            spitem.Ratio = Common.ConvertTo<int>(item["Ratio"], 0);
                            spitem.CheckRatio = Common.ConvertTo<int>(item["CheckRatio"], 0);
                            spitem.CheckOrderID = Common.ConvertTo<string>(item["CheckOrderID"], string.Empty);
                            spitem.CheckRuleInspectionID = Common.ConvertTo<string>(item["CheckRuleInspectionID"], string.Empty);
                            spitem.CheckMethod = Common.ConvertTo<string>(item["CheckMethod"], string.Empty);
                            spitem.PIDQty = Common.ConvertTo<int>(item["PIDQty"], 0);
                            spitem.OKQty = Common.ConvertTo<int>(item["OKQty"], 0);
                            spitem.NGQty = Common.ConvertTo<int>(item["NGQty"], 0);
                            spitem.LabelDetailQty = Common.ConvertTo<int>(item["LabelDetailQty"], 0);
                            spitem.CreateUser = Common.ConvertTo<string>(item["CreateUser"], string.Empty);
                            spitem.CreateUserName = Common.ConvertTo<string>(item["CreateUserName"], string.Empty);
                            spitem.CreateDate = Common.ConvertTo<DateTime>(item["CreateDate"], DateTime.Now);
                            spitem.UpdateUser = Common.ConvertTo<string>(item["UpdateUser"], string.Empty);
                            spitem.UpdateUserName = Common.ConvertTo<string>(item["UpdateUserName"], string.Empty);
                            spitem.UpdateDate = Common.ConvertTo<DateTime>(item["UpdateDate"], DateTime.Now);
                            spitem.Number = Common.ConvertTo<string>(item["Number"], string.Empty);
                            spitem.SiteCode = Common.ConvertTo<string>(item["SiteCode"], string.Empty);
                            spitem.SiteName = Common.ConvertTo<string>(item["SiteName"], string.Empty);
                            spitem.PartCode = Common.ConvertTo<string>(item["PartCode"], string.Empty);
                            spitem.PartName = Common.ConvertTo<string>(item["PartName"], string.Empty);
                            spitem.PartType = Common.ConvertTo<string>(item["PartType"], string.Empty);
                            spitem.PartSpec = Common.ConvertTo<string>(item["PartSpec"], string.Empty);
                            spitem.PartPicture = Common.ConvertTo<string>(item["PartPicture"], string.Empty);
                            spitem.RoutingID = Common.ConvertTo<string>(item["RoutingID"], string.Empty);
                            spitem.RoutingCode = Common.ConvertTo<string>(item["RoutingCode"], string.Empty);
                            spitem.RoutingDetailID = Common.ConvertTo<string>(item["RoutingDetailID"], string.Empty);
                            spitem.ProcessStep = Common.ConvertTo<string>(item["ProcessStep"], string.Empty);
                            spitem.ProcessStepCode = Common.ConvertTo<string>(item["ProcessStepCode"], string.Empty);
                            spitem.ProcessStepName = Common.ConvertTo<string>(item["ProcessStepName"], string.Empty);
                            spitem.ProcessStepDesciption = Common.ConvertTo<string>(item["ProcessStepDesciption"], string.Empty);
                            spitem.ProcessTypeName = Common.ConvertTo<string>(item["ProcessTypeName"], string.Empty);
                            spitem.SupplierCode = Common.ConvertTo<string>(item["SupplierCode"], string.Empty);
                            spitem.SupplierName = Common.ConvertTo<string>(item["SupplierName"], string.Empty);
                            spitem.Req = Common.ConvertTo<string>(item["Req"], string.Empty);
                            spitem.ScatterOrderID = Common.ConvertTo<string>(item["ScatterOrderID"], string.Empty);
                            spitem.ScatterorderNumber = Common.ConvertTo<string>(item["ScatterorderNumber"], string.Empty);
                            spitem.ScatterOrderQty = Common.ConvertTo<int>(item["ScatterOrderQty"], 0);
                            spitem.ScatterOrderOKQty = Common.ConvertTo<int>(item["ScatterOrderOKQty"], 0);
                            spitem.ScatterOrderNGQty = Common.ConvertTo<int>(item["ScatterOrderNGQty"], 0);
                            spitem.QualityorderID = Common.ConvertTo<string>(item["QualityorderID"], string.Empty);
                            spitem.QualityorderNumber = Common.ConvertTo<string>(item["QualityorderNumber"], string.Empty);
                            spitem.QualityQty = Common.ConvertTo<int>(item["QualityQty"], 0);
                            spitem.NoQualityQty = Common.ConvertTo<int>(item["NoQualityQty"], 0);
                            // Rows are added one at a time as they are mapped, so an exception
                            // partway through keeps the rows that were already added.
                            potrolCheckListItems.Add(spitem);

                        }
                        //判斷要顯示清單還是null的資料
                        if (potrolCheckListItems.Count > 0)
                        {
                            //資料可用 故不顯示NullMessage
                            IsShowEmptyListItems = false;
                        }
                        else
                        {
                            //如果抓到的項目數為0個
                            //故要顯示NullMessage
                            IsShowEmptyListItems = true;
                            // The empty-state text is requested only when the collection ends up
                            // empty.
                            ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        }

                    }
                    catch (Exception ex)
                    {
                        //如果出現異常 故要顯示NullMessage
                        IsShowEmptyListItems = true;
                        // An exception while mapping rows shows its message as the empty-state
                        // text, even though rows added before the failure stay in the collection.
                        ShowListItemsMsg = ex.Message;
                    }
                }
                else
                {
                    //故要顯示NullMessage
                    IsShowEmptyListItems = true;
                    // The same "NotContext" text is used when the response is null, empty or has
                    // no "Table".
                    ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }

            }
            catch (Exception ex)
            {
                //如果發生例外情況 故要顯示NullMessage
                IsShowEmptyListItems = true;
                // This catch covers failures in building the query, in GetData and in the GetMsg
                // lookups that sit outside the inner try.
                ShowListItemsMsg = ex.Message;
            }
            finally
            {
                // IsBusy is reset in finally, so the next call can run even after an exception.
                IsBusy = false;
            }
        }

    }
}
