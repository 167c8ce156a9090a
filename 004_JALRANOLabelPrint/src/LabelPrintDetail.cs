/*
 * Holds the fields of the custom label print form. Each field raises a change notification through
 * SetProperty, so a view bound to it updates when LabelPrintViewModel.GetPartCode fills in the
 * part, pack size, counts and lot. Nothing is checked here: empty strings and zero quantities are
 * left to the caller.
 */
using JALRANO.Core;
using System;

namespace JALRANO.LabelPrint
{
    /// <summary>
    /// The form of FrmCustomLabelPrint and FrmCustomLabelPrint_PD: where, what and how many labels to create.
    /// </summary>
    public class LabelPrintDetail : BaseViewModel<LabelPrintDetail>
    {
        private string _Number;
        /// <summary>
        /// 单号
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { SetProperty(ref _Number, value); }
        }
        /// <summary>
        /// GetPartCode sends this as the site for the part lookup. A null value is sent as an empty
        /// string.
        /// </summary>
        private string _Site_ID;
        public string Site_ID
        {
            get { return _Site_ID; }
            set { SetProperty(ref _Site_ID, value); }
        }
        private string _Site_Code;
        /// <summary>
        /// 地点
        /// </summary>
        public string Site_Code
        {
            get { return _Site_Code; }
            set { SetProperty(ref _Site_Code, value); }
        }
        private string _LocCode;
        /// <summary>
        /// 储位
        /// </summary>
        public string LocCode
        {
            get { return _LocCode; }
            set { SetProperty(ref _LocCode, value); }
        }
        private string _Part_Code;
        /// <summary>
        /// 物料
        /// </summary>
        public string Part_Code
        {
            get { return _Part_Code; }
            set { SetProperty(ref _Part_Code, value); }
        }
        private string _Supplier_Code;
        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier_Code
        {
            get { return _Supplier_Code; }
            set { SetProperty(ref _Supplier_Code, value); }
        }
        private string _Supplier_Name;
        public string Supplier_Name
        {
            get { return _Supplier_Name; }
            set { SetProperty(ref _Supplier_Name, value); }
        }
        /// <summary>
        /// GetPartCode fills this from the part's SNP, and uses 0 when the server gives none.
        /// </summary>
        private decimal _SNP;
        /// <summary>
        /// 标准包装量
        /// </summary>
        public decimal SNP
        {
            get { return _SNP; }
            set { SetProperty(ref _SNP, value); }
        }
        /// <summary>
        /// GetPartCode sets this to SNP and sets BoxQty to 1. A part with SNP 50 therefore starts
        /// at 50 on one label.
        /// </summary>
        private decimal _PrintQty;
        /// <summary>
        /// 打印数
        /// </summary>
        public decimal PrintQty
        {
            get { return _PrintQty; }
            set { SetProperty(ref _PrintQty, value); }
        }
        private decimal _BoxQty;
        /// <summary>
        /// 标签数
        /// </summary>
        public decimal BoxQty
        {
            get { return _BoxQty; }
            set { SetProperty(ref _BoxQty, value); }
        }
        /// <summary>
        /// Replaced by the lot that FN_GetMaxLot returns when a part is picked, or by an empty
        /// string when there is none.
        /// </summary>
        private string _Lot;
        /// <summary>
        /// 批次序号
        /// </summary>
        public string Lot
        {
            get { return _Lot; }
            set { SetProperty(ref _Lot, value); }
        }
        private string _Ref;
        /// <summary>
        /// 参考号
        /// </summary>
        public string Ref
        {
            get { return _Ref; }
            set { SetProperty(ref _Ref, value); }
        }
        /// <summary>
        /// A DateTime, so it stays DateTime.MinValue until something sets it.
        /// </summary>
        private DateTime _EffDate;
        public DateTime EffDate
        {
            get { return _EffDate; }
            set { SetProperty(ref _EffDate, value); }
        }
        /// <summary>
        /// LabelPrintViewModel has its own ScanMsg, and GetPartCode writes that one, not this one.
        /// </summary>
        private string _ScanMsg;
        public string ScanMsg
        {
            get { return _ScanMsg; }
            set { SetProperty(ref _ScanMsg, value); }
        }
    }
}
