// Stand-in for the Cyrivik web service's data: users, shares, the folders and files of the
// Company, Personal and Shared areas, their versions, comments and the S3 buckets that hold the
// file contents, all in memory and seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace CyrivikService
{
    public class User
    {
        public int Id, AccountId;
        public string UserName, Password, ApiKey, FirstName, LastName, TimeZone, AwsAccessKey, AwsSecretKey, Bucket;
        public bool IsGuest, PersonalSpace;
        public string Name { get { return FirstName + " " + LastName; } }
    }

    public class Share
    {
        public int Id, SharedBy;
        public int[] With;
        public bool CanWrite, CanDownload;
        public DateTime Date;
    }

    /// <summary>
    /// A folder (it has Children in the seed) or a file. Owner is the account for Company, the
    /// user for Personal and the share for Shared; children take the area and owner of their
    /// parent. One id space covers folders and files.
    /// </summary>
    public class Node
    {
        public int Id, Owner, Parent, Version = 1, CreatedBy, ModifiedBy;
        public string Space, Title, Type, Key, Hash, Content;
        public long Size;
        public DateTime CreatedOn = new DateTime(2026, 1, 5, 9, 0, 0), UpdatedOn = new DateTime(2026, 1, 5, 9, 0, 0);
        public List<Node> Children;
        public List<string> Comments = new List<string>();
        [JsonIgnore] public bool IsFolder;
        public string FullName { get { return string.IsNullOrEmpty(Type) ? Title : Title + "." + Type; } }
    }

    public class Release
    {
        public string App, Version, ReleaseLink, ReleaseNotes;
    }

    public class Extension
    {
        public string Name, Description;
    }

    /// <summary>
    /// An upload key handed out and not yet confirmed by a status update.
    /// </summary>
    class PendingUpload
    {
        public int UserId, Target;
        public string Space, FileName, Key;
    }

    public class ServiceException : Exception
    {
        public ServiceException(string Message) : base(Message) { }
    }

    public class Store
    {
        public Release LatestVersion;
        public List<Extension> AllowedExtensions = new List<Extension>();
        public List<User> Users = new List<User>();
        public List<Share> Shares = new List<Share>();
        public List<Node> Objects = new List<Node>();

        readonly Dictionary<string, Dictionary<string, byte[]>> Buckets = new Dictionary<string, Dictionary<string, byte[]>>();
        readonly List<PendingUpload> Pending = new List<PendingUpload>();
        int LastId;

        public static Store Load(string Json)
        {
            Store TheStore = JsonConvert.DeserializeObject<Store>(Json);
            foreach (Node Root in TheStore.Objects.ToList())
                TheStore.Place(Root, Root.Space, Root.Owner, 0);
            TheStore.LastId = TheStore.Objects.Max(n => n.Id);
            return TheStore;
        }

        /// <summary>
        /// Flattens a seeded node and its children, and stores a file's content as its first
        /// version in the bucket of the owner's account.
        /// </summary>
        void Place(Node TheNode, string Space, int Owner, int Parent)
        {
            TheNode.Space = Space;
            TheNode.Owner = Owner;
            TheNode.Parent = Parent;
            TheNode.IsFolder = TheNode.Children != null;
            if (!Objects.Contains(TheNode)) Objects.Add(TheNode);
            if (TheNode.IsFolder)
                foreach (Node Child in TheNode.Children) Place(Child, Space, Owner, TheNode.Id);
            else
                StoreVersion(TheNode, BucketOf(TheNode), "files/" + TheNode.Id + "/v" + TheNode.Version, Encoding.UTF8.GetBytes(TheNode.Content ?? ""));
            TheNode.Children = null;
            TheNode.Content = null;
        }

        /// <summary>
        /// The bucket of the account that owns the node's area.
        /// </summary>
        string BucketOf(Node TheNode)
        {
            int AccountOwner = TheNode.Space == "company" ? TheNode.Owner
                : TheNode.Space == "personal" ? User(TheNode.Owner).AccountId
                : User(Shares.Single(s => s.Id == TheNode.Owner).SharedBy).AccountId;
            return Users.First(u => u.AccountId == AccountOwner).Bucket;
        }

        User User(int Id)
        {
            return Users.Single(u => u.Id == Id);
        }

        void StoreVersion(Node File, string Bucket, string Key, byte[] Data)
        {
            PutObject(Bucket, Key, Data);
            File.Key = Key;
            File.Size = Data.Length;
            using (var Md5 = MD5.Create())
                File.Hash = BitConverter.ToString(Md5.ComputeHash(Data)).Replace("-", "").ToLowerInvariant();
        }

        #region Storage
        public void PutObject(string Bucket, string Key, byte[] Data)
        {
            if (!Buckets.ContainsKey(Bucket)) Buckets[Bucket] = new Dictionary<string, byte[]>();
            Buckets[Bucket][Key] = Data;
        }

        public byte[] GetObject(string Bucket, string Key)
        {
            Dictionary<string, byte[]> Objects;
            byte[] Data;
            return Buckets.TryGetValue(Bucket, out Objects) && Objects.TryGetValue(Key, out Data) ? Data : null;
        }

        public User UserByAccessKey(string AccessKey)
        {
            return Users.FirstOrDefault(u => u.AwsAccessKey == AccessKey);
        }
        #endregion

        #region Users and access
        /// <summary>
        /// Signs in by API key when one is given, else by user name and password.
        /// </summary>
        public User SignIn(string ApiKey, string UserName, string Password)
        {
            User Found = !string.IsNullOrEmpty(ApiKey) ? Users.FirstOrDefault(u => u.ApiKey == ApiKey)
                : Users.FirstOrDefault(u => u.UserName == UserName && !string.IsNullOrEmpty(u.Password) && u.Password == Password);
            if (Found == null) throw new ServiceException(string.IsNullOrEmpty(ApiKey) ? "Invalid user name or password." : "Invalid API key.");
            return Found;
        }

        public User Caller(string ApiKey)
        {
            return SignIn(ApiKey ?? "", null, null);
        }

        public Share ShareOf(Node TheNode)
        {
            return TheNode.Space == "shared" ? Shares.Single(s => s.Id == TheNode.Owner) : null;
        }

        /// <summary>
        /// Company objects are the account's (not for guests), Personal ones the user's own,
        /// Shared ones those of a share made with the user.
        /// </summary>
        public bool CanSee(User Who, Node TheNode)
        {
            if (TheNode.Space == "company") return !Who.IsGuest && TheNode.Owner == Who.AccountId;
            if (TheNode.Space == "personal") return Who.PersonalSpace && TheNode.Owner == Who.Id;
            return ShareOf(TheNode).With.Contains(Who.Id);
        }

        public bool CanWrite(Node TheNode)
        {
            return TheNode.Space != "shared" || ShareOf(TheNode).CanWrite;
        }

        public bool CanDownload(Node TheNode)
        {
            return TheNode.Space != "shared" || ShareOf(TheNode).CanDownload;
        }

        /// <summary>
        /// A folder or file that the caller sees in the area; 0 is the area's top, returned as
        /// null.
        /// </summary>
        public Node Find(User Who, string Space, int Id, bool Folder)
        {
            if (Id == 0 && Folder) return null;
            Node Found = Objects.FirstOrDefault(n => n.Id == Id && n.Space == Space && CanSee(Who, n));
            if (Found == null || (Folder && !Found.IsFolder)) throw new ServiceException((Folder ? "Folder " : "Object ") + Id + " not found.");
            return Found;
        }

        public IEnumerable<Node> Children(User Who, string Space, int Parent)
        {
            if (Space == "company" && Who.IsGuest) throw new ServiceException("Guests have no company space.");
            if (Space == "personal" && !Who.PersonalSpace) throw new ServiceException("The user has no personal space.");
            return Objects.Where(n => n.Parent == Parent && n.Space == Space && CanSee(Who, n)).OrderBy(n => !n.IsFolder).ThenBy(n => n.Title);
        }
        #endregion

        #region Files
        public string DownloadKey(User Who, string Space, int Folder, string FileName)
        {
            Find(Who, Space, Folder, true);
            Node File = Children(Who, Space, Folder).FirstOrDefault(n => !n.IsFolder && n.FullName == FileName);
            if (File == null) throw new ServiceException("File " + FileName + " not found.");
            if (!CanDownload(File)) throw new ServiceException("The file may not be downloaded.");
            return File.Key;
        }

        /// <summary>
        /// Hands out a storage key for an upload into a folder (0 for the top), or into a file,
        /// which then gets the upload as its next version.
        /// </summary>
        public string UploadKey(User Who, string Space, int Target, string FileName)
        {
            Node Into = Target == 0 ? null : Find(Who, Space, Target, false);
            if (Into == null) Children(Who, Space, 0);
            if (Into != null ? !CanWrite(Into) : Space == "shared") throw new ServiceException("The folder is read only.");
            if (string.IsNullOrEmpty(FileName)) throw new ServiceException("No file name.");
            var Upload = new PendingUpload() { UserId = Who.Id, Space = Space, Target = Target, FileName = FileName, Key = "uploads/" + Guid.NewGuid().ToString("N") + "/" + FileName };
            Pending.RemoveAll(p => p.UserId == Who.Id && p.Space == Space && p.Target == Target && p.FileName == FileName);
            Pending.Add(Upload);
            return Upload.Key;
        }

        /// <summary>
        /// Confirms an upload that has reached storage: a new file, or the next version of the
        /// target file or of the file of the same name in the target folder.
        /// </summary>
        public Node CompleteUpload(User Who, string Space, int Target, string FileName)
        {
            PendingUpload Upload = Pending.FirstOrDefault(p => p.UserId == Who.Id && p.Space == Space && p.Target == Target && p.FileName == FileName);
            if (Upload == null) throw new ServiceException("No upload of " + FileName + " was started.");
            byte[] Data = GetObject(Who.Bucket, Upload.Key);
            if (Data == null) throw new ServiceException("The file has not reached storage.");
            Pending.Remove(Upload);

            Node Into = Target == 0 ? null : Find(Who, Space, Target, false);
            Node File = Into != null && !Into.IsFolder ? Into
                : Objects.FirstOrDefault(n => !n.IsFolder && n.Space == Space && n.Parent == Target && n.FullName == FileName && CanSee(Who, n));
            if (File != null)
                File.Version++;
            else
            {
                int Dot = FileName.LastIndexOf('.');
                File = new Node()
                {
                    Id = ++LastId, Space = Space, Parent = Target, CreatedBy = Who.Id, CreatedOn = DateTime.Now, Owner = OwnerIn(Who, Space, Into),
                    Title = Dot > 0 ? FileName.Substring(0, Dot) : FileName,
                    Type = Dot > 0 ? FileName.Substring(Dot + 1) : ""
                };
                Objects.Add(File);
            }
            File.ModifiedBy = Who.Id;
            File.UpdatedOn = DateTime.Now;
            StoreVersion(File, Who.Bucket, Upload.Key, Data);
            return File;
        }
        #endregion

        #region Folders and objects
        /// <summary>
        /// The owner of a new object in a folder, or at the top of the area (Into null): the
        /// account for Company, the user for Personal.
        /// </summary>
        int OwnerIn(User Who, string Space, Node Into)
        {
            return Into != null ? Into.Owner : Space == "company" ? Who.AccountId : Who.Id;
        }

        public Node CreateFolder(User Who, string Space, int Parent, string Name)
        {
            Node Into = Find(Who, Space, Parent, true);
            if (string.IsNullOrEmpty(Name)) throw new ServiceException("No folder name.");
            if (Into != null ? !CanWrite(Into) : Space == "shared") throw new ServiceException("The folder is read only.");
            if (Children(Who, Space, Parent).Any(n => n.IsFolder && n.Title == Name)) throw new ServiceException("A folder " + Name + " exists already.");
            var Folder = new Node()
            {
                Id = ++LastId, Space = Space, Parent = Parent, Title = Name, IsFolder = true, CreatedBy = Who.Id, ModifiedBy = Who.Id,
                Owner = OwnerIn(Who, Space, Into), CreatedOn = DateTime.Now, UpdatedOn = DateTime.Now
            };
            Objects.Add(Folder);
            return Folder;
        }

        Node Writable(User Who, string Space, int Id)
        {
            Node Found = Find(Who, Space, Id, false);
            if (!CanWrite(Found)) throw new ServiceException("The object is read only.");
            return Found;
        }

        public void Rename(User Who, string Space, int Id, string Name)
        {
            if (string.IsNullOrEmpty(Name)) throw new ServiceException("No name.");
            Node Found = Writable(Who, Space, Id);
            Found.Title = Name;
            Found.ModifiedBy = Who.Id;
            Found.UpdatedOn = DateTime.Now;
        }

        public void Delete(User Who, string Space, int Id)
        {
            Node Found = Writable(Who, Space, Id);
            foreach (Node Child in Objects.Where(n => n.Parent == Found.Id && n.Space == Space).ToList())
                Delete(Who, Space, Child.Id);
            Objects.Remove(Found);
        }

        /// <summary>
        /// Moves the objects named by their ids, separated by commas, into the holder folder (0
        /// for the top); a folder cannot go into itself or below itself.
        /// </summary>
        public void Move(User Who, string Space, string Sources, int Holder)
        {
            Node Into = Find(Who, Space, Holder, true);
            if (Into != null && !CanWrite(Into)) throw new ServiceException("The folder is read only.");
            List<Node> Moving = (Sources ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => Writable(Who, Space, int.Parse(s.Trim()))).ToList();
            if (Moving.Count == 0) throw new ServiceException("Nothing to move.");
            for (Node Up = Into; Up != null; Up = Up.Parent == 0 ? null : Objects.Single(n => n.Id == Up.Parent))
                if (Moving.Contains(Up)) throw new ServiceException("A folder cannot be moved into itself.");
            foreach (Node Found in Moving) Found.Parent = Holder;
        }

        public void Comment(User Who, string Space, int Id, string Text)
        {
            if (string.IsNullOrEmpty(Text)) throw new ServiceException("No comment.");
            Find(Who, Space, Id, false).Comments.Add(Who.Name + ": " + Text);
        }
        #endregion
    }
}
