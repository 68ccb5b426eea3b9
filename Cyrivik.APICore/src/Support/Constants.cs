namespace Cyrivik.APICore.Support
{
    /// <summary>
    /// Values of the web service's replies.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The "status" of a reply whose request failed; its "result" then holds a "message".
        /// </summary>
        public const string _CONST_RESTRESPONSE_STATUS_VALUE_FAIL = "FAIL";
    }
}
