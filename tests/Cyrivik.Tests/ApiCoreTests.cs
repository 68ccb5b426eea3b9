using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cyrivik.APICore.Enums;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.Support;
using Cyrivik.APICore.TypeSafeEnums;
using Newtonsoft.Json.Linq;
using Xunit;
using static Cyrivik.Tests.TestService;

namespace Cyrivik.Tests
{
    /// <summary>
    /// The API core, each operation through the Cyrivik class
    /// against the stand-in service.
    /// </summary>
    public class ApiCoreTests
    {
        static APICore.Cyrivik Anna(out AuthenticatedUser User)
        {
            RemoteOperationEventArg Result;
            var Api = SignIn("anna", "Cloud#2026", out User, out Result);
            Assert.Equal(OperationExitStatus.Success, Result.Status);
            return Api;
        }

        static FileSystemObjectCollection List(APICore.Cyrivik Api, string Space, int ShareId, int FolderId)
        {
            // A true fourth argument asks for files as well as folders; false gives folders only,
            // as ListingMapsTheReplyIntoFileSystemObjects checks.
            var Listing = Await<ListObjectOperationEventArg>(Done => Api.GetListing(Space, ShareId, FolderId, true, null, (r, all) => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Listing.Status);
            return Listing.FileSystemObjects;
        }

        [Fact]
        public void PasswordSignInAcceptsTheUserAndRefusesWrongPasswordsAndGuests()
        {
            AuthenticatedUser User;
            RemoteOperationEventArg Result;
            SignIn("anna", "Cloud#2026", out User, out Result);
            Assert.Equal(OperationExitStatus.Success, Result.Status);
            Assert.True(User.IsAuthenticated);
            Assert.True(User.HasPersonalSpace);
            Assert.Equal("ak-anna-4b7e19c2", User.APIKey);
            Assert.Equal("cyrivik-acme", User.Bucket);

            // The password check is case-sensitive: this password differs from the accepted one
            // only in its first letter.
            SignIn("anna", "cloud#2026", out User, out Result);
            Assert.Equal(OperationExitStatus.Error, Result.Status);
            Assert.Contains("Invalid user name or password", Result.Error.Message);
            Assert.False(User.IsAuthenticated);

            // A guest account is refused with its own message, and the refused user is left with
            // no keys.
            SignIn("gus", "Guest#2026", out User, out Result);
            Assert.Equal(OperationExitStatus.Error, Result.Status);
            Assert.Equal("Application is not available for guests.", Result.Error.Message);
            Assert.False(User.IsAuthenticated);
            Assert.Null(User.APIKey);
            Assert.Null(User.AWSSecretKey);
        }

        [Fact]
        public void SignInWithAnApiKey()
        {
            // The constructor that takes an API key signs in without a password and passes both
            // the result and the user to its callback; the user carries its own access key.
            var Outcome = Await<Tuple<RemoteOperationEventArg, AuthenticatedUser>>(Done => new APICore.Cyrivik("ak-robot-9d21f0e6", (r, u) => Done(Tuple.Create(r, u)), null));
            Assert.Equal(OperationExitStatus.Success, Outcome.Item1.Status);
            Assert.Equal("Robot", Outcome.Item2.LastName);
            Assert.Equal("AKIDROBOT0003", Outcome.Item2.AWSAccessKey);

            // An unknown key ends in an Error status rather than a thrown exception.
            Outcome = Await<Tuple<RemoteOperationEventArg, AuthenticatedUser>>(Done => new APICore.Cyrivik("ak-nobody", (r, u) => Done(Tuple.Create(r, u)), null));
            Assert.Equal(OperationExitStatus.Error, Outcome.Item1.Status);
        }

        [Fact]
        public void GetListingAndLoadFileSystemListAFolder()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Root = List(Api, "Company", 0, 0);
            // Titles drop the extension, and in this listing the folders come before the file.
            Assert.Equal(new[] { "Contracts", "Finance", "Presentations", "Company Handbook" }, Root.Select(o => o.ObjectTitle));

            // Loading the Contracts object lists its content: ParentFolderID gives its folder id,
            // 10, and DocumentFullname keeps a file's extension while a folder's name stays bare.
            var Loaded = Await<LoadObjectOperationEventArg>(Done => Api.LoadFileSystem(Root.Single(o => o.ObjectTitle == "Contracts"), false, true, null, (r, all) => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Loaded.Status);
            Assert.Equal(10, Loaded.ParentFolderID);
            Assert.Equal(new[] { "2026", "NDA Template.docx" }, Loaded.FileSystemObjects.Select(o => o.DocumentFullname));
        }

        [Fact]
        public void ListingMapsTheReplyIntoFileSystemObjects()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            // The Shared space's root lists each share as a folder with its share id, who shared
            // it and when, and counts of the files and folders inside.
            var Apollo = List(Api, "Shared", 0, 0).Single(o => o.ObjectTitle == "Project Apollo");
            Assert.Equal(FileSystemObjectType.Folder, Apollo.ObjectType);
            Assert.Same(FileSystemType.Shared, Apollo.FileSystemType);
            Assert.Equal(1, Apollo.ShareId);
            Assert.Equal("Report Robot", Apollo.SharedBy);
            Assert.Equal(new DateTime(2026, 11, 2, 9, 30, 0), Apollo.SharedOn);
            Assert.Equal(1, Apollo.FileCount);
            Assert.Equal(1, Apollo.FolderCount);
            Assert.True(Apollo.CanWrite);

            // Share 2, folder 44 holds one file that can be downloaded but not written; its
            // FileHash is 32 characters long.
            var Policy = List(Api, "Shared", 2, 44).Single();
            Assert.Equal(FileSystemObjectType.File, Policy.ObjectType);
            Assert.Equal("docx", Policy.FileType);
            Assert.Equal(44, Policy.FolderId);
            Assert.Equal(1, Policy.ObjectVersion);
            Assert.False(Policy.CanWrite);
            Assert.True(Policy.CanDownload);
            Assert.Equal(32, Policy.FileHash.Length);

            var Company = List(Api, "Company", 0, 10);
            // Objects outside the Shared space have share id 0; this document is at its second
            // version.
            Assert.Equal(0, Company.Single(o => o.ObjectTitle == "NDA Template").ShareId);
            Assert.Equal(2, Company.Single(o => o.ObjectTitle == "NDA Template").ObjectVersion);

            // With false as the fourth argument, every object in the listing is a folder.
            var FoldersOnly = Await<ListObjectOperationEventArg>(Done => Api.GetListing("Company", 0, 0, false, null, (r, all) => Done(r)));
            Assert.All(FoldersOnly.FileSystemObjects, o => Assert.Equal(FileSystemObjectType.Folder, o.ObjectType));
        }

        [Fact]
        public void AFailingReplyEndsInError()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            // A FAIL reply becomes an Error whose message is the operation's prefix joined to the
            // service's text, and ParentFolderID still reports the folder that was asked for.
            var Listing = Await<ListObjectOperationEventArg>(Done => Api.GetListing("Company", 0, 999, true, null, (r, all) => Done(r)));
            Assert.Equal(OperationExitStatus.Error, Listing.Status);
            Assert.Equal("Listing response failed. Folder 999 not found.", Listing.Error.Message);
            Assert.Equal(999, Listing.ParentFolderID);

            // An object built by hand with only id, share and space is enough for a delete; the
            // service refuses it because the object is read only.
            var Deleted = Await<DeleteFileSystemOperationEventArg>(Done => Api.DeleteObject(new FileSystemObject() { Id = 45, ShareId = 2, FileSystemType = FileSystemType.Shared }, null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Error, Deleted.Status);
            Assert.Equal("Delete failed. The object is read only.", Deleted.Error.Message);
        }

        [Fact]
        public void DownloadFileSystemObjectWritesTheFile()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Handbook = List(Api, "Company", 0, 0).Single(o => o.ObjectTitle == "Company Handbook");
            string Folder = TempFolder();
            string ReportedName = null;
            // The callback's third argument is a name with the version appended, while the file
            // written to the folder keeps the plain name: Company Handbook v1.docx is reported,
            // and Company Handbook.docx is on disk.
            var Result = Await<DownloadObjectOperationEventArg>(Done => Api.DownloadFileSystemObject(Handbook, Folder, true, null, (r, f, n) => { ReportedName = n; Done(r); }));
            Assert.Equal(OperationExitStatus.Success, Result.Status);
            Assert.Same(Handbook, Result.ObtainedFileSystemObject);
            Assert.Equal(Folder + "\\Company Handbook v1.docx", ReportedName);
            Assert.Equal("Welcome to Acme. This handbook describes how we work.", File.ReadAllText(Path.Combine(Folder, "Company Handbook.docx")));
        }

        [Fact]
        public void UploadFileThenOverwriteItThroughBothOverloads()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            string Local = Path.Combine(TempFolder(), "Forecast.csv");
            File.WriteAllText(Local, "year,sales\n2027,1\n");

            // Uploading a new file into Company folder 14 creates it at version 1; it is then
            // found by its title, Forecast.
            var Uploaded = Await<UploadFileObjectOperationEventArg>(Done => Api.UploadFile("Company", 0, 14, new FileInfo(Local), null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Uploaded.Status);
            Assert.Equal("Forecast.csv", Uploaded.UploadedFileSystemObject.DocumentFullname);
            var Forecast = List(Api, "Company", 0, 14).Single(o => o.ObjectTitle == "Forecast");
            Assert.Equal(1, Forecast.ObjectVersion);

            // The overload with the folder id still overwrites the document, whatever the local name.
            string Edited = Path.Combine(Path.GetDirectoryName(Local), "Forecast edited.csv");
            File.WriteAllText(Edited, "year,sales\n2027,2\n");
            // Found again by title, the same object is now at version 2, so no second document was
            // created.
            var WithFolder = Await<UploadFileObjectOperationEventArg>(Done => Api.OverwriteFile("Company", 0, Forecast.Id, 14, new FileInfo(Edited), null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, WithFolder.Status);
            Assert.Equal(2, List(Api, "Company", 0, 14).Single(o => o.ObjectTitle == "Forecast").ObjectVersion);

            File.WriteAllText(Local, "year,sales\n2027,3\n");
            // The overload without a folder id raises the version to 3, and a fresh download must
            // hold this last content under the stored name Forecast.csv.
            var OntoFile = Await<UploadFileObjectOperationEventArg>(Done => Api.OverwriteFile("Company", 0, Forecast.Id, new FileInfo(Local), null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, OntoFile.Status);
            Forecast = List(Api, "Company", 0, 14).Single(o => o.ObjectTitle == "Forecast");
            Assert.Equal(3, Forecast.ObjectVersion);

            string Folder = TempFolder();
            Await<DownloadObjectOperationEventArg>(Done => Api.DownloadFileSystemObject(Forecast, Folder, true, null, (r, f, n) => Done(r)));
            Assert.Equal("year,sales\n2027,3\n", File.ReadAllText(Path.Combine(Folder, "Forecast.csv")));

            // A name with characters that a query string reserves goes up and comes down whole.
            string Plan = Path.Combine(TempFolder(), "Sales & Marketing #2.csv");
            // In a URL the & separates query parameters and the # starts a fragment, so either one
            // would cut the name short if it were sent unescaped.
            File.WriteAllText(Plan, "quarter,plan\n");
            Assert.Equal(OperationExitStatus.Success, Await<UploadFileObjectOperationEventArg>(Done => Api.UploadFile("Company", 0, 14, new FileInfo(Plan), null, r => Done(r))).Status);
            var Listed = List(Api, "Company", 0, 14).Single(o => o.DocumentFullname == "Sales & Marketing #2.csv");
            Assert.Equal(OperationExitStatus.Success, Await<DownloadObjectOperationEventArg>(Done => Api.DownloadFileSystemObject(Listed, Folder, true, null, (r, f, n) => Done(r))).Status);
            Assert.Equal("quarter,plan\n", File.ReadAllText(Path.Combine(Folder, "Sales & Marketing #2.csv")));
        }

        [Fact]
        public void CreateFolderAddsItUnderTheParent()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            string NewId = null;
            // The callback's second argument is the new folder's id as a string, which must match
            // the id the listing then shows; the & in the name has to survive the request.
            var Created = Await<CreateFolderOperationEventArg>(Done => Api.CreateFolder("Personal", 0, 20, "Archive & Old", null, (r, id) => { NewId = id; Done(r); }));
            Assert.Equal(OperationExitStatus.Success, Created.Status);
            Assert.Equal(NewId, List(Api, "Personal", 0, 20).Single(o => o.ObjectTitle == "Archive & Old").Id.ToString());

            // A second folder with the same name under the same parent is refused, and the
            // callback then receives a null id.
            var Again = Await<CreateFolderOperationEventArg>(Done => Api.CreateFolder("Personal", 0, 20, "Archive & Old", null, (r, id) => { NewId = id; Done(r); }));
            Assert.Equal(OperationExitStatus.Error, Again.Status);
            Assert.Null(NewId);
        }

        [Fact]
        public void RenameObjectGivesANewTitle()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Notes = List(Api, "Personal", 0, 20).Single(o => o.ObjectTitle == "Notes");
            // Only the title changes and the extension is kept, giving Monday notes.txt; the
            // object is found again by id because its title is no longer Notes.
            var Renamed = Await<RenameFileSystemOperationEventArg>(Done => Api.RenameObject(Notes, "Monday notes", null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Renamed.Status);
            Assert.Equal("Monday notes.txt", List(Api, "Personal", 0, 20).Single(o => o.Id == Notes.Id).DocumentFullname);
        }

        [Fact]
        public void DeleteObjectRemovesIt()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            // Company folder 17 holds exactly one object, as Single requires; after the delete it
            // lists empty.
            var Kickoff = List(Api, "Company", 0, 17).Single();
            var Deleted = Await<DeleteFileSystemOperationEventArg>(Done => Api.DeleteObject(Kickoff, null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Deleted.Status);
            Assert.Empty(List(Api, "Company", 0, 17));
        }

        [Fact]
        public void MoveObjectPutsObjectsIntoTheHolderFolder()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            // Object ids go as a string, here the single id 43, into folder 41 of share 1.
            var Moved = Await<MoveCompletedEventArg>(Done => Api.MoveObject("Shared", 1, "43", 41, null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Moved.Status);
            Assert.Contains("Timeline", List(Api, "Shared", 1, 41).Select(o => o.ObjectTitle));

            // The service refuses to move object 40 into folder 41, and the call ends in Error.
            var IntoItself = Await<MoveCompletedEventArg>(Done => Api.MoveObject("Shared", 1, "40", 41, null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Error, IntoItself.Status);
        }

        [Fact]
        public void PostCommentOnAnObjectTheUserSees()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Cv = List(Api, "Personal", 0, 0).Single(o => o.ObjectTitle == "CV");
            var Commented = Await<CommentFileSystemOperationEventArg>(Done => Api.PostComment(Cv, "Update for 2027, please.", null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Commented.Status);

            var RobotsFile = new FileSystemObject() { Id = 31, FileSystemType = FileSystemType.Personal };
            // An object id that the user cannot see fails with the service's not-found text after
            // the Comment failed. prefix.
            Commented = Await<CommentFileSystemOperationEventArg>(Done => Api.PostComment(RobotsFile, "Hello", null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Error, Commented.Status);
            Assert.Equal("Comment failed. Object 31 not found.", Commented.Error.Message);
        }

        [Fact]
        public void GetAllowedExtensions()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Result = Await<AllowedExtensionsCompletedEventArg>(Done => Api.GetAllowedExtensions(null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Result.Status);
            // The two lists run in parallel: index 0 holds an extension and its display name, and
            // there are ten entries in all.
            Assert.Equal("docx", Result.AllowedExtensions[0]);
            Assert.Equal("Word Documents", Result.AllowedExtensionsPretty[0]);
            Assert.Equal(10, Result.AllowedExtensions.Count);
        }

        [Fact]
        public void CheckClientVersionTellsWhetherANewerOneExists()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            // An older client version gets UpgradeAvailable together with the release link and
            // notes; the version the service holds as current gets none.
            var Older = Await<VersionCheckCompletedEventArg>(Done => Api.CheckClientVersion("officeplugin", "1.0.0.0", null, r => Done(r)));
            Assert.Equal(OperationExitStatus.Success, Older.Status);
            Assert.True(Older.UpgradeAvailable);
            Assert.Equal("http://localhost:8090/downloads/officeplugin-1.1.0.0.msi", Older.ReleaseLink);
            Assert.StartsWith("Office Cloud 1.1", Older.ReleaseNotes);

            var Current = Await<VersionCheckCompletedEventArg>(Done => Api.CheckClientVersion("officeplugin", "1.1.0.0", null, r => Done(r)));
            Assert.False(Current.UpgradeAvailable);
        }

        [Fact]
        public void CancelTaskAndCancelAllTasksEndARunningOperationAsCanceled()
        {
            AuthenticatedUser User;
            var Api = Anna(out User);
            var Returned = new ManualResetEventSlim();
            int TaskId = 0;
            // Returned holds the progress callback back until GetListing has returned and TaskId
            // holds its id, since without it CancelTask could be given 0; the 10-second bound
            // keeps a stuck wait from hanging the test.
            var Canceled = Await<ListObjectOperationEventArg>(Done =>
            {
                TaskId = Api.GetListing("Company", 0, 0, true, Progress =>
                {
                    if (Progress.Progress != 0) return;
                    Returned.Wait(TimeSpan.FromSeconds(10));
                    Api.CancelTask(TaskId);
                }, (r, all) => Done(r));
                Returned.Set();
            });
            Assert.True(Canceled.Status == OperationExitStatus.Canceled, "" + Canceled.Error);
            // IsAssignableFrom also accepts subclasses of OperationCanceledException, such as
            // TaskCanceledException.
            Assert.IsAssignableFrom<OperationCanceledException>(Canceled.Error);

            // CancelAllTasks needs no task id, so this callback cancels as soon as progress 0 is
            // reported.
            var All = Await<VersionCheckCompletedEventArg>(Done => Api.CheckClientVersion("officeplugin", "1.0.0.0", Progress =>
            {
                if (Progress.Progress == 0) Api.CancelAllTasks();
            }, r => Done(r)));
            Assert.Equal(OperationExitStatus.Canceled, All.Status);

            // An overwrite cancelled once its transfer is done ends before the document gets a new version.
            string Local = Path.Combine(TempFolder(), "CV.docx");
            File.WriteAllText(Local, "A CV that is not sent.");
            // Reset clears the earlier Set, so the wait below blocks again until OverwriteFile has
            // returned its id.
            Returned.Reset();
            var Stopped = Await<UploadFileObjectOperationEventArg>(Done =>
            {
                TaskId = Api.OverwriteFile("Personal", 0, 23, new FileInfo(Local), Progress =>
                {
                    // Cancelling at 100 percent stops the operation after the bytes are sent but
                    // before the version changes, so object 23 stays at version 1.
                    if (Progress.Progress != 100) return;
                    Returned.Wait(TimeSpan.FromSeconds(10));
                    Api.CancelTask(TaskId);
                }, r => Done(r));
                Returned.Set();
            });
            Assert.Equal(OperationExitStatus.Canceled, Stopped.Status);
            Assert.Equal(1, List(Api, "Personal", 0, 0).Single(o => o.Id == 23).ObjectVersion);
        }

        [Fact]
        public void JsonClassHelperReadsTheServicesValues()
        {
            var Reply = JObject.Parse("{ \"n\": 12, \"s\": \"34\", \"bad\": \"x\", \"nul\": null, \"empty\": \"\", \"t\": true, \"one\": \"1\", \"yes\": \"TRUE\", \"zero\": 0," +
                " \"date\": \"2026-01-31 17:45:00\", \"nodate\": \"0000-00-00 00:00:00\", \"obj\": {} }");
            // GetJToken<JValue> returns null for a key whose value is an object as well as for a
            // missing key, so the readers below also get null tokens.
            Func<string, JToken> Value = Key => JsonClassHelper.GetJToken<JValue>(Reply, Key);
            Assert.Null(Value("obj"));
            Assert.Null(Value("missing"));

            // Integers come from numbers or from numeric strings; a string that is not a number
            // reads as 0.
            Assert.Equal(12, JsonClassHelper.ReadInteger(Value("n")));
            Assert.Equal(34, JsonClassHelper.ReadInteger(Value("s")));
            Assert.Equal(0, JsonClassHelper.ReadInteger(Value("bad")));
            // The nullable reader gives null for JSON null, for an empty string and for a missing
            // key.
            Assert.Null(JsonClassHelper.ReadNullableInteger(Value("nul")));
            Assert.Null(JsonClassHelper.ReadNullableInteger(Value("empty")));
            Assert.Null(JsonClassHelper.ReadNullableInteger(Value("missing")));

            // Booleans accept true, "1" and "TRUE"; 0 and a missing key read as false.
            Assert.True(JsonClassHelper.ReadBoolean(Value("t")));
            Assert.True(JsonClassHelper.ReadBoolean(Value("one")));
            Assert.True(JsonClassHelper.ReadBoolean(Value("yes")));
            Assert.False(JsonClassHelper.ReadBoolean(Value("zero")));
            Assert.False(JsonClassHelper.ReadBoolean(Value("missing")));

            Assert.Equal("34", JsonClassHelper.ReadString(Value("s")));
            Assert.Null(JsonClassHelper.ReadString(Value("nul")));

            // Dates are read in the yyyy-MM-dd HH:mm:ss form; the all-zero date gives null from
            // the nullable reader, and a missing key gives DateTime.MinValue from ReadDate.
            Assert.Equal(new DateTime(2026, 1, 31, 17, 45, 0), JsonClassHelper.ReadDate(Value("date")));
            Assert.Null(JsonClassHelper.ReadNullableDate(Value("nodate")));
            Assert.Equal(DateTime.MinValue, JsonClassHelper.ReadDate(Value("missing")));

            // ReadReply throws ApplicationException when the status is FAIL, with a message made
            // of the prefix, a space and result.message.
            Assert.Equal("Listing failed. No such folder.", Assert.Throws<ApplicationException>(() =>
                JsonClassHelper.ReadReply("{\"status\":\"FAIL\",\"result\":{\"message\":\"No such folder.\"}}", "Listing failed.")).Message);
        }

        [Fact]
        public void GetFileSystemTypeMatchesPersonalAndSharedExactly()
        {
            // Only the exact spellings Personal and Shared match; lower case and null both fall
            // back to Company.
            Assert.Same(FileSystemType.Personal, FileSystemType.GetFileSystemType("Personal"));
            Assert.Same(FileSystemType.Shared, FileSystemType.GetFileSystemType("Shared"));
            Assert.Same(FileSystemType.Company, FileSystemType.GetFileSystemType("personal"));
            Assert.Same(FileSystemType.Company, FileSystemType.GetFileSystemType(null));
            // ToLowerString gives the type's name in lower case.
            Assert.Equal("shared", FileSystemType.Shared.ToLowerString());
        }
    }
}
