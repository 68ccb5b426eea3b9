using System;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Events;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.TypeSafeEnums;

namespace Cyrivik.APICore.Operations
{
    /// <summary>
    /// Moves folders and files into a holder folder of the same area (0 for the top). The source
    /// definition names the objects to move as their ids separated by commas, for example
    /// "12,15".
    /// </summary>
    public class MoveOperation : FileSystemObjectCommandOperation<MoveCompletedEventArg>
    {
        public MoveCompletedEventHandler onMoveCompleted;

        public MoveOperation(string cSpace, int cShareID, string cSourceDefination, int cHolderFolderID, string APIKey)
            : base(cSpace, "&share={0}&folder={1}".FormatInvariant(cShareID, cHolderFolderID), APIKey, Settings.Default.Interface_Move, "Move failed.", "objects", cSourceDefination)
        {
            TaskType = OperationType.Move;
        }

        protected override Delegate CompletedHandler { get { return onMoveCompleted; } }
    }
}
