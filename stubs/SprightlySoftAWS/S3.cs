// Stand-in for the SprightlySoft S3 client library (namespace SprightlySoftAWS.S3), which is not
// served by any package registry. Only the members that the API core calls are here, and they do
// the real work: path-style request URLs, the S3 HMAC-SHA1 "AWS key:signature" authorization
// value, PUT of a local file and GET into a local file over HTTP with progress events, and the
// base64 MD5 of a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace SprightlySoftAWS.S3
{
    public delegate void ProgressChangedEventHandler();

    /// <summary>
    /// What Upload and Download share: the URL, the signature, the headers and the progress.
    /// </summary>
    public abstract class Transfer
    {
        public event ProgressChangedEventHandler ProgressChangedEvent;

        public long BytesTransfered { get; protected set; }
        public long BytesTotal { get; protected set; }
        public string ErrorDescription { get; protected set; }

        /// <summary>
        /// Path-style URL: endpoint/bucket/key. An endpoint that names its scheme keeps it;
        /// otherwise UseSSL picks https or http.
        /// </summary>
        public string BuildS3RequestURL(bool UseSSL, string RequestEndpoint, string BucketName, string KeyName, string QueryString)
        {
            string Endpoint = RequestEndpoint.Contains("://") ? RequestEndpoint : (UseSSL ? "https://" : "http://") + RequestEndpoint;
            string Key = string.Join("/", KeyName.Split('/').Select(Uri.EscapeDataString));
            return Endpoint.TrimEnd('/') + "/" + BucketName + "/" + Key + (string.IsNullOrEmpty(QueryString) ? "" : "?" + QueryString);
        }

        /// <summary>
        /// Signs method, Content-MD5, Content-Type, Date, the x-amz- headers (lower case, sorted)
        /// and the resource path with the secret key.
        /// </summary>
        public string GetS3AuthorizationValue(string RequestURL, string RequestMethod, Dictionary<string, string> ExtraRequestHeaders, string AWSAccessKeyId, string AWSSecretAccessKey)
        {
            return "AWS " + AWSAccessKeyId + ":" + Sign(StringToSign(RequestMethod, ExtraRequestHeaders, new Uri(RequestURL).AbsolutePath), AWSSecretAccessKey);
        }

        public static string StringToSign(string Method, IDictionary<string, string> Headers, string Resource)
        {
            Func<string, string> Header = Name => Headers.Where(h => string.Equals(h.Key, Name, StringComparison.OrdinalIgnoreCase)).Select(h => h.Value).FirstOrDefault() ?? "";
            var AmzHeaders = Headers.Where(h => h.Key.StartsWith("x-amz-", StringComparison.OrdinalIgnoreCase))
                .Select(h => h.Key.ToLowerInvariant() + ":" + h.Value.Trim() + "\n").OrderBy(h => h, StringComparer.Ordinal);
            return Method + "\n" + Header("Content-MD5") + "\n" + Header("Content-Type") + "\n" + Header("Date") + "\n" + string.Concat(AmzHeaders) + Resource;
        }

        public static string Sign(string Text, string SecretKey)
        {
            using (var Hmac = new HMACSHA1(Encoding.UTF8.GetBytes(SecretKey)))
                return Convert.ToBase64String(Hmac.ComputeHash(Encoding.UTF8.GetBytes(Text)));
        }

        protected HttpWebRequest CreateRequest(string RequestURL, string RequestMethod, Dictionary<string, string> Headers)
        {
            BytesTransfered = BytesTotal = 0;
            ErrorDescription = null;
            var Request = (HttpWebRequest)WebRequest.Create(RequestURL);
            Request.Method = RequestMethod;
            foreach (var Header in Headers)
            {
                if (string.Equals(Header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) Request.ContentType = Header.Value;
                else if (string.Equals(Header.Key, "Date", StringComparison.OrdinalIgnoreCase)) Request.Date = DateTime.Parse(Header.Value);
                else Request.Headers[Header.Key] = Header.Value;
            }
            return Request;
        }

        /// <summary>
        /// Copies in blocks and raises ProgressChangedEvent after each one.
        /// </summary>
        protected void Copy(Stream From, Stream To)
        {
            byte[] Buffer = new byte[65536];
            int Read;
            while ((Read = From.Read(Buffer, 0, Buffer.Length)) > 0)
            {
                To.Write(Buffer, 0, Read);
                BytesTransfered += Read;
                ProgressChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// Runs the transfer; a failure becomes false with ErrorDescription, including the body
        /// of an error reply.
        /// </summary>
        protected bool Run(Action Work)
        {
            try
            {
                Work();
                return true;
            }
            catch (WebException ex)
            {
                ErrorDescription = ex.Message;
                if (ex.Response != null)
                    using (var Reader = new StreamReader(ex.Response.GetResponseStream()))
                        ErrorDescription += " " + Reader.ReadToEnd();
                return false;
            }
            catch (Exception ex)
            {
                ErrorDescription = ex.Message;
                return false;
            }
        }
    }

    public class Upload : Transfer
    {
        public bool UploadFile(string RequestURL, string RequestMethod, Dictionary<string, string> ExtraRequestHeaders, string LocalFileName)
        {
            return Run(() =>
            {
                var Request = CreateRequest(RequestURL, RequestMethod, ExtraRequestHeaders);
                using (var Local = File.OpenRead(LocalFileName))
                {
                    BytesTotal = Request.ContentLength = Local.Length;
                    Request.AllowWriteStreamBuffering = false;
                    using (var Remote = Request.GetRequestStream())
                        Copy(Local, Remote);
                }
                Request.GetResponse().Close();
            });
        }
    }

    public class Download : Transfer
    {
        public bool DownloadFile(string RequestURL, string RequestMethod, Dictionary<string, string> ExtraRequestHeaders, string LocalFileName, bool ResumeDownload)
        {
            return Run(() =>
            {
                var Request = CreateRequest(RequestURL, RequestMethod, ExtraRequestHeaders);
                using (var Response = Request.GetResponse())
                using (var Remote = Response.GetResponseStream())
                using (var Local = File.Create(LocalFileName))
                {
                    BytesTotal = Response.ContentLength;
                    Copy(Remote, Local);
                }
            });
        }
    }

    public class CalculateHash
    {
        /// <summary>
        /// Base64 of the file's MD5, the form that the Content-MD5 header takes.
        /// </summary>
        public string CalculateMD5FromFile(string FileName)
        {
            using (var Md5 = MD5.Create())
            using (var Local = File.OpenRead(FileName))
                return Convert.ToBase64String(Md5.ComputeHash(Local));
        }
    }
}
