/*
 * A bundle file with a download URL and a byte size. Exist starts from a disk check on the full
 * name and is set true by OnItemDownloaded.
 */
using System.IO;

namespace App.EvneMex
{
    public class BundleLinkedFileDm : BundleFileDm
    {

        public string Url { get; private set; }
        public ulong Size { get; }

        public bool Exist { get; private set; }

        public BundleLinkedFileDm(string fullName, string url, ulong size) : base(fullName)
        {
            Url = url;
            Size = size;
            Exist = File.Exists(fullName);
        }

        public void OnItemDownloaded()
        {
            Exist = true;
        }

    }
}
