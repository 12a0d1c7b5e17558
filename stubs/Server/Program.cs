// Stands in for the company's HR and attendance portal (its API for the phone app, its sign-in,
// its web pages and the collector of the app's logs), which cannot be had here.
// Start: dotnet run --project stubs/Server [--urls http://127.0.0.1:5080] [--TokenLifetimeSeconds 3600]
//        [--Seed path/to/seed.json] [--LogsFolder folder]

PortalStandIn.Portal.Build(args).Run();
