/*
 * Loads scatter orders for the current user from the server and turns each returned row into a
 * ScatterOrder in one observable list that the UI binds to. Each public loader builds either a SQL
 * query or a stored-procedure call, awaits AppData.session.GetData, then queues BindRows on the
 * main thread. BindRows fills the shared scatterOrderListItems and sets the empty-list and
 * show-more flags. The Number property is the shared search input; loaders may rewrite it, and
 * BindRows filters rows by it. Whether the list is cleared or appended to depends on the refresh
 * flag each loader passes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using JALRANO.MRO;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    public class ScatterOrderViewModel : BaseViewModel<ScatterOrder>
    {
        /// <summary>
        /// Every loader fills this single collection. BindRows either clears it first or appends to
        /// it, and each ScatterOrder added keeps a reference to it as ParentCollection.
        /// </summary>
        public ObservableCollection<ScatterOrder> scatterOrderListItems { get; set; }

        public ScatterOrderViewModel()
        {
            this.scatterOrderListItems = new ObservableCollection<ScatterOrder>();
        }

        /// <summary>
        /// Set to true when a bind leaves the list empty, when the result has no "Table", or when
        /// an exception is caught. ShowListItemsMsg then carries the text to show.
        /// </summary>
        private bool _isShowEmptyListItems;

        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private string _showListItemsMsg;

        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        /// <summary>
        /// Search text, which may take the form "number|step". GetScatterList and
        /// GetScatterTranList overwrite it with the part before the pipe. BindRows then keeps only
        /// rows matching it.
        /// </summary>
        private string _number;

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        /// <summary>
        /// Only BindRows sets this. It is true only when psize is positive and the row count equals
        /// psize. Every call in this class passes 0, so these loads leave it false.
        /// </summary>
        private bool _isshowmore;

        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        /// <summary>
        /// Runs the existing scatter-order query first and binds it with a clear. When isShowNew is
        /// set, it then runs a second query for not-yet-created lines and appends those rows after
        /// the first.
        /// </summary>
        public async Task GetScatterList(bool isShowNew)
        {
            try
            {
                // Without a number there is nothing to search, so the current list is left
                // untouched.
                if (string.IsNullOrWhiteSpace(this.Number))
                {
                    return;
                }

                // For "SO001|20", Number becomes "SO001" and the step "20" filters ProcessStep.
                // Text with no pipe, or with two or more pipes, is used whole and adds no step
                // filter.
                string[] numvalues = this.Number.Split('|');
                string strStep = "";
                if (this.Number.Contains("|") && numvalues.Length==2)
                {
                    this.Number = numvalues[0];
                    strStep = numvalues[1];
                }

                // The first statement reads the user's WorkStation setting and stores that
                // station's ProcessType, a comma-separated list, in @pt. Rows pass when their
                // ProcessType is empty or appears in that split list. Rows must also belong to a
                // site valid for the user and match Number on either the order number or the
                // executive order number.
                var Cmd = @"declare @pt nvarchar(max) select top 1 @pt = ProcessType from SYS_UserSetting inner join MDC_WorkStation on SetValue = WorkStationCode where UserID = @UserID and SetID = 'WorkStation';select * from [VW_MES_ScatterOrder] with(nolock) where IsDelete = 0 and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID) and ([ExecutiveOrderNumber] = @Number or Number = @Number) and (isnull(ProcessType,'')='' or ProcessType in (select ltrim(Val) from dbo.FN_WMS_SplitString(@pt,',')))";
                var param = new Dictionary<string, object>();
                param.Add("Number", this.Number);
                param.Add("UserID", AppData.session.CurrentUser.UserID);
                if (!string.IsNullOrWhiteSpace(strStep))
                {
                    param.Add("ProcessStep", strStep);
                    // The step filter is appended before the ORDER BY below, so that clause must
                    // stay last.
                    Cmd += " and ProcessStep = @ProcessStep";
                }

                Cmd += " order by ProcessStep";

                await AppData.session.GetData(Cmd, param).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var result = a.Result;
                        // Passing true clears the list before these rows are added.
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, true, 0));
                    }
                });

                if (isShowNew)
                {
                    // Reads executive-order lines with the remaining quantity EOQty - CreateQty as
                    // Qty and the status fixed to 'New'. The outsource supplier columns are
                    // aliased to SupplierCode and SupplierName, the names BindRows reads. Unlike
                    // the first query, this one matches Number only, not ExecutiveOrderNumber.
                    Cmd = @"declare @pt nvarchar(max) select top 1 @pt = ProcessType from SYS_UserSetting inner join MDC_WorkStation on SetValue = WorkStationCode where UserID = @UserID and SetID = 'WorkStation';select *,EOQty - CreateQty as Qty,'New' ScatterOrderStatus,OutsourceSupplier SupplierCode,OutsourceSupplierName SupplierName from VW_MES_ExecutiveOrderSelect where Number = @Number and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID) and (isnull(ProcessType,'')='' or ProcessType in (select ltrim(Val) from dbo.FN_WMS_SplitString(@pt,',')))";
                    if (!string.IsNullOrWhiteSpace(strStep))
                    {
                        // No parameter is added here, because param from the first query already
                        // holds ProcessStep whenever strStep is set.
                        Cmd += " and ProcessStep = @ProcessStep";
                    }

                    Cmd += " order by ProcessStep";

                    await AppData.session.GetData(Cmd, param).ContinueWith(a =>
                    {
                        if (a.IsCompleted)
                        {
                            var result = a.Result;
                            // Passing false appends these rows after those bound by the first
                            // query.
                            Device.BeginInvokeOnMainThread(() => this.BindRows(result, false, 0));
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures surface through the empty-list message instead of propagating to the
                // caller.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Lists pending manual-report orders for the user's sites with no number input. BindRows
        /// still drops rows that do not match a non-empty Number left over from an earlier search.
        /// </summary>
        public async Task GetScatterWaitList()
        {
            try
            {
                // Keeps rows with manual reporting, no single-piece label and no process check,
                // excluding the Inspected, Complete, Release and Register statuses. The same
                // work-station ProcessType filter applies as in GetScatterList.
                var Cmd = @"declare @pt nvarchar(max) select top 1 @pt = ProcessType from SYS_UserSetting inner join MDC_WorkStation on SetValue = WorkStationCode where UserID = @UserID and SetID = 'WorkStation';select * from [VW_MES_ScatterOrder] with(nolock) where IsDelete = 0 and (isnull(ProcessType,'')='' or ProcessType in (select ltrim(Val) from dbo.FN_WMS_SplitString(@pt,','))) and (ReportWorkMethod = 'Manual' and isnull(IsSinglePieceLabel,0) = 0 and isnull(IsProcessCheck,0) = 0 and ScatterOrderStatus not in ('Inspected','Complete','Release','Register') and IsDelete=0 ) and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID)";
                // Newest numbers come first.
                Cmd += " order by Number desc";
                var param = new Dictionary<string, object>();
                param.Add("UserID", AppData.session.CurrentUser.UserID);
                await AppData.session.GetData(Cmd, param).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var result = a.Result;
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, true, 0));
                    }
                });
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Loads scatter-order transaction rows for the user's sites, optionally narrowed by Number
        /// and step. It accepts the same "number|step" form as GetScatterList.
        /// </summary>
        public async Task GetScatterTranList()
        {
            try
            {
                var Cmd = @"select * from VW_MES_ScatterOrderTran where SiteCode in (select SiteCode from VW_MDC_SiteValid with(nolock) where UserID=@UserID)";
                var param = new Dictionary<string, object>();
                var strNumber = "";
                // With an empty Number, no number filter is added and every transaction row for
                // the user's sites is returned.
                if (!String.IsNullOrEmpty(this.Number))
                {
                    string[] numvalues = this.Number.Split('|');
                    if (this.Number.Contains("|") && numvalues.Length == 2)
                    {
                        this.Number = numvalues[0];
                        // The part after the pipe is the process step, despite the variable name.
                        strNumber = numvalues[1];
                    }

                    Cmd += " and ([ExecutiveOrderNumber] = @Number or Number = @Number) ";
                    param.Add("Number", this.Number.ToString());

                    if (!string.IsNullOrWhiteSpace(strNumber))
                    {
                        Cmd += " and ProcessStep = @ProcessStep";
                        param.Add("ProcessStep", strNumber);
                    }
                }
                // UserID is added in both branches because the base query always references
                // @UserID.
                param.Add("UserID", AppData.session.CurrentUser.UserID);

                await AppData.session.GetData(Cmd, param).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var result = a.Result;
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, true, 0));
                    }
                });
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }


        /// <summary>
        /// Chooses a stored procedure by whether a work station is given. A blank launch value
        /// returns without touching the list.
        /// </summary>
        public async Task GetLaunchList(bool isRefsh, string launch, string workstation, string produceline)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(launch))
                {
                    return;
                }

                var Cmd = "";
                var param = new Dictionary<string, object>();
                param.Add("Launch", launch);
                // An empty workstation uses the execute-order procedure keyed by production line;
                // otherwise the scatter-order procedure keyed by work station is called.
                if (string.IsNullOrEmpty(workstation))
                {
                    Cmd = "EXEC [SP_MES_GetExecuteOrder] @Launch,@ProduceLine";
                    // A null production line is sent as an empty string so the parameter always
                    // has a value.
                    param.Add("ProduceLine", produceline ?? "");
                }
                else
                {
                    Cmd = "EXEC [SP_MES_GetScatterOrder] @Launch,@WorkStation";
                    param.Add("WorkStation", workstation);
                }

                await AppData.session.GetData(Cmd, param).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var result = a.Result;
                        // The caller decides whether the list is cleared (isRefsh true) or
                        // appended to.
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, isRefsh, 0));
                    }
                });
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Converts the "Table" rows of a GetData result into ScatterOrder items. It then sets the
        /// empty-list state based on the collection's total count, not only on the rows added by
        /// this call.
        /// </summary>
        async private void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null or empty result, or one without a "Table" key, is treated as no data and
            // shows the "NotContext" message.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var rows = sqlvalue["Table"].ToArray();

                    if (isRefsh)
                    {
                        this.scatterOrderListItems.Clear();
                    }

                    // With psize 10 and 10 rows returned, IsShowMore becomes true. With 7 rows, or
                    // psize 0, it is false.
                    if (psize > 0 && rows.Length == psize)
                    {
                        this.IsShowMore = true;
                    }
                    else
                    {
                        this.IsShowMore = false;
                    }

                    foreach (var item in rows)
                    {
                        // When Number is non-empty, only rows whose Number or ExecutiveOrderNumber
                        // matches it exactly are kept.
                        if (string.IsNullOrEmpty(this.Number) || Number == (Common.ConvertTo<string>(item["Number"], string.Empty)) || Number == (Common.ConvertTo<string>(item["ExecutiveOrderNumber"], string.Empty)))
                        {
                            var so = new ScatterOrder();
                            // Missing or unconvertible columns fall back to the given default,
                            // such as an empty string, zero, false or Guid.Empty.
                            so.ID = Common.ConvertTo<String>(item["ID"], string.Empty);
                            so.Number = Common.ConvertTo<string>(item["Number"], string.Empty);
                            so.ScatterOrderStatus = Common.ConvertTo<string>(item["ScatterOrderStatus"], string.Empty);
                            so.PartCode = Common.ConvertTo<string>(item["PartCode"], string.Empty);
                            so.PartName = Common.ConvertTo<string>(item["PartName"], string.Empty);
                            so.SiteCode = Common.ConvertTo<string>(item["SiteCode"], string.Empty);
                            so.SiteName = Common.ConvertTo<string>(item["SiteName"], string.Empty);
                            so.PartSpec = Common.ConvertTo<string>(item["PartSpec"], string.Empty);
                            so.WorkStationCode = Common.ConvertTo<string>(item["WorkStationCode"], string.Empty);
                            so.WorkStationName = Common.ConvertTo<string>(item["WorkStationName"], string.Empty);
                            // CreateDate and PlanEndDate use the converter's default when no
                            // fallback is passed. StartDate and EndDate are nullable and default
                            // to null.
                            so.CreateDate = Common.ConvertTo<DateTime>(item["CreateDate"]);
                            so.StartDate = Common.ConvertTo<DateTime?>(item["StartDate"], default(DateTime?));
                            so.PlanEndDate = Common.ConvertTo<DateTime>(item["PlanEndDate"]);
                            so.EndDate = Common.ConvertTo<DateTime?>(item["EndDate"], default(DateTime?));
                            so.ProcessStep = Common.ConvertTo<string>(item["ProcessStep"], string.Empty);
                            so.ProcessStepDescription = Common.ConvertTo<string>(item["ProcessStepDescription"], string.Empty);
                            so.ProcessStepCode = Common.ConvertTo<string>(item["ProcessStepCode"], string.Empty);
                            so.ProcessStepName = Common.ConvertTo<string>(item["ProcessStepName"], string.Empty);

                            so.ProcessType = Common.ConvertTo<string>(item["ProcessType"], string.Empty);
                            so.ProcessTypeName = Common.ConvertTo<string>(item["ProcessTypeName"], string.Empty);

                            so.IsReportWriteWeight = Common.ConvertTo<bool>(item["IsReportWriteWeight"], false);
                            so.IsNewWriteWeight = Common.ConvertTo<bool>(item["IsNewWriteWeight"], false);

                            so.Weight = Common.ConvertTo<decimal>(item["Weight"], decimal.Zero);
                            so.SOWeight = Common.ConvertTo<decimal>(item["SOWeight"], decimal.Zero);
                            so.Qty = Common.ConvertTo<decimal>(item["Qty"], decimal.Zero);
                            // PQty starts equal to the loaded quantity.
                            so.PQty = so.Qty;
                            so.OKQty = Common.ConvertTo<decimal>(item["OKQty"], decimal.Zero);
                            so.NGQty = Common.ConvertTo<decimal>(item["NGQty"], decimal.Zero);

                            // BUserCode is filled from the SecurityStaffCode column.
                            so.BUserCode = Common.ConvertTo<string>(item["SecurityStaffCode"], string.Empty);
                            // The device id is parsed as a Guid and then stored as its string
                            // form.
                            so.DeviceID = Common.ConvertTo<Guid>(item["DeviceID"], Guid.Empty).ToString();
                            so.DeviceCode = Common.ConvertTo<string>(item["DeviceCode"], string.Empty);
                            so.DeviceName = Common.ConvertTo<string>(item["DeviceName"], string.Empty);
                            so.ToolingFixtureCode = Common.ConvertTo<string>(item["ToolingFixtureCode"], string.Empty);
                            so.ToolingFixtureName = Common.ConvertTo<string>(item["ToolingFixtureName"], string.Empty);

                            so.ShiftID = Common.ConvertTo<int>(item["ShiftID"], 0);
                            so.ShiftCode = Common.ConvertTo<string>(item["ShiftCode"], "");
                            so.ShiftName = Common.ConvertTo<string>(item["ShiftName"], "");
                            so.WorkCenterID = Common.ConvertTo<Guid>(item["WorkCenterID"], Guid.Empty).ToString();
                            so.WorkCenterCode = Common.ConvertTo<string>(item["WorkCenterCode"], "");
                            so.WorkCenterName = Common.ConvertTo<string>(item["WorkCenterName"], "");
                            so.ShiftGroup = Common.ConvertTo<string>(item["ShiftGroup"], string.Empty);
                            so.ShiftGroupName = Common.ConvertTo<string>(item["ShiftGroupName"], string.Empty);

                            // This local copy is used only in the IsSubmitted check below. The
                            // property itself is set from the column again on the next line.
                            var ReportWorkMethod = Common.ConvertTo<string>(item["ReportWorkMethod"], string.Empty);
                            var IsSinglePieceLabel = Common.ConvertTo<Boolean>(item["IsSinglePieceLabel"], false);
                            var IsProcessCheck = Common.ConvertTo<Boolean>(item["IsProcessCheck"], false);

                            so.ReportWorkMethod = Common.ConvertTo<string>(item["ReportWorkMethod"], string.Empty);
                            // An order counts as submitted only when reporting is "Manual" and
                            // both the single-piece-label and process-check flags are true.
                            // Otherwise IsSubmitted keeps its initial value.
                            if ("Manual".Equals(ReportWorkMethod) && IsSinglePieceLabel && IsProcessCheck)
                            {
                                so.IsSubmitted = true;
                            }

                            bool caryDown = Common.ConvertTo<Boolean>(item["IsCarryDown"], false);
                            // IsCarryDown is only ever set to true here. A false column leaves the
                            // property at its initial value.
                            if (caryDown)
                            {
                                so.IsCarryDown = true;
                            }

                            so.SubmitedStatus = "Normal";

                            so.SupplierCode = Common.ConvertTo<string>(item["SupplierCode"], string.Empty);
                            so.SupplierName = Common.ConvertTo<string>(item["SupplierName"], string.Empty);

                            // IsOutsource is read through Common.GetBool rather than ConvertTo,
                            // unlike the other flags.
                            so.IsOutsource = Common.GetBool(item["IsOutsource"]);

                            so.ParentCollection = this.scatterOrderListItems;

                            this.scatterOrderListItems.Add(so);
                        }
                    }

                    // The check uses the collection's total. An append call therefore shows the
                    // list whenever earlier rows remain, even if this call added none.
                    if (this.scatterOrderListItems.Count > 0)
                    {
                        this.IsShowEmptyListItems = false;
                    }
                    else
                    {
                        this.IsShowEmptyListItems = true;
                        // The message text is looked up by key from the session.
                        this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (Exception ex)
                {
                    this.IsShowEmptyListItems = true;
                    // A conversion failure partway through leaves any rows already added in the
                    // list, while the error message is still shown.
                    this.ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }
}
