/*
 * Looks up one label by its ID and fills bindable state from two batched queries made through
 * AppData.session.GetData, and separately pages through all label transactions for a list.
 * ExecuteGetItemsCommand writes the label's base columns into LabelBase and its transactions into
 * TrlListItems. It then writes a second base record and its history into ModelBase and ModelHist.
 * ExecuteGetHistCommand either refills TrlListItems or extends it one page at a time. Both methods
 * share the base class IsBusy flag, so a call made while another load is running returns at once.
 * No exception escapes: each section catches its own errors and shows the message in the matching
 * field.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Utility
{
    /// <summary>
    /// View model behind a label lookup screen; TrlListItems is written by both load methods, so
    /// whichever method ran last decides its contents.
    /// </summary>
    public class LabelViewModel : BaseViewModel<GridModel>
    {

        /// <summary>
        /// Backing fields for the four empty-state properties below; they change only through
        /// SetProperty, so bound views receive change notifications.
        /// </summary>
        bool _isshowmodelhist;
        string _showmodelhistmsg;
        bool _isshowtrllistitems;
        string _showtrllistitemsmsg;
        /// <summary>
        /// Transaction rows; ExecuteGetItemsCommand replaces them all, while ExecuteGetHistCommand
        /// replaces or appends depending on isRefsh.
        /// </summary>
        public ObservableCollection<GridModel> TrlListItems { get; set; }
        public ObservableCollection<GridModel> ModelHist { get; set; }

        /// <summary>
        /// True when the transaction list has no rows or its load failed; ShowTrlListItemsMsg then
        /// holds the text to show in place of the list.
        /// </summary>
        public bool IsShowEmptyTrlListItems
        {
            get => _isshowtrllistitems;
            set => SetProperty(ref _isshowtrllistitems, value);
        }

        public string ShowTrlListItemsMsg
        {
            get => _showtrllistitemsmsg;
            set => SetProperty(ref _showtrllistitemsmsg, value);
        }

        /// <summary>
        /// Same pairing as above, for ModelHist and ShowEmptyModelHistMsg.
        /// </summary>
        public bool IsShowEmptyModelHist
        {
            get => _isshowmodelhist;
            set => SetProperty(ref _isshowmodelhist, value);
        }

        public string ShowEmptyModelHistMsg
        {
            get => _showmodelhistmsg;
            set => SetProperty(ref _showmodelhistmsg, value);
        }

        /// <summary>
        /// Public fields rather than properties; the load methods never assign new instances here,
        /// they only overwrite members, so anything holding these references keeps seeing the same
        /// objects.
        /// </summary>
        public GridModel LabelBase = new GridModel();
        public GridModel ModelBase = new GridModel();

        /// <summary>
        /// 构造函数
        /// </summary>
        public LabelViewModel()
        {
            // The collections are created once here; the methods in this class only clear and
            // refill them, so views bound to them stay attached.
            TrlListItems = new ObservableCollection<GridModel>();
            ModelHist = new ObservableCollection<GridModel>();
            ModelBase = new GridModel();
        }

        /// <summary>
        /// 获取指定条码交易记录
        /// </summary>
        /// <param name="id">条码</param>
        /// <returns></returns>
        public async Task ExecuteGetItemsCommand(string id)
        {
            // Reentrancy guard: a second call made while any load is in progress is dropped, not
            // queued, and the caller cannot tell it was skipped.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Both selects run as one batch; single quotes in id are doubled so the value
                // stays inside the quoted literal, e.g. O'Brien becomes O''Brien.
                var sql = string.Format("select * from VW_WMS_Label_RP with(nolock) where LabelID = '{0}';select * from VW_WMS_TranLabel with(nolock) where LabelID = '{0}';", id?.Replace("'", "''"));
                // The result is read by table name: rows of the first select come from "Table",
                // rows of the second from "Table1".
                var data = await AppData.session.GetData(sql);
                // When the call returns nothing, the else branch below reports only on LabelBase,
                // and the lists keep whatever rows they had.
                if (data != null && data.Count > 0)
                {
                    //获取条码基础信息
                    try
                    {
                        // First is null when the view returned no row; only that first row is used
                        // even if several match.
                        var dataItem = data["Table"].First;
                        // B1 marks "not found" for the view: it is true exactly when no base row
                        // came back.
                        LabelBase.B1 = dataItem == null;
                        if (dataItem != null)
                        {
                            LabelBase.S1 = Common.ConvertTo(dataItem["LabelID"], string.Empty);
                            LabelBase.S2 = Common.ConvertTo(dataItem["SiteCode"], string.Empty);
                            LabelBase.S3 = Common.ConvertTo(dataItem["LocationCode"], string.Empty);
                            LabelBase.S4 = Common.ConvertTo(dataItem["PartCode"], string.Empty);
                            // Creator and updater each become one space-separated string of user
                            // code, user name and the date formatted with the "G" pattern.
                            LabelBase.S5 = string.Format("{0} {1} {2}", dataItem["CreateUser"], dataItem["CreateUserName"], Common.ConvertToString(dataItem["CreateDate"], "G"));
                            LabelBase.S6 = string.Format("{0} {1} {2}", dataItem["UpdateUser"], dataItem["UpdateUserName"], Common.ConvertToString(dataItem["UpdateDate"], "G"));
                            LabelBase.S7 = Common.ConvertTo(dataItem["LabelStatus"], string.Empty);
                            LabelBase.S8 = Common.ConvertTo(dataItem["WarehouseCode"], string.Empty);
                            LabelBase.S9 = Common.ConvertTo(dataItem["WarehouseName"], string.Empty);
                            LabelBase.S10 = Common.ConvertTo(dataItem["Lot"], string.Empty);
                            LabelBase.S11 = Common.ConvertTo(dataItem["UnitName"], string.Empty);
                            LabelBase.S12 = Common.ConvertTo(dataItem["SiteName"], string.Empty);
                            LabelBase.S13 = Common.ConvertTo(dataItem["LocationName"], string.Empty);
                            LabelBase.S14 = Common.ConvertTo(dataItem["PartName"], string.Empty);
                            LabelBase.S15 = Common.ConvertTo(dataItem["Number"], string.Empty);
                            LabelBase.S16 = Common.ConvertTo(dataItem["SupplierCode"], string.Empty);
                            LabelBase.S17 = Common.ConvertTo(dataItem["PurcOrderCode"], string.Empty);
                            LabelBase.S18 = Common.ConvertTo(dataItem["PlanOrderCode"], string.Empty);
                            LabelBase.S19 = Common.ConvertTo(dataItem["ProduceLineCode"], string.Empty);
                            LabelBase.S20 = Common.ConvertTo(dataItem["PlanOrderCode"], string.Empty);
                            LabelBase.S21 = Common.ConvertTo(dataItem["PartPicture"], string.Empty);
                            LabelBase.S22 = Common.ConvertTo(dataItem["PalletCode"], string.Empty);
                            // The two dates and SNP are also kept typed in D1, D2 and I1, next to
                            // the strings, so the view can format or compute with them.
                            LabelBase.D1 = Common.ConvertTo<DateTime>(dataItem["CreateDate"]);
                            LabelBase.D2 = Common.ConvertTo<DateTime>(dataItem["UpdateDate"]);
                            LabelBase.I1 = Common.ConvertTo<float>(dataItem["SNP"]);
                        }
                        else
                        {
                            // No row: S1 echoes the requested id and S2 carries the "NotContext"
                            // message from GetMsg; the other members keep whatever they held
                            // before.
                            LabelBase.S1 = id;
                            LabelBase.S2 = await AppData.session.GetMsg("NotContext");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure while reading the base row is reported the same way, with the
                        // exception text in S2; the transaction section still runs because it has
                        // its own try.
                        LabelBase.S1 = id;
                        LabelBase.S2 = ex.Message;
                    }
                    try  //获取条码交易记录
                    {
                        // ToArray runs before the list is cleared, so if "Table1" is missing or
                        // unreadable the exception is caught below and the old rows stay.
                        var dataItems = data["Table1"].ToArray();
                        if (TrlListItems.Count > 0)
                            TrlListItems.Clear();
                        foreach (var dataItem in dataItems)
                        {
                            // Identifier and location columns go through string.Format, so a
                            // missing value becomes an empty string; name and status columns use
                            // Common.ConvertTo with an empty-string fallback, and QTY falls back
                            // to 0.
                            GridModel model = new GridModel
                            {
                                S1 = string.Format("{0}", dataItem["Number"]),
                                S2 = string.Format("{0}", dataItem["FuncType"]),
                                S3 = string.Format("{0}", dataItem["Line"]),
                                S4 = string.Format("{0}", dataItem["PartCode"]),
                                S5 = string.Format("{0}", dataItem["CreateUser"]),
                                S6 = string.Format("{0}", dataItem["UpdateUser"]),
                                S7 = string.Format("{0}", dataItem["ToLot"]),
                                S8 = string.Format("{0}", dataItem["ToRef"]),
                                S9 = string.Format("{0}", dataItem["ToSiteCode"]),
                                S10 = string.Format("{0}", dataItem["ToLocation"]),
                                S11 = string.Format("{0}", dataItem["FromLot"]),
                                S12 = string.Format("{0}", dataItem["FromRef"]),
                                S13 = string.Format("{0}", dataItem["FromSiteCode"]),
                                S14 = string.Format("{0}", dataItem["FromLocation"]),
                                S15 = Common.ConvertTo(dataItem["PartName"], string.Empty),
                                S16 = Common.ConvertTo(dataItem["SiteName"], string.Empty),
                                S17 = Common.ConvertTo(dataItem["UnitName"], string.Empty),
                                S18 = Common.ConvertTo(dataItem["Status"], string.Empty),
                                S19 = Common.ConvertTo(dataItem["Remark"], string.Empty),
                                S20 = Common.ConvertTo(dataItem["Req"], string.Empty),
                                S21 = Common.ConvertTo(dataItem["TRMStatus"], string.Empty),
                                S22 = Common.ConvertTo(dataItem["LabelID"], string.Empty),
                                D1 = Common.ConvertTo<DateTime>(dataItem["CreateDate"]),
                                D2 = Common.ConvertTo<DateTime>(dataItem["UpdateDate"]),
                                I1 = Common.ConvertTo<float>(dataItem["QTY"], 0F),
                            };
                            TrlListItems.Add(model);
                        }
                        // The empty flag is set once after the loop, so the view switches between
                        // the list and the placeholder only once per load.
                        if (TrlListItems.Count > 0)
                        {
                            IsShowEmptyTrlListItems = false;
                        }
                        else
                        {
                            IsShowEmptyTrlListItems = true;
                            // The flag is raised before GetMsg is awaited, so until the text
                            // arrives the placeholder still shows the previous message.
                            ShowTrlListItemsMsg = await AppData.session.GetMsg("NotContext");
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the placeholder shows the exception text; rows already added
                        // before the error stay in the list.
                        IsShowEmptyTrlListItems = true;
                        ShowTrlListItemsMsg = ex.Message;
                    }

                    //获取条码相关质检不良单
                    sql = string.Format("select * from VW_WMS_LabelBase with(nolock) where LabelID = '{0}';select * from VW_WMS_LabelBaseHist with(nolock) where LabelID = '{0}'", id?.Replace("'", "''"));
                    // Second batch, sent only after the first one returned data: "Table" fills
                    // ModelBase and "Table1" fills ModelHist. An empty result leaves both as they
                    // were.
                    data = await AppData.session.GetData(sql);
                    if (data != null && data.Count > 0)
                    {
                        try  //获取条码基础信息
                        {
                            var dataItem = data["Table"].First;
                            if (dataItem != null)
                            {
                                // When the column is null, S1 falls back to "-", S3 to an empty
                                // string and the rest to string.Empty; members past S12 are not
                                // touched here.
                                ModelBase.S1 = Common.ConvertTo(dataItem["S1"], "-");
                                ModelBase.S2 = Common.ConvertTo(dataItem["S2"], string.Empty);
                                ModelBase.S3 = Common.ConvertTo(dataItem["S3"], "");
                                ModelBase.S4 = Common.ConvertTo(dataItem["S4"], string.Empty);
                                ModelBase.S5 = Common.ConvertTo(dataItem["S5"], string.Empty);
                                ModelBase.S6 = Common.ConvertTo(dataItem["S6"], string.Empty);
                                ModelBase.S7 = Common.ConvertTo(dataItem["S7"], string.Empty);
                                ModelBase.S8 = Common.ConvertTo(dataItem["S8"], string.Empty);
                                ModelBase.S9 = Common.ConvertTo(dataItem["S9"], string.Empty);
                                ModelBase.S10 = Common.ConvertTo(dataItem["S10"], string.Empty);
                                ModelBase.S11 = Common.ConvertTo(dataItem["S11"], string.Empty);
                                ModelBase.S12 = Common.ConvertTo(dataItem["S12"], string.Empty);
                            }
                            else
                            {
                                // When no row comes back, S1 is set to null rather than to the id,
                                // while S2 still gets the "NotContext" message.
                                ModelBase.S1 = null;
                                ModelBase.S2 = await AppData.session.GetMsg("NotContext");
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception instead puts the requested id in S1 and the exception
                            // text in S2.
                            ModelBase.S1 = id;
                            ModelBase.S2 = ex.Message;
                        }

                        try  //获取条码相关质检不良单
                        {
                            // Same snapshot, clear and fill pattern as the transaction list, with
                            // three numeric and three date columns kept typed.
                            var dataItems = data["Table1"].ToArray();
                            if (ModelHist.Count > 0)
                                ModelHist.Clear();
                            foreach (var dataItem in dataItems)
                            {
                                GridModel model = new GridModel
                                {
                                    S1 = string.Format("{0}", dataItem["S1"]),
                                    S2 = string.Format("{0}", dataItem["S2"]),
                                    S3 = Common.ConvertTo(dataItem["S3"], string.Empty),
                                    S4 = Common.ConvertTo(dataItem["S4"], string.Empty),
                                    S5 = Common.ConvertTo(dataItem["S5"], string.Empty),
                                    S6 = Common.ConvertTo(dataItem["S6"], string.Empty),
                                    S7 = Common.ConvertTo(dataItem["S7"], string.Empty),
                                    S8 = Common.ConvertTo(dataItem["S8"], string.Empty),
                                    S9 = Common.ConvertTo(dataItem["S9"], string.Empty),
                                    S10 = Common.ConvertTo(dataItem["S10"], string.Empty),
                                    I1 = Common.ConvertTo<float>(dataItem["I1"]),
                                    I2 = Common.ConvertTo<float>(dataItem["I2"]),
                                    I3 = Common.ConvertTo<float>(dataItem["I3"]),
                                    D1 = Common.ConvertTo<DateTime>(dataItem["D1"]),
                                    D2 = Common.ConvertTo<DateTime>(dataItem["D2"]),
                                    D3 = Common.ConvertTo<DateTime>(dataItem["D3"])
                                };
                                ModelHist.Add(model);
                            }
                            if (ModelHist.Count > 0)
                            {
                                IsShowEmptyModelHist = false;
                            }
                            else
                            {
                                IsShowEmptyModelHist = true;
                                ShowEmptyModelHistMsg = await AppData.session.GetMsg("NotContext");
                            }

                        }
                        catch (Exception ex)
                        {
                            // The history placeholder shows the error text; rows added before the
                            // failure remain.
                            IsShowEmptyModelHist = true;
                            ShowEmptyModelHistMsg = ex.Message;
                        }
                    }
                }
                else
                {
                    // The first batch returned no data at all; only LabelBase reports it, and
                    // TrlListItems, ModelBase and ModelHist keep their previous state.
                    LabelBase.S1 = id;
                    LabelBase.S2 = await AppData.session.GetMsg("NotContext");
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner sections, such as an error thrown by GetData;
                // sections that finished before the failure keep their results.
                LabelBase.S1 = id;
                LabelBase.S2 = ex.Message;
            }
            finally
            {
                // Runs on every path through try, so the guard is always released; the early
                // return at the top sits before try and never set the flag.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads one page of all label transactions, passing filter, order and paging to GetData
        /// next to a bare select. With isRefsh true the list starts over; with false the page is
        /// appended to the rows already shown.
        /// </summary>
        public async Task ExecuteGetHistCommand(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // There is no WHERE clause here; the filter string goes to GetData separately, and
                // that method decides how it is applied.
                var sql = string.Format(@"select * from VW_WMS_TranLabel with(nolock)");
                var data = await AppData.session.GetData(sql, filter, orderby, page, pagesize);
                // A null or empty result leaves the list and its empty flag exactly as they were.
                if (data != null && data.Count > 0)
                {
                    try  //获取条码交易记录
                    {
                        var dataItems = data["Table"].ToArray();
                        // With isRefsh false nothing is cleared, so each page's rows are added
                        // after those already present; the caller chooses the page number.
                        if (isRefsh)
                            TrlListItems.Clear();
                        foreach (var dataItem in dataItems)
                        {
                            // Same mapping as in ExecuteGetItemsCommand plus PartSpec in S23; QTY
                            // here has no explicit fallback.
                            GridModel model = new GridModel
                            {
                                S1 = string.Format("{0}", dataItem["Number"]),
                                S2 = string.Format("{0}", dataItem["FuncType"]),
                                S3 = string.Format("{0}", dataItem["Line"]),
                                S4 = string.Format("{0}", dataItem["PartCode"]),
                                S5 = string.Format("{0}", dataItem["CreateUser"]),
                                S6 = string.Format("{0}", dataItem["UpdateUser"]),
                                S7 = string.Format("{0}", dataItem["ToLot"]),
                                S8 = string.Format("{0}", dataItem["ToRef"]),
                                S9 = string.Format("{0}", dataItem["ToSiteCode"]),
                                S10 = string.Format("{0}", dataItem["ToLocation"]),
                                S11 = string.Format("{0}", dataItem["FromLot"]),
                                S12 = string.Format("{0}", dataItem["FromRef"]),
                                S13 = string.Format("{0}", dataItem["FromSiteCode"]),
                                S14 = string.Format("{0}", dataItem["FromLocation"]),
                                S15 = Common.ConvertTo(dataItem["PartName"], string.Empty),
                                S16 = Common.ConvertTo(dataItem["SiteName"], string.Empty),
                                S17 = Common.ConvertTo(dataItem["UnitName"], string.Empty),
                                S18 = Common.ConvertTo(dataItem["Status"], string.Empty),
                                S19 = Common.ConvertTo(dataItem["Remark"], string.Empty),
                                S20 = Common.ConvertTo(dataItem["Req"], string.Empty),
                                S21 = Common.ConvertTo(dataItem["TRMStatus"], string.Empty),
                                S22 = Common.ConvertTo(dataItem["LabelID"], string.Empty),
                                S23 = Common.ConvertTo(dataItem["PartSpec"], string.Empty),
                                D1 = Common.ConvertTo<DateTime>(dataItem["CreateDate"]),
                                D2 = Common.ConvertTo<DateTime>(dataItem["UpdateDate"]),
                                I1 = Common.ConvertTo<float>(dataItem["QTY"])
                            };
                            TrlListItems.Add(model);
                        }
                        // The check covers the whole list, not just this page, so an empty later
                        // page leaves the flag false while earlier rows are still shown.
                        if (TrlListItems.Count <= 0)
                        {
                            IsShowEmptyTrlListItems = true;
                            // A fixed Chinese text, not a GetMsg lookup as in
                            // ExecuteGetItemsCommand.
                            ShowTrlListItemsMsg = "什么数据都没有找到！";
                        }
                        else
                        {
                            IsShowEmptyTrlListItems = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsShowEmptyTrlListItems = true;
                        ShowTrlListItemsMsg = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch mirrors the inner one, so any failure, including in GetData,
                // ends as a placeholder message instead of an exception.
                IsShowEmptyTrlListItems = true;
                ShowTrlListItemsMsg = ex.Message;
            }
            finally
            {
                // Releases the shared guard so either load method can run again.
                IsBusy = false;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name, so a property setter can call this
        /// with no argument.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional invoke means nothing happens when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
