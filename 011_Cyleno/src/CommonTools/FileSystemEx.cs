/*
 * Returns the byte size of a file, or of a directory by recursively adding the lengths of all its
 * files and subdirectories.
 */
using System.IO;

namespace CommonTools
{
    public class FileSystemEx
    {
        public FileSystemEx()
        {
        }

        public static long GetSize(FileSystemInfo info)
        {
            // An empty directory yields 0.
            long size = 0;
            if (info is FileInfo)
            {
                size = (info as FileInfo).Length;
            }
            else
            {
                DirectoryInfo dir = info as DirectoryInfo;
                foreach (FileInfo file in dir.GetFiles())
                    size += GetSize(file);

                foreach (DirectoryInfo subDir in dir.GetDirectories())
                    size += GetSize(subDir);
            }
            return size;
        }
    }
}
