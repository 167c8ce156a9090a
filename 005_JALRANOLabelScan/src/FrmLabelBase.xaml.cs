/*
 * Shows the details of a scanned part label and prints it. When the page appears, it loads the
 * report ID from the form's settings and keeps trying to focus the label entry box. A scanned code
 * goes first through a stored procedure that may turn it into another code. That code loads the
 * label into the view model, plus a part image. Printing lists paired Bluetooth devices and server
 * printers, then loops until the user cancels or a print succeeds. Printing needs ReportID to have
 * been set by ReadData.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelBase : ContentPage
    {
        /// <summary>
        /// Shared with the XAML, because BindingContext is its LabelBase and not the view model
        /// itself.
        /// </summary>
        private LabelViewModel _viewModel;
        /// <summary>
        /// Filled by ReadData when the page appears; PrintLabel refuses to print while it is null
        /// or empty.
        /// </summary>
        public string ReportID;
        public FrmLabelBase(LabelViewModel model)
        {
            InitializeComponent();
            _viewModel = model;
            BindingContext = _viewModel.LabelBase;
        }
        public FrmLabelBase()
        {
            InitializeComponent();
            // With no model passed in, the page makes its own view model.
            _viewModel = new LabelViewModel();
            BindingContext = _viewModel.LabelBase;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Task.Run(async () =>
            {
                await ReadData();
                // Reads IsFocused from a pool thread and retries once a second; the loop stops
                // once SetFocuse reports focus.
                while (!txtLabelID.IsFocused)
                {
                    await Task.Delay(1000);
                    if (await SetFocuse())
                        break;
                }
            });

        }

        /// <summary>
        /// Completes at once with true if the entry is already focused. Otherwise it calls Focus on
        /// the main thread and completes with whatever IsFocused reads right after that call.
        /// </summary>
        public Task<bool> SetFocuse()
        {
            var task = new TaskCompletionSource<bool>();
            if (txtLabelID.IsFocused)
            {
                task.SetResult(txtLabelID.IsFocused);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtLabelID.Focus();
                    task.SetResult(txtLabelID.IsFocused);
                });
            }
            return task.Task;
        }

        private async Task GetData(string labelid)
        {
            // A scan that arrives while another load is running is dropped, not queued.
            if (IsBusy)
                return;
            IsBusy = true;
            // A null or empty code skips loading but still clears IsBusy.
            if (labelid != null && labelid.Length > 0)
            {
                labelid = TkBar.GetLabel(labelid);
                await AppData.ShowWaitForm();
                // The continuation's own task is unwrapped and awaited, so IsBusy stays set until the
                // image loads and the wait form closes.
                await _viewModel.GetLabels(labelid).ContinueWith(async a =>
                {
                    var page = Parent;
                    // The image is loaded only when the lookup left a label with a part code; the
                    // wait form is closed either way.
                    if (_viewModel.LabelBase != null && _viewModel.LabelBase.Part_Code != null)
                    {
                        await Utility.LoadPartImage(slImg, _viewModel.LabelBase.Part_Code);
                    }
                    await AppData.CloseWaitForm();
                }).Unwrap();
            }
            IsBusy = false;
        }

        private async void LabelID_Completed(object sender, EventArgs e)
        {
            await InputLabelID(txtLabelID.Text);
        }

        public async Task InputLabelID(string labelid)
        {
            await GetLabelCode(labelid).ContinueWith(async a =>
            {
                if (a.IsCompleted)
                {
                    await GetData(a.Result);
                }
            });
            txtLabelID.Text = "";
            txtLabelID.Focus();
        }

        private async void BtnPrint_Clicked(object sender, EventArgs e)
        {
            await PrintLabel(this, _viewModel?.LabelBase?.Code);
        }
        public async Task<bool> PrintLabel(ContentPage page, string LabelCode)
        {
            if (string.IsNullOrEmpty(LabelCode))
            {
                await page.DisplayAlert("打印提醒", $"标签为空不允许打印", "确定");
                return false;
            }
            if (string.IsNullOrEmpty(ReportID))
            {
                await page.DisplayAlert("打印提醒", $"打印报表为空不允许打印", "确定");
                return false;
            }
            // One call returns two result sets: Table holds the enabled server printers, and
            // Table1 holds the print format used for Bluetooth output.
            var sql = "select PrinterType,Source from VW_Printer with(nolock) where IsEnable = 1;" + $"exec dbo.[SP_GetPrintFormat] '{_viewModel.Func_ID}','',''";
            JObject slist = await AppData.session.GetData(sql);
            // If either result set is missing, the method returns false without telling the user.
            if (slist == null || slist.Count < 2 || slist["Table"] == null || slist["Table1"] == null)
                return false;
            var list = Utility.ToArray(slist["Table"]).Select(a => a.Value<string>("Source")).ToList();
            var btArr = FileHelper.Instance.BleBondedDevices();

            // Bluetooth devices come first, then server printers. Each entry carries a prefix that
            // is later stripped to get the raw name. For example, device AA becomes "蓝牙:AA" and is
            // sent to as AA. Repeated names appear only once.
            List<string> listPrint = new List<string>();

            foreach (var a in btArr)
            {
                var listitm = "蓝牙:" + a;
                if (!listPrint.Contains(listitm))
                    listPrint.Add(listitm);
            }

            foreach (var a in list)
            {
                var listitm = "服务:" + a;
                if (!listPrint.Contains(listitm))
                    listPrint.Add(listitm);
            }
            string selPrint = null;
            while (true)
            {
                selPrint = await DisplayActionSheet("请选择打印机", "放弃打印", null, listPrint.ToArray());
                // Picking the cancel button returns false. A null or blank pick shows the sheet
                // again.
                if (selPrint == "放弃打印")
                    return false;
                else if (!string.IsNullOrWhiteSpace(selPrint))
                {
                    await AppData.ShowWaitForm();
                    if (await Task.Run(async () =>
                    {
                        try
                        {
                            // Single quotes are doubled inside the literal, so the code A'B
                            // becomes 'A''B'.
                            string sqlRepData = "select * from VB_Label where Code='" + LabelCode.Replace("'", "''") + "'";
                            if (selPrint.StartsWith("蓝牙:"))
                            {
                                JToken[] sres1 = Utility.ToArray(slist["Table1"]);
                                var cmd = PrintCommon.GetPrintLabelByReport(sqlRepData, sres1, 1, ReportID);
                                return await FileHelper.Instance.BLESendText(cmd, selPrint.Replace("蓝牙:", ""));
                            }
                            else
                                return await AppData.session.SendReportToPrinter(ReportID, sqlRepData, new Dictionary<string, object>(), selPrint.Replace("服务:", ""));
                        }
                        catch
                        {
                            // Any exception while building or sending the job counts as a failed
                            // print.
                            return false;
                        }
                    }))
                        break;
                    await AppData.CloseWaitForm();
                    // The first button ("不了") makes DisplayAlert return true, which ends the
                    // method with true and no further printing. The other button goes back to the
                    // printer choice.
                    if (await DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                        return true;
                }
            }
            await AppData.CloseWaitForm();
            return true;
        }
        private async Task<string> GetLabelCode(string labelcode)
        {
            // Func_ID is always sent as an empty Guid here, not the view model's Func_ID.
            Dictionary<string, object> paras = new Dictionary<string, object>() { { "Label_Code", labelcode }, { "Func_ID", Guid.Empty }, { "User_Code", AppData.session.CurrentUser.Code } };

            var sql = "exec [dbo].[SP_Scan_PartLabel] @Label_Code,@Func_ID, @User_Code";

            var ds = await AppData.session.GetData(sql, paras);
            if (ds["Table"] != null)
            {
                var res1 = Utility.ToArray(ds["Table"]);
                if ((res1).Length > 0)
                {
                    // State "1" returns the procedure's Value silently, and state "2" shows its
                    // Msg before returning Value. Any other state, or no rows, keeps the scanned
                    // code unchanged.
                    if (res1[0].Value<string>("States") == "1")
                        return res1[0].Value<string>("Value");
                    else if (res1[0].Value<string>("States") == "2")
                    {
                        await DisplayAlert("系统提醒", res1[0].Value<string>("Msg"), "知道了");
                        return res1[0].Value<string>("Value");
                    }
                }
            }
            return labelcode;
        }

        private async Task ReadData()
        {
            var jlist2 = await Utility.GetFrmAllSetting(_viewModel.Func_ID);
            if (jlist2 != null && jlist2.Count > 0)
            {
                // Only the first property of the settings object is read, and its value is treated
                // as the row array.
                if (jlist2.First is JProperty jp && jp.Value.Any())
                {
                    foreach (var row in Utility.ToArray(jp.Value))
                    {
                        var pvalue = ConvertHelper.ConvertTo<string>(row["Value"], "");
                        // If several rows have FuncType "ReportID", the last one wins. Its Value
                        // is converted with "" as the fallback argument.
                        if (row["FuncType"].ToString() == "ReportID")
                        {
                            ReportID = pvalue;
                        }
                    }
                }
            }
        }
    }
}
