/*
 * Tests that one API call sends the application title to the configured URL and acts on the
 * command in the reply. A local HttpListener stands in for the server: a background task takes
 * exactly one request, answers with a ChangeApiKeyTo command and returns the request body. The
 * test then checks that body and the lines the log file gained during the call.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AbSettings;
using Xunit;

namespace PDFCompressor.Tests
{
    public class ApiCallTests
    {
        public ApiCallTests()
        {
            TestEnvironment.Init();
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick a free loopback port, which is read back and
        /// released for the HttpListener to use.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void CallSendsTheTitleAndHandlesChangeApiKeyTo()
        {
            string url = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Serves one request only; the body is returned so it can be asserted after the call
            // has finished.
            Task<string> server = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes("<commands><ChangeApiKeyTo>new-key</ChangeApiKeyTo></commands>");
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
                return body;
            });
            G.log("before the call");
            // The log file's length is taken here so that only text added by the call is searched
            // later.
            long logLength = new FileInfo(G.GetLogFilePath()).Length;

            try
            {
                G.S.ApiUrl = url;
                new ApplicationTemplateApiCall().Call(false);
            }
            finally
            {
                // Runs even if the call throws, so the URL setting and the listener do not leak
                // into other tests.
                G.S.ApiUrl = null;
                listener.Stop();
            }

            Assert.True(server.Wait(TimeSpan.FromSeconds(10)));
            // The title is expected form-encoded: EscapeDataString turns a space into %20, which
            // is then written as "+", so "A B" becomes "A+B".
            Assert.Contains("strangeKey=" + Uri.EscapeDataString(G.S.ApplicationTitle).Replace("%20", "+"), server.Result);
            byte[] logBytes = File.ReadAllBytes(G.GetLogFilePath());
            // Decodes only the bytes past the earlier length, as UTF-8.
            string log = Encoding.UTF8.GetString(logBytes, (int)logLength, logBytes.Length - (int)logLength);
            Assert.Contains("Replacing key", log);
        }
    }
}
