/*
 * Queries the VW_WMS_PID_Label_PackExtract_PR view for label rows at the sites the current user is
 * valid for, optionally narrowed to one LabelID, and shows them as PackModel items in an
 * observable list. A caller sets Code, Filters, Pageidx and PageSize, then awaits GetOrderList.
 * GetOrderList hands the query to AppData.session.GetData and queues BindRows on the main thread.
 * BindRows rebuilds PackModelItems and sets IsShowMore, IsShowEmptyListItems and ShowListItemsMsg,
 * which the page binds to. Both methods fall back to the empty state with a message when loading
 * fails.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace JALRANO.LabelPrint
{
    public class PackExtractListQryViewModel : BaseViewModel<PackModel>
    {
        /// <summary>
        /// Backing fields for the bindable properties below, each changed through SetProperty.
        /// </summary>
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private string _code;
        private bool _isshowmore;
         
        /// <summary>
        /// Filters is passed unchanged to GetData on every query.
        /// </summary>
        public string Functype, Filters = "", ReportID = "";
        /// <summary>
        /// Pageidx starts at 0 and PageSize at 20; both go to GetData, and PageSize also decides
        /// IsShowMore in BindRows.
        /// </summary>
        public int Pageidx, PageSize = 20;        
        public string Location = "";
        /// <summary>
        /// The constructor creates this list once, and BindRows clears and refills that same
        /// instance, so each item's ParentCollection points back to the list that holds it.
        /// </summary>
        public ObservableCollection<PackModel> PackModelItems { get; set; }
        /// <summary>
        /// 页面显示隐藏
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get => _isShowEmptyListItems;
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
            }
        }
        /// <summary>
        /// 显示消息
        /// </summary>
        public string ShowListItemsMsg
        {
            get => _showListItemsMsg;
            set
            {
                SetProperty(ref _showListItemsMsg, value);
            }
        }
        /// <summary>
        /// 条码信息
        /// </summary>
        public string Code
        {
            get => _code;
            set
            {
                SetProperty(ref _code, value);
            }
        }
        /// <summary>
        /// 显示加载更多
        /// </summary>
        public bool IsShowMore
        {
            get
            {
                return _isshowmore;
            }
            set
            {
                SetProperty(ref _isshowmore, value);

            }
        }
        public PackExtractListQryViewModel()
        {
            this.PackModelItems = new ObservableCollection<PackModel>();
        }
        /// <summary>
        /// 提取转托查询列表
        /// </summary>
        /// <returns></returns>
        public async Task GetOrderList()
        {
            try
            {
                // Rows are limited to the site codes listed for the current user in
                // VW_MDC_SiteValid with IsDelete=0, and the user code is passed as the @UserID
                // parameter rather than written into the text.
                string sql = "select * from VW_WMS_PID_Label_PackExtract_PR where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                var p = new System.Collections.Generic.Dictionary<string, Object>();
                p.Add("UserID", Core.AppData.session.CurrentUser.Code);
                //条码搜索
                if (!string.IsNullOrWhiteSpace(Code))
                {
                    // A blank or whitespace-only Code leaves the query unfiltered; otherwise an
                    // exact LabelID match is appended, again as a parameter.
                    p.Add("LabelID", Code);
                    sql = sql + " and LabelID = @LabelID";
                }
                // GetData also receives Filters, the text "LabelID,CreateDate" and the paging
                // values; awaiting the continuation means an exception thrown inside it reaches
                // the catch below.
                await AppData.session.GetData(sql, Filters, "LabelID,CreateDate", Pageidx, PageSize, p).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        // A full page of PageSize rows turns IsShowMore on, and true
                        // means each query replaces the list instead of adding to it.
                        var result = a.Result;
                        // BindRows is only queued here, so GetOrderList can return before the list
                        // changes; running it on the main thread keeps collection and property
                        // updates on the UI thread.
                        Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                    }
                });

            }
            catch (Exception ex)
            {
                // Any failure while building or running the query shows its exception message in
                // the empty-state area.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// 绑定
        /// </summary>
        /// <param name="sqlvalue"></param>
        /// <param name="isRefsh"></param>
        /// <param name="psize"></param>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object or one without a "Table" entry counts as no data and
            // goes to the else branch.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var rows = sqlvalue["Table"].ToArray();
                    if (isRefsh == true)
                    {
                        PackModelItems.Clear();
                    }
                    // With psize 20, a page of 20 rows turns IsShowMore on and a page of 7 turns
                    // it off; a last page of exactly 20 rows still turns it on.
                    if (psize > 0 && rows.Length == psize)
                    { IsShowMore = true; }
                    else
                    { IsShowMore = false; }
                    foreach (var r in rows)
                    {
                        // Each row maps column by column onto a new PackModel; an exception from
                        // any conversion goes to the catch below, and rows already added stay in
                        // the list.
                        var cp = new PackModel();
                        cp.Number = r["Number"].ConvertTo<string>();
                        cp.FuncType = r["FuncType"].ConvertTo<string>();
                        cp.MoveName = r["MoveName"].ConvertTo<string>();
                        cp.SiteCode = r["SiteCode"].ConvertTo<string>();
                        cp.SiteName = r["SiteName"].ConvertTo<string>();
                        cp.LabelID = r["LabelID"].ConvertTo<string>();
                        cp.PID = r["PID"].ConvertTo<string>();
                        cp.PartCode = r["PartCode"].ConvertTo<string>();
                        cp.PartName = r["PartName"].ConvertTo<string>();
                        cp.PartSpec = r["PartSpec"].ConvertTo<string>();
                        cp.ExecutiveOrderNumber = r["ExecutiveOrderNumber"].ConvertTo<string>();
                        cp.SNP = r["SNP"].ConvertTo<decimal>();
                        cp.Qty = r["Qty"].ConvertTo<decimal>();
                        cp.PackQty = r["PackQty"].ConvertTo<decimal>();
                        cp.UnPackQty = r["UnPackQty"].ConvertTo<decimal>();
                        // Status is filled from the WarehouseName column.
                        cp.Status = r["WarehouseName"].ConvertTo<string>();
                        cp.CreateUser = r["CreateUser"].ConvertTo<string>();
                        cp.CreateUserName = r["CreateUserName"].ConvertTo<string>();
                        cp.CreateDate = r["CreateDate"].ConvertTo<DateTime>();
                        cp.ParentCollection = PackModelItems;
                        PackModelItems.Add(cp);
                    }
                    // The check counts the whole list, so when isRefsh is false, earlier items
                    // keep the empty state hidden even if this page had no rows.
                    if (PackModelItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The empty flag is set first; the text for the "NotContext" key is filled
                        // in once GetMsg returns.
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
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
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }


    }

}
