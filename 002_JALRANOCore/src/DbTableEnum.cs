using System.ComponentModel;

namespace JALRANO.Core
{
    /// <summary>
    /// 操作状态
    /// </summary>
    public enum TRMStatus
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Description("创建")]
        Create,
        /// <summary>
        /// 打开
        /// </summary>
        [Description("打开")]
        Open,
        /// <summary>
        /// 保存
        /// </summary>
        [Description("保存")]
        Save,
        /// <summary>
        /// 执行
        /// </summary>
        [Description("执行")]
        Execute,
        /// <summary>
        /// 关闭
        /// </summary>
        [Description("关闭")]
        Close,
        /// <summary>
        /// 删除
        /// </summary>
        [Description("删除")]
        Delete,
        /// <summary>
        /// 退出
        /// </summary>
        [Description("退出")]
        Exit,
        /// <summary>The name the plug-ins of another Core generation give Open.</summary>
        InProcess = Open,
        /// <summary>The name the plug-ins of another Core generation give Save.</summary>
        Reported = Save,
        /// <summary>The name the plug-ins of another Core generation give Delete.</summary>
        Canceled = Delete,
        /// <summary>The name the plug-ins of another Core generation give Close.</summary>
        Canceling = Close,
    }
    /// <summary>
    /// 语言枚举
    /// </summary>
    public enum Lang
    {
        /// <summary>
        /// Underscores stand in for the hyphens of culture names, which are not allowed in enum
        /// identifiers; members have no explicit values, so their numbers follow list order.
        /// </summary>
        zh_CHS, zh_Hant, zh_Hans, en, af, ar, az, be, bg, bs, ca, cs, cy, da, de, dv, el, eo, es, et, eu,
        fa, fi, fo, fr, gl, gu, he, hi, hr, hu, hy, id, it, ja, ka, kk, kn, ko, kok, ky, lt, lv, mi, mk, mn,
        mr, ms, mt, nb, nl, nn, ns, pa, pl, pt, qu, ro, ru, sa, se, sk, sl, sq, sr, sv, sw, syr, ta, te, th,
        tl, tn, tr, ts, tt, uk, ur, uz, vi, xh, zh, zu,
        /// <summary>
        /// Region-specific cultures follow the neutral languages above; inserting a member shifts
        /// the numeric value of every later one.
        /// </summary>
        af_ZA, ar_AE, ar_BH, ar_DZ, ar_EG, ar_IQ, ar_JO, ar_KW, ar_LB, ar_LY,
        ar_MA, ar_OM, ar_QA, ar_SA, ar_SY, ar_TN, ar_YE, az_AZ, be_BY, bg_BG,
        bs_BA, ca_ES, cs_CZ, cy_GB, da_DK, de_AT, de_CH, de_DE, de_LI, de_LU,
        dv_MV, el_GR, en_AU, en_BZ, en_CA, en_CB, en_GB, en_IE, en_JM, en_NZ,
        en_PH, en_TT, en_US, en_ZA, en_ZW, es_AR, es_BO, es_CL, es_CO, es_CR,
        es_DO, es_EC, es_ES, es_GT, es_HN, es_MX, es_NI, es_PA, es_PE, es_PR,
        es_PY, es_SV, es_UY, es_VE, et_EE, eu_ES, fa_IR, fi_FI, fo_FO, fr_BE,
        fr_CA, fr_CH, fr_FR, fr_LU, fr_MC, gl_ES, gu_IN, he_IL, hi_IN, hr_BA,
        hr_HR, hu_HU, hy_AM, id_ID, is_IS, it_CH, it_IT, ja_JP, ka_GE, kk_KZ,
        kn_IN, ko_KR, kok_IN, ky_KG, lt_LT, lv_LV, mi_NZ, mk_MK, mn_MN, mr_IN,
        ms_BN, ms_MY, mt_MT, nb_NO, nl_BE, nl_NL, nn_NO, ns_ZA, pa_IN, pl_PL,
        pt_BR, pt_PT, qu_BO, qu_EC, qu_PE, ro_RO, ru_RU, sa_IN, se_FI, se_NO,
        se_SE, sk_SK, sl_SI, sq_AL, sr_BA, sr_SP, sv_FI, sv_SE, sw_KE, syr_SY,
        ta_IN, te_IN, th_TH, tl_PH, tn_ZA, tr_TR, tt_RU, uk_UA, ur_PK, uz_UZ,
        vi_VN, xh_ZA, zh_CN, zh_HK, zh_MO, zh_SG, zh_TW, zu_ZA
    }
    /// <summary>
    /// 针对LOG信息的枚举
    /// </summary>
    public enum LogOPTTypeEnum
    {
        /// <summary>
        /// Values start at 1, so a default of 0 matches no log level.
        /// </summary>
        [Description("Message")]
        Message = 1,
        [Description("Warning")]
        Warning = 2,
        [Description("Error")]
        Error = 3,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        SYS_ERR = Error,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        Other = Error,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        system = Error,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        报错 = Error,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        Form = Error,
        /// <summary>The name the plug-ins of another Core generation give Error.</summary>
        Exception = Error,
        /// <summary>The name 012 (FrmLabelProduceEdit) logs an exception under: an error.</summary>
        App = Error,
        /// <summary>The name 012 (FrmLabelExecutiveOrderEdit; "system handling") logs an exception under: an error.</summary>
        系统处理 = Error,
        /// <summary>The name 001 (PrintHelper) logs a print job under: a message.</summary>
        Print = Message,
        /// <summary>The name 001 (FileHelper; "serialization error") logs a plug-in type it cannot make under: an error.</summary>
        직렬화오류 = Error
    }
}
