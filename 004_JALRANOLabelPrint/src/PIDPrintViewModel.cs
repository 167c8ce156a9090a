/*
 * Drives the PID packing-label screen: it lists the open on-line PIDs of one order detail, records
 * scanned PIDs, changes the box quantity and prints labels. CurrBoxLabel holds the shared state.
 * ScanPID and UpdateQty read its PID, OrderDetail_ID, Number and CurrQty and run a stored
 * procedure through AppData.session. On success they call GetPIDDetailList, which rebuilds
 * boxPrintListItems and resets CurrQty to the row count. When the quantity procedure returns label
 * rows, SendPrint prints them, and every outcome is reported through SetMsg.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.LabelPrint
{
    public class PIDPrintViewModel : BaseViewModel<PIDLabel>
    {
        /// <summary>
        /// Holds the scanned PID and the current box's number, order detail and quantity. It is
        /// assigned once in the constructor, so views can bind to it once.
        /// </summary>
        public PIDLabel CurrBoxLabel { get; set; }

        /// <summary>
        /// Rows shown in the list. GetPIDDetailList clears and refills it, and UpdateQty compares
        /// CurrQty with its Count.
        /// </summary>
        public ObservableCollection<PIDLabel> boxPrintListItems { get; set; }

        private string scanmsg;
        public string ScanMsg
        {
            get { return scanmsg; }
            set { SetProperty(ref scanmsg, value); }
        }

        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            get { return scanmsgcolor; }
            set { SetProperty(ref scanmsgcolor, value); }
        }
        public string Functype;
        public ContentPage page;
        /// <summary>
        /// Its Func_ID is the first argument of the scan procedure, so it must be set before
        /// ScanPID runs. If it is null, the exception is caught and shown as a message. UpdateQty
        /// uses setting.CurrUserMenu instead.
        /// </summary>
        public UserMenu CurrUserMenu;
        public PIDPrintViewModel(ContentPage cp) {
            page = cp;
            CurrBoxLabel = new PIDLabel();
            boxPrintListItems = new ObservableCollection<PIDLabel>();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside the quoted literals of the SQL
        /// strings built below; for example, O'Neil becomes O''Neil. A null value returns null,
        /// which concatenation and string.Format turn into an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// 查询列表 根据包装单ID找到PID列表展示出来
        /// </summary>
        /// <returns></returns>
        public async Task GetPIDDetailList()
        {
            try
            {
                string strSql = "select * from VW_PIDLabel where OrderDetail_ID = '" + SqlText(CurrBoxLabel.OrderDetail_ID) + "' and Status='Open' and Type='On-Line'";
                JObject jResopnse = await AppData.session.GetData(strSql, null);
                // A missing or empty response, or one without a Table, clears the list instead of
                // leaving stale rows.
                if (jResopnse != null && jResopnse.Count > 0 && jResopnse.ContainsKey("Table"))
                {
                    try
                    {
                        JToken[] dt = Utility.ToArray(jResopnse["Table"]);

                        // The clear happens at once, but each Add below is queued to the main
                        // thread, so the list may still be filling after this method returns.
                        boxPrintListItems.Clear();
                        foreach (JToken row in dt)
                        {
                            var data = new PIDLabel();
                            data.PID = ConvertHelper.ConvertTo<string>(row["PID"], string.Empty);
                            data.Number = ConvertHelper.ConvertTo<string>(row["Number"], string.Empty);
                            data.PackQty = ConvertHelper.ConvertTo<decimal>(row["PackQty"], 0M);
                            data.Part_Code = ConvertHelper.ConvertTo<string>(row["Part_Code"], string.Empty);
                            data.Part_Name = ConvertHelper.ConvertTo<string>(row["Part_Name"], string.Empty);
                            data.UnPackQty = ConvertHelper.ConvertTo<decimal>(row["UnPackQty"], 0M);
                            data.Qty = ConvertHelper.ConvertTo<decimal>(row["Qty"], 0M);
                            // Each row gets the total row count, not its own quantity: with 3
                            // rows, every row's CurrQty is 3.
                            data.CurrQty = dt.Length;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                boxPrintListItems.Add(data);
                            });
                        }
                        // Resets the box to the number of rows found, so 3 rows give NoPrintQty 3
                        // and CurrQty 3. The CurrQty setter moves the previous value into
                        // CurrQtyPriv.
                        CurrBoxLabel.NoPrintQty = dt.Length;
                        CurrBoxLabel.CurrQty = dt.Length;
                    }
                    catch (Exception ex)
                    {
                        SetMsg(ex.Message, true);
                    }
                }
                else
                {
                    boxPrintListItems.Clear();
                }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {

            }
        }

        /// <summary>
        /// 打印数量
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        internal async Task UpdateQty(PackPrintSetting setting)
        {
            // Zero or negative quantities are ignored without a message.
            if (CurrBoxLabel.CurrQty <= 0)
                return;
            // If the new quantity does not exceed the number of listed rows, the quantity
            // procedure runs after the user confirms. Otherwise the branch below only saves the
            // quantity to WMS_PrintMaster.
            if (CurrBoxLabel.CurrQty <= boxPrintListItems.Count)
            {
                Xamarin.Forms.Page mainPage = Xamarin.Forms.Application.Current.MainPage;
                bool result = await mainPage.DisplayAlert("系统提醒", await AppData.session.GetMsg("IsPrint"), "确定更改", "取消");
                if (!result)
                {
                    // Restores the value held before the edit. This relies on CurrQty having been
                    // assigned only once since that value was set.
                    CurrBoxLabel.CurrQty = CurrBoxLabel.CurrQtyPriv;
                    return;
                }

                SetMsg("", false);
                string msg = "";
                bool isError = true;


                // The arguments are the box Number, the setting's MoveCode, the new quantity and
                // the user code, in that order.
                string strsql = string.Format("exec [dbo].[SP_WMS_PackPrint_UpdSNP] '{0}','{1}','{2}','{3}'", SqlText(CurrBoxLabel.Number), SqlText(setting.MoveCode), CurrBoxLabel.CurrQty, SqlText(AppData.session.CurrentUser.Code));
                JObject jResopnse = await AppData.session.GetData(strsql, null);
                // The number of tables in the response picks the branch. No tables means failure,
                // one table carries a status row, and two or more carry label rows in Table1.
                if (jResopnse == null || (jResopnse.Count == 0 && !jResopnse.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else if (jResopnse.Count == 1)
                {
                    JToken[] dt = Utility.ToArray(jResopnse["Table"]);
                    if (dt.Length == 0)
                    {
                        msg = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        JToken row0 = dt.FirstOrDefault();
                        // A missing States value counts as 1, which is success; any other value
                        // marks the message as an error.
                        int States = ConvertHelper.ConvertTo<int>(row0["States"], 1);
                        string Value = ConvertHelper.ConvertTo<string>(row0["Value"], "");
                        string msid = ConvertHelper.ConvertTo<string>(row0["Msg"], "");
                        msg = await AppData.session.GetMsg(msid);
                        isError = States != 1;
                    }
                }
                else if (jResopnse.Count >= 2)
                {
                    // Table1 lists the labels to print. Its first row also carries the message id
                    // and the IsPrint and SiteCode values that SendPrint reads.
                    JToken[] arraypid = Utility.ToArray(jResopnse["Table1"]);
                    if (arraypid.Length == 0)
                    {
                        msg = "数据异常2";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        JToken row0 = arraypid.FirstOrDefault();                        

                        string msid = ConvertHelper.ConvertTo<string>(row0["Msg"]);
                        msg = await AppData.session.GetMsg(msid);
                        //打印
                        await SendPrint(page, setting.CurrUserMenu.Func_ID, row0, arraypid);

                        // Reloads the list after printing so the rows and CurrQty reflect what the
                        // procedure changed.
                        await GetPIDDetailList();
                    }
                }
                SetMsg(msg, isError);
            }
            else//如果小于需求数量则保存需求数量
            {
                // Without a box Number nothing is saved and no message is shown.
                if (!string.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                {
                    string sql = string.Format("Update WMS_PrintMaster set [SNP]={0},UpdateUser='{1}',UpdateDate=getdate() where Number='{2}'",CurrBoxLabel.CurrQty, SqlText(AppData.session.CurrentUser.Code),SqlText(CurrBoxLabel.Number));
                    var result = await AppData.session.DoSQL(sql);
                    // Any positive result counts as success, and zero is reported as a save error.
                    if (result > 0)
                    {
                        var msg = await AppData.session.GetMsg("SaveSucess");
                        SetMsg(msg, false);
                    }
                    else
                        SetMsg("保存异常", true);
                }

            }
        }

        /// <summary>
        /// 扫描PID
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public async Task ScanPID(PackPrintSetting setting)
        {
            // An empty PID is dropped, and so is a scan that arrives while another is still
            // running. IsBusy is cleared in finally, so a failure cannot block later scans.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.PID))
                return;
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                string msg = "";
                bool isError = true;
                SetMsg(CurrBoxLabel.PID, false);

       
                // The procedure arguments are the menu's Func_ID, the OrderDetail_ID, the scanned
                // PID and the user code.
                string sql = String.Format("exec [dbo].[SP_PackPrint_Operation] '{0}','{1}','{2}','{3}'", SqlText(CurrUserMenu.Func_ID), SqlText(CurrBoxLabel.OrderDetail_ID), SqlText(CurrBoxLabel.PID), SqlText(AppData.session.CurrentUser.Code));
                JObject jResopnse = await AppData.session.GetData(sql, null);
                if (jResopnse == null || (jResopnse.Count == 0 && !jResopnse.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;

                }
                else if (jResopnse.Count == 1)
                {
                    // Only a single-table response is read. A response with two or more tables
                    // leaves msg empty and isError true.
                    JToken[] dt = Utility.ToArray(jResopnse["Table"]);
                    if (dt.Length == 0)
                    {
                        msg = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        JToken row0 = dt.FirstOrDefault();
                        int States = ConvertHelper.ConvertTo<int>(row0["States"], 1);
                        isError = States != 1;
                        string Value = ConvertHelper.ConvertTo<string>(row0["Value"], "");
                        string msid = ConvertHelper.ConvertTo<string>(row0["Msg"],"");
                        msg = await AppData.session.GetMsg(msid);

                        // The list is reloaded whenever a status row came back, whether or not
                        // States reported success.
                        await GetPIDDetailList();
                    }
                }
                SetMsg(msg, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                IsBusy = false;
                // Empties the scan field for the next scan, whatever the outcome.
                CurrBoxLabel.PID = "";
            }
        }

        /// <summary>
        /// Copies the box header fields from a result row into CurrBoxLabel, with missing strings
        /// becoming empty and missing numbers zero. The SNP column becomes CurrQty, so the previous
        /// quantity moves into CurrQtyPriv.
        /// </summary>
        private void SetCurrRow(JToken row0)
        {
            CurrBoxLabel.Number = ConvertHelper.ConvertTo<string>(row0["Number"], "");
            CurrBoxLabel.Part_Code = ConvertHelper.ConvertTo<string>(row0["Part_Code"], "");
            CurrBoxLabel.Part_Name = ConvertHelper.ConvertTo<string>(row0["Part_Name"], "");
            CurrBoxLabel.Qty = ConvertHelper.ConvertTo<decimal>(row0["Qty"], 0M);
            CurrBoxLabel.PackQty = ConvertHelper.ConvertTo<decimal>(row0["PackQty"], 0M);
            CurrBoxLabel.UnPackQty = ConvertHelper.ConvertTo<decimal>(row0["UnPackQty"], 0M);
            CurrBoxLabel.CurrQty = ConvertHelper.ConvertTo<decimal>(row0["SNP"], 0M);
        }

        /// <summary>
        /// Prints only when the row's IsPrint flag is true. PrintLabel gets the row's SiteCode, the
        /// current part, the function id and a callback. That callback selects every label in
        /// arraypid from VW_WMS_Label; for example, LabelIDs A1 and B2 give in ('A1','B2'). It
        /// returns false instead of throwing on any error.
        /// </summary>
        private async Task SendPrint(ContentPage page, string FuncID, JToken row0, JToken[] arraypid)
        {
            if (ConvertHelper.ConvertTo<bool>(row0["IsPrint"], false))
            {
                await PrintCommon.PrintLabel(page, ConvertHelper.ConvertTo<string>(row0["SiteCode"]), CurrBoxLabel.Part_Code, FuncID, async (printerName, dtFromat, printQty, reportid) =>
                {
                    try
                    {
                        string labelids = string.Join(",", arraypid.Select(r => "'" + SqlText(ConvertHelper.ConvertTo<string>(r["LabelID"], "")) + "'"));
                        string printsql = string.Format("select * from VW_WMS_Label where LabelID in ({0})", labelids);
                        return await PrintCommon.StartPrintLabel(page, printerName, printsql, dtFromat, printQty, reportid);
                    }
                    catch
                    {
                        return false;
                    }
                });
            }
        }

        /// <summary>
        /// Sets ScanMsg, then takes ScanMsgColor from the ErrorColor or TextColor application
        /// resource; if that resource is not a Color, the previous colour stays. The method is
        /// async void, so callers go on without waiting for the popup from AppData.ShowMsg.
        /// </summary>
        public async void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            if (isError)
            {
                var resource = Application.Current.Resources["ErrorColor"];
                if (resource is Color)
                {
                    Color color = (Color)resource;
                    ScanMsgColor = color;
                }
            }
            else
            {
                var resource = Application.Current.Resources["TextColor"];
                if (resource is Color)
                {
                    Color color = (Color)resource;
                    ScanMsgColor = color;
                }
            }
            await AppData.ShowMsg("系统消息", msg, isError, 1500);
        }
    }
}
