/*
 * Shows a popup with a paged, searchable list of rows fetched through AppData.session, optionally
 * narrowed by a warehouse picker, and hands the chosen row to the caller through OnSelected. The
 * constructor stores the query and sort order, wires up the search bar and list taps, and runs a
 * search at once if an initial filter value is given. OnAppearing loads the first page once.
 * Search, warehouse changes and the More button all go through loadData, which shares the filter,
 * the page index and IsBusy, so only one load runs at a time. Rows are copied onto GridModel
 * properties that match the JSON field names.
 */
using JALRANO.Core.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;

namespace JALRANO.Core
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class FrmGetList : Popup.Pages.PopupPage
  {
    /// <summary>
    /// Rows per page passed to GetData; a page shorter than this hides the More button.
    /// </summary>
    public int pageSize = 10;
    private CancellationTokenSource cts;
    private bool isFirstLoad = true;
    /// <summary>
    /// Zero-based page index; refreshes reset it to 0 and BtnMore increments it.
    /// </summary>
    private int pageIdx;
    /// <summary>
    /// Index of the last tapped row; -1 means nothing is highlighted yet.
    /// </summary>
    private int selectIdx = -1;

    private string orderby = "";
    private ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();
    private string sql = "";
    /// <summary>
    /// The last search condition built, reused by BtnMore and the warehouse picker so paging and
    /// warehouse changes keep the current search.
    /// </summary>
    private string filter = "";
    private string msgRecordCount = "RecordCount"; // 預設值為英文
    public bool ShowWH;
    private string currentWHCode = ""; // 當前選中的倉庫代碼

    public FrmGetList(string strSQL, string strOrderby, string[] strFilter, string strFilterValue = null, bool IsShowWH = false)
    {
      cts = new CancellationTokenSource();
      InitializeComponent();

      ShowWH = IsShowWH;
      if (IsShowWH)
      {
        // LoadWarehouseData is not awaited, so the picker items may arrive after the constructor
        // ends; it sets SelectedIndex again once the list is filled.
        LoadWarehouseData();
        // 设置默认选择
        pickerWarehouse.SelectedIndex = 0;

        // 添加选择changed事件处理
        pickerWarehouse.SelectedIndexChanged += PickerWarehouse_SelectedIndexChanged;

      }
      else
      {
        // 隐藏整个WHSelect栈布局和picker
        WHSelect.IsVisible = false;
        pickerWarehouse.IsVisible = false;
      }

      listView.ItemTapped += ListView_ItemTapped;

      sql = strSQL;
      orderby = strOrderby;
      listView.ItemsSource = drs;
      ((SearchBar)txtSearch).TextChanged += (object s, TextChangedEventArgs se) =>
      {
        var sh = s as SearchBar;
        // Clearing the box reloads the unfiltered list at once; other edits wait for the search
        // command.
        if (sh != null && sh.Text.Trim() == "")
        {
          ExecSearch(strFilter);
        }
      };

      txtSearch.SearchCommand = new Command(() =>
      {
        ExecSearch(strFilter);
      });

      // A preset value fills the box and searches right away.
      if (strFilterValue != null)
      {
        txtSearch.Text = strFilterValue;
        ExecSearch(strFilter);
      }
    }

    private async void ExecSearch(string[] strFilter)
    {
      filter = "";
      if (txtSearch.Text.Trim() != "")
      {
        // Single quotes are doubled so the text stays inside the SQL literal, e.g. O'Neil becomes
        // O''Neil.
        string searchText = txtSearch.Text.Trim().Replace("'", "''");
        for (int i = 0; i < strFilter.Length; i++)
        {
          // With columns {"Code","Name"} and text "ab" this builds " (Code like '%ab%' or Name
          // like '%ab%')".
          if (i == 0)
          {
            filter += string.Format(" ({0} like '%{1}%'", strFilter[i], searchText);
          }
          else
          {
            filter += string.Format(" or {0} like '%{1}%'", strFilter[i], searchText);
          }
        }

        // The parenthesis is closed only if one was opened; an empty column array leaves the
        // filter empty.
        if (strFilter.Length > 0)
        {
          filter += ")";
        }
      }

      await loadData(true, filter);
    }

    private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
    {
      GridModel item;
      // A row needs two taps: the first records its index, and a second tap on the same row
      // confirms it and closes the popup.
      if (e.ItemIndex == selectIdx)
      {
        item = e.Item as GridModel;
        if (item != null)
        {
          // IsBusy stops repeated taps from firing OnSelected again while the popup is closing.
          if (IsBusy)
            return;
          IsBusy = true;

          Device.BeginInvokeOnMainThread(() =>
          {
            OnSelected?.Invoke(item);
          });

          cts.Cancel();
         await PopupNavigation.Instance.RemovePageAsync(this, true);
          IsBusy = false;
        }
      }
      else
      {
        selectIdx = e.ItemIndex;
      }
    }

    public event OnEventHandler OnSelected;

    protected override void OnAppearingAnimationBegin()
    {
      base.OnAppearingAnimationBegin();
    }

    public delegate void OnEventHandler(object value);

    private async void BtnClose(object sender, EventArgs e)
    {
      GridModel item;
      // Returns the highlighted row if there is one; otherwise the popup closes without calling
      // OnSelected.
      if (selectIdx > -1 && selectIdx < drs.Count)
      {
        item = drs[selectIdx];
        Device.BeginInvokeOnMainThread(() =>
        {
          OnSelected?.Invoke(item);
        });
      }

     await PopupNavigation.Instance.RemovePageAsync(this, true);
    }

    private async void BtnCancel(object sender, EventArgs e)
    {
      cts.Cancel();
     await PopupNavigation.Instance.RemovePageAsync(this, true);
    }

    private async void BtnMore(object sender, EventArgs e)
    {
      if (IsBusy)
        return;
      // The page index is advanced before a non-refresh load, so the new rows are appended to the
      // existing ones.
      pageIdx++;
      await loadData(false, filter);
    }

    protected override async void OnAppearing()
    {
      base.OnAppearing();
      AppData.mainPage = this;
      AppData.IsAllowClose = false;

      // OnAppearing can run again, so the list is loaded only the first time, after the messages
      // are fetched.
      if (isFirstLoad)
      {
        await GetLanguage();
        isFirstLoad = false;
       await loadData(false, filter);
      }
    }

    private async Task loadData(bool isRefsh, string filter = "")
    {
      // A call made while another load is running is dropped, not queued.
      if (IsBusy)
        return;

      IsBusy = true;
      if (isRefsh)
        pageIdx = 0;
      try
      {

      // 如果请求倉庫參數且倉庫已選擇，則添加Filter條件
      if (ShowWH && currentWHCode != "")
      {
        // This changes only the parameter and not the field, so the warehouse condition is rebuilt
        // on each call and never stacks up. For example, "(Code like '%a%')" with warehouse W1
        // becomes "(Code like '%a%') and S4='W1'".
        string whCode = currentWHCode?.Replace("'", "''");
        if (filter != "")
        {
          filter += " and S4='" + whCode + "'";
        }
        else
        {
          filter = "S4='" + whCode + "'";
        }
      }

      await AppData.ShowWaitForm();
      var RT = await AppData.session.GetData(sql, filter, orderby, pageIdx, pageSize);
      if (drs == null)
      {
        drs = new ObservableCollection<GridModel>();
      }
      else if (isRefsh)
      {
        drs.Clear();
      }

      // The total count is queried only when the page has rows; otherwise the count shows 0.
      if (RT != null && RT["Table"] != null && RT["Table"].First != null && RT["Table"].Count() > 0)
      {
        Dictionary<string, object> param = new Dictionary<string, object>();
        int totalrecord = await AppData.session.SelectCountOfData(sql, filter, param);
        txtCountQty.Text = totalrecord.ToString();

        Device.BeginInvokeOnMainThread(() =>
        {
          listViewMore.IsVisible = RT["Table"].Count() < pageSize ? false : true;
        });

        // Each JSON row becomes a GridModel; fields with no property of the same name are skipped.
        var dr = RT["Table"].ToArray();
        foreach (var item in dr)
        {
          GridModel gm = new GridModel();
          for (int i = 0; i < ((JObject)item).Children().Count(); i++)
          {
            var jp = ((JProperty)((JObject)item).Children().ToArray()[i]);
            PropertyInfo prop = gm.GetType().GetRuntimeProperty(jp.Name);
            if (prop != null)
            {
              switch (jp.Name.Substring(0, 1))
              {
                case "D":
                  prop.SetValue(gm, ConvertHelper.ConvertTo<DateTime>(jp.Value.ToString()));
                  break;

                case "I":
                  prop.SetValue(gm, ConvertHelper.ConvertTo<float>(jp.Value.ToString()));
                  break;

                case "B":
                  prop.SetValue(gm, ConvertHelper.ConvertTo<bool>(jp.Value.ToString()));
                  break;

                default:
                  prop.SetValue(gm, jp.Value.ToString());
                  break;
              }
            }
          }
          drs.Add(gm);
        }
      }
      else
      {
        txtCountQty.Text = "0";
      }

      // Assigned again because drs may have been replaced above.
      listView.ItemsSource = drs;
      }
      finally
      {
      // Runs in finally so the wait form closes and IsBusy clears even if a fetch throws.
      await AppData.CloseWaitForm();

      IsBusy = false;
      }
    }

    protected override bool OnBackButtonPressed()
    {
      cts.Cancel();

      return base.OnBackButtonPressed();
    }

    public virtual async Task GetLanguage()
    {
      // Fetches the localized text for the RecordCount key.
      msgRecordCount = await AppData.session.GetMsg("RecordCount");
    }

    private async void LoadWarehouseData()
    {
      // 使用 GetData 方法直接查询WH表
      string sql = "SELECT Code AS WH_Code, Name AS WH_Name FROM WH WITH(nolock)";
      var rt = await AppData.session.GetData(sql);

      if (rt != null && rt["Table"] != null)
      {
        var warehouses = new List<WHModel>();
        foreach (var row in rt["Table"])
        {
          warehouses.Add(new WHModel
          {
            WH_Code = row["WH_Code"]?.ToString(),
            WH_Name = row["WH_Name"]?.ToString()
          });
        }

        // 插入"全部" 选项到开始位置
        var whQuanbu = new WHModel
        {
          WH_Code = "",
          WH_Name = "全部"
        };
        // The leading entry has an empty code, and loadData adds no warehouse condition for an
        // empty code.
        warehouses.Insert(0, whQuanbu);

        pickerWarehouse.ItemsSource = warehouses;

        // 默认选择第一个选项（全部）
        if (warehouses.Count > 0)
        {
          pickerWarehouse.SelectedIndex = 0;
        }
      }
    }

    private async void PickerWarehouse_SelectedIndexChanged(object sender, EventArgs e)
    {
      var selectedWH = pickerWarehouse.SelectedItem as WHModel;
      if (selectedWH != null)
      {
        // Choosing a warehouse reloads from page 0 and keeps the current search filter.
        currentWHCode = selectedWH.WH_Code;
        // 重新加载数据
        await loadData(true, filter);
      }
    }

    // 添加WH模型类
    public class WHModel
    {
      /// <summary>
      /// This value is matched against the S4 column.
      /// </summary>
      public string WH_Code { get; set; }
      public string WH_Name { get; set; }
    }
  }
}
