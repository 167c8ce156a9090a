/*
 * Holds one order line in a label-print list and keeps its print flags in step with its quantities
 * and status codes. Setting AlreadyPrintQty or Qty reruns SetPrint. Setting CompleteStatus reruns
 * SetStatus, and setting LineStatus reruns SetLineStatus. All three methods write the shared
 * IsPrint flag, so whichever runs last decides it. The two status methods also pick a display
 * color by key from the running application's resource dictionary. ParentCollection lets a row
 * keep a reference to the list it was added to.
 */
using JALRANO.Core;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
namespace JALRANO.LabelPrint
{
    /// <summary>
    /// Each property stores its value through SetProperty from the base view model. Only the
    /// setters of AlreadyPrintQty, Qty, CompleteStatus and LineStatus do further work.
    /// </summary>
    public class OrderMasterDetail : BaseViewModel<OrderMasterDetail>
    {
        /// <summary>
        /// All fields start at their defaults: strings are null, decimals and Line are 0, DateTime
        /// fields are DateTime.MinValue, and the flags are false.
        /// </summary>
        public OrderMasterDetail() { }
        private string _ID;
        /// <summary>
        /// 表头ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set
            {
                SetProperty(ref _ID, value);
            }
        }
        private string _OrderHeader_ID;
        /// <summary>
        /// 表头ID
        /// </summary>
        public string OrderHeader_ID
        {
            get { return _OrderHeader_ID; }
            set
            {
                SetProperty(ref _OrderHeader_ID, value);
            }
        }
        private string _OrderType_Code;
        /// <summary>
        /// 订单类型编码
        /// </summary>
        public string OrderType_Code
        {
            get { return _OrderType_Code; }
            set
            {
                SetProperty(ref _OrderType_Code, value);
            }
        }
        private string _Number;
        /// <summary>
        /// 订单号
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set
            {
                SetProperty(ref _Number, value);
            }
        }

        private string _Site_ID;
        /// <summary>
        /// 工厂ID
        /// </summary>
        public string Site_ID
        {
            get { return _Site_ID; }
            set
            {
                SetProperty(ref _Site_ID, value);
            }
        }

        private string _Site_Code;
        /// <summary>
        /// 工厂
        /// </summary>
        public string Site_Code
        {
            get { return _Site_Code; }
            set
            {
                SetProperty(ref _Site_Code, value);
            }
        }
        private string _Site_Name;
        /// <summary>
        /// 工厂名
        /// </summary>
        public string Site_Name
        {
            get { return _Site_Name; }
            set
            {
                SetProperty(ref _Site_Name, value);
            }
        }

        private DateTime _DueDate;
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime DueDate
        {
            get { return _DueDate; }
            set
            {
                SetProperty(ref _DueDate, value);
            }
        }

        private int _Line;
        /// <summary>
        /// 行号
        /// </summary>
        public int Line
        {
            get { return _Line; }
            set
            {
                SetProperty(ref _Line, value);
            }
        }

        private string _Part_ID;
        /// <summary>
        /// 物料ID
        /// </summary>
        public string Part_ID
        {
            get { return _Part_ID; }
            set
            {
                SetProperty(ref _Part_ID, value);
            }
        }
        private string _Part_Code;
        /// <summary>
        /// 物料代码
        /// </summary>
        public string Part_Code
        {
            get { return _Part_Code; }
            set
            {
                SetProperty(ref _Part_Code, value);
            }
        }
        private string _Part_Name;
        /// <summary>
        /// 物料描述
        /// </summary>
        public string Part_Name
        {
            get { return _Part_Name; }
            set
            {
                SetProperty(ref _Part_Name, value);
            }
        }

        private string _LocCode;
        /// <summary>
        /// 库位
        /// </summary>
        public string LocCode
        {
            get { return _LocCode; }
            set
            {
                SetProperty(ref _LocCode, value);
            }
        }
        private string _LocName;
        /// <summary>
        /// 库位名称
        /// </summary>
        public string LocName
        {
            get { return _LocName; }
            set
            {
                SetProperty(ref _LocName, value);
            }
        }
        private string _Ref;
        /// <summary>
        /// 批次
        /// </summary>
        public string Ref
        {
            get { return _Ref; }
            set
            {
                SetProperty(ref _Ref, value);
            }
        }
        private string _Lot;
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot
        {
            get { return _Lot; }
            set
            {
                SetProperty(ref _Lot, value);
            }
        }
        private decimal _SNP;
        /// <summary>
        /// 单位转换分子（不需输入）
        /// </summary>
        public decimal SNP
        {
            get { return _SNP; }
            set
            {
                SetProperty(ref _SNP, value);
            }
        }
        /// <summary>
        /// The printed count is one half of the remaining quantity that SetPrint tests. Remaining
        /// quantity is Qty minus this value.
        /// </summary>
        private decimal _AlreadyPrintQty;
        /// <summary>
        /// 已打印数量
        /// </summary>
        public decimal AlreadyPrintQty
        {
            get { return _AlreadyPrintQty; }
            set
            {
                SetProperty(ref _AlreadyPrintQty, value);
                // Any change to the printed count recomputes IsEditQty and IsPrint from the new
                // remaining quantity.
                SetPrint();
            }
        }

        #region 当前打印数量   
        /// <summary>
        /// This is a plain stored value. Changing it does not rerun SetPrint, so it has no effect
        /// on IsEditQty or IsPrint.
        /// </summary>
        private decimal _CurrPrintQty;
        /// <summary>
        /// 当前打印数量
        /// </summary>
        public decimal CurrPrintQty
        {
            get { return _CurrPrintQty; }
            set
            {
                SetProperty(ref _CurrPrintQty, value);
            }
        }

      

        #endregion

        #region 打印数量
        /// <summary>
        /// Like CurrPrintQty, this is only stored. The list view models give it the same value as
        /// CurrPrintQty when they build a row.
        /// </summary>
        private decimal _PrintQty;
        /// <summary>
        /// 打印数量
        /// </summary>
        public decimal PrintQty
        {
            get { return _PrintQty; }
            set
            {
                SetProperty(ref _PrintQty, value);
            }
        }
        #endregion
        #region 打印时间
        private DateTime _PrintDate;
        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime PrintDate
        {
            get { return _PrintDate; }
            set
            {
                SetProperty(ref _PrintDate, value);
            }
        }
            #endregion

        #region 订单数量
        /// <summary>
        /// The ordered quantity is the other half of the remaining-quantity test in SetPrint.
        /// </summary>
        private decimal _Qty;
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal Qty
        {
            get { return _Qty; }
            set
            {
                SetProperty(ref _Qty, value);
                // The list view models set AlreadyPrintQty before Qty. SetPrint first runs with
                // Qty still 0: for example 0 - 40 leaves the flags false. It runs again here with
                // the real Qty: 100 - 40 = 60 turns them true. Only the last run counts.
                SetPrint();
            }
        }
        #endregion
        #region 职工标签数    
        /// <summary>
        /// SetLineStatus reads this value for status "2". Its own setter recomputes nothing.
        /// </summary>
        private decimal _CurrLabelQty;
        /// <summary>
        /// 职工标签数
        /// </summary>
        public decimal CurrLabelQty
        {
            get { return _CurrLabelQty; }
            set
            {
                SetProperty(ref _CurrLabelQty, value);
            }
        }
        /// <summary>
        /// Both IsEditQty and IsPrint become true only when Qty minus AlreadyPrintQty is above
        /// zero. For example, Qty 100 with AlreadyPrintQty 60 leaves 40, so both are true. Qty 100
        /// with 100 leaves 0, and with 120 leaves -20, so both are false.
        /// </summary>
        private void SetPrint()
        {
            IsPrint = true;
            if ((Qty - AlreadyPrintQty) > 0)
            {
                this.IsEditQty = true;
                this.IsPrint = true;
            }
            else
            {
                this.IsEditQty = false;
                this.IsPrint = false;
            }
        }

        #endregion

        #region 保质期当前日期
        private DateTime _FiFoDate;
        /// <summary>
        /// 保质期当前日期
        /// </summary>
        public DateTime FiFoDate
        {
            get { return _FiFoDate; }
            set
            {
                SetProperty(ref _FiFoDate, value);
            }
        }
        #endregion
        #region  订单完成状态
        /// <summary>
        /// SetStatus switches on this backing field directly, so it sees the value just stored by
        /// the setter.
        /// </summary>
        private string completestatus;
        /// <summary>
        ///  订单完成状态
        /// </summary>
        public string CompleteStatus
        {
            get { return completestatus; }
            set
            {
                SetProperty(ref completestatus, value);
                // The color and print flag are recomputed after every assignment, and this
                // overwrites whatever IsPrint SetPrint or SetLineStatus left.
                SetStatus();
            }
        }

        private Color completestatuscolor;
        /// <summary>
        ///  订单完成状态颜色
        /// </summary>
        public Color CompleteStatusColor
        {
            get { return completestatuscolor; }
            set
            {
                SetProperty(ref completestatuscolor, value);
            }
        }
        #endregion
        #region  是否编辑数量
        /// <summary>
        /// Only SetPrint writes this flag in this class. It is true exactly when the remaining
        /// quantity is positive.
        /// </summary>
        private bool _IsEditQty;
        /// <summary>
        /// 是否可编辑打印数量
        /// </summary>
        public bool IsEditQty
        {
            get { return _IsEditQty; }
            set
            {
                SetProperty(ref _IsEditQty, value);
            }
        }
        #endregion
        #region  是否只读打印数量
        private bool _IsReadQty;
        /// <summary>
        /// 可打印数量为0
        /// </summary>
        public bool IsReadQty
        {
            get { return _IsReadQty; }
            set
            {
                SetProperty(ref _IsReadQty, value);
            }
        }

        /// <summary>
        /// SetPrint, SetStatus and SetLineStatus all write this flag, and none of them reads it
        /// first. The most recent of those calls alone decides its value.
        /// </summary>
        private bool _IsPrint;
        /// <summary>
        /// 是否打印-默认false
        /// </summary>
        public bool IsPrint
        {
            get { return _IsPrint; }
            set
            {
                SetProperty(ref _IsPrint, value);

            }
        }
        /// <summary>
        /// The list view models assign the list that holds this row just before adding the row to
        /// it.
        /// </summary>
        ObservableCollection<OrderMasterDetail> parentcollection;
        public ObservableCollection<OrderMasterDetail> ParentCollection
        {
            get { return parentcollection; }
            set
            {
                SetProperty(ref parentcollection, value);
            }
        }
        #endregion
        #region  订单行状态
        private string linestatus;
        /// <summary>
        ///  订单行状态
        /// </summary>
        public string LineStatus 
        {
            get { return linestatus; }
            set
            {
                SetProperty(ref linestatus, value);
                // The line color and print flag are recomputed after every assignment.
                // CurrLabelQty must already hold its value at this point for status "2" to judge
                // it.
                SetLineStatus();
            }
        }

        private Color linestatuscolor;
        /// <summary>
        ///  订单行状态颜色
        /// </summary>
        public Color LineStatusColor
        {
            get { return linestatuscolor; }
            set
            {
                SetProperty(ref linestatuscolor, value);
            }
        }
        #endregion
        /// <summary>
        /// Maps the completion status text to a color key and a print flag. Only the unfinished
        /// status text enables printing. The finished status, the over-finished status, null and
        /// any other text all disable it. Each color is fetched from Application.Current.Resources
        /// by key and cast, so each entry must be a Color.
        /// </summary>
        public void SetStatus()
        {
            // A failing lookup or cast is caught and discarded. For example, a missing key makes
            // the indexer throw. The IsPrint assignment after it in that case is then skipped, so
            // the flag keeps its earlier value.
            try
            {
                switch (completestatus)
                {
                    case "未完成":
                        this.CompleteStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["WarningColor"];
                        this.IsPrint = true;

                        break;
                    case "已完成":
                        this.CompleteStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["SucessColor"];
                        this.IsPrint = false;

                        break;
                    case "超额完成":
                        this.CompleteStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;

                        break;

                    // Null and any status text not matched above land here with the message color.
                    default:
                        this.CompleteStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;


                        break;
                }
            }
            catch { }
        }
        /// <summary>
        /// Maps a line status code held as text ("0" to "5") to a color and a print flag. Only "2"
        /// can enable printing. "0" uses the message color, "1" the warning color, and "3", "4" and
        /// "5" share the error color. Any other value, including null, falls to the default.
        /// </summary>
        public void SetLineStatus()
        {
            // As in SetStatus, an exception from the resource lookup or cast is swallowed, and
            // IsPrint then keeps its previous value.
            try
            {
                switch (linestatus)
                {
                    case "0":
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;
                        break;
                    case "1":
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["WarningColor"];
                        this.IsPrint = false;
                        break;
                    case "2":

                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["SucessColor"];
                        // CurrLabelQty is read at this moment only: 3 labels give true and 0 give
                        // false. A later change to CurrLabelQty leaves IsPrint alone until
                        // LineStatus is assigned again.
                        if (this.CurrLabelQty > 0)
                        {
                            this.IsPrint = true;
                        }
                        else
                        {
                            this.IsPrint = false;
                        }


                        break;
                    case "3":
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;
                    case "4":
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;
                    case "5":
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;

                        break;
                    default:
                        this.LineStatusColor = (Color)Xamarin.Forms.Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;

                        break;
                }
            }
            catch { }
        }

    }
}
