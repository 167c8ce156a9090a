/*
 * Describes one PID label row, and in the print view model it also describes the current box being
 * worked on: its PID, box number, site, part, quantities and the label to print. Every property
 * except CurrQtyPriv stores into its backing field through the base class's SetProperty. CurrQty
 * is the only setter that does extra work. It saves the value it replaces in CurrQtyPriv, so a
 * caller can undo an edit the user then cancels.
 */
using JALRANO.Core;
using System;
using Xamarin.Forms;

namespace JALRANO.LabelPrint
{
    public class PIDLabel : BaseViewModel<PIDLabel>
    {
        public PIDLabel() : base() { }
      
        private string _PID;
        public string PID
        {
            get { return _PID; }
            set { SetProperty(ref _PID, value); }
        }

        private decimal currqty;
        public decimal CurrQty
        {
            get { return currqty; }
            // Copies the old value into CurrQtyPriv before storing the new one, so setting 5 and
            // then 8 leaves CurrQty 8 and CurrQtyPriv 5. Every assignment does this, even one of
            // the same value: setting 8 again makes CurrQtyPriv 8. So the saved value is always
            // the one from before the latest write, not from before the latest user edit.
            set { CurrQtyPriv = currqty; SetProperty(ref currqty, value); }
        }

        /// <summary>
        /// Plain auto-property that does not go through SetProperty. The print view model writes it
        /// back into CurrQty when the user declines a quantity change.
        /// </summary>
        public decimal CurrQtyPriv { get; set; }

        private bool iseditqty;
        public bool IsEditQty
        {
            get { return iseditqty; }
            set { SetProperty(ref iseditqty, value); }
        }

        /// <summary>
        /// Starts as true, while the other flags start false.
        /// </summary>
        private bool isshowreq = true;
        public bool IsShowReq
        {
            get { return isshowreq; }
            set { SetProperty(ref isshowreq, value); }
        }

        private bool iseditpid;
        public bool IsEditPID
        {
            get { return iseditpid; }
            set { SetProperty(ref iseditpid, value); }
        }

        private string _Number;
        /// <summary>
        /// 箱单号
        /// </summary>
        public string Number
        {
            get { return _Number; }
            set { SetProperty(ref _Number, value); }
        }

        private string _Site_ID;
        public string Site_ID
        {
            get { return _Site_ID; }
            set { SetProperty(ref _Site_ID, value); }
        }
        private string _Site_Code;
        public string Site_Code
        {
            get { return _Site_Code; }
            set { SetProperty(ref _Site_Code, value); }
        }
        private string _Site_Name;
        public string Site_Name
        {
            get { return _Site_Name; }
            set { SetProperty(ref _Site_Name, value); }
        }

        private string _Part_ID;
        public string Part_ID
        {
            get { return _Part_ID; }
            set { SetProperty(ref _Part_ID, value); }
        }
        private string _Part_Code;
        public string Part_Code
        {
            get { return _Part_Code; }
            set { SetProperty(ref _Part_Code, value); }
        }
        private string _Part_Name;
        public string Part_Name
        {
            get { return _Part_Name; }
            set { SetProperty(ref _Part_Name, value); }
        }

        private decimal numberqty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return numberqty; }
            set { SetProperty(ref numberqty, value); }
        }

        private decimal completeqty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal PackQty
        {
            get { return completeqty; }
            set { SetProperty(ref completeqty, value); }
        }

        private decimal notqty;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal UnPackQty
        {
            get { return notqty; }
            set { SetProperty(ref notqty, value); }
        }

        private decimal noprintQty;
        public decimal NoPrintQty
        {
            get { return noprintQty; }
            set { SetProperty(ref noprintQty, value); }
        }

        #region "需要打印的Label"
        /// <summary>
        /// These properties describe the label to print. Of them, the view model reads only
        /// OrderDetail_ID, as the filter for the PID list and as an argument to the scan procedure.
        /// </summary>
        private string _Label_ID;
        public string Label_ID
        {
            get { return _Label_ID; }
            set { SetProperty(ref _Label_ID, value); }
        }
        private string _Label_Code;
        public string Label_Code
        {
            get { return _Label_Code; }
            set { SetProperty(ref _Label_Code, value); }
        }
        private decimal _Label_Qty;
        public decimal Label_Qty
        {
            get { return _Label_Qty; }
            set { SetProperty(ref _Label_Qty, value); }
        }
       
        private string _Type;
        public string Type
        {
            get { return _Type; }
            set { SetProperty(ref _Type, value); }
        }
        private string _OrderDetail_ID;
        public string OrderDetail_ID
        {
            get { return _OrderDetail_ID; }
            set { SetProperty(ref _OrderDetail_ID, value); }
        }
        
        #endregion
    }
}
