/*
 * Describes a plugin assembly by its ID, code, name, file name, namespace, MD5 and file path, and
 * holds the Assembly that FileHelper.Instance.LoadAssembly returns. Loading happens in the
 * constructor that takes a folder, or later through LoadDLLData, whose parameterless form uses
 * FilePath.
 */
using System;
using System.Reflection;

namespace JALRANO.Core
{
    /// <summary>
    /// 功能DLL插件
    /// </summary>
    public class Plugin : IDisposable
    {
        /// <summary>
        /// DLL实体
        /// </summary>
        public Assembly DLL { get; set; }
        public Plugin()
        {

        }
        public Plugin(string PlugInFolder)
        {

            LoadDLLData(PlugInFolder);

        }
        public void LoadDLLData(string PlugInFolder)
        {

            DLL = FileHelper.Instance.LoadAssembly(PlugInFolder);
          

        }

        /// <summary>
        /// FilePath has to be set before this call; it is passed to LoadDLLData as it stands.
        /// </summary>
        public void LoadDLLData()
        {
            LoadDLLData(FilePath);
        }
        /// <summary>
        /// 插件ID
        /// </summary>
        public string Plugin_ID { get; set; }
        /// <summary>
        /// 插件编号
        /// </summary>
        public string Plugin_Code { get; set; }
        /// <summary>
        /// 插件名称
        /// </summary>
        public string Plugin_Name { get; set; }
        /// <summary>
        /// 插件文件名
        /// </summary>
        public string Filename { get; set; }
        /// <summary>
        /// 插件命名空间名称
        /// </summary>
        public string Namespace { get; set; }
        /// <summary>
        ///插件MD5
        /// </summary>
        public string MD5 { get; set; }
        /// <summary>
        /// 插件文件路径
        /// </summary>
        public string FilePath { get; set; }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only suppresses finalization when called from Dispose; DLL keeps its Assembly.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
                GC.SuppressFinalize(this);
        }
    }
}
