/*
 * Shared model for the label lookup tabs. GetLabels loads one label and all its transactions in a
 * single query. When the label does not exist, it shows the scan procedure's message instead. The
 * label is refilled in place and the transaction list is rebuilt on the main thread. GetLabelTrans
 * pages filtered transactions into the same list and sets IsMore from the page size. Fill and
 * BindTrans map JSON rows onto Label and turn missing columns into empty values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 标签查询: the label (LabelBase, VB_Label) and its transactions (TrlListItems, VW_TransLabel) shared by the tabs of FrmLabel;
    /// the mould pages (frmlabelmodel, frmlabelmodelhist) read ModelBase and ModelHist.
    /// </summary>
    public class LabelViewModel : BaseViewModel<Label>
    {
        /// <summary>
        /// Backing fields for the flags and texts the pages bind to.
        /// </summary>
        bool isshowsearch, ismore, isshowmodelhist, isshowtrllistitems;
        string showmodelhistmsg, showtrllistitemsmsg;

        public string Func_ID;
        /// <summary>
        /// Get-only, so bindings to it stay valid; GetLabels overwrites its properties instead of
        /// replacing it.
        /// </summary>
        public Label LabelBase { get; } = new Label();
        public GridModel ModelBase { get; } = new GridModel();
        public ObservableCollection<GridModel> ModelHist { get; } = new ObservableCollection<GridModel>();
        public ObservableCollection<Label> TrlListItems { get; } = new ObservableCollection<Label>();

        public bool IsShowSearch { get => isshowsearch; set => SetProperty(ref isshowsearch, value); }
        public bool IsMore { get => ismore; set => SetProperty(ref ismore, value); }
        public bool IsShowEmptyModelHist { get => isshowmodelhist; set => SetProperty(ref isshowmodelhist, value); }
        public string ShowEmptyModelHistMsg { get => showmodelhistmsg; set => SetProperty(ref showmodelhistmsg, value); }
        public bool IsShowEmptyTrlListItems { get => isshowtrllistitems; set => SetProperty(ref isshowtrllistitems, value); }
        public string ShowTrlListItemsMsg { get => showtrllistitemsmsg; set => SetProperty(ref showtrllistitemsmsg, value); }

        /// <summary>Loads the label into LabelBase (the bound object keeps its identity) and its transactions into TrlListItems.</summary>
        public async Task GetLabels(string labelcode)
        {
            // Two statements in one call: the label arrives as Table and its transactions, newest
            // first, as Table1.
            var data = await AppData.session.GetData("select * from VB_Label where Code = @Code;select * from VW_TransLabel where LabelCode = @Code order by UpdateTime desc",
                new Dictionary<string, object> { { "Code", labelcode } });
            var label = data?["Table"]?.FirstOrDefault();
            // The procedure runs only to get the text for a missing label; Guid.Empty stands for
            // no function.
            if (label == null)
            {
                // No such label: SP_Scan_PartLabel's message (标签或物料…不存在) is shown, as the sibling pages show theirs.
                var scan = await AppData.session.GetData("exec [dbo].[SP_Scan_PartLabel] @Label_Code,@Func_ID, @User_Code",
                    new Dictionary<string, object> { { "Label_Code", labelcode }, { "Func_ID", Guid.Empty }, { "User_Code", AppData.session.CurrentUser.Code } });
                await AppData.ShowMsg("NotContent", ConvertHelper.ConvertTo(scan?["Table"]?.FirstOrDefault()?["Msg"], ""));
            }
            // A missing label is filled from an empty object rather than keeping the previous
            // label's values.
            Fill(LabelBase, label ?? new JObject());
            // The list is rebuilt on the main thread because views are bound to it.
            Device.BeginInvokeOnMainThread(() =>
            {
                TrlListItems.Clear();
                // A missing Table1 simply leaves the list empty.
                foreach (var row in data?["Table1"]?.ToArray() ?? new JToken[0]) TrlListItems.Add(BindTrans(row));
                IsShowEmptyTrlListItems = TrlListItems.Count == 0;
                ShowTrlListItemsMsg = IsShowEmptyTrlListItems ? "什么数据都没有找到！" : "";
            });
        }

        /// <summary>The transactions (VW_TransLabel) that match the filter ("1 = 1 and ..."), a page at a time.</summary>
        public async Task GetLabelTrans(bool isRefresh, string filter, int page, int pagesize)
        {
            // The filter is inserted into the SQL text as given; sorting and paging by page index
            // and size are passed to GetData1.
            var rows = await AppData.session.GetData1("select * from VW_TransLabel where " + filter, "", "UpdateTime desc", page, pagesize);
            // A refresh replaces the list; otherwise the page is appended.
            if (isRefresh) TrlListItems.Clear();
            foreach (var row in rows ?? new JToken[0]) TrlListItems.Add(BindTrans(row));
            // A full page means more may follow: 30 rows with a page size of 30 sets IsMore, while
            // 12 clears it; a failed query also clears it.
            IsMore = rows != null && rows.Length == pagesize;
            IsShowEmptyTrlListItems = TrlListItems.Count == 0;
            ShowTrlListItemsMsg = IsShowEmptyTrlListItems ? "什么数据都没有找到！" : "";
        }

        /// <summary>A row of VB_Label as a Label.</summary>
        public static Label BindRows(JToken token)
        {
            var label = new Label();
            Fill(label, token);
            return label;
        }

        static void Fill(Label label, JToken t)
        {
            // A missing or null column gives an empty string, so the bound texts are never null.
            string S(string name) => ConvertHelper.ConvertTo(t[name], string.Empty);
            label.ID = S("ID"); label.Code = S("Code"); label.Qty = ConvertHelper.ConvertTo(t["Qty"], 0f); label.UM = S("UM");
            label.Part_Code = S("Part_Code"); label.Part_Name = S("Part_Name"); label.Lot = S("Lot"); label.Ref = S("Ref"); label.Line = S("Line");
            label.Loc_Code = S("Loc_Code"); label.Loc_Name = S("Loc_Name"); label.LabelStatus_Name = S("LabelStatus_Name"); label.Remark = S("Remark");
            label.FIFODate = S("FIFODate"); label.Site_Code = S("Site_Code"); label.Site_Name = S("Site_Name"); label.LabelCSInfo = S("LabelCSInfo");
            label.Pack_Name = S("Pack_Name"); label.WH_Code = S("WH_Code"); label.WH_Name = S("WH_Name"); label.LabelSource_Name = S("LabelSource_Name");
            label.TransHeader_Number = S("TransHeader_Number"); label.OrderType_Code = S("OrderType_Code"); label.OrderHeader_Number = S("OrderHeader_Number");
            label.MoveType_Code = S("MoveType_Code"); label.Supplier_Code = S("Supplier_Code"); label.Customer_Code = S("Customer_Code");
            // NumberStatus, its color and FromLoc_Code are not part of a VB_Label row and stay as
            // they were.
            label.UpdateUser = S("UpdateUser"); label.UpdateTime = ConvertHelper.ConvertTo<DateTime>(t["UpdateTime"]);
        }

        /// <summary>A row of VW_TransLabel (a label's line in a transfer) as a Label; its document's state is NumberStatus.</summary>
        static Label BindTrans(JToken t)
        {
            string S(string name) => ConvertHelper.ConvertTo(t[name], string.Empty);
            // Both flags come from the transaction's document header.
            bool cancel = ConvertHelper.GetBool(t["IsCancel"]), close = ConvertHelper.GetBool(t["IsClose"]);
            return new Label
            {
                ID = S("Label_ID"), Code = S("LabelCode"), TransHeader_Number = S("Number"), MoveType_Code = S("MoveTypeCode"), Part_Code = S("Part_Code"),
                Part_Name = S("Part_Name"), Site_Code = S("Site_Code"), Site_Name = S("Site_Name"), FromLoc_Code = S("FromLoc_Code"), Loc_Code = S("Loc_Code"),
                Lot = S("Lot"), Qty = ConvertHelper.ConvertTo(t["Qty"], 0f), UM = S("UM"), UpdateUser = S("UpdateUser"),
                UpdateTime = ConvertHelper.ConvertTo<DateTime>(t["UpdateTime"]),
                NumberStatus = cancel ? "已取消" : close ? "已提交" : "未提交",
                NumberStatusColor = cancel ? Color.Gray : close ? Color.SeaGreen : Color.Orange,
            };
        }
    }
}
