/*
 * Queries the VW_WMS_PID_Label_PR view for label rows at the sites the current user is valid for,
 * optionally narrowed to one LabelID, and lists them as PackModel items. The caller sets Code,
 * Filters, Pageidx and PageSize before awaiting GetOrderList. GetOrderList runs the query through
 * AppData.session.GetData and schedules BindRows on the main thread. BindRows turns the "Table"
 * rows into list items and sets the load-more flag, the empty-state flag and its message. A
 * failure in either step ends in the empty state showing the exception message.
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
    public class PackListQryViewModel : BaseViewModel<PackModel>
    {
        /// <summary>
        /// Backing fields for the bindable properties below; their setters go through SetProperty.
        /// </summary>
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private string _code;
        private bool _isshowmore;
         
        /// <summary>
        /// Filters is handed to GetData as is with each query.
        /// </summary>
        public string Functype, Filters = "", ReportID = "";
        /// <summary>
        /// Pageidx starts at 0 and PageSize at 20; GetData gets both, and BindRows compares the row
        /// count against PageSize.
        /// </summary>
        public int Pageidx, PageSize = 20;        
        public string Location = "";
        /// <summary>
        /// Created once in the constructor; BindRows clears and refills this instance, and every
        /// item it adds stores it as ParentCollection.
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
        public PackListQryViewModel()
        {
            this.PackModelItems = new ObservableCollection<PackModel>();
        }
        /// <summary>
        /// 包装查询列表
        /// </summary>
        /// <returns></returns>
        public async Task GetOrderList()
        {
            try
            {
                // The subquery keeps only sites that VW_MDC_SiteValid lists for the current user
                // with IsDelete=0, whose code is bound as @UserID.
                string sql = "select * from VW_WMS_PID_Label_PR where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                var p = new System.Collections.Generic.Dictionary<string, Object>();
                p.Add("UserID", Core.AppData.session.CurrentUser.Code);
                //条码搜索
                if (!string.IsNullOrWhiteSpace(Code))
                {
                    // Whitespace or an empty Code skips this filter; any other value adds an exact
                    // LabelID match through a parameter.
                    p.Add("LabelID", Code);
                    sql = sql + " and LabelID = @LabelID";
                }
                // Filters, the text "LabelID,CreateDate", Pageidx and PageSize go along with the
                // query; because the continuation task is awaited, an exception raised inside it
                // lands in the catch below.
                await AppData.session.GetData(sql, Filters, "LabelID,CreateDate", Pageidx, PageSize, p).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        // Passing PageSize lets a full page turn IsShowMore on, and a refresh
                        // clears any existing items first.
                        var result = a.Result;
                        // The binding is queued, not run, so the awaited GetOrderList may finish
                        // before the list is updated; the main thread is used because the
                        // collection and bound properties change there.
                        Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                    }
                });

            }
            catch (Exception ex)
            {
                // Errors from building or running the query are shown as the empty-state message.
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
            // A null, empty or "Table"-less result is treated as no data by the else branch.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var rows = sqlvalue["Table"].ToArray();
                    if (isRefsh == true)
                    {
                        PackModelItems.Clear();
                    }
                    // For psize 20: 20 rows returned sets IsShowMore to true, 12 rows sets it to
                    // false, and a final page of exactly 20 rows still sets it to true.
                    if (psize > 0 && rows.Length == psize)
                    { IsShowMore = true; }
                    else
                    { IsShowMore = false; }
                    foreach (var r in rows)
                    {
                        // Each row becomes one PackModel; a conversion that throws jumps to the
                        // catch below with the earlier rows still in the list.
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
                        // Status takes the value of the WarehouseName column.
                        cp.Status = r["WarehouseName"].ConvertTo<string>();
                        cp.CreateUser = r["CreateUser"].ConvertTo<string>();
                        cp.CreateUserName = r["CreateUserName"].ConvertTo<string>();
                        cp.CreateDate = r["CreateDate"].ConvertTo<DateTime>();
                        cp.ParentCollection = PackModelItems;
                        PackModelItems.Add(cp);
                    }
                    // Counting the list rather than the rows means that, with isRefsh false, items
                    // from earlier pages keep the empty state hidden.
                    if (PackModelItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The empty flag goes up before the "NotContext" message text comes back
                        // from GetMsg.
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
