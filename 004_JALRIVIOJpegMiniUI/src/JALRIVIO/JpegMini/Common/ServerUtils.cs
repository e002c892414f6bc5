using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using JALRIVIO.JPEGMini.Common.TrialLicense;
using Newtonsoft.Json;

namespace JALRIVIO.JPEGMini.Common
{
    /// <summary>
    /// Talks to the vendor's servers (licence, trial, update), every one reached at a route of SharedServices' server
    /// address.
    /// </summary>
    public sealed class ServerUtils
    {
        private static readonly ServerUtils instance = new ServerUtils();

        public static ServerUtils Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Signs the user up for a trial; the Data of a granted sign-up is the token that IsTrialValid takes.
        /// </summary>
        public Task<ApiResult<string>> RegisterForTrial(string name, string email)
        {
            return Task.Run(() => AskTrialServer("trial/register", "name", name, "email", email, "machine", CommonHelpers.GetMachineId()));
        }

        /// <summary>
        /// The Data of a valid trial is the trial licence key to activate.
        /// </summary>
        public Task<ApiResult<string>> IsTrialValid(string token)
        {
            return Task.Run(() => AskTrialServer("trial/validate", "token", token));
        }

        /// <summary>
        /// Readies the HTTP stack for a request: TLS 1.2 for https addresses, no 100-continue round trip before a post.
        /// </summary>
        public void CreateNewRequest()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            ServicePointManager.Expect100Continue = false;
        }

        /// <summary>
        /// Posts the name/value pairs as a form to a route of the server. Returns the HTTP status of the answer, 0 when
        /// the server could not be reached, and the answer's text.
        /// </summary>
        public int Post(string route, out string answer, params string[] form)
        {
            var body = new StringBuilder();
            for (var i = 0; i + 1 < form.Length; i += 2)
            {
                body.Append(i == 0 ? string.Empty : "&").Append(form[i]).Append('=')
                    .Append(Uri.EscapeDataString(form[i + 1] ?? string.Empty));
            }
            return Send(route, Encoding.UTF8.GetBytes(body.ToString()), out answer);
        }

        public int Get(string route, out string answer)
        {
            return Send(route, null, out answer);
        }

        private int Send(string route, byte[] form, out string answer)
        {
            CreateNewRequest();
            var request = (HttpWebRequest)WebRequest.Create(global::SharedServices.SharedServices.ServerAddress(route));
            request.Method = form == null ? "GET" : "POST";
            try
            {
                if (form != null)
                {
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = form.Length;
                    using (var stream = request.GetRequestStream())
                        stream.Write(form, 0, form.Length);
                }
                using (var response = (HttpWebResponse)request.GetResponse())
                    return Read(response, out answer);
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                using (var response = (HttpWebResponse)e.Response)
                    return Read(response, out answer);
            }
            catch (WebException e)
            {
                LoggerService.Current.Warn("Server route " + route + " not reached: " + e.Message);
                answer = null;
                return 0;
            }
        }

        private static int Read(HttpWebResponse response, out string answer)
        {
            using (var reader = new StreamReader(response.GetResponseStream()))
                answer = reader.ReadToEnd();
            return (int)response.StatusCode;
        }

        /// <summary>
        /// Only an OK answer that says so grants the call.
        /// </summary>
        private ApiResult<string> AskTrialServer(string route, params string[] form)
        {
            string answer;
            if (Post(route, out answer, form) != (int)HttpStatusCode.OK)
                return new ApiResult<string>();
            try
            {
                return JsonConvert.DeserializeObject<ApiResult<string>>(answer) ?? new ApiResult<string>();
            }
            catch (JsonException)
            {
                return new ApiResult<string>();
            }
        }
    }
}
