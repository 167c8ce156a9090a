/*
 * Loads a page of check orders for the current user's valid sites through a remote query and maps
 * each returned row into a QCSCheckOrder held in an observable collection. ExecuteGetItemsCommand
 * is the only loader: an IsBusy flag drops calls that overlap a running load, each result page is
 * appended, and a refresh replaces the list instead. Afterwards it sets IsShowEmptyListItems and
 * ShowListItemsMsg to describe an empty or failed load. Setting IsShowEmptyListItems also sets
 * IsShowMore to the opposite value.
 */
using JALRANO.Core;
using JALRANO.MES;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
namespace JALRANO.MES
{
    public class RKCheckOrderViewModel : BaseViewModel<QCSCheckOrder>
    {
        private bool _isShowEmptyListItems;
        private bool _isShowmore;
        private string _showListItemsMsg;
        /// <summary>
        /// Grows across successive pages and is cleared only when a refresh call receives a usable
        /// "Table" result.
        /// </summary>
        public ObservableCollection<QCSCheckOrder> potrolCheckListItems { get; set; }

        public RKCheckOrderViewModel()
        {
            potrolCheckListItems = new ObservableCollection<QCSCheckOrder>();
        }


        /// <summary>
        /// 是否显示列表的提示信息
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
                // Showing the empty-list message hides "load more" and the reverse, but IsShowMore
                // has its own public setter and can still be changed independently afterwards.
                IsShowMore = !_isShowEmptyListItems;
            }
        }

        /// <summary>
        /// 是否显示加载更多
        /// </summary>
        public bool IsShowMore
        {
            get { return _isShowmore; }
            set { SetProperty(ref _isShowmore, value); }
        }

        /// <summary>
        /// 提示信息内容
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        /// <summary>
        /// 获取检验单
        /// </summary>
        public async Task ExecuteGetItemsCommand(bool isRefsh,string filter,string orderby,int page,int pagesize)
        {
            // A call made while another load is running returns at once, so the page it asked for
            // is never fetched.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Single quotes in the user ID are doubled, so O'Neil becomes O''Neil and stays
                // inside the SQL string literal. A null ID is replaced with an empty string.
                // Filter, ordering and paging are not put into this string but passed to GetData
                // separately.
                string sql = "select * from VW_QCS_CheckOrder_RK where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID='" + (AppData.session.CurrentUser.UserID ?? string.Empty).Replace("'", "''") + "')";
                JObject obj = await AppData.session.GetData(sql, filter, orderby, page, pagesize);
                // A null result, an empty object or a missing "Table" key is treated as no data.
                // In that case the current items are kept, even on a refresh.
                if (obj != null&&obj.Count>0&&obj.ContainsKey("Table"))
                {
                    try
                    {
                        JToken[] jts = obj["Table"].ToArray();
                        // Clearing happens only after a usable result has arrived. A refresh that
                        // fails before this point leaves the previous list on screen.
                        if (isRefsh)
                        {
                            potrolCheckListItems.Clear();
                        }
                        foreach (JToken jt in jts)
                        {
                            // Each field is read with a type-matched default: empty string, 0 or
                            // false. Missing or null values therefore do not stop the row from
                            // loading.
                            QCSCheckOrder item = new QCSCheckOrder();
                            item.ID = Common.ConvertTo(jt["ID"],string.Empty);
                            item.Number = Common.ConvertTo(jt["Number"], string.Empty);
                            item.CheckType = Common.ConvertTo(jt["CheckType"], string.Empty);
                            item.CheckQty = Common.ConvertTo(jt["CheckQty"], 0);
                            item.CheckStatus = Common.ConvertTo(jt["CheckStatus"], string.Empty);
                            item.CheckResult = Common.ConvertTo(jt["CheckResult"], false);
                            item.Remark = Common.ConvertTo(jt["Remark"], string.Empty);
                            item.Ratio = Common.ConvertTo(jt["Ratio"], 0);
                            item.CheckRatio = Common.ConvertTo(jt["CheckRatio"], 0);
                            item.CheckOrderID = Common.ConvertTo(jt["CheckOrderID"], string.Empty);
                            item.CheckRuleInspectionID = Common.ConvertTo(jt["CheckRuleInspectionID"], string.Empty);
                            item.CheckMethod = Common.ConvertTo(jt["CheckMethod"], string.Empty);
                            item.PIDQty = Common.ConvertTo(jt["PIDQty"], 0);
                            item.OKQty = Common.ConvertTo(jt["OKQty"], 0);
                            item.NGQty = Common.ConvertTo(jt["NGQty"], 0);
                            item.LabelDetailQty = Common.ConvertTo(jt["LabelDetailQty"], 0);
                            item.CreateUser = Common.ConvertTo(jt["CreateUser"], string.Empty);
                            item.CreateUserName = Common.ConvertTo(jt["CreateUserName"], string.Empty);
                            // A missing date becomes the current time at mapping, so it cannot be
                            // told apart from a real timestamp.
                            item.CreateDate = Common.ConvertTo(jt["CreateDate"], DateTime.Now);
                            item.UpdateUser = Common.ConvertTo(jt["UpdateUser"], string.Empty);
                            item.UpdateUserName = Common.ConvertTo(jt["UpdateUserName"], string.Empty);
                            item.UpdateDate = Common.ConvertTo(jt["UpdateDate"], DateTime.Now);
                            item.Number = Common.ConvertTo(jt["Number"], string.Empty);
                            item.SiteCode = Common.ConvertTo(jt["SiteCode"], string.Empty);
                            item.SiteName = Common.ConvertTo(jt["SiteName"], string.Empty);
                            item.PartCode = Common.ConvertTo(jt["PartCode"], string.Empty);
                            item.PartName = Common.ConvertTo(jt["PartName"], string.Empty);
                            item.PartType = Common.ConvertTo(jt["PartType"], string.Empty);
                            item.PartSpec = Common.ConvertTo(jt["PartSpec"], string.Empty);
                            item.PartPicture = Common.ConvertTo(jt["PartPicture"], string.Empty);
                            item.RoutingID = Common.ConvertTo(jt["RoutingID"], string.Empty);
                            item.RoutingCode = Common.ConvertTo(jt["RoutingCode"], string.Empty);
                            item.RoutingDetailID = Common.ConvertTo(jt["RoutingDetailID"], string.Empty);
                            item.ProcessStep = Common.ConvertTo(jt["ProcessStep"], string.Empty);
                            item.ProcessStepCode = Common.ConvertTo(jt["ProcessStepCode"], string.Empty);
                            item.ProcessStepName = Common.ConvertTo(jt["ProcessStepName"], string.Empty);
                            item.ProcessStepDesciption = Common.ConvertTo(jt["ProcessStepDesciption"], string.Empty);
                            item.ProcessTypeName = Common.ConvertTo(jt["ProcessTypeName"], string.Empty);
                            item.SupplierCode = Common.ConvertTo(jt["SupplierCode"], string.Empty);
                            item.SupplierName = Common.ConvertTo(jt["SupplierName"], string.Empty);
                            item.Req = Common.ConvertTo(jt["Req"], string.Empty);
                            item.ExecutiveOrderNumber = Common.ConvertTo(jt["ExecutiveOrderNumber"], string.Empty);
                            potrolCheckListItems.Add(item);
                        }
                        // The count covers the whole collection, not only this page. When
                        // appending, an empty later page still counts as a non-empty list and
                        // shows "load more".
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
                    catch (Exception ex1)
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = ex1.Message;
                    }
                }
                else
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
            finally
            {
                // Always runs, so a failed load cannot leave IsBusy set and block every later
                // call.
                IsBusy = false;
            }
        }

       
    }
}
