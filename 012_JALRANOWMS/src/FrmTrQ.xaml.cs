/*
 * Runs a label-scanning transaction page. Each scanned label goes to a stored procedure together
 * with the current document number, function type, target site and location, and user. The
 * document can then be cancelled or submitted through two further procedures. All state lives in
 * tranModel, which the base page shares. A document number is created on the first scan if none
 * exists, and a successful cancel or submit clears the model back to plain label entry.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmTrQ : FrmTrBase
    {
        public FrmTrQ()
        {
            InitializeComponent();
            // Runs once the base page reports it has loaded, leaving label entry open and the
            // target location locked.
            OnLoaded += (bool loaded) =>
            {
                tranModel.ToLocationIsEnabled = false;
                tranModel.LabelIDIsEnabled = true;
            };
        }
        public FrmTrQ(UserMenu userMenu)
        {
            // Stored because Submit later sends this menu's FuncID to the submit procedure.
            CurrUserMenu = userMenu;
            InitializeComponent();
            OnLoaded += (bool loaded) =>
            {
                tranModel.ToLocationIsEnabled = false;
                tranModel.LabelIDIsEnabled = true;
            };
        }
        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal; for example A'B
        /// becomes A''B. A null value returns null, which string.Format writes as an empty string.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return value?.ToString().Replace("'", "''");
        }
        public override async void ValidlableSucess(JToken currrow)
        {
            // Runs after a successful scan, and loads the part image only when the scan left a
            // part code in the model.
            if (!string.IsNullOrWhiteSpace(tranModel.PartCode))
            {
                await Utility.Utility.LoadPartImage(slImg, tranModel.PartCode);
            }
        }
        #region 选项卡
        public override async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo)
        {
            // A scan needs a document number, so one is created first; if creation fails, the scan
            // is dropped.
            if (string.IsNullOrEmpty(tranModel.Number) || tranModel.Number.Trim().Length == 0)
            {
                if (!await CreateTRM())
                    return;
            }
            // An empty label is ignored without any message.
            if (labelid.Length > 0)//标签不能为空
            {
                // A location the user has not edited is cleared, so the procedure receives an
                // empty location.
                if (!tranModel.ToLocationIsEdit)
                    tranModel.ToLocation = "";
                //标签扫描
                sql = string.Format("exec [dbo].[SP_WMS_LabelScan] '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',0,'{10}'", SqlEscape(labelid), SqlEscape(tranModel.Number), SqlEscape(tranModel.FuncType), SqlEscape(tranModel.ToSiteCode), SqlEscape(tranModel.ToLocation), SqlEscape(AppData.session.CurrentUser.UserID), isdel, SqlEscape(strreq), qty, isfifo, SqlEscape(PKMfunctype));
                // The base page runs the scan command built above, where the bools and qty appear
                // in their default string forms, such as True and 5.
                await base.Validlable(sql, labelid, isdel, PKMfunctype, strreq, qty, isfifo);
            }
        }
        #endregion
        #region 取消处理
        /// <summary>
        /// 取消
        /// </summary>
        public override async Task Cancel(string sql)
        {
            // The command is built before the guards, so it uses the document number as it stands
            // on entry.
            sql = string.Format("exec [dbo].[SP_WMS_LabelCancel] '{0}','{1}','{2}'", SqlEscape(tranModel.Number), SqlEscape(tranModel.FuncType), SqlEscape(AppData.session.CurrentUser.UserID));
            // When the label field is locked, cancel does nothing.
            if (!tranModel.LabelIDIsEnabled)
            {
                return;
            }
            if (!await DisplayAlert("Error", "确定要取消当前单据，取消后需要重新扫描标签？", "确定", "点错了"))
            {
                return;
            }
            if (string.IsNullOrEmpty(tranModel.Number))
                return;
            await AppData.ShowWaitForm();
            try
            {
                var result = await AppData.session.DoSQL(sql);
                // A DoSQL result above zero counts as success; zero or less keeps the document and
                // shows an error naming its number.
                if (result > 0)
                {
                    tranModel.Remark = "";
                    tranModel.Number = "";
                    tranModel.Req = "";
                    tranModel.QtyBox = 0;

                    tranModel.ToLocationIsEnabled = false;
                    tranModel.LabelIDIsEnabled = true;
                    tranModel.QtyIsEnabled = false;
                    SetBox();
                    SetMsg(msgCancelNbr, false);
                    if (isDelete)
                    {
                        isDelete = false;
                    }
                    await AppData.CloseWaitForm();
                }
                else
                {
                    msg = msgErrorMessage + tranModel.Number;
                    SetMsg(msg, true);
                    await AppData.CloseWaitForm();
                }
            }
            catch
            {
                // A failure only closes the wait form and leaves the model and messages unchanged.
                await AppData.CloseWaitForm();
            }
        }
        #endregion
        #region 提交
        /// <summary>
        /// 提交
        /// </summary>
        public override async Task Submit(string sql)
        {
            // Uses CurrUserMenu.FuncID, so the menu must already be set.
            sql = string.Format("exec [dbo].[SP_WMS_LabelSubmit] '{0}','{1}','{2}','{3}'", SqlEscape(tranModel.Number), SqlEscape(tranModel.FuncType), SqlEscape(AppData.session.CurrentUser.UserID), SqlEscape(CurrUserMenu.FuncID));
            if (!tranModel.LabelIDIsEnabled)
            {
                return;
            }
            await AppData.ShowWaitForm();
            try
            {
                var result = await AppData.session.GetData(sql);
                // Returned rows are messages from the procedure and stop the reset; a null or
                // empty result counts as success and clears the page as Cancel does.
                if (result != null && result.Count > 0)
                {
                    SetMsg(await SetDataMsg(result), true);
                    await AppData.CloseWaitForm();
                    return;
                }
                else
                {
                    tranModel.Remark = "";
                    tranModel.Number = "";
                    tranModel.Req = "";
                    tranModel.QtyBox = 0;
                    tranModel.ToLocationIsEnabled = false;
                    tranModel.LabelIDIsEnabled = true;
                    tranModel.QtyIsEnabled = false;
                    SetBox();
                    SetMsg(msgSubmited, false);
                    if (isDelete)
                    {
                        isDelete = false;
                    }
                    await AppData.CloseWaitForm();
                }
            }
            catch
            {
                await AppData.CloseWaitForm();
            }
        }
        #endregion
    }
}
