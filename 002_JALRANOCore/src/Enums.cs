namespace JALRANO.Core
{
    /// <summary>
    /// 系统标签状态
    /// </summary>
    enum LableStatus
    {
        /// <summary>
        /// Default is 0, the state an unset label takes.
        /// </summary>
        Default,
        Print,
        In,
        Out,
        Execute,
        Scan,
        Disable,
        Delete
    }
    /// <summary>
    /// 打印机来源
    /// </summary>
    public enum PrinterSource
    {
        /// <summary>
        /// These values carry no explicit numbers, so reordering them changes any stored numeric
        /// value.
        /// </summary>
        LocalHost,
        Server,
        Network
    }
    /// <summary>
    /// 打印来源
    /// </summary>
    public enum PrintType
    {
        BarCode,
        /// <summary>The name the plug-ins of another Core generation give BarCode (the production label printer).</summary>
        生产标签打印 = BarCode,
        /// <summary>The name the plug-ins of another Core generation give BarCode (the label printer).</summary>
        LP = BarCode,
        Laser,
        /// <summary>The name the plug-ins of another Core generation give Laser.</summary>
        LaserPrint = Laser,
        NiceLabel,
        /// <summary>Labels built from the format rows whose PrintType text is "Code".</summary>
        Code,
        /// <summary>The name the plug-ins of another Core generation give Code.</summary>
        打印预览 = Code,
        /// <summary>Labels printed by a server report, from the rows whose PrintType text is "Report".</summary>
        Report,
        /// <summary>The name 012 (FrmLocationPrintList) gives Report: a location's label is the report of its row.</summary>
        BLUETOOTH = Report,
        /// <summary>The name 012 (FrmToolingList) gives Report: a tooling's label is the report of its row.</summary>
        Three = Report,
    }
}
