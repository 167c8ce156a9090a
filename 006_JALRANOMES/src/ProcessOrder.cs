/*
 * Holds the bindable fields of a processing order: identifiers, work date, workstation or
 * production line, shift, order type, card and staff. Every property setter goes through
 * SetProperty. The workstation and production line code setters also set CodeTitle, so the same
 * Code and CodeTitle pair can be shown for whichever kind of code the order carries.
 */
using System;

namespace JALRANO.MES
{
    public class ProcessOrder : JALRANO.Core.BaseViewModel<ProcessOrder>
    {
        private string _id;
        private string _number;
        private string _setting;
        private DateTime _workdate;
        private string _workstationcode;
        private string _workstationname;
        private string _producelinecode;
        private string _shiftcode;
        private string _shiftname;
        private string _processOrderType;
        private string _processOrderTypeName;
        private string _cardCode;
        private string _staffName;
        private string _staffcode;
        private string code;
        private string codetitle;

        /// <summary>
        /// Generic code display value; which kind of code it represents is given by CodeTitle.
        /// </summary>
        public string Code
        {
            get { return code; }
            set { SetProperty(ref code, value); }
        }
        /// <summary>
        /// Changed only by the WorkStationCode and ProduceLineCode setters in this class, and never
        /// cleared by them.
        /// </summary>
        public string CodeTitle
        {
            get { return codetitle; }
            set { SetProperty(ref codetitle, value); }
        }
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        public string Setting
        {
            get { return _setting; }
            set { SetProperty(ref _setting, value); }
        }
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }
        public DateTime WorkDate
        {
            get { return _workdate; }
            set { SetProperty(ref _workdate, value); }
        }
        public string WorkStationCode
        {
            get { return _workstationcode; }
            set
            {
                SetProperty(ref _workstationcode, value);
                // Any value other than the empty string, including null, sets the workstation
                // title; setting "" leaves the title from an earlier assignment.
                if (_workstationcode != "")
                {
                    CodeTitle = "工位";
                }
            }
        }
        public string WorkStationName
        {
            get { return _workstationname; }
            set { SetProperty(ref _workstationname, value); }
        }
        public string ProduceLineCode
        {
            get { return _producelinecode; }
            set
            {
                SetProperty(ref _producelinecode, value);
                // Because both code setters write CodeTitle, the one assigned last with a
                // non-empty value wins; setting WorkStationCode then ProduceLineCode leaves the
                // production line title.
                if (_producelinecode != "")
                {
                    CodeTitle = "工组";
                }
            }
        }
        public string ShiftCode
        {
            get { return _shiftcode; }
            set { SetProperty(ref _shiftcode, value); }
        }
        public string ShiftName
        {
            get { return _shiftname; }
            set { SetProperty(ref _shiftname, value); }
        }
        public string ProcessOrderType
        {
            get { return _processOrderType; }
            set { SetProperty(ref _processOrderType, value); }
        }
        public string ProcessOrderTypeName
        {
            get { return _processOrderTypeName; }
            set { SetProperty(ref _processOrderTypeName, value); }
        }
        public string CardCode
        {
            get { return _cardCode; }
            set { SetProperty(ref _cardCode, value); }
        }
        public string StaffName
        {
            get { return _staffName; }
            set { SetProperty(ref _staffName, value); }
        }
        public string StaffCode
        {
            get { return _staffcode; }
            set { SetProperty(ref _staffcode, value); }
        }

        /// <summary>
        /// Leaves every field at its default; callers fill the properties afterwards.
        /// </summary>
        public ProcessOrder()
        {

        }
    }
}
