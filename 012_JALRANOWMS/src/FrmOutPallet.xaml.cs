/*
 * Xamarin.Forms page for pallet-based outbound label scanning that turns scan, cancel and submit
 * actions into stored-procedure calls and hands each one to the base transaction page to run.
 * Every text argument goes through Quote before it is placed in the SQL text. A scan first makes
 * sure a transaction number exists. After cancel or submit, label entry is switched back on.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOutPallet : FrmTrBase
    {
        /// <summary>
        /// This constructor sets neither CurrUserMenu nor the loaded handler that enables label
        /// input.
        /// </summary>
        public FrmOutPallet()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="userMenu"></param>
        public FrmOutPallet(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            // Once the page reports it has loaded, the label field accepts input.
            OnLoaded += delegate (bool loaded)
            {
                tranModel.LabelIDIsEnabled = true;
            };
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string Quote(object value)
        {
            // Doubles each single quote so the value fits inside a '...' literal, e.g. O'Neil
            // becomes O''Neil; a null value gives null, which interpolates as nothing.
            return value?.ToString().Replace("'", "''");
        }
        /// <summary>
        /// 扫描成功后执行
        /// </summary>
        /// <param name="currrow"></param>
        public override async void ValidlableSucess(JToken currrow)
        {
            // The part image is loaded only when the scan left a non-blank part code.
            if (!string.IsNullOrWhiteSpace(tranModel.PartCode))
            {
                await Utility.Utility.LoadPartImage(slImg, tranModel.PartCode);
            }
        }
        /// <summary>
        /// 验证标签
        /// </summary>
        public async override Task Validlable(string sql,string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo)
        {
            // Without a transaction number, one is created first; if CreateTRM returns false, the
            // scan stops here.
            if (string.IsNullOrEmpty(tranModel.Number)
                || tranModel.Number.Trim().Length == 0)
            {
                if (!await CreateTRM())
                {
                    return;
                }
            }
            // An empty label ID sends nothing to the database.
            if (labelid.Length > 0)
            {
                // The sql argument passed in is discarded and rebuilt; the booleans and qty are
                // written as their ToString text at fixed parameter positions.
                sql = $@"exec [dbo].[SP_WMS_LabelScanPallet] '{Quote(labelid)}','{Quote(tranModel.Number)}','{Quote(tranModel.FuncType)}','{Quote(tranModel.ToSiteCode)}','{Quote(tranModel.ToLocation)}','{Quote(AppData.session.CurrentUser.UserID)}','{isdel}','{Quote(strreq)}','','{qty}','{isfifo}',1,0,'{Quote(PKMfunctype)}'";
                await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <returns></returns>
        public async override Task Cancel(string sql)
        {
            sql = $@"exec [dbo].[SP_WMS_LabelCancelPallet] '{Quote(tranModel.Number)}','{Quote(tranModel.FuncType)}','{Quote(AppData.session.CurrentUser.UserID)}',1";
            // ContinueWith runs whatever the outcome of base.Cancel, on the captured UI context,
            // so label entry is enabled again.
            await base.Cancel(sql).ContinueWith( a=> {
                if (tranModel.LabelIDIsEnabled == false)
                {
                    tranModel.LabelIDIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// 提交
        /// </summary>
        /// <returns></returns>
        public override async Task Submit(string sql)
        {
            sql = $@"exec [dbo].[SP_WMS_LabelSubmitPallet] '{Quote(tranModel.Number)}','{Quote(tranModel.FuncType)}','{Quote(JALRANO.Core.AppData.session.CurrentUser.UserID)}',1";
            // As with Cancel, label entry is re-enabled on the UI context after the submit
            // finishes, whatever its outcome.
            await base.Submit(sql).ContinueWith(a => {
                if (tranModel.LabelIDIsEnabled == false)
                {
                    tranModel.LabelIDIsEnabled = true;
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

    }
}
