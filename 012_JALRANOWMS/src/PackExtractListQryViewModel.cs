/*
 * Loads one page of pack-extract label rows for the signed-in user and binds them into an
 * observable list for a Xamarin.Forms page. GetOrderList builds a parameterized query limited to
 * the user's valid sites, optionally narrowed by Code, and passes it with Filters, Pageidx and
 * PageSize to the session's GetData. The returned JObject goes to BindRows on the main thread,
 * which rebuilds PackModelItems, sets IsShowMore from the row count and sets the empty-state flag
 * and message. Callers set Code, Filters and Pageidx before calling GetOrderList.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    public class PackExtractListQryViewModel : BaseViewModel<PackModel>
    {
        /// <summary>
        /// Rows currently shown; BindRows clears and refills it, and every PackModel it adds gets a
        /// reference back to it through ParentCollection.
        /// </summary>
        public ObservableCollection<PackModel> PackModelItems { get; set; }
        // 第几页
        public int Pageidx = 0;
        // 每页 20 笔
        public int PageSize = 20;
        /// <summary>
        /// Extra filter text passed unchanged to GetData alongside the SQL.
        /// </summary>
        public string Filters = "";
        // 功能类型
        public string Functype;
        public string ReportID = "";
        public string Location = "";


        bool _isShowEmptyListItems;
        string _showListItemsMsg;
        string _code;
        bool _isshowmore = false;

        public PackExtractListQryViewModel()
        {
            PackModelItems = new ObservableCollection<PackModel>();
        }

        /// <summary>
        /// 空组件是否当前显示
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
            }
        }

        /// <summary>
        /// 没有数据时的信息
        /// </summary>
        /// <value>The show list items message.</value>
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
        /// Label to search for; blank or whitespace means no label match, otherwise an equality
        /// match on LabelID is added and bound as a parameter.
        /// </summary>
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                SetProperty(ref _code, value);
            }
        }

        /// <summary>
        /// True only when the last page came back exactly full, so the view can offer more; a short
        /// or empty page turns it off.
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

        /// <summary>
        /// Returns once the continuation has queued BindRows on the main thread, not once the rows
        /// are bound, because BindRows is async void.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {
                // The UserID parameter limits results to sites that have a non-deleted validity
                // row for this user.
                string sql = "select * from VW_WMS_PID_Label_PackExtract_PR where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                var ps = new Dictionary<string, object>();
                ps.Add("UserID", AppData.session.CurrentUser.UserID);

                if (!string.IsNullOrWhiteSpace(Code))
                {
                    ps.Add("LabelID", Code);
                    sql += " and LabelID = @LabelID";
                }

                // Any exception that reaches this await, including one raised while the
                // continuation reads a.Result, falls to the catch below and is shown as the
                // empty-state message.
                await AppData.session.GetData(sql,
                        Filters, "LabelID", Pageidx, PageSize, ps).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        // A full page of PageSize rows turns IsShowMore on, and the list is
                        // replaced, not appended.
                        var rows = a.Result;
                        Device.BeginInvokeOnMainThread(() => BindRows(rows, true, PageSize));
                    }
                });
            }
            catch (System.Exception ex)
            {
                IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Expects the rows under a "Table" key; a null, empty or Table-less result shows the
        /// localized "NotContext" message instead of rows.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {

            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // 绑定  Table
                    JToken[] jsonrows = sqlvalue["Table"].ToArray();

                    if (isRefsh)
                    {
                        // 刷新
                        this.PackModelItems.Clear();
                    }
                    //不足页数

                    if (psize > 0 && jsonrows.Length == psize)
                    {
                        this.IsShowMore = true;
                    }
                    else
                    {
                        this.IsShowMore = false;
                    }

                    // Each column goes through Common.ConvertTo with a fallback of an empty string
                    // for text or 0 for quantities.
                    foreach (JToken item in jsonrows)
                    {
                        var model = new PackModel();
                        model.Number = Common.ConvertTo<string>(item["Number"], string.Empty);
                        model.FuncType = Common.ConvertTo<string>(item["FuncType"], string.Empty);
                        model.MoveName = Common.ConvertTo<string>(item["MoveName"], string.Empty);
                        model.SiteCode = Common.ConvertTo<string>(item["SiteCode"], string.Empty);
                        model.SiteName = Common.ConvertTo<string>(item["SiteName"], string.Empty);
                        model.LabelID = Common.ConvertTo<string>(item["LabelID"], string.Empty);                        
                        model.PID = Common.ConvertTo<string>(item["PID"], string.Empty);
                        model.PartCode = Common.ConvertTo<string>(item["PartCode"], string.Empty);
                        model.PartName = Common.ConvertTo<string>(item["PartName"], string.Empty);
                        model.PartSpec = Common.ConvertTo<string>(item["PartSpec"], string.Empty);
                        model.ExecutiveOrderNumber = Common.ConvertTo<string>(item["ExecutiveOrderNumber"], string.Empty);                        
                        model.SNP = Common.ConvertTo<decimal>(item["SNP"], 0.00M);
                        model.Qty = Common.ConvertTo<decimal>(item["Qty"], 0.00M);
                        model.PackQty = Common.ConvertTo<decimal>(item["PackQty"], 0.00M);
                        model.UnPackQty = Common.ConvertTo<decimal>(item["UnPackQty"], 0.00M);
                        // Status is filled from the WarehouseName column.
                        model.Status = Common.ConvertTo<string>(item["WarehouseName"], string.Empty);
                        model.ParentCollection = this.PackModelItems;
                        this.PackModelItems.Add(model);
                    }
                    // Since the list was cleared before the loop, this count reflects only the
                    // page just bound.
                    if (this.PackModelItems.Count > 0)
                    {
                        this.IsShowEmptyListItems = false;
                    }
                    else
                    {
                        this.IsShowEmptyListItems = true;
                        this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }

                }
                catch (Exception ex)
                {
                    // A failure while reading rows keeps the models already added and shows the
                    // exception text.
                    this.IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = ex.Message;
                }

            }
            else
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }
}
