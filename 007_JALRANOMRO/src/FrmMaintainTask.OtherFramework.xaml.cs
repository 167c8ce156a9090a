/*
 * A Xamarin.Forms page that looks up a maintenance task from a scanned value. The constructor runs
 * a fixed start-up sequence that, among other steps, gets the network helper and wires the OK
 * button. Each time the page appears, the input is cleared and focused and any held task is
 * dropped; when it disappears, the input is cleared and unfocused. Pressing OK builds a query
 * string from the scan according to the rule-type label, asks the server for the task, and on
 * success deserializes the JSON reply and opens MaintainTaskView with it. Exceptions in start-up
 * and in the appear and disappear handlers are logged through Frm_Main.Event_Log rather than
 * rethrown.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.Controls;
using JALRANO.Helper;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmMaintainTask : ContentPage
    {
        private NetHelper m_NetHelper = null;              // 网络处理对象
        private Frm_Main m_FrmMain;
        private XamlHelper m_XamlHelper;                // Xaml处理对象
        private ImageButton BtnBack;
        #region 参数

        RuleValueType RuleValueType;
        private MaintainTaskInfo maintainTaskInfo;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造
        /// </summary>
        public FrmMaintainTask(Frm_Main i_FrmMain)
        {
            // Stored first because every catch block in this page logs through it.
            this.m_FrmMain = i_FrmMain;
            InitializeComponent();
            // 初始化
            this._Init();
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        private void _Init()
        {
            // A throwing step skips all later ones; for example, if _InitEvent fails, the OK
            // button is never wired and languages are not loaded, and the error is only logged.
            try
            {
                this._InitInternal();                       // 内部初始化
                this._InitComponent();                      // 构造容器
                this._InitData();                           // 加载数据
                this._InitEvent();                          // 初始化绑定事件

                this._LoadLanguage();                       // 加载多语言
            }
            catch (Exception e)
            {
                this.m_FrmMain.Event_Log(e);
            }
        }

        /// <summary>
        /// 内部初始化
        /// </summary>
        private void _InitInternal()
        {

            this.m_NetHelper = NetHelper.Instance;
        }

        /// <summary>
        /// 初始化工具控件,加载数据
        /// </summary>
        private void _InitComponent()
        {
            this.m_XamlHelper = new XamlHelper();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void _InitData()
        {
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void _InitEvent()
        {
            // This is the only event the page wires.
            this.btnok.Clicked += this.Btn_Click_ok;
        }

        /// <summary>
        /// 加载多语言
        /// </summary>
        private void _LoadLanguage()
        {

        }
        #endregion

        #region 窗口创建/销毁实现

        /// <summary>
        /// 当对象显示在窗口上时处理方法
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // 初始化输入
                this._StartTaskTimer();

            }
            catch (Exception e)
            {
                this.m_FrmMain.Event_Log(e);
            }
        }

        /// <summary>
        /// 当对象从窗口中移除时处理方法
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();

                // 清理输入
                this._DisposeTaskTimer();
            }
            catch (Exception e)
            {
                this.m_FrmMain.Event_Log(e);
            }
        }

        #endregion

        #region 基础功能

        /// <summary>
        /// 初始化输入
        /// </summary>
        private void _StartTaskTimer()
        {
            // 清空输入内容
            this.txtInput.Text = "";
            // 设置输入控件获取到输入焦点
            this.txtInput.Focus();

            // Drops any task from an earlier visit; only a successful getMaintainTask sets it
            // again.
            this.maintainTaskInfo = null;
        }
        /// <summary>
        /// 清理输入
        /// </summary>
        private void _DisposeTaskTimer()
        {
            // 清空输入内容
            this.txtInput.Text = "";
            // 清除输入焦点
            this.txtInput.Unfocus();
        }
        /// <summary>
        /// 点击事件按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_Click_ok(object sender, EventArgs e)
        {
            // A null Text is treated as empty, and surrounding whitespace is removed.
            string content=(txtScanText.Text ?? "").Trim();
            // The branch depends on the exact label text; for a label that matches none of the
            // four values, no request is sent and only the refocus below runs.
            if (lblRuleType.Text=="SN")
            {
                getMaintainTask(content);
            }
            else if (lblRuleType.Text=="工序")
            {

            }
            else if (lblRuleType.Text=="物料")
            {
                // The input box value is prefixed with an underscore; for example, input "M01" and
                // scan " 123 " give "M01_123".
                content = (txtInput.Text ?? "").Trim()+"_"+content;
                getMaintainTask(content);
            }
            else if (lblRuleType.Text == "条码")
            {
                getMaintainTask(content);
            }
            // This runs after every branch, including failed lookups, and selects the whole scan
            // text so the next scan can overwrite it.
            txtScanText.Focus();
            txtScanText.SelectionLength = (txtScanText.Text ?? "").Length; //全选文本
        }
        

        public void getMaintainTask(string content)
        {
            //扫描SN
            Exception exec = null;
            // Failures are reported through exec rather than thrown; the reply is turned into a
            // string for JSON parsing below.
            string MaintainTaskMsg = this.m_NetHelper.m_NetServUrl.m_LogonServUrl.GetMaintainTask(false, out exec, 
                Equipment,EquipmentRuleIDValue,RuleValueType,content).ToString();
            // On error the page stays open and maintainTaskInfo keeps its previous value.
            if (exec != null)
            {
                 this.m_FrmMain.Event_Log("获取保养单报错：" + exec);
                _ = UserDialogs.Instance.AlertAsync("获取保养单报错：" + exec, MUITip.isRetryTitle, "OK");
                txtScanText.Focus();
                txtScanText.SelectionLength = (txtScanText.Text ?? "").Length; //全选文本
                return;
            }
            else
            {
                // The task goes into the shared App.PassParams.PassObject before
                // MaintainTaskView.Instance is pushed, so it is already stored when the push
                // happens.
                this.maintainTaskInfo=Newtonsoft.Json.JsonConvert.DeserializeObject<MaintainTaskInfo>(MaintainTaskMsg);
                App.PassParams.PassObject = this.maintainTaskInfo;
                App.FuncPagePush.Invoke(MaintainTaskView.Instance);
                DisplayAlert("voice_String", "823日MQ001-001", "OK");
            }
        }

        
        #endregion

    }
}
