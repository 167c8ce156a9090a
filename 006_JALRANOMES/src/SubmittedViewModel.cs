/*
 * Loads submitted work reports from a database view into an observable list, either for one order
 * or for the current user, and cancels single reports through a stored procedure. GetSubmitedList
 * builds a parameterized query from the Number property and an optional date range, then fetches
 * it through the session. It hands the result to BindRows on the caller's synchronization context
 * when one exists. BindRows turns each row into a Submited, replaces the list contents on refresh,
 * and sets the empty-list flag and message. RemoveSubmited runs the cancel procedure and, on
 * success, changes the item's status so its color and IsRemove update in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using JALRANO.Core;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace JALRANO.MES
{
    /// <summary>
    /// 报工
    /// </summary>
    public class SubmittedViewModel : JALRANO.Core.BaseViewModel<Submited>
    {
        #region 属性

        /// <summary>
        /// 列表集合
        /// </summary>
        public ObservableCollection<Submited> submitedListItems { get; set; }

        /// <summary>
        /// Set true with a message when the query throws, when it returns no Table, or when the
        /// list ends up empty.
        /// </summary>
        bool _isShowEmptyListItems;
        /// <summary>
        /// 显示没有数据
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value, nameof(IsShowEmptyListItems));
            }
        }

        string _showListItemsMsg;
        /// <summary>
        /// 显示没有数据消息
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set
            {
                SetProperty(ref _showListItemsMsg, value, nameof(ShowListItemsMsg));
            }
        }
        /// <summary>
        /// Search text, either a plain order number or "number|step". GetSubmitedList overwrites it
        /// with the number part when it splits a step off.
        /// </summary>
        string _number;
        public string Number
        {
            get { return _number; }
            set
            {
                SetProperty(ref _number, value, nameof(Number));
            }

        }
        /// <summary>
        /// 获取报工单列表
        /// </summary>
        public async Task GetSubmitedList(int idx,string BeginDate,string EndDate)
        {
            try
            {
                // Every condition is appended with AND, and every value goes into keys as a named
                // parameter instead of being concatenated into the SQL text.
                string sqlwhere = "select * from [VW_MES_Submitted] with(nolock) where IsDelete = 0";
                Dictionary<string, object> keys = new Dictionary<string, object>();
                if (!string.IsNullOrWhiteSpace(Number))
                {
                    // For "A100|20" the split gives two parts, so Number becomes "A100" and step
                    // becomes "20". "A|B|C" has three parts and is searched whole. "A100|" gives
                    // an empty step, so no step filter is added.
                    string[] qr = Number.Split('|');
                    string step = "";
                    if (Number.Contains("|") && qr.Length == 2)
                    {
                        // Writing back to the property changes the search text itself, so a
                        // repeated call searches the bare number without the step.
                        Number = qr[0];
                        step = qr[1];
                    }
                    keys.Add("Number", Number);
                    // The single number parameter is matched against both the executive and the
                    // scatter order number columns.
                    sqlwhere += " and ([ExecutiveOrderNumber] = @Number or ScatterOrderNumber = @Number)";
                    if (!string.IsNullOrWhiteSpace(step))
                    {
                        keys.Add("ProcessStep",step);
                        sqlwhere += " and ProcessStep = @ProcessStep";
                    }
                }
                else
                {
                    // Without a number, the list is limited to reports created by the current
                    // user.
                    keys.Add("UserID", AppData.session.CurrentUser.UserID);
                    sqlwhere += " and CreateUser = @UserID";
                }
                // Dates are passed as strings and both bounds are inclusive. Because the check is
                // IsNullOrEmpty, a whitespace-only date is still sent as a parameter.
                if (!string.IsNullOrEmpty(BeginDate))
                {
                    keys.Add("BeginDate", BeginDate);
                    sqlwhere += " and CreateDate >= @BeginDate";

                }
                if (!string.IsNullOrEmpty(EndDate))
                {
                    keys.Add("EndDate", EndDate);
                    sqlwhere += " and CreateDate <= @EndDate";
                }
                // Sorts by Number descending and passes idx and 10 to GetData. BindRows is then
                // called with refresh true, so each call replaces the list instead of appending,
                // and with psize 0, so IsShowMore ends up false.
                await AppData.session.GetData(sqlwhere, "", "Number desc", idx, 10, keys).ContinueWith(a =>
                {
                    // The continuation runs on the caller's synchronization context when one is
                    // present, so the bound collection is changed there. If reading a.Result
                    // throws, the continuation task faults and the await rethrows the exception
                    // into the catch below.
                    if (a.IsCompleted)
                    {
                        BindRows(a.Result, true, 0);
                    }
                }, SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
            }
            catch (Exception ex)
            {
                // Failures are reported through the same empty-list flag and message that are used
                // when there is no data.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 删除报工
        /// </summary>
        /// <returns></returns>
        public async Task RemoveSubmited(Submited submited)
        {
            // Cancels by report number on behalf of the current user; the first row of the
            // procedure's Table carries RESULT and MSG.
            string sql = "exec [SP_MES_RO_Cancel] @Number,@UserID";
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("Number", submited.Number);
            keys.Add("UserID", AppData.session.CurrentUser.UserID);
            JObject jqryout = await AppData.session.GetData(sql, keys);
            if (jqryout != null && jqryout.ContainsKey("Table"))
            {
                var jo = jqryout["Table"].ToArray().FirstOrDefault();
                // A RESULT of "0" means success; any other value is reported with the procedure's
                // own message.
                if (Common.ConvertTo(jo["RESULT"], "") == "0")
                {
                    // Setting the status runs SetStatus on the same object that is in the list, so
                    // its color switches to WarningColor and IsRemove is cleared without a reload.
                    submited.ProcessStatus = "Remove";
                    await AppData.ShowMsg("系统提示", Common.ConvertTo(jo["MSG"], ""), false, 1500);
                }
                else
                {
                    await AppData.ShowMsg("系统提示", Common.ConvertTo(jo["MSG"], ""), true, 1500);
                }
            }
            else
            {
                // A null result, or one without a Table, is reported as an invalid report that may
                // not be cancelled.
                await AppData.ShowMsg("系统提示", "报工单无效，不允许撤销！", true, 1500);
            }
        }

        bool _isshowmore;
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set
            {
                SetProperty(ref _isshowmore, value, nameof(IsShowMore));
            }
        }
        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="sqlvalue">数据</param>
        /// <param name="isRefsh">是否刷新</param>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object, or one without a Table leads to the empty-list
            // message, and the existing items are left as they are.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var rows = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        // The list is cleared only on refresh, so a call with refresh false
                        // appends to the items already shown.
                        submitedListItems.Clear();
                    }
                    // IsShowMore is true only when a positive page size is given and exactly that
                    // many rows came back; with psize 0 it is false.
                    if (psize > 0 && rows.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var ja in rows)
                    {
                        // Setting ProcessStatus inside the initializer already runs SetStatus,
                        // which gives the row its color and a first IsRemove value.
                        var submited = new Submited()
                        {
                            ID = Common.ConvertTo(ja["ID"], string.Empty),
                            Number = Common.ConvertTo(ja["Number"], string.Empty),
                            ProcessStatus = Common.ConvertTo(ja["ProcessStatus"], string.Empty),
                            PartCode = Common.ConvertTo(ja["PartCode"], string.Empty),
                            PartName = Common.ConvertTo(ja["PartName"], string.Empty),
                            SiteCode = Common.ConvertTo(ja["SiteCode"], string.Empty),
                            SiteName = Common.ConvertTo(ja["SiteName"], string.Empty),
                            PartSpec = Common.ConvertTo(ja["PartSpec"], string.Empty),
                            ScatterOrderNumber = Common.ConvertTo(ja["ScatterOrderNumber"], string.Empty),
                            EffectiveDate = Common.ConvertTo(ja["EffectiveDate"], DateTime.Now),
                            ProcessStep = Common.ConvertTo(ja["ProcessStep"], string.Empty),
                            ProcessStepCode = Common.ConvertTo(ja["ProcessStepCode"], string.Empty),
                            ProcessStepName = Common.ConvertTo(ja["ProcessStepName"], string.Empty),
                            ProcessTypeName = Common.ConvertTo(ja["ProcessTypeName"], string.Empty),
                            ProcessingQty = Common.ConvertTo(ja["ProcessingQty"], 0M),
                            IsProductQty = Common.ConvertTo(ja["IsProductQty"], 0M),
                            ScatterOrderQty = Common.ConvertTo(ja["ScatterOrderQty"], 0M),
                            NoProduct = Common.ConvertTo(ja["NoProduct"], 0M),
                            DepartmentName = Common.ConvertTo(ja["DepartmentName"], string.Empty),
                            CreateUserName = Common.ConvertTo(ja["CreateUserName"], string.Empty),
                            ParentCollection = submitedListItems
                        };
                        // This check must come after the initializer, or SetStatus would overwrite
                        // it. Rows created by another user keep IsRemove false even when their
                        // status is Normal.
                        if (!AppData.session.CurrentUser.UserID.Equals(Common.ConvertTo(ja["CreateUser"], "")))
                        {
                            submited.IsRemove = false;
                        }
                        submitedListItems.Add(submited);
                    }
                    // This counts the whole list, so when an appended batch adds no rows, the
                    // earlier items still keep the empty message hidden.
                    if (submitedListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The message text is fetched from the session under the key NotContext.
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
        #endregion
        #region -- 构造 --
        /// <summary>
        /// 构造
        /// </summary>
        public SubmittedViewModel() : base()
        {
            // The list object is created once and afterwards only cleared or appended to, so every
            // row's ParentCollection refers to this same instance.
            submitedListItems = new ObservableCollection<Submited>();
        }
        #endregion
    }
}
