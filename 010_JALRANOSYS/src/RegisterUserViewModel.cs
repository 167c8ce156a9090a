/*
 * Holds registration records for display. RegisterUser is one record whose properties all store
 * their values through the base class's SetProperty. RegisterUserViewModel fills an observable
 * list of these records. GetList builds a query against the VW_MAP_RegisterInfo view, optionally
 * filtered by the view model's MobilePhone, and hands the session's JSON result to BindRows.
 * BindRows turns each row of the result's Table array into a RegisterUser and sets IsShowMore,
 * IsShowEmptyListItems and ShowListItemsMsg, so the view can show either the list or a message.
 * Set MobilePhone before calling GetList for the filter to apply.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JALRANO.SYS
{
    /// <summary>
    /// One registration row. Every property except ParentCollection maps to a column of the same
    /// name that BindRows reads.
    /// </summary>
    public class RegisterUser : Core.BaseViewModel<RegisterUser>
    {
        public RegisterUser()
        {
        }
        int _ID;
        public int ID
        {
            get
            {
                return _ID;
            }

            set
            {
                SetProperty(ref _ID, value);
            }
        }
        string _MobilePhone;
        public string MobilePhone
        {
            get
            {
                return _MobilePhone;
            }

            set
            {
                SetProperty(ref _MobilePhone, value);
            }
        }
        string _UserName;
        public string UserName
        {
            get
            {
                return _UserName;
            }

            set
            {
                SetProperty(ref _UserName, value);
            }
        }
        string _CompanyName;
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }

            set
            {
                SetProperty(ref _CompanyName, value);
            }
        }
        string _Email;
        public string Email
        {
            get
            {
                return _Email;
            }

            set
            {
                SetProperty(ref _Email, value);
            }
        }
        string _Industry;
        public string Industry
        {
            get
            {
                return _Industry;
            }

            set
            {
                SetProperty(ref _Industry, value);
            }
        }
        string _CityIP;
        public string CityIP
        {
            get
            {
                return _CityIP;
            }

            set
            {
                SetProperty(ref _CityIP, value);
            }
        }
        string _CityName;
        public string CityName
        {
            get
            {
                return _CityName;
            }

            set
            {
                SetProperty(ref _CityName, value);
            }
        }
        bool _IsEnable;
        public bool IsEnable
        {
            get
            {
                return _IsEnable;
            }

            set
            {
                SetProperty(ref _IsEnable, value);
            }
        }
        bool _IsDelete;
        public bool IsDelete
        {
            get
            {
                return _IsDelete;
            }

            set
            {
                SetProperty(ref _IsDelete, value);
            }
        }
        string _CreateUser;
        public string CreateUser
        {
            get
            {
                return _CreateUser;
            }

            set
            {
                SetProperty(ref _CreateUser, value);
            }
        }
        string _CreateDate;
        /// <summary>
        /// Kept as the converted column text; ordering by creation date happens in the SQL, not on
        /// this string.
        /// </summary>
        public string CreateDate
        {
            get
            {
                return _CreateDate;
            }

            set
            {
                SetProperty(ref _CreateDate, value);
            }
        }
        string _UpdateUser;
        public string UpdateUser
        {
            get
            {
                return _UpdateUser;
            }

            set
            {
                SetProperty(ref _UpdateUser, value);
            }
        }
        string _UpdateDate;
        public string UpdateDate
        {
            get
            {
                return _UpdateDate;
            }

            set
            {
                SetProperty(ref _UpdateDate, value);
            }
        }
        string _Password;
        public string Password
        {
            get
            {
                return _Password;
            }

            set
            {
                SetProperty(ref _Password, value);
            }
        }
        /// <summary>
        /// Kept as a string rather than a bool; the query sorts ascending on this column and then
        /// IsSendSMS, so rows are grouped by these values before CreateDate is applied.
        /// </summary>
        string _IsCreateAccount;
        public string IsCreateAccount
        {
            get
            {
                return _IsCreateAccount;
            }

            set
            {
                SetProperty(ref _IsCreateAccount, value);
            }
        }
        string _IsSendSMS;
        public string IsSendSMS
        {
            get
            {
                return _IsSendSMS;
            }

            set
            {
                SetProperty(ref _IsSendSMS, value);
            }
        }
        string _CreateUserName;
        public string CreateUserName
        {
            get
            {
                return _CreateUserName;
            }

            set
            {
                SetProperty(ref _CreateUserName, value);
            }
        }
        string _UpdateUserName;
        public string UpdateUserName
        {
            get
            {
                return _UpdateUserName;
            }

            set
            {
                SetProperty(ref _UpdateUserName, value);
            }
        }
        ObservableCollection<RegisterUser> parentcollection;
        public ObservableCollection<RegisterUser> ParentCollection
        {
            get
            {
                return parentcollection;
            }

            set
            {
                SetProperty(ref parentcollection, value);
            }
        }
    }
    /// <summary>
    /// Owns the list shown to the user and the flags that choose between the list and a message;
    /// GetList and BindRows are the only code here that changes them.
    /// </summary>
    public class RegisterUserViewModel : Core.BaseViewModel<RegisterUser>
    {
        public ObservableCollection<RegisterUser> RegisterUserListItems { get; set; }

        public RegisterUserViewModel()
        {
            RegisterUserListItems = new ObservableCollection<RegisterUser>();
        }
        bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get
            {
                return _isShowEmptyListItems;
            }

            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
            }
        }
        string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get
            {
                return _showListItemsMsg;
            }

            set
            {
                SetProperty(ref _showListItemsMsg, value);
            }
        }
        /// <summary>
        /// Optional filter: when null or empty, GetList returns every row of the view; otherwise
        /// only rows whose MobilePhone equals it exactly.
        /// </summary>
        string _MobilePhone;
        public string MobilePhone
        {
            get
            {
                return _MobilePhone;
            }

            set
            {
                SetProperty(ref _MobilePhone, value);
            }
        }
        /// <summary>
        /// True only when BindRows got a page size above zero and exactly that many rows, meaning
        /// more may follow; GetList passes 0, so after GetList it is false.
        /// </summary>
        bool _isshowmore;
        public bool IsShowMore
        {
            get
            {
                return _isshowmore;
            }

            set
            {
                SetProperty(ref _isshowmore, value);
            }
        }

        public async Task GetList()
        {
            try
            {
                // The 1=1 lets each optional filter be appended as " and ..." without checking
                // whether the WHERE clause already has a condition.
                string sqlstr =
                     @"select  * from VW_MAP_RegisterInfo where 1=1 ";
                Dictionary<string, Object> psparams = new Dictionary<string, Object>();
                if (!string.IsNullOrEmpty(MobilePhone))
                {

                    // The value is passed as the @MobilePhone parameter, not written into the SQL
                    // text. With MobilePhone "123", the statement reads "... where 1=1  and
                    // MobilePhone=@MobilePhone order by ..." and psparams maps MobilePhone to
                    // "123".
                    sqlstr += " and MobilePhone=@MobilePhone";
                    psparams.Add("MobilePhone", MobilePhone);
                }


                // This must come after every filter, since ORDER BY ends the statement. Lower
                // IsCreateAccount values come first, then lower IsSendSMS values, then the newest
                // CreateDate within those groups.
                sqlstr += " order by IsCreateAccount asc,IsSendSMS asc ,CreateDate desc ";
                // The continuation runs on the captured synchronization context when there is one,
                // so RegisterUserListItems and the flags change on that context's thread. Awaiting
                // the ContinueWith task lets exceptions thrown inside it reach the catch below.
                await Core.AppData.session.GetData(sqlstr, psparams).ContinueWith(a =>
                 {
                     // IsCompleted is also true for a faulted or cancelled task; reading Result
                     // then throws an AggregateException, whose message ends up in the catch
                     // below.
                     if (a.IsCompleted)
                     {
                         // Passing true replaces the list instead of appending to it, and page
                         // size 0 turns IsShowMore off. BindRows is async void but runs
                         // synchronously up to its first await, so the rows are in the list before
                         // this continuation returns; only the empty-list message from GetMsg may
                         // arrive later.
                         BindRows(a.Result, true, 0);
                     }
                 }, SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);

            }
            catch (Exception e)
            {
                // A failure while building or running the query is shown in place of the list,
                // using the exception's text.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = e.Message;
            }
        }
        /// <summary>
        /// Expects a JSON object whose "Table" entry holds row objects keyed by column name.
        /// isRefsh clears the list first, and psize is the page size used to decide IsShowMore.
        /// </summary>
        private async void BindRows(Newtonsoft.Json.Linq.JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object or one without "Table" counts as no data: the list is
            // left unchanged and the "NotContext" message is shown.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {

                try
                {

                    var items = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        this.RegisterUserListItems.Clear();
                    }
                    // With psize 20, a batch of 20 rows sets IsShowMore, while 13 rows, or psize
                    // 0, clears it.
                    if (psize > 0 && items.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }

                    foreach (var item in items)
                    {
                        // A column absent from a row reaches ConvertTo as null, since the JObject
                        // indexer returns null for missing names. The second argument of each call
                        // has the type of the property it fills; IsEnable is given true and
                        // IsDelete false.
                        RegisterUser model = new RegisterUser
                        {
                            ID = Core.Common.ConvertTo(item["ID"], 0),
                            MobilePhone = Core.Common.ConvertTo(item["MobilePhone"], ""),
                            UserName = Core.Common.ConvertTo(item["UserName"], ""),
                            CompanyName = Core.Common.ConvertTo(item["CompanyName"], ""),
                            Email = Core.Common.ConvertTo(item["Email"], ""),
                            Industry = Core.Common.ConvertTo(item["Industry"], ""),
                            CityIP = Core.Common.ConvertTo(item["CityIP"], ""),
                            CityName = Core.Common.ConvertTo(item["CityName"], ""),
                            IsEnable = Core.Common.ConvertTo(item["IsEnable"], true),
                            IsDelete = Core.Common.ConvertTo(item["IsDelete"], false),
                            CreateUser = Core.Common.ConvertTo(item["CreateUser"], ""),
                            CreateDate = Core.Common.ConvertTo(item["CreateDate"], ""),
                            UpdateUser = Core.Common.ConvertTo(item["UpdateUser"], ""),
                            UpdateDate = Core.Common.ConvertTo(item["UpdateDate"], ""),
                            Password = Core.Common.ConvertTo(item["Password"], ""),
                            IsCreateAccount = Core.Common.ConvertTo(item["IsCreateAccount"], ""),
                            IsSendSMS = Core.Common.ConvertTo(item["IsSendSMS"], ""),
                            CreateUserName = Core.Common.ConvertTo(item["CreateUserName"], ""),
                            UpdateUserName = Core.Common.ConvertTo(item["UpdateUserName"], ""),

                        };

                        this.RegisterUserListItems.Add(model);
                    }

                    // Tests the whole collection rather than this batch, so when appending
                    // (isRefsh false), an empty batch still shows the existing list.
                    if (RegisterUserListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The message text is looked up from the session by the "NotContext" key.
                        // It is assigned after the await, so it can appear slightly after the
                        // flag.
                        ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
                    }

                }
                catch (Exception ex)
                {
                    // A failure while reading a row lands here; rows added before it stay in the
                    // collection while the error text is shown.
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                // The same lookup as for an empty list, used when the result itself held no table.
                ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
            }
        }
    }
}
