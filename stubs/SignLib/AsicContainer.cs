// Stand-in for the signing library SignLib: reading and writing the ZIP of an ASiC-E container
// (the mimetype entry first and stored, the signed files, the META-INF entries).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

namespace SignLib.Asic
{
    internal class AsicContainer
    {
        internal const string MimeType = "application/vnd.etsi.asic-e+zip";

        // The signed files and the META-INF entries, each in the order of the ZIP.
        internal readonly List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();
        internal readonly List<KeyValuePair<string, byte[]>> MetaInf = new List<KeyValuePair<string, byte[]>>();

        internal static AsicContainer Read(string path)
        {
            var container = new AsicContainer();
            string mimeType = null;
            ZipArchive zip;
            try
            {
                zip = System.IO.Compression.ZipFile.OpenRead(path);
            }
            catch (InvalidDataException ex)
            {
                throw new InvalidDataException("The file is not a ZIP file (" + ex.Message + "): " + path, ex);
            }
            using (zip)
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.FullName.EndsWith("/")) continue;
                    byte[] data;
                    using (var stream = entry.Open())
                    using (var memory = new MemoryStream())
                    {
                        stream.CopyTo(memory);
                        data = memory.ToArray();
                    }
                    if (entry.FullName == "mimetype")
                        mimeType = Encoding.ASCII.GetString(data).Trim();
                    else if (entry.FullName.StartsWith("META-INF/", StringComparison.OrdinalIgnoreCase))
                        container.MetaInf.Add(new KeyValuePair<string, byte[]>(entry.FullName, data));
                    else
                        container.Files.Add(new KeyValuePair<string, byte[]>(entry.FullName, data));
                }
            }
            if (mimeType == null)
                throw new InvalidDataException("The file is not an ASiC-E container: the mimetype entry is missing.");
            if (mimeType == "application/vnd.etsi.asic-s+zip")
                throw new NotSupportedException("the container is an ASiC-S container: only the ASiC-E containers are supported.");
            if (mimeType != MimeType)
                throw new InvalidDataException("The file is not an ASiC-E container (mimetype: " + mimeType + ").");
            if (container.SignatureEntries().Count == 0 && container.MetaInf.Exists(e => e.Key.EndsWith(".p7s", StringComparison.OrdinalIgnoreCase)))
                throw new NotSupportedException("the container has CAdES signatures (*.p7s); only the XAdES signatures are supported.");
            return container;
        }

        internal static bool IsSignatureEntry(string name)
        {
            return name.StartsWith("META-INF/", StringComparison.OrdinalIgnoreCase)
                && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)
                && name.IndexOf("signatures", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        internal List<KeyValuePair<string, byte[]>> SignatureEntries()
        {
            return MetaInf.FindAll(e => IsSignatureEntry(e.Key));
        }

        internal byte[] GetFile(string name)
        {
            foreach (var file in Files)
                if (file.Key == name) return file.Value;
            return null;
        }

        // The first free META-INF/signatures<N>.xml name.
        internal string NewSignatureName()
        {
            for (int n = 1; ; n++)
            {
                string name = "META-INF/signatures" + n + ".xml";
                if (!MetaInf.Exists(e => string.Equals(e.Key, name, StringComparison.OrdinalIgnoreCase))) return name;
            }
        }

        internal void SetMetaInf(string name, byte[] data)
        {
            int index = MetaInf.FindIndex(e => e.Key == name);
            if (index >= 0) MetaInf[index] = new KeyValuePair<string, byte[]>(name, data);
            else MetaInf.Add(new KeyValuePair<string, byte[]>(name, data));
        }

        internal byte[] ToArray()
        {
            using (var memory = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(memory))
                {
                    zip.IsStreamOwner = false;
                    zip.UseZip64 = UseZip64.Off;
                    // The mimetype entry is the first one, stored (not compressed), as ASiC requires.
                    byte[] mimeType = Encoding.ASCII.GetBytes(MimeType);
                    var crc = new Crc32();
                    crc.Update(mimeType);
                    zip.PutNextEntry(new ZipEntry("mimetype") { CompressionMethod = CompressionMethod.Stored, Size = mimeType.Length, Crc = crc.Value });
                    zip.Write(mimeType, 0, mimeType.Length);
                    foreach (var entry in Files) add(zip, entry);
                    foreach (var entry in MetaInf) add(zip, entry);
                }
                return memory.ToArray();
            }
        }

        private static void add(ZipOutputStream zip, KeyValuePair<string, byte[]> entry)
        {
            zip.PutNextEntry(new ZipEntry(entry.Key) { CompressionMethod = CompressionMethod.Deflated, IsUnicodeText = true });
            zip.Write(entry.Value, 0, entry.Value.Length);
        }
    }
}
