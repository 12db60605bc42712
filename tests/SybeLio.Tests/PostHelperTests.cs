/*
 * Tests PostHelper over real loopback sockets: the MD5 helper, a form POST to a one-request
 * HttpListener that records what arrived and answers with fixed JSON, the empty result when
 * nothing listens on the port, and ConvertJsonString on bad and good JSON.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SybeLio.Tests
{
    public class PostHelperTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick an unused port, and stopping at once frees the
        /// number for the test, either for its own server or, in the no-listener test, for a
        /// refused connection.
        /// </summary>
        private static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        [Fact]
        public void Getmd5_GivesLowercaseHexOfUtf8()
        {
            var ph = new PostHelper();
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ph.getmd5("abc"));
            // The non-ASCII input checks that the hash is taken over the multi-byte UTF-8 bytes.
            Assert.Equal("11289a9c3dbe0fb8810cf271903fc8ac", ph.getmd5("黄金"));
        }

        [Fact]
        public async Task PostHttp_PostsTheBodyAsFormAndReturnsTheReply()
        {
            int port = FreePort();
            string prefix = "http://127.0.0.1:" + port + "/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            string received = null, method = null, contentType = null, query = null;
            // Serves exactly one request on a worker thread, records its method, content type,
            // query and body, then replies with fixed JSON that holds a non-ASCII character.
            var serve = Task.Run(() =>
            {
                var context = listener.GetContext();
                method = context.Request.HttpMethod;
                contentType = context.Request.ContentType;
                query = context.Request.Url.Query;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    received = reader.ReadToEnd();
                }
                byte[] reply = Encoding.UTF8.GetBytes("{\"ret\":200,\"msg\":\"好\"}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });

            string result = await Task.Run(() => new PostHelper().PostHttp(prefix + "?service=Index.ShowList", "sign=abc&user_id=10001&name=金条"));
            // Awaiting the server task makes the recorded fields safe to read and rethrows any
            // exception raised while serving.
            await serve;

            Assert.Equal("{\"ret\":200,\"msg\":\"好\"}", result);
            Assert.Equal("POST", method);
            Assert.StartsWith("application/x-www-form-urlencoded", contentType);
            Assert.Equal("?service=Index.ShowList", query);
            Assert.Equal("sign=abc&user_id=10001&name=金条", received);
        }

        [Fact]
        public void PostHttp_ReturnsEmptyWhenNothingListens()
        {
            string url = "http://127.0.0.1:" + FreePort() + "/?service=Index.ShowList";
            Assert.Equal("", new PostHelper().PostHttp(url, "sign=abc"));
        }

        [Fact]
        public void ConvertJsonString_GivesEmptyForEmptyOrNonJsonText()
        {
            var ph = new PostHelper();
            Assert.Equal("", ph.ConvertJsonString(""));
            Assert.Equal("", ph.ConvertJsonString("<html>502 Bad Gateway</html>"));
            // A truncated object gives the same empty result as non-JSON text.
            Assert.Equal("", ph.ConvertJsonString("{\"ret\":200,"));
        }

        [Fact]
        public void ConvertJsonString_KeepsTheSameObject()
        {
            string reply = "{\"ret\":200,\"data\":{\"code\":0,\"info\":[{\"main_9\":\"380.50\"}]},\"msg\":\"\"}";
            string converted = new PostHelper().ConvertJsonString(reply);
            Assert.True(JToken.DeepEquals(JObject.Parse(reply), JObject.Parse(converted)));
            // DeepEquals shows the content is unchanged, and the newline shows the text was
            // reformatted across lines.
            Assert.Contains("\n", converted);
        }
    }
}
