/*
 * Drives a handheld page that checks internal labels against customer labels for one customer
 * location and site. Input moves through the fields in a fixed order. The location is checked
 * against partner locations, the internal label goes through SP_Scan_Label, and the customer label
 * may get a second check. Optional extra codes are then collected one scan at a time, and
 * SP_PartnerLabelValid gives the verdict. The IsEnabled flags on the bound PartValid model mark
 * the current step, so scanner input and typed input reach the same handlers. After each verdict
 * the page returns to the internal label step and refreshes three 24-hour counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using JALRANO.PluginLib;
using JALRANO.Core.Popup.Services;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmPartValid : ContentPage
	{
		Core.UserMenu CurrUserMenu;
		public const string LabelIDTitle = "标签";
		/// <summary>
		/// Makes OnAppearing add the toolbar button and load settings once, not again each time the
		/// page reappears.
		/// </summary>
		private bool isFirstLoad = true;
		private bool IsValidCustPart = false;
		private bool IsValidCustomerLabelAgain = true;
		/// <summary>
		/// Total number of customer labels per box, counting the main customer label field, so
		/// ExecCustPart collects CustLabelCount - 1 extra labels; 0 or 1 means no extra labels.
		/// </summary>
		private int CustLabelCount = 0;
		/// <summary>
		/// Separator that GetCustParts puts between extra codes in the CustParts parameter sent to
		/// SP_PartnerLabelValid.
		/// </summary>
		private string SplitKey = "#JALRANO#";
		/// <summary>
		/// CustPart, CustLabels and CustBarCode hold the extra codes scanned so far for the current
		/// box; GetCustParts and BtnCancel_Clicked empty them.
		/// </summary>
		private string CustPart = "";
		private List<string> CustLabels = new List<string>();
		private bool IsCustBarcode = false;
		private string CustBarCode = "";
		/// <summary>
		/// OnLoaded is raised with true once the first load in OnAppearing has finished.
		/// </summary>
		public delegate void OnEventHandler(Boolean loaded);
		public event OnEventHandler OnLoaded;
		public CancellationTokenSource cts;
		#region MyRegion 业务参数
		public PartValid tranModel = new PartValid();
		#endregion
		public FrmPartValid()
		{
			InitializeComponent();
          
            BindingContext = tranModel;
			tranModel.QtyBox = 0;
			AlarmSound.Load();
		}

		/// <summary>
		/// Also zeroes the registered and not-validated counters shown on the page; the menu entry
		/// supplies the Func_ID sent with every query.
		/// </summary>
		public FrmPartValid(Core.UserMenu userMenu)
		{
			CurrUserMenu = userMenu;
			InitializeComponent();
			BindingContext = tranModel;
			tranModel.QtyBox = 0;
			tranModel.RegisterCount = 0;
			tranModel.NoValidCount = 0;
			AlarmSound.Load();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		/// <summary>
		/// Clears AppData.IsAllowClose on every appearance, while the setup below runs only on the
		/// first one.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
            AppData.IsAllowClose = false;
			if (isFirstLoad)
			{
				isFirstLoad = false;
				var scan = new ToolbarItem
				{
					Order = ToolbarItemOrder.Default
				};
                scan.Clicked += BtnScan_Clicked;
                ToolbarItems.Add(scan);
                await PageLanguage.InitBarButton(scan, "scanlable", "");
				await SetDefaultSite();
				// The continuation runs whether Loaddata succeeds or throws, so OnLoaded is raised
				// in both cases.
				await Loaddata(CurrUserMenu).ContinueWith(a => {
					if (OnLoaded != null) OnLoaded(true);
				});
			}
		}

		/// <summary>
		/// Reads this function's settings as rows of FuncType and Value and keeps the known ones.
		/// Rows with other FuncType values are ignored. It then resets every field so that only the
		/// location step is enabled.
		/// </summary>
		public async Task Loaddata(Core.UserMenu userMenu)
		{
			var data = await Utility.GetFrmAllSetting(userMenu.Func_ID);
			if (data != null && data.Count > 0)
			{
				try
				{
					// Each row sets one setting; if a setting appears in more than one row, the
					// last row wins.
					foreach (var x in (data["Table"]).ToArray())
					{
						switch (x["FuncType"].ToString())
						{
							case "IsValidCustPart":
								IsValidCustPart = ConvertHelper.GetBool(x.Value<Object>("Value"));
								break;
							case "IsCustBarcode":
								IsCustBarcode = ConvertHelper.GetBool(x.Value<Object>("Value"));
								break;
							case "CustLabelCount":
								CustLabelCount = ConvertHelper.ConvertTo<int>(x.Value<Object>("Value"), 0);
								break;
							case "IsValidCustomerLabelAgain":
								IsValidCustomerLabelAgain = ConvertHelper.GetBool(x.Value<Object>("Value"));
								break;
							case "IsShowConfirm":
								tranModel.IsShowConfirm = ConvertHelper.GetBool(x.Value<Object>("Value"));
								break;
						}
					}
				}
				catch (Exception)
				{
					throw;
				}
			}
			else
			{
				// The message does not stop the method, so the field reset below still runs with
				// default settings.
				await AppData.ShowMsg("异常提示", "参数加载失败了！", true);
			}
			// Only the location field starts enabled, which makes location the first step for both
			// typed and scanned input.
			tranModel.ToLocationTitle = "客户";
			tranModel.ToLocationIsEnabled = true;
			tranModel.ToLocation = "";
			tranModel.LabelIDTitle = "内部标签";
			tranModel.LabelIDIsEnabled = false;
			tranModel.LabelID = "";
			tranModel.CustLabelIDTitle = "客户标签";
			tranModel.CustLabelIDIsEnabled = false;
			tranModel.CustLabelID = "";


			// The title of the extra code field shows the first code asked for, in the same order
			// ExecCustPart uses for later codes: customer part, then extra labels, then trace
			// code.
			if (IsValidCustPart)
			{
				tranModel.CustPartIsVisiable = true;
				tranModel.CustPartTitle = "客户物料";
			}
			else if (CustLabelCount > 1)
			{
				tranModel.CustPartIsVisiable = true;
				tranModel.CustPartTitle = "客户标签1";
			}
			else if (IsCustBarcode)
			{
				tranModel.CustPartIsVisiable = true;
				tranModel.CustPartTitle = "追溯码";
			}
			else
			{
				tranModel.CustPartIsVisiable = false;
			}
			tranModel.CustPartIsEnabled = false;
			tranModel.CustPart = "";
			tranModel.ScanMsg = "";
			tranModel.BackGroundColor = Color.Transparent;
		}

		/// <summary>
		/// Opens the camera scan popup; each decoded value is handed to SetScanMsg.
		/// </summary>
		public async void BtnScan_Clicked(object sender, EventArgs e)
		{
			var page = new FrmScan();
			page.OnScaned += SetScanMsg;
			await PopupNavigation.Instance.PushAsync(page, true);
		}

		/// <summary>
		/// Sends a scanned value to whichever step is active, checking the steps in this order:
		/// internal label, customer label, location, extra code. Blank values are ignored.
		/// </summary>
		public virtual async void SetScanMsg(string value)
		{
			if (String.IsNullOrWhiteSpace(value) || value.Trim() == "") return;
			// Same check as BTNLabelID_Completed, but on success it also stores the cleaned value
			// and always moves on to the customer label step.
			if (tranModel.LabelIDIsEnabled)
			{
				value = TkBar.GetLabel(value);

				try
				{
					string sql = "exec [dbo].[SP_Scan_Label] @Func_ID, @User_Code,'', @ToSite, @ToLocation, @LabelID";
					var sqlpara = new Dictionary<string, object>
					{
						{"Func_ID",CurrUserMenu.Func_ID},
						{"User_Code",AppData.session.CurrentUser.Code },
						{"ToSite",tranModel.ToSite },
						{"ToLocation",tranModel.ToLocation },
						{"LabelID",ConvertHelper.ConvertTo<string>(value,"") }
					};
					var curloc = await AppData.session.GetData(sql, sqlpara);
					// With no result table the scan is accepted without a status check and the
					// flow moves on.
					if (curloc != null && curloc["Table"] != null)
					{
						var res = curloc["Table"].ToArray();

						//状态码，值，提示
						string rtvalue = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(res[0].Value<string>("Value"), ""));
						var lockMsg = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(res[0].Value<string>("Msg"), ""));
						tranModel.ScanMsg = rtvalue + " ：" + lockMsg;

						// Any States value other than "1" rejects the label: an alarm plays, the
						// field is cleared and focus stays on the internal label.
						if (res[0].Value<string>("States") != "1")
						{
							AlarmSound.Play();
							tranModel.BackGroundColor = Color.Tomato;
							ShowConfirmAlert(tranModel.LabelID, lockMsg, true);
							tranModel.LabelID = "";
							txtLabel.Focus();
							return;
						}
						AlarmSound.OKPlay();
					}

					// Clears the error colour that an earlier rejected scan may have left.
					tranModel.BackGroundColor = Color.Transparent;
					tranModel.LabelID = value;
					// Turning the flag off and then on produces an IsEnabled change even if the
					// field was already enabled, so Entry_PropertyChanged can move focus to it.
					tranModel.CustLabelIDIsEnabled = false;
					tranModel.CustLabelIDIsEnabled = true;
					tranModel.LabelIDIsEnabled = false;
				}
				catch (Exception)
				{
					throw;
				}
			}
			else if (tranModel.CustLabelIDIsEnabled)
			{
				// If extra codes are configured, ShowCustPart opens that step; otherwise the pair
				// is checked right away.
				tranModel.CustLabelID = TkBar.GetLabel(value);
				if (tranModel.CustPartIsVisiable)
				{
					ShowCustPart();
				}
				else
				{
					await ExecLabel();
				}
			}
			else if (tranModel.ToLocationIsEnabled)
			{
				// A scanned location is cleaned by TkBar.GetLocNo and then validated as if it had
				// been typed.
				tranModel.ToLocation = TkBar.GetLocNo(value);
				await ExecLocation();
			}
			else if (tranModel.CustPartIsEnabled)
			{
				// The raw scan is placed in the extra code field; ExecCustPart cleans it and
				// decides whether more codes are needed.
				tranModel.CustPart = value;
				await ExecCustPart();
			}
		}

		/// <summary>
		/// Lets the user pick a customer from partner locations sorted by S1 and validates the
		/// pick; an empty code leaves the location step as it is.
		/// </summary>
		public async void BtnLocation_Clicked(object sender, EventArgs e)
		{
			string sql = "select Code S1,[Name] S2 from VW_Loc where PartnerCode is not null ";
			string[] columnsNames = new string[] { "S1", "S2" };
			var page = new FrmGetList(sql, "S1", columnsNames, null);
			page.OnSelected += async (value) => {
				var Sel = (value as GridModel);
				if (Sel != null)
				{
					tranModel.ToLocation = Sel.S1;
					if (!String.IsNullOrEmpty(tranModel.ToLocation))
					{
						await ExecLocation();
					}
				}
			};
			await PopupNavigation.Instance.PushAsync(page, true);
		}

		/// <summary>
		/// Builds the extra codes into one SplitKey-separated string in a fixed order: customer
		/// part, then the extra labels, then the trace code. For example, part "P1", labels
		/// ["A","B"] and code "X" give "P1#JALRANO#A#JALRANO#B#JALRANO#X". If nothing is
		/// configured, the result is empty.
		/// </summary>
		private string GetCustParts()
		{
			string parts = "";
			if (IsValidCustPart)
			{
				parts = CustPart;
			}
			if (CustLabelCount > 1)
			{
				if (String.IsNullOrWhiteSpace(parts))
				{
					parts = String.Join(SplitKey, CustLabels) ?? "";
				}
				else
				{
					parts = $"{parts}{SplitKey}{String.Join(SplitKey, CustLabels)}";
				}
			}
			if (IsCustBarcode)
			{
				if (String.IsNullOrWhiteSpace(parts))
				{
					parts = CustBarCode;
				}
				else
				{
					parts = $"{parts}{SplitKey}{CustBarCode}";
				}
			}
			//不管执行成功还是失败,清空所有客户物料缓存
			CustPart = "";
			CustLabels.Clear();
			CustBarCode = "";
			return parts;
		}

		/// <summary>
		/// Sends the location, both labels, the joined extra codes and the site to
		/// SP_PartnerLabelValid. The first row's Msg decides the result: "OK" counts one more box.
		/// Either way all label fields are cleared, the flow returns to the internal label step and
		/// the counts are refreshed. The method always returns true.
		/// </summary>
		public async Task<bool> ExecLabel()
		{
			string sql = "exec [dbo].[SP_PartnerLabelValid] @Func_ID,@ToLocation,@LabelID,@CustLabelID,@User_Code,@IsValidCustomerLabelAgain,@CustParts,@ToSite";
			// Called before the query runs, so the buffered extra codes are emptied even if the
			// query then fails.
			string CustParts = GetCustParts();
			var sqlpara = new Dictionary<string, object>
			{
				{"Func_ID",CurrUserMenu.Func_ID},
				{"ToLocation",tranModel.ToLocation},
				{"LabelID",tranModel.LabelID},
				{"CustLabelID",tranModel.CustLabelID},
				{"User_Code",AppData.session.CurrentUser.Code },
				{"IsValidCustomerLabelAgain",IsValidCustomerLabelAgain },
				{"CustParts",CustParts },
				{"ToSite",tranModel.ToSite}
			};

			// An empty or null result leaves the fields and the step unchanged; only the counts
			// are refreshed.
			var exloc = await AppData.session.GetData1(sql, sqlpara);
			if (!(exloc == null || exloc.Length == 0))
			{
				bool isError = true;
				// Saved before the fields are cleared, so the error popup can still show which
				// customer label failed.
				string CustLabelIDVal = tranModel.CustLabelID;
				if (ConvertHelper.ConvertTo<string>(exloc[0]["Msg"], "") == "OK")
				{
					tranModel.BackGroundColor = Color.Transparent;
					tranModel.LabelID = "";
					tranModel.CustLabelID = "";
					tranModel.CustPart = "";
					tranModel.QtyBox = tranModel.QtyBox + 1;
					AlarmSound.OKPlay();
					isError = false;
				}
				else
				{
					AlarmSound.Play();
					tranModel.BackGroundColor = Color.Tomato;
					tranModel.CustLabelID = "";
					tranModel.LabelID = "";
					tranModel.CustPart = "";
				}

				// Both outcomes end at the internal label step, ready for the next box.
				tranModel.CustLabelIDIsEnabled = false;
				tranModel.CustPartIsEnabled = false;
				tranModel.LabelIDIsEnabled = true;

				string value = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(exloc[0]["Value"], ""));
				string msg = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(exloc[0]["Msg"], ""));
				tranModel.ScanMsg = value + " ：" + msg;
				// Pops up only for failures, and only when ShowConfirmAlert's conditions hold.
				ShowConfirmAlert(CustLabelIDVal, tranModel.ScanMsg, isError);

			}
			// Runs even when the procedure returned nothing, so the counters stay current.
			await GetCounts();

			return true;
		}

		/// <summary>
		/// Drops the current box and goes back to the location step. The buffered extra codes are
		/// cleared as well, so a half-collected set cannot be joined to the next box.
		/// </summary>
		public void BtnCancel_Clicked(object sender, EventArgs e)
		{
			// The off-then-on pair raises an IsEnabled change, which refocuses the location field
			// even if it was already enabled.
			tranModel.ToLocationIsEnabled = false;tranModel.ToLocationIsEnabled = true;
			tranModel.ToLocation = "";
			tranModel.LabelIDIsEnabled = false;
			tranModel.LabelID = "";
			tranModel.CustLabelIDIsEnabled = false;
			tranModel.CustLabelID = "";
			tranModel.CustPartIsEnabled = false;
			tranModel.CustPart = "";
			CustPart = "";
			CustLabels.Clear();
			CustBarCode = "";
		}

		/// <summary>
		/// The button sends the pair straight to ExecLabel without the ShowCustPart step, using
		/// whatever extra codes are buffered at that moment.
		/// </summary>
		public async void CustLabelBtnClick(object sender, EventArgs e)
		{
			if (tranModel.CustLabelIDIsEnabled)
			{
				await ExecLabel();
			}
		}

		/// <summary>
		/// Shared handler for the entries: any entry that becomes enabled takes focus. This is how
		/// the step flags also move the cursor.
		/// </summary>
		public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsEnabled")
			{
				Entry myCounter = sender as Entry;
				if (myCounter != null && myCounter.IsEnabled == true)
				{
					myCounter.Focus();
				}
			}
		}

		/// <summary>
		/// Handles the Completed event of the location field: the typed text is cleaned and then
		/// validated.
		/// </summary>
		public async void TxtToLocation_Completed(object sender, EventArgs e)
		{
			tranModel.ToLocation = TkBar.GetLocNo(tranModel.ToLocation);
			await ExecLocation();
		}

		/// <summary>
		/// Internal label check for typed input. On success ScanMsg keeps only the value part. The
		/// move to the customer label step happens only when the sender is an Entry, so a call from
		/// any other sender checks the label without advancing.
		/// </summary>
		public async void BTNLabelID_Completed(object sender, EventArgs e)
		{
			tranModel.LabelID = TkBar.GetLabel(tranModel.LabelID);

			try
			{
				string sql = "exec [dbo].[SP_Scan_Label] @Func_ID, @User_Code,'', @ToSite, @ToLocation, @LabelID";
				var sqlpara = new Dictionary<string, object>
				{
					{"Func_ID",CurrUserMenu.Func_ID},
					{"User_Code",AppData.session.CurrentUser.Code },
                    {"ToSite",tranModel.ToSite },
					{"ToLocation",tranModel.ToLocation },
					{"LabelID",ConvertHelper.ConvertTo<string>(tranModel.LabelID,"") }
				};
				var curloc = await AppData.session.GetData(sql, sqlpara);
				if (curloc != null && curloc["Table"] != null)
				{
					var res = curloc["Table"].ToArray();

					//状态码，值，提示
					string rtvalue = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(res[0]["Value"], ""));
					string lockMsg = await AppData.session.GetMsg(ConvertHelper.ConvertTo<string>(res[0]["Msg"], ""));
					tranModel.ScanMsg = rtvalue + " ：" + lockMsg;

					// A States value other than "1" is a rejection, as in SetScanMsg; the popup
					// shows the label and the reason before the field is cleared.
					if (res[0].Value<string>("States") != "1")
					{
						AlarmSound.Play();
						tranModel.BackGroundColor = Color.Tomato;
						ShowConfirmAlert(tranModel.LabelID, lockMsg, true);
						tranModel.LabelID = "";
						txtLabel.Focus();
						return;
					}
					tranModel.ScanMsg = rtvalue;
					AlarmSound.OKPlay();
				}

				if (sender is Entry)
				{
					tranModel.BackGroundColor = Color.Transparent;
					tranModel.CustLabelIDIsEnabled = true;
					tranModel.LabelIDIsEnabled = false;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Typed customer label: the same branching as the scanner path in SetScanMsg.
		/// </summary>
		public async void BTNCustLabelID_Completed(object sender, EventArgs e)
		{
			tranModel.CustLabelID = TkBar.GetLabel(tranModel.CustLabelID);
			if (tranModel.CustPartIsVisiable)
			{
				ShowCustPart();
			}
			else
			{
				await ExecLabel();
			}

		}

		/// <summary>
		/// Opens the extra code step. When IsCustBarcode is set, SP_PartnerLabelValidCustPart first
		/// checks the customer label. States 1 opens the extra code field, and States 2 skips the
		/// extra codes and calls ExecLabel. Any other state, or an empty or unexpected result, only
		/// shows a message and leaves the customer label step active.
		/// </summary>
		private async void ShowCustPart()
		{
			// After a check or a cancel, the title names the first extra code again, as at load.
			tranModel.CustPartTitle = IsValidCustPart ? "客户物料" : CustLabelCount > 1 ? "客户标签1" : "追溯码";
			//执行客户标签检测
			if (IsCustBarcode)
			{
				// This check sends the user's own Site_Code, not the site chosen on the page.
				string sql = "exec [dbo].[SP_PartnerLabelValidCustPart] @Func_ID,@ToLocation,@LabelID,@CustLabelID,@User_Code,@Site_Code";
				var sqlpara = new Dictionary<string, object>
				{
					{"Func_ID",CurrUserMenu.Func_ID},
					{"ToLocation",tranModel.ToLocation},
					{"LabelID",tranModel.LabelID},
					{"CustLabelID",tranModel.CustLabelID},
					{"User_Code",AppData.session.CurrentUser.Code },
					{"Site_Code",AppData.session.CurrentUser.Site_Code }
				};
				var exloc = await AppData.session.GetData(sql, sqlpara);
				if (exloc != null && exloc.Count == 1 && exloc.ContainsKey("Table"))
				{
					string msg;
					var res = exloc["Table"].ToArray();
					if (res.Length > 0)
					{
						var States = res[0].Value<int>("States");
						var Value = res[0].Value<string>("Value");
						var Show = res[0].Value<string>("Msg");
						if (States == 1)
						{
							tranModel.CustLabelIDIsEnabled = false;
							tranModel.CustPartIsEnabled = true;
							AlarmSound.OKPlay();
							return;
						}
						else if (States == 2)
						{
							await ExecLabel();
							return;//返回
						}
						// The message from the Msg key is used as a format string, with {0} for
						// the customer label and {1} for the returned Value.
						msg = string.Format( await AppData.session.GetMsg(Show), tranModel.CustLabelID, Value);
					}
					else
					{
						msg = await AppData.session.GetMsg("GetDataError");
					}
					tranModel.ScanMsg = msg;

				}
				else
				{
					tranModel.ScanMsg = await AppData.session.GetMsg("GetDataError");
				}

			}
			else
			{
				// With no trace code configured there is no server check; the extra code field
				// simply opens.
				tranModel.CustLabelIDIsEnabled = false;
				tranModel.CustPartIsEnabled = true;
			}

		}

		/// <summary>
		/// Collects extra codes one scan per call in the order customer part, extra labels, trace
		/// code, and calls ExecLabel once the last one arrives. Example with a part, CustLabelCount
		/// 3 and a trace code: scan 1 stores the part; scans 2 and 3 fill CustLabels up to its
		/// limit of 2; scan 3 also switches the title to the trace code; scan 4 stores the trace
		/// code and runs ExecLabel.
		/// </summary>
		private Task<bool> ExecCustPart()
		{
			// An empty CustPart means the part has not been taken yet; if the part is the only
			// extra code, control falls through to ExecLabel at once.
			if (IsValidCustPart && String.IsNullOrWhiteSpace(CustPart))
			{
				CustPart = TkBar.GetPart(tranModel.CustPart);
				if (CustLabelCount > 1)
				{
					tranModel.CustPartTitle = "客户标签1";
					tranModel.CustPart = "";
					tranModel.ScanMsg = CustPart;
					AlarmSound.OKPlay();
					return Task.FromResult(true);
				}
				if (IsCustBarcode)
				{
					tranModel.CustPartTitle = "追溯码";
					tranModel.CustPart = "";
					tranModel.ScanMsg = CustPart;
					AlarmSound.OKPlay();
					return Task.FromResult(true);
				}
			}
			else if (CustLabelCount > 1 && CustLabels.Count < (CustLabelCount - 1))
			{
				// CustLabels holds at most CustLabelCount - 1 entries, because the main customer
				// label field counts as the first one.
				CustLabels.Add(TkBar.GetPart(tranModel.CustPart));
				// After the last extra label, control goes to the trace code step if one is
				// configured; otherwise it falls through to ExecLabel.
				if (CustLabels.Count < (CustLabelCount - 1))
				{
					tranModel.CustPartTitle = "客户标签1";
					tranModel.CustPart = "";
					tranModel.ScanMsg = CustPart;
					AlarmSound.OKPlay();
					return Task.FromResult(true);
				}
				if (IsCustBarcode)
				{
					tranModel.CustPartTitle = "追溯码";
					tranModel.CustPart = "";
					tranModel.ScanMsg = CustPart;
					AlarmSound.OKPlay();
					return Task.FromResult(true);
				}
			}
			else if (IsCustBarcode && String.IsNullOrWhiteSpace(CustBarCode))
			{
				// The trace code is always the last extra code, so storing it is followed by
				// ExecLabel.
				CustBarCode = TkBar.GetPart(tranModel.CustPart);
			}
			// Also reached when every buffer is already full, so an extra scan at that point runs
			// the check again with the codes held so far.
			return ExecLabel();
		}

		private async void BTNCustPart_Completed(object sender, EventArgs e)
		{
			await ExecCustPart();
		}

		/// <summary>
		/// Lists the user's enabled sites for this company and domain, default site first. A
		/// selection only changes ToSite; the location and counts are not checked again.
		/// </summary>
		public async void BtnSite_Clicked(object sender, EventArgs e)
		{
			string sql = "select Site_Code S1,Site_Name S2,IsDefault S3 from VW_UserSite where User_ID = '" + AppData.session.CurrentUser.ID + "' and Company_Code = '" + AppData.session.CurrentUser.Company_Code + "' and Domain_Code = '" + AppData.Domain + "' and IsEnable = 1";
			string[] columnsNames = new string[] { "S1", "S2" };
			var page = new FrmGetList(sql, "S3 desc", columnsNames, null);
			page.OnSelected += (value) => {
				var Sel = (value as GridModel);
				if (Sel != null)
				{
					tranModel.ToSite = Sel.S1;
				}
			};
			await PopupNavigation.Instance.PushAsync(page, true);
		}

		/// <summary>
		/// Sets the starting site from the user's enabled sites; ordering by IsDefault descending
		/// puts the default site first.
		/// </summary>
		public async Task SetDefaultSite()
		{
			string sql = "select Site_Code from VW_UserSite where User_ID = @User_ID and Domain_Code = @Domain_Code and Company_Code = @Company_Code and IsEnable = 1 order by IsDefault desc";
			var sqlpara = new Dictionary<string, object>
			{
				{"User_ID",AppData.session.CurrentUser.ID },
				{"Domain_Code",AppData.Domain },
				{"Company_Code",AppData.session.CurrentUser.Company_Code }
			};
			object obj1 = await AppData.session.GetValue(sql, sqlpara);
			tranModel.ToSite = ConvertHelper.ConvertTo<string>(obj1, "");
		}

		/// <summary>
		/// Accepts the location only if VW_Loc has a row with that code and a PartnerCode. On
		/// success the internal label step opens and the counts are refreshed; on failure the
		/// location is cleared and asked for again.
		/// </summary>
		public async Task ExecLocation()
		{
			var sqlpara = new Dictionary<string, object>
			{
				{"SiteCode",tranModel.ToSite},
				{"ToLocation",tranModel.ToLocation }
			};
			string sql = "select Code from VW_Loc where PartnerCode is not null and Code = @ToLocation";
			var exloc = await AppData.session.GetValue(sql, sqlpara);
			// A null or empty lookup result means the location is unknown or has no partner.
			if (ConvertHelper.ConvertTo<string>(exloc, "") == "")
			{
				AlarmSound.Play();
				tranModel.BackGroundColor = Color.IndianRed;
				tranModel.ScanMsg = "客户代码无效";
				tranModel.ToLocation = "";
				// Off-then-on so the location field is refocused even when it was still enabled.
				if (tranModel.ToLocationIsEnabled == true) { tranModel.ToLocationIsEnabled = false; }
				tranModel.ToLocationIsEnabled = true;
			}
			else
			{
				tranModel.BackGroundColor = Color.Transparent;
				// Closes the location and customer label steps before opening the internal label
				// step, so only one step is active.
				tranModel.ToLocationIsEnabled = false;
				tranModel.CustLabelIDIsEnabled = false;
				if (tranModel.LabelIDIsEnabled == true) { tranModel.LabelIDIsEnabled = false; }
				tranModel.LabelIDIsEnabled = true;
				tranModel.ScanMsg = "";
				await GetCounts();
			}
		}

		/// <summary>
		/// Shows a blocking popup for failures only, when the IsShowConfirm setting is on and the
		/// page is visible. Closing the popup refocuses the internal label field.
		/// </summary>
		public virtual void ShowConfirmAlert(string labelid, string msg, Boolean isError)
		{
			if (isError && tranModel.IsShowConfirm && this.IsVisible)
			{
				lock (tranModel)
				{
					// The lock covers only the call that shows the popup; the callback runs later,
					// when the popup is closed.
					FrmShowLabelAlert.ShowAlert(labelid, msg, this.Title, () => {
						if (tranModel.LabelIDIsEnabled == true) { tranModel.LabelIDIsEnabled = false; }
						tranModel.LabelIDIsEnabled = true;
					});
				}
			}
		}

		/// <summary>
		/// Refreshes three counters for the current customer and site over the 24 hours before the
		/// server time (getdate() - 1). Each query stores its result before the next one runs, and
		/// a null result becomes 0.
		/// </summary>
		public async Task GetCounts()
		{
			var sqlpara = new Dictionary<string, object>
			{
				{ "SiteCode", tranModel.ToSite }
				, { "ToLocation", tranModel.ToLocation }
			};
			// Registered: customer labels of this customer at this site updated in the last 24
			// hours.
			string sql = @" select Count(1) from CustomerLabel cl with(nolock) 
inner join Site s with(nolock) on cl.Site_ID=s.ID 
inner join Customer c with(nolock) on c.ID=cl.Customer_ID
where c.Code=@ToLocation and s.Code=@SiteCode and cl.UpdateTime >= getdate() - 1 ";

			object obj1 = await AppData.session.GetValue(sql, sqlpara);
			tranModel.RegisterCount = ConvertHelper.ConvertTo<int>(obj1, 0);

			// Not yet validated: those same labels with no successful LabelValid row matching the
			// partner, the label code and the site (the left join finds no row).
			sql = @"select Count(1) from CustomerLabel cl with(nolock) 
inner join Customer c with(nolock) on c.ID=cl.Customer_ID
inner join Site s with(nolock) on cl.Site_ID=s.ID
left join LabelValid lv with(nolock) on c.Partner_ID=lv.partner_ID and cl.Code=lv.ScanText and lv.Site_ID=cl.Site_ID and lv.IsSuccessed=1
where lv.ID is null and cl.UpdateTime >= getdate() - 1 and c.Code=@ToLocation and s.Code=@SiteCode";
			obj1 = await AppData.session.GetValue(sql, sqlpara);
			tranModel.NoValidCount = ConvertHelper.ConvertTo<int>(obj1, 0);

			// Validated: successful LabelValid rows for this customer's partner and site updated
			// in the last 24 hours.
			sql = @"select Count(1) from Customer c with(nolock) 
inner join LabelValid lv with(nolock) on c.Partner_ID=lv.partner_ID
inner join Site s with(nolock) on lv.Site_ID=s.ID
where lv.IsSuccessed=1 and lv.UpdateTime >= getdate() - 1 and c.Code=@ToLocation and s.Code=@SiteCode";
			obj1 = await AppData.session.GetValue(sql, sqlpara);
			tranModel.ValidCount = ConvertHelper.ConvertTo<int>(obj1, 0);

		}
	}
}
