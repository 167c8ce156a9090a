/*
 * Loads a paged list of task rows from VW_MRO_Task, limited to the current user's valid sites and
 * the TableKey task type, and optionally to the check statuses read from the menu settings.
 * LoadSetting should run before BindData, because BindData puts checkStatus into both its
 * parameters and its filter. BindData reads the page field, then either replaces or appends to
 * potrolTaskList. It sets IsShowMore when a full page comes back. BindRow copies each JSON row's
 * columns onto a PatrolTask.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json.Linq;

namespace JALRANO.MRO
{
    /// <summary>
    /// 巡检/保养任务列表: the task devices of the kind TableKey names (Patrol, Maintain) on the user's sites, 20 a page.
    /// </summary>
    public class PatrolTaskViewModel : BaseViewModel<PatrolTask>
    {
        /// <summary>
        /// Sent to GetData as the page length, and compared with the returned row count to decide
        /// IsShowMore.
        /// </summary>
        const int pageSize = 20;

        /// <summary>
        /// 任务类型 (Patrol 巡检, Maintain 保养)
        /// </summary>
        public string TableKey { get; set; }

        /// <summary>
        /// 页码 (from 0)
        /// </summary>
        public int page;

        /// <summary>
        /// The statuses the menu's MES_CheckStatus setting lists (comma-separated); none: every status.
        /// </summary>
        string checkStatus = "";

        /// <summary>
        /// Created once in the constructor; BindData only clears it and adds to it, so a bound view
        /// keeps the same instance.
        /// </summary>
        public ObservableCollection<PatrolTask> potrolTaskList { get; set; }

        bool isshowmore;
        public bool IsShowMore { get { return isshowmore; } set { SetProperty(ref isshowmore, value); } }

        public PatrolTaskViewModel()
        {
            potrolTaskList = new ObservableCollection<PatrolTask>();
        }

        /// <summary>
        /// If several Table rows have FuncType MES_CheckStatus, the last one wins. A null Value
        /// gives "", which means no status clause. If there is no Table, checkStatus keeps its
        /// earlier value and a message is shown.
        /// </summary>
        public async Task LoadSetting(UserMenu menu)
        {
            JObject jsonData = await Utility.Utility.GetFrmAllFuncD(menu.FuncID);
            if (jsonData != null && jsonData.ContainsKey("Table"))
            {
                foreach (var item in jsonData["Table"].ToArray())
                {
                    if (item["FuncType"].ToString() == "MES_CheckStatus")
                    {
                        checkStatus = item.Value<string>("Value") ?? "";
                    }
                }
            }
            else { await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！"); }
        }

        /// <summary>
        /// Page <see cref="page"/> of the tasks: page 0 replaces the list, a later page adds to it.
        /// </summary>
        public async Task BindData()
        {
            try
            {
                var dic = new Dictionary<string, object>();
                dic.Add("TableKey", TableKey ?? "");
                dic.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
                dic.Add("CheckStatus", checkStatus);
                // Both the setting and the row status are wrapped in commas. With CheckStatus
                // "1,3", the string ",1,3," matches '%,3,%' for a row with status 3, but not
                // '%,13,%' for status 13.
                var filter = "IsDelete = 0" + (checkStatus == "" ? "" : " and ',' + @CheckStatus + ',' like '%,' + CheckStatus + ',%'");
                var sql = "select * from VW_MRO_Task where TaskType = @TableKey and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID = @UserID)";
                var sqlvalue = await AppData.session.GetData(sql, filter, "PlanBeginDate, Number, DeviceCode", page, pageSize, dic);
                if (sqlvalue == null || !sqlvalue.ContainsKey("Table"))
                {
                    // A null result, or one without Table, leaves the list and IsShowMore as they
                    // were.
                    return;
                }
                var rows = sqlvalue["Table"].ToArray();
                // The list is cleared only after a usable result arrives, so a failed first-page
                // query keeps the old rows on screen.
                if (page == 0)
                {
                    potrolTaskList.Clear();
                }
                foreach (var row in rows)
                {
                    var task = new PatrolTask();
                    BindRow(task, row);
                    potrolTaskList.Add(task);
                }
                // A short page, such as 7 rows, hides the button. Exactly 20 rows shows it, and if
                // nothing follows, the next page returns 0 rows and hides it.
                IsShowMore = rows.Length == pageSize;
            }
            catch (Exception ex)
            {
                // Any exception from the query or the row mapping becomes a message, and rows
                // already added stay in the list.
                await AppData.ShowMsg("系统提醒", ex.Message);
            }
        }

        /// <summary>
        /// A row of VW_MRO_Task into a task.
        /// </summary>
        internal static void BindRow(PatrolTask task, JToken row)
        {
            // Each column passes "" or DateTime.MinValue to ConvertTo as its default value.
            task.ID = Common.ConvertTo<string>(row["ID"], "");
            task.PatrolTaskDevice_ID = Common.ConvertTo<string>(row["PatrolTaskDevice_ID"], "");
            task.Number = Common.ConvertTo<string>(row["Number"], "");
            task.PatrolPlanNumber = Common.ConvertTo<string>(row["PatrolPlanNumber"], "");
            task.CheckStatus = Common.ConvertTo<string>(row["CheckStatus"], "");
            task.SiteCode = Common.ConvertTo<string>(row["SiteCode"], "");
            task.SiteName = Common.ConvertTo<string>(row["SiteName"], "");
            task.DeviceCode = Common.ConvertTo<string>(row["DeviceCode"], "");
            task.DeviceName = Common.ConvertTo<string>(row["DeviceName"], "");
            task.PlanBeginDate = Common.ConvertTo<DateTime>(row["PlanBeginDate"], DateTime.MinValue);
            task.PlanEndDate = Common.ConvertTo<DateTime>(row["PlanEndDate"], DateTime.MinValue);
            task.ActualBeginDate = Common.ConvertTo<DateTime>(row["ActualBeginDate"], DateTime.MinValue);
            task.ActualEndDate = Common.ConvertTo<DateTime>(row["ActualEndDate"], DateTime.MinValue);
            task.CheckPerson = Common.ConvertTo<string>(row["CheckPerson"], "");
            task.Remark = Common.ConvertTo<string>(row["Remark"], "");
        }
    }
}
