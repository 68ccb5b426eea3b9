using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Cyrivik.APICore.Enums;

namespace Cyrivik.APICore.Support
{
    /// <summary>
    /// Sends one request to the web service and returns the reply's text. PostItems go into a
    /// form body for Post and onto the query string for Get.
    /// </summary>
    public class PostSubmitter
    {
        private readonly NameValueCollection _PostItems = new NameValueCollection();

        public string Url { get; set; }

        public PostTypeEnum Type { get; set; }

        public NameValueCollection PostItems { get { return _PostItems; } }

        /// <summary>
        /// An HTTP error reply throws WebException.
        /// </summary>
        public string Post()
        {
            string Data = string.Join("&", _PostItems.AllKeys.Select(Key => Uri.EscapeDataString(Key) + "=" + Uri.EscapeDataString(_PostItems[Key] ?? string.Empty)));
            string RequestUrl = Type == PostTypeEnum.Get && Data.Length > 0 ? Url + (Url.Contains("?") ? "&" : "?") + Data : Url;
            HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(RequestUrl);
            Request.Method = Type == PostTypeEnum.Post ? "POST" : "GET";
            if (Type == PostTypeEnum.Post)
            {
                byte[] Body = Encoding.UTF8.GetBytes(Data);
                Request.ContentType = "application/x-www-form-urlencoded";
                Request.ContentLength = Body.Length;
                using (Stream RequestStream = Request.GetRequestStream())
                    RequestStream.Write(Body, 0, Body.Length);
            }
            using (WebResponse Response = Request.GetResponse())
            using (StreamReader Reader = new StreamReader(Response.GetResponseStream(), Encoding.UTF8))
                return Reader.ReadToEnd();
        }
    }
}
