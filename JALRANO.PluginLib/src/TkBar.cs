namespace JALRANO.PluginLib
{
    /// <summary>
    /// 条码解析: the codes inside a scanned barcode, as 011's JALRANO.Utility.TkBar reads them.
    /// </summary>
    public static class TkBar
    {
        /// <summary>获取成品料号</summary>
        public static string GetPart(string str2Bar2D)
        {
            return global::JALRANO.Utility.TkBar.GetPart(str2Bar2D);
        }

        /// <summary>库位编码</summary>
        public static string GetLocNo(string str2Bar2D)
        {
            return global::JALRANO.Utility.TkBar.GetLocNo(str2Bar2D);
        }

        /// <summary>标签编码</summary>
        public static string GetLabel(string str2Bar2D)
        {
            return global::JALRANO.Utility.TkBar.GetLabel(str2Bar2D);
        }
    }
}
