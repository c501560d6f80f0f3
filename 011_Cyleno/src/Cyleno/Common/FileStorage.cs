/*
 * Keeps a text file on disk that grows through appended strings and can be rotated on request.
 * Each append opens and closes its own writer. Both the constructor and Shift go through Create,
 * which makes any missing directory and an empty file, then rebinds the FileInfo that every other
 * member reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Cyleno.Common
{
    public class FileStorage : Storage
    {
        private FileInfo m_fileInfo = null;
        public FileStorage(string path)
        {
            Create(path);
        }
        public override long Length
        {
            get
            {
                // FileInfo caches file data, so without Refresh, Length would report the size from
                // when the file was bound rather than after later appends.
                m_fileInfo.Refresh();
                return m_fileInfo.Length;
            }
        }
        public override string FullName
        {
            get
            {
                return m_fileInfo.FullName;
            }
        }
        public override void Append(string str)
        {
            using (StreamWriter writer = m_fileInfo.AppendText())
            {
                writer.Write(str);
            }
        }
        public override void AppendLine(string str)
        {
            Append(str + Environment.NewLine);
        }
        public override void AppendFormat(string formatString, params object[] args)
        {
            Append(string.Format(formatString, args));
        }
        private void Create(string path)
        {
            // create directories
            if (!Directory.Exists(Path.GetDirectoryName(path))) Directory.CreateDirectory(Path.GetDirectoryName(path));
            // create file if not exists
            if (!File.Exists(path))
            {
                // The stream File.Create returns is disposed at once so the file is not left open
                // for the appends that follow.
                using (File.Create(path)) { }
            }
            m_fileInfo = new FileInfo(path);
        }
        public override void Shift(int maxLogsCount)
        {
            string fileName = Path.GetFileNameWithoutExtension(m_fileInfo.Name);
            string ext = m_fileInfo.Extension;
            string[] files = Directory.GetFiles(m_fileInfo.DirectoryName, fileName + "*" + ext, SearchOption.TopDirectoryOnly);
            // Ascending order puts the oldest write time at index 0, so deletion takes from the
            // front and renaming numbers from the oldest.
            SortedList<DateTime, string> filesSorted = new SortedList<DateTime, string>(new DateTimeComparer(false));
            foreach (string file in files)
            {
                DateTime time = File.GetLastWriteTime(file);
                filesSorted[time] = file;
            }

            // Keeps at most maxLogsCount minus one matches, so the recreated base file brings the
            // set back to maxLogsCount; for example, 4 found with a limit of 3 deletes the 2
            // oldest.
            int filesToDeleteCount = Math.Max(0, filesSorted.Count - maxLogsCount + 1);
            for (int i = 0; i < filesToDeleteCount; i++)
            {
                File.Delete(filesSorted.Values[0]);
                filesSorted.RemoveAt(0);
            }
            int newFilesCount = filesSorted.Count;
            for (int i = 0; i < newFilesCount; i++)
            {
                // The oldest gets the highest number: with 2 left, the older becomes name2 and the
                // newer name1.
                int newNumber = newFilesCount - i;
                File.Move(filesSorted.Values[i], Path.Combine(m_fileInfo.DirectoryName, fileName + newNumber.ToString() + ext));
            }
            // Matching files, the current one included, have all been deleted or renamed by now,
            // so this makes a fresh empty file under the original name.
            Create(m_fileInfo.FullName);
        }
        //--------------------[Classes]---------------------------------
        private class DateTimeComparer : IComparer<DateTime>
        {
            private bool m_sortDescending = false;
            public DateTimeComparer(bool descending)
            {
                m_sortDescending = descending;
            }
            public int Compare(DateTime x, DateTime y)
            {
                if (m_sortDescending) return y.CompareTo(x);
                else return x.CompareTo(y);
            }
        }
    }
}
