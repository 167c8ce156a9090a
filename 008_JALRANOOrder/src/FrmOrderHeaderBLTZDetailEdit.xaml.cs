/*
 * Edits one order detail line of an order header; the detail is the page's BindingContext, so
 * input flows straight into it. A part is taken from a popup list or from a scanned label, which a
 * stored procedure resolves before the part ID is looked up by code. An optional reason code picks
 * the code group for the type popup and makes the type required. Saving checks quantity and type,
 * numbers and appends new details to the header's list, then closes the page. Handlers share
 * IsBusy to ignore repeat taps.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderHeaderBLTZDetailEdit : ContentPage
    {
        /// <summary>
        /// Header whose OrderDetailListItems receives new details on save.
        /// </summary>
        OrderHeader OHModel;
        /// <summary>
        /// Detail being edited; it is also the binding context, so its property changes reach the
        /// UI.
        /// </summary>
        OrderDetail Model;

        private UserMenu CurrUserMenu;
        bool isFirstLoad = true;

        /// <summary>
        /// When "0", the part popup lists every enabled part instead of the linked order's lines.
        /// </summary>
        private string IsValidREF = "";
        /// <summary>
        /// "FLDJ" makes a picked quantity round to 4 decimal places.
        /// </summary>
        private string FLOrderType_Code = "";
        /// <summary>
        /// Code group for the type popup; blank hides the reason field and drops the type
        /// requirement.
        /// </summary>
        private string ReasonCode = "";

        public FrmOrderHeaderBLTZDetailEdit()
        {
            InitializeComponent();
        }

        public FrmOrderHeaderBLTZDetailEdit(UserMenu menu, OrderHeader oh, OrderDetail od, string reason, string ValidREF, string OrderType_Code)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            OHModel = oh;
            FLOrderType_Code = OrderType_Code;
            Model = od;
            ReasonCode = reason;
            this.BindingContext = Model;
            IsValidREF = ValidREF;
            // The list box key joins reason and language with "$", e.g. reason "R01" and language
            // "EN" give "R01$EN".
            Model.TypeName = AppData.session.GetListBoxValue($"{reason}${AppData.Language}", Model.Type);
            Model.IsReasonVisiable = !string.IsNullOrWhiteSpace(ReasonCode);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }
        /// <summary>
        /// 打开物料选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnPart_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Open, enabled "WB" lines of the linked order; quotes are doubled so "A'1" is sent as
            // 'A''1' inside the literal.
            string sql = $@"select Part_Code S1,Part_Name S2,Part_ID S3,Qty S4,DueDate S5,ReqDate S6,Seq S7,UM S8 from VW_OrderDetail where Type='WB' and IsClose=0 and IsEnable=1 and Number = '{OHModel.LinkOrder_Number?.Replace("'", "''")}'";
            if (IsValidREF == "0")
            {
                // Parts picked from here arrive with quantity 0, which saving rejects until a
                // quantity is typed.
                sql = $@"select Code S1,Name S2,ID S3,0 S4,getdate() S5,getdate() S6,'0' S7,UM S8 from VW_Part where IsEnable=1";
            }
            var list = new string[] { "S1", "S2" }; //要查询的字段
            FrmGetList popPage = new FrmGetList($"{sql}", "S1", list); //构建弹出页面
            popPage.OnSelected += (value) =>
            {
                GridModel g = value as GridModel;
                if (g != null)
                {
                    Model.Part_ID = g.S3;
                    Model.Part_Code = g.S1;
                    Model.Part_Name = g.S2;
                    // A picked quantity of 2.123456 becomes 2.1235 for "FLDJ" and stays unrounded
                    // otherwise.
                    if (FLOrderType_Code == "FLDJ")
                    {
                        Model.Qty = Math.Round(ConvertHelper.ConvertTo(g.S4, 0M), 4);
                    }
                    else
                    {
                        Model.Qty = ConvertHelper.ConvertTo(g.S4, 0M);
                    }
                    // DueDate falls back to now, and ReqDate falls back to DueDate, so DueDate
                    // must be set first.
                    Model.DueDate = ConvertHelper.ConvertTo(g.S5, DateTime.Now);
                    Model.ReqDate = ConvertHelper.ConvertTo(g.S6, Model.DueDate);
                    Model.Seq = ConvertHelper.ConvertTo(g.S7, 0);
                    Model.UM = ConvertHelper.ConvertTo(g.S8, "");
                }
            };
            await PopupNavigation.Instance.PushAsync(popPage); //弹出页面

            IsBusy = false;
        }

        private async void ItemAdd_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Zero or negative quantities are refused; each early return clears IsBusy so later
            // taps still work.
            if (Convert.ToDecimal(Model.Qty) <= 0)
            {
                await AppData.ShowMsg("系统提示", "数量不允许为0", true);
                IsBusy = false;
                return;
            }
            // The type is checked only when a reason code was given.
            if (!string.IsNullOrWhiteSpace(ReasonCode) && string.IsNullOrWhiteSpace(Model.Type))
            {
                await AppData.ShowMsg("系统提示", $"{Model.Part_Code}原因代码不能为空", true);
                IsBusy = false;
                return;
            }

            // Existing details are already edited in place through binding, so only new ones are
            // given an ID and added.
            if (Model.IsNew == true)
            {
                Model.ID = Guid.NewGuid().ToString();

                if (OHModel.OrderDetailListItems.Count == 0)
                {
                    Model.Line = 1;
                }
                else
                {
                    Model.Line = OHModel.OrderDetailListItems.ToList().OrderByDescending(a => a.Line).ToList().First().Line + 1;
                }
                OHModel.OrderDetailListItems.Add(Model);
            }

            await Navigation.PopAsync();

            IsBusy = false;
        }

        private async void BtnType_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Lists enabled codes of the group named by ReasonCode, with the code going to Type
            // and the name to TypeName.
            string sql = $@"select Code S1,Name S2,Sort S3 from VW_Code where CodeGroup_Code='{ReasonCode?.Replace("'", "''")}' and IsEnable = 1";
            var list = new string[] { "S1", "S2" }; //要查询的字段
            FrmGetList popPage = new FrmGetList($"{sql}", "S3", list); //构建弹出页面
            popPage.OnSelected += (value) =>
            {
                GridModel g = value as GridModel;
                if (g != null)
                {
                    Model.Type = g.S1;
                    Model.TypeName = g.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(popPage); //弹出页面

            IsBusy = false;
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            Entry ENT = (Entry)sender;
            // Parses the text as decimal (0 if unparsable), rounds to 4 places and writes it back,
            // e.g. "1.234567" becomes "1.2346".
            ENT.Text = ConvertHelper.ConvertTo(Math.Round(ConvertHelper.ConvertTo(ENT.Text, 0M), 4), "");
        }
        /// <summary>
        /// 二维码条码扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void TxtPartCode_Completed(object sender, EventArgs e)
        {
            // Runs on the code held in the model when the part entry is completed.
            await GetPartCode(Model.Part_Code);
        }

        private async Task GetPartCode(string strPartCode)
        {
            var parm = new Dictionary<string, dynamic>
            {
                {"Label_Code",strPartCode},
                {"Func_ID",CurrUserMenu.Func_ID},
                {"User_Code",AppData.session.CurrentUser.Code},
            };
            // Sends the label, the menu's function ID and the user code to the label scan
            // procedure.
            var sql = "exec [dbo].[SP_Scan_PartLabel] @Label_Code,@Func_ID, @User_Code,0;";
            var data = await AppData.session.GetData(sql, parm);
            if (data != null && data["Table"] != null)
            {
                var objs = data["Table"].ToArray();
                // With no rows the typed code is kept and Part_ID is not changed.
                if (objs.Length == 0)
                {
                    return;
                }
                else
                {
                    // States "1" means the label resolved to a part code, so its ID is fetched;
                    // otherwise the returned value still replaces the code and a prompt is shown.
                    if (objs[0].Value<string>("States") == "1")
                    {
                        Model.Part_Code = objs[0].Value<string>("Value");
                        await GetPartID(Model.Part_Code);
                    }
                    else
                    {
                        Model.Part_Code = objs[0].Value<string>("Value");
                        await AppData.ShowMsg("NotContent", "请输入/扫描标准标签/物料", true);
                    }
                }
            }
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            // Rounds the bound quantity to 4 decimal places when the entry is completed.
            Model.Qty = Math.Round(Model.Qty, 4);
        }

        private async Task GetPartID(string strPartCode)
        {
            var parm = new Dictionary<string, dynamic>
            {
                {"Code",strPartCode ?? ""},
            };
            var sql = $@"select ID as S1 from part where code=@Code";
            object X = await AppData.session.GetValue($"{sql}", parm);
            // When no part matches, Part_ID keeps its previous value.
            if (X != null)
            {
                Model.Part_ID = ConvertHelper.ConvertTo(X, "");
            }
        }
    }
}
