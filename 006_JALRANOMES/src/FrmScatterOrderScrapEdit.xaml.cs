/*
 * Backs a page for creating or editing one scatter-order scrap record, which is bound as the
 * page's BindingContext. Lookup buttons open FrmGetList popups driven by SQL queries, and each
 * selection writes a code and name pair back onto the record. Picking a quality order also runs
 * GetQualityOrderID, which fills in site, part, process step and the nonconforming quantity from
 * the database. The duty process step list is filtered by the chosen quality order number, so that
 * lookup depends on a quality order being picked first. NewItem_Clicked and EditItem_Clicked build
 * SQL from the record, run it through AppData.session, and on success replace this page with a
 * fresh FrmScatterOrderScrapList.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using JALRANO.MRO;
using JALRANO.MES;

namespace JALRANO.MES
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmScatterOrderScrapEdit : ContentPage
	{
        /// <summary>
        /// The record being edited. It is both the binding context and the only source of the
        /// values spliced into the SQL below, and the lookup callbacks write into it directly.
        /// </summary>
        ScatterOrderScrap scatterorderScrap;
        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Cleared on the first OnAppearing that has a menu; no other code here reads it.
        /// </summary>
        bool isFirstLoad = true;
        #region 构造函数
        /// <summary>
        /// Leaves the record and menu unset; with CurrUserMenu null, OnAppearing only runs the base
        /// behaviour.
        /// </summary>
        public FrmScatterOrderScrapEdit ()
		{
			InitializeComponent ();
        }
        public FrmScatterOrderScrapEdit(JALRANO.Core.UserMenu menu,ScatterOrderScrap scatterorderscrap)
        {
            CurrUserMenu = menu;
            // InitializeComponent runs before BindingContext is assigned, so the XAML bindings are
            // created first and then resolved against the record.
            this.InitializeComponent();
            this.scatterorderScrap = scatterorderscrap;
            this.BindingContext = scatterorderScrap;
        }
        #endregion
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only pages opened with a menu clear AppData.IsAllowClose; the parameterless
            // constructor path never touches it.
            if ((CurrUserMenu != null))
            {
                AppData.IsAllowClose = false;
                if (this.isFirstLoad == true)
                {
                    this.isFirstLoad = false;
                }
            }
        }
        #region 工具函数
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        static string SqlText(object value)
        {
            // Converts the value with Convert.ToString and doubles every single quote so it can
            // sit inside a quoted SQL literal; for example O'Neil becomes O''Neil. It is applied
            // to every string spliced into the queries here, but numeric values such as ScarpQty
            // are inserted directly.
            return Convert.ToString(value).Replace("'", "''");
        }
        /// <summary>
        /// 报废原因
        /// </summary>
        async void ScarpReasonName_Clicked(object sender, System.EventArgs e)
        {
            // The query aliases code and name as S1 and S2; S1 is passed as the key column and
            // both columns are displayed. Only enabled, non-deleted rows of this list with Lang
            // zh_CHS appear.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID ='MES_ScarpReason' and Lang='zh_CHS' and IsDelete=0 and IsEnable=1 ", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                // The callback ignores anything that is not a GridModel, so the record keeps its
                // previous reason when no valid row comes back.
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.ScarpReason = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.ScarpReasonName = (value as JALRANO.Core.GridModel).S2;
                }
            };
            // The handler is attached before the popup is pushed, so the selection is captured
            // whenever it fires.
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 不良原因
        /// </summary>
        async void NGReasonName_Clicked(object sender, System.EventArgs e)
        {
            // Same pattern as the scrap reason lookup, reading a different list and filling
            // NGReason and NGReasonName.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID ='MES_NGReason' and Lang='zh_CHS' and IsDelete=0 and IsEnable=1 ", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.NGReason = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.NGReasonName = (value as JALRANO.Core.GridModel).S2;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        async void PartCode_Clicked(object sender, System.EventArgs e)
        {
            // Lists all enabled, non-deleted parts; a later quality order selection overwrites
            // PartCode and PartName through GetQualityOrderID.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select PartCode S1,PartName S2 from MDC_Part where IsDelete=0 and IsEnable=1 ", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.PartCode = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.PartName = (value as JALRANO.Core.GridModel).S2;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 责任供方
        /// </summary>
        async void DutySupplierName_Clicked(object sender, System.EventArgs e)
        {
            // Restricted to partners of type Supplier; only the code is written to the database on
            // save, and the name is kept on the record alone.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select PartnerCode S1,PartnerName S2 from MDC_Partner where PartnerType='Supplier' and IsDelete=0 and IsEnable=1 ", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.DutySupplierCode = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.DutySupplierName = (value as JALRANO.Core.GridModel).S2;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 责任工序
        /// </summary>
        async void DutyProcessStep_Clicked(object sender, System.EventArgs e)
        {
            // Routing steps come from the executive order linked to the scatter order behind the
            // current QualityOrderNumber, so this list depends on a quality order having been
            // chosen first.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select ProcessStep S1,ProcessStepName S2 from VW_MES_ExecutiveOrderRouting where IsDelete=0 and MID in(select ExecutiveOrderID from MES_ScatterOrder with(nolock) where ID=(select ScatterOrderID from MES_QualityOrder with(nolock) where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'))", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.DutyProcessStep = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.DutyProcessStepName = (value as JALRANO.Core.GridModel).S2;
                    // GetProcessStepID is async void and not awaited, so DutyProcessStepID is
                    // filled in after this callback has already returned.
                    this.GetProcessStepID();
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 质检单号
        /// </summary>
        async void QualityOrderNumber_Clicked(object sender, System.EventArgs e)
        {
            // S2 here is the quality order's scatter order number, which GetQualityOrderID then
            // uses to find the routing step.
            JALRANO.Core.FrmGetList frmlist = new JALRANO.Core.FrmGetList("select Number S1,ScatterOrderNumber AS S2 from VW_MES_QualityOrder where IsDelete=0", "S1", new string[] { "S1", "S2" });
            frmlist.OnSelected += (object value) =>
            {
                if ((value as JALRANO.Core.GridModel) != null)
                {
                    scatterorderScrap.QualityOrderNumber = (value as JALRANO.Core.GridModel).S1;
                    scatterorderScrap.ScatterOrderNumber = (value as JALRANO.Core.GridModel).S2;
                    // Both numbers must be set before this call, because its queries read
                    // QualityOrderNumber and ScatterOrderNumber from the record.
                    this.GetQualityOrderID();
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmlist);
        }
        /// <summary>
        /// 查询质检单相关信息
        /// </summary>
        async void GetQualityOrderID()
        {
            // Runs each scalar query in turn, awaiting every result before issuing the next, and
            // stores the string form of each on the record.
            string strSQL = " select ID from MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            object obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.SourceOrderID = (obj.ToString());
            // The duty process step defaults to the routing row whose step matches the scatter
            // order's current ProcessStep. This overwrites any step chosen earlier through
            // DutyProcessStep_Clicked.
            strSQL = " select ID from VW_MES_ExecutiveOrderRouting where MID=(select ExecutiveOrderID from MES_ScatterOrder where Number='" + SqlText(scatterorderScrap.ScatterOrderNumber) + "') and ProcessStep=(select ProcessStep from MES_ScatterOrder where Number='" + SqlText(scatterorderScrap.ScatterOrderNumber) + "')";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.DutyProcessStepID = (obj.ToString());
            strSQL = " select ProcessStepName from VW_MES_ExecutiveOrderRouting where MID=(select ExecutiveOrderID from MES_ScatterOrder where Number='" + SqlText(scatterorderScrap.ScatterOrderNumber) + "') and ProcessStep=(select ProcessStep from MES_ScatterOrder where Number='" + SqlText(scatterorderScrap.ScatterOrderNumber) + "')";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.DutyProcessStepName = (obj.ToString());
            strSQL = " select SiteCode from VW_MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.SiteCode = (obj.ToString());
            strSQL = " select SiteName from VW_MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.SiteName = (obj.ToString());
            strSQL = " select PartCode from VW_MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.PartCode = (obj.ToString());
            strSQL = " select PartName from VW_MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.PartName = (obj.ToString());
            // isnull turns a null quantity into 0, so Convert.ToInt32 gets a number; this value is
            // the upper bound checked on save.
            strSQL = " select isnull(NoQualifiedQty,0) NoQualifiedQty from VW_MES_QualityOrder where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "'";
            obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.NoQualifiedQty = Convert.ToInt32(obj);
        }
        /// <summary>
        /// 查询工序ID
        /// </summary>
        async void GetProcessStepID()
        {
            // Looks up the routing row ID for the chosen step within the quality order's executive
            // order, the same scope the step list was drawn from.
            string strSQL = " select ID from VW_MES_ExecutiveOrderRouting where IsDelete=0 and MID in(select ExecutiveOrderID from MES_ScatterOrder with(nolock) where ID=(select ScatterOrderID from MES_QualityOrder with(nolock) where Number='" + SqlText(scatterorderScrap.QualityOrderNumber) + "')) and ProcessStep='"+ SqlText(scatterorderScrap.DutyProcessStep) + "'";
            object obj = await AppData.session.GetValue(strSQL);
            scatterorderScrap.DutyProcessStepID = (obj.ToString());
        }
        /// <summary>
        /// 创建数据
        /// </summary>
        private async void NewItem_Clicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from starting a parallel save while the first is still
            // awaiting the database.
            if (IsBusy)
                return;
            IsBusy = true;
            // The scrap quantity may not exceed the quality order's nonconforming quantity; for
            // example, with NoQualifiedQty 5, ScarpQty 5 saves and 6 shows the warning instead.
            if (scatterorderScrap.ScarpQty <= scatterorderScrap.NoQualifiedQty)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // A new document number is requested for the menu's CodeID before the insert is
                // built, because the number is written into the header row.
                scatterorderScrap.Number = await AppData.session.GetNextID(CurrUserMenu.CodeID, dic);
                string strSQL = string.Format(
                    "declare @ID uniqueidentifier = newid() insert into MES_ScatterOrderScrap(ID,Number,SiteCode,SourceOrderID,DutyProcessStepID,DutySupplierCode,PartCode,ScrapDate,IsEnable,IsDelete,CreateUser,CreateDate) values(@ID, '{0}', '{1}', '{2}', '{3}','{4}','{5}',getdate(),1,0,'{6}',getdate()); " +
                    "if {7}>0 begin insert into MES_ScatterOrderScrapDetail([ID],MID,Line,ScarpQty,[ScarpLot],NGReason,ScarpReason,[IsEnable],[IsDelete],[CreateUser],[CreateDate]) values (newid(),@ID,1,'{7}','{8}','{9}','{10}',1,0,'{6}',getdate());end "
                    , SqlText(scatterorderScrap.Number), SqlText(scatterorderScrap.SiteCode), SqlText(scatterorderScrap.SourceOrderID), SqlText(scatterorderScrap.DutyProcessStepID), SqlText(scatterorderScrap.DutySupplierCode), SqlText(scatterorderScrap.PartCode), SqlText(AppData.session.CurrentUser.UserID),
                    scatterorderScrap.ScarpQty, SqlText(scatterorderScrap.ScarpLot), SqlText(scatterorderScrap.NGReason), SqlText(scatterorderScrap.ScarpReason)
                );
                // A positive affected-row count counts as success.
                if (await AppData.session.DoSQL(strSQL) > 0)
                {
                    // The edit page is removed from the stack before the list is pushed, so going
                    // back does not return to this form.
                    Navigation.RemovePage(this);
                    FrmScatterOrderScrapList frmscatterorderScraplist = new FrmScatterOrderScrapList(CurrUserMenu);
                    frmscatterorderScraplist.Title = Title;
                    await Navigation.PushAsync(frmscatterorderScraplist);
                }
                else
                    await AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
            }
            else
                await AppData.ShowMsg("系统提示", "不良报废数量不能大于质检不良数量", true, 1500);
            // Reset on both the success path and the message path so the buttons respond again.
            IsBusy = false;
        }
        /// <summary>
        /// 编辑数据
        /// </summary>
        private async void EditItem_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Same bound as on create, checked against the NoQualifiedQty currently on the record.
            if (scatterorderScrap.ScarpQty <= scatterorderScrap.NoQualifiedQty)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                scatterorderScrap.Number = await AppData.session.GetNextID(CurrUserMenu.CodeID, dic);
                string strSQL = string.Format(
                    "Update MES_ScatterOrderScrap set SiteCode='{0}',SourceOrderID='{1}',DutyProcessStepID='{2}',DutySupplierCode='{3}',PartCode='{4}',UpdateUser='{5}',UpdateDate=getdate() where ID='{11}'; " +
                    "Update MES_ScatterOrderScrapDetail set ScarpQty='{6}',ScarpLot='{7}',NGReason='{8}',ScarpReason='{9}',UpdateUser='{10}',UpdateDate=getdate() where MID='{11}' and Line=1;"
                    , SqlText(scatterorderScrap.SiteCode), SqlText(scatterorderScrap.SourceOrderID), SqlText(scatterorderScrap.DutyProcessStepID), SqlText(scatterorderScrap.DutySupplierCode), SqlText(scatterorderScrap.PartCode), SqlText(AppData.session.CurrentUser.UserID),
                    scatterorderScrap.ScarpQty, SqlText(scatterorderScrap.ScarpLot), SqlText(scatterorderScrap.NGReason), SqlText(scatterorderScrap.ScarpReason), SqlText(AppData.session.CurrentUser.UserID), SqlText(scatterorderScrap.ID)
                );
                // Success uses the combined affected-row count of both updates.
                if (await AppData.session.DoSQL(strSQL) > 0)
                {
                    // As on create, this page is replaced by a new list page built from the same
                    // menu and titled like this one.
                    Navigation.RemovePage(this);
                    FrmScatterOrderScrapList frmscatterorderScraplist = new FrmScatterOrderScrapList(CurrUserMenu);
                    frmscatterorderScraplist.Title = Title;
                    await Navigation.PushAsync(frmscatterorderScraplist);
                }
                else
                    await AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
            }
            else
                await AppData.ShowMsg("系统提示", "不良报废数量不能大于质检不良数量", true, 1500);
            // Cleared after every outcome that reaches this point, so a failed or rejected edit
            // can be retried.
            IsBusy = false;
        }
        #endregion
    }
}
