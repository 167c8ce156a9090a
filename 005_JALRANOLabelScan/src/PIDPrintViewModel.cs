/*
 * Runs the scan-and-print screen for packing labels. ScanPID sends the scanned PID, the setting's
 * move code, the current box quantity and the user to a stored procedure. It then copies the
 * returned row into CurrBoxLabel, prints when the row asks for it, and reloads boxPrintListItems
 * through GetPIDDetailList. UpdateQty changes the box quantity, either through a second procedure
 * that may also print, or by a direct update of the print master row. Both GetPIDDetailList and
 * UpdateQty rely on the order number a previous scan left in CurrBoxLabel, and SetMsg reports each
 * outcome through ScanMsg and ScanMsgColor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.PluginLib;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    public class PIDPrintViewModel : BaseViewModel<PIDLabel>
    {
        /// <summary>
        /// 当前箱标签
        /// </summary>
        public PIDLabel CurrBoxLabel { set; get; }

        /// <summary>
        /// Open label rows for the current execution order. GetPIDDetailList rebuilds it, and its
        /// Count is the threshold UpdateQty compares the new box quantity against.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PIDLabel> boxPrintListItems { set; get; }

        private string scanmsg;
        public string ScanMsg
        {
            set
            {
                SetProperty(ref scanmsg, value);
            }
            get { return scanmsg; }
        }

        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            set
            {
                SetProperty(ref scanmsgcolor, value);
            }
            get { return scanmsgcolor; }
        }

        public PIDPrintViewModel()
        {
            // Created at once, so that the guards in every method can read its fields before any
            // scan. Until then its strings are null and its quantities are 0.
            CurrBoxLabel = new PIDLabel();
            boxPrintListItems = new System.Collections.ObjectModel.ObservableCollection<PIDLabel>();
        }

        /// <summary>
        /// 获取包装明细
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task GetPIDDetailList()
        {
            // Number is only set by SetCurrRow, which sets ExecutiveOrderNumber at the same time.
            // The guard therefore skips the query until a scan has found an order.
            if (String.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                return;
            try
            {
                string sql = "select * from VW_WMS_PID_Label with(nolock) where ExecutiveOrderNumber = @ExecutiveOrderNumber and Status='Open'";
                var parameters = new Dictionary<string, object>
                {
                    { "@ExecutiveOrderNumber", CurrBoxLabel.ExecutiveOrderNumber ?? "" }
                };
                // The result is keyed by table name, and only "Table" is read here. If there is no
                // such table, the old list is left untouched rather than cleared.
                var dt = await AppData.session.GetData(sql, parameters);
                if (dt != null && dt.Count > 0 && dt.ContainsKey("Table"))
                {
                    var arrPalletMove = dt["Table"].ToArray();

                    boxPrintListItems.Clear();
                    foreach (var row in arrPalletMove)
                    {
                        var PackQtyR = new PIDLabel();
                        PackQtyR.PID = row["PID"].ConvertTo<string>(String.Empty);
                        PackQtyR.Number = row["Number"].ConvertTo<string>(String.Empty);
                        PackQtyR.PackQty = row["PackQty"].ConvertTo<int>(0);
                        PackQtyR.PartCode = row["PartCode"].ConvertTo<string>(String.Empty);
                        PackQtyR.PartName = row["PartName"].ConvertTo<string>(String.Empty);
                        PackQtyR.PartSpec = row["PartSpec"].ConvertTo<string>(String.Empty);
                        PackQtyR.UnPackQty = row["UnPackQty"].ConvertTo<int>(0);
                        PackQtyR.Qty = row["Qty"].ConvertTo<int>(0);

                        // Each Add is queued to the main thread, so the rows can appear after this
                        // method has already returned to its caller.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            boxPrintListItems.Add(PackQtyR);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed query only shows the exception text in the error colour and leaves the
                // list as it was.
                SetMsg(ex.Message, true);
            }
        }

        /// <summary>
        /// The new box quantity decides the path. Example: with 5 listed labels, CurrQty 3 (3 &lt;=
        /// 5) asks for confirmation and calls SP_WMS_PackPrint_UpdSNP, while CurrQty 8 directly
        /// updates SNP on WMS_PrintMaster. A quantity of 0 or less is ignored.
        /// </summary>
        internal async Task UpdateQty(PackPrintSetting setting)
        {
            if (CurrBoxLabel.CurrQty <= 0)
                return;

            if (CurrBoxLabel.CurrQty <= boxPrintListItems.Count)
            {
                var mainPage = Xamarin.Forms.Application.Current.MainPage;
                // The dialog text is looked up through GetMsg with the key "IsPrint".
                var msg = await AppData.session.GetMsg("IsPrint");
                if (!await mainPage.DisplayAlert("系统提醒", msg, "确定更改", "取消"))
                {
                    //返回原来的数量
                    this.CurrBoxLabel.CurrQty = this.CurrBoxLabel.CurrQtyPriv;
                    return;
                }

                SetMsg("", false);
                String msg1 = "";
                bool isError = true;
                string sql = "exec [dbo].[SP_WMS_PackPrint_UpdSNP] @Number,@MoveCode,@Qty,@User";
                var parameters = new Dictionary<string, object>
                {
                    { "@Number", CurrBoxLabel.Number ?? "" },
                    { "@MoveCode", setting.MoveCode ?? "" },
                    { "@Qty", CurrBoxLabel.CurrQty },
                    { "@User", AppData.session.CurrentUser.Code ?? "" }
                };
                //发送保存
                var dt1 = await AppData.session.GetData(sql, parameters);

                // A result with no tables lands here, because a dictionary with Count 0 holds no
                // "Table" key.
                if (dt1 == null || (dt1.Count == 0 && !dt1.ContainsKey("Table")))
                {
                    msg1 = "数据异常";
                    isError = true;
                }
                else if (dt1.Count == 1)
                {
                    var arraypid1 = dt1["Table"].ToArray();
                    if (arraypid1.Length == 0)
                    {
                        msg1 = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        var r = arraypid1.FirstOrDefault();

                        var States1 = r["States"].ConvertTo<int>(1);
                        var value = r["Value"].ConvertTo<string>("");
                        var msg2 = r["Msg"].ConvertTo<string>("");
                        // The Msg column carries a message key, which GetMsg turns into display
                        // text. The variable that held the dialog text is reused for it.
                        msg = await AppData.session.GetMsg(msg2);
                        msg1 = msg;
                        // Only States 1 counts as success on this path; any other value, including
                        // 0 and 2, shows in the error colour.
                        isError = States1 != 1;
                    }
                }
                else if (dt1.Count >= 2)
                {
                    // With two or more tables, the rows for printing come from "Table1", and its
                    // first row supplies the message and the print flags. isError stays false
                    // whatever the row contains.
                    var arraypid1 = dt1["Table1"].ToArray();
                    if (arraypid1.Length == 0)
                    {
                        msg1 = "数据异常2";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var row0 = arraypid1.FirstOrDefault();

                        var msg0 = row0["Msg"].ConvertTo<string>();
                        msg = await AppData.session.GetMsg(msg0);
                        msg1 = msg;

                        // Printing runs before the reload, so the list is fetched only after the
                        // labels have been sent.
                        await this.SendPrint(setting.userMenu.Func_ID, row0, arraypid1);
                        await this.GetPIDDetailList();
                    }
                }
                // The message from a table branch is shown in the error colour when States is
                // not 1.
                SetMsg(msg1, isError);
            }
            else
            {
                // This path needs an order from an earlier scan. Without one, nothing is saved and
                // no message is shown. No printing happens here.
                if (!String.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                {
                    string sql = "Update WMS_PrintMaster set [SNP]=@Qty,UpdateUser=@User,UpdateDate=getdate() where Number=@Number";
                    var parameters = new Dictionary<string, object>
                    {
                        { "@Qty", CurrBoxLabel.CurrQty },
                        { "@User", AppData.session.CurrentUser.Code ?? "" },
                        { "@Number", CurrBoxLabel.Number }
                    };
                    //发送保存
                    if (await AppData.session.DoSQL(sql, parameters) > 0)
                    {
                        // DoSQL returning more than 0 is taken as success, and the text comes from
                        // the "SaveSucess" message key.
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

        public async Task ScanPID(PackPrintSetting setting)
        {
            if (String.IsNullOrWhiteSpace(CurrBoxLabel.PID))
                return;

            // A scan that arrives while another is running returns quietly. It does not reach the
            // finally block, so its PID stays in the field.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // Shows the scanned PID in the normal colour while the procedure runs.
                SetMsg(CurrBoxLabel.PID, false);
                String msg1 = "";
                // @Qty is the current box quantity. It is 0 before the first scan, or whatever the
                // previous scan or the user's edit left there.
                string sql = "exec [dbo].[SP_WMS_PackPrint] @MoveCode,@PID,@Qty,@User";
                var parameters = new Dictionary<string, object>
                {
                    { "@MoveCode", setting.MoveCode ?? "" },
                    { "@PID", CurrBoxLabel.PID },
                    { "@Qty", CurrBoxLabel.CurrQty },
                    { "@User", AppData.session.CurrentUser.Code ?? "" }
                };
                bool isError = true;
                var dt = await AppData.session.GetData(sql, parameters);
                // The result is read by table count in the same way as in UpdateQty.
                if (dt == null || (dt.Count == 0 && !dt.ContainsKey("Table")))
                {
                    msg1 = "数据异常";
                    isError = true;
                }
                else if (dt.Count == 1)
                {
                    //找到消息
                    var arraypid = dt["Table"].ToArray();
                    if (arraypid.Length == 0)
                    {
                        msg1 = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var r = arraypid.FirstOrDefault();
                        var States1 = r["States"].ConvertTo<int>(1);
                        var value = r["Value"].ConvertTo<string>("");
                        var msg2 = r["Msg"].ConvertTo<string>("");
                        msg1 = await AppData.session.GetMsg(msg2);
                        // States 0 shows as an error, and any other value shows in the normal
                        // colour. Only States 2 also updates CurrBoxLabel and reloads the list;
                        // States 1, for example, changes nothing but the message.
                        isError = States1 == 0;

                        if (States1 == 2)
                        {
                            //扫描成功
                            SetCurrRow(r);
                            await this.GetPIDDetailList();
                        }
                    }
                }
                else if (dt.Count >= 2)
                {
                    // Unlike UpdateQty, this path reads both the message row and the print rows
                    // from "Table". The first row fills CurrBoxLabel whatever its States value, so
                    // SendPrint sees its part code.
                    var arraypid1 = dt["Table"].ToArray();
                    if (arraypid1.Length == 0)
                    {
                        msg1 = "数据异常2";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var row0 = arraypid1.FirstOrDefault();
                        isError = row0["States"].ConvertTo<int>(1) == 0;
                        SetCurrRow(row0);

                        var msg0 = row0["Msg"].ConvertTo<string>();
                        msg1 = await AppData.session.GetMsg(msg0);
                        // Shows the result before printing starts, and the line after the branches
                        // then sets the same text and colour again.
                        SetMsg(msg1, isError);
                        //消息打印
                        await this.SendPrint(setting.userMenu.Func_ID, row0, arraypid1);
                        await this.GetPIDDetailList();
                    }
                }
                SetMsg(msg1, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                IsBusy = false;
                // Runs after success and after failure alike, so the PID field is empty for the
                // next scan.
                this.CurrBoxLabel.PID = "";
            }
        }

        /// <summary>
        /// Copies one result row into the current box, using "" or 0 where a value cannot be read.
        /// CurrQty is set last from SNP, and its setter moves the previous box quantity into
        /// CurrQtyPriv.
        /// </summary>
        private void SetCurrRow(Newtonsoft.Json.Linq.JToken row0)
        {
            CurrBoxLabel.Number = row0["Number"].ConvertTo<string>("");
            CurrBoxLabel.ExecutiveOrderNumber = row0["ExecutiveOrderNumber"].ConvertTo<string>("");
            CurrBoxLabel.PartCode = row0["PartCode"].ConvertTo<string>("");
            CurrBoxLabel.PartName = row0["PartName"].ConvertTo<string>("");
            CurrBoxLabel.PartSpec = row0["PartSpec"].ConvertTo<string>("");
            CurrBoxLabel.Qty = row0["Qty"].ConvertTo<int>(0);
            CurrBoxLabel.PackQty = row0["PackQty"].ConvertTo<int>(0);
            CurrBoxLabel.UnPackQty = row0["UnPackQty"].ConvertTo<int>(0);
            CurrBoxLabel.CurrQty = row0["SNP"].ConvertTo<int>(0);
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="FuncID"></param>
        /// <param name="row0"></param>
        /// <param name="arraypid"></param>
        /// <returns></returns>
        private async Task SendPrint(string FuncID, Newtonsoft.Json.Linq.JToken row0, Newtonsoft.Json.Linq.JToken[] arraypid)
        {
            // Prints only when the row's IsPrint converts to true; false is the fallback. The site
            // code comes from the row and the part code from CurrBoxLabel, so the current box must
            // already describe this row.
            if (row0["IsPrint"].ConvertTo<bool>(false) == true)
            {
                //进行打印
                await PrintCommon.PrintLabel(null, row0["SiteCode"].ConvertTo<string>(), CurrBoxLabel.PartCode, FuncID,
                    async (printerName, dt, printQty, reportid) =>
                    {
                        // The callback receives the printer name, the data and the print quantity.
                        // It builds one command from every row in arraypid and returns the result
                        // of BLESendText for that printer, or false if building or sending throws.
                        return await Task.Run(async () =>
                        {
                            try
                            {
                                var cmd = PrintCommon.GetPrintLabel(arraypid, dt, printQty);
                                return await FileHelper.Instance.BLESendText(cmd, printerName);
                            }
                            catch
                            {
                                return false;
                            }
                        });
                    }
                );
            }
        }

        /// <summary>
        /// Sets the text and then picks the colour from the application resources "ErrorColor" or
        /// "TextColor". If the value found there is not a Color, the previous colour is kept.
        /// </summary>
        private void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            if (isError)
            {
                var error = Application.Current.Resources["ErrorColor"];
                if (error is Color)
                    ScanMsgColor = (Color)error;
            }
            else
            {
                var text = Application.Current.Resources["TextColor"];
                if (text is Color)
                    ScanMsgColor = (Color)text;
            }
        }
    }
}
