/*
 * Edits a quality inspection record that is bound to a QualityOrder. Lookup popups fill in the
 * reasons, the owner and the supplier, and the user can then submit or revoke the record. Because
 * the handlers change the bound object directly, their picks and status flags show on the page.
 * NewItem_Clicked checks that the quantities balance, takes a new number, and writes the header,
 * the optional waste rows and the MES_ScatterOrder update in one SQL batch before running a status
 * procedure. RemoveItem_Clicked revokes the record through a stored procedure and, on success,
 * replaces this page with the list page.
 */
namespace JALRANO.MES
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// 质检工票
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmQualityOrderEdit : ContentPage
    {
        /// <summary>
        /// Every handler reads and writes this object, so it has to be set by the two-argument
        /// constructor before any button is used.
        /// </summary>
        private QualityOrder qualityOrder;
        /// <summary>
        /// Its CodeID drives number generation and it is passed on to the list page; when it is
        /// null, OnAppearing does nothing.
        /// </summary>
        private JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Makes the list-box loading in OnAppearing run only on the first appearance of this page
        /// instance.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Leaves qualityOrder and CurrUserMenu null, so OnAppearing skips its work.
        /// </summary>
        public FrmQualityOrderEdit()
        {
            InitializeComponent();
        }
        public FrmQualityOrderEdit(JALRANO.Core.UserMenu menu, QualityOrder qualityorder)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            qualityOrder = qualityorder;
            // Binds the page to the same object that the picker and quantity handlers change.
            BindingContext = qualityOrder;
        }
        /// <summary>
        /// Turns a value into text for splicing between SQL quotes: null becomes an empty string
        /// and each single quote is doubled, so a'b becomes a''b.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Runs on every appearance with a menu, not only the first one.
                JALRANO.Core.AppData.IsAllowClose = false;
                if (isFirstLoad == true)
                {
                    isFirstLoad = false;

                    // The three lists are loaded one after another in this order, and only once.
                    await JALRANO.Core.AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await JALRANO.Core.AppData.session.GetListBox("MES_IndWasteReason");
                    await JALRANO.Core.AppData.session.GetListBox("MES_MatWasteReason");
                }
            }
        }
        private async void IndustrialWasteReason_Clicked(object sender, EventArgs e)
        {
            // Returns codes as S1 and names as S2, limited to enabled, undeleted zh_CHS entries of
            // MES_IndWasteReason; FrmGetList shows both columns and keys on S1.
            string _SQL = "select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID ='MES_IndWasteReason' and Lang='zh_CHS' and IsDelete=0 and IsEnable=1 ";
            string[] showcolumns = { "S1", "S2" };
            JALRANO.Core.FrmGetList frmgetlist = new JALRANO.Core.FrmGetList(_SQL, "S1", showcolumns);
            // The popup hands back the chosen row; anything that is not a GridModel is ignored and
            // leaves the order unchanged.
            frmgetlist.OnSelected += delegate (object value)
            {
                JALRANO.Core.GridModel gridmodel = value as JALRANO.Core.GridModel;
                if (gridmodel != null)
                {
                    qualityOrder.IndustrialWasteReason = gridmodel.S1;
                    qualityOrder.IndustrialWasteReasonName = gridmodel.S2;
                }

            };
            // The handler is attached before the push so that the selection reaches it.
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmgetlist, true);
        }
        private async void OwnerCode_Clicked(object sender, EventArgs e)
        {

            // Lists only undeleted staff; the code becomes OwnerCode and the name becomes
            // OwnerName.
            string _SQL = "select StaffCode S1,StaffName S2 from MDC_Staff where IsDelete=0 ";
            string[] showcolumns = { "S1", "S2" };
            JALRANO.Core.FrmGetList frmgetlist = new JALRANO.Core.FrmGetList(_SQL, "S1", showcolumns);
            frmgetlist.OnSelected += delegate (object value)
            {
                JALRANO.Core.GridModel gridmodel = value as JALRANO.Core.GridModel;
                if (gridmodel != null)
                {
                    qualityOrder.OwnerCode = gridmodel.S1;
                    qualityOrder.OwnerName = gridmodel.S2;
                }

            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmgetlist, true);
        }
        private async void WasteReason_Clicked(object sender, EventArgs e)
        {
            // Same pattern as the industrial picker, but reads the MES_MatWasteReason entries into
            // WasteReason.
            string _SQL = "select ListBoxDetailCode S1,ListBoxDetailName S2 from SYS_ListBoxDetail where ListBoxDetailID ='MES_MatWasteReason' and Lang='zh_CHS' and IsDelete=0 and IsEnable=1 ";
            string[] showcolumns = { "S1", "S2" };
            JALRANO.Core.FrmGetList frmgetlist = new JALRANO.Core.FrmGetList(_SQL, "S1", showcolumns);
            frmgetlist.OnSelected += delegate (object value)
            {
                JALRANO.Core.GridModel gridmodel = value as JALRANO.Core.GridModel;
                if (gridmodel != null)
                {
                    qualityOrder.WasteReason = gridmodel.S1;
                    qualityOrder.WasteReasonName = gridmodel.S2;
                }

            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmgetlist, true);
        }
        private async void WasteSupplierCode_Clicked(object sender, EventArgs e)
        {
            // Lists every partner whose PartnerType is Supplier.
            string _SQL = "select PartnerCode S1,PartnerName S2 from MDC_Partner where PartnerType='Supplier' ";
            string[] showcolumns = { "S1", "S2" };
            JALRANO.Core.FrmGetList frmgetlist = new JALRANO.Core.FrmGetList(_SQL, "S1", showcolumns);
            frmgetlist.OnSelected += delegate (object value)
            {
                JALRANO.Core.GridModel gridmodel = value as JALRANO.Core.GridModel;
                if (gridmodel != null)
                {
                    qualityOrder.WasteSupplierCode = gridmodel.S1;
                    qualityOrder.WasteSupplierName = gridmodel.S2;
                }

            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmgetlist, true);
        }
        private void WasteQty_Completed(object sender, EventArgs e)
        {
            // Uses 0 as the fallback, so the flag is set only for a positive count: "3" sets
            // IsShowWstQty true, while "-2" or unconvertible text sets it false.
            if (JALRANO.Core.Common.ConvertTo<int>(qualityOrder.WasteQty, 0) > 0)
            {
                qualityOrder.IsShowWstQty = true;
            }
            else
            {
                qualityOrder.IsShowWstQty = false;
            }
        }
        private void IndustrialWasteQty_Completed(object sender, EventArgs e)
        {
            // Same rule as WasteQty_Completed, applied to the industrial waste count and
            // IsShowIdtQty.
            if (JALRANO.Core.Common.ConvertTo<int>(qualityOrder.IndustrialWasteQty, 0) > 0)
            {
                qualityOrder.IsShowIdtQty = true;
            }
            else
            {
                qualityOrder.IsShowIdtQty = false;
            }
        }
        private async void RemoveItem_Clicked(object sender, EventArgs e)
        {
            // Asks SP_MES_OrderOperate to revoke the QO with this number for the current user; the
            // first row of its Table result is expected to carry RESULT and MSG.
            string _SQL = "EXEC [SP_MES_OrderOperate] 'QO','" + SqlText(qualityOrder.Number) + "','Revoke','" + SqlText(JALRANO.Core.AppData.session.CurrentUser.UserID) + "'";
            JObject newjson = await JALRANO.Core.AppData.session.GetData(_SQL);
            // A null response, an empty object or a missing Table all lead to the same failure
            // message.
            if (newjson != null && newjson.Count > 0 && newjson.ContainsKey("Table"))
            {
                var data = newjson["Table"].ToArray();
                if (data.Length > 0)
                {
                    string result = JALRANO.Core.Common.ConvertTo<string>(data.FirstOrDefault()["RESULT"], "");
                    // Only a RESULT of "0" counts as success; any other value shows the
                    // procedure's own MSG.
                    if ("0".Equals(result))
                    {
                        await JALRANO.Core.AppData.ShowMsg("操作成功", JALRANO.Core.Common.ConvertTo<string>(data[0]["MSG"], ""), false, 2000);
                        // Removes this page before pushing a fresh list page, so going back does
                        // not return to the revoked record.
                        this.Navigation.RemovePage(this);
                        FrmQualityOrderList newpage = new FrmQualityOrderList(CurrUserMenu);
                        newpage.Title = this.Title;
                        await this.Navigation.PushAsync(newpage);
                    }
                    else
                    {
                        await JALRANO.Core.AppData.ShowMsg("系统提示", JALRANO.Core.Common.ConvertTo<string>(data.FirstOrDefault()["MSG"], ""), true, 1500);
                    }
                }
                else
                {
                    await JALRANO.Core.AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
                }
            }
            else
            {
                await JALRANO.Core.AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
            }
            return;
        }

        private async void NewItem_Clicked(object sender, EventArgs e)
        {
            // Stops a second tap from starting another submit while awaits are pending; every
            // branch shown ends by clearing IsBusy.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // Balance rule: OK plus NG must equal industrial waste plus waste plus qualified, each
            // converted with 0 as the fallback. For example, OK 8 and NG 2 give 10, which matches
            // qualified 7, industrial 1 and waste 2, but qualified 8 would be rejected.
            if (JALRANO.Core.Common.ConvertTo<int>(qualityOrder.ScatterOrderOKQty, 0) + JALRANO.Core.Common.ConvertTo<int>(qualityOrder.ScatterOrderNGQty, 0) == JALRANO.Core.Common.ConvertTo<int>(qualityOrder.IndustrialWasteQty, 0) + JALRANO.Core.Common.ConvertTo<int>(qualityOrder.WasteQty, 0) + JALRANO.Core.Common.ConvertTo<int>(qualityOrder.QualifiedQty, 0))
            {
                var pars = new System.Collections.Generic.Dictionary<string, object>();
                // The number is taken before the insert, using CodeID and empty parameters; it is
                // cleared again if the batch reports no rows.
                qualityOrder.Number = await JALRANO.Core.AppData.session.GetNextID(CurrUserMenu.CodeID, pars);
                // One batch declares @ID and inserts the header with status Normal. It adds the
                // industrial and waste rows only when their counts are positive, then marks the
                // MES_ScatterOrder row Inspected and complete with the three counts. Counts go in
                // as ints and all text goes through SqlText.
                string _SQL = string.Format("declare @ID uniqueidentifier = newid() insert into MES_QualityOrder(ID,Number,ScatterOrderID,QualifiedQty,QualityOrderStatus,IsEnable,IsDelete,CreateUser,CreateDate) values(@ID, '{0}', '{1}', '{2}', '{3}',1,0,'{4}',getdate());if {5}>0 begin insert into MES_QualityOrderIndustrial([ID],MID,[IndustrialWasteQty],IndustrialWasteReason,OwnerCode,OwnerName,[IsEnable],[IsDelete],[CreateUser],[CreateDate]) values (newid(),@ID,'{5}','{6}','{7}','{8}',1,0,'{4}',getdate()); end  if {9}>0 begin insert into MES_QualityOrderWaste([ID],MID,[WasteQty],WasteReason,WasteSupplierCode,WasteSupplierName,[IsEnable],[IsDelete],[CreateUser],[CreateDate]) values (newid(),@ID,'{9}','{10}','{11}','{12}',1,0,'{4}',getdate()); end update MES_ScatterOrder set ScatterOrderStatus = 'Inspected',QualifiedQty={2}, IsComplete=1,IndustrialWasteQty={5},WasteQty={9},UpdateUser='{4}',UpdateDate=getdate() where ID = '{1}';", SqlText(qualityOrder.Number), SqlText(qualityOrder.ScatterOrderID), JALRANO.Core.Common.ConvertTo<int>(qualityOrder.QualifiedQty, 0), "Normal", SqlText(JALRANO.Core.AppData.session.CurrentUser.UserID), JALRANO.Core.Common.ConvertTo<int>(qualityOrder.IndustrialWasteQty, 0), SqlText(qualityOrder.IndustrialWasteReason), SqlText(qualityOrder.OwnerCode), SqlText(qualityOrder.OwnerName), JALRANO.Core.Common.ConvertTo<int>(qualityOrder.WasteQty, 0), SqlText(qualityOrder.WasteReason), SqlText(qualityOrder.WasteSupplierCode), SqlText(qualityOrder.WasteSupplierName));
                // Success is judged only by DoSQL returning more than zero.
                if (await JALRANO.Core.AppData.session.DoSQL(_SQL) > 0)
                {
                    // Runs after the batch, keyed by ScatterOrderNumber; its return value is not
                    // checked.
                    _SQL = "exec SP_MES_OrderStatusUpdate '" + SqlText(qualityOrder.ScatterOrderNumber) + "','" + SqlText(JALRANO.Core.AppData.session.CurrentUser.UserID) + "'; select 1;";
                    await JALRANO.Core.AppData.session.DoSQL(_SQL);
                    // Copies the database changes into the bound object, moving the page from new
                    // mode to edit mode.
                    qualityOrder.QualityOrderStatus = "Normal";
                    qualityOrder.ScatterOrderStatus = "Inspected";
                    qualityOrder.IsNew = false;
                    qualityOrder.IsEdit = true;
                    // IsRework is set when any waste was recorded; this method never clears it.
                    if (JALRANO.Core.Common.ConvertTo<int>(qualityOrder.IndustrialWasteQty, 0) + JALRANO.Core.Common.ConvertTo<int>(qualityOrder.WasteQty, 0) > 0)
                    {
                        qualityOrder.IsRework = true;
                    }
                    await JALRANO.Core.AppData.ShowMsg("系统提示", "工票质检完成", false, 1500);
                }
                else
                {
                    // Clears the number so that a retry takes a fresh one.
                    qualityOrder.Number = "";
                    await JALRANO.Core.AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
                }
            }
            else
            {
                await JALRANO.Core.AppData.ShowMsg("系统提示", "质检良品数量与不良品数量之和不等于工票可质检数量", true, 1500);
            }
            IsBusy = false;
        }
    }
}
