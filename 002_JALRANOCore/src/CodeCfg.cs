/*
 * Plain holder of a code configuration row. It keeps CodeID, CodeSeed, DESC and a nullable SerNum,
 * each a field behind a get/set pair, and raises no change notification, unlike the view models
 * beside it.
 */
namespace JALRANO.Core
{
    /// <summary>
    /// 编码表
    /// </summary>
    public class CodeCfg
    {
        private string _codeid;
        private string _codeseed;
        private string _desc;
        private int? _sernum;

        public CodeCfg()
        {
        }

        public string CodeID
        {
            get { return _codeid; }
            set { _codeid = value; }
        }

        public string CodeSeed
        {
            get { return _codeseed; }
            set { _codeseed = value; }
        }

        public string DESC
        {
            get { return _desc; }
            set { _desc = value; }
        }

        public int? SerNum
        {
            get { return _sernum; }
            set { _sernum = value; }
        }
    }
}
