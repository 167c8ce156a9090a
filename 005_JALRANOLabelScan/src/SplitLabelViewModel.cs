/*
 * Loads pages of task-order labels from the server and exposes them to the view, together with
 * empty-state and paging flags. GetOrderLabel builds a query over order labels, order details and
 * labels, and passes it with sort and paging arguments to the shared session. It turns each
 * returned row into a SplitLabel through BindRows and appends it to OrderLabelListItems. The
 * no-rows path and the error path set the same flag and message, so the view shows one notice
 * either way. Callers page by raising page from 0 with the same filter and order, and stop once
 * IsMore turns false.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace JALRANO.LabelScan
{
    public class SplitLabelViewModel : BaseViewModel<SplitLabel>
    {
        /// <summary>
        /// Rows from every loaded page accumulate here, and a refresh clears them first; the view
        /// watches this collection, so adds and clears show up at once.
        /// </summary>
        public ObservableCollection<SplitLabel> OrderLabelListItems { get; set; }
        /// <summary>
        /// Set once when the view model is created, as a four-digit year, month and day joined by
        /// dashes; it does not follow the clock afterwards.
        /// </summary>
        private string _nowday = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// Starts true, and GetOrderLabel only ever sets it to false, when a page returns no rows;
        /// nothing here sets it back to true.
        /// </summary>
        private bool _ismore = true;

        private bool _isshowmodelhist;
        private string _showmodelhistmsg;
        private bool _isshowOrderLabelListItems;
        private string _showOrderLabelListItemsmsg;

        private int _dayqty;

        public SplitLabelViewModel()
        {
            OrderLabelListItems = new ObservableCollection<SplitLabel>();
        }

        /// <summary>
        /// 新版：获取任务单标签
        /// </summary>
        /// <param name="isRefsh"></param>
        /// <param name="filter"></param>
        /// <param name="orderby"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public async Task GetOrderLabel(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            try
            {
                // The trailing space matters, because the optional where clause is appended
                // directly after this text.
                var sql = "select od.Number,od.Site_Code,od.Site_Name,od.Part_Code,od.Part_Name,ol.Code Label_Code,lbl.Qty " +
                            "from VB_OrderLabel ol inner join VW_OrderDetail od on ol.OrderDetail_ID = od.ID " +
                            "inner join Label lbl with(nolock) on ol.Label_ID=lbl.ID inner join LabelType lt with(nolock) on lt.Code='BIG' ";
                // The filter is used as the full body of the where clause, so callers pass
                // complete conditions.
                if (!string.IsNullOrWhiteSpace(filter))
                { sql += $" where {filter}"; }
             
                //获取目录信息
                var lists = await AppData.session.GetData1(sql, "", orderby, page, pagesize, null);
                // A refresh of the first page empties the list and hides the notice before any
                // rows are added, so an empty result starts from a clean list.
                if (isRefsh && page == 0)
                {
                    OrderLabelListItems.Clear();
                    IsShowEmptyOrderLabelListItems = false;
                }
                // A null result and an empty array are treated alike: both mean no more pages.
                if (lists != null && lists.Length > 0)
                {
                    try
                    {
                        // Clears on every refresh that returns rows, including pages after 0, so a
                        // refresh with page 2 leaves only that page's rows.
                        if(isRefsh)
                        {
                            OrderLabelListItems.Clear();
                        }

                        foreach (var token in lists)
                        {
                            var item = BindRows(token);
                            OrderLabelListItems.Add(item);
                        }

                        //没有数据则显示无标签
                        if (OrderLabelListItems.Count <= 0)
                        {
                            IsShowEmptyOrderLabelListItems = true;
                            ShowOrderLabelListItemsMsg = "什么数据都没有找到！";
                        }
                    }
                    catch (Exception e)
                    {
                        IsShowEmptyOrderLabelListItems = true;
                        ShowOrderLabelListItemsMsg = e.Message;
                    }
                }
                else
                {
                    // The empty notice appears only when nothing has been loaded at all; an empty
                    // later page just ends paging and keeps the earlier rows.
                    IsMore = false;
                    if (OrderLabelListItems.Count <= 0)
                    {
                        IsShowEmptyOrderLabelListItems = true;
                        ShowOrderLabelListItemsMsg = "什么数据都没有找到！";
                    }
                }
            }
            catch (Exception e)
            {
                // Query or network failures are shown through the same notice, using the exception
                // text as the message.
                IsShowEmptyOrderLabelListItems = true;
                ShowOrderLabelListItemsMsg = e.Message;
            }
        }

        public bool IsShowEmptyOrderLabelListItems
        {
            get => _isshowOrderLabelListItems;
            set => SetProperty(ref _isshowOrderLabelListItems, value, "IsShowEmptyOrderLabelListItems");
        }
        public string ShowOrderLabelListItemsMsg
        {
            get => _showOrderLabelListItemsmsg;
            set => SetProperty(ref _showOrderLabelListItemsmsg, value, "ShowOrderLabelListItemsMsg");
        }


        public bool IsShowEmptyModelHist
        {
            get => _isshowmodelhist;
            set => SetProperty(ref _isshowmodelhist, value, "IsShowEmptyModelHist");
        }
        public string ShowEmptyModelHistMsg
        {
            get => _showmodelhistmsg;
            set => SetProperty(ref _showmodelhistmsg, value, "ShowEmptyModelHistMsg");
        }
        public string NowDay
        {
            get => _nowday;
            set => SetProperty(ref _nowday, value, "NowDay");
        }
        public bool IsMore
        {
            get => _ismore;
            set => SetProperty(ref _ismore, value, "IsMore");
        }
        public int DayQty
        {
            get => _dayqty;
            set => SetProperty(ref _dayqty, value, "DayQty");
        }
        /// <summary>
        /// A null token yields a SplitLabel with default values. For each field, string.Empty or 0
        /// is passed to ConvertHelper as the default value.
        /// </summary>
        public static SplitLabel BindRows(JToken token)
        {
            var entity = new SplitLabel();
            if (token != null)
            {
                entity.OrderHeader_Number = ConvertHelper.ConvertTo<string>(token["Number"], string.Empty);
                entity.Site_Code = ConvertHelper.ConvertTo<string>(token["Site_Code"], string.Empty);
                entity.Site_Name = ConvertHelper.ConvertTo<string>(token["Site_Name"], string.Empty);
                entity.Part_Code = ConvertHelper.ConvertTo<string>(token["Part_Code"], string.Empty);
                entity.Part_Name = ConvertHelper.ConvertTo<string>(token["Part_Name"], string.Empty);
                entity.Label_Code = ConvertHelper.ConvertTo<string>(token["Label_Code"], string.Empty);
                entity.Qty = ConvertHelper.ConvertTo<decimal>(token["Qty"], 0);
            }
            return entity;
        }

        #region "事件属性"
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this class's own PropertyChanged event, taking the caller's member name when no
        /// name is given; the properties above instead pass their names to SetProperty.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")//调用出发事件
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
