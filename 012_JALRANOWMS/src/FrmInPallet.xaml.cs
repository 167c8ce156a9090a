/*
 * Drives a pallet-based scanning page. A scan first lands in the pallet field, whose code is
 * checked against the WMS_Pallet table, and only then do label scans go through the pallet stored
 * procedures. Shared tranModel flags decide which field takes the next scan, so the constructors,
 * the validation steps and the Cancel and Submit continuations each switch TLabelIsEnabled,
 * ReqIsEnabled and SubmitIsVisiabled in turn. Every SQL value goes through SqlText before it is
 * spliced into the command text.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmInPallet : FrmTrBase
    {
        public FrmInPallet()
        {
            InitializeComponent();
            // When no document number is loaded, only the pallet field accepts input; with an
            // existing number the submit button is shown straight away.
            OnLoaded += (loaded) =>
            {
                if (string.IsNullOrWhiteSpace(tranModel.Number))
                {
                    tranModel.ToLocationIsEnabled = false;
                    tranModel.TLabelIsEnabled = true;
                    tranModel.ReqIsEnabled = true;
                }
                else
                {
                    tranModel.SubmitIsVisiabled = true;
                }
                tranModel.TLabelTitle = "托盘";
            };
        }

        public FrmInPallet(UserMenu userMenu)
        {
            // Assigned before InitializeComponent so the menu is already set while the page
            // initialises.
            CurrUserMenu = userMenu;
            InitializeComponent();
            OnLoaded += (loaded) =>
            {
                if (string.IsNullOrWhiteSpace(tranModel.Number))
                {
                    tranModel.ToLocationIsEnabled = false;

                    // Unlike the parameterless constructor, the requisition field starts disabled
                    // here.
                    tranModel.ReqIsEnabled = false;
                    tranModel.TLabelIsEnabled = true;
                }
                else
                {
                    tranModel.SubmitIsVisiabled = true;
                }
                tranModel.TLabelTitle = "托盘";

            };
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// A'B becomes A''B.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        private async void TxtPallet_Completed(object sender, EventArgs e)
        {
            await ExecPallet();
        }

        private async Task ExecPallet()
        {
            if (!string.IsNullOrWhiteSpace(tranModel.TLabel))
            {
                await ExecValidPallet();
            }
        }

        /// <summary>
        /// 验证托盘
        /// </summary>
        private async Task<bool> ExecValidPallet()
        {
            // Echoes the scanned pallet code before any check, so the scan line shows it even when
            // it turns out invalid.
            tranModel.ScanMsg = tranModel.TLabel;
            // An empty converted result means no WMS_Pallet row has this code; the field is then
            // cleared so the next scan goes to it again, and false is returned.
            if (Common.ConvertTo<string>(await AppData.session.GetValue($"select Code from WMS_Pallet where Code = '{SqlText(tranModel.TLabel)}'"), "") == "")
            {
                SetMsg($"{tranModel.TLabel}托盘无效", true);
                tranModel.TLabel = "";
                return false;
            }
            else
            {
                SetMsg("");
            }
            // With a requisition field on screen, input moves there and the pallet is locked;
            // otherwise a new document is created when none exists yet.
            if (tranModel.ReqIsVisiabled)
            {
                tranModel.ReqIsEnabled = true;
                tranModel.TLabelIsEnabled = false;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(tranModel.Number) || tranModel.Number.Trim().Length == 0)
                {
                    // The continuation runs on the UI synchronization context because it changes
                    // bound view-model flags; it locks both entry fields and shows submit only
                    // when label scanning is enabled.
                    await CreateTRM().ContinueWith(a =>
                    {
                        if (tranModel.LabelIDIsEnabled)
                        {
                            tranModel.ReqIsEnabled = false;
                            tranModel.TLabelIsEnabled = false;
                            tranModel.SubmitIsVisiabled = true;
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            return true;
        }

        /// <summary>
        /// 扫描条码，并校验
        /// </summary>
        public override async void SetScanMsg(string value)
        {
            // Scans feed the pallet field while it is enabled; once a pallet is accepted, the base
            // class handles the scan.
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

        /// <summary>
        /// 加载未完成单据后执行，校验焦点是否在包装容器，并设置焦点
        /// </summary>
        /// <param name="token"></param>
        public override void LoadNotComplete(JToken token)
        {
            // A resumed document without a pallet reopens the pallet field; with a pallet, that
            // field stays locked and the requisition field opens only if it is shown and still
            // empty.
            if (string.IsNullOrWhiteSpace(tranModel.TLabel))
            {
                tranModel.TLabelIsEnabled = true;
                tranModel.ReqIsEnabled = false;
            }
            else
            {
                tranModel.TLabelIsEnabled = false;
                if (tranModel.ReqIsVisiabled && string.IsNullOrWhiteSpace(tranModel.Req))
                {
                    tranModel.TLabelIsEnabled = false;
                    tranModel.ReqIsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 校验条码成功执行事件
        /// </summary>
        /// <param name="currrow"></param>
        public override async void ValidlableSucess(JToken currrow)
        {
            // Loads the part image into slImg only when the validated row left a part code.
            if (!string.IsNullOrWhiteSpace(tranModel.PartCode))
            {
                await Utility.Utility.LoadPartImage(slImg, tranModel.PartCode);
            }
        }

        /// <summary> 
        /// 托盘校验条码方法
        /// </summary>
        public override async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo)
        {
            // An empty FuncType stops the scan with the msgInvMove message before any label
            // parsing.
            if (tranModel.FuncType.Length == 0)
            {
                SetMsg(msgInvMove, true);
                return;
            }
            // Only a non-empty label from TkBar.GetLabel reaches the database; otherwise nothing
            // happens.
            labelid = TkBar.GetLabel(labelid);
            if (labelid.Length > 0)
            {
                // The incoming sql is replaced. Booleans are interpolated as True or False, and
                // the current pallet TLabel is passed so the label is tied to that pallet.
                sql = $"exec [dbo].[SP_WMS_LabelScanPallet] '{SqlText(labelid)}','{SqlText(tranModel.Number)}','{SqlText(tranModel.FuncType)}','{SqlText(tranModel.ToSiteCode)}','{SqlText(tranModel.ToLocation)}','{SqlText(AppData.session.CurrentUser.UserID)}','{isdel}','{SqlText(strreq)}','{SqlText(tranModel.TLabel)}','{qty}','{isfifo}',0,0,'{SqlText(PKMfunctype)}'";
                await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo);
            }
        }
        /// <summary>
        /// 取消方法
        /// </summary>
        public override async Task Cancel(string sql)
        {
            // Ignores the sql argument and builds the pallet cancel call from the document number,
            // function type and user.
            sql = $"exec [dbo].[SP_WMS_LabelCancelPallet] '{SqlText(tranModel.Number)}','{SqlText(tranModel.FuncType)}','{SqlText(AppData.session.CurrentUser.UserID)}',0";
            // The continuation runs after the base task ends, whether or not it completed
            // successfully. It reopens the pallet field when label scanning is disabled, so a new
            // pallet can be scanned.
            await base.Cancel(sql).ContinueWith(a =>
            {
                if (!tranModel.LabelIDIsEnabled)
                {
                    tranModel.TLabelIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 保存方法
        /// </summary>
        public override async Task Submit(string sql)
        {
            // Same shape as Cancel but calls the pallet submit procedure; the pallet field is
            // likewise reopened afterwards when label scanning is off.
            sql = $"exec [dbo].[SP_WMS_LabelSubmitPallet] '{SqlText(tranModel.Number)}','{SqlText(tranModel.FuncType)}','{SqlText(AppData.session.CurrentUser.UserID)}',0";

            await base.Submit(sql).ContinueWith(a =>
            {
                if (!tranModel.LabelIDIsEnabled)
                {
                    tranModel.TLabelIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

    }
}
