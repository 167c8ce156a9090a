// Stands in for the product's server program: `dotnet run --project stubs/Server -- --urls http://127.0.0.1:8733`.
JALRANO.Server.ServerHost.Run(args);
