namespace Cyrivik.APICore.EventArguments
{
    /// <summary>
    /// Completion data for a version check: whether a newer client exists, where to get it and
    /// what it brings.
    /// </summary>
    public class VersionCheckCompletedEventArg : RemoteOperationEventArg
    {
        private bool _UpgradeAvailable;
        private string _ReleaseLink;
        private string _ReleaseNotes;

        public bool UpgradeAvailable { get => _UpgradeAvailable; set => _UpgradeAvailable = value; }

        public string ReleaseLink { get => _ReleaseLink; set => _ReleaseLink = value; }

        public string ReleaseNotes { get => _ReleaseNotes; set => _ReleaseNotes = value; }
    }
}
