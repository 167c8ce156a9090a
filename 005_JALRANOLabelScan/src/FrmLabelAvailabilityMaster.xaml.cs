/*
 * Runs a page that records a day count and remark for each scanned label in the
 * WMS_LabelAvailability tables. The operator sets the day count and remark, then scans or types a
 * label, which is checked against WMS_Label before it is written under a master number. On first
 * appearance the page loads its function settings into the bound OrderLabel model on a background
 * task, then raises OnLoaded. The model's DayIsEnabled, RemarkIsEnabled and LabelIDIsEnabled flags
 * decide which entry is active, and Entry_PropertyChanged focuses whichever entry becomes enabled.
 * Submit and Cancel build SQL batches from quote-escaped literals and run them through
 * AppData.session, with the private IsBusy flag blocking overlapping button presses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Plugin.SimpleAudioPlayer;

using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmLabelAvailabilityMaster : ContentPage
	{
		/// <summary>
		/// Raised with true once the first-load task ends, whether Loaddata finished, threw or
		/// never started, because the continuation has no completion condition.
		/// </summary>
		public event OnEventHandler OnLoaded;
		
		public delegate void OnEventHandler(bool loaded);
		
		/// <summary>
		/// Fixed titles and message templates. The templates with numbered placeholders are filled
		/// by string.Format at the call site.
		/// </summary>
		public const string msgHistTitle="历史";
		public const string msgSubmitTitle="提交";
		public const string msgCancelTitle="取消";
		public const string msgLocationTitle="储位";
		public const string msgNotCloseTitle="未结";
		public const string msgQtyTitle="数量";
		public const string msgReqTitle="验证单号";
		public const string msgRemark="备注";
		public const string msgLabelTitle="标签";
		public const string msgRebateTitle="比率";
		public const string msgSiteCode="未设默认地点";
		public const string msgInvMove="未设置移动代码";
		public const string msgNotSubmit="单据:{0}\r\n日期:{1}\r\n{2}:{3}\r\n未提交,点击【是】进入操作";
		public const string msgNotNumber="当前单据号{0}不存在！按回车重新创建新单据!";
		public const string msgNotRule="未找到单据规则！";
		public const string msgCancelNbr="单据已经取消，可继续操作！";
		public const string msgSubmited="提交成功完成，可继续操作！";
		public const string msgScanLabelRet="品号:{0}\r\n品名:{1}\r\n批号:{2}\r\n数量:{3}";
		public const string msgScanPalletRet="托盘号:{0}\r\n从储位:{1}\r\n箱数:{2}";
		public const string msgNotMessage="未返回任何信息";
		public const string msgErrorMessage="操作失败,验证通过,未发生任何移动";
		public const string msgNotLocation="无默认储位，检查自己储位权限！";
		public const string msgDayTitle="  日";	
		/// <summary>
		/// Passed into validation and cleared to false after a successful submit or cancel.
		/// </summary>
		public bool isDelete = false;
		public bool isUpdateQty=false;
		/// <summary>
		/// These three flags are set only from the NecessaryPallet, NecessaryLabel and DeletePallet
		/// settings rows in Loaddata.
		/// </summary>
		public bool isNecessaryPallet=false;
		public bool isNecessaryLabel=false;
		public bool isDeletePallet=false;
		public bool isEditQty=false;
		public bool isMasterUpdate=false;
		public string strEnableLocationDF="";
		/// <summary>
		/// Shared message text. Validlable_Old and Cancel_Old write it, so when a run sets nothing
		/// new, the previous message is shown again.
		/// </summary>
		public string msg="";
		public string PKMfunctype="";
		/// <summary>
		/// Default used when the settings contain no "Setting" row.
		/// </summary>
		public string strSetting="CS";
		public UserMenu CurrUserMenu;
		/// <summary>
		/// Makes the toolbar setup and settings load run only on the first OnAppearing, so
		/// returning from the history page adds no second scan button.
		/// </summary>
		bool isFirstLoad=true;
		/// <summary>
		/// Cancelled by the back button. LoadTRM checks it before writing into the model, and
		/// Task.Run only uses it to avoid starting.
		/// </summary>
		public CancellationTokenSource cts = new CancellationTokenSource();
		public OrderLabel orderLabelModel;
		/// <summary>
		/// Hides Page.IsBusy, so setting it shows no busy indicator. It only stops SaveItem_Clicked
		/// and CancelItem_Clicked from running twice at once.
		/// </summary>
		private new bool IsBusy;
		
		public FrmLabelAvailabilityMaster()
		{
			// The model is assigned before InitializeComponent so XAML bindings resolve against it
			// from the start.
			BindingContext=orderLabelModel=new OrderLabel();
			InitializeComponent();
		}
		
		/// <summary>
		/// CurrUserMenu must be set before first appearance, because Loaddata reads its Func_ID and
		/// Submit and CreateTRM read its CodeRules_ID.
		/// </summary>
		public FrmLabelAvailabilityMaster(UserMenu userMenu)
		{
			CurrUserMenu = userMenu;
			BindingContext=orderLabelModel=new OrderLabel();
			InitializeComponent();
		}
		
		protected override bool OnBackButtonPressed()
		{
			cts.Cancel();
			return base.OnBackButtonPressed();
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			AppData.IsAllowClose=false;
			if(isFirstLoad)
			{
				isFirstLoad = false;
				var tbScan= new ToolbarItem
				{
					Order= ToolbarItemOrder.Default,
				};
				tbScan.Clicked += BtnScan_Clicked;
				this.ToolbarItems.Add(tbScan);
				// Loaddata runs off the UI thread. If the token is already cancelled the body is
				// skipped, but OnLoaded still fires.
				Task.Run(async () =>
				{					
					await PageLanguage.InitBarButton(tbScan,"scanlable","");
					await Loaddata(CurrUserMenu);
				},cts.Token).ContinueWith(a =>{OnLoaded?.Invoke(true);});
			}
		}
		
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}
		#region 按钮事件
		public async void BtnScan_Clicked(object sender, EventArgs e)
		{
			FrmScan popupPageScan = new FrmScan();
			// A scanned value goes through SetScanMsg, so it is only used while the label entry is
			// enabled.
			popupPageScan.OnScaned +=(result => {SetScanMsg(result);});
			await PopupNavigation.Instance.PushAsync(popupPageScan,true);
		}
		
		/// <summary>
		/// Pressing Enter on the day entry hands input to the label entry. Day and remark then stay
		/// locked until Day_Clicked or Remark_Clicked.
		/// </summary>
		public void TxtDay_Completed(object sender, EventArgs e)
		{
			orderLabelModel.LabelIDIsEnabled=true;
			orderLabelModel.RemarkIsEnabled=false;
			orderLabelModel.DayIsEnabled=false;
			Entry entry=sender as Entry;
			if(entry!=null) entry.Focus();	
		}
		
		public void TxtRemark_Completed(object sender, EventArgs e)
		{
			orderLabelModel.DayIsEnabled=false;
			orderLabelModel.LabelIDIsEnabled=true;
			orderLabelModel.RemarkIsEnabled=false;
			Entry entry=sender as Entry;
			if(entry!=null) entry.Focus();	
		}
		
		/// <summary>
		/// Pressing Enter on the label only validates it. Saving needs SaveItem_Clicked.
		/// </summary>
		public async void BTNLabelID_Completed(object sender, EventArgs e)
		{
			await Validlable("",orderLabelModel.LabelID,isDelete,orderLabelModel.Req,0,orderLabelModel.IsFIFO);
			Entry entry=sender as Entry;
			if(entry!=null) entry.Focus();	
		}
		
		public async Task Validlable(string sql, string labelid, bool isdel, string strreq, decimal qty, bool isfifo)
		{
			// IsCheck is reset first, so an empty label or an empty normalized label leaves it
			// false and SaveItem_Clicked will not submit.
			orderLabelModel.IsCheck = false;
			if (labelid.Length == 0) return;
			// TkBar.GetLabel normalizes the raw scan. A result of length 0 ends validation without
			// touching the model.
			labelid = TkBar.GetLabel(labelid);
			if(labelid.Length>0)
			{
				orderLabelModel.LabelID = labelid;
				orderLabelModel.ScanMsg = labelid;
				// SqlText doubles quotes, so a label O'1 becomes the literal 'O''1'.
				sql = string.Format("select * from WMS_Label with(nolock) where LabelID = '{0}'", SqlText(labelid));
				await Validlable_Old(sql,labelid,isdel,strreq,qty,isfifo);
			}
		}
		
		public async void SaveItem_Clicked(object sender, EventArgs e)
		{
			if(IsBusy) return;
			IsBusy=true;
			// Re-validates the current label right before saving, so a label edited after the last
			// check is not written unchecked.
			await Validlable("",orderLabelModel.LabelID,isDelete,orderLabelModel.Req,0,orderLabelModel.IsFIFO);
			if(orderLabelModel.IsCheck)
			{
				await this.Submit("");
			}
			IsBusy=false;
		}
		
		public async Task Submit(string sql)
		{
			Guid NewID=Guid.NewGuid();
			// The master number and MID are created on the first submit and then reused, so later
			// labels join the same master until Cancel clears Number.
			if(orderLabelModel.Number=="")
			{
				orderLabelModel.MID = NewID.ToString();
				orderLabelModel.Number= await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID,new Dictionary<string, object>() {
                                                         {"CreateDate",DateTime.Now},
                                                         {"CreateUser",AppData.session.CurrentUser.Code}});
			}
			// The master insert is skipped when the Number already exists. On later submits the
			// fresh NewID is therefore discarded, and the detail rows keep the MID from the first
			// submit.
			sql=string.Format(" if not exists (select 1 from WMS_LabelAvailabilityMaster where Number='{1}') INSERT INTO [dbo].[WMS_LabelAvailabilityMaster] ([ID],[Number],[CreateUser],[CreateDate]) VALUES ('{0}','{1}','{2}',GETDATE());",NewID,SqlText(orderLabelModel.Number),SqlText(AppData.session.CurrentUser.Code));
			// A label already on this MID is not inserted twice, so resubmitting the same label
			// adds no detail row.
			sql+=string.Format("if not exists (select 1 from WMS_LabelAvailabilityDetail where MID='{0}' and LabelID='{1}') INSERT INTO [dbo].[WMS_LabelAvailabilityDetail] ([ID],[MID],[LabelID],[Day],[Remark],[CreateUser],[CreateDate]) VALUES (NEWID(),'{0}','{1}','{2}','{3}','{4}',GETDATE());",SqlText(orderLabelModel.MID),SqlText(orderLabelModel.LabelID),SqlText(orderLabelModel.Day),SqlText(orderLabelModel.Remark),SqlText(AppData.session.CurrentUser.Code));
			// Both history inserts copy every row currently in VW_WMS_LabelAvailability_Warning,
			// not only this label. The first writes Day 0 with no number or remark.
			sql+=string.Format(" insert into WMS_LabelAvailabilityDetailHistory (ID,LabelID,[PartCode],[PartName],[Lot],[Day],UpdateUser,UpdateDate) select newid(),LabelID,PartCode,PartName,Lot,0,CreateUser,CreateDate from VW_WMS_LabelAvailability_Warning;");
			sql+=string.Format(" insert into WMS_LabelAvailabilityDetailHistory (ID,Number,LabelID,[PartCode],[PartName],[Lot],[Day],Remark,UpdateUser,UpdateDate) select newid(),Number,LabelID,PartCode,PartName,Lot,Day,Remark,UpdateUser,UpdateDate from VW_WMS_LabelAvailability_Warning;");
			// The continuation runs on the UI context after Submit_Old returns, whether it
			// succeeded, failed or returned early. Label entry always ends enabled, replacing the
			// remark-enabled state Submit_Old sets on success.
			await Submit_Old(sql).ContinueWith(a =>{orderLabelModel.DayIsEnabled=false;orderLabelModel.RemarkIsEnabled=false;orderLabelModel.LabelIDIsEnabled=true;}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		
		public async void CancelItem_Clicked(object sender, EventArgs e)
		{
			if(IsBusy) return;
			IsBusy=true;
			await Cancel("");
			IsBusy=false;
		}
		
		public async Task Cancel(string sql)
		{
			// The number and user are passed to SP_WMS_LabelCancel as quoted literals. An empty
			// Number is caught later in Cancel_Old, before the procedure runs.
			sql=string.Format("exec [dbo].[SP_WMS_LabelCancel] '{0}','{1}'",SqlText(this.orderLabelModel.Number),SqlText(AppData.session.CurrentUser.Code));
			await Cancel_Old(sql).ContinueWith(a =>{orderLabelModel.DayIsEnabled=false;orderLabelModel.RemarkIsEnabled=false;orderLabelModel.LabelIDIsEnabled=true;}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		public async Task Submit_Old(string sql)
		{
			// Submits only while the label entry is active, so a submit during day or remark
			// editing does nothing.
			if(!orderLabelModel.LabelIDIsEnabled) return;
			await AppData.ShowWaitForm();
			try
			{
				// Only a negative result counts as failure. Zero affected rows, for example when
				// every exists check is true, is still reported as success.
				if(await AppData.session.DoSQL(sql,null)<0)
				{
					string msg="数据处理异常";
					SetMsg(msg,true);
					await AppData.CloseWaitForm();
					return;
				}
				orderLabelModel.DayIsEnabled=false;
				orderLabelModel.LabelIDIsEnabled=false;
				orderLabelModel.RemarkIsEnabled=true;
				SetMsg(string.Format("标签[{0}]{1}",orderLabelModel.LabelID,msgSubmited),false);
				if(isDelete)
				{
					isDelete=false;
				}
				await AppData.CloseWaitForm();
			}
			catch(Exception ex)
			{
				SetMsg(ex.Message,true);
				await AppData.CloseWaitForm();
			}
		}
		
		public async Task Cancel_Old(string sql)
		{
			if(!orderLabelModel.LabelIDIsEnabled) return;
			// The confirmation is asked before the Number check, so with no current number the
			// operator confirms and nothing happens.
			if(!await DisplayAlert("提示","确定要取消当前单据，取消后需要重新扫描标签？","确定","点错了")) return;
			if(string.IsNullOrWhiteSpace(orderLabelModel.Number)) return;
			await AppData.ShowWaitForm();
			try
			{
				// Unlike Submit_Old, success here needs a positive row count.
				if(await AppData.session.DoSQL(sql,null)>0)
				{
					orderLabelModel.Remark="";
					orderLabelModel.Number="";
					orderLabelModel.Req="";
					orderLabelModel.QtyBox=0;
					orderLabelModel.ToLocation="";
					// Cancel's continuation runs after this and disables the day entry again,
					// re-enabling the label entry.
					orderLabelModel.DayIsEnabled=true;
					orderLabelModel.LabelIDIsEnabled=false;
					orderLabelModel.RemarkIsEnabled=false;
					SetMsg(msgCancelNbr,false);
					if(isDelete)
					{
						isDelete=false;
					}
					await AppData.CloseWaitForm();
					return;
				}
				// A failed cancel shows the failure text with the number appended.
				msg=string.Format("{0}{1}",msgErrorMessage,orderLabelModel.Number);
				SetMsg(msg,true);
				await AppData.CloseWaitForm();
			}
			catch
			{
				// Exceptions only close the wait form. The message area keeps its previous text.
				await AppData.CloseWaitForm();
			}
		}

		public async Task Validlable_Old(string sql, string labelid, bool isDelete, string strReq, decimal qty, bool isFIFO)
		{
			bool isError = true;
			try
			{
				orderLabelModel.IsCheck = false;
				JObject dsresult = await AppData.session.GetData(sql,null);
				// A null result is treated as not found. A non-null result with no tables skips
				// the block, so msg keeps its earlier value.
				if (dsresult == null || dsresult.Count >= 1)
				{
					string labelIDNo = "";
					string msgid="";
					if (dsresult == null || dsresult.Count == 0)
					{
						labelIDNo = orderLabelModel.LabelID;
						msgid = "NotLabel";
					}
					else
					{
						JToken[] dt = Utility.ToArray(dsresult["Table"]);
						if (dt.Count() != 0)
						{
							// A found label leaves msgid empty, so the message comes from
							// GetMsg("").
							orderLabelModel.IsCheck = true;
						}
						else
						{
							labelIDNo = orderLabelModel.LabelID;
							msgid = "NotLabel";
						}
					}
					string m=await AppData.session.GetMsg(msgid);
					try
					{
						// The template gets the number and the missing label ID. A template whose
						// placeholders don't match falls back to the raw text.
						msg=string.Format(m,orderLabelModel.Number,labelIDNo);
					}
					catch
					{
						msg=m;
					}
				}
			}
			catch (Exception ex)
			{
				string m= await AppData.session.GetMsg("GetDataError");
				// The GetDataError template receives a line break and the exception text.
				msg = string.Format(m, "\r\n", ex.Message);
				SetMsg(msg,true);
			}
			// isError is never cleared, so the result message is always shown in red, even when
			// IsCheck is true.
			SetMsg(msg, isError);
		}
	
		public async void BTNNumber_Clicked(object sender, EventArgs e)
		{
			// Opens history only when a master number exists, filtered to that quote-escaped
			// number.
			if (!string.IsNullOrWhiteSpace(orderLabelModel.Number) && orderLabelModel.Number.Length > 0)
			{
				await AppData.ShowWaitForm();
				FrmLabelHist frm=new FrmLabelHist(CurrUserMenu);
				frm.Filters = string.Format("and Number = '{0}'", SqlText(orderLabelModel.Number));
                frm.Title = string.Format("{0}{1}", this.Title, orderLabelModel.Number);
                // The wait form is closed from a continuation that is not bound to the UI context,
                // after the push completes.
                await Navigation.PushAsync(frm).ContinueWith(async a =>
				{
					await AppData.CloseWaitForm();
				});
			}	
		}
		
		/// <summary>
		/// Clears only the label text. Validation state in IsCheck is left as it was.
		/// </summary>
		public void BTNDeleteLabel_Clicked(object sender, EventArgs e)
		{
			orderLabelModel.LabelID="";
		}
		
		/// <summary>
		/// Day and remark editing are exclusive with label entry. Whichever entry becomes enabled
		/// gets focus through Entry_PropertyChanged.
		/// </summary>
		public void Day_Clicked(object sender, EventArgs e)
		{
			orderLabelModel.DayIsEnabled=true;
			orderLabelModel.LabelIDIsEnabled=false;
			orderLabelModel.RemarkIsEnabled=false;
		}
		
		public void Remark_Clicked(object sender, EventArgs e)
		{
			orderLabelModel.DayIsEnabled=false;
			orderLabelModel.LabelIDIsEnabled=false;
			orderLabelModel.RemarkIsEnabled=true;
		}

		/// <summary>
		/// Moves focus to an entry when its IsEnabled turns true, so the enabled-flag changes above
		/// also move the cursor.
		/// </summary>
		public void Entry_PropertyChanged(object sender,System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(e.PropertyName=="IsEnabled")
			{
				Entry entry=sender as Entry;
				if(entry!=null)
				{
					if(entry.IsEnabled)entry.Focus();
				}
			}
		}
		#endregion
		#region 公用方法
		public async void SetScanMsg(string value)
		{
			// Blank scans are ignored, and scans arriving while the day or remark entry is active
			// are dropped.
			if(string.IsNullOrWhiteSpace(value)||value.Trim()=="") return;
			if(orderLabelModel.LabelIDIsEnabled)
			{
				orderLabelModel.LabelID=value;
				await Validlable("",orderLabelModel.LabelID,isDelete,orderLabelModel.Req,decimal.Zero,orderLabelModel.IsFIFO);
			}
		}
		
		/// <summary>
		/// Errors are shown in IndianRed and other messages in black.
		/// </summary>
		public virtual void SetMsg(string msg,bool isError)
        {
        	orderLabelModel.Msg=msg;
			if(isError) orderLabelModel.MsgColor=Color.IndianRed;
			else orderLabelModel.MsgColor=Color.Black;
        }
		
		/// <summary>
		/// Reads the first row's Value and Msg. Msg is a message key resolved through GetMsg and
		/// formatted with the current number and Value. An empty table yields "Error".
		/// </summary>
		public async Task<string> SetDataMsg(JObject dsresult)
		{
			JToken[] dt = Utility.ToArray(dsresult["Table"]);
			if (dt.Count() != 0)
			{
				int states = dt[0].Value<int>("States");
				
				string val=ConvertHelper.ConvertTo<string>(dt[0]["Value"]);
				string key=ConvertHelper.ConvertTo<string>(dt[0]["Msg"]);
				string m=await AppData.session.GetMsg(key);
				return string.Format(m, orderLabelModel.Number, val);
			}
			return "Error";
		}
		
		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal, for example
		/// O'Neil becomes O''Neil. Null stays null, and string.Format renders it as an empty
		/// literal.
		/// </summary>
		private static string SqlText(object value)
		{
			if(value==null) return null;
			return value.ToString().Replace("'","''");
		}
		
		#endregion
		
		#region 服务器通讯
		/// <summary>
		/// Each settings row is chosen by its FuncType column. Unknown types are ignored, and a
		/// repeated type keeps the last row's value.
		/// </summary>
		public async Task Loaddata(UserMenu userMenu)
		{
			JObject table=await Utility.GetFrmAllSetting(userMenu.Func_ID);
			if(table!=null&&table.Count>0)
			{
				foreach(JToken item in	Utility.ToArray(table["Table"]))
				{
					switch(item["FuncType"].ToString())
					{
						case "MoveCode": orderLabelModel.FuncType = ConvertHelper.ConvertTo<string>(item["Value"],""); break;
						case "FIFO": orderLabelModel.IsFIFO = ConvertHelper.GetBool(item["Value"]); break;
						case "ValidREF":orderLabelModel.ReqIsVisiabled = ConvertHelper.GetBool(item["Value"]); break;
						case "NecessaryPallet":isNecessaryPallet=ConvertHelper.GetBool(item["Value"]); break;
						case "NecessaryLabel":isNecessaryLabel=ConvertHelper.GetBool(item["Value"]); break;
						case "DeletePallet":isDeletePallet=ConvertHelper.GetBool(item["Value"]); break;
						case "EnableLocation":orderLabelModel.ToLocationIsEdit = ConvertHelper.GetBool(item["Value"]); break;
						case "EnableLocationDF":strEnableLocationDF= ConvertHelper.ConvertTo<string>(item["Value"],""); break;
						case "IsEditQty":orderLabelModel.QtyIsVisiabled=ConvertHelper.GetBool(item["Value"]); break;
						case "PKMInvMove":PKMfunctype = ConvertHelper.ConvertTo<string>(item["Value"],""); break;
						case "Setting":strSetting = ConvertHelper.ConvertTo<string>(item["Value"],""); break;
					}
				}
				// A fixed default location is loaded only when the location is not editable. The
				// site code is always loaded.
				if(!orderLabelModel.ToLocationIsEdit) orderLabelModel.ToLocation= await AppData.session.GetSetting("LocationCode");
				orderLabelModel.ToSiteCode= await AppData.session.GetSetting("SiteCode");
				orderLabelModel.LabelIDTitle = msgLabelTitle;
				orderLabelModel.QtyTitle = msgQtyTitle;
				orderLabelModel.RemarkTitle = msgRemark;
				orderLabelModel.ToLocationTitle = msgLocationTitle;
				orderLabelModel.ReqTitle = msgReqTitle;
				orderLabelModel.HistTitle = msgHistTitle;
				orderLabelModel.CancelTitle = msgCancelTitle;
				orderLabelModel.SubmitTitle = msgSubmitTitle;
				orderLabelModel.NotCloseNbrTitle = msgNotCloseTitle;
				// Starting state: rebate 2, day 1, empty number, remark and label, and the day
				// entry enabled first.
				orderLabelModel.Rebate = 2;
				orderLabelModel.RebateTitle = msgRebateTitle;
				orderLabelModel.DayTitle=msgDayTitle;
				orderLabelModel.DayIsEnabled=true;
				orderLabelModel.Day=1;
				orderLabelModel.Number = "";
				orderLabelModel.Remark = "";
				orderLabelModel.LabelID = "";
			}
			else
			{
				// With no settings the model keeps its constructor defaults and no entry is
				// enabled.
				await AppData.ShowMsg("异常提示","参数加载失败了！",true,1500);
			}
		}
		
		public async Task<bool> LoadTRM(string number)
		{
			try
			{
				string sql="";
				// The Req filter depends on ReqIsEnabled, while copying Req back below depends on
				// ReqIsVisiabled.
				if(orderLabelModel.ReqIsEnabled)
				{
					sql = string.Format(" and isnull(Req,'') = '{0}'", SqlText(orderLabelModel.Req));
				}
				// When the number is empty, the batch picks one of the user's Save or Open masters
				// for this FuncType. Without an ORDER BY, which one is not fixed. It then returns
				// the master with its summed QTYBox and marks it Open with the current date.
				sql=string.Format("declare @Number nvarchar(24) = '{2}';if @Number = '' begin select top 1 @Number = [Number] from WMS_TranMaster where FuncType = '{0}' and Status in ('Save','Open') and CreateUser = '{1}'{3} end;Select isnull((select SUM(QTYBox) from VW_WMS_TranDetail with(nolock) where tm.Number = Number and tm.FuncType = FuncType) ,0) QTYBox,Number,Remark,Location,[Effdate],Req from WMS_TranMaster tm with(nolock) where Number = @Number and FuncType = '{0}';update WMS_TranMaster set UpdateDate = getdate(),UpdateUser='{1}',Effdate=getdate(),Status='Open' where Number = @Number and FuncType = '{0}'"
                                  ,SqlText(orderLabelModel.FuncType),SqlText(AppData.session.CurrentUser.Code),SqlText(number),sql);
                JObject dsresult = await AppData.session.GetData(sql,null);
				if (dsresult != null && dsresult.Count>0)
				{
					JToken[] dt = Utility.ToArray(dsresult["Table"]);
					// A back press cancels the token, so a late result is not written into the
					// model.
					if(dt.Count()!=0&&!cts.IsCancellationRequested)
					{
						orderLabelModel.Number=ConvertHelper.ConvertTo<string>(dt[0]["Number"],"");
						orderLabelModel.ToLocation= ConvertHelper.ConvertTo<string>(dt[0]["Location"],"");
						orderLabelModel.QtyBox=ConvertHelper.ConvertTo<int>(dt[0]["QTYBox"],0);
						orderLabelModel.Remark=ConvertHelper.ConvertTo<string>(dt[0]["Remark"],"");
						if(orderLabelModel.ReqIsVisiabled)
						{
							orderLabelModel.Req=ConvertHelper.ConvertTo<string>(dt[0]["Req"],"");
						}	
						orderLabelModel.DayIsEnabled=false;
						orderLabelModel.RemarkIsEnabled=false;
						orderLabelModel.LabelIDIsEnabled=true;
						return true;
					}
				}
				// Clearing Number when nothing is found makes the next Submit or CreateTRM start a
				// new master.
				orderLabelModel.Number = "";
				return false;
			}
			catch(Exception ex)
			{
				SetMsg(ex.Message,true);
				return false;
			}
		}
		
		public async Task<bool> CreateTRM()
		{
			// The site, move code and, when visible, the request number must be present before any
			// number is generated.
			if(string.IsNullOrWhiteSpace( orderLabelModel.ToSiteCode ))
			{
				SetMsg(msgSiteCode,true);
				return false;
			}
			if(string.IsNullOrWhiteSpace(orderLabelModel.FuncType))
			{
				SetMsg(msgInvMove,true);
				return false;
			}
			if(orderLabelModel.ReqIsVisiabled)
        	{
        		if(string.IsNullOrWhiteSpace(orderLabelModel.Req)||orderLabelModel.Req.Trim()=="")
	        	{
	        		SetMsg(msgReqTitle+await AppData.session.GetWord("NotNull"),true);
	        		return false;
	        	}
        	}
        	string strNumber;
        	try
        	{
       			// The rule service builds the next number from the menu's code rule and these
       			// column values. Any exception becomes a fixed error message.
       			strNumber = await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID,new Dictionary<string, object>() {{"FuncType",orderLabelModel.FuncType},
                                                             {"CreateDate",DateTime.Now},
                                                             {"CreateUser",AppData.session.CurrentUser.Code},
                                                             {"Effdate",DateTime.Now},
                                                             {"Status","Open"},
                                                             {"Location",orderLabelModel.ToLocation},
                                                             {"SiteCode",orderLabelModel.ToSiteCode}});
        	}
        	catch
        	{
        		SetMsg("自动编码错误",true);
        		return false;
        	}
			if(string.IsNullOrWhiteSpace(strNumber)||strNumber=="")
			{
				SetMsg(msgNotRule,true);
				return false;
			}
			// The master row is written with status Open and the current date for both Effdate and
			// CreateDate.
			string sql=string.Format("INSERT INTO WMS_TranMaster([Number],[FuncType],[CreateUser],[SiteCode],[Status],[Location],[Remark],Req,[Effdate],IsEnable,[CreateDate]) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',GetDate(),1,getdate())",
					                         SqlText(strNumber),SqlText(orderLabelModel.FuncType),SqlText(AppData.session.CurrentUser.Code),SqlText(orderLabelModel.ToSiteCode),"Open",SqlText(orderLabelModel.ToLocation),SqlText(orderLabelModel.Remark),SqlText(orderLabelModel.Req));
			try
			{
				// Number is stored in the model only after the insert affects a row, so a failed
				// insert leaves Number empty.
				if(await AppData.session.DoSQL(sql,null)>0)
				{
					orderLabelModel.DayIsEnabled=false;
					orderLabelModel.RemarkIsEnabled=false;
					orderLabelModel.LabelIDIsEnabled=true;
					this.orderLabelModel.Number=strNumber;
					return true;
				}
				SetMsg(msgErrorMessage,true);
				orderLabelModel.Number="";
				return false;
			}catch(Exception ex)
			{
				SetMsg(ex.Message,true);
				return false;
			}			
		}
		#endregion 服务器通讯
	}
}
