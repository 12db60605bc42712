/*
 * Covers the client's talk with the server. getmd5 builds the hashes for passwords and request
 * signs, PostHttp sends a form body through one shared HttpClient and returns the reply text, and
 * ConvertJsonString re-indents that text or turns any failure into "", so callers can test for
 * failure in one place.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SybeLio
{
    /// <summary>
    /// 与交易服务器通讯：签名用的 MD5、表单 POST 和回复的 JSON 整理
    /// </summary>
    public class PostHelper
    {
        /// <summary>
        /// Static, so every PostHelper instance shares one client and its connections; a request
        /// that runs past 10 seconds throws, and PostHttp then returns "".
        /// </summary>
        private static readonly HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// UTF-8 字节的 MD5，小写十六进制
        /// </summary>
        public string getmd5(string str)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(str));
            // The 16 hash bytes become 32 lowercase hex characters.
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        /// <summary>
        /// 原样发送表单正文，返回回复正文；请求失败时返回 ""
        /// </summary>
        public string PostHttp(string url, string body)
        {
            try
            {
                // The body is sent exactly as built; none of its values are URL-encoded here.
                var content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
                using (var response = client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    // A non-success HTTP status does not throw, so the text of an error reply
                    // comes back like a normal reply.
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return "";
            }
        }

        /// <summary>
        /// 把回复整理成缩进的 JSON 便于在控制台查看；空的或不是 JSON 的文本返回 ""
        /// </summary>
        public string ConvertJsonString(string str)
        {
            try
            {
                // A null or empty reply, which is what PostHttp gives on failure, makes the reader
                // throw a JsonException, so it comes back as "".
                var token = JToken.ReadFrom(new JsonTextReader(new StringReader(str ?? "")));
                return token.ToString(Formatting.Indented);
            }
            catch (JsonException)
            {
                return "";
            }
        }
    }
}
