/*
 * Handles the printing side of the pack and unpack page. One handler either sends a test label or
 * turns on debug mode. qtyValidat checks that the regrouped quantities add up to what the server
 * reports. SetPrintLabel writes the print details and runs the server procedure in one batch,
 * prints the labels it returns until printing works or the user gives up, and then resets the page
 * for the next document. The page state shared here is qtydrs, tranModel, isDebug and the settings
 * loaded by FrmTrBase.
 */
using System;
using System.Data;
using System.Linq;
using Xamarin.Forms;
using JALRANO.Core;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;

namespace JALRANO.WMS
{
    /// <summary>
    /// 装箱拆箱
    /// </summary>
    public partial class FrmSplitMerge : FrmTrBase
    {
        async void btnDebug_Clicked(object sender, EventArgs e)
        {
            // IsBusy blocks a second tap while the dialog or the send is still running. It is
            // reset at the end on every path.
            if (IsBusy) return;
            IsBusy = true;
            // Once debug mode is on, this button does nothing more than the busy toggle.
            if (!this.isDebug)
            {
                // DisplayAlert returns true for its first button, "打印测试页" (send a test print), and
                // false for "启用" (turn on debug).
                var rp = await DisplayAlert("选择", "是否启用调试？", "打印测试页", "启用");
                if (rp)
                {
                    btnDebug.Text = "发送中..";
                    string sss = "^XA^CWK,E:000.TTF^FS^LH15,40^FO10,10,^AKN,30,30^CI28^FD123456789ABCDEFG中国^FS^FO50,60^BQR,2,6^FH^FDMM,A123456789ABCDEFG中国^FS^XZ";
                    // The remark field holds the test label text. If it is empty, a fixed test
                    // label is used and written back, so the user can edit it and send it again.
                    if (!string.IsNullOrWhiteSpace(tranModel.Remark))
                        sss = tranModel.Remark;
                    else
                        tranModel.Remark = sss;

                    //获取打印标签
                    SetMsg(sss, false);
                    // The button shows its sending state until the send finishes. A failed send
                    // also shows a failure message.
                    if (await FileHelper.Instance.BLESendText(sss))
                    {
                        btnDebug.Text = "打印测试";
                    }
                    else
                    {
                        btnDebug.Text = "打印测试";
                        await AppData.ShowMsg("打印失败！", "失败提示", true);
                    }
                }
                else
                {
                    btnDebug.Text = "打印测试";
                    //调试程序
                    this.tranModel.RemarkTitle = "ZPL";
                    btnStopDebug.IsVisible = true;
                    this.isDebug = true;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <returns>返回是否需要提交 false直接返回，不需要看打印</returns>
        public bool qtyValidat(Newtonsoft.Json.Linq.JToken[] rtallQty)
        {
            //得到组后总数
            var qtyT = qtydrs.Sum(a => (decimal)a.I1);

            //实际检查
            decimal qtyC = 0;
            // Returns true only when both totals match. The regrouped total is the sum of I1 over
            // qtydrs. For example, 10 and 5 give 15, which matches server rows of 8 and 7.
            if (isCSUpdLabel)
            {
                // When labels are updated in place, only server rows whose LabelID equals their
                // TLabelID count. With no such row there is nothing to change, and false is
                // returned.
                var q2 = rtallQty.Where(a => a.Value<string>("LabelID") == (a.Value<string>("TLabelID")));
                if(q2.Count() == 0){
                    SetMsg("未找到需要更改的标签", true);
                    return false;
                }
                qtyC = q2.Sum(a => a.Value<decimal>("Qty"));
            }
            else
                qtyC = rtallQty.Sum(a => a.Value<decimal>("Qty"));

            // On a mismatch the message shows the server total, so the user can see how far off
            // the regrouped quantities are.
            if (qtyT != qtyC)
            {
                SetMsg(string.Format("数量不匹配{0}", qtyC), true);
                return false;
            }
            return true;
        }
        //打印标签
        public async Task<bool> SetPrintLabel(string printerName, JToken[] dt, bool isprint, int printQty, PrintType ptType, string ReportID)
        {
            // All statements collect in one text and go to the server in a single call, with the
            // procedure last, so it sees the rows written before it.
            string sql = "";
            try
            {
                // Setting "C" with in-place updates sets the new quantity on each existing label
                // and the document's print total. Every other case replaces the document's print
                // detail rows with one row per entry of qtydrs.
                if ("C".Equals(strSetting) && isCSUpdLabel)
                {
                    //变更标签数量
                    foreach (var a in qtydrs)
                    {
                        // SqlText doubles each single quote in a value, so it stays inside its
                        // quoted literal.
                        sql += string.Format("Update WMS_TranLabel Set Qty = '{0}' where Number ='{1}' and FuncType ='{2}' and LabelID = '{3}';", a.I1, SqlText(tranModel.Number), SqlText(tranModel.FuncType), SqlText(a.S1));
                    }

                    sql += string.Format("Update WMS_PrintDetail set Qty = '{2}' where Number = '{0}' and FuncType = '{1}';", SqlText(tranModel.Number), SqlText(tranModel.FuncType), tranModel.Qty);
                }
                else
                {
                    //先更新为删除
                    sql = string.Format("delete WMS_PrintDetail where Number = '{0}' and FuncType = '{1}';", SqlText(tranModel.Number), SqlText(tranModel.FuncType));

                    //更新数据
                    foreach (var a in qtydrs)
                    {
                        sql += string.Format("insert into WMS_PrintDetail(Number,FuncType,LabelID,Qty,IsEnable,IsDelete,CreateDate,CreateUser) values('{0}','{1}','{2}','{3}',1,0,getdate(),'{4}');", SqlText(tranModel.Number), SqlText(tranModel.FuncType), SqlText(a.S1), a.I1, SqlText(AppData.session.CurrentUser.UserID));
                    }
                }
                // isCSUpdLabel is passed as the text of the bool, "True" or "False".
                sql += string.Format("exec [dbo].[SP_WMS_LabelSubmitSplitMerge] '{0}','{1}','{2}','{3}'", SqlText(tranModel.Number), SqlText(tranModel.FuncType), SqlText(AppData.session.CurrentUser.UserID), isCSUpdLabel);

                var dsresult = await AppData.session.GetData(sql);
                // Three tables mean the procedure succeeded, and Table2 holds what the labels are
                // printed from. A single table carries a message row instead.
                if (dsresult != null && dsresult.Count == 3
                    && dsresult.ContainsKey("Table2"))
                {
                    if (dsresult["Table2"].ToArray().Length > 0)
                    {
                        bool r1;
                        // The loop ends when a print succeeds or when the user answers "不了" (no),
                        // the dialog's first button, which returns true. "重打印" (print again)
                        // repeats the print.
                        while (true)
                        {
                            //打印标签
                            r1 = await Task.Run<bool>(async () =>
                              {
                                  try
                                  {
                                      // Selects the label rows of this document's print details
                                      // that have no WMS_TranLabel row. It is passed with Table2
                                      // and the caller's rows to build the print text.
                                      var tblDetail = "select * from VW_WMS_Label where LabelID in (select pd.LabelID from WMS_PrintDetail pd left join WMS_TranLabel tl on pd.LabelID = tl.LabelID where pd.Number = '" + SqlText(tranModel.Number) + "' and pd.FuncType =  '" + SqlText(tranModel.FuncType) + "' and tl.LabelID is null)";
                                      var labelStr = PrintCommon.GetPrintLabel(ptType, dsresult["Table2"].ToArray(), tblDetail, dt, printQty, ReportID);
                                      if (isDebug)
                                      {
                                          SetMsg(labelStr, false);
                                      }
                                      // The build and the send run on a worker task. Any exception
                                      // there counts as a failed print, which leads to the reprint
                                      // question.
                                      return await FileHelper.Instance.BLESendText(labelStr, printerName);
                                  }
                                  catch (Exception)
                                  {
                                      return false;
                                  }
                              });
                            if (r1)
                            {
                                break;
                            }
                            else
                            {
                                if (await DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                                {
                                    break;
                                }
                            }
                        }

                        #region 释放临时表
                        // After printing, the document is closed on the page: number, remark, box
                        // and quantity are cleared and the label entry is reopened.
                        this.tranModel.Remark = "";
                        this.tranModel.Number = "";
                        this.tranModel.TLabel = "";
                        this.tranModel.QtyBox = 0;
                        this.tranModel.QtyIsEnabled = false;
                        this.tranModel.SubmitIsVisiabled = false;
                        this.tranModel.LabelIDIsEnabled = true;
                        this.tranModel.Qty = 0;
                        qtydrs.Clear();
                        // For in-place updates the page goes back to waiting for a target label.
                        // That entry is enabled only with setting "C", and the label entry takes
                        // the opposite state.
                        if (this.isCSUpdLabel)
                        {
                            this.isCSLabel = true;
                            this.CLQty = 0;
                            this.tranModel.TLabelIsEnabled = "C".Equals(strSetting);
                            this.tranModel.LabelIDIsEnabled = !this.tranModel.TLabelIsEnabled;
                        }
                        qtydrs.Clear();
                        SetBox();
                        if (!this.isDebug)
                            SetMsg("提交成功完成，可继续操作！", false);
                        await AppData.CloseWaitForm();
                        // Returns the last print result, which is false when the user stopped
                        // after a failed print even though the document was already submitted.
                        return r1;
                        #endregion
                    }
                    else
                    {
                        SetMsg("返回结果错误！无条码信息返回！", true);
                    }
                }
                else if (dsresult != null && dsresult.Count == 1)
                {
                    // A single table is the procedure's message row, turned into text by
                    // SetDataMsg and shown as an error.
                    var tblDetail = await SetDataMsg(dsresult);
                    SetMsg(tblDetail, true);
                }
                else
                {
                    SetMsg("返回结果错误！", true);
                }
                await AppData.CloseWaitForm();
            }
            catch
            {
                // Any failure closes the wait form and returns false without a message.
                await AppData.CloseWaitForm();
            }
            return false;
        }

        /// <summary>
        /// Doubles single quotes, so a value such as O'Neil becomes O''Neil inside the SQL literals
        /// built in this file.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
