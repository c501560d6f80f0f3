using System;
using System.IO;
using DataSets;

namespace Cyleno.Vmr
{
   public partial class VmrReader
   {
      /// <summary>
      /// Looks for the extends mark that VmrWritter puts between the data set and the attached
      /// parts. The data set ends where the mark starts and the parts begin right after it; a file
      /// without the mark is all data set and has no parts (m_ExtendsOffset is -1).
      /// </summary>
      protected void calcDataSetLen(FileStream i_File)
      {
         byte[] mark = DataSetOptions.GetCustomReportSectionMark();
         m_DataSetLen = i_File.Length;
         m_ExtendsOffset = -1;

         // The buffer keeps the last mark.Length - 1 bytes of each read at its start, so a mark
         // split between two reads is still found.
         byte[] buffer = new byte[1024 * 1024];
         long bufferOffset = 0;
         int kept = 0;
         int bytesRead;
         i_File.Seek(0, SeekOrigin.Begin);
         while ((bytesRead = i_File.Read(buffer, kept, buffer.Length - kept)) > 0)
         {
            int count = kept + bytesRead;
            for (int i = 0; i + mark.Length <= count; i++)
            {
               int j = 0;
               while (j < mark.Length && buffer[i + j] == mark[j])
                  j++;
               if (j == mark.Length)
               {
                  m_DataSetLen = bufferOffset + i;
                  m_ExtendsOffset = m_DataSetLen + mark.Length;
                  return;
               }
            }
            kept = Math.Min(mark.Length - 1, count);
            Array.Copy(buffer, count - kept, buffer, 0, kept);
            bufferOffset += count - kept;
         }
      }
   }
}
