/*
 * Uploads one local file in three steps: it asks the service for upload parameters, sends the file
 * to Amazon S3 with a signed PUT, then tells the service that the transfer finished. The title and
 * file type for the result come from the local file before any network call, so each reported
 * outcome carries the same FileSystemObject. Progress from the S3 transfer flows through
 * ReportProgress. Success, a failure in either service call or in the transfer, and a cancel are
 * each reported through UploadTaskCompleted, which raises onUploadCompleted on the UI thread when
 * the subscriber is a Windows Forms control.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Collections.Generic;

using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Support;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SprightlySoftAWS.S3;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Represents an operation for uploading a file
    /// </summary>
    public class UploadFileObjectOperation : BaseOperation, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Space becomes the result's FileSystemType and is lowercased into both service URLs.
        /// ShareID goes only into the first call, while ParentID goes into both calls and becomes
        /// the result's FolderId.
        /// </summary>
        private readonly string Space;
        private readonly int ShareID;
        private readonly int ParentID;

        /// <summary>
        /// The bucket and both AWS keys must all be non-empty, or PerformWork skips the service
        /// call and the transfer entirely.
        /// </summary>
        private readonly string _Bucket;
		private readonly string _AWSAccessKey;
		private readonly string _AWSSecretKey;

        private readonly FileInfo _FileToUpload;

        #endregion Private fields

        #region Events

        /// <summary>
        /// Occurs when file upload completes.
        /// </summary>
        public FileSystemObjectUploadCompletedEventHandler onUploadCompleted;

        #endregion Events

        #region Privates

        /// <summary>
        /// The web client object that we'll use to upload the file
        /// </summary>
        private WebClient UploadClient;

        private Upload MyUpload;

        #endregion Privates

        #region Constructor and destructor

        /// <summary>
        /// Initializes a new instance of the UploadFileObjectOperation class.
        /// </summary>
        public UploadFileObjectOperation(
            string cSpace, 
            int cShareID, 
            int cParentID, 
            FileInfo FileToUpload,
            string APIKey,
            string cBucket,
            string cAWSAccessKey,
            string cAWSSecretKey)
            : base(APIKey)
        {
            // Set before any field so the base class sees the kind of work this operation
            // performs.
            TaskType = OperationType.UploadFile;

            Space = cSpace;
            ShareID = cShareID;
            ParentID = cParentID;

            _Bucket = cBucket;
            _AWSAccessKey = cAWSAccessKey;
            _AWSSecretKey = cAWSSecretKey;

            _FileToUpload = FileToUpload;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~UploadFileObjectOperation()
        {
            // Passes false so that a finalizer thread never touches UploadClient, which may
            // already have been finalized.
            Dispose(false);
        }

        #endregion Constructor and destructor

        #region Dispose Pattern

        /// <summary>
        /// Disposes of any unmanaged resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose, the finalizer has nothing left to do, so the runtime is
            // told to skip it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of unmanaged resources
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Managed objects are released only on the explicit Dispose path.
            if (disposing)
            {
                //Dispose of managed resources
                if (UploadClient != null)
                {
                    UploadClient.Dispose();
                    // Clearing the reference turns a second Dispose call into a no-op.
                    UploadClient = null;
                }
            }

            // Dispose of unmanaged resources. Nothing to dispose of here .... move along.
        }

        #endregion Dispose Pattern

        #region Protected integration methods

        /// <summary>
        /// Uploads the file to S3 and updates its status with the service
        /// </summary>
        protected override void PerformWork()
        {
			// Built up front so the same object goes into every completion event. For
			// "report.tar.gz", ObjectTitle is "report.tar" and FileType is "gz", because Extension
			// only holds the last ".gz".
			FileSystemObject UploadedFile = new FileSystemObject
				{
					FolderId = ParentID,
					FileSystemType = FileSystemType.GetFileSystemType(Space),
					ShareId = ShareID,
					ObjectTitle = Path.GetFileNameWithoutExtension(_FileToUpload.FullName),
					FileType = _FileToUpload.Extension.Replace(".", string.Empty)
				};

			try
			{
				if (!string.IsNullOrEmpty(this._Bucket) && !string.IsNullOrEmpty(this._AWSAccessKey) && !string.IsNullOrEmpty(this._AWSSecretKey))
				{
                    // Call the file upload API entry point to get the AWS S3 upload parameters from Cyrivik
                    String serviceAPIURL = String.Format("{0}{1}{2}&share={3}&folder={4}&filename={5}&filesize={6}&x=y",
                        Settings.Default.ServiceBaseURL,
                        Settings.Default.Interface_FileUpload,
                        Settings.Default.ServiceCommonParams.FormatInvariant(this.APIKey, Space.ToLower()),
                        this.ShareID,
                        this.ParentID,
                        Uri.EscapeDataString(_FileToUpload.Name),
                        _FileToUpload.Length.ToString());

                    // The file name is escaped, so "my file.txt" is sent as "my%20file.txt".
                    PostSubmitter poster = new PostSubmitter()
                    {
                        Url = serviceAPIURL,
                        Type = PostTypeEnum.Post
                    };

                    String serviceAPIResult = poster.Post();

                    // Invalid JSON or a missing "status" key throws, and the outer catch reports
                    // it as an Error.
                    JObject serviceAPIResultJsonObj = JObject.Parse(serviceAPIResult);

                    if (serviceAPIResultJsonObj["status"].ToString().Contains(Constants._CONST_RESTRESPONSE_STATUS_VALUE_FAIL))
                    {
                        throw new ApplicationException("Upload failed.");
                    }

                    // The S3 object key is this service-chosen name, not the local file name.
                    String UpdatedFileName = serviceAPIResultJsonObj["result"]["UpdatedFileName"].ToString();

                    bool IsSuccessful = false;

					SprightlySoftAWS.S3.Upload MyUpload = new SprightlySoftAWS.S3.Upload();
                    MyUpload.ProgressChangedEvent += delegate()
                        {
                            // Make sure our file size is non-zero. 
                            if (MyUpload.BytesTotal > 0)
                            {
                                // The guard prevents a division by zero. The values are converted
                                // to decimal so that integer division does not truncate the ratio
                                // to 0. For 512 of 2048 bytes, this reports 25.
                                ReportProgress((int)(((decimal)(MyUpload.BytesTransfered)/(decimal)(MyUpload.BytesTotal))*100));
                            }
                        };

                    // Upload to S3

                    String UploadURL = MyUpload.BuildS3RequestURL(true, Settings.Default.S3URL, this._Bucket, UpdatedFileName, "");
                    String FullLocalFilename = _FileToUpload.FullName;
                    String UploadRequestMethod = "PUT";
                    String AWSAccessKeyID = this._AWSAccessKey;
                    String AWSSecretAccessKey = this._AWSSecretKey;

                    // Create request headers

                    Dictionary<String, String> RequestHeaders = new Dictionary<String, String>();

                    RequestHeaders.Add("Content-Type", "text/plain");
                    // These headers go into the signature, so they must all be added before
                    // GetS3AuthorizationValue is called.
                    RequestHeaders.Add("x-amz-server-side-encryption", "AES256");
                    // The "r" format gives the RFC 1123 date form used in HTTP headers.
                    RequestHeaders.Add("x-amz-date", DateTime.UtcNow.ToString("r"));

                    CalculateHash calc = new CalculateHash();
                    // Content-MD5 lets S3 check the body it received against the local file. It is
                    // also part of the signed data, so it is added before signing.
                    string MD5 = calc.CalculateMD5FromFile(FullLocalFilename);
                    RequestHeaders.Add("Content-MD5", MD5);

                    // The signature covers the headers gathered so far. For that reason,
                    // Authorization can only be added after this call.
                    String AWSAuthorizationHeader = MyUpload.GetS3AuthorizationValue(UploadURL, UploadRequestMethod, RequestHeaders, AWSAccessKeyID, AWSSecretAccessKey);

                    RequestHeaders.Add("Authorization", AWSAuthorizationHeader);

                    // This blocks until the whole transfer ends, and progress callbacks fire along
                    // the way.
                    IsSuccessful = MyUpload.UploadFile(UploadURL, UploadRequestMethod, RequestHeaders, FullLocalFilename);


                    // If AWS S3 upload succeeds
                    if (IsSuccessful)
                    {
                        // A cancel during the transfer stops here, before the service takes the
                        // upload in.
                        InnerCancelToken.ThrowIfCancellationRequested();
                        // Notify the service that the file upload has completed
                        if (IsSuccessful)
                        {
                            // Failures here are reported directly, so the file is already in S3
                            // while the operation ends as an Error.
                            try
                            {
                                String finalAPIURL = String.Format("{0}{1}{2}&folder={3}&filename={4}&x=y",
                                    Settings.Default.ServiceBaseURL,
                                    Settings.Default.Interface_FileStatusUpdate,
                                    Settings.Default.ServiceCommonParams.FormatInvariant(this.APIKey, Space.ToLower()),
                                    this.ParentID,
                                    Uri.EscapeDataString(_FileToUpload.Name));

                                PostSubmitter finalApiPoster = new PostSubmitter()
                                {
                                    Url = finalAPIURL,
                                    Type = PostTypeEnum.Post
                                };

                                String finalAPIResult = finalApiPoster.Post();

                                serviceAPIResultJsonObj = JObject.Parse(finalAPIResult);

                                // Success is judged only by this message text in "result".
                                if (!serviceAPIResultJsonObj["result"]["message"].ToString().Contains("File successfully updated."))
                                {
                                    throw new ApplicationException("Upload failed. Status update failed.");
                                }
                            }
                            catch (Exception ex)
                            {
                                UploadTaskCompleted(new UploadFileObjectOperationEventArg()
                                {
                                    Error = ex,
                                    ResultSource = OperationResultSource.Fresh,
                                    Status = OperationExitStatus.Error,
                                    TaskId = this.TaskId,
                                    UploadedFileSystemObject = UploadedFile
                                });
                                // Returning here keeps the success event below from also being
                                // raised.
                                return;
                            }

                            // If we succeeded in both with both the S3 upload and the Service API status update
                            UploadTaskCompleted(new UploadFileObjectOperationEventArg()
                            {
                                Error = null,
                                ResultSource = OperationResultSource.Fresh,
                                Status = OperationExitStatus.Success,
                                TaskId = this.TaskId,
                                UploadedFileSystemObject = UploadedFile
                            });
                        }
                    }
					else
					{
						// The transfer result is false rather than an exception, so the library's
						// error text is carried into the Error event through the outer catch.
						string errorDescription = MyUpload.ErrorDescription;

						throw new ApplicationException("Upload failed: " + errorDescription);
					}
				}
			}
			catch (OperationCanceledException ex)
			{
				// This catch sits before the general one, so a cancel is reported as Canceled
				// rather than Error.
				UploadTaskCompleted(new UploadFileObjectOperationEventArg()
				{
					Error = ex,
					ResultSource = OperationResultSource.Fresh,
					Status = OperationExitStatus.Canceled,
					TaskId = this.TaskId,
					UploadedFileSystemObject = UploadedFile
				});
			}
			catch (Exception ex)
			{
				UploadTaskCompleted(new UploadFileObjectOperationEventArg()
				{
					Error = ex,
					ResultSource = OperationResultSource.Fresh,
					Status = OperationExitStatus.Error,
					TaskId = this.TaskId,
					UploadedFileSystemObject = UploadedFile
				});
			}
        }

        /// <summary>
        /// Broadcasts an upload completed event along with the results
        /// </summary>
        /// <param name="arg"></param>
        protected void UploadTaskCompleted(UploadFileObjectOperationEventArg arg)
        {
            // With no subscriber, nothing is raised and Status keeps its previous value.
            if (onUploadCompleted != null)
            {
                // check to see if the event handler is a Windows form control.  
                // If so, we need to call it's Invoke method so it's on the correct thread to invoke the event
                if(onUploadCompleted.Target is Control)
                {
                    Control CurrentInvoker = onUploadCompleted.Target as Control;
                    // Invoke runs the handler on the thread that owns the control and blocks this
                    // worker until the handler returns.
                    CurrentInvoker.Invoke(onUploadCompleted, arg);
                } else {
                    // Framework event, just fire it off!
                    onUploadCompleted(arg);
                }

                // Reset the Status flag
                Status = OperationRunningStatus.Completed;
            }
        }

        #endregion Protected integration methods
    }

}
