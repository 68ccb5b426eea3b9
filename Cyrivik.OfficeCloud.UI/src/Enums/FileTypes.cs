/*
 * Holds a list of FileType entries and reports whether an extension is present.
 */
using Cyrivik.APICore.Objects;
using Cyrivik.OfficeCloud.UI.Enums;
using System.Collections.Generic;
using System.Linq;
namespace Cyrivik.OfficeCloud.UI.Enums
{
    public class FileTypes : List<FileType>
    {
        public bool Has(string ext)
        {
            // Only the stored Ext is lowercased, so ext matches only when it is already lowercase,
            // for example "docx" but not "DOCX".
            return this.Where(x => x.Ext.ToLower().CompareTo(ext) == 0).Count() == 0 ? false : true;
        }
    }
}
