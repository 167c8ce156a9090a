/*
 * Handles one extraction scan. The PID held in CurrBoxLabel is sent with the current user's code
 * to the SP_PackPrint_Extract stored procedure through AppData.session, and the returned tables
 * become a status text, a colour and a popup. ScanPID drives the whole flow and sends every
 * outcome, exceptions included, through SetMsg, which sets ScanMsg and ScanMsgColor for binding.
 * IsBusy is shared state that makes overlapping scans return early. CurrBoxLabel's PID is cleared
 * and its entry reopened after every attempt.
 */
namespace JALRANO.LabelPrint
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using JALRANO.Core;

    public class PackExtractViewModel : BaseViewModel<PackModel>
    {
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

        public PackExtractViewModel()
        {
            CurrBoxLabel = new PackModel();
            boxPrintListItems = new ObservableCollection<PackModel>();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal in the
        /// command strings below. Null input gives null, which string interpolation turns into an
        /// empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value?.ToString().Replace("'", "''");
        }

        public async Task ScanPID(PackPrintSetting setting)
        {
            // A blank PID returns before IsBusy is set, so nothing is reset and no message
            // appears.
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
                // Echoes the scanned PID as plain text with no popup until the procedure's answer
                // replaces it.
                SetMsg(CurrBoxLabel.PID, false, false);
                string msg = "";
                bool isError = true;
                var str0 = $"exec [dbo].[SP_PackPrint_Extract] '{SqlText(CurrBoxLabel.PID)}','{SqlText(AppData.session.CurrentUser.Code)}'";
                var jarr = await AppData.session.GetData(str0, null);
                // The result is keyed by table name; a null or empty result is reported as a data
                // error.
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
                        // With exactly one table, the first row's States decides the outcome. A
                        // missing States falls back to 1 and counts as success, and any other
                        // value is an error. Msg is a code that GetMsg turns into display text.
                        int states = ConvertHelper.ConvertTo<int>(jobj["States"], 1);
                        isError = states != 1;
                        string val = ConvertHelper.ConvertTo<string>(jobj["Value"], "");
                        string msgCode = ConvertHelper.ConvertTo<string>(jobj["Msg"], "");
                        msg = await AppData.session.GetMsg(msgCode);
                    }
                }
                else if (jarr.Count >= 2)
                {
                    // With two or more tables, only the first row of Table is read. The result is
                    // always treated as success and shows the text for its Msg code.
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
                        msg = await AppData.session.GetMsg(msgCode);
                    }
                }
                // Scan results always pop up, for errors and successes alike.
                SetMsg(msg, isError, true);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true, true);
            }
            finally
            {
                IsBusy = false;
                // This runs even after an exception. PID is emptied and IsEditPID is set false and
                // then true, so the final assignment is always a change to true, whatever the
                // earlier value was.
                CurrBoxLabel.PID = "";
                CurrBoxLabel.IsEditPID = false;
                CurrBoxLabel.IsEditPID = true;
            }
        }

        /// <summary>
        /// Takes ErrorColor or TextColor from the application resources; if the entry is not a
        /// Color, ScanMsgColor keeps its previous value. The popup has a fixed title, and the error
        /// flag and 1500 are passed to ShowMsg. Being async void, callers carry on without waiting
        /// for the popup.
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
    }
}
