using System;
using System.Configuration;
using ParsingService.StandIn;
using Xunit;

namespace Pelriren.Tests
{
    /// <summary>
    /// Starts the stand-in of the parsing service for the SaaS tests, on 127.0.0.1 at the port
    /// that the tests' ParsingService.Urls setting names, and stops it at the end. Mono reads the
    /// settings once, before a test could change them, so App.config names a port that is free.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public readonly Server Server = new Server(new Uri(ConfigurationManager.AppSettings["ParsingService.Urls"].Split(';')[0]).Port);

        public StandIn()
        {
            Server.Start();
        }

        /// <summary>
        /// A new account known in the region(s) given, so that each test has lists of its own.
        /// </summary>
        public string[] Account(params string[] regions)
        {
            var account = new[] { "account-" + Guid.NewGuid().ToString("N"), "key-" + Guid.NewGuid().ToString("N") };
            foreach (var region in regions)
            {
                Server.AddAccount(region, account[0], account[1]);
            }
            return account;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInCollection : ICollectionFixture<StandIn>
    {
    }
}
