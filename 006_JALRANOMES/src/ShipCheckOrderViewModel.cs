/*
 * Loads one page of shipment check orders for the sites the current user may access, turns each
 * returned JSON row into a QCSCheckOrder, and sets flags that tell the view whether to show an
 * empty-list message or a load-more button. ExecuteGetItemsCommand is the only loader: it guards
 * on IsBusy, queries through AppData.session.GetData, then either rebuilds or appends to
 * potrolCheckListItems. Every outcome (rows, no rows, or an exception) ends with
 * IsShowEmptyListItems and, where needed, ShowListItemsMsg assigned. Assigning
 * IsShowEmptyListItems also sets IsShowMore, so the two flags stay opposite.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    public class ShipCheckOrderViewModel : BaseViewModel<QCSCheckOrder>
    {

        #region ListItems

        /// <summary>
        /// Created once in the constructor and never replaced. A refresh clears it and a later page
        /// appends to it, so the view keeps the same instance throughout.
        /// </summary>
        public ObservableCollection<QCSCheckOrder> potrolCheckListItems { get; set; }

        private bool _isShowEmptyListItems;

        /// <summary>
        /// 是否显示空工单
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
                // Load-more is shown exactly when the empty message is hidden. Writing IsShowMore
                // directly breaks this pairing until IsShowEmptyListItems is next assigned.
                IsShowMore = !_isShowEmptyListItems;
            }
        }

        private bool _isShowmore;

        /// <summary>
        /// 是否显示加载更多按钮
        /// </summary>
        public bool IsShowMore
        {
            get { return _isShowmore; }
            set { SetProperty(ref _isShowmore, value); }
        }

        private string _showListItemsMsg;

        /// <summary>
        /// 显示列表错误信息
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        public ShipCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<QCSCheckOrder>();
        }

        /// <summary>
        /// 获取工单
        /// </summary>
        /// <param name="isRefsh"></param>
        /// <returns></returns>
        public async Task ExecuteGetItemsCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            // A call made while a load is running returns at once without querying. The finally
            // block resets IsBusy, so a failed load does not block later calls.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                //默认加上权限中心配置的站点
                var userId = (AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''");
                // The subquery limits rows to sites listed for this user. The caller's filter,
                // ordering and paging go to GetData as separate arguments rather than into this
                // text.
                var flt = string.Format("select * from VW_QCS_CheckOrder_Ship where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='{0}')", userId);
                var cs = await AppData.session.GetData(flt, filter, orderby, page, pagesize);
                // A null result, an empty result or one without a "Table" entry all take the else
                // branch. That branch shows the configured "NotContext" message and leaves the
                // current list untouched.
                if (cs != null && cs.Count > 0 && cs.ContainsKey("Table"))
                {
                    try
                    {
                        var items = cs["Table"].ToArray();

                        // Clearing happens only after data has arrived and been read into an
                        // array. If the query or ToArray throws during a refresh, the previously
                        // shown items stay in the list.
                        if (isRefsh)
                            potrolCheckListItems.Clear();

                        foreach (JToken jd in items)
                        {
                            QCSCheckOrder cd = new QCSCheckOrder();
                            // The second argument to Common.ConvertTo is the value used when the
                            // field cannot give one, so text fields fall back to an empty string.
                            cd.ID = Common.ConvertTo<string>(jd["ID"], string.Empty);
                            cd.Number = Common.ConvertTo<string>(jd["Number"], string.Empty);
                            cd.CheckType = Common.ConvertTo<string>(jd["CheckType"], string.Empty);
                            // Quantity and ratio fields are read as int and then widened to
                            // decimal, so they carry whole numbers only.
                            cd.CheckQty = (decimal)Common.ConvertTo<int>(jd["CheckQty"], 0);
                            cd.CheckStatus = Common.ConvertTo<string>(jd["CheckStatus"], string.Empty);
                            cd.CheckResult = Common.ConvertTo<bool>(jd["CheckResult"], false);
                            cd.Remark = Common.ConvertTo<string>(jd["Remark"], string.Empty);
                            cd.Ratio = (decimal)Common.ConvertTo<int>(jd["Ratio"], 0);
                            cd.CheckRatio = (decimal)Common.ConvertTo<int>(jd["CheckRatio"], 0);
                            cd.CheckOrderID = Common.ConvertTo<string>(jd["CheckOrderID"], string.Empty);
                            cd.CheckRuleInspectionID = Common.ConvertTo<string>(jd["CheckRuleInspectionID"], string.Empty);

                            cd.CheckMethod = Common.ConvertTo<string>(jd["CheckMethod"], string.Empty);
                            cd.PIDQty = Common.ConvertTo<int>(jd["PIDQty"], 0);
                            cd.OKQty = (decimal)Common.ConvertTo<int>(jd["OKQty"], 0);
                            cd.NGQty = (decimal)Common.ConvertTo<int>(jd["NGQty"], 0);
                            cd.SurplusQty = (decimal)Common.ConvertTo<int>(jd["SurplusQty"], 0);
                            cd.LabelDetailQty = (decimal)Common.ConvertTo<int>(jd["LabelDetailQty"], 0);
                            cd.ArrivalQty = (decimal)Common.ConvertTo<int>(jd["ArrivalQty"], 0);
                            cd.RejectionQty = (decimal)Common.ConvertTo<int>(jd["RejectionQty"], 0);


                            cd.CreateUser = Common.ConvertTo<string>(jd["CreateUser"], string.Empty);

                            cd.CreateUserName = Common.ConvertTo<string>(jd["CreateUserName"], string.Empty);

                            // A missing creation or update date takes the time of loading rather
                            // than a fixed value.
                            cd.CreateDate = Common.ConvertTo<DateTime>(jd["CreateDate"], DateTime.Now);

                            cd.UpdateUser = Common.ConvertTo<string>(jd["UpdateUser"], string.Empty);

                            cd.UpdateUserName = Common.ConvertTo<string>(jd["UpdateUserName"], string.Empty);

                            cd.UpdateDate = Common.ConvertTo<DateTime>(jd["UpdateDate"], DateTime.Now);


                            cd.Number = Common.ConvertTo<string>(jd["Number"], string.Empty);

                            cd.SiteCode = Common.ConvertTo<string>(jd["SiteCode"], string.Empty);

                            cd.SiteName = Common.ConvertTo<string>(jd["SiteName"], string.Empty);

                            cd.PartCode = Common.ConvertTo<string>(jd["PartCode"], string.Empty);

                            cd.PartName = Common.ConvertTo<string>(jd["PartName"], string.Empty);

                            cd.PartType = Common.ConvertTo<string>(jd["PartType"], string.Empty);

                            cd.PartSpec = Common.ConvertTo<string>(jd["PartSpec"], string.Empty);
                            cd.PartPicture = Common.ConvertTo<string>(jd["PartPicture"], string.Empty);

                            cd.RoutingID = Common.ConvertTo<string>(jd["RoutingID"], string.Empty);

                            cd.RoutingCode = Common.ConvertTo<string>(jd["RoutingCode"], string.Empty);

                            cd.RoutingDetailID = Common.ConvertTo<string>(jd["RoutingDetailID"], string.Empty);

                            cd.ProcessStep = Common.ConvertTo<string>(jd["ProcessStep"], string.Empty);

                            cd.ProcessStepCode = Common.ConvertTo<string>(jd["ProcessStepCode"], string.Empty);

                            cd.ProcessStepName = Common.ConvertTo<string>(jd["ProcessStepName"], string.Empty);

                            cd.ProcessStepDesciption = Common.ConvertTo<string>(jd["ProcessStepDesciption"], string.Empty);

                            cd.ProcessTypeName = Common.ConvertTo<string>(jd["ProcessTypeName"], string.Empty);

                            cd.SupplierCode = Common.ConvertTo<string>(jd["SupplierCode"], string.Empty);

                            cd.SupplierName = Common.ConvertTo<string>(jd["SupplierName"], string.Empty);

                            cd.Lot = Common.ConvertTo<string>(jd["Lot"], string.Empty);
                            cd.Req = Common.ConvertTo<string>(jd["Req"], string.Empty);

                            potrolCheckListItems.Add(cd);

                        }

                        // The count covers the whole collection, not just this page. For example,
                        // if page 3 (not a refresh) returns zero rows while 40 items are already
                        // loaded, Count is 40, the empty flag stays false and load-more stays
                        // visible.
                        if (potrolCheckListItems.Count > 0)
                        {
                            IsShowEmptyListItems = false;
                        }
                        else
                        {
                            IsShowEmptyListItems = true;
                            //读取配置表文字
                            ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        }

                    }
                    catch (Exception ex)
                    {
                        // Rows mapped before the exception remain in the collection, and the
                        // exception text is shown as the list message.
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = ex.Message;
                    }
                }
                else
                {
                    IsShowEmptyListItems = true;
                    //读取配置表文字
                    ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }

            }
            catch (Exception ex)
            {
                // Catches failures from GetData and from GetMsg. The exception text replaces the
                // configured message in this case.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
            finally
            {
                // Runs on every path after the busy flag was set, including failures, so the next
                // call can proceed.
                IsBusy = false;
            }
        }
        #endregion



    }
}
