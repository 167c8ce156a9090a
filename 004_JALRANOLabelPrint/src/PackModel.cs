/*
 * Holds bindable state for off-line packing. One instance stands for the box label being worked on
 * and carries its order, part and quantity figures plus flags that enable the scan inputs. Other
 * instances serve as rows in the list of scanned PIDs, where only PID, Number, PartCode and
 * PartName are filled. Every property stores into its backing field through SetProperty so bound
 * views are notified. The view models fill it from stored procedure results and reset it field by
 * field.
 */
namespace JALRANO.LabelPrint
{
    using System;
    using System.Collections.ObjectModel;
    using JALRANO.Core;

    public class PackModel : BaseViewModel<PackModel>
    {
        public PackModel()
        {
        }
        private ObservableCollection<PackModel> parentcollection;

        public ObservableCollection<PackModel> ParentCollection
        {
            get => parentcollection;
            set => SetProperty(ref parentcollection, value);
        }

        private string pid;

        /// <summary>
        /// Scanned PID text; the view models empty it after every scan attempt.
        /// </summary>
        public string PID
        {
            get => pid;
            set => SetProperty(ref pid, value);
        }

        private string id;

        /// <summary>
        /// Order detail ID taken from the label lookup. An empty value means no work order is
        /// chosen yet. It is the key for the close and delete statements in PackViewModel.
        /// </summary>
        public string ID
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        private decimal snp;

        /// <summary>
        /// Target count per box, read from the Qty column of the label lookup. Closing the label
        /// requires CurrQty to equal it.
        /// </summary>
        public decimal SNP
        {
            get => snp;
            set => SetProperty(ref snp, value);
        }

        private bool iseditpid;

        /// <summary>
        /// The view models set this false and then true so a change to true is always raised,
        /// reopening PID entry.
        /// </summary>
        public bool IsEditPID
        {
            get => iseditpid;
            set => SetProperty(ref iseditpid, value);
        }

        private decimal currqty;

        /// <summary>
        /// Number of PID rows last loaded for the label; for example, 18 rows in the table give 18.
        /// </summary>
        public decimal CurrQty
        {
            get => currqty;
            set => SetProperty(ref currqty, value);
        }

        private bool _IsShowReq;

        /// <summary>
        /// Set true when the label lookup returns no order detail ID, prompting the operator to
        /// choose a work order.
        /// </summary>
        public bool IsShowReq
        {
            get => _IsShowReq;
            set => SetProperty(ref _IsShowReq, value);
        }

        private string number;

        /// <summary>
        /// Work order number from the label lookup; while it is blank, the PID list is not
        /// reloaded.
        /// </summary>
        public string Number
        {
            get => number;
            set => SetProperty(ref number, value);
        }

        private bool _IsContinuousPack;

        public bool IsContinuousPack
        {
            get => _IsContinuousPack;
            set => SetProperty(ref _IsContinuousPack, value);
        }

        private string executiveordernumber;

        public string ExecutiveOrderNumber
        {
            get => executiveordernumber;
            set => SetProperty(ref executiveordernumber, value);
        }

        private string partcode;

        public string PartCode
        {
            get => partcode;
            set => SetProperty(ref partcode, value);
        }

        private string _partName;

        public string PartName
        {
            get => _partName;
            set => SetProperty(ref _partName, value);
        }
        
        private string _partSpec;

        public string PartSpec
        {
            get => _partSpec;
            set => SetProperty(ref _partSpec, value);
        }

        private decimal qty;

        /// <summary>
        /// Work order quantity, taken from the WOQty column.
        /// </summary>
        public decimal Qty
        {
            get => qty;
            set => SetProperty(ref qty, value);
        }

        private decimal packqty;

        /// <summary>
        /// Quantity already packed, from the PackQty column at lookup time.
        /// </summary>
        public decimal PackQty
        {
            get => packqty;
            set => SetProperty(ref packqty, value);
        }

        private decimal unpackqty;

        /// <summary>
        /// WOQty minus PackQty at lookup time; for example, 100 − 60 gives 40. It is passed to the
        /// PID scan procedure.
        /// </summary>
        public decimal UnPackQty
        {
            get => unpackqty;
            set => SetProperty(ref unpackqty, value);
        }

        private string labelid;

        /// <summary>
        /// Label code the operator scans. After a successful lookup it is replaced by the
        /// Label_Code column.
        /// </summary>
        public string LabelID
        {
            get => labelid;
            set => SetProperty(ref labelid, value);
        }

        private bool iseditlabelid;

        /// <summary>
        /// Enables label entry; the form reset sets it true, and a successful lookup locks it.
        /// </summary>
        public bool IsEditLabelID
        {
            get => iseditlabelid;
            set => SetProperty(ref iseditlabelid, value);
        }

        private string sitecode;

        public string SiteCode
        {
            get => sitecode;
            set => SetProperty(ref sitecode, value);
        }

        private string sitename;

        public string SiteName
        {
            get => sitename;
            set => SetProperty(ref sitename, value);
        }

        private string functype;

        public string FuncType
        {
            get => functype;
            set => SetProperty(ref functype, value);
        }

        private string movename;

        public string MoveName
        {
            get => movename;
            set => SetProperty(ref movename, value);
        }

        private string status;

        public string Status
        {
            get => status;
            set => SetProperty(ref status, value);
        }

        private string createuser;

        public string CreateUser
        {
            get => createuser;
            set => SetProperty(ref createuser, value);
        }

        private string createusername;

        public string CreateUserName
        {
            get => createusername;
            set => SetProperty(ref createusername, value);
        }

        private DateTime createdate;

        public DateTime CreateDate
        {
            get => createdate;
            set => SetProperty(ref createdate, value);
        }

    }
}
