// Stand-in for Unity's WWW: a download to yield on. file:// URLs are read from disk; there is no network here, so any
// other URL ends with an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            try
            {
                if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Cannot resolve destination host");
                }
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public byte[] bytes { get; private set; }
        public string error { get; }

        public override bool keepWaiting => false;

        /// <summary>Lets go of the downloaded data.</summary>
        public void Dispose()
        {
            bytes = null;
        }
    }
}
