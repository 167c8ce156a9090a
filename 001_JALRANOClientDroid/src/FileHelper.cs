/*
 * Gives the Android client its platform services: file reads and writes under the session app path
 * and the documents folder, Bluetooth RFCOMM printing and reading with paired devices, raw TCP
 * printing and system print-service printing, loading of plugin assemblies, and APK update checks
 * and downloads. Every Bluetooth operation takes the same path: CheckBlePermission gates it,
 * BleOpenSock picks a paired device and connects, and the caller writes or reads and then closes
 * the socket it now owns. Text printing over Bluetooth and over the network goes through two
 * static semaphores that all instances share, and each is held until the socket is closed.
 * CheckUpdateProgress reads a version listing stored beside the APK, and UpdateProgress hands the
 * download to the system DownloadManager. FilePrintDocumentAdapter passes an existing file through
 * unchanged to the system print spooler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Print;
using JALRANO.Core;

using Essentials = Xamarin.Essentials;

using Java.Net;

namespace JALRANO.Client.Droid
{
    class FileHelper : IFileHelper
    {
        /// <summary>
        /// Name of the key=value version listing read by CheckUpdateProgress. It replaces the APK
        /// file name inside AppData.APKUrl, so the listing must sit in the same server folder as
        /// the APK.
        /// </summary>
        const string versionname = "version.txt";
        /// <summary>
        /// Resolved against GetDocsFolder, unlike the other file methods, which resolve their names
        /// against AppData.session.AppPath.
        /// </summary>
        const string appconfig = "appconfig.txt";
        public const string downloadDirPath = "/download/";
        /// <summary>
        /// MIME type set on the download request, so the system treats the downloaded file as an
        /// installable package.
        /// </summary>
        public const string contentType = "application/vnd.android.package-archive";

        /// <summary>
        /// Returns only the files directly inside the subfolder, with full paths. Files in nested
        /// folders are not included.
        /// </summary>
        public IEnumerable<string> GetFiles(string fileph)
        {
            return Directory.EnumerateFiles(System.IO.Path.Combine(AppData.session.AppPath, fileph));
        }
        /// <summary>
        /// A missing file gives null rather than an exception, so callers must check for null. The
        /// read runs on the thread pool.
        /// </summary>
        public async Task<byte[]> ReadAllByte(string filename)
        {
            string path = Path.Combine(AppData.session.AppPath, filename);
            return await Task.Run(() =>
            {
                if (File.Exists(path))
                {
                    return File.ReadAllBytes(path);
                }
                else
                {
                    return null;
                }
            });
        }
        /// <summary>
        /// Same contract as ReadAllByte but for text: null when the file does not exist.
        /// </summary>
        public async Task<string> ReadAllText(string filename)
        {
            string path = Path.Combine(AppData.session.AppPath, filename);
            return await Task.Run(() =>
            {
                if (File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
                else
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Creates any missing parent folders first, so a nested name such as "a/b.bin" works. An
        /// existing file is overwritten. The absolute path that was written is returned.
        /// </summary>
        public async Task<string> WriteAllByte(string filename, byte[] stream)
        {
            string path = Path.Combine(AppData.session.AppPath, filename);
            return await Task.Run(() =>
            {
                var file = new FileInfo(path);
                if (!file.Directory.Exists)
                {
                    file.Directory.Create();
                }
                File.WriteAllBytes(file.FullName, stream);
                return file.FullName;
            });
        }
        /// <summary>
        /// Uses the same create-folder-then-overwrite steps as WriteAllByte, but in the documents
        /// folder, and returns the full path.
        /// </summary>
        public Task<string> WriteAppConfig(string text)
        {
            string path = Path.Combine(GetDocsFolder(), appconfig);
            return Task.Run(() =>
            {
                var file = new FileInfo(path);
                if (!file.Directory.Exists)
                {
                    file.Directory.Create();
                }
                File.WriteAllText(file.FullName, text);
                return file.FullName;
            });
        }
        /// <summary>
        /// Null means no config has been saved, which callers can tell apart from a saved empty
        /// string.
        /// </summary>
        public Task<string> ReadAppConfig()
        {
            return Task.Run(() =>
            {
                string path = Path.Combine(GetDocsFolder(), appconfig);
                if (File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
                return null;
            });
        }
        /// <summary>
        /// True only when a config file existed and was deleted; false when there was nothing to
        /// delete.
        /// </summary>
        public Task<bool> DeleteAppConfig()
        {
            return Task.Run(() =>
            {
                string path = Path.Combine(GetDocsFolder(), appconfig);
                if (File.Exists(path))
                {
                    File.Delete(path);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Text counterpart of WriteAllByte: missing folders are created, the file is overwritten
        /// and the full path is returned.
        /// </summary>
        public async Task<string> WriteAllText(string filename, string text)
        {
            string path = Path.Combine(AppData.session.AppPath, filename);
            return await Task.Run(() =>
            {
                var file = new FileInfo(path);
                if (!file.Directory.Exists)
                {
                    file.Directory.Create();
                }
                File.WriteAllText(file.FullName, text);
                return file.FullName;
            });
        }
        /// <summary>
        /// Common base folder for WriteAppConfig, ReadAppConfig and DeleteAppConfig.
        /// </summary>
        public string GetDocsFolder()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        }
        /// <summary>
        /// Synchronous check against the same base path that the Read and Write methods use.
        /// </summary>
        public bool GetFileExists(string filename)
        {
            return File.Exists(System.IO.Path.Combine(AppData.session.AppPath, filename));
        }

        /// <summary>
        /// Returns the names of paired devices. The array is empty when permissions are missing or
        /// the adapter is off. Because CheckBlePermission only starts the permission request and
        /// returns false, the first call after install usually gives an empty array, and the caller
        /// must try again once the user has granted access.
        /// </summary>
        public string[] BleBondedDevices()
        {
            var names = new List<string>();
            if (CheckBlePermission()) 
            {             
                // GetBluetoothAdapter may start turning the adapter on, but IsEnabled below reads
                // its current state, so an adapter that is still switching on gives an empty list
                // on this call.
                var bondAdapter = GetBluetoothAdapter();
                if (bondAdapter.IsEnabled)
                {
                    names = bondAdapter.BondedDevices.Select(a => (a.Name)).ToList();
                }
            }
            return names.ToArray();
        }
        /// <summary>
        /// Picks a paired device and returns a connected socket, or null; the caller owns any
        /// socket returned and must close it. Examples: name "P1" is not paired, so the first
        /// imaging-class device is used. Name is empty and no imaging device exists, so the first
        /// paired device of any class is used. A named device that is not found falls back only to
        /// imaging-class devices, never to other classes.
        /// </summary>
        private async Task<BluetoothSocket> BleOpenSock(string name)
        {
            var bondAdapter = GetBluetoothAdapter();
            if (bondAdapter.IsEnabled)
            {
                // 이름이 지정되지 않았거나 일치하는 기기가 없으면
                // 페어링된 기기 중 이미징(프린터) 클래스 기기를 우선 고른다.
                BluetoothDevice bonddev = null;
                if (string.IsNullOrWhiteSpace(name))
                {
                    var cands = bondAdapter.BondedDevices.Where(a => a.BluetoothClass.MajorDeviceClass == MajorDeviceClass.Imaging);
                    if (cands.Count() > 0)
                    {
                        bonddev = cands.FirstOrDefault();
                    }
                    else
                    {
                        bonddev = bondAdapter.BondedDevices.FirstOrDefault();
                    }
                }
                else
                {
                    var bondSearch = bondAdapter.BondedDevices.Where(a => a.Name == name);
                    if (bondSearch.Count() > 0)
                    {
                        bonddev = bondSearch.FirstOrDefault();
                    }
                    else
                    {
                        bondSearch = bondAdapter.BondedDevices.Where(a => a.BluetoothClass.MajorDeviceClass == MajorDeviceClass.Imaging);
                        bonddev = bondSearch.FirstOrDefault();
                    }
                }
                if (bonddev != null)
                {
                    // A new socket is created on every call, so it starts unconnected and the
                    // connect below always runs.
                    var sock = bonddev.CreateRfcommSocketToServiceRecord(Java.Util.UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));
                    if (!sock.IsConnected)
                    {
                        try
                        {
                            // A failed connect is logged, the socket is closed and null is
                            // returned, so callers get null rather than an exception.
                            await sock.ConnectAsync();
                        }
                        catch (Exception ex)
                        {
                            Android.Util.Log.Debug("SockConnect", ex.Message);
                            try
                            {
                                sock.Close();
                            }
                            catch
                            {

                            }
                            return null;
                        }
                    }
                    // Covers the case where ConnectAsync finishes without throwing but the socket
                    // still reports that it is not connected.
                    if (!sock.IsConnected)
                    {
                        try
                        {
                            sock.Close();
                        }
                        catch
                        {

                        }
                        return null;
                    }
                    return sock;
                }
            }
            // Reached when the adapter is off or no device matched.
            return null;
        }
        /// <summary>
        /// Checks runtime permissions for the running OS level. On Android 12 and later it needs
        /// the three Bluetooth permissions; on Android 6 to 11 it needs both location permissions.
        /// If any are missing, it requests the whole group and returns false at once without
        /// waiting for the dialog, so the current operation stops and the user has to retry. Below
        /// Android 6 it always returns true.
        /// </summary>
        private bool CheckBlePermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.S)
            {
                var per1 = Xamarin.Essentials.Platform.CurrentActivity.CheckSelfPermission(Android.Manifest.Permission.BluetoothScan);
                var per2 = Xamarin.Essentials.Platform.CurrentActivity.CheckSelfPermission(Android.Manifest.Permission.BluetoothAdvertise);
                var per3 = Xamarin.Essentials.Platform.CurrentActivity.CheckSelfPermission(Android.Manifest.Permission.BluetoothConnect);
                if (per1 != Android.Content.PM.Permission.Granted || per2 != Android.Content.PM.Permission.Granted || per3 != Android.Content.PM.Permission.Granted)
                {
                    string[] perArray = new string[] { Android.Manifest.Permission.BluetoothScan, Android.Manifest.Permission.BluetoothAdvertise, Android.Manifest.Permission.BluetoothConnect };
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(Xamarin.Essentials.Platform.CurrentActivity, perArray, 1001);
                    return false;
                }
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                var per1 = Xamarin.Essentials.Platform.CurrentActivity.CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation);
                var per2 = Xamarin.Essentials.Platform.CurrentActivity.CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation);
                if (per1 != Android.Content.PM.Permission.Granted || per2 != Android.Content.PM.Permission.Granted)
                {
                    string[] perArray = new string[] { Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation };
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(Xamarin.Essentials.Platform.CurrentActivity, perArray, 1002);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// On Android 10 and later the adapter comes from BluetoothManager, and if it is off the
        /// system enable dialog is shown. Older versions switch the adapter on directly with
        /// Enable. Neither branch waits, so the adapter may still be off when it is returned.
        /// </summary>
        private BluetoothAdapter GetBluetoothAdapter()
        {
            BluetoothAdapter bondAdapter;
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                BluetoothManager manager = ((BluetoothManager)Xamarin.Essentials.Platform.AppContext.GetSystemService(Android.Content.Context.BluetoothService));
                bondAdapter = manager.Adapter;
                if (!bondAdapter.IsEnabled)
                {
                    Intent enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                    Xamarin.Essentials.Platform.CurrentActivity.StartActivity(enableBtIntent);
                }
            }
            else
            {
                bondAdapter = BluetoothAdapter.DefaultAdapter;
                if (!bondAdapter.IsEnabled)
                {
                    bondAdapter?.Enable();
                }
            }
            return bondAdapter;
        }
        /// <summary>
        /// Prints text over Bluetooth. It checks permissions, takes the print lock, connects,
        /// renders the text through PrintHelper.GetTextByte into a counting wrapper, flushes, and
        /// then waits in proportion to the bytes written. It returns true only when every step
        /// succeeds; any exception is caught and gives false.
        /// </summary>
        public async Task<bool> BLESendText(string text, string bleName)
        {
            if (CheckBlePermission())
            {
                // BLE 출력도 네트워크 출력과 동일하게 단일 인스턴스로 직렬화한다.
                await _blePrintLock.WaitAsync();
                BluetoothSocket sock = null;
                try
                {
                    sock = await BleOpenSock(bleName);
                    if (sock != null && sock.IsConnected)
                    {
                        Stream stream = sock.OutputStream;
                        // The wrapper lets the wait below be sized from counted.BytesWritten
                        // rather than from the length of the text.
                        var counted = new CountingStream(stream);
                        if (await PrintHelper.GetTextByte(text, counted))
                        {
                            // Flushes the underlying socket stream so that buffered bytes are
                            // handed to the socket before the wait timer starts.
                            await stream.FlushAsync();
                            // 전송한 바이트 수에 비례해 버퍼가 비워질 때까지 대기한다.
                            await Task.Delay(PrintStreamPacer.CalcDrainWaitMs(counted.BytesWritten));
                            return true;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // Each close has its own try, so a failing close cannot skip the lock release;
                    // releasing the lock is what lets the next queued print start.
                    try { sock?.OutputStream?.Close(); } catch { }
                    try { sock?.Close(); } catch { }
                    _blePrintLock.Release();
                }
            }
            return false;
        }
        /// <summary>
        /// Does one blocking Read of at most 1024 bytes and decodes it as ASCII. A longer reply is
        /// cut to whatever that first read returned. It returns an empty string when permission is
        /// missing, no socket opens, or nothing was read.
        /// </summary>
        public async Task<string> BLEReadText(string bleName)
        {
            if (CheckBlePermission())
            {
                var sock = await BleOpenSock(bleName);
                if (sock != null)
                {
                    try
                    {
                        byte[] mBuffer = new byte[1024];
                        // Blocks the calling thread until the device sends data or the socket
                        // closes.
                        var readNum = sock.InputStream.Read(mBuffer, 0, mBuffer.Length);
                        if (readNum > 0)
                        {
                            var jsonBytes = new byte[readNum];
                            Array.Copy(mBuffer, 0, jsonBytes, 0, readNum);
                            // Encoding.ASCII turns every byte above 127 into '?'.
                            return System.Text.Encoding.ASCII.GetString(jsonBytes);
                        }
                    }
                    finally
                    {
                        try { sock.Close(); } catch { }
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Writes all the bytes in one call, then closes the stream and the socket. Any exception
        /// closes the socket and gives false; a null sendstream also ends here, because .Length
        /// throws inside the try.
        /// </summary>
        public async Task<bool> BLESendStream(byte[] sendstream, string bleName)
        {
            if (CheckBlePermission())
            {
                var sock = await BleOpenSock(bleName);
                if (sock != null && sock.IsConnected)
                {
                    try
                    {
                        var ns = sock.OutputStream;
                        ns.Write(sendstream, 0, sendstream.Length);
                        ns.Flush();
                        ns.Close();
                        sock.Close();
                        return true;
                    }
                    catch
                    {
                        sock.Close();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Byte counterpart of BLEReadText. On every failure path it returns an empty array rather
        /// than null, so callers can simply test Length.
        /// </summary>
        public async Task<byte[]> BLEReadStream(string bleName)
        {
            if (CheckBlePermission())
            {
                var sock = await BleOpenSock(bleName);
                if (sock != null)
                {
                    try
                    {
                        byte[] mBuffer = new byte[1024];
                        Int32 readNum = (Int32)sock.InputStream.Read(mBuffer, 0, mBuffer.Length);
                        if (readNum > 0)
                        {
                            var jsonBytes = new byte[readNum];
                            Array.Copy(mBuffer, 0, jsonBytes, 0, readNum);
                            return jsonBytes;
                        }
                    }
                    finally
                    {
                        try { sock.Close(); } catch { }
                    }
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// Takes an absolute or working-directory path, not one relative to the app path. If the
        /// FullName of an already loaded assembly contains the file's base name (for example
        /// "Plugin.dll" gives "Plugin"), a fresh load from bytes is tried first and the loaded
        /// assembly is used only if that load throws. It returns null when the file is missing or
        /// the load fails.
        /// </summary>
        public Assembly LoadAssembly(string filename)
        {
            FileInfo finfo = new FileInfo(filename);
            if (finfo.Exists)
            {
                Assembly assembly = null;
                try
                {
                    var loaded = AppDomain.CurrentDomain.GetAssemblies()
                        .Where(a => a.FullName.Contains(finfo.Name.Replace(".dll", "")));
                    if (loaded.Count() > 0)
                    {
                        try
                        {
                            assembly = AppDomain.CurrentDomain.Load(File.ReadAllBytes(finfo.FullName));
                        }
                        catch
                        {
                            assembly = loaded.FirstOrDefault();
                        }
                    }
                    else
                    {
                        assembly = AppDomain.CurrentDomain.Load(File.ReadAllBytes(finfo.FullName));
                    }
                }
                catch
                {
                }
                return assembly;
            }
            return null;
        }
        /// <summary>
        /// With throwOnError set to false, an unknown type name gives null without an exception.
        /// Any other failure is logged as a serialization error and also gives null.
        /// </summary>
        public async Task<Type> GetAssemblyType(Assembly assembly, string assemblyName)
        {
            try
            {
                return assembly.GetType(assemblyName, false);
            }
            catch (Exception ee)
            {
                await AppData.session.AppendLog("GetAssemblyType", Core.LogOPTTypeEnum.직렬화오류, ExceptionHelper.GetMessage(ee), ExceptionHelper.GetStackTrace(ee), "");
            }
            return null;
        }
        /// <summary>
        /// Activator.CreateInstance picks the constructor that matches para. If no constructor
        /// matches or the constructor throws, the error is logged and null is returned.
        /// </summary>
        public async Task<object> GetInstance(Type type, params object[] para)
        {
            object obj = null;
            try
            {
                return Activator.CreateInstance(type, para);
            }
            catch (Exception ee)
            {
                await AppData.session.AppendLog("GetInstance", Core.LogOPTTypeEnum.직렬화오류, ExceptionHelper.GetMessage(ee), ExceptionHelper.GetStackTrace(ee), "");
            }
            return obj;
        }
        /// <summary>
        /// Downloads the version listing, parses lines of the form "name=value" and compares the
        /// value stored for "&lt;package&gt;.apk", after ConvertTo(0), with the app's build string
        /// converted the same way. Example: the line "com.x.apk=57" with build "56" gives true.
        /// Lines with no '=' or with several '=' are skipped. A duplicate key makes Add throw,
        /// which is caught and gives false, just like network errors.
        /// </summary>
        public async Task<bool> CheckUpdateProgress()
        {
            return await Task.Run(() =>
            {
                var fileName = Android.App.Application.Context.PackageName + ".apk";
                // Example: ".../com.x.apk" becomes ".../version.txt". If APKUrl does not contain
                // that file name, the URL is left unchanged.
                var apkurl = AppData.APKUrl.Replace(fileName, versionname);
                URL url = new URL(apkurl);
                HttpURLConnection connection = (HttpURLConnection)url.OpenConnection();
                var dic = new Dictionary<string, string>();
                try
                {
                    connection.Connect();
                    var stream = connection.InputStream;
                    using (StreamReader sr = new StreamReader(stream))
                    {
                        var data = sr.ReadToEnd();
                        var datalt = data.Split('\n');
                        foreach (var datastr in datalt)
                        {
                            var setdata = datastr.Split('=');
                            if (setdata.Length == 2)
                            {
                                // Trim and the removal of "\r" let files with CRLF line endings
                                // parse the same as files with LF endings.
                                dic.Add(setdata[0].Trim().Replace("\r", ""), setdata[1].Trim().Replace("\r", ""));
                            }
                        }
                        sr.Close();
                        stream.Close();
                    }
                    if (dic.ContainsKey(fileName))
                    {
                        var qVer = Essentials.AppInfo.BuildString.ConvertTo(0);
                        if (dic[fileName].ConvertTo(0) > qVer)
                        {
                            return true;
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    // Runs on every path, including the early return of true, so the connection is
                    // always disposed.
                    connection.Dispose();
                }
                return false;
            });
        }
        /// <summary>
        /// On Android 8 and later, if installs from unknown sources are not allowed, it shows a
        /// message, opens the settings screen and returns without downloading; the caller must call
        /// it again after the user allows installs. Otherwise it queues a DownloadManager download
        /// into the public Downloads folder as "&lt;package&gt;.apk", registers DownloadBroadcast
        /// for completion, notification-click and view-downloads broadcasts, and hands the manager
        /// and the progress callback to receiver.GetStatus.
        /// </summary>
        public async Task UpdateProgress(Action<int> action)
        {
            if(Build.VERSION.SdkInt >= BuildVersionCodes.Oreo && !Android.App.Application.Context.PackageManager.CanRequestPackageInstalls())
            {
                await AppData.ShowMsg("请求权限", "请求设置允许安装未知来源的文件！", true, 3000);
                Essentials.AppInfo.ShowSettingsUI();
            }
            else
            {
                await Task.Run(() =>
                {
                    Context context = Android.App.Application.Context;
                    Android.Net.Uri uri = Android.Net.Uri.Parse(AppData.APKUrl);
                    DownloadManager manager = (DownloadManager)context.GetSystemService(Android.Content.Context.DownloadService);
                    //Download对象
                    var request = new DownloadManager.Request(uri);
                    //在手机Download目录的存放位置
                    request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, Android.App.Application.Context.PackageName + ".apk");
                    request.SetNotificationVisibility(DownloadVisibility.Visible);
                    request.SetMimeType(contentType);
                    //在通知显示的标题，描述
                    request.SetTitle("MOM更新下载");      //通知的标题
                    request.SetDescription("MOM更新下载"); //通知的描述
                    // The id returned by Enqueue is the one DownloadBroadcast is built with.
                    long downloadId = manager.Enqueue(request);//保存下载id
                    IntentFilter intentFilter = new IntentFilter(DownloadManager.ActionDownloadComplete);//下载完成请求 
                    intentFilter.AddAction(DownloadManager.ActionNotificationClicked);//通知被点击请求
                    intentFilter.AddAction(DownloadManager.ActionViewDownloads);
                    DownloadBroadcast receiver = new DownloadBroadcast(downloadId); //创建我的广播接收器
                    context.RegisterReceiver(receiver, intentFilter);//动态注册我的广播接收器
                    receiver.GetStatus(manager, action);
                });
            }
        }

        public async Task<bool> PrintFile(string jobName, string content)
        {
            if (jobName.StartsWith("Network:"))
            {
                try
                {
                    // Replace removes every "Network:" in the string, not only the leading one.
                    var strs = jobName.Replace("Network:", "").Split(':');
                    if (strs.Length != 2)
                    {
                        return false;
                    }
                    return await PrintFile(strs[0], strs[1], content);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.GetMessage());
                    Console.WriteLine(ex.StackTrace);
                    return false;
                }
            }
            else if (jobName.StartsWith("LocalHost:") && Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                PrintManager printManager = Platform.primaryBaseActivity.GetSystemService(Android.Content.Context.PrintService) as PrintManager;
                if (printManager == null) 
                {
                    return false;
                }
                // Print returns as soon as the job is queued, so true means only that the job has
                // not failed or been cancelled yet, not that it has printed. jobName also becomes
                // the name of the printed document.
                var job = printManager.Print(jobName, new FilePrintDocumentAdapter(jobName, content), null);
                return job != null && !job.IsFailed && !job.IsCancelled;
            }
            else
            {
                // Also reached for "LocalHost:" on Android versions older than 5.
                AndHUD.Shared.ShowToast(Android.App.Application.Context, "NotPrinterType:" + jobName, MaskType.Clear, TimeSpan.FromSeconds(2));
            }
            return false;
        }
        /// <summary>
        /// Both locks are static, so they are shared by all FileHelper instances. With a count of
        /// 1, only one print per transport runs at a time, but a Bluetooth print and a network
        /// print can still run at the same time.
        /// </summary>
        private static readonly SemaphoreSlim _blePrintLock = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim _netPrintLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Runs on the thread pool because the Java Socket.Connect call blocks; the connect is
        /// given a 2500 ms timeout. The lock is held from before the connect until after the socket
        /// is closed.
        /// </summary>
        private Task<bool> PrintFile(string ip, string port, string content)
        {
            return Task.Run(async () =>
            {
                // 네트워크 출력은 단일 인스턴스로 직렬화한다.
                await _netPrintLock.WaitAsync();
                Socket sock = null;
                try
                {
                    sock = new Socket();
                    SocketAddress sockaddr = new InetSocketAddress(ip, port.ConvertTo(9100));
                    sock.Connect(sockaddr, 2500);
                    if (sock != null && sock.IsConnected)
                    {
                        System.IO.Stream stream = sock.OutputStream;
                        // FlushAsync drains only the app's userspace buffer, not the TCP send
                        // buffer. A large upload (PDF bitmap or HTML image) may still be in flight
                        // when the caller disposes the image and the socket closes, which is why
                        // streamed prints came out blank or cut off. Pad the wait in proportion to
                        // the number of bytes written before the socket is torn down.
                        var counted = new CountingStream(stream);
                        if (await PrintHelper.GetTextByte(content, counted))
                        {
                            await stream.FlushAsync();
                            await Task.Delay(PrintStreamPacer.CalcDrainWaitMs(counted.BytesWritten));
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Connect and write errors are shown as a toast, and the method then returns
                    // false.
                    AndHUD.Shared.ShowToast(Android.App.Application.Context, ex.Message, MaskType.Clear, TimeSpan.FromSeconds(2));
                }
                finally
                {
                    try { sock?.OutputStream?.Close(); } catch { }
                    try { sock?.Close(); } catch { }
                    // Released only after both closes, so the next queued job never opens a socket
                    // while this one is still shutting down.
                    _netPrintLock.Release();
                }
                return false;
            });
        }
        /// <summary>
        /// Every call registers a new ScannerReceiver on the application context, so calling twice
        /// with the same action gives two receivers that both get each broadcast.
        /// </summary>
        public void SetScannerReceiver(string action)
        {
            // 스캐너 액션명이 비어 있으면 수신기를 등록하지 않는다.
            if (string.IsNullOrWhiteSpace(action))
            {
                return;
            }
            var mr = new ScannerReceiver();
            var mf = new IntentFilter(action);
            Android.App.Application.Context.RegisterReceiver(mr, mf);
        }
    }
    /// <summary>
    /// Sends an existing file to the Android print framework without changing it: layout reports
    /// one document of type Document, and write copies the file's bytes.
    /// </summary>
    public class FilePrintDocumentAdapter : PrintDocumentAdapter
    {
        /// <summary>
        /// Holds the file path that PrintFile passes in as content.
        /// </summary>
        private string _filePath;
        private string _fileName;
        //文件存储路径
        public FilePrintDocumentAdapter(string fileName, string filePath)
        {
            _fileName = fileName;
            _filePath = filePath;
        }
        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, Android.OS.CancellationSignal cancellationSignal, PrintDocumentAdapter.LayoutResultCallback callback, Android.OS.Bundle extras)
        {
            // The framework expects exactly one layout callback, so a cancelled request answers
            // with OnLayoutCancelled and returns.
            if (cancellationSignal.IsCanceled)
            {
                callback.OnLayoutCancelled();
                return;
            }
            else
            {
                PrintDocumentInfo.Builder builder = new PrintDocumentInfo.Builder(
                _fileName)
                .SetContentType(PrintContentType.Document);
                PrintDocumentInfo info = builder.Build();
                // Passing true reports that the layout changed, so the framework asks for OnWrite
                // again after each layout.
                callback.OnLayoutFinished(info, true);
            }
        }
        public override void OnFinish()
        {
            base.OnFinish();
        }
        /// <summary>
        /// Copies the whole file to the destination descriptor in 1024-byte chunks and reports
        /// AllPages, whatever page ranges were requested.
        /// </summary>
        public override void OnWrite(PageRange[] pages, Android.OS.ParcelFileDescriptor destination, Android.OS.CancellationSignal cancellationSignal, PrintDocumentAdapter.WriteResultCallback callback)
        {
            Java.IO.InputStream input = null;
            Java.IO.OutputStream output = null;

            try
            {
                input = new Java.IO.FileInputStream(_filePath);
                output = new Java.IO.FileOutputStream(destination.FileDescriptor);
                byte[] buf = new byte[1024];
                int bytesRead;
                // Java InputStream.Read returns -1 at end of stream, so testing for a value above
                // 0 ends the loop.
                while ((bytesRead = input.Read(buf)) > 0)
                {
                    output.Write(buf, 0, bytesRead);
                }
                callback.OnWriteFinished(new PageRange[] { PageRange.AllPages });
            }
            catch (Java.IO.FileNotFoundException ee)
            {
                ee.PrintStackTrace();
            }
            catch (Exception e)
            {
                CameraPreview.Logger.Log(e.GetBaseException().ToString());
            }
            finally
            {
                try
                {
                    input?.Close();
                    output?.Close();
                }
                catch (Java.IO.IOException e)
                {
                    e.PrintStackTrace();
                }
            }
        }
    }
}
