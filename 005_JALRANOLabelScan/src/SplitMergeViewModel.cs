/*
 * Loads split/merge label records from the VW_SplitPrintLabel view into a bindable list, counts
 * today's records, and sends a label to a chosen printer. GetLabelTrans pages through rows and
 * turns each one into a SplitMergeLabel through BindRows, then appends it to TrlListItems. When a
 * page comes back empty it clears IsMore, and it reports empty results and errors through the
 * empty-state flag and message properties. PrintLabel is static and only uses its arguments and
 * app services: it loops on a printer picker until a print succeeds or the user stops.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    public class SplitMergeViewModel : BaseViewModel<SplitMergeLabel>
    {

        /// <summary>
        /// Filled by GetLabelTrans, which appends each page to the list and clears it only on a
        /// refresh, so the same instance stays bound to the view.
        /// </summary>
        public ObservableCollection<SplitMergeLabel> TrlListItems { get; set; }

        bool _isshowmodelhist = false;
        string _showmodelhistmsg = string.Empty;

        bool _isshowtrllistitems = false;
        string _showtrllistitemsmsg = string.Empty;
        /// <summary>
        /// Set once, to the device's local date when the view model is built, and not updated when
        /// the day changes.
        /// </summary>
        string _nowday = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Starts true and is only set to false by GetLabelTrans when a page returns no rows, so
        /// callers can stop asking for more pages.
        /// </summary>
        bool _ismore = true;
        private int _dayqty = 0;
        public bool IsShowEmptyTrlListItems
        {
            get { return _isshowtrllistitems; }
            set { SetProperty(ref _isshowtrllistitems, value); }
        }
        public string ShowTrlListItemsMsg
        {
            get { return _showtrllistitemsmsg; }
            set { SetProperty(ref _showtrllistitemsmsg, value); }
        }
        //--history
        public bool IsShowEmptyModelHist
        {
            get { return _isshowmodelhist; }
            set { SetProperty(ref _isshowmodelhist, value); }
        }
        public string ShowEmptyModelHistMsg
        {
            get { return _showmodelhistmsg; }
            set { SetProperty(ref _showmodelhistmsg, value); }
        }
        public string NowDay
        {
            get { return _nowday; }
            set { SetProperty(ref _nowday, value); }
        }
        public bool IsMore
        {
            get { return _ismore; }
            set { SetProperty(ref _ismore, value); }
        }

        public int DayQty
        {
            get { return _dayqty; }
            set { SetProperty(ref _dayqty, value); }
        }

        public SplitMergeViewModel()
        {
            TrlListItems = new ObservableCollection<SplitMergeLabel>();

        }
        /// <summary>
        /// With filter "Part_Code='A'" the query becomes "select * from VW_SplitPrintLabel
        /// with(nolock) where Part_Code='A'". orderby, page and pagesize are passed unchanged to
        /// GetData1. Errors are caught and shown through the empty-state message instead of being
        /// thrown.
        /// </summary>
        public async Task GetLabelTrans(bool isRefsh, string filter, string orderby, int page, int pagesize)
        {
            try
            {
                string sql = $"select * from VW_SplitPrintLabel with(nolock)";
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    sql = sql + " where " + filter;
                }
                var rows = await AppData.session.GetData1(sql, "", orderby, page, pagesize, null);
                if (rows != null && rows.Length > 0)
                {
                    try
                    {
                        // The list is cleared only after a non-empty page arrives, so a refresh
                        // that fails or throws keeps the old items on screen.
                        if (isRefsh)
                        {
                            TrlListItems.Clear();
                        }
                        foreach (JToken row in rows)
                        {
                            var label = BindRows(row);
                            TrlListItems.Add(label);
                        }
                        if (TrlListItems.Count <= 0)
                        {
                            IsShowEmptyTrlListItems = true;
                            ShowTrlListItemsMsg = "什么数据都没有找到！";
                        }
                    }
                    catch (Exception ex)
                    {
                        IsShowEmptyTrlListItems = true; ShowTrlListItemsMsg = ex.Message;
                    }
                }
                else
                {
                    // An empty page on refresh also empties the list and shows the not-found
                    // message; an empty later page only stops paging.
                    IsMore = false;
                    if (isRefsh)
                    {
                        TrlListItems.Clear();
                        IsShowEmptyTrlListItems = true;
                        ShowTrlListItemsMsg = "什么数据都没有找到！";
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the query itself; row-binding failures are caught by the
                // inner handler with the same result.
                IsShowEmptyTrlListItems = true; ShowTrlListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// The sql argument is a WHERE condition, not a full query. "Lot='L1'" becomes a select
        /// with "where Lot='L1' and" a check that UpdateTime's date equals the server's current
        /// date.
        /// </summary>
        public async Task GetLabelCount(string sql)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    sql = "select * from VW_SplitPrintLabel with(nolock)  where " + sql+ " and format(UpdateTime,'yyyy-MM-dd')=format(getdate(),'yyyy-MM-dd')";
                }
                // Not paged, so DayQty is the number of all rows returned for today.
                var rows = await AppData.session.GetData1(sql, null);
                if (rows != null && rows.Length > 0)
                {
                    try
                    {
                        // If no rows come back, DayQty keeps its earlier value; it is reset to 0
                        // only when an exception is thrown.
                        DayQty = rows.Length;
                    }
                    catch (Exception)
                    {
                        DayQty = 0;
                    }
                }
            }
            catch (Exception)
            {
                DayQty = 0;
            }
        }

        /// <summary>
        /// A null token gives a label with default values instead of an error. Each field is read
        /// by column name through ConvertHelper, and missing string columns fall back to an empty
        /// string.
        /// </summary>
        public static SplitMergeLabel BindRows(JToken token)
        {
            SplitMergeLabel model = new SplitMergeLabel();
            if (token != null)
            {
                model.Number = ConvertHelper.ConvertTo(token["Number"], string.Empty);
                model.MoveType_Code = ConvertHelper.ConvertTo(token["MoveType_Code"], string.Empty);
                model.Site_Code = ConvertHelper.ConvertTo(token["Site_Code"], string.Empty);
                model.Site_Name = ConvertHelper.ConvertTo(token["Site_Name"], string.Empty);
                model.FromLoc_Code = ConvertHelper.ConvertTo(token["FromLoc_Code"], string.Empty);
                // The view's ToLoc_Code column fills Loc_Code, while FromLoc_Code keeps its own
                // name.
                model.Loc_Code = ConvertHelper.ConvertTo(token["ToLoc_Code"], string.Empty);
                model.OldLabel_Code = ConvertHelper.ConvertTo(token["OldLabel_Code"], string.Empty);
                model.Label_Code = ConvertHelper.ConvertTo(token["Label_Code"], string.Empty);
                model.Part_Code = ConvertHelper.ConvertTo(token["Part_Code"], string.Empty);
                model.Part_Name = ConvertHelper.ConvertTo(token["Part_Name"], string.Empty);                
                model.UpdateUser = ConvertHelper.ConvertTo(token["UpdateUser"], string.Empty);
                model.UpdateTime = ConvertHelper.ConvertTo<DateTime>(token["UpdateTime"]);
                model.Lot = ConvertHelper.ConvertTo(token["Lot"], string.Empty);
                model.NewQty = ConvertHelper.ConvertTo<float>(token["NewQty"]);
                model.OldQty = ConvertHelper.ConvertTo<float>(token["OldQty"]);
            }
            return model;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs as fire-and-forget, so callers cannot await it or see its errors. printlist must
        /// not be null, because every entry's "Source" becomes a service printer choice. dtlabel is
        /// not read here.
        /// </summary>
        public static async void PrintLabel(ContentPage page,  JToken[] printlist, JToken[] dtlabel, JToken[] dtFromat, string funcid, string number, string movetypecode,bool iscslabel,string ReportID)
        {

            var ServiceSource = printlist.Select(a => a.Value<string>("Source")).ToList();
            string[] bondedDevices = FileHelper.Instance.BleBondedDevices();

            // Bonded Bluetooth devices come first and then service sources, each with its own
            // prefix; repeats are dropped so each entry appears once.
            var listPrint = new List<string>();
            foreach (string bb in bondedDevices)
            {
                var c = "蓝牙:" + bb;
                if (!listPrint.Contains(c))
                {
                    listPrint.Add(c);
                }
            }
            foreach (string bb in ServiceSource)
            {
                var c = "服务:" + bb;
                if (!listPrint.Contains(c))
                {
                    listPrint.Add(c);
                }
            }
            // Tracks whether the wait form is open, so it is shown once across retries and closed
            // on every exit path.
            bool waitShown = false;
            while (true)
            {
                // Choosing the cancel text returns at once. A blank or null choice falls through
                // and shows the sheet again.
                string selPrint = await page.DisplayActionSheet("请选择打印机", "放弃打印", null, listPrint.ToArray());
                if (selPrint == "放弃打印")
                {
                    if (waitShown)
                    {
                        await AppData.CloseWaitForm();
                    }
                    return;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(selPrint))
                    {
                        if (!waitShown)
                        {
                            await AppData.ShowWaitForm();
                            waitShown = true;
                        }
                        var ok = await Task.Run(async () =>
                        {
                            try
                            {
                                // Single quotes are doubled, so number "A'B" is sent as 'A''B'.
                                // iscslabel is written as True or False.
                                string sql1 = $"exec [dbo].[SP_GetPrintCSLabel] '{funcid?.Replace("'", "''")}','{number?.Replace("'", "''")}','{movetypecode?.Replace("'", "''")}','{iscslabel}'";
                             
                                if (selPrint.StartsWith("蓝牙:"))
                                {
                                    // Bluetooth printing needs a label format, so an empty
                                    // dtFromat stops with a message and counts as a failure.
                                    if (dtFromat.Length == 0)
                                    {
                                        await AppData.ShowMsg("蓝牙打印缺少参数", "未配置【标签格式】菜单或未找到默认格式(SP_GetPrintFormat)");
                                        return false;
                                    }

                                    // Builds one copy of the label text from the format and
                                    // report, then sends it to the device whose name follows the
                                    // prefix.
                                    string sprint = PrintCommon.GetPrintLabelByReport(sql1, dtFromat,1, ReportID);
                                    return await FileHelper.Instance.BLESendText(sprint, selPrint.Replace("蓝牙:", ""));
                                }
                                else
                                {

                                    // Service printing hands the report and query to the session
                                    // with no extra parameters; the printer name is the source
                                    // without its prefix.
                                    return await AppData.session.SendReportToPrinter(ReportID, sql1, new Dictionary<string, object>(), selPrint.Replace("服务:", ""));
                                  
                                }
                            }
                            catch
                            {
                                // Any exception counts as a failed print, so it leads to the retry
                                // prompt instead of escaping the background task.
                                return false;
                            }
                        });
                        if (ok)
                        {
                            break;
                        }
                        else
                        {
                            // The first (accept) button ends printing. The second goes back to the
                            // printer picker so the user can try again or choose another printer.
                            if (await page.DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // Reached only after a successful print or when the user stops after an error; in both
            // cases the wait form was opened earlier.
            await AppData.CloseWaitForm();
        }
    }

}
