/*
 * Looks up an order by its scanned number, lists the storage locations already bound to it, and
 * binds one more scanned location to it. OrderNumber_Scan must succeed before OrderNumber_Submit,
 * because it fills the shared orderID. Submit refuses while orderID is null. Both methods query
 * the server through AppData.session, fill Model.LocListItems for the page, and report through
 * SetMsg. The text and background colour of that message mark success or failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.LabelScan;
using Xamarin.Forms;

namespace JALRANO.Order
{
    /// <summary>
    /// 单据储位绑定 (FrmOrderLoc): an order of the function's ReqType at the user's site is scanned and the storage locations bound to
    /// it (OrderLoc) are listed; a location of the site scanned next is bound to it.
    /// </summary>
    public class FrmOrderLocViewModel : BaseViewModel<FrmOrderLocDetail>
    {
        /// <summary>
        /// orderID is the header ID found by the last successful scan. A failed scan sets it back
        /// to null, so a later submit is refused until another order is found.
        /// </summary>
        string orderID, scanmsg;
        Color scanmsgcolor, backgroundcolor = Color.Transparent;

        public FrmOrderLocDetail Model { get; } = new FrmOrderLocDetail();
        public string ReqType;
        public bool LocIsVisiabled;

        public FrmOrderLocViewModel(UserMenu userMenu)
        {
        }

        public string ScanMsg { get => scanmsg; set => SetProperty(ref scanmsg, value); }
        public Color ScanMsgColor { get => scanmsgcolor; set => SetProperty(ref scanmsgcolor, value); }
        public Color BackGroundColor { get => backgroundcolor; set => SetProperty(ref backgroundcolor, value); }

        /// <summary>
        /// Error messages take the app's ErrorColor resource on a tomato background. Normal
        /// messages take TextColor on a transparent one, which clears the red left by an earlier
        /// error.
        /// </summary>
        void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            ScanMsgColor = (Color)Application.Current.Resources[isError ? "ErrorColor" : "TextColor"];
            BackGroundColor = isError ? Color.Tomato : Color.Transparent;
        }

        /// <summary>Finds the order Model.ReqNumber and lists its locations; false when the order is not one of this function at this site.</summary>
        public async Task<bool> OrderNumber_Scan()
        {
            // A null or blank number does nothing and returns false. The list and message keep
            // whatever the last scan left.
            var number = (Model.ReqNumber ?? "").Trim();
            if (number.Length == 0) return false;
            var p = new Dictionary<string, object> { { "Number", number }, { "ReqType", ReqType ?? "" }, { "Site_ID", Model.Site_ID ?? "" } };
            // Sends both queries in one call. Table holds the enabled header of this number, type
            // and site. Table1 holds the order's enabled locations, oldest update first.
            var data = await AppData.session.GetData("select ID from VW_OrderHeader where Number = @Number and OrderType_Code = @ReqType and Site_ID = @Site_ID and IsEnable = 1;"
                + "select ol.ID, ol.Loc_Code from OrderLoc ol join OrderHeader oh on oh.ID = ol.OrderHeader_ID where oh.Number = @Number and ol.IsEnable = 1 order by ol.UpdateTime", p);
            // Any missing table, row or column leaves orderID null, which is reported below as an
            // unknown order.
            orderID = data?["Table"]?.FirstOrDefault()?["ID"]?.ToString();
            // The list is emptied before the check, so a failed scan never leaves the previous
            // order's locations on screen.
            Model.LocListItems.Clear();
            if (orderID == null)
            {
                SetMsg($"单据{number}不存在", true);
                return false;
            }
            // Every listed location is marked IsDelete true, the same as a location bound later by
            // submit.
            foreach (var row in PluginLib.Utility.ToArray(data["Table1"]))
                Model.LocListItems.Add(new Locs { ID = row.Value<string>("ID"), Loc_Code = row.Value<string>("Loc_Code"), IsDelete = true });
            // When the location entry is shown, the message asks for a location. Otherwise it
            // gives the count, e.g. three rows in Table1 give "单据SO1：3个库位".
            SetMsg(LocIsVisiabled ? $"单据{number}：请扫描库位" : $"单据{number}：{Model.LocListItems.Count}个库位", false);
            return true;
        }

        /// <summary>Binds the location Model.Loc of the site to the order scanned; false when it is unknown or already bound.</summary>
        public async Task<bool> OrderNumber_Submit()
        {
            var loc = (Model.Loc ?? "").Trim();
            // An empty location, or no order found by a scan, returns false without a message.
            if (loc.Length == 0 || orderID == null) return false;
            var p = new Dictionary<string, object> { { "Loc", loc }, { "Site_ID", Model.Site_ID ?? "" }, { "OrderHeader_ID", orderID } };
            // Table is the location with this code at the order's site. Table1 has a row only when
            // this order already holds an enabled binding to the code.
            var data = await AppData.session.GetData("select ID, Code from VW_Loc where Code = @Loc and Site_ID = @Site_ID;"
                + "select 1 as Bound from OrderLoc where OrderHeader_ID = @OrderHeader_ID and Loc_Code = @Loc and IsEnable = 1", p);
            var found = data?["Table"]?.FirstOrDefault();
            // msg stays null only when the location exists and is not yet bound. It is a format
            // text whose {0} is the location and whose {1} is the order number.
            string msg = found == null ? "库位{0}不存在" : data["Table1"]?.Any() == true ? "库位{0}已绑定单据{1}" : null;
            if (msg == null)
            {
                p["ID"] = Guid.NewGuid().ToString();
                p["Loc_ID"] = found.Value<string>("ID");
                // The code stored and shown is the one the server returned for the location, not
                // the text as typed.
                p["Loc"] = loc = found.Value<string>("Code");
                p["User_Code"] = AppData.session.CurrentUser.Code;
                if (await AppData.session.DoSQL("insert into OrderLoc (ID, OrderHeader_ID, Loc_ID, Loc_Code, IsEnable, UpdateUser, UpdateTime) "
                    + "values (@ID, @OrderHeader_ID, @Loc_ID, @Loc, 1, @User_Code, getdate())", p) > 0)
                {
                    Model.LocListItems.Add(new Locs { ID = (string)p["ID"], Loc_Code = loc, IsDelete = true });
                    // TotalCount counts only the bindings made through this model. It is not set
                    // from the rows loaded by a scan.
                    Model.TotalCount++;
                }
                else msg = "库位{0}绑定失败";
            }
            // A null msg means success. For example, location A01 on order SO1 gives
            // "单据SO1已绑定库位A01" in normal colours, and the return value is true.
            SetMsg(string.Format(msg ?? "单据{1}已绑定库位{0}", loc, Model.ReqNumber), msg != null);
            return msg == null;
        }
    }

    /// <summary>The form of FrmOrderLoc: the order scanned, the location to bind, the locations bound, the count of bindings made.</summary>
    public class FrmOrderLocDetail : BaseViewModel<FrmOrderLocDetail>
    {
        int totalcount;
        string reqnumber, loc, scanmsg;
        bool reqnumberisenabled, locisvisiabled, locisenabled, submitisvisiabled;

        public string Site_ID, Site_Code;
        public int TotalCount { get => totalcount; set => SetProperty(ref totalcount, value); }
        public string ReqNumber { get => reqnumber; set => SetProperty(ref reqnumber, value); }
        public bool ReqNumberIsEnabled { get => reqnumberisenabled; set => SetProperty(ref reqnumberisenabled, value); }
        public string Loc { get => loc; set => SetProperty(ref loc, value); }
        public bool LocIsVisiabled { get => locisvisiabled; set => SetProperty(ref locisvisiabled, value); }
        public bool LocIsEnabled { get => locisenabled; set => SetProperty(ref locisenabled, value); }
        public bool SubmitIsVisiabled { get => submitisvisiabled; set => SetProperty(ref submitisvisiabled, value); }
        public string ScanMsg { get => scanmsg; set => SetProperty(ref scanmsg, value); }
        /// <summary>
        /// The page lists this collection. A scan refills it, and each successful submit appends
        /// one location.
        /// </summary>
        public ObservableCollection<Locs> LocListItems { get; } = new ObservableCollection<Locs>();
    }
}
