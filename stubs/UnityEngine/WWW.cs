// Stand-in of the Unity engine: WWW on local files: "file://" paths and "jar:file://<archive>!/<entry>" entries
// of an APK/OBB zip. There is no network: http(s) URLs end with an error. Done at the next frame.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads the whole file in one call to Complete, from the next-frame queue or earlier on the
    /// first read of bytes, text or error or by LoadImageIntoTexture. A failure leaves an empty
    /// byte array and an error string. Unity's isDone, progress and texture members are absent, and
    /// Dispose does nothing here, whereas Unity's releases the request.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string m_Url;
        private byte[] m_Bytes;
        private string m_Error;
        private bool m_Done;

        public WWW(string url)
        {
            m_Url = url;
            Engine.EnqueueNextFrame(Complete);
        }

        public override bool keepWaiting => !m_Done;

        public string url => m_Url;

        public byte[] bytes
        {
            get
            {
                Complete();
                return m_Bytes;
            }
        }

        public string text
        {
            get
            {
                Complete();
                string result = Encoding.UTF8.GetString(m_Bytes);
                return result.Length > 0 && result[0] == '\uFEFF' ? result.Substring(1) : result;
            }
        }

        public string error
        {
            get
            {
                Complete();
                return m_Error;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            Complete();
            if (tex != null && m_Error == null)
            {
                tex.LoadImage(m_Bytes, false);
            }
        }

        public void Dispose()
        {
        }

        private void Complete()
        {
            if (m_Done)
            {
                return;
            }
            m_Done = true;
            try
            {
                m_Bytes = Read(m_Url);
            }
            catch (Exception e)
            {
                m_Bytes = new byte[0];
                m_Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found: " + m_Url : e.Message;
            }
        }

        private static byte[] Read(string url)
        {
            if (url == null)
            {
                throw new ArgumentException("URL is null");
            }
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
            {
                int separator = url.IndexOf("!/", StringComparison.Ordinal);
                if (separator < 0)
                {
                    throw new FileNotFoundException(url);
                }
                string archive = LocalPath(url.Substring("jar:file://".Length, separator - "jar:file://".Length));
                string entryName = url.Substring(separator + 2);
                using (ZipArchive zip = ZipFile.OpenRead(archive))
                {
                    ZipArchiveEntry entry = zip.GetEntry(entryName) ?? zip.GetEntry(Uri.UnescapeDataString(entryName));
                    if (entry == null)
                    {
                        throw new FileNotFoundException(url);
                    }
                    using (Stream stream = entry.Open())
                    using (MemoryStream memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        return memory.ToArray();
                    }
                }
            }
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Cannot resolve destination host");
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? LocalPath(url.Substring("file://".Length)) : url;
            if (!File.Exists(path) && File.Exists(Uri.UnescapeDataString(path)))
            {
                path = Uri.UnescapeDataString(path);
            }
            return File.ReadAllBytes(path);
        }

        private static string LocalPath(string path)
        {
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            return path;
        }
    }
}
