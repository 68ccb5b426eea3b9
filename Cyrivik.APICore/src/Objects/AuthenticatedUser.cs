/*
 * A plain holder for the signed-in user's details: each property is a bare field with a getter and
 * setter, nothing is checked, and values stay null, false or 0 until something sets them. The
 * operations take the API key, bucket and access key pair as constructor arguments, which these
 * properties can supply.
 */
namespace Cyrivik.APICore.Objects
{
    /// <summary>
    /// The signed-in user as the authentication reply describes it, with the API key and the
    /// storage bucket and keys that later operations use.
    /// </summary>
    public class AuthenticatedUser
    {
        private string _UserName;
        private string _APIKey;
        /// <summary>
        /// Defaults to false, so a new instance reads as not signed in until the flag is set.
        /// </summary>
        private bool _IsAuthenticated;
        private string _AWSAccessKey;
        private string _AWSSecretKey;
        private string _Bucket;
        private string _FirstName;
        private string _LastName;
        private bool _IsGuest;
        /// <summary>
        /// Both ids default to 0 when unset.
        /// </summary>
        private int _UserId;
        private int _AccountId;
        private bool _HasPersonalSpace;
        /// <summary>
        /// Kept as raw text; nothing here parses it.
        /// </summary>
        private string _TimeZone;

        public string UserName { get => _UserName; set => _UserName = value; }

        public string APIKey { get => _APIKey; set => _APIKey = value; }

        public bool IsAuthenticated { get => _IsAuthenticated; set => _IsAuthenticated = value; }

        public string AWSAccessKey { get => _AWSAccessKey; set => _AWSAccessKey = value; }

        public string AWSSecretKey { get => _AWSSecretKey; set => _AWSSecretKey = value; }

        public string Bucket { get => _Bucket; set => _Bucket = value; }

        public string FirstName { get => _FirstName; set => _FirstName = value; }

        public string LastName { get => _LastName; set => _LastName = value; }

        public bool IsGuest { get => _IsGuest; set => _IsGuest = value; }

        public int UserId { get => _UserId; set => _UserId = value; }

        public int AccountId { get => _AccountId; set => _AccountId = value; }

        public bool HasPersonalSpace { get => _HasPersonalSpace; set => _HasPersonalSpace = value; }

        public string TimeZone { get => _TimeZone; set => _TimeZone = value; }
    }
}
