/*
 * Holds one location row for the print settings location sub-list: site, location and warehouse
 * codes with their names, plus a row ID. Every property is assigned through SetProperty from the
 * base view model. Rows are built from query results by LocationPrintDetailViewModel.BindRows,
 * which also sets ParentCollection to the list the row is added to.
 */
using System.Collections.ObjectModel;

namespace JALRANO.WMS
{
    /// <summary>
    /// 打印设置，地点维度（子表）
    /// </summary>
    public class LocationPrintDetail:JALRANO.Core.BaseViewModel<LocationPrintDetail>
    {
        public LocationPrintDetail() { 
        }
        /// <summary>
        /// Filled from the ID column of the location query result, or an empty string when that
        /// value does not convert.
        /// </summary>
        private string id;
        public string ID
        {
            get { return id; }
            set
            {
                SetProperty(ref id, value);
            }
        }

        private string sitecode;
        public string SiteCode
        {
            get { return sitecode; }
            set
            {
                SetProperty(ref sitecode, value);
            }
        }

        private string sitename;
        public string SiteName
        {
            get { return sitename; }
            set
            {
                SetProperty(ref sitename, value);
            }
        }

        private string locationcode;
        public string LocationCode
        {
            get { return locationcode; }
            set
            {
                SetProperty(ref locationcode, value);
            }
        }

        private string locationname;
        public string LocationName
        {
            get { return locationname; }
            set
            {
                SetProperty(ref locationname, value);
            }
        }

        private string warehousecode;
        public string WarehouseCode
        {
            get { return warehousecode; }
            set
            {
                SetProperty(ref warehousecode, value);
            }
        }

        private string warehousename;
        public string WarehouseName
        {
            get { return warehousename; }
            set
            {
                SetProperty(ref warehousename, value);
            }
        }

        /// <summary>
        /// Points to the same collection that holds this row, so code given only the row can reach
        /// its sibling rows.
        /// </summary>
        private ObservableCollection<LocationPrintDetail> parentcollection;
        public ObservableCollection<LocationPrintDetail> ParentCollection
        {
            get { return parentcollection; }
            set
            {
                SetProperty(ref parentcollection, value);
            }
        }

    }
}
