/*
 * Runs the packing scan flow: a box label is scanned first, then the PIDs packed into it.
 * ScanLabelID sends the label to SP_WMS_Pack_LabelID and, on success, fills CurrBoxLabel, loads
 * the box's open PIDs through GetPIDDetailList, and moves editing from the label field to the PID
 * field. ScanPID then calls SP_WMS_Pack_PID with the Number and LabelID held in CurrBoxLabel, so
 * it depends on a label scan having filled them. When that answer flags IsPrint, editing moves
 * back to the label field. Every scan reports through SetMsg, and IsBusy stops a second scan from
 * starting while one is still awaiting the server.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    public class PackViewModel : BaseViewModel<PackModel>
    {
        /// <summary>
        /// Shared by both scans. ScanLabelID fills it, and ScanPID sends its Number and LabelID as
        /// they stand at the moment of the PID scan.
        /// </summary>
        public PackModel CurrBoxLabel { get; set; }
        /// <summary>
        /// Replaced wholesale by each GetPIDDetailList call.
        /// </summary>
        public ObservableCollection<PackModel> boxPrintListItems { get; set; }


        private string scanmsg;
        public string ScanMsg
        {
            get { return scanmsg; }
            set { this.SetProperty(ref scanmsg, value); }
        }
        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            get { return scanmsgcolor; }
            set { this.SetProperty(ref scanmsgcolor, value); }
        }

        public PackViewModel()
        {
            CurrBoxLabel = new PackModel();
            this.boxPrintListItems = new ObservableCollection<PackModel>();
        }
        /// <summary>
        /// Each single quote is doubled for the SQL literal, and a null value ends up as empty text
        /// in the command.
        /// </summary>
        static string Quote(object value)
        {
            return value?.ToString()?.Replace("'", "''");
        }
        /// <summary>
        /// Lists the box's open PIDs for the current move code and LabelID; both scan methods call
        /// it after updating CurrBoxLabel. Errors are shown rather than thrown.
        /// </summary>
        public async Task GetPIDDetailList(PackPrintSetting setting)
        {
            // The guard tests Number although the filter uses LabelID; the success paths of both
            // scans set Number before calling here.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.Number))
                return;

            try
            {

                var sql = $"select * from VW_WMS_PID_Label where FuncType='{Quote(setting.MoveCode)}' and LabelID = '{Quote(CurrBoxLabel.LabelID)}' and Status='Open'";
                var ss = await AppData.session.GetData(sql);
                // No result or no tables keeps the old list.
                if (ss != null && ss.Count > 0)
                    if (ss.ContainsKey("Table"))
                    {
                        try
                        {
                            var tables = ss["Table"].ToArray();
                            // Clear happens at once, while the Adds below are queued to the main
                            // thread, so the old rows are removed before the new ones appear.
                            boxPrintListItems.Clear();
                            foreach (var r in tables)
                            {
                                var m = new PackModel()
                                {
                                    PID = Common.ConvertTo<string>(r["PID"], string.Empty),
                                    Number = Common.ConvertTo<string>(r["Number"], string.Empty),
                                    PackQty = Common.ConvertTo<decimal>(r["PackQty"], 0),
                                    PartCode = Common.ConvertTo<string>(r["PartCode"], string.Empty),
                                    PartName = Common.ConvertTo<string>(r["PartName"], string.Empty),
                                    PartSpec = Common.ConvertTo<string>(r["PartSpec"], string.Empty),
                                    UnPackQty = Common.ConvertTo<decimal>(r["UnPackQty"], 0),
                                    Qty = Common.ConvertTo<decimal>(r["Qty"], 0),

                                };
                                // The bound collection is changed only on the UI thread.
                                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                                {

                                    boxPrintListItems.Add(m);
                                });


                            }
                        }
                        catch (Exception ex)
                        {
                            // Rows built before a failure are still queued for adding.
                            SetMsg(ex.Message, true);
                        }
                    }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }


        }
        /// <summary>
        /// Validates a scanned box label with SP_WMS_Pack_LabelID. A one-table answer holds a state
        /// row whose value decides what happens. A two-table answer spreads the label details over
        /// both tables. Both success paths end with PID entry on and label entry off.
        /// </summary>
        public async Task ScanLabelID(PackPrintSetting setting)
        {
            // An empty label does nothing and leaves IsBusy untouched.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.LabelID))
                return;
            // A label scanned while another call is pending is dropped.
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            try
            {
                // Echoes the scanned label in the normal colour while the call runs.
                SetMsg(CurrBoxLabel.LabelID, false);
                var msg = "";
                bool isError = true;
                var ddd = $"exec [dbo].[SP_WMS_Pack_LabelID] '{Quote(setting.MoveCode)}','{Quote(CurrBoxLabel.LabelID)}','{Quote(setting.userMenu.FuncID)}','{Quote(AppData.session.CurrentUser.UserID)}'";
                var ss = await AppData.session.GetData(ddd);
                // When Count is 0, the key check is always true, so this means "no result, or no
                // tables".
                if (ss == null || (ss.Count == 0 && !ss.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else
                {
                    if (ss.Count == 1)//只有一个表格
                    {
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常1";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();
                            // States falls back to 1. Here only 0 is an error. State 1 shows its
                            // message in the normal colour but changes nothing. State 2 also fills
                            // the label, as below.
                            var States = Common.ConvertTo<int>(row0["States"], 1);
                            isError = States == 0;
                            var Value = Common.ConvertTo<string>(row0["Value"], "");
                            var MessageCode = Common.ConvertTo<string>(row0["Msg"], "");
                            msg = await AppData.session.GetMsg(MessageCode);
                            if (States == 2)//成功
                            {
                                // Only state 2 copies the label; with state 1, CurrBoxLabel keeps
                                // its earlier values.
                                CurrBoxLabel.SiteCode = Common.ConvertTo<string>(row0["SiteCode"], "");
                                CurrBoxLabel.SiteName = Common.ConvertTo<string>(row0["SiteName"], "");
                                CurrBoxLabel.Number = Common.ConvertTo<string>(row0["Number"], "");

                                CurrBoxLabel.ExecutiveOrderNumber = Common.ConvertTo<string>(row0["ExecutiveOrderNumber"], "");

                                CurrBoxLabel.PartCode = Common.ConvertTo<string>(row0["PartCode"], "");
                                CurrBoxLabel.PartName = Common.ConvertTo<string>(row0["PartName"], "");
                                CurrBoxLabel.PartSpec = Common.ConvertTo<string>(row0["PartSpec"], "");
                                CurrBoxLabel.Qty = Common.ConvertTo<decimal>(row0["Qty"], 0);
                                CurrBoxLabel.PackQty = Common.ConvertTo<decimal>(row0["PackQty"], 0);
                                CurrBoxLabel.UnPackQty = Common.ConvertTo<decimal>(row0["UnPackQty"], 0);
                                CurrBoxLabel.SNP = Common.ConvertTo<decimal>(row0["SNP"], 0);

                                await GetPIDDetailList(setting);
                                // The label field is locked and PID scanning opens; these two
                                // flags are always set as opposites.
                                CurrBoxLabel.IsEditLabelID = false;
                                CurrBoxLabel.IsEditPID = true;
                            }

                        }
                    }
                    else if (ss.Count >= 2)
                    {
                        // Two or more tables: the first carries the label header, and the second
                        // carries the part, the SNP and the message code.
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常2";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();
                            CurrBoxLabel.SiteCode = Common.ConvertTo<string>(row0["SiteCode"], "");
                            CurrBoxLabel.SiteName = Common.ConvertTo<string>(row0["SiteName"], "");
                            CurrBoxLabel.Number = Common.ConvertTo<string>(row0["Number"], "");
                            // In this answer the order number comes from the PlanOrderCode column,
                            // while the other answers use an ExecutiveOrderNumber column.
                            CurrBoxLabel.ExecutiveOrderNumber = Common.ConvertTo<string>(row0["PlanOrderCode"], "");

                            var table1 = ss["Table1"].ToArray();
                            var row1 = table1.FirstOrDefault();
                            CurrBoxLabel.PartCode = Common.ConvertTo<string>(row1["PartCode"], "");
                            CurrBoxLabel.PartName = Common.ConvertTo<string>(row1["PartName"], "");
                            CurrBoxLabel.PartSpec = Common.ConvertTo<string>(row1["PartSpec"], "");
                            // Qty, PackQty and UnPackQty are not set on this path, so they keep
                            // whatever an earlier scan left.
                            CurrBoxLabel.SNP = Common.ConvertTo<decimal>(row1["SNP"], 0);
                            var MessageCode = Common.ConvertTo<string>(row1[("Msg")]);
                            msg = await AppData.session.GetMsg(MessageCode);
                            SetMsg(msg, isError);

                            await GetPIDDetailList(setting);
                            CurrBoxLabel.IsEditLabelID = false;
                            CurrBoxLabel.IsEditPID = true;
                        }
                    }
                }
                // Makes the fault branches visible, since they only set msg. On the other paths it
                // repeats the same text and replaces any error GetPIDDetailList showed.
                SetMsg(msg, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                // Runs on every outcome, so IsBusy is released even after an exception.
                IsBusy = false;
                // Also clears PID after a label scan, so the first piece of the box starts from an
                // empty field.
                CurrBoxLabel.PID = "";
            }



        }
        /// <summary>
        /// Packs the scanned PID into the current box via SP_WMS_Pack_PID. The arguments are
        /// Number, move code, LabelID, PID and user, in that order. A one-table answer only reports
        /// a state, while two or more tables refresh the label and its quantities and reload the
        /// list.
        /// </summary>
        public async Task ScanPID(PackPrintSetting setting)
        {
            // An empty PID does nothing and leaves IsBusy untouched.
            if (string.IsNullOrWhiteSpace(CurrBoxLabel.PID))
                return;
            // A PID scanned while another call is pending is dropped, and it stays in the field.
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            try
            {
                SetMsg(CurrBoxLabel.PID, false);
                var msg = "";
                bool isError = true;
                // Number and LabelID are whatever CurrBoxLabel holds; if no label was scanned they
                // may go in as empty text.
                var ddd = $"exec [dbo].[SP_WMS_Pack_PID] '{Quote(CurrBoxLabel.Number)}','{Quote(setting.MoveCode)}','{Quote(CurrBoxLabel.LabelID)}','{Quote(CurrBoxLabel.PID)}','{Quote(AppData.session.CurrentUser.UserID)}'";
                var ss = await AppData.session.GetData(ddd);
                if (ss == null || (ss.Count == 0 && !ss.ContainsKey("Table")))
                {
                    msg = "数据异常";
                    isError = true;
                }
                else
                {
                    if (ss.Count == 1)//只有一个表格
                    {
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常1";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();

                            var States = Common.ConvertTo<int>(row0["States"], 1);
                            // States falls back to 1, and only 0 is an error, so 1, 2 or the
                            // fallback show in the normal colour.
                            isError = States == 0;
                            var Value = Common.ConvertTo<string>(row0["Value"], "");
                            var MessageCode = Common.ConvertTo<string>(row0["Msg"], "");
                            msg = await AppData.session.GetMsg(MessageCode);
                            SetMsg(msg, isError);
                        }
                    }
                    else if (ss.Count >= 2)
                    {
                        // The second table is not read here; its presence only selects this path.
                        var tables = ss["Table"].ToArray();
                        if (tables.Count() == 0)
                        {
                            msg = "数据异常2";
                            isError = true;
                        }
                        else
                        {
                            isError = false;
                            var row0 = tables.FirstOrDefault();
                            CurrBoxLabel.SiteCode = Common.ConvertTo<string>(row0["SiteCode"], "");
                            CurrBoxLabel.SiteName = Common.ConvertTo<string>(row0["SiteName"], "");
                            CurrBoxLabel.Number = Common.ConvertTo<string>(row0["Number"], "");
                            CurrBoxLabel.ExecutiveOrderNumber = Common.ConvertTo<string>(row0["ExecutiveOrderNumber"], "");

                            CurrBoxLabel.PartCode = Common.ConvertTo<string>(row0["PartCode"], "");
                            CurrBoxLabel.PartName = Common.ConvertTo<string>(row0["PartName"], "");
                            CurrBoxLabel.PartSpec = Common.ConvertTo<string>(row0["PartSpec"], "");
                            CurrBoxLabel.Qty = Common.ConvertTo<decimal>(row0["Qty"], 0);
                            CurrBoxLabel.PackQty = Common.ConvertTo<decimal>(row0["PackQty"], 0);
                            CurrBoxLabel.UnPackQty = Common.ConvertTo<decimal>(row0["UnPackQty"], 0);
                            CurrBoxLabel.SNP = Common.ConvertTo<decimal>(row0["SNP"], 0);
                            var MessageCode = Common.ConvertTo<string>(row0[("Msg")]);
                            msg = await AppData.session.GetMsg(MessageCode);
                            SetMsg(msg, isError);

                            // IsPrint is read with false as the fallback. When it is true, editing
                            // returns to the label field; when false, PID entry stays open for the
                            // next piece.
                            var IsPrint = Common.ConvertTo<bool>(row0["IsPrint"], false);
                            if (IsPrint)
                            {
                                CurrBoxLabel.IsEditLabelID = true;
                                CurrBoxLabel.IsEditPID = false;
                            }
                            // The list reloads whether or not IsPrint was set.
                            await GetPIDDetailList(setting);


                        }
                    }
                }
                // Shows the fault messages from branches that only set msg; on the other paths it
                // rewrites the same text.
                SetMsg(msg, isError);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                // Runs on every outcome, so the busy flag is released and the PID field is emptied
                // for the next scan.
                IsBusy = false;
                CurrBoxLabel.PID = "";
            }



        }
        /// <summary>
        /// Sets the status text and takes ErrorColor or TextColor from the application resources.
        /// If the resource found is not a Color, the previous colour is kept.
        /// </summary>
        void SetMsg(string msg, bool isError)
        {

            ScanMsg = msg;
            if (isError)
            {
                if (Xamarin.Forms.Application.Current.Resources["ErrorColor"] is Color color)
                {
                    ScanMsgColor = color;
                }
            }
            else
            {
                if (Xamarin.Forms.Application.Current.Resources["TextColor"] is Color color)
                    ScanMsgColor = color;

            }


        }
    }
}
