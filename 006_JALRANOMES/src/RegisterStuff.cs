/*
 * One registered entry within a RegisterOrder list: card, staff code and name, registration time,
 * and a result message with a colour for showing that entry's status. Each property only stores
 * its value through SetProperty.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    public class RegisterStuff : JALRANO.Core.BaseViewModel<RegisterStuff>
    {
        private string _id;
        private string _cardCode;
        private string _staffName;
        private string _staffcode;
        DateTime _registerdate;
        private string _result;
        /// <summary>
        /// Colour for the entry's status display; it defaults to the default Color value until it
        /// is set.
        /// </summary>
        private Color _registerstatuscolor;
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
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
        public DateTime RegisterDate
        {
            get { return _registerdate; }
            set { SetProperty(ref _registerdate, value); }
        }

        public Color RegisterStatusColor
        {
            get { return _registerstatuscolor; }
            set { SetProperty(ref _registerstatuscolor, value); }
        }
        /// <summary>
        /// Backed by _result; the property keeps this spelling, so bindings must use ReusltMsg
        /// exactly.
        /// </summary>
        public string ReusltMsg
        {
            get { return _result; }
            set { SetProperty(ref _result, value); }
        }
    }
}
