// Stand-in for the Cyrivik web service and its S3 storage: an HttpListener on localhost that
// serves every interface the API core calls under /api/, in the reply shapes its operations
// read ({"status": "OK"|"FAIL", "result": ...}), and S3 PUT/GET of /bucket/key checked against
// the signing user's keys. The data is the Store's, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using SprightlySoftAWS.S3;

namespace CyrivikService
{
    public class Service
    {
        readonly Store TheStore;
        readonly HttpListener Listener = new HttpListener();

        public Service(string SeedJson)
        {
            TheStore = Store.Load(SeedJson);
        }

        public void Start(int Port)
        {
            Listener.Prefixes.Add("http://localhost:" + Port + "/");
            Listener.Start();
            new Thread(() =>
            {
                while (Listener.IsListening)
                {
                    HttpListenerContext Context;
                    try { Context = Listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(Context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            Listener.Close();
        }

        void Handle(HttpListenerContext Context)
        {
            try
            {
                string Path = Context.Request.Url.AbsolutePath;
                if (Path.StartsWith("/api/")) Api(Context, Path.Substring(5));
                else Storage(Context);
            }
            catch (Exception ex)
            {
                Reply(Context, 500, "text/plain", Encoding.UTF8.GetBytes(ex.ToString()));
            }
        }

        static void Reply(HttpListenerContext Context, int Status, string ContentType, byte[] Body)
        {
            Context.Response.StatusCode = Status;
            Context.Response.ContentType = ContentType;
            Context.Response.ContentLength64 = Body.Length;
            Context.Response.OutputStream.Write(Body, 0, Body.Length);
            Context.Response.Close();
        }

        #region Web service
        void Api(HttpListenerContext Context, string Interface)
        {
            var Query = Context.Request.QueryString;
            var Form = new Dictionary<string, string>();
            if (Context.Request.HasEntityBody)
                using (var Reader = new StreamReader(Context.Request.InputStream, Encoding.UTF8))
                    foreach (string Pair in Reader.ReadToEnd().Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                        Form[Uri.UnescapeDataString(Pair.Split('=')[0])] = Uri.UnescapeDataString(Pair.Substring(Pair.IndexOf('=') + 1));
            Func<string, string> Field = Name => Form.ContainsKey(Name) ? Form[Name] : null;
            Func<string, int> Number = Name => int.Parse(Query[Name] ?? "0");
            string Space = Query["space"];

            JToken Result;
            try
            {
                lock (TheStore)
                    Result = Answer(Interface, Query["key"], Space, Number, Query, Field);
            }
            catch (ServiceException ex)
            {
                Reply(Context, 200, "application/json", Encoding.UTF8.GetBytes(new JObject(new JProperty("status", "FAIL"), new JProperty("result", new JObject(new JProperty("message", ex.Message)))).ToString()));
                return;
            }
            if (Result == null)
            {
                Reply(Context, 404, "text/plain", Encoding.UTF8.GetBytes("No interface " + Interface));
                return;
            }
            Reply(Context, 200, "application/json", Encoding.UTF8.GetBytes(new JObject(new JProperty("status", "OK"), new JProperty("result", Result)).ToString()));
        }

        JToken Answer(string Interface, string Key, string Space, Func<string, int> Number, System.Collections.Specialized.NameValueCollection Query, Func<string, string> Field)
        {
            switch (Interface)
            {
                case "auth":
                    User Who = TheStore.SignIn(Key, Field("username"), Field("password"));
                    return new JArray(new JObject(
                        new JProperty("aws_access_key", Who.AwsAccessKey), new JProperty("aws_secret_key", Who.AwsSecretKey),
                        new JProperty("aws_bucket", Who.Bucket), new JProperty("auth_key", Who.ApiKey),
                        new JProperty("first_name", Who.FirstName), new JProperty("last_name", Who.LastName),
                        new JProperty("is_guest", Who.IsGuest ? "1" : "0"), new JProperty("user_id", Who.Id.ToString()),
                        new JProperty("account_id", Who.AccountId.ToString()), new JProperty("personal_space", Who.PersonalSpace ? "1" : "0"),
                        new JProperty("time_zone", Who.TimeZone)));
                case "version/check":
                    Release Latest = TheStore.LatestVersion;
                    if (Query["app"] != Latest.App) throw new ServiceException("Unknown application " + Query["app"] + ".");
                    return new JObject(
                        new JProperty("upgrade_available", new Version(Latest.Version) > new Version(Query["version"]) ? 1 : 0),
                        new JProperty("latest_version", Latest.Version), new JProperty("release_link", Latest.ReleaseLink),
                        new JProperty("release_notes", Latest.ReleaseNotes));
            }
            User Caller = TheStore.Caller(Key);
            switch (Interface)
            {
                case "extensions":
                    return new JArray(TheStore.AllowedExtensions.Select(e => new JObject(new JProperty("extension", e.Name), new JProperty("description", e.Description))));
                case "folder/list":
                    TheStore.Find(Caller, Space, Number("folder"), true);
                    return new JObject(new JProperty("folders", new JArray(TheStore.Children(Caller, Space, Number("folder"))
                        .Where(n => n.IsFolder || Query["everything"] == "1").Select(n => Describe(Caller, n)))));
                case "file/download":
                    return new JObject(new JProperty("filename", TheStore.DownloadKey(Caller, Space, Number("folder"), Query["filename"])));
                case "file/upload":
                    return new JObject(new JProperty("UpdatedFileName", TheStore.UploadKey(Caller, Space, Number("folder"), Query["filename"])));
                case "file/status":
                    Node File = TheStore.CompleteUpload(Caller, Space, Number("folder"), Query["filename"]);
                    return new JObject(new JProperty("message", "File successfully updated."), new JProperty("object_id", File.Id), new JProperty("object_version", File.Version));
                case "folder/create":
                    return new JObject(new JProperty("folder_id", TheStore.CreateFolder(Caller, Space, Number("folder"), Field("name")).Id.ToString()));
                case "object/rename":
                    TheStore.Rename(Caller, Space, Number("object"), Field("name"));
                    return new JObject(new JProperty("message", "Renamed."));
                case "object/delete":
                    TheStore.Delete(Caller, Space, Number("object"));
                    return new JObject(new JProperty("message", "Deleted."));
                case "object/move":
                    TheStore.Move(Caller, Space, Field("objects"), Number("folder"));
                    return new JObject(new JProperty("message", "Moved."));
                case "object/comment":
                    TheStore.Comment(Caller, Space, Number("object"), Field("comment"));
                    return new JObject(new JProperty("message", "Comment posted."));
            }
            return null;
        }

        /// <summary>
        /// One listed object in the field names of the service's listing reply.
        /// </summary>
        JObject Describe(User Caller, Node n)
        {
            var Kids = TheStore.Objects.Where(c => c.Parent == n.Id && c.Space == n.Space).ToList();
            Share TheShare = TheStore.ShareOf(n);
            Func<int, string> Name = Id => TheStore.Users.Where(u => u.Id == Id).Select(u => u.Name).FirstOrDefault();
            return new JObject(
                new JProperty("object_id", n.Id), new JProperty("object_type_id", n.IsFolder ? 1 : 2),
                new JProperty("object_title", n.Title), new JProperty("file_type", n.IsFolder ? null : n.Type),
                new JProperty("can_read", 1), new JProperty("can_write", TheStore.CanWrite(n) ? 1 : 0),
                new JProperty("can_share", TheShare == null ? 1 : 0), new JProperty("can_print", 1),
                new JProperty("can_download", TheStore.CanDownload(n) ? 1 : 0), new JProperty("subscribed", 0),
                new JProperty("create_on", n.CreatedOn.ToString("yyyy-MM-dd HH:mm:ss")), new JProperty("created_by", Name(n.CreatedBy)),
                new JProperty("update_on", n.UpdatedOn.ToString("yyyy-MM-dd HH:mm:ss")), new JProperty("last_modified_by", Name(n.ModifiedBy)),
                new JProperty("folder_id", n.Parent), new JProperty("object_version", n.IsFolder ? (int?)null : n.Version),
                new JProperty("file_count", n.IsFolder ? Kids.Count(c => !c.IsFolder) : (int?)null),
                new JProperty("folder_count", n.IsFolder ? Kids.Count(c => c.IsFolder) : (int?)null),
                new JProperty("file_size", n.IsFolder ? (long?)null : n.Size), new JProperty("task_count", 0),
                new JProperty("comment_count", n.Comments.Count), new JProperty("share_count", TheShare == null ? 0 : 1),
                new JProperty("active_count", TheShare == null ? 0 : TheShare.With.Length), new JProperty("pending_count", 0),
                new JProperty("share_id", TheShare == null ? 0 : TheShare.Id),
                new JProperty("shared_by", TheShare == null ? null : Name(TheShare.SharedBy)),
                new JProperty("shared_by_id", TheShare == null ? 0 : TheShare.SharedBy),
                new JProperty("share_date_utc", TheShare == null ? null : TheShare.Date.ToString("yyyy-MM-dd HH:mm:ss")),
                new JProperty("file_hash", n.Hash));
        }
        #endregion

        #region S3 storage
        /// <summary>
        /// GET or PUT of /bucket/key, signed "AWS access-key:signature" by the bucket's user over
        /// the method, Content-MD5, Content-Type, Date, the x-amz- headers and the path.
        /// </summary>
        void Storage(HttpListenerContext Context)
        {
            var Request = Context.Request;
            string RawPath = Request.RawUrl.Split('?')[0];
            string[] Parts = RawPath.TrimStart('/').Split(new[] { '/' }, 2);
            // A path without a key, such as /bucket, is refused with 400 here. Real S3 answers a
            // signed GET on the bucket with a listing of its objects.
            if (Parts.Length < 2 || Parts[1] == "")
            {
                Reply(Context, 400, "text/plain", Encoding.UTF8.GetBytes("InvalidURI"));
                return;
            }
            string Bucket = Parts[0], Key = Uri.UnescapeDataString(Parts[1]);
            string Authorization = Request.Headers["Authorization"] ?? "";
            string[] Signed = Authorization.StartsWith("AWS ") ? Authorization.Substring(4).Split(new[] { ':' }, 2) : new string[0];
            User Signer;
            lock (TheStore) Signer = Signed.Length == 2 ? TheStore.UserByAccessKey(Signed[0]) : null;
            var Headers = Request.Headers.AllKeys.ToDictionary(h => h, h => Request.Headers[h]);
            // The Date header enters only the signature. Unlike S3, which refuses requests whose
            // Date is too far from its clock, this check has no time limit, so a replayed signed
            // request still passes.
            if (Signer == null || Signer.Bucket != Bucket || Transfer.Sign(Transfer.StringToSign(Request.HttpMethod, Headers, RawPath), Signer.AwsSecretKey) != Signed[1])
            {
                // Error bodies here are a bare code in plain text. Real S3 sends an XML error
                // document with the code and a message.
                Reply(Context, 403, "text/plain", Encoding.UTF8.GetBytes("SignatureDoesNotMatch"));
                return;
            }
            // Only PUT and GET are served, and any other method gets 405. Real S3 also serves HEAD
            // and DELETE on objects.
            if (Request.HttpMethod == "PUT")
            {
                byte[] Data;
                using (var Body = new MemoryStream())
                {
                    Request.InputStream.CopyTo(Body);
                    Data = Body.ToArray();
                }
                string Md5 = Request.Headers["Content-MD5"];
                using (var Hash = MD5.Create())
                    if (Md5 != null && Convert.ToBase64String(Hash.ComputeHash(Data)) != Md5)
                    {
                        Reply(Context, 400, "text/plain", Encoding.UTF8.GetBytes("BadDigest"));
                        return;
                    }
                lock (TheStore) TheStore.PutObject(Bucket, Key, Data);
                Reply(Context, 200, "text/plain", new byte[0]);
            }
            else if (Request.HttpMethod == "GET")
            {
                byte[] Data;
                lock (TheStore) Data = TheStore.GetObject(Bucket, Key);
                if (Data == null) Reply(Context, 404, "text/plain", Encoding.UTF8.GetBytes("NoSuchKey"));
                else Reply(Context, 200, "application/octet-stream", Data);
            }
            else Reply(Context, 405, "text/plain", Encoding.UTF8.GetBytes("MethodNotAllowed"));
        }
        #endregion
    }
}
