using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;

namespace WebAuditReport.Tests
{
    /// <summary>
    /// One browser session on the running application (start.sh: nginx in front of
    /// fastcgi-mono-server4) at the ReportHost setting, its pages built from their markup.
    /// </summary>
    class HostSession
    {
        static HostSession()
        {
            // WebSession swaps the configuration system while System.Web loads: wait for it
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(WebSession).TypeHandle);
        }

        private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
        {
            BaseAddress = new Uri(ConfigurationManager.AppSettings["ReportHost"]),
            Timeout = TimeSpan.FromMinutes(3),
        };

        /// <summary>The address of the last page, after redirects.</summary>
        public Uri Address { get; private set; }

        public string Get(string path)
        {
            return Send(() => new HttpRequestMessage(HttpMethod.Get, path));
        }

        /// <summary>Posts the form fields back to the page, as its form does.</summary>
        public string Post(string path, Dictionary<string, string> form)
        {
            return Send(() => new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>The hidden fields of the page's form by name, with their values.</summary>
        public static Dictionary<string, string> HiddenFields(string html)
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, @"<input[^>]*type=""hidden""[^>]*>"))
            {
                Match name = Regex.Match(input.Value, @"name=""([^""]*)"""), value = Regex.Match(input.Value, @"value=""([^""]*)""");
                if (name.Success)
                    fields[WebUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            return fields;
        }

        /// <summary>The host answers once fastcgi-mono-server4 is up, so a start is waited for.</summary>
        private string Send(Func<HttpRequestMessage> request)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    HttpResponseMessage response = m_client.SendAsync(request()).Result;
                    if (response.StatusCode != HttpStatusCode.BadGateway || attempt == 30)
                    {
                        Address = response.RequestMessage.RequestUri;
                        return response.Content.ReadAsStringAsync().Result;
                    }
                }
                catch (AggregateException) when (attempt < 30)
                {
                }
                Thread.Sleep(2000);
            }
        }
    }
}
