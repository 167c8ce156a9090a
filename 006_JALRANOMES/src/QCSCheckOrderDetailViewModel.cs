/*
 * Drives a quality-check screen for one check order: it loads the order header, registers scanned
 * products, loads each product's check items, submits the measured values and saves notes.
 * GetScatter needs qcsCheckOrder.ID, and it fills the header's Number and CheckType, which ScanPID
 * then sends to the database. ScanPID needs workStation and sets checkorderdetail.PID and
 * CheckOrderPID_ID, which BindDataDetailPIDCheck uses to fill potrolCheckDetailListItems.
 * ScanCheckValue, GetInterfaceVal and SaveNote all work on the single item held in
 * checkorderdetail. Failures show a pop-up message or set ShowListItemsMsg with
 * IsShowEmptyListItems; they are not thrown.
 */
using JALRANO.Core;
using JALRANO.MRO;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
	public class QCSCheckOrderDetailViewModel : BaseViewModel<QCSCheckOrderDetail>
	{
		/// <summary>
		/// When not blank, ScanPID removes every occurrence of this text from the scan, not only a
		/// prefix. For example, "X-" turns "X-12X-3" into "123".
		/// </summary>
		public string strRule;
		/// <summary>
		/// Set only from the success result of ScanCheckValue; while it is true, that result also
		/// replaces the header BeginDate.
		/// </summary>
		public bool IsBeginDate;
		/// <summary>
		/// ScanPID clears this before each scan, and ScanCheckValue sets it from the database's
		/// IsEndDate column.
		/// </summary>
		public bool IsEndDate;

		public string CheckGroupType = "";
		public string CheckType = "";
		/// <summary>
		/// ScanPID rejects every scan while this is null or empty.
		/// </summary>
		public string workStation;
		/// <summary>
		/// Passed as the third argument to the GetDevicePID and GetDeviceZXPID interface calls.
		/// </summary>
		public string deviceCode;

		/// <summary>
		/// Header of the check order. GetScatter keys on its ID, BindRow overwrites its fields, and
		/// both scan methods update its quantities.
		/// </summary>
		public QCSCheckOrder qcsCheckOrder { get; set; }
		/// <summary>
		/// The single item currently being worked on. ScanPID fills its PID and record ID, while
		/// ScanCheckValue, GetInterfaceVal and SaveNote read its value, rule, limits and detail ID.
		/// </summary>
		public QCSCheckOrderDetail checkorderdetail { get; set; }

		/// <summary>
		/// Cleared and rebuilt by BindItemData, only when the query returns a "Table" key.
		/// </summary>
		public ObservableCollection<QCSCheckOrderDetail> potrolCheckDetailListItems { get; set; }

		private bool isshoweo;
		private bool isshowro;
		private bool isshowcd;
		private bool isshowscantext;
		private string scantext;
		private string scanbtntitle;
		private string nextbtntitle;
		private bool _isShowEmptyListItems;
		private string _showListItemsMsg;
		/// <summary>
		/// Used to display the next step / finish
		/// </summary>
		public string NextBtnTitle
		{
			get { return nextbtntitle; }
			set { SetProperty(ref nextbtntitle, value); }
		}
		/// <summary>
		/// 检验标签编码
		/// </summary>
		public string ScanBtnTitle
		{
			get { return scanbtntitle; }
			set { SetProperty(ref scanbtntitle, value); }
		}
		/// <summary>
		/// scan text
		/// </summary>
		public string ScanText
		{
			get { return scantext; }
			set { SetProperty(ref scantext, value); }
		}
		/// <summary>
		/// Is scan text displayed
		/// </summary>
		public bool IsShowScanText
		{
			get { return isshowscantext; }
			set { SetProperty(ref isshowscantext, value); }
		}
		public bool IsShowEO
		{
			get { return isshoweo; }
			set { SetProperty(ref isshoweo, value); }
		}

		public bool IsShowRO
		{
			get { return isshowro; }
			// Setting true also switches IsShowEO on and sets the scan button title. Setting false
			// changes neither of them.
			set
			{
				SetProperty(ref isshowro, value);
				if (isshowro)
				{
					IsShowEO = true;
					ScanBtnTitle = "检验标签编码";
				}
			}
		}

		public bool IsShowCD
		{
			get { return isshowcd; }
			// The scan text box is always shown as the opposite of this flag.
			set
			{
				SetProperty(ref isshowcd, value);
				if (isshowcd)
					IsShowScanText = false;
				else
					IsShowScanText = true;
			}
		}

		/// <summary>
		/// 是否显示空数据状态
		/// </summary>
		public bool IsShowEmptyListItems {
			set {
				SetProperty(ref _isShowEmptyListItems, value);
			}
			get {
				return _isShowEmptyListItems;
			}
		}

		/// <summary>
		/// 当IsShowEmptyListItems属性为True时,作这里为属性赋值,在XMAL里面绑定
		/// </summary>
		public string ShowListItemsMsg {
			set {
				SetProperty(ref _showListItemsMsg, value);
			}
			get {
				return _showListItemsMsg;
			}
		}

		public bool IsShowOK {
			get { return isshowok; }
			set { SetProperty(ref isshowok, value); }
		}

		public bool IsShowNG {
			get { return isshowng; }
			set { SetProperty(ref isshowng, value); }
		}


		public bool IsShowHis
		{
			get { return isshowhis; }
			set { SetProperty(ref isshowhis, value); }
		}

		private bool isshowok;
		private bool isshowng;
		private bool isshowhis;

		public QCSCheckOrderDetailViewModel()
		{
			// Empty objects let every method read properties before any data has loaded, without
			// null checks.
			potrolCheckDetailListItems = new ObservableCollection<QCSCheckOrderDetail>();
			qcsCheckOrder = new QCSCheckOrder();
			checkorderdetail = new QCSCheckOrderDetail();
		}

		/// <summary>
		/// 查询档头数据
		/// </summary>
		public async Task GetScatter()
		{
			try
			{
				Dictionary<string, object> arges = new Dictionary<string, object>();
				// A blank ID becomes the all-zero GUID so the query still runs.
				arges.Add("ID", string.IsNullOrWhiteSpace(qcsCheckOrder.ID) == false ? qcsCheckOrder.ID : Guid.Empty.ToString());


				var sql = string.Format(@"select * from VW_QCS_CheckOrder where ID = @ID;");
				JObject sqlvalue = await AppData.session.GetData(sql, arges);

				// BindRow returns void, so it cannot be awaited. Its header assignments run before
				// it first awaits, but the "NotContext" message on an empty result may be set
				// after GetScatter has returned.
				BindRow(sqlvalue);
			}
			catch (Exception ex)
			{
				// Only the message is set here; IsShowEmptyListItems is left as it was.
				ShowListItemsMsg = ex.Message;
			}
		}

		/// <summary>
		/// 扫描PID
		/// </summary>
		public async Task<bool> ScanPID()
		{
			// Success is reported as !isError, so true means the product was accepted.
			bool isError = true;
			if (string.IsNullOrWhiteSpace(ScanText))
				return !isError;
			if (string.IsNullOrEmpty(workStation))
			{
				//系统提示
				var msg = await AppData.session.GetMsg("NotExistsWorkStation");
				await AppData.ShowMsg("系统提醒", msg, true, 1500);
				return !isError;
			}
			IsEndDate = false;
			ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
			checkorderdetail.PID = ScanText;
			// The check time comes from the server clock, not the device clock.
			checkorderdetail.CheckDate = await AppData.session.GetServerTime();
			//参数：检验单号,产品号，检验类型，检验状态，检验结果
			var msgs = "数据异常";
			Dictionary<string, object> arges = new Dictionary<string, object>();
			arges.Add("Number", qcsCheckOrder.Number ?? "");
			arges.Add("PID", ScanText ?? "");
			arges.Add("CheckType", qcsCheckOrder.CheckType ?? "");
			arges.Add("UserID", AppData.session.CurrentUser.UserID);
			var sql = "exec [dbo].[SP_QCS_CheckOrderPID] @Number,@PID,@CheckType,@UserID";
			//states,msg
			var val = await AppData.session.GetData(sql, arges);

			// The shape of the result decides the outcome. One table carries a status row whose
			// Msg key is looked up for display. Two tables, with a row in the second, mean the
			// product was accepted, and that row holds the counts.
			if (val != null && val.Count > 0)
			{
				if (val.Count == 1)
				{
					var states = val["Table"]?.ToArray();
					if (states.Length>0) {
						var row = states.FirstOrDefault();
						// A missing States value defaults to 1, so only an explicit 2 copies the
						// counts below.
						int stat = row["States"].ConvertTo<int>(1);
						msgs = row["Msg"].ConvertTo<string>();
						if (stat == 2)
						{
							qcsCheckOrder.CheckOrderQty = row["CheckOrderQty"].ConvertTo<string>("");
							qcsCheckOrder.OKQty = row["OKQty"].ConvertTo<decimal>(0.00M);
							qcsCheckOrder.NGQty = row["NGQty"].ConvertTo<decimal>(0.00M);
							checkorderdetail.CheckStatus = row["CheckStatus"].ConvertTo<string>("");
							checkorderdetail.CheckResult = row["CheckResult"].ConvertTo<bool>(false);
						}
						// A product already registered on this order counts as success. Its
						// existing items are reloaded and the history view is enabled.
						if (msgs == "ExistCheckOrder")
						{
							isError = false;
							checkorderdetail.CheckOrderPID_ID = row["ID"].ConvertTo<string>("");
							qcsCheckOrder.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
							await BindDataDetailPIDCheck();
							IsShowHis = true;
						}
						else
						{
							isError = true;
							// Any other message is an error, and the item list is reloaded for the
							// zero GUID rather than a real record.
							checkorderdetail.CheckOrderPID_ID = Guid.Empty.ToString();
							await BindDataDetailPIDCheck();
							IsShowHis = false;
						}
					}
					else
					{
						// The single table came back with no rows.
						msgs = "NotExistCheckRule";
					}
				}
				else if(val.Count == 2)
				{
					var states = val["Table"]?.ToArray();
					if (states.Length>0)
					{
						var row = states.FirstOrDefault();
						msgs = row["Msg"].ConvertTo<string>();
						var table2 = val["Table1"]?.ToArray();
						// An empty second table overrides the message from the first with
						// NotExistCheckRule.
						if (table2.Length>0)
						{
							isError = false;
							var row1 = table2.FirstOrDefault();
							qcsCheckOrder.CheckOrderQty = row1["CheckOrderQty"].ConvertTo<string>("");
							qcsCheckOrder.OKQty = row1["OKQty"].ConvertTo<decimal>(0.00M);
							qcsCheckOrder.NGQty = row1["NGQty"].ConvertTo<decimal>(0.00M);
							checkorderdetail.CheckOrderPID_ID = row1["ID"].ConvertTo<string>("");
							checkorderdetail.CheckStatus = row1["CheckStatus"].ConvertTo<string>("");
							checkorderdetail.CheckResult = row["CheckResult"].ConvertTo<bool>(false);
							await BindDataDetailPIDCheck();
						}
						else
						{
							msgs = "NotExistCheckRule";
						}
					}
					else
					{
						msgs = "NotExistCheckRule";
					}
				}
				
			}
			if (isError)
			{
				// The message text is looked up by key and formatted with the scanned PID, so a
				// "{0}" in the text shows that PID.
				var msg = await AppData.session.GetMsg(msgs);
				await AppData.ShowMsg("系统提醒", string.Format(msg, checkorderdetail.PID), true, 1500);
			}
			return !isError;
		}

		/// <summary>
		/// 绑定检验项目
		/// </summary>
		public async Task BindDataDetailPIDCheck()
		{
			try
			{
				Dictionary<string, object> arges = new Dictionary<string, object>();
				// The MID filter is the PID record ID that ScanPID set; a blank value becomes the
				// zero GUID.
				arges.Add("MID", string.IsNullOrWhiteSpace(checkorderdetail.CheckOrderPID_ID) == false ? checkorderdetail.CheckOrderPID_ID : Guid.Empty.ToString());
				var sql = "select * from VW_MES_PatrolOrderDetailPIDCheck where MID=@MID and IsDelete =0 order by Sort";

				// With isBindPID false, each row takes its PID and quantities from
				// checkorderdetail instead of from its own columns.
				await BindItemData(sql, arges, false);
			}
			catch (Exception ex)
			{
				IsShowEmptyListItems = true;
				ShowListItemsMsg = ex.Message;
			}
		}

		private async Task BindItemData(string sql, Dictionary<string, object> arges, bool isBindPID)
		{
			var val = await AppData.session.GetData(sql, arges);

			// A result without a "Table" key keeps the old list items but switches on the empty
			// state.
			if (val != null && val.Count > 0 && val.ContainsKey("Table"))
			{
				try
				{
					// Clearing only after data has arrived means a failed query leaves the
					// previous list shown.
					potrolCheckDetailListItems.Clear();
					foreach (var row in val["Table"].ToArray())
					{
						QCSCheckOrderDetail item = new QCSCheckOrderDetail();
						item.CheckOrderDetailPIDCheck_ID = row["ID"].ConvertTo(string.Empty);
						item.CheckOrderPID_ID = row["MID"].ConvertTo(string.Empty);
						item.Sort = row["Sort"].ConvertTo(0);
						item.DetailDesc = row["DetailDesc"].ConvertTo(string.Empty);
						item.RuleType = row["RuleType"].ConvertTo(string.Empty);
						item.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
						item.EndDate = row["EndDate"].ConvertTo<DateTime>();
						item.CheckValue = row["CheckValue"].ConvertTo(string.Empty);
						item.CheckResult = row["CheckResult"].ConvertTo(false);
						// History rows cover several products, so each one carries its own PID and
						// counts.
						if (isBindPID)
						{
							item.PID = row["PID"].ConvertTo(string.Empty);
							item.CheckOrderQty = row["CheckOrderQty"].ConvertTo(string.Empty);
							item.OKQty = row["OKQty"].ConvertTo<decimal>(0.00M);
							item.NGQty = row["NGQty"].ConvertTo<decimal>(0.00M);
						}
						else
						{
							item.PID = checkorderdetail.PID;
							item.CheckOrderQty = checkorderdetail.CheckOrderQty;
							item.OKQty = checkorderdetail.OKQty;
							item.NGQty = checkorderdetail.NGQty;
						}
						item.TLLimit = row["TLLimit"].ConvertTo<decimal>(0.00M);
						item.TULimit = row["TULimit"].ConvertTo<decimal>(0.00M);
						item.MatchingString = row["MatchingString"].ConvertTo(string.Empty);
						item.Note = row["Note"].ConvertTo(string.Empty);
						item.InputType = row["InputType"].ConvertTo(string.Empty);
						item.Unit = row["Unit"].ConvertTo(string.Empty);
						item.InputMethod = row["InputMethod"].ConvertTo(string.Empty);
						item.PresetParameter = row["PresetParameter"].ConvertTo(string.Empty);
						potrolCheckDetailListItems.Add(item);
					}
				}
				catch (Exception ex)
				{
					// An exception partway through keeps the rows added before it.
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
		/// 绑定历史记录检验项目
		/// </summary>
		public async Task BindHistDataDetail()
		{
			try
			{
				Dictionary<string, object> arges = new Dictionary<string, object>();
				// This filters on the header ID, not a PID record ID, so items from every product
				// on the order are returned, grouped by PID.
				arges.Add("MID", string.IsNullOrWhiteSpace(qcsCheckOrder.ID) == false ? qcsCheckOrder.ID : Guid.Empty.ToString());
				var sql = "select * from VW_QCS_CheckOrderPID_Special_CheckDetail where MID=@MID order by PID,Sort";

				await BindItemData(sql, arges, true);
			}
			catch (Exception ex)
			{
				IsShowEmptyListItems = true;
				ShowListItemsMsg = ex.Message;
			}
		}
		
		/// <summary>
		/// 扫描检验值
		/// </summary>
		public async Task<bool> ScanCheckValue()
		{
			bool isError = true;
			// The pass or fail result is computed on the device from the rule type, limits and
			// matching string. The stored procedure receives it in text form as "True" or "False".
			bool isCheck=await Utility.Utility.IsCheckValue(checkorderdetail.RuleType, checkorderdetail.CheckValue, checkorderdetail.TLLimit, checkorderdetail.TULimit, 0, checkorderdetail.MatchingString, "");
			//参数：检验明细ID，检验值,，检验状态，检验结果
			var msgs = "数据异常";
			Dictionary<string, object> arges = new Dictionary<string, object>();
			arges.Add("ID", checkorderdetail.CheckOrderDetailPIDCheck_ID ?? "");
			arges.Add("CheckValue", checkorderdetail.CheckValue ?? "");
			// The status is sent empty and read back from the result.
			arges.Add("CheckStatus", "");
			arges.Add("CheckResult", isCheck.ToString());
			arges.Add("UserID", AppData.session.CurrentUser.UserID);
			var sql = "exec [dbo].[SP_QCS_CheckOrderPIDCheck] @ID,@CheckValue,@CheckStatus,@CheckResult,@UserID";
			//states,msg
			var val = await AppData.session.GetData(sql, arges);

			if (val != null && val.Count > 0)
			{
				// A single table means the value was rejected. In the text, {0} is the entered
				// value, {1} the returned Value column and {2} the state number.
				if (val.Count == 1)
				{
					var states = val["Table"]?.ToArray();
					if (states.Length>0) {
						var row = states.FirstOrDefault();
						int stat = row["States"].ConvertTo(0);
						var val1 = row["Value"].ConvertTo<string>();
						string msgId = row["Msg"].ConvertTo<string>();
						var str = await AppData.session.GetMsg(msgId);
						msgs = string.Format(str, checkorderdetail.CheckValue, val1, stat);
					}
				}
				else if(val.Count == 2)
				{
					var states = val["Table"]?.ToArray();
					if (states.Length>0)
					{
						isError = false;
						var row = states.FirstOrDefault();
						string msgId = row["Msg"].ConvertTo<string>();
						var str = await AppData.session.GetMsg(msgId);
						msgs = string.Format(str, checkorderdetail.CheckValue);
						qcsCheckOrder.CheckStatus = row["MCheckStatus"].ConvertTo<string>("");
						qcsCheckOrder.CheckOrderQty = row["CheckOrderQty"].ConvertTo<string>("");
						qcsCheckOrder.OKQty = row["OKQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.NGQty = row["NGQty"].ConvertTo<decimal>(0.00M);
						IsBeginDate = row["IsBeginDate"].ConvertTo<bool>(false);
						if (IsBeginDate) {
							qcsCheckOrder.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
						}
						IsEndDate = row["IsEndDate"].ConvertTo<bool>(false);
						checkorderdetail.CheckStatus = row["CheckStatus"].ConvertTo<string>("");
						checkorderdetail.CheckResult = row["CheckResult"].ConvertTo<bool>(false);
					}
				}
				
			}
			if (isError)
			{
				// The text here is already formatted, unlike ScanPID, which looks up a key first.
				await AppData.ShowMsg("系统提醒", msgs, true, 1500);
			}
			return !isError;
		}

		/// <summary>
		/// 调取接口取值
		/// </summary>
		/// <returns></returns>
        public async Task<string> GetInterfaceVal()
        {
			string CheckValue="";
			var method = checkorderdetail.InputMethod.ConvertTo<string>("");
			var presetparameter = checkorderdetail.PresetParameter.ConvertTo<string>("");
			var unit = checkorderdetail.Unit.ConvertTo<string>("");
			string str = "";
			// The method name and an argument list in brackets are appended to a fixed prefix. For
			// example, GetIntervalTime with CheckValue " 5 ", record ID "abc" and unit "min" gives
			// "...GetIntervalTime(5,abc,min)".
			switch (method)
			{
				case "GetIntervalTime":
					str = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + checkorderdetail.CheckOrderPID_ID.ConvertTo<string>(Guid.Empty.ToString()) + "," + unit + ")";
					break;
				case "GetDevicePID":
				case "GetDeviceZXPID":
					// The device methods pass the PID, the trimmed value, deviceCode and the
					// header's ScatterOrderID, which falls back to the zero GUID.
					str = "(" + checkorderdetail.PID.ConvertTo<string>("") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + qcsCheckOrder.ScatterOrderID.ConvertTo<string>(Guid.Empty.ToString()) + ")";
					break;
				default:
					// Any other method passes the trimmed value, plus the preset parameter when
					// one exists: "(5,p)" or just "(5)".
					str = presetparameter != "" ? "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + presetparameter + ")" : "(" + checkorderdetail.CheckValue.ToString().Trim() + ")";
					break;
			}

			var val = await PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + method + str);
			// Only the first tuple item is used, and a missing result becomes an empty string.
			CheckValue = val.Item1.ConvertTo("");

			// The wait form is closed before the value is returned.
			await AppData.CloseWaitForm();
			return CheckValue;
		}

		/// <summary>
		/// 绑定档头
		/// </summary>
		/// <param name="sqlvalue">Sqlvalue.</param>
		private async void BindRow(JObject sqlvalue)
		{
			// Each row overwrites the same header object, so when several rows come back the last
			// one wins.
			if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
			{
				try
				{
					foreach (var row in sqlvalue["Table"].ToArray())
					{
						qcsCheckOrder.ID = row["ID"].ConvertTo(string.Empty);
						qcsCheckOrder.Number = row["Number"].ConvertTo(string.Empty);
						qcsCheckOrder.CheckType = row["CheckType"].ConvertTo(string.Empty);
						qcsCheckOrder.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
						qcsCheckOrder.EndDate = row["EndDate"].ConvertTo<DateTime>();
						qcsCheckOrder.CheckStatus = row["CheckStatus"].ConvertTo(string.Empty);
						qcsCheckOrder.CheckResult = row["CheckResult"].ConvertTo(false);
						qcsCheckOrder.Remark = row["Remark"].ConvertTo(string.Empty);
						qcsCheckOrder.Ratio = row["Ratio"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.CheckRatio = row["CheckRatio"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.CheckOrderID = row["CheckOrderID"].ConvertTo(string.Empty);
						qcsCheckOrder.CheckRuleInspectionID = row["CheckRuleInspectionID"].ConvertTo(string.Empty);
						qcsCheckOrder.CheckMethod = row["CheckMethod"].ConvertTo(string.Empty);
						qcsCheckOrder.PartCode = row["PartCode"].ConvertTo(string.Empty);
						qcsCheckOrder.PartName = row["PartName"].ConvertTo(string.Empty);
						qcsCheckOrder.PartType = row["PartType"].ConvertTo(string.Empty);
						qcsCheckOrder.PartSpec = row["PartSpec"].ConvertTo(string.Empty);
						qcsCheckOrder.PartPicture = row["PartPicture"].ConvertTo(string.Empty);
						qcsCheckOrder.CreateUser = row["CreateUser"].ConvertTo(string.Empty);
						qcsCheckOrder.CreateUserName = row["CreateUserName"].ConvertTo(string.Empty);
						qcsCheckOrder.CreateDate = row["CreateDate"].ConvertTo<DateTime>();
						qcsCheckOrder.UpdateUser = row["UpdateUser"].ConvertTo(string.Empty);
						qcsCheckOrder.UpdateUserName = row["UpdateUserName"].ConvertTo(string.Empty);
						qcsCheckOrder.UpdateDate = row["UpdateDate"].ConvertTo<DateTime>();
						qcsCheckOrder.SupplierCode = row["SupplierCode"].ConvertTo(string.Empty);
						qcsCheckOrder.SupplierName = row["SupplierName"].ConvertTo(string.Empty);
						qcsCheckOrder.Lot = row["Lot"].ConvertTo(string.Empty);
						qcsCheckOrder.Req = row["Req"].ConvertTo(string.Empty);
						qcsCheckOrder.PIDQty = row["PIDQty"].ConvertTo(0);
						qcsCheckOrder.OKQty = row["OKQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.NGQty = row["NGQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.SurplusQty = row["SurplusQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.LabelDetailQty = row["LabelDetailQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.ArrivalQty = row["ArrivalQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.RejectionQty = row["RejectionQty"].ConvertTo<decimal>(0.00M);
						qcsCheckOrder.CheckOrderQty = row["CheckOrderQty"].ConvertTo(string.Empty);
						qcsCheckOrder.SiteCode = row["SiteCode"].ConvertTo(string.Empty);
						qcsCheckOrder.SiteName = row["SiteName"].ConvertTo(string.Empty);
						qcsCheckOrder.RoutingID = row["RoutingID"].ConvertTo(string.Empty);
						qcsCheckOrder.RoutingCode = row["RoutingCode"].ConvertTo(string.Empty);
						qcsCheckOrder.RoutingDetailID = row["RoutingDetailID"].ConvertTo(string.Empty);
						qcsCheckOrder.ProcessStep = row["ProcessStep"].ConvertTo(string.Empty);
						qcsCheckOrder.ProcessStepCode = row["ProcessStepCode"].ConvertTo(string.Empty);
						qcsCheckOrder.ProcessStepName = row["ProcessStepName"].ConvertTo(string.Empty);
						qcsCheckOrder.ProcessStepDesciption = row["ProcessStepDesciption"].ConvertTo(string.Empty);
						qcsCheckOrder.ProcessTypeName = row["ProcessTypeName"].ConvertTo(string.Empty);
						qcsCheckOrder.IsCompletion = row["IsCompletion"].ConvertTo(false);
						qcsCheckOrder.IsProcessStepCheck = row["IsProcessStepCheck"].ConvertTo(false);
						qcsCheckOrder.IsAllCompleteFlag = row["IsAllCompleteFlag"].ConvertTo(false);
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
				// No "Table" key means no header was found, and the empty state is shown with the
				// "NotContext" message.
				IsShowEmptyListItems = true;
				ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
			}
		}


		/// <summary>
		/// 保存明细备注
		/// </summary>
		/// <returns>The note.</returns>
		public async Task<bool> SaveNote()
		{
			bool isError = true;
			var msgs = "保存明细备注异常";
			Dictionary<string, object> arges = new Dictionary<string, object>();
			arges.Add("Note", checkorderdetail.Note ?? "");
			arges.Add("ID", checkorderdetail.CheckOrderDetailPIDCheck_ID ?? "");
			// This writes only the note of the one check item identified by
			// CheckOrderDetailPIDCheck_ID.
			var sql = "UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";

			// The DoSQL result is read as an affected-row count, defaulting to 0. At least one
			// updated row counts as success, so an unknown ID fails.
			int result = (await AppData.session.DoSQL(sql, arges)).ConvertTo(0);
			if (result > 0)
			{
				isError = false;
			}
			if (isError)
			{
				// On failure a fixed message is shown instead of a looked-up key.
				await AppData.ShowMsg("系统提醒", msgs, true, 1500);
			}
			return !isError;
		}
	}
}
