/*
 * Static holders for the session's Cyrivik API core and the display text of allowed extensions.
 * The save dialog reads APICore to start overwrites and to cancel them.
 */
using System.Windows.Forms;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.OfficeCloud.UI;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore;
 

namespace Cyrivik.OfficeCloud.UI
{
    internal static class SessionLifetimeStuff
    {
        static private Cyrivik.APICore.Cyrivik theAPICore;
        static private string theAllowedExtensionsPretty;

        internal static Cyrivik.APICore.Cyrivik APICore { get { return theAPICore; } set { theAPICore = value; } }
        internal static string AllowedExtensionsPretty { get { return theAllowedExtensionsPretty; } set { theAllowedExtensionsPretty = value; }}
    }
}
