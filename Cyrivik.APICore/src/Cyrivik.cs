using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Cyrivik.APICore.Support;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.Operations;
using Cyrivik.APICore.Support.Logging;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Enums;

namespace Cyrivik.APICore
{
    /// <summary>
    /// A core class for accessing Cyrivik services
    /// </summary>
    /// <remarks>
    /// The public constructors take either a user name and password or an API key, together with an
    /// authentication completed handler and a progress report handler, and start authenticating at once.
    /// </remarks>
    public sealed class Cyrivik
    {
        #region Fields
        ILogger APILogger;
        Dictionary<int, FileSystemObjectCollection> _FileSystemCache;
        Dictionary<int, List<FileSystemObjectComment>> _FileSystemObjectCommentsCache;
        TaskScheduler OperationTaskScheduler;
        TaskFactory OperationFactory;
        List<BaseOperation> OperationPool;
        CancellationTokenSource CancelAllTokenSource;
        CancellationToken CancelAllToken;
        #endregion

        #region Properties
        AuthenticatedUser _User;
        string _Password;
        #endregion

        #region Authentication/Configuration & Constructors
        /// <summary>
        /// Starts the authentication operation with the stored user and password
        /// </summary>
        /// <returns>The task id of the authentication operation</returns>
        private int AuthenticateWithCredentials(AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport)
        {
            // _User is passed by ref, so the operation can fill in the shared user record (such as
            // the API key, bucket and AWS keys read later by other operations) and every later
            // call sees those values.
            var TheOperation = new AuthenticationOperation(ref _User, _Password) { onProgressReport = ProgressReport, onAuthenticationCompleted = onAuthenticationCompleted };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                // InnerTask is read right after StartNew returns and may not have started yet, so
                // it must already exist once the operation is constructed. The continuation
                // disposes it and removes the operation from the pool whether it finished, faulted
                // or was cancelled.
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    // The continuation runs on a pool thread, at the same time as Add, CancelTask or
                    // CancelAllTasks, so every use of the pool locks it.
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
            }
            // If constructing the operation throws, the exception leaves this method before the
            // try, so it is never reported here.
            return TheOperation.TaskId;
        }

        private void AuthenticateWithAPIKey(AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport)
        {
        }

        /// <summary>
        /// Authenticates with the stored user and password
        /// </summary>
        private void Authenticate(AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport)
        {
            // Only the user record is checked. An API-key user has no password, so this overload
            // rejects it.
            if (_User == null) throw new Exception("User name not available.");
            if (String.IsNullOrEmpty(_Password)) throw new Exception("Password not available.");

            AuthenticateWithCredentials(onAuthenticationCompleted, ProgressReport);
        }

        /// <summary>
        /// Authenticates with a user name and password
        /// </summary>
        /// <param name="UserName">The string value of the username to test</param>
        /// <param name="Password">The string value of the password to test</param>
        public void Authenticate(string UserName, string Password, AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport)
        {
            if (String.IsNullOrEmpty(UserName)) throw new Exception("User name not available.");
            if (String.IsNullOrEmpty(Password)) throw new Exception("Password not available.");

            // This replaces any user from an earlier sign-in, and with it the keys filled in by an
            // earlier authentication.
            _User = new AuthenticatedUser() { UserName = UserName };
            _Password = Password;

            AuthenticateWithCredentials(onAuthenticationCompleted, ProgressReport);
        }

        /// <summary>
        /// Authenticates with an API key
        /// </summary>
        /// <param name="APIKey">The string value of the API key to test</param>
        private void Authenticate(string APIKey, AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport)
        {
            if (String.IsNullOrEmpty(APIKey)) throw new Exception("API key not available.");
            // The password field is left as it was. AuthenticateWithCredentials still passes
            // _Password, which is null on a new instance.
            _User = new AuthenticatedUser() { APIKey = APIKey };
            AuthenticateWithCredentials(onAuthenticationCompleted, ProgressReport);
        }

        /// <summary>
        /// Private so that every public constructor sets up the store before it starts
        /// authenticating. The authentication operations need OperationPool and OperationFactory.
        /// </summary>
        private Cyrivik()
        {
            InitializeStore();
        }

        /// <summary>
        /// Creates a new instance of the API service Core class, authenticating via user credentials first at setup
        /// </summary>
        /// <param name="UserName">A string type object containing the client login name for the service account</param>
        /// <param name="Password">A string type object containing the client login password for the service account</param>
        /// <param name="onAuthenticationCompleted">AuthenticationCompletedEventHandler to call when the task task has completed</param>
        /// <param name="ProgressReport">OperationProgressReportEventHandler to call when the task pushes an operational progress notification</param>
        public Cyrivik(string UserName, string Password, AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport) : this()
        {
            // Authentication starts inside the constructor. The completed handler can run on
            // another thread before the caller has stored the new instance.
            Authenticate(UserName, Password, onAuthenticationCompleted, ProgressReport);
        }

        /// <summary>
        /// Creates a new instance of the API service Core class, authenticating via an API key first at setup
        /// </summary>
        /// <param name="APIKey">A string type object containing the persistent API key for a registered service account</param>
        /// <param name="onAuthenticationCompleted">AuthenticationCompletedEventHandler to call when the task task has completed</param>
        /// <param name="ProgressReport">OperationProgressReportEventHandler to call when the task pushes an operational progress notification</param>
        public Cyrivik(string APIKey, AuthenticationCompletedEventHandler onAuthenticationCompleted, OperationProgressReportEventHandler ProgressReport) : this()
        {
            Authenticate(APIKey, onAuthenticationCompleted, ProgressReport);
        }

        /// <summary>
        /// Sets up the logger, caches, operation pool and task factory
        /// </summary>
        void InitializeStore()
        {
            APILogger = new EventLogger("Cyrivik API Core");
            _FileSystemCache = new Dictionary<int, FileSystemObjectCollection>();
            _FileSystemObjectCommentsCache = new Dictionary<int, List<FileSystemObjectComment>>();
            OperationPool = new List<BaseOperation>();

            CancelAllTokenSource = new CancellationTokenSource();
            CancelAllToken = CancelAllTokenSource.Token;

            OperationTaskScheduler = TaskScheduler.Default;
            // Every operation starts through this factory, so cancelling CancelAllTokenSource
            // stops any operation not yet started. ExecuteSynchronously applies to continuations
            // made through the factory, not to the InnerTask continuations attached below.
            OperationFactory = new TaskFactory
            (
                cancellationToken: CancelAllToken,
                creationOptions: TaskCreationOptions.PreferFairness,
                continuationOptions: TaskContinuationOptions.ExecuteSynchronously,
                scheduler: OperationTaskScheduler
            );

            int WorkerThreads, CompletionPortThreads;
            ThreadPool.GetMinThreads(out WorkerThreads, out CompletionPortThreads);
            System.Console.WriteLine("Idle worker threads: " + WorkerThreads);
            // Raises the minimum worker thread count to at least 5 so several operations can start
            // at once without waiting for the pool to grow. The completion port minimum is passed
            // back unchanged.
            ThreadPool.SetMinThreads(Math.Max(5, WorkerThreads), CompletionPortThreads);

        }

        /// <summary>
        /// Contains and Remove run under the pool's lock, so removals racing with an Add or a
        /// cancel cannot break the list.
        /// </summary>
        void SafePoolRemoval(BaseOperation ToRemove)
        {
            lock (OperationPool)
                if (OperationPool.Contains(ToRemove))
                    OperationPool.Remove(ToRemove);
        }

        /// <summary>
        /// Central failure exception handler to log/report to the failure event protocol
        /// </summary>
        /// <param name="IncomingEx">The exception passed from any point in the core</param>
        void ReportError(Exception IncomingEx, String Thrower)
        {
            // The thrower text comes first, then the exception type name in parentheses, for
            // example "GetListing(a, 1, 2, True) (WebException)".
            APILogger.Error(String.Format("{0} ({1})", Thrower, IncomingEx.GetType().Name), IncomingEx);
        }
        #endregion

        #region File System  Methods

        /// <summary>
        /// Called to load the file system, this can be used by setting up a default folder or actual value to search over.
        /// </summary>
        /// <param name="LoadingDescription">A file system object detailing the root instance of the file system to search upon.</param>
        public int LoadFileSystem(FileSystemObject LoadingDescription, bool UseCache, bool GetEverything, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectLoadingCompletedEventHandler onOperationCompleted)
        {
            // _User.APIKey is read when the operation is created, so calling this before
            // authentication has supplied a key passes whatever the user record holds at that
            // moment. If no user was ever set, it throws NullReferenceException.
            var TheOperation = new LoadingFileObjectOperation(LoadingDescription, GetEverything, _User.APIKey) { onProgressReport = onOperationProgressReport, onLoadingCompleted = onOperationCompleted };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                // StartNew only queues Start, so the try block catches setup errors here, not
                // failures inside the operation. Those must come back through the completion
                // handler.
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
            }
            // The task id is returned to the caller straight away, before the operation finishes.
            // It is the key that CancelTask looks up in the pool.
            return TheOperation.TaskId;
        }

        public int LoadFileSystemObjectComments(FileSystemObject FileSystemObject, bool UseCache)
        {
            // Always returns 0, and that id is never in the pool. UseCache and the comment cache
            // are not used here.
            return 0;
        }
        #endregion

        #region Version Check Methods

        /// <summary>
        /// Called to check the given client application version against the service
        /// </summary>
        public int CheckClientVersion(string AppId, string Version, OperationProgressReportEventHandler onOperationProgressReport, VersionCheckCompletedEventHandler onOperationCompleted)
        {
            // This is the only operation that needs no user record, so it can run before
            // authentication.
            var TheOperation = new VersionCheckOperation(AppId, Version) { onProgressReport = onOperationProgressReport, onVersionCheckCompleted = onOperationCompleted };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }

            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
            }
            return TheOperation.TaskId;
        }
        #endregion

        #region Web Service Methods

        /// <summary>
        /// Called to get the downloadable file extensions this version of the application can support
        /// </summary>
        public int GetAllowedExtensions(OperationProgressReportEventHandler onOperationProgressReport, AllowedExtensionsCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new AllowedExtensionsOperation(_User.APIKey) { onProgressReport = onOperationProgressReport, onAllowedExtensionsCompleted = onOperationCompleted };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "()");
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Return a list of file system objects
        /// </summary>
        public int GetListing(String cSpace, int cShareID, int cParentID, Boolean GetEverything, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectListingCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new ListingFileObjectOperation(cSpace, cShareID, cParentID, GetEverything, _User.APIKey) { onProgressReport = onOperationProgressReport, onListingCompleted = onOperationCompleted };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    // Arguments are formatted into the log text so the failing listing can be told
                    // apart, for example "GetListing(a, 1, 2, True)".
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2}, {3})".FormatInvariant(cSpace, cShareID, cParentID, GetEverything.ToString()));
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2}, {3})".FormatInvariant(cSpace, cShareID, cParentID, GetEverything.ToString()));
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Return a local instance of a file system object
        /// </summary>
        public int DownloadFileSystemObject(FileSystemObject FileSystemObject, String LocalFolder, bool Overwrite, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectDownloadCompletedEventHandler onOperationCompleted)
        {
            // The bucket and AWS keys come from the user record, so downloads depend on
            // authentication having filled them in first.
            var TheOperation = new DownloadFileObjectOperation(FileSystemObject, LocalFolder, Overwrite, _User.APIKey, _User.Bucket, _User.AWSAccessKey, _User.AWSSecretKey)
            {
                onProgressReport = onOperationProgressReport,
                onDownloadCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    // Errors here go to the console only, not through ReportError, so they never
                    // reach the event log.
                    Console.WriteLine("Caught AggregateException @ Core '{0}'", e.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught exception @ Core '{0}'", e.Message);
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Uploads a file object to a given file target
        /// </summary>
        public int UploadFile(String cSpace, int cShareID, int cParentID, FileInfo LocalFileAndPath, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectUploadCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new UploadFileObjectOperation(cSpace, cShareID, cParentID, LocalFileAndPath, _User.APIKey, _User.Bucket, _User.AWSAccessKey, _User.AWSSecretKey)
            {
                onProgressReport = onOperationProgressReport,
                onUploadCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cParentID));
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cParentID));
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Uploads an overwrite for a given file system object target
        /// </summary>
        public int OverwriteFile(String cSpace, int cShareID, int cDocumentID, int cFolderID, FileInfo LocalFileAndPath, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectOverwriteCompletedEventHandler onOperationCompleted)
        {
            // The operation gets cDocumentID, the document that the upload becomes the next
            // version of, as the other overload does.
            var TheOperation = new OverwriteFileObjectOperation(cSpace, cShareID, cDocumentID, LocalFileAndPath, _User.APIKey, _User.Bucket, _User.AWSAccessKey, _User.AWSSecretKey)
            {
                onProgressReport = onOperationProgressReport,
                onOverwriteCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cDocumentID));
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cDocumentID));
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Uploads an overwrite for a given file system object target
        /// </summary>
        public int OverwriteFile(String cSpace, int cShareID, int cDocumentID, FileInfo LocalFileAndPath, OperationProgressReportEventHandler onOperationProgressReport, FileSystemObjectOverwriteCompletedEventHandler onOperationCompleted)
        {
            // This overload hands cDocumentID to the operation in the same argument place as the
            // other overload.
            var TheOperation = new OverwriteFileObjectOperation(cSpace, cShareID, cDocumentID, LocalFileAndPath, _User.APIKey, _User.Bucket, _User.AWSAccessKey, _User.AWSSecretKey)
            {
                onProgressReport = onOperationProgressReport,
                onOverwriteCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cDocumentID));
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2})".FormatInvariant(cSpace, cShareID, cDocumentID));
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Creates a folder on the destined file system destination
        /// </summary>
        public int CreateFolder(String cSpace, int cShareID, int cParentID, String cNewFolderName, OperationProgressReportEventHandler onOperationProgressReport, CreateFolderObjectCompletedEventHandler onOperationCompleted)
        {
            // The constructor takes the name before the parent id, which is the reverse of this
            // method's order.
            var TheOperation = new CreateFolderObjectOperation(cSpace, cShareID, cNewFolderName, cParentID, _User.APIKey)
            {
                onProgressReport = onOperationProgressReport,
                onCreateCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2}, {3})".FormatInvariant(cSpace, cShareID, cParentID, cNewFolderName));
                }
            }
            catch (Exception e)
            {
                ReportError(e, MethodBase.GetCurrentMethod().Name + "({0}, {1}, {2}, {3})".FormatInvariant(cSpace, cShareID, cParentID, cNewFolderName));
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Renames a file system object on the destined file system destination
        /// </summary>
        public int RenameObject(FileSystemObject TargetObject, String NewName, OperationProgressReportEventHandler onOperationProgressReport, RenameFileSystemObjectCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new RenameFileSystemObjectOperation(TargetObject, NewName, _User.APIKey)
            {
                onProgressReport = onOperationProgressReport,
                onRenameCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    Console.WriteLine("Caught AggregateException @ Core '{0}'", e.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught exception @ Core '{0}'", e.Message);
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Deletes a file system object on the destined file system destination
        /// </summary>
        public int DeleteObject(FileSystemObject TargetObject, OperationProgressReportEventHandler onOperationProgressReport, DeleteFileSystemObjectCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new DeleteFileSystemObjectOperation(TargetObject, _User.APIKey)
            {
                onProgressReport = onOperationProgressReport,
                onDeleteCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    Console.WriteLine("Caught AggregateException @ Core '{0}'", e.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught exception @ Core '{0}'", e.Message);
            }
            return TheOperation.TaskId;
        }

        /// <summary>
        /// Moves an file system object to a destination or target parent ID
        /// </summary>
        public int MoveObject(String cSpace, int cShareID, String cSourceDefination, int cHolderFolderID, OperationProgressReportEventHandler onOperationProgressReport, MoveCompletedEventHandler onOperationCompleted)
        {
            // cSourceDefination is handed to the operation unchanged. This method does not parse
            // or check it.
            var TheOperation = new MoveOperation(cSpace, cShareID, cSourceDefination, cHolderFolderID, _User.APIKey)
            {
                onProgressReport = onOperationProgressReport,
                onMoveCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    Console.WriteLine("Caught AggregateException @ Core '{0}'", e.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught exception @ Core '{0}'", e.Message);
            }
            return TheOperation.TaskId;
        }

        #endregion

        #region Cachi/Discussion/Agent Core Service Methods

        /// <summary>
        /// Post a new comment to a file system object
        /// </summary>
        public int PostComment(FileSystemObject ObjectToBeCommented, String Comment, OperationProgressReportEventHandler onOperationProgressReport, CommentFileSystemObjectCompletedEventHandler onOperationCompleted)
        {
            var TheOperation = new CommentOnFileSystemObjectOperation(ObjectToBeCommented, Comment, _User.APIKey)
            {
                onProgressReport = onOperationProgressReport,
                onCommentCompleted = onOperationCompleted
            };
            try
            {
                lock (OperationPool) OperationPool.Add(TheOperation);
                OperationFactory.StartNew(() => TheOperation.Start());
                TheOperation.InnerTask.ContinueWith(t =>
                {
                    t.Dispose();
                    SafePoolRemoval(TheOperation);
                });
            }
            catch (AggregateException exAgg)
            {
                foreach (var e in exAgg.InnerExceptions)
                {
                    Console.WriteLine("Caught AggregateException @ Core '{0}'", e.Message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Caught exception @ Core '{0}'", e.Message);
            }
            return TheOperation.TaskId;
        }

        #endregion

        #region Factory Execution Cancelation
        /// <summary>
        /// Cancels a single task
        /// </summary>
        public void CancelTask(Int32 TaskId)
        {
            // SingleOrDefault throws InvalidOperationException if two pooled operations share a
            // TaskId. Ids that are not in the pool, or already removed, are ignored.
            BaseOperation TheTask;
            lock (OperationPool) TheTask = OperationPool.SingleOrDefault(where => where.TaskId == TaskId);
            if (TheTask != null)
            {
                // Cancel is only called while the task is running and the operation reports
                // Working. Queued or finishing operations are left alone.
                if (TheTask.InnerTask.Status == TaskStatus.Running)
                {
                    if (TheTask.Status == OperationRunningStatus.Working)
                    {
                        TheTask.Cancel();
                    }
                }
            }
        }

        /// <summary>
        /// Cancels all tasks
        /// </summary>
        public void CancelAllTasks()
        {
            // The pool is locked for the loop, so no completion continuation removes an item
            // during it. CancelAllTokenSource is never cancelled here, so queued operations still
            // start.
            lock (OperationPool) OperationPool.ForEach(Item =>
            {
                if (Item != null)
                {
                    if (Item.InnerTask.Status == TaskStatus.Running)
                    {
                        if (Item.Status == OperationRunningStatus.Working)
                        {
                            Item.Cancel();
                        }
                    }
                }
            });
        }
        #endregion
    }
}
