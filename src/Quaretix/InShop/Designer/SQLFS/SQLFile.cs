using System;
using System.Drawing;
using System.IO;

namespace Quaretix.InShop.Designer.SQLFS
{
    /// <summary>
    /// What a stored file belongs to (intLevelID of DSG_SQLFS_Files); the owner's ID is the
    /// sublevel.
    /// </summary>
    public enum SQLLevels
    {
        Product = 1,
        Product_Picture = 2,
        Product_Thumbnail = 3,
        Product_DownloadableFile = 4,
        Level = 5,
        tagProperties = 6,
        URLRefIcon = 7,
        LangDepIdentityLink = 8,
        LangNoneIdentityLink = 9,
        SQLLevelEET = 10
    }

    /// <summary>
    /// What kind of owner a file created for an owner (SQLFileSystem.CreateFile) has.
    /// </summary>
    public enum IDSQLFileType
    {
        /// <summary>A file of a page of an URL reference; the owner is the reference's ISObject.</summary>
        OTHERURLREFERENCE
    }

    /// <summary>
    /// A file kept in the database by SQLFileSystem. Its data is read from the database only when
    /// first asked for (RawDataNeeded).
    /// </summary>
    public class SQLFile
    {
        public Guid ID = Guid.Empty;
        public bool IsNew = true;
        public SQLLevels Level;
        public int SubLevelID;
        public string OriginalFileName = String.Empty;
        public string OriginalExtension = String.Empty;
        public string OriginalPath = String.Empty;
        public int Size;
        public int DataWidth = int.MinValue;
        public int DataHeight = int.MinValue;
        public int ImageType;
        public string FileDescription = String.Empty;
        /// <summary>
        /// The file has data, loaded or still in the database.
        /// </summary>
        public bool DataAssigned;
        public bool Changed;
        public DateTime ChangedOn = DateTime.MinValue;
        public long DataHashCode = Int64.MinValue;
        /// <summary>
        /// The object the file belongs to (intIDOwner); int.MinValue when none is given.
        /// </summary>
        public int IDOwner = int.MinValue;
        public IDSQLFileType FileType;

        public event EventHandler RawDataNeeded;

        private byte[] data;
        private byte[] thumbnail;

        /// <summary>
        /// Held while a new thumbnail is made.
        /// </summary>
        public readonly object ThumbnailLock = new object();

        /// <summary>
        /// The data, read from the database on first use; loading does not count as a change.
        /// </summary>
        public byte[] Data
        {
            get
            {
                if (data == null && DataAssigned && RawDataNeeded != null)
                {
                    bool changed = Changed;
                    RawDataNeeded(this, EventArgs.Empty);
                    Changed = changed;
                }
                return data;
            }
        }

        public bool IsDataAssigned()
        {
            return DataAssigned;
        }

        public bool IsThumbnailAssigned()
        {
            return thumbnail != null;
        }

        public void AssignDataFromStream(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Position = 0;
            int read = 0;
            while (read < bytes.Length)
                read += stream.Read(bytes, read, bytes.Length - read);
            data = bytes;
            Size = bytes.Length;
            DataHashCode = evalHashCode(bytes);
            DataAssigned = true;
            Changed = true;
            ChangedOn = DateTime.Now;
        }

        public void AssignDataFromFile(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                AssignDataFromStream(stream);
        }

        public void WriteDataToStream(Stream stream)
        {
            byte[] bytes = Data;
            if (bytes != null)
                stream.Write(bytes, 0, bytes.Length);
        }

        public void AssignThumbnailFromStream(Stream stream)
        {
            byte[] bytes = new byte[stream.Length];
            stream.Position = 0;
            int read = 0;
            while (read < bytes.Length)
                read += stream.Read(bytes, read, bytes.Length - read);
            thumbnail = bytes;
        }

        public void WriteThumbnailToStream(Stream stream)
        {
            if (thumbnail != null)
                stream.Write(thumbnail, 0, thumbnail.Length);
        }

        /// <summary>
        /// A new image of the thumbnail; the caller disposes it.
        /// </summary>
        public Image GetThumbnailAsImage()
        {
            return imageOf(thumbnail);
        }

        /// <summary>
        /// A new image of the data; the caller disposes it.
        /// </summary>
        public Image GetImageAsImage()
        {
            return imageOf(Data);
        }

        private static Image imageOf(byte[] bytes)
        {
            if (bytes == null)
                return null;
            using (MemoryStream stream = new MemoryStream(bytes))
            using (Image image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        public void ClearThumbnail()
        {
            thumbnail = null;
        }

        /// <summary>
        /// The size for people: "512 B", "12,3 kB", "4,5 MB" (in the current culture).
        /// </summary>
        public string GetFileSizeString()
        {
            if (Size < 1024)
                return Size.ToString() + " B";
            if (Size < 1024 * 1024)
                return (Size / 1024.0).ToString("0.0") + " kB";
            return (Size / (1024.0 * 1024.0)).ToString("0.0") + " MB";
        }

        /// <summary>
        /// Hash of file data (64-bit FNV-1a), stored with the file to find changed data.
        /// </summary>
        public static long evalHashCode(byte[] bytes)
        {
            unchecked
            {
                ulong hash = 14695981039346656037UL;
                foreach (byte b in bytes)
                {
                    hash ^= b;
                    hash *= 1099511628211UL;
                }
                return (long)hash;
            }
        }
    }
}
