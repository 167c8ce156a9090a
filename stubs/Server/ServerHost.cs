// Stands in for the product's server host (IIS): serves JALRANOService at /JALRANOService on 127.0.0.1, and <data>/apk at /apk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALRANO.API.JALRANOService;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using SoapCore;

namespace JALRANO.Server
{
    /// <summary>
    /// A running server. Settings (command line `--Name value`): `urls` (default http://127.0.0.1:8733; only 127.0.0.1 is accepted),
    /// `Data` (the data folder: database file, files/, printers/, sms/, apk/; default ./data beside the program),
    /// `Plugins` (folders holding plug-in DLLs, separated by ';'; default: each part's */bin/*/net10.0/ in the repository).
    /// </summary>
    public sealed class ServerHost : IDisposable
    {
        private readonly WebApplication app;

        public Database Database { get; }
        public string DataFolder { get; }
        public int Port { get; }
        /// <summary>The service address, as the client's AppData.ServiceURL builds it.</summary>
        public string ServiceUrl => "http://127.0.0.1:" + Port + "/JALRANOService";

        private ServerHost(string[] args, int? port)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var urls = port.HasValue ? "http://127.0.0.1:" + port : builder.Configuration["urls"] ?? "http://127.0.0.1:8733";
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
                if (new Uri(url).Host != "127.0.0.1") throw new ArgumentException("The stand-in binds to 127.0.0.1 only: " + url);
            builder.WebHost.UseUrls(urls);

            DataFolder = Path.GetFullPath(builder.Configuration["Data"] ?? Path.Combine(AppContext.BaseDirectory, "data"));
            Directory.CreateDirectory(DataFolder);
            Directory.CreateDirectory(Path.Combine(DataFolder, "apk"));
            // The seed's files (stubs/Server/files/) are put in <data>/files/ at each start, as the seed rows in the database.
            foreach (var file in Directory.EnumerateFiles(Path.Combine(AppContext.BaseDirectory, "files"), "*", SearchOption.AllDirectories))
            {
                var to = Path.Combine(DataFolder, Path.GetRelativePath(AppContext.BaseDirectory, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            var pluginFolders = (builder.Configuration["Plugins"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(Path.GetFullPath).ToList();
            Database = new Database(Path.Combine(DataFolder, "jalrano.db"), Path.Combine(AppContext.BaseDirectory, "sql"));
            var service = new JALRANOService(Database, DataFolder, pluginFolders);

            builder.Services.AddSoapCore();
            builder.Services.AddSingleton(ServiceDispatch.Create(service));
            app = builder.Build();
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = new PhysicalFileProvider(Path.Combine(DataFolder, "apk")),
                RequestPath = "/apk",
                ServeUnknownFileTypes = true,
            });
            ((IApplicationBuilder)app).UseSoapEndpoint<IMUYAService>("/JALRANOService", new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
            Port = port ?? new Uri(urls.Split(';')[0]).Port;
        }

        /// <summary>Starts a server in this process on 127.0.0.1:<paramref name="port"/> (0: a free port) with its data in <paramref name="dataFolder"/>.</summary>
        public static ServerHost Start(int port, string dataFolder, string pluginFolders = null)
        {
            if (port == 0) port = FreePort();
            var args = new List<string> { "--Data", dataFolder };
            if (pluginFolders != null) args.AddRange(new[] { "--Plugins", pluginFolders });
            var host = new ServerHost(args.ToArray(), port);
            host.app.StartAsync().GetAwaiter().GetResult();
            return host;
        }

        /// <summary>Runs until stopped (the program's entry).</summary>
        public static void Run(string[] args)
        {
            var host = new ServerHost(args, null);
            Console.WriteLine("JALRANO server stand-in: " + host.ServiceUrl + "  data: " + host.DataFolder);
            host.app.Run();
        }

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The folder holding JALRANO.sln above the program, or null.</summary>
        public static string RepositoryRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "JALRANO.sln"))) return dir.FullName;
            return null;
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            Database.Dispose();
        }
    }
}
