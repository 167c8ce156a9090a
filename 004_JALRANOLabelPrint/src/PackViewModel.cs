/*
 * Drives off-line packing of a box label in a fixed order. ScanLabelID looks up the scanned label
 * through SP_PackPrint_Label and fills CurrBoxLabel, then ScanPID binds each scanned PID through
 * SP_PackPrint_LabelOff. After each step, GetPIDDetailList reloads boxPrintListItems and CurrQty
 * from VW_PIDLabel. UpdateStatus closes the label's open rows once the scanned count matches SNP,
 * Delete removes them, and both end in Cencal, which resets the form. All SQL is sent as text
 * through AppData.session, CurrUserMenu must be set before either scan runs, and IsBusy blocks
 * overlapping scans.
 */
namespace JALRANO.LabelPrint
{
    using JALRANO.Core;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class PackViewModel : BaseViewModel<PackModel>
    {

        /// <summary>
        /// Supplies Func_ID to both stored procedure calls; this class reads it but never assigns
        /// it.
        /// </summary>
        public UserMenu CurrUserMenu;

        public PackModel CurrBoxLabel { get; set; }

        public ObservableCollection<PackModel> boxPrintListItems { get; set; }

        private string scanmsg;

        public string ScanMsg
        {
            get => scanmsg;
            set => SetProperty(ref scanmsg, value);
        }

        private Color scanmsgcolor;

        public Color ScanMsgColor
        {
            get => scanmsgcolor;
            set => SetProperty(ref scanmsgcolor, value);
        }

        public PackViewModel()
        {
            CurrBoxLabel = new PackModel();
            boxPrintListItems = new ObservableCollection<PackModel>();
        }

        /// <summary>
        /// Doubles single quotes so values fit inside the quoted literals below; null becomes an
        /// empty string when interpolated.
        /// </summary>
        private static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        public async Task GetPIDDetailList()
        {
            // Returns without touching the list when no Number is loaded, even though the query
            // itself filters by LabelID.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.Number))
            {
                return;
            }
            try
            {
                // Lists only the open, off-line rows of the current label code.
                string str = $"select * from [VW_PIDLabel] where Label_Code='{SqlText(CurrBoxLabel.LabelID)}' and Status='Open' and Type='Off-Line'";
                var jarr = await AppData.session.GetData(str, null);
                if (jarr != null && jarr.Count > 0 && jarr.ContainsKey("Table"))
                {
                    try
                    {
                        var jarrdata = jarr["Table"].ToArray();
                        // The clear runs at once on the calling thread, while each Add is queued
                        // to the main thread, so the rows appear after this method returns.
                        boxPrintListItems.Clear();
                        foreach (var dt in jarrdata)
                        {
                            var pco = new PackModel
                            {
                                PID = ConvertHelper.ConvertTo(dt["PID"], string.Empty),
                                Number = ConvertHelper.ConvertTo(dt["Number"], string.Empty),
                                PartCode = ConvertHelper.ConvertTo(dt["Part_Code"], string.Empty),
                                PartName = ConvertHelper.ConvertTo(dt["Part_Name"], string.Empty)
                            };
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                boxPrintListItems.Add(pco);
                            });
                        }
                        // CurrQty takes the row count straight away, before the queued adds run.
                        // UpdateStatus compares it with SNP.
                        CurrBoxLabel.CurrQty = jarrdata.Length;
                    }
                    catch (Exception ex)
                    {
                        // Errors while reading rows are reported here, so the outer handler only
                        // sees query failures.
                        SetMsg(ex.Message, true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true, true);
            }

        }

        public async Task ScanLabelID()
        {
            // A blank label returns before IsBusy is set, so no message is shown.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.LabelID))
            {
                return;
            }

            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                SetMsg(CurrBoxLabel.LabelID, false, false);
                string msg = "";
                bool isError = true;
                // Sends the function ID, the scanned label code and the user code.
                var str0 = $"Exec [SP_PackPrint_Label] '{SqlText(CurrUserMenu.Func_ID)}','{SqlText(CurrBoxLabel.LabelID)}','{SqlText(AppData.session.CurrentUser.Code)}'";
                var jarr = await AppData.session.GetData(str0, null);
                if (jarr == null || (jarr.Count == 0 && !jarr.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else if (jarr.Count == 1)
                {
                    var jarrdata = jarr["Table"].ToArray();
                    if (jarrdata.Length == 0)
                    {
                        msg = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        // With a single table, the scan is always reported as an error. The text
                        // becomes the row's Value, a colon and the message for its Msg code.
                        // LabelID is then cleared and its entry set false and then true so the
                        // operator can rescan.
                        isError = true;
                        var jobj = jarrdata.FirstOrDefault();
                        int states = ConvertHelper.ConvertTo<int>(jobj["States"], 1);
                        string val = ConvertHelper.ConvertTo<string>(jobj["Value"], "");
                        string msgCode = ConvertHelper.ConvertTo<string>(jobj["Msg"], "");
                        msg = await AppData.session.GetMsg(msgCode);
                        msg = val + " ：" + msg;
                        CurrBoxLabel.LabelID = "";
                        CurrBoxLabel.IsEditLabelID = false;
                        CurrBoxLabel.IsEditLabelID = true;
                    }
                }

                else if (jarr.Count >= 2)
                {
                    var jarrdata = jarr["Table"].ToArray();
                    if (jarrdata.Length == 0)
                    {
                        msg = "数据异常2";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var jobj = jarrdata.FirstOrDefault();
                        string msgCode = ConvertHelper.ConvertTo<string>(jobj["Msg"]);
                        // With two or more tables, Table carries the message code and the first
                        // row of Table1 carries the label's details, which overwrite CurrBoxLabel
                        // field by field.
                        var jl = jarr["Table1"].ToArray().FirstOrDefault();

                        CurrBoxLabel.SiteCode = ConvertHelper.ConvertTo<string>(jl["Site_Code"], "");
                        CurrBoxLabel.SiteName = ConvertHelper.ConvertTo<string>(jl["Site_Name"], "");
                        CurrBoxLabel.PartCode = ConvertHelper.ConvertTo<string>(jl["Part_Code"], "");
                        CurrBoxLabel.PartName = ConvertHelper.ConvertTo<string>(jl["Part_Name"], "");
                        CurrBoxLabel.Number = ConvertHelper.ConvertTo<string>(jl["Number"], "");
                        CurrBoxLabel.ID = ConvertHelper.ConvertTo<string>(jl["ID"], "");
                        CurrBoxLabel.Qty = ConvertHelper.ConvertTo<decimal>(jl["WOQty"], 0);
                        CurrBoxLabel.SNP = ConvertHelper.ConvertTo<decimal>(jl["Qty"], 0);
                        CurrBoxLabel.PackQty = ConvertHelper.ConvertTo<decimal>(jl["PackQty"], 0);
                        // Remaining quantity; for example, WOQty 100 and PackQty 60 give 40.
                        CurrBoxLabel.UnPackQty = ConvertHelper.ConvertTo<decimal>(jl["WOQty"], 0) - ConvertHelper.ConvertTo<decimal>(jl["PackQty"], 0);
                        CurrBoxLabel.LabelID = ConvertHelper.ConvertTo<string>(jl["Label_Code"], "");
                        // An empty ID means no work order is linked. Both inputs are locked, the
                        // prompt is shown and an instruction to choose a work order is added to
                        // the message. Otherwise label entry is locked and PID entry is opened.
                        if (ConvertHelper.ConvertTo<string>(jl["ID"], "") == "")
                        {
                            //未选择生产工单
                            CurrBoxLabel.IsShowReq = true;
                            CurrBoxLabel.IsEditLabelID = false;
                            CurrBoxLabel.IsEditPID = false;
                            msg = await AppData.session.GetMsg(msgCode);
                            msg = msg + "  请选择生产工单";
                        }
                        else
                        {
                            //已选择生产工单
                            msg = await AppData.session.GetMsg(msgCode);
                            CurrBoxLabel.IsEditLabelID = false;
                            CurrBoxLabel.IsEditPID = true;
                            CurrBoxLabel.IsShowReq = false;
                        }

                    }
                    // The list is reloaded for any result with several tables, including one whose
                    // Table was empty.
                    await GetPIDDetailList();
                }
                // Passing isError twice means only errors pop up; a success shows only in the
                // bound text.
                SetMsg(msg, isError, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true, true);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public async Task ScanPID()
        {
            // A blank PID returns before IsBusy is set, so the reset in finally does not run.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.PID))
            {
                return;
            }

            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                SetMsg(CurrBoxLabel.PID, false, false);
                string msg = "";
                bool isError = true;
                // Besides the label, PID, user and order detail ID, passes UnPackQty and SNP as
                // quoted numbers so the procedure can check the scan against them.
                var str0 = $" EXEC [SP_PackPrint_LabelOff] '{SqlText(CurrUserMenu.Func_ID)}','{SqlText(CurrBoxLabel.LabelID)}','{SqlText(CurrBoxLabel.PID)}','{CurrBoxLabel.UnPackQty}','{CurrBoxLabel.SNP}','{SqlText(AppData.session.CurrentUser.Code)}','{SqlText(CurrBoxLabel.ID)}'";
                var jarr = await AppData.session.GetData(str0, null);
                if (jarr == null || (jarr.Count == 0 && !jarr.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else if (jarr.Count == 1)
                {
                    var jarrdata = jarr["Table"].ToArray();
                    if (jarrdata.Length == 0)
                    {
                        msg = "数据异常1";
                        isError = true;
                    }
                    else
                    {
                        isError = false;
                        var jobj = jarrdata.FirstOrDefault();
                        // A missing States falls back to 1, which counts as success; any other
                        // value marks the scan as an error.
                        int states = ConvertHelper.ConvertTo<int>(jobj["States"], 1);
                        string val = ConvertHelper.ConvertTo<string>(jobj["Value"], "");
                        string msgCode = ConvertHelper.ConvertTo<string>(jobj["Msg"], "");
                        msg = await AppData.session.GetMsg(msgCode);
                        isError = (states != 1);
                    }
                }

                // The reload runs whenever the call returned without throwing, so a newly bound
                // PID appears in the list and CurrQty is updated.
                await GetPIDDetailList();
                SetMsg(msg, isError, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true, true);
            }
            finally
            {
                IsBusy = false;
                // Always runs: it clears PID, locks label entry, hides the prompt and ends with
                // IsEditPID changing from false to true.
                CurrBoxLabel.PID = "";
                CurrBoxLabel.IsEditLabelID = false;
                CurrBoxLabel.IsShowReq = false;
                if (CurrBoxLabel.IsEditPID)
                {
                    CurrBoxLabel.IsEditPID = false;
                }
                CurrBoxLabel.IsEditPID = true;
            }
        }

        /// <summary>
        /// Picks ErrorColor or TextColor from the application resources and keeps the old colour if
        /// the entry is not a Color. The popup is shown only when isShow is set, and callers do not
        /// wait for it.
        /// </summary>
        private async void SetMsg(string msg, bool isError, bool isShow)
        {
            ScanMsg = msg;
            if (isError)
            {
                if (Application.Current.Resources["ErrorColor"] is Color color)
                {
                    ScanMsgColor = color;
                }
            }
            else
            {
                if (Application.Current.Resources["TextColor"] is Color colorReal)
                {
                    ScanMsgColor = colorReal;
                }
            }

            if (isShow)
            {
                await JALRANO.Core.AppData.ShowMsg("系统消息", msg, isError, 1500);
            }
        }

        public async Task UpdateStatus()
        {

            // Without an order detail ID there is nothing to close.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.ID))
            {
                return;
            }

            // For example, SNP 20 with 18 listed rows is refused with an error popup. PID entry is
            // re-raised only if it was already open.
            if (CurrBoxLabel.CurrQty != CurrBoxLabel.SNP)
            {
                SetMsg("已扫描数量不等于包装数量！", true, true);
                if (CurrBoxLabel.IsEditPID)
                {
                    CurrBoxLabel.IsEditPID = false;
                    CurrBoxLabel.IsEditPID = true;
                }
                return;
            }

            string str = "";

            // Closes the open off-line rows of every label tied to this order detail and stamps
            // the time and the user code.
            str += "  Update PIDLabel set Status='Close',UpdateTime=getdate(),UpdateUser='" + SqlText(AppData.session.CurrentUser.Code) + "'";
            str += " where Label_ID in (select Label_ID from VW_PIDLabel where OrderDetail_ID='" + SqlText(CurrBoxLabel.ID) + "' )";
            str += " and Status='Open' and Type='Off-Line'; ";
            var row = await AppData.session.DoSQL(str);
            // Succeeds when at least one row changed, and then the form is reset through Cencal.
            if (row > 0)
            {
                Cencal("离线包装绑定成功", false);
            }
            else
            {
                SetMsg("保存异常", true, true);

            }

        }

        /// <summary>
        /// Clears the order, quantity, part, label and PID fields and the list, reopens label entry
        /// and locks PID entry. It always shows msg as a popup. SiteCode, SiteName and IsShowReq
        /// keep their values.
        /// </summary>
        public void Cencal(string msg, bool isError = false)
        {
            CurrBoxLabel.Number = "";
            CurrBoxLabel.ID = "";
            CurrBoxLabel.Qty = 0;
            CurrBoxLabel.SNP = 0;
            CurrBoxLabel.UnPackQty = 0;
            CurrBoxLabel.CurrQty = 0;
            CurrBoxLabel.PackQty = 0;
            CurrBoxLabel.PartCode = "";
            CurrBoxLabel.PartName = "";
            CurrBoxLabel.LabelID = "";
            CurrBoxLabel.PID = "";
            CurrBoxLabel.IsEditLabelID = true;
            CurrBoxLabel.IsEditPID = false;
            boxPrintListItems.Clear();
            SetMsg(msg, isError, true);
            return;

        }

        public async Task Delete()
        {
            string str = "";
            // Removes the open off-line rows of the current label code. It then removes the order
            // detail's OrderPID rows, except those whose PID_ID matches the ID of a closed
            // off-line row for the same order detail.
            str += "  delete PIDLabel where ID in (  select ID from VW_PIDLabel where  Status='Open'  and Type='Off-Line' and Label_ID =(select ID from Label with(nolock) where Code='" + SqlText(CurrBoxLabel.LabelID) + "'));";
            str += "  delete OrderPID where OrderDetail_ID ='" + SqlText(CurrBoxLabel.ID) + "' and PID_ID not in ( select ID from VW_PIDLabel where  Status='Close'  and Type='Off-Line' and OrderDetail_ID='" + SqlText(CurrBoxLabel.ID) + "') ; ";
            await AppData.session.DoSQL(str);
            // The form resets with the completion message whatever DoSQL returns.
            Cencal("删除完成，请重新扫描外箱标签", false);
        }
    }
}
