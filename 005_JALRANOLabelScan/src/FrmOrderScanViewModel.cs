using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 来源单据扫描 (FrmOrderScan): each scan of a source document (an order of the function's ReqType at the user's site) is kept
    /// in OrderHeaderHis; a document that is unknown or was already scanned is refused, and its row then takes the rejection reason.
    /// </summary>
    public class FrmOrderScanViewModel : BaseViewModel<FrmOrderScanDetail>
    {
        string scanmsg;
        Color backgroundcolor = Color.Transparent;

        public FrmOrderScanDetail Model { get; } = new FrmOrderScanDetail();
        public string MoveCode, ReqType, Setting;
        public bool ReasonIsEnable;

        public FrmOrderScanViewModel(UserMenu userMenu)
        {
        }

        public string ScanMsg { get => scanmsg; set => SetProperty(ref scanmsg, value); }
        public Color BackGroundColor { get => backgroundcolor; set => SetProperty(ref backgroundcolor, value); }

        public void SetMsg(string msg, bool isError = false)
        {
            ScanMsg = msg;
            BackGroundColor = isError ? Color.Tomato : Color.Transparent;
        }

        /// <summary>Records the scan of Model.ReqNumber; true when the document is accepted. A refused scan leaves its row's ID in Model.ID.</summary>
        public async Task<bool> OrderNumber_Scan()
        {
            var number = (Model.ReqNumber ?? "").Trim();
            if (number.Length == 0) return false;
            var p = new Dictionary<string, object> { { "Number", number }, { "ReqType", ReqType ?? "" }, { "Site_ID", Model.Site_ID ?? "" }, { "MoveCode", MoveCode ?? "" } };
            var order = await AppData.session.GetData("select ID from VW_OrderHeader where Number = @Number and OrderType_Code = @ReqType and Site_ID = @Site_ID;"
                + "select count(1) as Scaned from OrderHeaderHis where Number = @Number and MoveType_Code = @MoveCode and IsSuccess = 1", p);
            var orderID = order?["Table"]?.First?["ID"]?.ToString();
            string msg = orderID == null ? "单据{0}不存在" : ConvertHelper.ConvertTo(order["Table1"]?.First?["Scaned"], 0) > 0 ? "单据{0}已经扫描过" : null;
            p["ID"] = Guid.NewGuid().ToString();
            p["OrderHeader_ID"] = orderID ?? "";
            p["IsSuccess"] = msg == null;
            p["User_Code"] = AppData.session.CurrentUser.Code;
            await AppData.session.DoSQL("insert into OrderHeaderHis (ID, OrderHeader_ID, Number, MoveType_Code, Site_ID, IsSuccess, UpdateUser, UpdateTime) "
                + "values (@ID, @OrderHeader_ID, @Number, @MoveCode, @Site_ID, @IsSuccess, @User_Code, getdate())", p);
            Model.ID = msg == null ? "" : (string)p["ID"];
            SetMsg(string.Format(msg ?? "单据{0}扫描完成", number), msg != null);
            return msg == null;
        }
    }

    /// <summary>The form of FrmOrderScan: the document scanned, the reason of a refusal, the count of documents done.</summary>
    public class FrmOrderScanDetail : BaseViewModel<FrmOrderScanDetail>
    {
        int totalcount;
        string reqnumber, reason, scanmsg;
        bool reqnumberisenabled, reasonisvisiabled, submitisvisiabled;

        public string ID, Site_ID, Site_Code;
        public int TotalCount { get => totalcount; set => SetProperty(ref totalcount, value); }
        public string ReqNumber { get => reqnumber; set => SetProperty(ref reqnumber, value); }
        public bool ReqNumberIsEnabled { get => reqnumberisenabled; set => SetProperty(ref reqnumberisenabled, value); }
        public string Reason { get => reason; set => SetProperty(ref reason, value); }
        public bool ReasonIsVisiabled { get => reasonisvisiabled; set => SetProperty(ref reasonisvisiabled, value); }
        public bool SubmitIsVisiabled { get => submitisvisiabled; set => SetProperty(ref submitisvisiabled, value); }
        public string ScanMsg { get => scanmsg; set => SetProperty(ref scanmsg, value); }
    }
}
