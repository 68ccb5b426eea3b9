/*
 * Plain holder for one share: the contact it is with, whether it is still pending, and when it is
 * dated.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cyrivik.APICore.Objects
{
   public class FileSystemObjectShare
    {
        private Contact _With;
        private bool _IsPending;
        private DateTime _Dated;

        public Contact With { get => _With; set => _With = value; }

        public bool IsPending { get => _IsPending; set => _IsPending = value; }

        public DateTime Dated { get => _Dated; set => _Dated = value; }
    }
}
