/*
 * Defines the names of the Cyrivik document attributes as string constants, so that callers share
 * one spelling for the tag, file name, author and date, download date, version and signature
 * properties.
 */
using System;
using Cyrivik.APICore;

namespace Cyrivik.OfficeCloud.UI.Constants
{
    public class DocumentAttributes
    {
        public const string CYRIVIK_TAG = "Cyrivik Tag";
        public const string CYRIVIK_FILE_NAME = "Cyrivik File Name";

        public const string CYRIVIK_CREATED_BY = "Cyrivik Created By";
        public const string CYRIVIK_CREATION_DATE = "Cyrivik Creation Date";

        public const string CYRIVIK_LAST_MOD_BY = "Cyrivik Last Modified By";
        public const string CYRIVIK_LAST_MOD_DATE = "Cyrivik Last Modified Date";

        public const string CYRIVIK_DOWNLOAD_DATE = "Cyrivik Downlaod Date";

        public const string CYRIVIK_DOC_VERSION = "Cyrivik Document Version";
        public const string CYRIVIK_CHECKSUM = "Cyrivik Document Signature";
    }

}
