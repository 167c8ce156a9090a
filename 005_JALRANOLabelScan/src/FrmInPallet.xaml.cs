/*
 * Binds scanned labels to a pallet inside a stock transaction. A pallet code, typed or scanned,
 * goes through ExecPallet, which asks for confirmation if the pallet already holds labels, and
 * then ExecValidPallet. ExecValidPallet looks up the pack label, links it to the transaction
 * header and creates the header through CreateTRM when no Number exists yet. The enable flags on
 * tranModel decide which field takes input, and SetScanMsg routes scans by them. Later label
 * scans, Cancel and Submit each replace the SQL they receive with a stored-procedure call built
 * from tranModel before handing it to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmInPallet : FrmTrBase
	{
		public FrmInPallet()
		{
			this.InitializeComponent();

			tranModel.TolocationisSetDefault = false;
			tranModel.TLabelIsVisiabled = true;
			// On load, an existing transaction Number means the header already exists, so Submit
			// is shown at once.
			this.OnLoaded += (loaded) =>
			{
				if (!string.IsNullOrWhiteSpace(tranModel.Number))
				{
					tranModel.SubmitIsVisiabled = true;
				}
				tranModel.TLabelTitle = "托盘";
			};
		}

		public FrmInPallet(UserMenu userMenu)
		{
			// Set before InitializeComponent, so the menu is already in place while the page
			// builds; its Func_ID goes into every stored-procedure call below.
			CurrUserMenu = userMenu;

			this.InitializeComponent();

			tranModel.TolocationisSetDefault = false;
			tranModel.TLabelIsVisiabled = true;
			this.OnLoaded += (loaded) =>
			{
				if (!string.IsNullOrWhiteSpace(tranModel.Number))
				{
					tranModel.SubmitIsVisiabled = true;
				}
				tranModel.TLabelTitle = "托盘";
			};
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted literal in the SQL built below,
		/// e.g. O'Brien becomes O''Brien; null stays null and is written as empty text.
		/// </summary>
		static string SqlText(object value) => value?.ToString().Replace("'", "''");

		/// <summary>
		/// Restores the input focus for a reloaded transaction: no pallet means the pallet field; a
		/// pallet with a shown but empty Req means the Req field; a pallet and a target location
		/// mean the label field. If none match, the flags stay unchanged.
		/// </summary>
		public override void LoadNotComplete(JToken token)
		{
			if (string.IsNullOrWhiteSpace(tranModel.TLabel))
			{
				tranModel.TLabelIsEnabled = true;
				tranModel.ReqIsEnabled = false;
			}
			else if (tranModel.ReqIsVisiabled && string.IsNullOrWhiteSpace(tranModel.Req))
			{
				tranModel.TLabelIsEnabled = false;
				tranModel.ReqIsEnabled = true;
			}
			else if (!string.IsNullOrWhiteSpace(tranModel.TLabel) && !string.IsNullOrWhiteSpace(tranModel.ToLocation))
			{
				tranModel.TLabelIsEnabled = false;
				tranModel.LabelIDIsEnabled = true;
			}
		}

		async void TxtPallet_Completed(object sender, EventArgs e)
		{
			await ExecPallet();
		}

		async void BtnLocation1_Clicked(object sender, EventArgs e)
		{
			// The chosen row's S1 becomes ToLocation, and input moves to the pallet field with
			// location and Req locked.
			string sql = string.Format("select Code S1,Name S2 from dbo.[FN_GetLoc]('{0}') where Site_Code = '{1}' ", SqlText(AppData.session.CurrentUser.Code), SqlText(AppData.session.CurrentUser.Site_Code));
			string[] keys = { "S1", "S2" };
			var frm = new FrmGetList(sql, "S1", keys);
			frm.OnSelected += (value) =>
			{
				if (value is GridModel model)
				{
					tranModel.ToLocation = model.S1;
					tranModel.ToLocationIsEnabled = false;
					tranModel.ReqIsEnabled = false;
					tranModel.TLabelIsEnabled = true;
				}
			};
			await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm);
		}

		async void BtnPallet_Clicked(object sender, EventArgs e)
		{
			await AppData.ShowWaitForm();

			var frm = new FrmShowLabel(CurrUserMenu, tranModel.TLabel)
			{
				Title = $"{tranModel.TLabelTitle}{tranModel.TLabel}"
			};
			// The wait form is closed in a continuation once the push has finished.
			await Navigation.PushAsync(frm).ContinueWith(async (a) => await AppData.CloseWaitForm());
		}

		async Task ExecPallet()
		{
			// Empty pallet text does nothing.
			if (!string.IsNullOrWhiteSpace(tranModel.TLabel))
			{
				// The raw scan is normalised first, and every later query uses the normalised
				// code.
				tranModel.TLabel = PluginLib.TkBar.GetLabel(tranModel.TLabel);
				Dictionary<string, object> para = new() { { "PackLabelCode", tranModel.TLabel } };
				string sql = "select top 1 Label_Code from VW_PackInLabels where PackLabel_Code=@PackLabelCode";
				// A non-empty Label_Code means the pallet already has labels bound; only a "是"
				// answer continues, anything else leaves the pallet field as it is.
				object obj = await AppData.session.GetValue(sql, para);
				if (obj != null && !string.IsNullOrWhiteSpace(obj.ConvertTo(""))) // 托盘已绑定过外箱，确认是否继续绑定。
				{
					if (await DisplayAlert("托盘已绑定过外箱，是否继续绑定？", "", "是", "否"))
					{
						await ExecValidPallet();
					}
				}
				else
				{
					await ExecValidPallet();
				}
			}
		}

		async Task<bool> ExecValidPallet()
		{
			tranModel.ScanMsg = tranModel.TLabel;

			Dictionary<string, object> para = new() { { "PackLabelCode", tranModel.TLabel } };
			string sql = "select Code,Loc_Code,Pack_Code,Pack_Color,Pack_Material,Pack_Property from VW_Packlabel where Code = @PackLabelCode";
			var jPacklabel = await AppData.session.GetData(sql, para);
			// Both a missing result and an empty Table clear the pallet and refocus the field for
			// a rescan.
			if (jPacklabel == null || jPacklabel.Count < 1)
			{
				SetMsg(tranModel.TLabel + "托盘或包装无效", true);
				tranModel.TLabel = "";
				txtPallet.Focus();
				return false;
			}
			JToken[] Packlabel = PluginLib.Utility.ToArray(jPacklabel["Table"]);
			if (Packlabel.Length == 0)
			{
				SetMsg(tranModel.TLabel + "托盘或包装无效", true);
				tranModel.TLabel = "";
				txtPallet.Focus();
				return false;
			}

			para = new() { { "PackLabelCode", tranModel.TLabel }, { "Number", tranModel.Number }, { "MoveTypeCode", tranModel.MoveType_Code } };
			// Links the matching Packlabel ID to the TransHeader rows for the current Number and
			// move type code.
			sql = "update TransHeader set Packlabel_ID = (select top 1 ID from Packlabel with(nolock) where code = @PackLabelCode) where Number = @Number and MoveType_ID in (select ID from MoveType with(nolock) where code = @MoveTypeCode)";
			await AppData.session.DoSQL(sql, para);

			// Shows location, then material in parentheses and colour in brackets, e.g. "A01
			// (Wood) [Blue]".
			string strshow = string.Format("{0} ({1}) [{2}]", Packlabel[0]["Loc_Code"].ConvertTo<string>(), Packlabel[0]["Pack_Material"].ConvertTo<string>(), Packlabel[0]["Pack_Color"].ConvertTo<string>());
			SetMsg(strshow);

			// Input moves from pallet to label before the header is created; if CreateTRM fails,
			// the swap is undone so the pallet can be scanned again. The check after it reads the
			// flag as CreateTRM left it.
			tranModel.LabelIDIsEnabled = true;
			tranModel.TLabelIsEnabled = false;
			if (string.IsNullOrWhiteSpace(tranModel.Number) || tranModel.Number.Trim().Length == 0)
			{
				if (!await CreateTRM())
				{
					tranModel.LabelIDIsEnabled = false;
					tranModel.TLabelIsEnabled = true;
					return false;
				}
				if (tranModel.LabelIDIsEnabled)
				{
					tranModel.ReqIsEnabled = false;
					tranModel.TLabelIsEnabled = false;
					tranModel.SubmitIsVisiabled = true;
				}
			}

			tranModel.TLabelDetailIsVisiabled = true;
			txtLabel.Focus();
			return true;
		}

		public override async void SetScanMsg(string value)
		{
			// While the pallet field is enabled, a scan is taken as the pallet code; otherwise the
			// base class handles it.
			if (tranModel.TLabelIsEnabled)
			{
				tranModel.TLabel = value;
				await ExecPallet();
			}
			else
			{
				base.SetScanMsg(value);
			}
		}

		public override async void ValidlableSucess(JToken currrow)
		{
			if (!string.IsNullOrWhiteSpace(tranModel.PartCode))
			{
				await PluginLib.Utility.LoadPartImage(slImg, tranModel.PartCode);
			}
		}

		public override async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo, bool isReLoc)
		{
			// Without a move type nothing is sent and msgInvMove is shown.
			if (tranModel.MoveType_Code.Length == 0)
			{
				SetMsg(msgInvMove, true);
				return;
			}

			labelid = PluginLib.TkBar.GetLabel(labelid);
			if (labelid.Length > 0)
			{
				// Text arguments go through SqlText, while the booleans and qty are written by
				// ToString, e.g. 'True' and '2.5'; the pallet code is the thirteenth argument. A
				// label that is empty after normalising sends nothing, but focus still returns to
				// the label field.
				sql = $"exec [dbo].[SP_LabelScan] '{CurrUserMenu.Func_ID}','{SqlText(labelid)}','{SqlText(tranModel.Number)}','{SqlText(tranModel.MoveType_Code)}','{SqlText(tranModel.ToLocation)}','{SqlText(AppData.session.CurrentUser.Code)}','{isdel}','{SqlText(strreq)}','{SqlText(PKMfunctype)}','{qty}','{isfifo}',0,'{SqlText(tranModel.TLabel)}',0";
				await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo, isReLoc);
			}
			txtLabel.Focus();
		}

		public override async Task Cancel(string sql)
		{
			sql = $"exec [dbo].[SP_LabelCancel] '{CurrUserMenu.Func_ID}','{SqlText(tranModel.Number)}','{SqlText(tranModel.MoveType_Code)}','{SqlText(AppData.session.CurrentUser.Code)}',0,0";
			// The continuation runs on the captured synchronisation context, so the bound flags
			// change on the UI thread. Afterwards either Req or the location field reopens,
			// depending on ReqIsVisiabled, and the pallet and its detail panel are cleared.
			await base.Cancel(sql).ContinueWith((cancel) =>
			{
				if (tranModel.ReqIsVisiabled)
				{
					tranModel.ReqIsEnabled = true;
					tranModel.ToLocationIsEnabled = false;
				}
				else
				{
					tranModel.ToLocationIsEnabled = true;
				}
				tranModel.TLabel = "";
				tranModel.TLabelDetailIsVisiabled = false;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		public override async Task Submit(string sql)
		{
			sql = $"exec [dbo].[SP_LabelSubmit] '{CurrUserMenu.Func_ID}','{SqlText(tranModel.Number)}','{SqlText(tranModel.MoveType_Code)}','{SqlText(AppData.session.CurrentUser.Code)}',0,0";
			// Same reset as Cancel, except the detail panel stays visible.
			await base.Submit(sql).ContinueWith((sumbit) =>
			{
				if (tranModel.ReqIsVisiabled)
				{
					tranModel.ReqIsEnabled = true;
					tranModel.ToLocationIsEnabled = false;
				}
				else
				{
					tranModel.ToLocationIsEnabled = true;
				}
				tranModel.TLabel = "";
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

	}
}
