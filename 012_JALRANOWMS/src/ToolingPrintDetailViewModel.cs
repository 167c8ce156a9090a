/*
 * Loads one page of tooling rows for the sites the current session user may use, optionally
 * narrowed to one device code, and turns them into observable row objects for a list. GetOrderList
 * builds a parameterized SQL query and passes it to session.GetData along with Filters, the string
 * "DeviceCode", Pageidx and PageSize. A continuation on the captured synchronization context then
 * hands the JSON result to BindRows. BindRows fills ToolingPrintDetailItems and sets IsShowMore,
 * IsShowEmptyListItems and ShowListItemsMsg. A failure in either step shows the exception message
 * as the list's empty-state text.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;


namespace JALRANO.WMS
{
    /// <summary>
    /// One tooling row built by BindRows from a result row, with each property set through
    /// SetProperty.
    /// </summary>
    public class ToolingPrintDetail : BaseViewModel<ToolingPrintDetail>
    {
        private string id;
        private string sitecode;
        private string sitename;
        private string devicecode;
        private string devicename;
        /// <summary>
        /// Holds the collection the row was added to, so a row can reach the list that contains it.
        /// </summary>
        private ObservableCollection<ToolingPrintDetail> parentcollection;
        public ToolingPrintDetail() { }

        public string ID { get { return id; } set { SetProperty(ref id, value); } }
        public string SiteCode { get { return sitecode; } set { SetProperty(ref sitecode, value); } }
        public string SiteName { get { return sitename; } set { SetProperty(ref sitename, value); } }
        public string DeviceCode { get { return devicecode; } set { SetProperty(ref devicecode, value); } }
        public string DeviceName { get { return devicename; } set { SetProperty(ref devicename, value); } }
        public ObservableCollection<ToolingPrintDetail> ParentCollection { get { return parentcollection; } set { SetProperty(ref parentcollection, value); } }
    }
    /// <summary>
    /// 刀具列表
    /// </summary>
    public class ToolingPrintDetailViewModel : BaseViewModel<ToolingPrintDetail>
    {
        /// <summary>
        /// 刀具表
        /// </summary>
        public ObservableCollection<ToolingPrintDetail> ToolingPrintDetailItems { get; set; }
        /// <summary>
        /// 控制列表无数据时是否显示
        /// </summary>
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private string _devicecode;
        public string Functype;
        //分页大小
        public int PageSize = 20;
        /// <summary>
        /// 分页索引
        /// </summary>
        public int Pageidx;
        //过滤条件
        public string Filters = "";
        /// <summary>
        /// 打印的模板报表
        /// </summary>
        public string FormatCode = "";
        /// <summary>
        /// 特定的报表ID
        /// </summary>
        public string ReportID = "";
        /// <summary>
        /// 操作模板地点,刀具：入库，出库，借用
        /// </summary>
        public string Location = "";
        private bool _isshowmore;
        public ToolingPrintDetailViewModel()
        {
            ToolingPrintDetailItems = new ObservableCollection<ToolingPrintDetail>();

        }
        /// <summary>
        /// 控制列表无数据时是否显示
        /// </summary>  
        public bool IsShowEmptyListItems { get { return _isShowEmptyListItems; } set { SetProperty(ref _isShowEmptyListItems, value); } }
        /// <summary>
        /// 显示没有记录的提示
        /// </summary>
        public string ShowListItemsMsg { get { return _showListItemsMsg; } set { SetProperty(ref _showListItemsMsg, value); } }
        //刀具编码
        public string DeviceCode { get { return _devicecode; } set { SetProperty(ref _devicecode, value); } }
        public bool IsShowMore { get { return _isshowmore; } set { SetProperty(ref _isshowmore, value); } }

        /// <summary>
        /// 根据用户有效组织获取刀具列表
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {

                // The subquery keeps only sites that are valid for the current user and not
                // deleted, with the user ID bound as @UserID.
                string strwhere = @"select * from VW_MDC_Tooling where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                Dictionary<string, object> dicpar = new Dictionary<string, object>();
                dicpar.Add("UserID", AppData.session.CurrentUser.UserID);

                // A null, empty or whitespace DeviceCode adds no device condition, so every valid
                // site's tooling is returned.
                if (!string.IsNullOrWhiteSpace(DeviceCode))
                {
                    dicpar.Add("DeviceCode", DeviceCode);
                    strwhere += " and DeviceCode = @DeviceCode";
                }

                // FromCurrentSynchronizationContext throws InvalidOperationException when there is
                // no current synchronization context, and that lands in the catch below. Called
                // from the UI thread, it runs BindRows there, where the bound collection can
                // change.
                await AppData.session.GetData(strwhere, Filters, "DeviceCode", Pageidx, PageSize, dicpar).ContinueWith(a =>
                  {
                      if (a.IsCompleted)
                      {
                          // isRefsh is always true here, so each call replaces the list with the
                          // page just fetched rather than appending it.
                          BindRows(a.Result, true, PageSize);
                      }
                  }, TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch (Exception ex)
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }
       
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="sqlvalue">值</param>
        /// <param name="isRefsh">是否覆盖</param>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object or one without "Table" shows the "NotContext" message
            // and leaves the existing items unchanged.
            if (sqlvalue == null || sqlvalue.Count <= 0 || !sqlvalue.ContainsKey("Table"))
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                return;
            }
            try
            {

                JToken[] jrows = sqlvalue["Table"].ToArray();

                if (isRefsh)
                {
                    this.ToolingPrintDetailItems.Clear();
                }
                // More rows are offered only when a page comes back exactly full, for example 20
                // rows with a page size of 20.
                if (psize > 0 && jrows.Length == psize)
                {
                    IsShowMore = true;
                }
                else
                {
                    IsShowMore = false;
                }
                foreach (var tkrow in jrows)
                {
                    ToolingPrintDetail rowEntity = new ToolingPrintDetail();
                    // Each field is read by column name from the row token, with string.Empty
                    // given as the fallback to ConvertTo.
                    rowEntity.ID = Common.ConvertTo(tkrow["ID"], string.Empty);
                    rowEntity.SiteCode = Common.ConvertTo(tkrow["SiteCode"], string.Empty);
                    rowEntity.SiteName = Common.ConvertTo(tkrow["SiteName"], string.Empty);
                    rowEntity.DeviceCode = Common.ConvertTo(tkrow["DeviceCode"], string.Empty);
                    rowEntity.DeviceName = Common.ConvertTo(tkrow["DeviceName"], string.Empty);
                    rowEntity.ParentCollection = ToolingPrintDetailItems;
                    this.ToolingPrintDetailItems.Add(rowEntity);
                }
                // This checks the whole collection, not the new page. When appending, an empty
                // page still hides the empty message if earlier rows remain.
                if (ToolingPrintDetailItems.Count > 0)
                    this.IsShowEmptyListItems = false;
                else
                {
                    this.IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }
            }
            catch (Exception ex)
            {
                // If an error happens partway through the loop, the rows already added stay in the
                // list next to the error message.
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }
    }
}
