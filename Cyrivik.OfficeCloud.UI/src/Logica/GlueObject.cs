/*
 * Caches lists of file system objects keyed by an id and a FileSystemType. CacheObject does not
 * override equality, so dictionary keys compare by reference. That is why every lookup scans the
 * entries and matches on Id and sType.
 */
using System.Collections.Generic;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore;
using System;
using Cyrivik.APICore.TypeSafeEnums;
using System.Linq;

namespace Cyrivik.OfficeCloud.UI.Logica
{

    class FileSystemCollection : Dictionary<CacheObject, List<FileSystemObject>>
    {
        public bool IHas(int Id, FileSystemType sType)
        {
            return this.Where(x => x.Key.Id == Id && x.Key.sType == sType).Count() == 0 ? false : true;  
        }


        public void AddMe(int folderId, FileSystemType sType, List<FileSystemObject> lst)
        {
            CacheObject o = new CacheObject() { Id = folderId, sType = sType };
              
            // An existing entry for the same pair is removed first, keeping at most one per pair
            // so that Single never sees two.
            if (this.IHas(folderId, sType))
                this.Remove(this.Where(x => x.Key.Id == folderId && x.Key.sType == sType).Single().Key);

        
            this.Add(o, lst);
        }

        public bool IHasFiles(int Id, FileSystemType sType)
        {
            List<KeyValuePair<CacheObject, List<FileSystemObject>>> x = this.Where(kv => kv.Key.Id == Id && kv.Key.sType == sType).ToList();
            if (x.Count() == 0) return false;
            // An entry stored with a null list counts as having no files.
            return ((x[0].Value == null) ? false : true);
        }

        public List<FileSystemObject> Files(int Id, FileSystemType sType)
        {
            List<KeyValuePair<CacheObject, List<FileSystemObject>>> x = this.Where(kv => kv.Key.Id == Id && kv.Key.sType == sType).ToList();
            // Returns null both when the pair is absent and when it was stored with a null list.
            if (x.Count() == 0) return null;
            return x[0].Value;
        }
    }

    class CacheObject
    {
        int theId;
        FileSystemType theType;

        public int Id { get { return theId; } set { theId = value; } }
        public FileSystemType sType { get { return theType; } set { theType = value; } }    
    }
}
