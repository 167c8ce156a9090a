/*
 * Loads open ASN headers joined with their sales order headers for the user's site into a paged,
 * observable list, and runs a stored procedure for each ticked row. Setting can carry an order
 * type together with a customer fragment separated by '|', and GetOrderList splits it before
 * building the query. The query result is handed to BindRows on the main thread. BindRows replaces
 * or extends ModelItems according to Pageidx, maps twelve columns into GridModel, and sets the
 * list flags; SendOrder then works from those rows.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.LabelPrint
{
    public class OrderPrintSOViewModel : BaseViewModel<GridModel>
    {
        public ObservableCollection<GridModel> ModelItems { get; set; }

        public bool IsShowSendBtn = true;

        /// <summary>
        /// Either a plain order type, or an order type and an extra query fragment separated by
        /// '|'.
        /// </summary>
        public string Setting;
        public string Code;
        public int PageSize = 20;
        private bool _isShowEmptyListItems;
        /// <summary>
        /// Zero clears ModelItems before binding; any other value appends the next page.
        /// </summary>
        public int Pageidx;
        private string _showListItemsMsg;
        private bool _isshowmore;
        public OrderPrintSOViewModel()
        {
            ModelItems = new ObservableCollection<GridModel>();
        }
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        public async Task GetOrderList()
        {
            try
            {
                var ordertype = Setting;
                var customercode = "";
                // When Setting contains no '|', the whole of it is the order type and no fragment
                // is added; with "X|Y", ordertype is X and Y is used, and any third part is
                // ignored. A null Setting throws here, and the catch shows that message.
                if (Setting.Split('|').Length>1)
                {
                    ordertype= Setting.Split('|')[0].ToString();
                    customercode = Setting.Split('|')[1].ToString();
                }
                // The text after the '|' is appended verbatim after IsClose=0 rather than bound as
                // a parameter, so it must read as a continuation of the WHERE clause. DISTINCT
                // keeps each header pair once.
                var sql = @"select distinct ASNS.Number,SO.Number as SO_Number,ASNS.Site_Code,ASNS.Site_Name,ASNS.ReqDate,ASNS.DueDate
                            ,SO.Customer_Code,SO.Customer_Name,getdate() PrintDate,ASNS.Status,ASNS.PrintCount,ASNS.CreateUser,ASNS.ShipTo,ASNS.UpdateTime,ASNS.UpdateUser
                         from VW_ASNSHeader ASNS with(nolock) 
	                        inner join VW_SOHeader SO with(nolock) on SO.ID=ASNS.SOHeader_ID
                        WHERE ASNS.OrderType_Code=@Setting and ASNS.Site_ID = @Site_ID  and ASNS.IsClose=0 "+ customercode + "";

                var ps = new Dictionary<string, object>();
                // This view filters by Site_ID, unlike the PK list, which filters by Site_Code.
                ps.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
                ps.Add("Setting", ordertype);

                if (!string.IsNullOrEmpty(Code))
                {
                    // Appended after the customer fragment, so the Number filter always ends the
                    // WHERE clause.
                    sql = sql + " and ASNS.Number like @Code";
                    ps.Add("Code", "%" + Code + "%");
                }
                // "ReqDate desc" is passed as the ordering, so newer request dates come first
                // across pages.
                await AppData.session.GetData(sql, "", "ReqDate desc", Pageidx, PageSize, ps)
                    .ContinueWith(a =>
                    {
                        // Inside the continuation the task has always finished; reading Result on
                        // a failure rethrows, and the await routes it to the catch below.
                        if (a.IsCompleted)
                        {
                            var result = a.Result;
                            // BindRows runs later on the UI thread, so GetOrderList can return
                            // before ModelItems changes.
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                        }
                    });
            }
            catch (System.Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }


        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // Missing, empty or Table-less results show the NotContext message and keep the
            // existing rows.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var titems = sqlvalue["Table"].ToArray();

                    if (Pageidx == 0)
                    {
                        ModelItems.Clear();
                    }

                    // Exactly psize rows sets IsShowMore, for example 20 of 20; fewer, for example
                    // 13, clears it.
                    if (psize > 0 && titems.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var r in titems)
                    {

                        GridModel gr = new GridModel();

                        gr.S1 = r["Site_Code"].ConvertTo<string>(string.Empty);
                        gr.S2 = r["Site_Name"].ConvertTo<string>(string.Empty);
                        gr.S3 = r["Number"].ConvertTo<string>(string.Empty);
                        // S3 holds the ASN Number, which SendOrder passes on; the sales order
                        // number is kept in S4.
                        gr.S4 = r["SO_Number"].ConvertTo<string>(string.Empty);
                        gr.S5 = r["ReqDate"].ConvertTo<string>(string.Empty);
                        gr.S6 = r["DueDate"].ConvertTo<string>(string.Empty);
                        gr.S7 = r["Customer_Code"].ConvertTo<string>(string.Empty);
                        gr.S8 = r["Customer_Name"].ConvertTo<string>(string.Empty);
                        gr.S9 = r["CreateUser"].ConvertTo<string>(string.Empty);
                        gr.S10 = r["ShipTo"].ConvertTo<string>(string.Empty);
                        gr.S11 = r["UpdateUser"].ConvertTo<string>(string.Empty);
                        gr.S12 = r["UpdateTime"].ConvertTo<string>(string.Empty);
                        // Rows arrive unticked, so a reload drops earlier selections for the rows
                        // it replaces.
                        gr.B1 = false;
                        ModelItems.Add(gr);
                    }
                    // Based on the whole list, so a later empty page does not hide rows already
                    // shown.
                    if (ModelItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (System.Exception ex)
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


        /// <summary>
        /// Runs SP_IFAGV_ISSSO with each ticked row's S3 value, sequentially and in list order; an
        /// exception stops the loop and propagates, leaving earlier calls in effect.
        /// </summary>
        public async Task SendOrder()
        {
            if (ModelItems.Count > 0)
            {
                for (int i = 0; i < ModelItems.Count; i++)
                {
                    string OrderNumber = "";
                    string sql = "";
                    var check = ModelItems[i].B1.ConvertTo<bool>(false);
                    if (check)
                    {
                        OrderNumber = ModelItems[i].S3.ConvertTo<string>("");
                        sql = "exec SP_IFAGV_ISSSO @OrderNumber ";
                        var sps = new Dictionary<string, object>();
                        sps.Add("OrderNumber", OrderNumber);
                        await AppData.session.DoSQL(sql, sps);
                    }
                }
            }
        }

    }
}
