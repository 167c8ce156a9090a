/*
 * Declares the platform services that shared code calls: text and byte file access, a stored app
 * config, loading types from assemblies and creating instances of them, update checks with
 * progress callbacks, Bluetooth text and byte exchange with devices chosen by name, file printing
 * and a scanner receiver.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace JALRANO.Core
{
    public interface IFileHelper
    {
        IEnumerable<string> GetFiles(string fileph);
        Task<string> WriteAllText(string filename, string text);
        Task<string> ReadAllText(string filename);

        Task<string> WriteAllByte(string filename, byte[] stream);
        Task<byte[]> ReadAllByte(string filename);

        bool GetFileExists(string filename);

        string GetDocsFolder();
        Assembly LoadAssembly(string filename);

        /// <summary>
        /// Sits between LoadAssembly and GetInstance, since its Assembly comes from the first and
        /// its Type feeds the second, whose params array carries the arguments for the new
        /// instance.
        /// </summary>
        Task<Type> GetAssemblyType(Assembly assembly,string assemblyName);

        Task<object> GetInstance(Type type, params object[] para);

        Task UpdateProgress(Action<int> action);

        Task<bool> CheckUpdateProgress();

        /// <summary>
        /// The three config calls take no file name, so the implementation decides where the config
        /// is kept.
        /// </summary>
        Task<string> WriteAppConfig(string text);
        Task<string> ReadAppConfig();
        Task<bool> DeleteAppConfig();

        string[] BleBondedDevices();
        Task<bool> BLESendText(string text, string bleName);
        /// <summary>The form 012 (FrmSplitMerge) calls: the text to the default printer.</summary>
        Task<bool> BLESendText(string text) => BLESendText(text, "");
        Task<bool> BLESendStream(byte[] stream, string bleName);

        Task<string> BLEReadText(string bleName);
        Task<byte[]> BLEReadStream(string bleName);

        Task<bool> PrintFile(string jobName, string filePath);

        void SetScannerReceiver(string action);
    }
}
