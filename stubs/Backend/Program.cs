// Stand-in for the servers both apps call (see BackendServer). Started with, for example:
//   dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
Backend.BackendServer.Create(args).Run();
