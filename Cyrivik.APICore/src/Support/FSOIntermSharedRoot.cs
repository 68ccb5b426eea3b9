/*
 * Exposes one JSON object describing a shared file-system item as typed, read-only properties.
 * Both constructors end by storing a JObject, and the string overload parses it first. Nothing is
 * cached: every getter looks up its key on each access, fetches the token with
 * JsonClassHelper.GetJToken and converts it with the JsonClassHelper reader that matches the
 * property's type. Because of this, later edits to the stored JObject show up in later reads, and
 * repeated reads repeat the lookup and conversion.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Cyrivik.APICore.Support
{
    internal class FSOIntermSharedRoot
    {
        /// <summary>
        /// The stored reference is the only data source for every property; readonly stops it from
        /// being swapped for another object, but its contents can still change.
        /// </summary>
        private readonly JObject jobject;

        /// <summary>
        /// Delegates to the JObject constructor after parsing; JObject.Parse throws if the text is
        /// not valid JSON or its root is not an object.
        /// </summary>
        public FSOIntermSharedRoot(string json) : this(JObject.Parse(json))
        { }
        
        /// <summary>
        /// Stores the given object as-is, with no validation, so a missing or mistyped key only
        /// matters when its property is read.
        /// </summary>
        public FSOIntermSharedRoot(JObject obj)
        {
            jobject = obj;   
        }

        /// <summary>
        /// ObjectId, ObjectTypeId and the count and share-ID properties below use the non-nullable
        /// ReadInteger, while FolderId, ObjectVersion, FileCount, FolderCount and FileSize use
        /// ReadNullableInteger and return int?.
        /// </summary>
        public int ObjectId
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "object_id"));
            }
        }

        public int ObjectTypeId
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "object_type_id"));
            }
        }

        public string ObjectTitle
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "object_title"));
            }
        }

        public string FileType
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "file_type"));
            }
        }

        public bool CanRead
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "can_read"));
            }
        }

        public bool CanWrite
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "can_write"));
            }
        }

        public bool CanShare
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "can_share"));
            }
        }

        public bool CanPrint
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "can_print"));
            }
        }

        public bool CanDownload
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "can_download"));
            }
        }

        public bool Subscribed
        {
            get
            {
                return JsonClassHelper.ReadBoolean(JsonClassHelper.GetJToken<JValue>(jobject, "subscribed"));
            }
        }

        /// <summary>
        /// The property is named CreateOn and reads the key "create_on" through the non-nullable
        /// ReadDate, unlike LastModifiedOn.
        /// </summary>
        public DateTime CreateOn
        {
            get
            {
                return JsonClassHelper.ReadDate(JsonClassHelper.GetJToken<JValue>(jobject, "create_on"));
            }
        }

        public string CreatedBy
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "created_by"));
            }
        }
        
        /// <summary>
        /// Reads the key "update_on", whose name does not match the property name, and uses
        /// ReadNullableDate, so the result can be null where CreateOn cannot.
        /// </summary>
        public DateTime? LastModifiedOn
        {
            get
            {
                return JsonClassHelper.ReadNullableDate(JsonClassHelper.GetJToken<JValue>(jobject, "update_on"));
            }
        }

        public string LastModifiedBy
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "last_modified_by"));
            }
        }

        /// <summary>
        /// FolderId, ObjectVersion and VisualRef request the token with the type argument JToken
        /// rather than JValue; the other properties all pass JValue.
        /// </summary>
        public int? FolderId
        {
            get
            {
                return JsonClassHelper.ReadNullableInteger(JsonClassHelper.GetJToken<JToken>(jobject, "folder_id"));
            }
        }

        public int? ObjectVersion
        {
            get
            {
                return JsonClassHelper.ReadNullableInteger(JsonClassHelper.GetJToken<JToken>(jobject, "object_version"));
            }
        }

        public int? FileCount
        {
            get
            {
                return JsonClassHelper.ReadNullableInteger(JsonClassHelper.GetJToken<JValue>(jobject, "file_count"));
            }
        }

        public int? FolderCount
        {
            get
            {
                return JsonClassHelper.ReadNullableInteger(JsonClassHelper.GetJToken<JValue>(jobject, "folder_count"));
            }
        }

        public string VisualRef
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JToken>(jobject, "visual_ref"));
            }
        }
           
        /// <summary>
        /// Typed int?, so the size comes back as a 32-bit value, and it does not share a type with
        /// any count property.
        /// </summary>
        public int? FileSize
        {
            get
            {
                return JsonClassHelper.ReadNullableInteger(JsonClassHelper.GetJToken<JValue>(jobject, "file_size"));
            }
        }
         
        /// <summary>
        /// TaskCount through CommentCount all return plain int from ReadInteger, so they cannot
        /// report an absent value as null the way FileCount and FolderCount can.
        /// </summary>
        public int TaskCount
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "task_count"));
            }
        }
            
        public int UnreadComments
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "unread_comments"));
            }
        }
         
        public int ShareCount
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "share_count"));
            }
        }
   
        public int ActiveCount
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "active_count"));
            }
        }
            
        public int PendingCount
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "pending_count"));
            }
        }
      
        public int CommentCount
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "comment_count"));
            }
        }
     
        /// <summary>
        /// ShareId and SharedById go through ReadInteger, and SharedBy goes through ReadString, so
        /// the sharer is available both as an ID and as a string.
        /// </summary>
        public int ShareId
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "share_id"));
            }
        }
    
        public string SharedBy
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "shared_by"));
            }
        }

        public int SharedById
        {
            get
            {
                return JsonClassHelper.ReadInteger(JsonClassHelper.GetJToken<JValue>(jobject, "shared_by_id"));
            }
        }

        /// <summary>
        /// The UTC in the name only mirrors the key "share_date_utc"; the value goes through the
        /// same ReadDate as CreateOn, and nothing here sets or checks the DateTime kind.
        /// </summary>
        public DateTime ShareDateUtc
        {
            get
            {
                return JsonClassHelper.ReadDate(JsonClassHelper.GetJToken<JValue>(jobject, "share_date_utc"));
            }
        }         
         
        /// <summary>
        /// Returned exactly as ReadString yields it, with no parsing or comparison done here.
        /// </summary>
        public string FileHash
        {
            get
            {
                return JsonClassHelper.ReadString(JsonClassHelper.GetJToken<JValue>(jobject, "file_hash"));
            }
        }
    }
}
