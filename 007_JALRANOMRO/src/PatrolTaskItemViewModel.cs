/*
 * Runs a patrol or maintenance task on a scanned device. LoadSetting must run first so the scan
 * rule is known. ExecScan strips that rule from the scanned text, opens the device's task through
 * SP_MRO_TaskScan, loads its items and shows the first one without a value. GoNext judges and
 * records the current item through SP_MRO_TaskItemCheck, copies the result into the list and moves
 * on until no item is left. The one item collection holds either the task's items or one item's
 * history, and page decides whether a load replaces it or extends it.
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
    /// 巡检/保养执行: a scanned device opens its task (SP_MRO_TaskScan), each item is judged and recorded in turn
    /// (SP_MRO_TaskItemCheck); also the items of a task and the history of one item.
    /// </summary>
    public class PatrolTaskItemViewModel : BaseViewModel<PatrolTaskItem>
    {
        /// <summary>
        /// History rows per page. A page with exactly this many rows shows the more button.
        /// </summary>
        const int pageSize = 20;

        /// <summary>
        /// 任务类型 (Patrol 巡检, Maintain 保养)
        /// </summary>
        public string TableKey { get; set; }

        /// <summary>
        /// 历史页码 (from 0)
        /// </summary>
        public int page;

        /// <summary>
        /// 扫描规则: the prefix the menu's Setting gives, taken off a scanned device code
        /// </summary>
        string strRule;

        /// <summary>
        /// 当前任务设备
        /// </summary>
        public PatrolTask patrolTask { get; set; }

        /// <summary>
        /// 当前检验项目
        /// </summary>
        public PatrolTaskItem currPatrolTaskItem { get; set; }

        /// <summary>
        /// 检验项目
        /// </summary>
        public ObservableCollection<PatrolTaskItem> potrolTaskItems { get; set; }

        bool isshowcd;
        bool isshowscantext;
        bool isshowok;
        bool isshowng;
        bool isshowhis;
        bool isshowmore;
        string scantext;
        string nextbtntitle;
        public string ScanText { get { return scantext; } set { SetProperty(ref scantext, value); } }
        public string NextBtnTitle { get { return nextbtntitle; } set { SetProperty(ref nextbtntitle, value); } }
        public bool IsShowScanText { get { return isshowscantext; } set { SetProperty(ref isshowscantext, value); } }
        /// <summary>
        /// The item panel and the scan box take turns: showing one hides the other.
        /// </summary>
        public bool IsShowCD { get { return isshowcd; } set { SetProperty(ref isshowcd, value); IsShowScanText = !isshowcd; } }
        public bool IsShowOK { get { return isshowok; } set { SetProperty(ref isshowok, value); } }
        public bool IsShowNG { get { return isshowng; } set { SetProperty(ref isshowng, value); } }
        public bool IsShowHis { get { return isshowhis; } set { SetProperty(ref isshowhis, value); } }
        public bool IsShowMore { get { return isshowmore; } set { SetProperty(ref isshowmore, value); } }

        public PatrolTaskItemViewModel()
        {
            potrolTaskItems = new ObservableCollection<PatrolTaskItem>();
            patrolTask = new PatrolTask();
            currPatrolTaskItem = new PatrolTaskItem();
        }

        public async Task LoadSetting(UserMenu menu)
        {
            JObject jsonData = await Utility.Utility.GetFrmAllFuncD(menu.FuncID);
            if (jsonData != null && jsonData.ContainsKey("Table"))
            {
                foreach (var item in jsonData["Table"].ToArray())
                {
                    // Only rows of type Setting are read, and if there are several, the last one
                    // wins. With none, the rule stays null and scans are used as read.
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        strRule = item.Value<string>("Value");
                    }
                }
            }
            else { await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！"); }
        }

        /// <summary>
        /// The scanned device's open task of this kind starts (or goes on) and its first item without a value shows.
        /// </summary>
        public async Task ExecScan(Action focus)
        {
            if (string.IsNullOrWhiteSpace(ScanText)) return;
            // Every occurrence of the rule text is removed, not only a leading one: with rule D-
            // the scan D-M01 gives M01.
            var deviceCode = string.IsNullOrWhiteSpace(strRule) ? ScanText.Trim() : ScanText.Trim().Replace(strRule, "");
            var dic = new Dictionary<string, object>();
            dic.Add("TableKey", TableKey ?? "");
            dic.Add("DeviceCode", deviceCode);
            dic.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            var sqlvalue = await AppData.session.GetData("exec [dbo].[SP_MRO_TaskScan] @TableKey,@DeviceCode,@UserID", dic);
            var rows = sqlvalue != null && sqlvalue.ContainsKey("Table") ? sqlvalue["Table"].ToArray() : new JToken[0];
            // When the device has no task, the message names the stripped code, the box is cleared
            // and focus returns for the next scan.
            if (rows.Length == 0)
            {
                await AppData.ShowMsg("系统提醒", string.Format(await AppData.session.GetMsg("NotExistTask"), deviceCode));
                ScanText = "";
                focus?.Invoke();
                return;
            }
            // Once a task is open the history button shows. The items are loaded before GetNext
            // picks the first open one.
            PatrolTaskViewModel.BindRow(patrolTask, rows[0]);
            IsShowHis = true;
            await BindDataDetail();
            ScanText = "";
            await GetNext(focus);
        }

        /// <summary>
        /// Records the current item's value and result, then shows the next item without a value.
        /// </summary>
        public async Task GoNext(Action focus)
        {
            // A blank value records nothing, so the user stays on the same item.
            if (string.IsNullOrWhiteSpace(currPatrolTaskItem.CheckValue)) return;
            // The result is judged again from the value as typed, so the result sent always
            // matches the value sent.
            await ShowResultBtn();
            var dic = new Dictionary<string, object>();
            dic.Add("ItemID", currPatrolTaskItem.PatrolTaskItem_ID ?? "");
            dic.Add("CheckValue", currPatrolTaskItem.CheckValue.Trim());
            dic.Add("CheckResult", currPatrolTaskItem.CheckResult ? 1 : 0);
            dic.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            var sqlvalue = await AppData.session.GetData("exec [dbo].[SP_MRO_TaskItemCheck] @ItemID,@CheckValue,@CheckResult,@UserID", dic);
            var rows = sqlvalue != null && sqlvalue.ContainsKey("Table") ? sqlvalue["Table"].ToArray() : new JToken[0];
            if (rows.Length == 0)
            {
                await AppData.ShowMsg("系统提醒", "数据异常");
                return;
            }
            PatrolTaskViewModel.BindRow(patrolTask, rows[0]);
            // The list entry is found by ID and updated, so GetNext no longer counts it as open.
            // The value is trimmed the same way it was sent.
            var item = potrolTaskItems.FirstOrDefault(a => a.PatrolTaskItem_ID == currPatrolTaskItem.PatrolTaskItem_ID);
            if (item != null)
            {
                item.CheckValue = currPatrolTaskItem.CheckValue.Trim();
                item.CheckResult = currPatrolTaskItem.CheckResult;
            }
            await GetNext(focus);
        }

        async Task GetNext(Action focus)
        {
            // Open items are those with a blank value, taken in list order. The task query sorts
            // that list by Sort.
            var items = potrolTaskItems.Where(a => string.IsNullOrWhiteSpace(a.CheckValue)).ToList();
            if (items.Count > 0)
            {
                // The counter gives the position of the next item: with 5 items and 2 done, 3 are
                // open and it reads 3/5.
                NextBtnTitle = $"下一项【{potrolTaskItems.Count - items.Count + 1}/{potrolTaskItems.Count}】";
                // The current item is a separate object filled from the list entry. Typing a value
                // changes only this object until GoNext writes it back.
                currPatrolTaskItem.ToMap(items[0]);
                currPatrolTaskItem.DeviceCode = items[0].DeviceCode;
                currPatrolTaskItem.DeviceName = items[0].DeviceName;
                IsShowCD = true;
                await ShowResultBtn();
            }
            else
            {
                // When every item has a value, the task is reported complete and the scan box
                // shows again.
                await AppData.ShowMsg("系统提醒", await AppData.session.GetMsg("ExistCheckOrderComplete"), false);
                IsShowCD = false;
            }
            focus?.Invoke();
        }

        /// <summary>
        /// Judges the current value by the item's rule and shows OK or NG; a blank value shows neither.
        /// </summary>
        public async Task ShowResultBtn()
        {
            var value = (currPatrolTaskItem.CheckValue ?? "").Trim();
            // A blank value is never judged and counts as failing. Otherwise the item's rule type,
            // limits, decimal places and match text decide the result.
            currPatrolTaskItem.CheckResult = value != "" && await Utility.Utility.IsCheckValue(currPatrolTaskItem.RuleType, value,
                currPatrolTaskItem.TLLimit, currPatrolTaskItem.TULimit, currPatrolTaskItem.DecimalPlace, currPatrolTaskItem.MatchingString, "");
            // Both flags are false for a blank value, so neither button shows.
            IsShowOK = value != "" && currPatrolTaskItem.CheckResult;
            IsShowNG = value != "" && !currPatrolTaskItem.CheckResult;
        }

        /// <summary>
        /// The items of the current task device.
        /// </summary>
        public async Task BindDataDetail()
        {
            var dic = new Dictionary<string, object>();
            dic.Add("ID", patrolTask.PatrolTaskDevice_ID ?? "");
            // Resetting page to 0 makes BindItems replace the whole list, including any history
            // that was shown before.
            page = 0;
            await BindItems(await AppData.session.GetData("select * from VW_MRO_TaskItem where PatrolTaskDevice_ID = @ID order by Sort", dic));
            IsShowMore = false;
        }

        /// <summary>
        /// Page <see cref="page"/> of the values recorded for the current item on this device, newest first.
        /// </summary>
        public async Task BindHistDataDetail()
        {
            var dic = new Dictionary<string, object>();
            dic.Add("TableKey", TableKey ?? "");
            dic.Add("DeviceCode", patrolTask.DeviceCode ?? "");
            dic.Add("DetailDesc", currPatrolTaskItem.DetailDesc ?? "");
            // Only rows with a value are read, newest end date first, one page of pageSize at
            // index page. The item is matched by device and item text, not by its ID.
            var rows = await BindItems(await AppData.session.GetData("select * from VW_MRO_TaskItem where TaskType = @TableKey and DeviceCode = @DeviceCode and DetailDesc = @DetailDesc",
                "isnull(CheckValue, '') <> ''", "EndDate desc", page, pageSize, dic));
            // A short page means the history has no more rows. A full page may still be the last
            // one, in which case the next page reads nothing and hides the button.
            IsShowMore = rows == pageSize;
        }

        /// <summary>
        /// Page 0 replaces the items, a later page adds to them; answers the number of rows read.
        /// </summary>
        async Task<int> BindItems(JObject sqlvalue)
        {
            // A missing result leaves the list as it was and answers 0.
            if (sqlvalue == null || !sqlvalue.ContainsKey("Table"))
            {
                await AppData.ShowMsg("系统提醒", await AppData.session.GetMsg("NotContext"));
                return 0;
            }
            var rows = sqlvalue["Table"].ToArray();
            // Only page 0 clears the list, so history pages after the first are appended below the
            // earlier ones.
            if (page == 0)
            {
                potrolTaskItems.Clear();
            }
            foreach (var row in rows)
            {
                potrolTaskItems.Add(new PatrolTaskItem
                {
                    PatrolTaskItem_ID = Common.ConvertTo<string>(row["PatrolTaskItem_ID"], ""),
                    PatrolTaskDevice_ID = Common.ConvertTo<string>(row["PatrolTaskDevice_ID"], ""),
                    Sort = Common.ConvertTo<int>(row["Sort"], 0),
                    DetailDesc = Common.ConvertTo<string>(row["DetailDesc"], ""),
                    RuleType = Common.ConvertTo<string>(row["RuleType"], ""),
                    CheckValue = Common.ConvertTo<string>(row["CheckValue"], ""),
                    CheckResult = Common.ConvertTo<bool>(row["CheckResult"], false),
                    BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"], DateTime.MinValue),
                    EndDate = Common.ConvertTo<DateTime>(row["EndDate"], DateTime.MinValue),
                    DecimalPlace = Common.ConvertTo<int>(row["DecimalPlace"], 0),
                    TLLimit = Common.ConvertTo<decimal>(row["TLLimit"], 0),
                    TULimit = Common.ConvertTo<decimal>(row["TULimit"], 0),
                    MatchingString = Common.ConvertTo<string>(row["MatchingString"], ""),
                    DeviceCode = Common.ConvertTo<string>(row["DeviceCode"], ""),
                    DeviceName = Common.ConvertTo<string>(row["DeviceName"], ""),
                });
            }
            return rows.Length;
        }
    }
}
