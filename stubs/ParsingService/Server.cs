// Stand-in for the SaaS parsing web service: the HTTP listener and the four SOAP calls.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ParsingService.StandIn
{
    public sealed class Server : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ns = "http://pelriren.example/ParsingService/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly int _port;
        // Region, then account ID, then service key.
        private readonly Dictionary<string, Dictionary<string, string>> _accounts = new Dictionary<string, Dictionary<string, string>>
        {
            { "na", new Dictionary<string, string>() },
            { "eu", new Dictionary<string, string>() }
        };
        // "region/account ID", then the list key Name.Type.Culture.
        private readonly Dictionary<string, Dictionary<string, StoredList>> _lists = new Dictionary<string, Dictionary<string, StoredList>>();

        private sealed class StoredList
        {
            public string Name, Type, Culture, Timestamp;
            public XElement ContentBytes, Content;
        }

        public Server(int port)
        {
            _port = port;
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public string Url(string region)
        {
            return "http://127.0.0.1:" + _port + "/" + region + "/ParsingService.asmx";
        }

        public void AddAccount(string region, string accountId, string serviceKey)
        {
            _accounts[region][accountId] = serviceKey;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Reply(context, 500, new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message)));
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var region = context.Request.Url.AbsolutePath.Trim('/').Split('/')[0].ToLowerInvariant();
            XElement call;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                call = XDocument.Load(reader).Root.Element(Soap + "Body").Elements().First();
            }

            string Arg(string name) => (string)call.Element(Ns + name);
            var method = call.Name.LocalName;
            XElement result;
            lock (_lists)
            {
                if (!_accounts.ContainsKey(region) || !_accounts[region].TryGetValue(Arg("accountId") ?? "", out var key) || key != Arg("serviceKey"))
                {
                    result = Result("Error", "AuthenticationError", "The account ID or service key is not known in this region.");
                }
                else
                {
                    var account = region + "/" + Arg("accountId");
                    if (!_lists.TryGetValue(account, out var lists))
                    {
                        _lists[account] = lists = new Dictionary<string, StoredList>(StringComparer.OrdinalIgnoreCase);
                    }

                    switch (method)
                    {
                        case "ListData":
                            result = ListData(lists, Arg("type"));
                            break;
                        case "GetData":
                            result = GetData(lists, Arg("name"));
                            break;
                        case "SetData":
                            result = SetData(lists, call.Element(Ns + "request"));
                            break;
                        case "DeleteData":
                            result = lists.Remove(Arg("name") ?? "")
                                ? Result("Success", "None", "The data was deleted.")
                                : Result("NoDataFound", "None", "No data named '" + Arg("name") + "' was found.");
                            break;
                        default:
                            throw new InvalidOperationException("Unknown call " + method + ".");
                    }
                }
            }

            result.Name = Ns + method + "Result";
            Reply(context, 200, new XElement(Ns + method + "Response", result));
        }

        private static XElement ListData(Dictionary<string, StoredList> lists, string type)
        {
            var found = lists.Where(l => string.Equals(l.Value.Type, type, StringComparison.OrdinalIgnoreCase)).ToList();
            if (found.Count == 0)
            {
                return Result("NoDataFound", "None", "No " + type + " data was found.");
            }

            var result = Result("Success", "None", found.Count + " lists found.");
            result.Add(new XElement(Ns + "DataList", found.Select(l => new XElement(Ns + "Data",
                new XElement(Ns + "Key", l.Key),
                new XElement(Ns + "Name", l.Value.Name),
                new XElement(Ns + "Type", l.Value.Type),
                new XElement(Ns + "Culture", l.Value.Culture),
                new XElement(Ns + "Timestamp", l.Value.Timestamp)))));
            return result;
        }

        private static XElement GetData(Dictionary<string, StoredList> lists, string name)
        {
            if (!lists.TryGetValue(name ?? "", out var list))
            {
                return Result("NoDataFound", "None", "No data named '" + name + "' was found.");
            }

            var result = Result("Success", "None", "The data was found.");
            result.Add(list.ContentBytes, list.Content);
            return result;
        }

        private static XElement SetData(Dictionary<string, StoredList> lists, XElement request)
        {
            var list = new StoredList
            {
                Name = (string)request?.Element(Ns + "Name"),
                Type = (string)request?.Element(Ns + "Type"),
                Culture = (string)request?.Element(Ns + "Culture"),
                Timestamp = DateTime.UtcNow.ToString("o"),
                ContentBytes = request?.Element(Ns + "ContentBytes"),
                Content = request?.Element(Ns + "Content")
            };
            if (string.IsNullOrEmpty(list.Name) || string.IsNullOrEmpty(list.Type) || string.IsNullOrEmpty(list.Culture))
            {
                return Result("Error", "InvalidRequest", "Name, Type and Culture are required.");
            }

            lists[list.Name + "." + list.Type + "." + list.Culture] = list;
            return Result("Success", "None", "The data was stored.");
        }

        private static XElement Result(string code, string subCode, string message)
        {
            return new XElement(Ns + "Result", new XElement(Ns + "Code", code), new XElement(Ns + "SubCode", subCode), new XElement(Ns + "Message", message));
        }

        private static void Reply(HttpListenerContext context, int status, XElement body)
        {
            var envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body)));
            var bytes = Encoding.UTF8.GetBytes(envelope.Declaration + envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
