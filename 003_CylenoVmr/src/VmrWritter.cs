/*
 * Builds a VMR file. The DataSetVi is XML-serialized into a temp file, optionally followed by a
 * section mark and the raw bytes of each extend in list order. The whole temp file is then
 * gzip-compressed into the target behind a six-byte signature. Extends are described by IExtend,
 * implemented over a file on disk or a MemoryStream, and their type, length and name are recorded
 * in the dataset before it is serialized. On failure the partial target is deleted, and the temp
 * file is deleted in every case.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using DataSets;

namespace Cyleno.Vmr
{
   public class VmrWritter
   {
      protected String m_ReportName;

      public VmrWritter(String i_ReportName)
      {
         m_ReportName = i_ReportName;
      }

      public VmrWritter()
      {

      }

      /// <summary>
      /// Convenience overload that starts from an empty DataSetVi.
      /// </summary>
      public void Write(
         IList<IExtend> i_Extends,
         Guid i_ReportType, 
         String i_VmrFilename)
      {
         Write(i_Extends, i_ReportType, new DataSetVi(), i_VmrFilename);
      }

      /// <summary>
      /// Writes only the dataset, with no section mark and no extend bytes, compressed the same
      /// way.
      /// </summary>
      public void Write(DataSetVi dataSet, String i_VmrFilename)
      {
         String tmpFilename = Path.GetTempPath() + Guid.NewGuid().ToString();
         try
         {
            using (FileStream fileStream = new FileStream(tmpFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
               const int bufSize = 1024 * 1024;
               byte[] buffer = new byte[bufSize];
               XmlSerializer serializer = new XmlSerializer(typeof(DataSetVi));
               serializer.Serialize(fileStream, dataSet);

               compressStream(i_VmrFilename, fileStream, buffer);
            }
         }
         catch
         {
            try
            {
               // Removes the partial target so no truncated file is left behind; the original
               // exception is then rethrown.
               File.Delete(i_VmrFilename);
            }
            catch
            {}
            throw;
         }
         finally
         {
            try
            {
               File.Delete(tmpFilename);
            }
            catch
            {}
            GC.Collect();
            GC.WaitForPendingFinalizers();
         }
      }

      /// <summary>
      /// One dataset entry is written per extend, in list order, with the Length the extend
      /// reports, and the passed-in dataset is modified. The bytes appended below must match those
      /// lengths in count and order, or offsets computed from the recorded sizes will be off.
      /// </summary>
      public void Write(
         IList<IExtend> i_Extends,
         Guid i_ReportType,
         DataSetVi dataSet,
         String i_VmrFilename)
      {
         String tmpFilename = Path.GetTempPath() + Guid.NewGuid().ToString();
         try
         {
            // Opened ReadWrite because compressStream seeks back and reads this same stream after
            // it is written.
            using (FileStream fileStream = new FileStream(tmpFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
               const int bufSize = 1024 * 1024;
               byte[] buffer = new byte[bufSize];

               // write dataset in temp vmr
               String customReportId = DataSetOptions.CustomReportToDataSet(dataSet, m_ReportName, i_ReportType);
               foreach (IExtend extend in i_Extends)
               {
                  DataSetOptions.WriteCustomReportInfo(dataSet, customReportId, extend.Type, extend.Length, extend.Name);
               }

               XmlSerializer serializer = new XmlSerializer(typeof(DataSetVi));
               serializer.Serialize(fileStream, dataSet);

               // append all files to temp vmr
               byte[] customReportSectionMarkBytes = DataSetOptions.GetCustomReportSectionMark();
               // separate dataset and custom report section with mark
               fileStream.Write(customReportSectionMarkBytes, 0, customReportSectionMarkBytes.Length);
               foreach (IExtend extend in i_Extends)
               {
                  // Disposes whatever OpenStream returns; for MemoryExtend that is its own
                  // MemoryStream, so a MemoryExtend can be written only once.
                  using (Stream sourceFileStream = extend.OpenStream())
                  {
                     appendFile(fileStream, sourceFileStream, buffer);
                  }
               }

               compressStream(i_VmrFilename, fileStream, buffer);
            }
         }
         catch
         {
            try
            {
               // Removes the partial target so no truncated file is left behind; the original
               // exception is then rethrown.
               File.Delete(i_VmrFilename);
            }
            catch
            {}
            throw;
         }
         finally
         {
            try
            {
               File.Delete(tmpFilename);
            }
            catch
            {}
            GC.Collect();
            GC.WaitForPendingFinalizers();
         }
      }

      /// <summary>
      /// Copies the source onto the current end of i_File in buffer-sized chunks until Read returns
      /// 0.
      /// </summary>
      protected void appendFile(Stream i_File, Stream i_SourceFile, byte[] i_Buffer)
      {
         Int32 bytesRead;
         while ((bytesRead = i_SourceFile.Read(i_Buffer, 0, i_Buffer.Length)) > 0)
         {
            i_File.Write(i_Buffer, 0, bytesRead);
         }
      }

      /// <summary>
      /// Writes the signature uncompressed, then gzips the whole source from position 0, so the
      /// source must be seekable. The inner using disposes the GZipStream first, which finishes the
      /// gzip data before the target closes.
      /// </summary>
      protected void compressStream(String i_TargetFilename, Stream i_SourceStream, byte[] i_Buffer)
      {
         using (FileStream targetFileStream = new FileStream(i_TargetFilename, FileMode.Create, FileAccess.Write))
         {
            targetFileStream.Write(m_VmrCompressedSignature, 0, m_VmrCompressedSignature.Length);

            using (Stream gZipStream = new System.IO.Compression.GZipStream(targetFileStream, System.IO.Compression.CompressionMode.Compress))
            {
               i_SourceStream.Seek(0, SeekOrigin.Begin);

               Int32 bytesRead;
               while ((bytesRead = i_SourceStream.Read(i_Buffer, 0, i_Buffer.Length)) > 0)
               {
                  gZipStream.Write(i_Buffer, 0, bytesRead);
               }
            }
         }
      }

      #region - Class protected -

      /// <summary>
      /// The same six bytes the reader checks to decide whether to decompress.
      /// </summary>
      protected static byte[] m_VmrCompressedSignature = new byte[] { (Byte)'V', (Byte)'M', (Byte)'R', (Byte)'Z', (Byte)'I', (Byte)'P' };

      #endregion

      #region - Class public -

      /// <summary>
      /// Extend backed by a file on disk. Its length is read once at construction, so the file must
      /// not change before Write, or the recorded length will not match the bytes copied.
      /// </summary>
      public class FileExtend : IExtend
      {
         public FileExtend(String i_FileName, Int64 i_Type, String i_Name)
         {
            FileName = i_FileName;
            using (FileStream sourceFile = new FileStream(i_FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
               Length = sourceFile.Length;
            }
            Type = i_Type;
            Name = i_Name;
         }

         String IExtend.Name
         {
            get { return Name; }
         }

         Int64 IExtend.Type
         {
            get { return Type; }
         }

         /// <summary>
         /// Opens a new read handle on each call; the caller disposes it.
         /// </summary>
         Stream IExtend.OpenStream()
         {
            return new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
         }

         Int64 IExtend.Length
         {
            get { return Length; }
         }

         public readonly String FileName;
         public readonly Int64 Type;
         public readonly Int64 Length;
         public readonly String Name;
      }

      /// <summary>
      /// Extend over a caller-supplied MemoryStream; Length is the stream's length at construction.
      /// </summary>
      public class MemoryExtend : IExtend
      {
         public MemoryExtend(MemoryStream i_MemoryStream, Int64 i_Type, String i_Name)
         {
            MemoryStream = i_MemoryStream;
            Length = i_MemoryStream.Length;            
            Type = i_Type;
            Name = i_Name;
         }

         String IExtend.Name
         {
            get { return Name; }
         }

         Int64 IExtend.Type
         {
            get { return Type; }
         }

         /// <summary>
         /// Rewinds and returns the shared stream itself, not a copy. Write disposes it after
         /// copying, so a later call fails at the Seek with ObjectDisposedException.
         /// </summary>
         Stream IExtend.OpenStream()
         {
            MemoryStream.Seek(0, SeekOrigin.Begin);
            return MemoryStream;
         }

         Int64 IExtend.Length
         {
            get { return Length; }
         }

         private MemoryStream MemoryStream;
         public readonly Int64 Type;
         public readonly Int64 Length;
         public readonly String Name;
      }

      /// <summary>
      /// What Write needs from a blob: Type, Name and Length go into the dataset, and OpenStream
      /// must supply exactly Length bytes.
      /// </summary>
      public interface IExtend
      {
         Int64 Type { get; }
         String Name { get; }
         Int64 Length { get; }
         Stream OpenStream();
      };

      #endregion
   }
}
