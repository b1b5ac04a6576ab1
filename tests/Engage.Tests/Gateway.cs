using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ValtaTra.Engage.Models.Mobile;

/// <summary>
/// A portal gateway on 127.0.0.1 for the tests: it reads each SOAP call (operation, the
/// parameters of its paramsXml, the token) and answers the Message the test's handler gives.
/// </summary>
sealed class Gateway : IDisposable
{
    static readonly XNamespace Tempuri = "http://tempuri.org/";
    readonly HttpListener listener = new HttpListener();
    readonly Func<Call, Message> handler;

    public Gateway(Func<Call, Message> handler)
    {
        this.handler = handler;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/PortalGateway.svc";
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public string Url { get; }

    public List<Call> Calls { get; } = new List<Call>();

    public record Call(string Action, string ParamsXml, Dictionary<string, string> Parameters, string Token);

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch { return; }
            var body = XDocument.Load(context.Request.InputStream).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
            var paramsXml = (string)body.Element(Tempuri + "paramsXml") ?? "";
            var call = new Call(context.Request.Headers["SOAPAction"].Trim('"'), paramsXml,
                XElement.Parse("<p>" + paramsXml + "</p>").Elements().ToDictionary(p => (string)p.Attribute("name"), p => p.Value),
                (string)body.Element(Tempuri + "authToken"));
            lock (Calls) Calls.Add(call);
            var op = body.Name.LocalName;
            var result = new MemoryStream();
            new DataContractSerializer(typeof(Message), op + "Result", Tempuri.NamespaceName).WriteObject(result, handler(call));
            var envelope = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                $"<{op}Response xmlns=\"{Tempuri.NamespaceName}\">{XElement.Parse(Encoding.UTF8.GetString(result.ToArray()))}</{op}Response></s:Body></s:Envelope>";
            var bytes = Encoding.UTF8.GetBytes(envelope);
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
