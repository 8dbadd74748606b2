// Stand-in for the SaaS parsing web service, which cannot be had here. It serves the four calls the
// editors' proxies make (ListData, GetData, SetData, DeleteData) as SOAP 1.1 over HTTP on
// 127.0.0.1, for two regions (NA and EU) at their own URL paths, each with the accounts given at
// start, and keeps each account's lists in memory.
//
//   mono ParsingService.StandIn.exe --port 8731 --na ID:KEY --eu ID:KEY
//
// serves http://127.0.0.1:8731/na/ParsingService.asmx and http://127.0.0.1:8731/eu/ParsingService.asmx.

using System;
using System.Collections.Generic;
using System.Threading;

namespace ParsingService.StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 8731;
            // Region, then ID:KEY.
            var accounts = new List<string[]>();
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--na":
                    case "--eu":
                        accounts.Add(new[] { args[i].Substring(2), args[i + 1] });
                        break;
                    default:
                        Console.Error.WriteLine("usage: ParsingService.StandIn.exe --port N [--na ID:KEY]... [--eu ID:KEY]...");
                        return 2;
                }
            }

            var server = new Server(port);
            foreach (var account in accounts)
            {
                var colon = account[1].IndexOf(':');
                server.AddAccount(account[0], account[1].Substring(0, colon), account[1].Substring(colon + 1));
            }
            server.Start();
            Console.WriteLine("Parsing service stand-in: " + server.Url("na") + " ; " + server.Url("eu"));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
