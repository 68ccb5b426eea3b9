/*
 * A console client that signs in and then lists each allowed area in turn, blocking on one event
 * after every asynchronous API call. It returns 2 on bad usage and 1 on failed sign-in. Otherwise
 * it returns 0, even when a listing fails; that failure is only printed.
 */
using System;
using System.Threading;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.TypeSafeEnums;

namespace ApiExample
{
    /// <summary>
    /// Signs in with the user name and password given, then lists the top of every area the user
    /// has and prints each title: ApiExample USER PASSWORD
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: ApiExample USER PASSWORD");
                return 2;
            }
            // A single auto-reset event serves the sign-in and every listing. Each WaitOne
            // consumes exactly one Set, so the calls must stay strictly one after another.
            var Done = new AutoResetEvent(false);
            RemoteOperationEventArg SignIn = null;
            AuthenticatedUser User = null;
            // The callback may run on another thread. It stores its results before calling Set, so
            // they are visible here once WaitOne returns.
            var Api = new Cyrivik.APICore.Cyrivik(args[0], args[1], (Result, TheUser) => { SignIn = Result; User = TheUser; Done.Set(); }, null);
            Done.WaitOne();
            if (SignIn.Status != OperationExitStatus.Success)
            {
                Console.WriteLine("Sign-in failed: " + SignIn.Error.Message);
                return 1;
            }
            Console.WriteLine("Signed in as {0} {1}", User.FirstName, User.LastName);

            foreach (var Space in new[] { FileSystemType.Company, FileSystemType.Personal, FileSystemType.Shared })
            {
                // Guests skip the Company area, and users without a personal space skip Personal.
                // Shared is always listed.
                if (Space == FileSystemType.Company && User.IsGuest || Space == FileSystemType.Personal && !User.HasPersonalSpace) continue;
                ListObjectOperationEventArg Listing = null;
                // The callback's second argument is ignored. Only the result is kept for printing.
                Api.GetListing(Space.ToString(), 0, 0, true, null, (Result, GetEverything) => { Listing = Result; Done.Set(); });
                Done.WaitOne();
                Console.WriteLine("{0} space: {1}", Space, Listing.Status);
                if (Listing.Status == OperationExitStatus.Success)
                    foreach (var Item in Listing.FileSystemObjects)
                        Console.WriteLine("  {0} {1}", Item.ObjectType == Cyrivik.APICore.Enums.FileSystemObjectType.Folder ? "[folder]" : "        ", Item.DocumentFullname);
            }
            return 0;
        }
    }
}
