// Stand-in for the licence server, which can't be had here. It listens on loopback only and
// answers every request with a refusal in the reply format the program reads (LicenseResponse):
// no seat is ever activated and no licence file is ever handed out.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace LicenseServer
{
    public sealed class LicenseServerStandIn : IDisposable
    {
        private const string Refusal =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<lm:Message xmlns:lm=\"http://www.pellenix.com/namespaces/LM\">" +
            "<Result>REFUSED</Result>" +
            "<UserMessage>this licence server is a stand-in and activates no seat</UserMessage>" +
            "<NumFloatingSeats>0</NumFloatingSeats>" +
            "<Success>false</Success>" +
            "</lm:Message>";

        private readonly HttpListener listener = new HttpListener();
        private readonly Thread worker;

        public LicenseServerStandIn(int port)
        {
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            worker = new Thread(Serve) { IsBackground = true };
            worker.Start();
        }

        public string Address { get; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                byte[] body = Encoding.UTF8.GetBytes(Refusal);
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/xml; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
