/*
 * Drives a pack-label printing screen. A scanned PID goes to a stored procedure, and the returned
 * row fills the current label. Labels are printed when that row asks for it, and the list of open
 * PIDs for the same executive order is reloaded. PIDLabel is both the editable current label and
 * the row type of that list. ScanPID and UpdateQty share CurrBoxLabel, so SetCurrRow must run
 * before SendPrint and GetPIDDetailList, which read the part code, order number and remembered PID
 * it fills in. Every outcome ends in SetMsg, which sets ScanMsg and its themed color.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using JALRANO.Utility;

namespace JALRANO.WMS
{
    /// <summary>
    /// Bindable label data; each setter goes through SetProperty so bound views see changes.
    /// </summary>
    public class PIDLabel : BaseViewModel<PIDLabel>
    {
        public PIDLabel()
        {

        }

        private string pid;
        public string PID { get { return pid; } set { SetProperty(ref pid, value); } }

        private decimal currqty;
        /// <summary>
        /// The setter copies the old value into CurrQtyPriv before storing the new one. For
        /// example, 10 then 5 leaves CurrQtyPriv at 10, while setting 5 again makes CurrQtyPriv 5.
        /// </summary>
        public decimal CurrQty { get { return currqty; } set { CurrQtyPriv = currqty; SetProperty(ref currqty, value); } }
        /// <summary>
        /// Holds the value CurrQty had before its last assignment; UpdateQty restores it when the
        /// user cancels the change.
        /// </summary>
        public decimal CurrQtyPriv { get; set; }

        private bool iseditqty;
        public bool IsEditQty { get { return iseditqty; } set { SetProperty(ref iseditqty, value); } }

        private bool iseditpid;
        public bool IsEditPID { get { return iseditpid; } set { SetProperty(ref iseditpid, value); } }

        private string number;
        public string Number { get { return number; } set { SetProperty(ref number, value); } }

        private string executiveordernumber;
        public string ExecutiveOrderNumber { get { return executiveordernumber; } set { SetProperty(ref executiveordernumber, value); } }

        private string partcode;
        public string PartCode { get { return partcode; } set { SetProperty(ref partcode, value); } }

        private string _partName;
        public string PartName { get { return _partName; } set { SetProperty(ref _partName, value); } }

        private string _partSpec;
        public string PartSpec { get { return _partSpec; } set { SetProperty(ref _partSpec, value); } }

        private decimal numberqty;
        public decimal Qty { get { return numberqty; } set { SetProperty(ref numberqty, value); } }

        private decimal completeqty;
        public decimal PackQty { get { return completeqty; } set { SetProperty(ref completeqty, value); } }

        private decimal notqty;
        public decimal UnPackQty { get { return notqty; } set { SetProperty(ref notqty, value); } }
    }

    /// <summary>
    /// ScanPID and UpdateQty are the entry points; both take the settings whose MoveCode and
    /// userMenu.FuncID are passed to the database and printer.
    /// </summary>
    public class PIDPrintViewModel : BaseViewModel<PIDLabel>
    {
        public PIDLabel CurrBoxLabel { get; set; }

        /// <summary>
        /// PID of the row last loaded by SetCurrRow, kept because ScanPID clears CurrBoxLabel.PID
        /// while the print callback still needs it.
        /// </summary>
        private string currRowPID;

        /// <summary>
        /// Rows of the current executive order with Status 'Open', refilled by GetPIDDetailList.
        /// </summary>
        public ObservableCollection<PIDLabel> boxPrintListItems { get; set; }

        private string scanmsg;
        public string ScanMsg { get { return scanmsg; } set { SetProperty(ref scanmsg, value); } }

        private Color scanmsgcolor;
        public Color ScanMsgColor { get { return scanmsgcolor; } set { SetProperty(ref scanmsgcolor, value); } }

        public PIDPrintViewModel()
        {
            CurrBoxLabel = new PIDLabel();
            boxPrintListItems = new ObservableCollection<PIDLabel>();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null object gives an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        public async Task GetPIDDetailList()
        {
            // Without a current Number no row has been loaded yet, so nothing is queried.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.Number))
            {
                return;
            }
            try
            {
                string strsql = $"select * from VW_WMS_PID_Label with(nolock) where ExecutiveOrderNumber = '{SqlText(CurrBoxLabel.ExecutiveOrderNumber)}' and Status='Open'";
                var m_jo = await AppData.session.GetData(strsql, null);
                if (m_jo != null && m_jo.Count > 0 && m_jo.ContainsKey("Table"))
                {
                    try
                    {
                        var dt1 = m_jo["Table"].ToArray();
                        // The list is cleared at once on the calling thread, while the Adds below
                        // are queued to the UI thread in row order.
                        boxPrintListItems.Clear();
                        foreach (var row in dt1)
                        {
                            var item = new PIDLabel();
                            item.PID = Common.ConvertTo(row["PID"], string.Empty);
                            item.Number = Common.ConvertTo(row["Number"], string.Empty);
                            item.PackQty = Common.ConvertTo(row["PackQty"], 0M);
                            item.PartCode = Common.ConvertTo(row["PartCode"], string.Empty);
                            item.PartName =Common.ConvertTo( row["PartName"], string.Empty);
                            item.PartSpec = Common.ConvertTo(row["PartSpec"], string.Empty);
                            item.UnPackQty = Common.ConvertTo(row["UnPackQty"], 0M);
                            item.Qty = Common.ConvertTo(row["Qty"], 0M);
                            Device.BeginInvokeOnMainThread(() => boxPrintListItems.Add(item));
                        }
                    }
                    catch (Exception ee)
                    {
                        SetMsg(ee.Message, true);
                    }
                }
            }
            catch (Exception ee)
            {
                SetMsg(ee.Message, true);
            }
        }
        /// <summary>
        /// Saves a new quantity per box (CurrQty). If CurrQty does not exceed the number of listed
        /// open PIDs, it asks for confirmation and calls a procedure that may print. Otherwise it
        /// only updates SNP in the print master. Example: with 3 listed rows, 2 takes the procedure
        /// path and 5 the direct update.
        /// </summary>
        internal async Task UpdateQty(PackPrintSetting setting)
        {
            // Zero or negative quantities are ignored without a message.
            if (CurrBoxLabel.CurrQty <= 0)
            {
                return;
            }
            if(CurrBoxLabel.CurrQty <= (decimal)boxPrintListItems.Count)
            {
                var page = Application.Current.MainPage;
                var str = await AppData.session.GetMsg("IsPrint");
                var result = await page.DisplayAlert("系统提醒", str, "确定更改", "取消");
                if (!result)
                {
                    // On cancel the previous quantity is put back; this assignment also moves the
                    // rejected value into CurrQtyPriv.
                    CurrBoxLabel.CurrQty = CurrBoxLabel.CurrQtyPriv;
                    return;
                }
                SetMsg("", false);
                var msg = "";
                var isError = true;
                string strsql = $"exec [dbo].[SP_WMS_PackPrint_UpdSNP] '{SqlText(CurrBoxLabel.Number)}','{SqlText(setting.MoveCode)}','{CurrBoxLabel.CurrQty}','{SqlText(AppData.session.CurrentUser.UserID)}'";
                var m_jo = await AppData.session.GetData(strsql, null);
                // A null result, or one with no tables, is reported with a fixed error text.
                if (m_jo == null || m_jo.Count == 0 && !m_jo.ContainsKey("Table"))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else if (m_jo.Count == 1)
                {
                    var dt1 = m_jo["Table"].ToArray();
                    if (dt1.Length > 0)
                    {
                        var row0 = dt1.FirstOrDefault();
                        // A missing States counts as 1, and here any value other than 1 is treated
                        // as an error.
                        var states = Common.ConvertTo<int>(row0["States"], 1);
                        var value = Common.ConvertTo<string>(row0["Value"], "");
                        var errmsg = Common.ConvertTo<string>(row0["Msg"], "");
                        msg = await AppData.session.GetMsg(errmsg);
                        isError = states != 1;
                    }
                    else
                    {
                        msg = "数据异常1";
                        isError = true;
                    }
                }
                else if (m_jo.Count >= 2)
                {
                    // With two or more tables, the rows to print come from Table1, and only its
                    // first row's Msg and IsPrint are used.
                    var arraypid = m_jo["Table1"].ToArray();
                    if (arraypid.Length > 0)
                    {
                        isError = false;
                        var row0 = arraypid.FirstOrDefault();
                        var errmsg = Common.ConvertTo<string>(row0["Msg"]);
                        msg =  await AppData.session.GetMsg(errmsg);
                        await SendPrint(setting.userMenu.FuncID, row0, arraypid);

                        // Reloads the open list so its count reflects the new split before the
                        // next quantity check.
                        await GetPIDDetailList();
                    }
                    else
                    {
                        msg = "数据异常2";
                        isError = true;
                    }
                }
                SetMsg(msg, isError);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                {
                    var strupd = $"Update WMS_PrintMaster set [SNP]={CurrBoxLabel.CurrQty},UpdateUser='{SqlText(AppData.session.CurrentUser.UserID)}',UpdateDate=getdate() where Number='{SqlText(CurrBoxLabel.Number)}'";
                    // Success means at least one row was changed; an unknown Number affects none
                    // and shows the save error.
                    if (await AppData.session.DoSQL(strupd, null) > 0)
                    {
                        var msg = await AppData.session.GetMsg("SaveSucess");
                        SetMsg(msg, false);
                    }
                    else
                    {
                        SetMsg("保存异常", true);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one scan. The procedure answers with one table carrying a state and a message
        /// key, or with a row set to print. States 0 is an error, States 2 loads the row and
        /// refreshes the list, and a missing States counts as 1.
        /// </summary>
        public async Task ScanPID(PackPrintSetting setting)
        {
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.PID))
            {
                return;
            }
            // IsBusy drops scans that arrive while a previous one is still awaiting the database
            // or printer.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Echoes the scanned PID first so the user sees it until the final message
                // replaces it.
                SetMsg(CurrBoxLabel.PID, false);
                var msg = "";
                var isError = true;
                // CurrQty is passed as the box quantity, so the value left from the previous row
                // or the user's edit applies to this scan.
                string strsql = $"exec [dbo].[SP_WMS_PackPrint] '{SqlText(setting.MoveCode)}','{SqlText(CurrBoxLabel.PID)}','{CurrBoxLabel.CurrQty}','{SqlText(setting.userMenu.FuncID)}','{SqlText(AppData.session.CurrentUser.UserID)}'";
                var m_jo = await AppData.session.GetData(strsql, null);
                if (m_jo == null || m_jo.Count == 0 && !m_jo.ContainsKey("Table"))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else if (m_jo.Count == 1)
                {
                    var dt1 = m_jo["Table"].ToArray();
                    if (dt1.Length == 0)
                        msg = "数据异常1";
                    else
                    {
                        isError = false;
                        var row0 = dt1.FirstOrDefault();
                        var states = Common.ConvertTo<int>(row0["States"], 1);
                        var value = Common.ConvertTo<string>(row0["Value"], "");
                        var errmsg = Common.ConvertTo<string>(row0["Msg"], "");
                        msg = await AppData.session.GetMsg(errmsg);
                        isError = states == 0;

                        if (states == 2)
                        {
                            // Only States 2 loads the returned row; other single-table answers
                            // just show the message.
                            SetCurrRow(row0);
                            await GetPIDDetailList();
                        }
                    }
                }
                else if (m_jo.Count >= 2)
                {
                    // In this multi-table case the print rows are read from Table, unlike
                    // UpdateQty which uses Table1.
                    var arraypid = m_jo["Table"].ToArray();
                    if (arraypid.Length == 0)
                    {
                        msg = "数据异常2";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var row0 = arraypid.FirstOrDefault();
                        isError = Common.ConvertTo<int>(row0["States"], 1) == 0;
                        // Must run before SendPrint so CurrBoxLabel.PartCode and currRowPID
                        // describe this scan.
                        SetCurrRow(row0);
                        var errmsg = Common.ConvertTo<string>(row0["Msg"]);
                        msg = await AppData.session.GetMsg(errmsg);
                        // Shown before printing so the message is visible while the printer call
                        // is awaited; it is set again below.
                        SetMsg(msg, isError);

                        await SendPrint(setting.userMenu.FuncID, row0, arraypid);
                        await GetPIDDetailList();
                    }
                }
                SetMsg(msg, isError);
            }
            catch(Exception ee)
            {
                SetMsg(ee.Message, true);
            }
            finally
            {
                IsBusy = false;
                // Clearing the PID readies the entry for the next scan, and it also runs after
                // errors.
                CurrBoxLabel.PID = "";
            }
        }

        private void SetCurrRow(JToken row0)
        {
            // Captured before the label fields change, because ScanPID's finally block later
            // blanks CurrBoxLabel.PID.
            currRowPID = CurrBoxLabel.PID;
            CurrBoxLabel.Number = Common.ConvertTo(row0["Number"],"");
            CurrBoxLabel.ExecutiveOrderNumber = Common.ConvertTo(row0["ExecutiveOrderNumber"],"");
            CurrBoxLabel.PartCode = Common.ConvertTo(row0["PartCode"],"");
            CurrBoxLabel.PartName = Common.ConvertTo(row0["PartName"],"");
            CurrBoxLabel.PartSpec = Common.ConvertTo(row0["PartSpec"],"");

            CurrBoxLabel.Qty = Common.ConvertTo(row0["Qty"], 0M);
            CurrBoxLabel.PackQty = Common.ConvertTo(row0["PackQty"], 0M);
            CurrBoxLabel.UnPackQty = Common.ConvertTo(row0["UnPackQty"], 0M);

            // SNP becomes the editable quantity; going through the CurrQty setter also stores the
            // prior value in CurrQtyPriv.
            CurrBoxLabel.CurrQty = Common.ConvertTo(row0["SNP"], 0M);
        }

        private async Task SendPrint(string FuncID,JToken row0,JToken[] arraypid)
        {
            // Printing happens only when the row's IsPrint is true; a missing flag defaults to
            // false.
            if (Common.ConvertTo(row0["IsPrint"], false))
            {
                // The callback receives printer settings and builds the label text from arraypid
                // plus the labels linked to currRowPID. It then sends that text over Bluetooth to
                // printerName and reports whether sending succeeded.
                await PrintCommon.PrintLabel(Common.ConvertTo<string>(row0["SiteCode"]), CurrBoxLabel.PartCode, FuncID, LabelSpecCoe.Empty, async (printerName, dt, isprint, printQty, ptType, reportid) =>
                {
                    try
                    {
                        var strsql= "select * from VW_WMS_Label where LabelID in (select LabelID from VW_WMS_PID_Label where PID='" + SqlText(currRowPID) + "')";
                        var text = PrintCommon.GetPrintLabel(ptType, arraypid, strsql, dt, printQty, reportid);
                        return await FileHelper.Instance.BLESendText(text, printerName);
                    }
                    catch { return false; }
                });
            }
        }

        /// <summary>
        /// Shows msg with ErrorColor or TextColor from the app resources; if the resource is not a
        /// Color, the previous color stays.
        /// </summary>
        private void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            if (isError)
            {
                var r = Application.Current.Resources["ErrorColor"];
                if (r is Color c)
                {
                    ScanMsgColor = c;
                }
            }
            else
            {
                var r = Application.Current.Resources["TextColor"];
                if (r is Color c)
                {
                    ScanMsgColor = c;
                }
            }
        }
    }
}
