/*
 * Holds one packing label row as bindable values: the scanned PID, the order and part it belongs
 * to, and the planned, packed and unpacked quantities. PIDPrintViewModel keeps one instance as the
 * current box, which scans fill, and builds one instance per row for its list. Each setter passes
 * the new value to the inherited SetProperty. Only CurrQty does more: it keeps the value it
 * replaces, so that a declined quantity change can be put back.
 */
using JALRANO.Core;

namespace JALRANO.LabelScan
{
    public class PIDLabel : BaseViewModel<PIDLabel>
    {
        private string pid;
        public string PID
        {
            set
            {
                SetProperty(ref pid, value);
            }
            get { return pid; }
        }

        private decimal currqty;
        /// <summary>
        /// 箱包装数量
        /// </summary>
        public decimal CurrQty
        {
            set
            {
                // Records the old value before the new one is stored. Example: CurrQty is 10 and
                // is set to 6, so CurrQtyPriv becomes 10. UpdateQty's cancel path then assigns 10
                // back through this setter, which leaves CurrQtyPriv at 6. Assigning the same
                // value makes the two equal.
                this.CurrQtyPriv = this.currqty;
                SetProperty(ref currqty, value);
            }
            get { return currqty; }
        }

        /// <summary>
        /// Plain auto-property with no SetProperty call. The CurrQty setter writes it, and it is
        /// read when a quantity change is declined.
        /// </summary>
        public decimal CurrQtyPriv { set; get; }

        private bool iseditqty;
        public bool IsEditQty
        {
            set
            {
                SetProperty(ref iseditqty, value);
            }
            get { return iseditqty; }
        }

        private bool iseditpid;
        public bool IsEditPID
        {
            set
            {
                SetProperty(ref iseditpid, value);
            }
            get { return iseditpid; }
        }

        private string number;
        public string Number
        {
            set
            {
                SetProperty(ref number, value);
            }
            get { return number; }
        }

        private string executiveordernumber;
        public string ExecutiveOrderNumber
        {
            set
            {
                SetProperty(ref executiveordernumber, value);
            }
            get { return executiveordernumber; }
        }

        private string partcode;
        public string PartCode
        {
            set
            {
                SetProperty(ref partcode, value);
            }
            get { return partcode; }
        }

        string _partName;
        public string PartName
        {
            set
            {
                SetProperty(ref _partName, value);
            }
            get { return _partName; }
        }

        string _partSpec;
        public string PartSpec
        {
            set
            {
                SetProperty(ref _partSpec, value);
            }
            get { return _partSpec; }
        }

        private decimal numberqty;
        /// <summary>
        /// 打印数量
        /// </summary>
        public decimal Qty
        {
            // Filled from the Qty column. Here and for the list rows, quantities are read as int
            // with 0 as the fallback and stored in decimal properties.
            set
            {
                SetProperty(ref numberqty, value);
            }
            get { return numberqty; }
        }

        private decimal completeqty;
        /// <summary>
        /// 已包装数量
        /// </summary>
        public decimal PackQty
        {
            set
            {
                SetProperty(ref completeqty, value);
            }
            get { return completeqty; }
        }

        private decimal notqty;
        /// <summary>
        /// 未包装数量
        /// </summary>
        public decimal UnPackQty
        {
            set
            {
                SetProperty(ref notqty, value);
            }
            get { return notqty; }
        }

    }
}
