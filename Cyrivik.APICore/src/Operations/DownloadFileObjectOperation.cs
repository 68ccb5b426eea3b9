/*
 * Downloads one file in two steps. It asks the service for the file's storage name, then fetches
 * that name from an S3 bucket with a signed GET and writes it into the chosen local folder.
 * PerformWork runs the steps in order: the service call, one cancellation check, building and
 * signing the S3 request, a check that the target path stays inside the folder, then the download
 * itself. Success, cancellation and every caught error all end in DownloadTaskCompleted. That
 * method hands the handler an event argument carrying the same file object, the folder and a
 * formatted file name. Progress is reported as a percentage of the downloader's byte counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SprightlySoftAWS.S3;

namespace Cyrivik.APICore.Operations
{
    public class DownloadFileObjectOperation : BaseOperation
    {
        /// <summary>
        /// Inputs captured at construction. The object's title, file type, version, share and
        /// folder ids and full document name all feed the request and path building below.
        /// </summary>
        private readonly FileSystemObject _DownloadObjectDefination;
        private readonly string _LocalFolder;
        private readonly string _LocalFolderAndPath;
        private int _Version;
        private readonly bool _IsOverwrite;
        private readonly string _Bucket;
        private readonly string _AWSAccessKey;
        private readonly string _AWSSecretKey;
        /// <summary>
        /// Handles released by CleanUp, which closes or disposes whichever of them are non-null.
        /// </summary>
        private Uri URLToDownloadFrom;
        HttpWebRequest RequestAgainstDownloadURI;
        HttpWebResponse ResponseOfTheDownloadRequest;
        WebClient DownloaderClient;

        Stream RemoteStream;
        Stream LocalStream;

        /// <summary>
        /// Completion callback, called with the event argument, the local folder and the formatted
        /// file name. When its target is a Control, it runs on that control's thread.
        /// </summary>
        public FileSystemObjectDownloadCompletedEventHandler onDownloadCompleted;

        public DownloadFileObjectOperation(FileSystemObject DownloadObjectDefination, string LocalFolder, bool IsOverwrite, string APIKey, string cBucket, string cAWSAccessKey, string cAWSSecretKey)
            : base(APIKey)
        {
            TaskType = OperationType.DownloadFile;
            _DownloadObjectDefination = DownloadObjectDefination;
            _LocalFolder = LocalFolder;
            _IsOverwrite = IsOverwrite;
            _Bucket = cBucket;
            _AWSAccessKey = cAWSAccessKey;
            _AWSSecretKey = cAWSSecretKey;
            // Built once here from the object's metadata, not from the name the file is saved
            // under. Argument {3} is the version and {2} is the file type with dots removed, so
            // folder C:\Docs, title Report, type .pdf and version 3 give C:\Docs\Report v3.pdf.
            _LocalFolderAndPath = String.Format("{0}\\{1} v{3}.{2}", LocalFolder, _DownloadObjectDefination.ObjectTitle, _DownloadObjectDefination.FileType.Replace(".", string.Empty), _DownloadObjectDefination.ObjectVersion);
        }

        /// <summary>
        /// Resolves both paths with Path.GetFullPath, which collapses .. segments, then compares
        /// prefixes ignoring case. The separator appended to the folder stops a sibling such as
        /// C:\Docs2\a.txt from matching C:\Docs, and C:\Docs\..\a.txt resolves to C:\a.txt and is
        /// rejected.
        /// </summary>
        private static bool IsInsideFolder(string Folder, string TargetPath)
        {
            string FullFolder = Path.GetFullPath(Folder.TrimEnd('\\', '/') + "\\");
            string FullTarget = Path.GetFullPath(TargetPath);
            return FullTarget.StartsWith(FullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each non-null handle is closed or disposed and then set to null, so a second call finds
        /// nothing left to close.
        /// </summary>
        private void CleanUp()
        {
            if (URLToDownloadFrom != null) URLToDownloadFrom = null;
            if (RequestAgainstDownloadURI != null) RequestAgainstDownloadURI = null;
            if (ResponseOfTheDownloadRequest != null) { ResponseOfTheDownloadRequest.Close(); ResponseOfTheDownloadRequest = null; }
            if (DownloaderClient != null) { DownloaderClient.Dispose(); DownloaderClient = null; }
            if (RemoteStream != null) { RemoteStream.Close(); RemoteStream = null; }
            if (LocalStream != null) { LocalStream.Close(); LocalStream = null; }
        }

        protected override void PerformWork()
        {
            try
            {
                // The URL carries the API key and the lowercased file system area through the
                // common parameter template, plus the share and folder ids. Only the document name
                // is escaped, so spaces or an ampersand in it stay inside the filename value.
                string PostData = String.Format(
                "{0}{1}{2}&share={3}&folder={4}&filename={5}&x=y",
                Properties.Settings.Default.ServiceBaseURL,
                Properties.Settings.Default.Interface_FileDownload,
                Properties.Settings.Default.ServiceCommonParams.FormatInvariant(APIKey, _DownloadObjectDefination.FileSystemType.ToLowerString()),
                _DownloadObjectDefination.ShareId, _DownloadObjectDefination.FolderId, Uri.EscapeDataString(_DownloadObjectDefination.DocumentFullname));
                Support.PostSubmitter Submitter = new Support.PostSubmitter();
                Submitter.Url = PostData;
                Submitter.Type = PostTypeEnum.Post;
                String ObtainedJSONResult = Submitter.Post();

                JObject JSONNode = JObject.Parse(ObtainedJSONResult);
                // The service's result.filename is the object name passed to BuildS3RequestURL. If
                // result or filename is missing, this line throws and the general catch reports an
                // Error.
                string DownloadFileName = JSONNode["result"]["filename"].ToString();

                ReportProgress(0);
                // The only cancellation check in this method, placed before any S3 work starts.
                // Once DownloadFile is running, this method does not look at the token again.
                InnerCancelToken.ThrowIfCancellationRequested();
                SprightlySoftAWS.S3.Download MyDownload = new SprightlySoftAWS.S3.Download();
                MyDownload.ProgressChangedEvent += delegate () 
                {
                    // The guard skips events that arrive before the total size is known and avoids
                    // dividing by zero. Decimal division keeps the fraction: 512 of 2048 bytes
                    // gives 0.25, times 100, reported as 25.
                    if (MyDownload.BytesTotal > 0)
                    {
                        ReportProgress((int)((Convert.ToDecimal(MyDownload.BytesTransfered) / Convert.ToDecimal(MyDownload.BytesTotal)) * 100));
                    }
                };

                String bucket = _Bucket.ToString();
                String URL = MyDownload.BuildS3RequestURL(true, Properties.Settings.Default.S3URL, bucket, DownloadFileName, "");

                // Our HTTP Method
                String Method = "GET";

                // User's AWS Access ID and Secret Key
                String MyAWSAccessKeyId = _AWSAccessKey.ToString();
                String MyAWSSecretKey = _AWSSecretKey.ToString();


                // These are the name/value pairs that will make up our Canonicalized Amazon Headers
                Dictionary<String, String> AmazonHeaders = new Dictionary<String, String>();
                // The r format writes an RFC 1123 date labelled GMT but does not convert the time
                // itself, so UtcNow is needed for the header to be correct.
                AmazonHeaders.Add("x-amz-date", DateTime.UtcNow.ToString("r"));

                //Get Authorization
                // The signature covers the URL, method and date header, so none of these may
                // change after this call.
                string authorizationValue = MyDownload.GetS3AuthorizationValue(URL, Method, AmazonHeaders, MyAWSAccessKeyId, MyAWSSecretKey);

                //Set Authorization
                AmazonHeaders.Add("Authorization", authorizationValue);

                //Download File
                string LocalTargetPath = _LocalFolder + "\\" + _DownloadObjectDefination.DocumentFullname;
                // Checked before any bytes are written, because the local name comes from the
                // object's DocumentFullname and .. segments in it could otherwise place the file
                // outside the chosen folder.
                if (!IsInsideFolder(_LocalFolder, LocalTargetPath))
                    throw new ApplicationException("Download failed. The file name does not resolve to a location inside the selected folder.");
                // Reports failure by returning false instead of throwing. The false case is turned
                // into an exception below so that it reaches the Error path.
                bool bDone = MyDownload.DownloadFile(URL, Method, AmazonHeaders, LocalTargetPath, false);

                if (bDone)
                {
                    // The handler receives _LocalFolderAndPath, the formatted name from the
                    // constructor, rather than LocalTargetPath, where the file was written.
                    DownloadTaskCompleted(new EventArguments.DownloadObjectOperationEventArg()
                    {
                        Error = null,
                        ResultSource = OperationResultSource.Fresh,
                        Status = OperationExitStatus.Success,
                        TaskId = TaskId,
                        ObtainedFileSystemObject = _DownloadObjectDefination,
                    }, _LocalFolder, _LocalFolderAndPath);
                }
                else
                {
                    //Get Error Message
                    string errorMessage = MyDownload.ErrorDescription;
                    // Thrown inside the try, so the general catch below runs CleanUp and reports
                    // it with Error status.
                    throw new ApplicationException("Download failed. " + errorMessage);
                }




            }
            catch (OperationCanceledException ex)
            {
                // Cancellation gets its own status; this catch sits ahead of the general one,
                // which would otherwise report it as an Error.
                CleanUp();
                DownloadTaskCompleted(new EventArguments.DownloadObjectOperationEventArg()
                {
                    Error = ex,
                    ResultSource = OperationResultSource.Fresh,
                    Status = OperationExitStatus.Canceled,
                    TaskId = TaskId,
                    ObtainedFileSystemObject = _DownloadObjectDefination,
                }, _LocalFolder, _LocalFolderAndPath);
            }
            catch (Exception ex)
            {
                // Service, JSON, path and download failures all arrive here; the exception travels
                // to the handler with Error status.
                CleanUp();
                DownloadTaskCompleted(new EventArguments.DownloadObjectOperationEventArg()
                {
                    Error = ex,
                    ResultSource = OperationResultSource.Fresh,
                    Status = OperationExitStatus.Error,
                    TaskId = TaskId,
                    ObtainedFileSystemObject = _DownloadObjectDefination,
                }, _LocalFolder, _LocalFolderAndPath);
            }

        }

        protected void DownloadTaskCompleted(DownloadObjectOperationEventArg arg, string LocalFolder, string FileName)
        {

            if (onDownloadCompleted != null)
            {
                // Invoke runs the handler synchronously on the control's thread, so this call
                // waits until the handler returns. Any other target, including a static handler
                // whose Target is null, is called directly on the current thread.
                if (onDownloadCompleted.Target is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control TargetControl = (onDownloadCompleted.Target as System.Windows.Forms.Control);
                    TargetControl.Invoke(onDownloadCompleted, new object[] { arg, LocalFolder, FileName });
                }
                else
                    onDownloadCompleted(arg, LocalFolder, FileName);

                // Status moves to Completed only when a handler is attached; with no handler, the
                // operation's status is left as it was.
                Status = OperationRunningStatus.Completed;
            }
        }
    }

}
