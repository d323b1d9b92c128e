using System;
using System.IO;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Line log of an exchange run (BusinessCore.Logger): each line goes to the file with the
    /// time, the file is opened and closed again for every line.
    /// </summary>
    public class DebugLogger
    {
        private string _fileName;

        public DebugLogger(string fileName)
        {
            _fileName = fileName;
        }

        public void Write(string line)
        {
            string dir = Path.GetDirectoryName(_fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            using (StreamWriter writer = new StreamWriter(_fileName, true))
            {
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " - " + line);
            }
        }

        public void LogError(string line, Exception e)
        {
            Write(line + " " + e.ToString());
        }
    }
}
