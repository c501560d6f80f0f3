/*
 * Opens a VMR file for reading. If the file starts with the compressed signature, its gzip body is
 * first expanded into a temp file, and that copy is then the file every read uses. The constructor
 * deserializes a DataSetVi from the first m_DataSetLen bytes. OpenExtend and OpenExtends locate
 * embedded blobs by walking the DataTableExtends rows in order and adding up their Size values,
 * starting from m_ExtendsOffset. Each blob is handed out as a FilePartStream with its own handle
 * onto one byte window of that file. A static table keyed by a per-instance GUID counts AddRef and
 * Release calls, and the last Release closes the reader.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using DataSets;
using System.Data;

namespace Cyleno.Vmr
{
   public partial class VmrReader : IDisposable
   {
      #region - Nested classes -

      /// <summary>
      /// Thrown when the file cannot be parsed: the dataset fails to deserialize or comes back
      /// null, a row has a negative Size, or an extend would run past the end of the file.
      /// </summary>
      public class VmrCurruptedException : Exception
      {
         public VmrCurruptedException() 
         {}

         public VmrCurruptedException(Exception innerExc) :
            base(String.Empty, innerExc)
         {}
      }

      /// <summary>
      /// Thrown by OpenExtend when no row matches; TryOpenExtend turns it into a null result.
      /// </summary>
      public class ExtendNotFoundException : Exception
      {
         public ExtendNotFoundException()
         { }
      }

      #endregion

      #region - Private classes -

      /// <summary>
      /// Counter for one reader instance. It starts at 1 for the reader's own construction, and
      /// each method locks on the id string it was given.
      /// </summary>
      private class Reference
      {
         public Reference(string id)
         {
            m_RefID = id;
            m_RefCount = 1;
         }

         public void Inc()
         {
            lock (m_RefID)
            {
               m_RefCount++;
            }
         }

         public void Dec()
         {
            lock (m_RefID)
            {
               m_RefCount--;
            }
         }

         /// <summary>
         /// True once Dec has brought the count back to zero; Release uses this to decide when to
         /// close.
         /// </summary>
         public Boolean IsNull()
         {
            Boolean res = false;
            lock (m_RefID)
            {
               res = m_RefCount == 0;
            }
            return res;
         }

         private String m_RefID;
         private Int32 m_RefCount;
      }

      #endregion

      #region - References counter -

      /// <summary>
      /// Shared by all readers and keyed by each reader's m_ID, so counts are per instance, not per
      /// file name; every access locks this dictionary.
      /// </summary>
      static private Dictionary<String, Reference> m_ReferenceCounter =
         new Dictionary<string, Reference>();

      #endregion
                  
      #region - Class public -
      
      /// <summary>
      /// One embedded blob. Name and Type come from its DataTableExtends row, and Stream reads only
      /// that blob's bytes through its own file handle, so the caller disposes it.
      /// </summary>
      public class Extend
      {
         internal Extend(String i_Name, Int64 i_Type, Stream i_Stream)
         {
            m_Name = i_Name;
            m_Type = i_Type;
            m_Stream = i_Stream;
         }

         public String Name
         {
            get { return m_Name; }
         }

         public Int64 Type
         {
            get { return m_Type; }
         }

         public Stream Stream
         {
            get { return m_Stream; }
         }

         protected String m_Name;
         protected Int64 m_Type;
         protected Stream m_Stream;
      }

      /// <summary>
      /// Registers the reference entry, then opens and, if needed, decompresses the file, so
      /// m_RealFileName names the file actually read before the dataset window is opened. Any
      /// failure while deserializing, including the null check below, is rethrown as
      /// VmrCurruptedException with the cause as InnerException, so a null dataset ends up as one
      /// VmrCurruptedException wrapped in another.
      /// </summary>
      public VmrReader(String i_FileName)
      {
         m_DisplayFileName = i_FileName;
         m_RealFileName = i_FileName;
         lock (m_ReferenceCounter)
         {
            m_ReferenceCounter.Add(m_ID, new Reference(m_ID));
         }
         openFile();

         calcDataSetLen(m_File);

         try
         {
            // The XML dataset sits at the start of the file and is read through a window of
            // m_DataSetLen bytes, so the serializer stops there instead of reading on into the
            // extend data.
            using (FilePartStream stream = new FilePartStream(m_RealFileName, 0, m_DataSetLen))
            {
               // read dataset from vmr
               XmlSerializer serializer = new XmlSerializer(typeof(DataSetVi));
               m_DataSet = (DataSetVi)serializer.Deserialize(stream);
               if (m_DataSet == null)
               {
                  throw new VmrCurruptedException();
               }
            }
         }
         catch (Exception exc)
         {
            throw new VmrCurruptedException(exc);
         }
      }

      /// <summary>
      /// Passes false, so m_File is not closed here; only the temp-file delete is attempted, and
      /// its errors are swallowed.
      /// </summary>
      ~VmrReader()
      {
         Dispose(false);
      }

      public String Name
      {
         get { return m_DisplayFileName; }
      }

      public DataSetVi DataSet
      {
         get { return m_DataSet; }
      }

      /// <summary>
      /// A negative m_ExtendsOffset means the file has no extend section.
      /// </summary>
      public Boolean HasExtends
      {
         get { return m_ExtendsOffset >= 0; }
      }

      /// <summary>
      /// Same lookup as OpenExtend, but a missing match returns null; a corrupted file still throws
      /// VmrCurruptedException.
      /// </summary>
      public Extend TryOpenExtend(String i_ReportId, Int64 i_Type)
      {
         Extend extend;
         try
         {
            extend = OpenExtend(i_ReportId, i_Type);
         }
         catch (ExtendNotFoundException)
         {
            return null;
         }

         return extend;
      }

      /// <summary>
      /// Extends are stored back to back in row order from m_ExtendsOffset, so a blob's offset is
      /// the sum of the Sizes of all earlier rows, matching or not. Example: with m_ExtendsOffset
      /// 1000 and rows sized 200 then 300, the second blob spans 1200 to 1500, and the check below
      /// requires 1500 to be at most the file length. Only the first match is returned, and rows
      /// after it are never checked.
      /// </summary>
      public Extend OpenExtend(String i_ReportId, Int64 i_Type)
      {
         long curOffset = m_ExtendsOffset;

         foreach (DataSetVi.DataTableExtendsRow row in m_DataSet.DataTableExtends.Rows)
         {
            // A negative size would move later offsets backwards, so it counts as corruption even
            // on rows that do not match.
            if (row.Size < 0)
            {
               throw new VmrCurruptedException();
            }

            if (row.ReportId == i_ReportId &&
                row.Type == i_Type)
            {
               if (curOffset > m_File.Length || curOffset + row.Size > m_File.Length)
               {
                  throw new VmrCurruptedException();
               }

               return new Extend(row.Name, row.Type, 
                  new FilePartStream(m_RealFileName, curOffset, row.Size));
            }

            // Advances past every row, not only matching ones, to keep the running offset in step
            // with the file layout.
            curOffset += row.Size;
         }

         throw new ExtendNotFoundException();
      }

      /// <summary>
      /// Like OpenExtend, but collects every matching row, so every row is size-checked; returns an
      /// empty list when none match. Each returned Extend holds an open stream that the caller must
      /// dispose.
      /// </summary>
      public IList<Extend> OpenExtends(String i_ReportId, Int64 i_Type)
      {
         IList<Extend> res = new List<Extend>();
         long curOffset = m_ExtendsOffset;

         foreach (DataSetVi.DataTableExtendsRow row in m_DataSet.DataTableExtends.Rows)
         {
            if (row.Size < 0)
            {
               throw new VmrCurruptedException();
            }

            if(row.ReportId == i_ReportId &&
               row.Type == i_Type)
            {
               if (curOffset > m_File.Length || curOffset + row.Size > m_File.Length)
               {
                  throw new VmrCurruptedException();
               }
               res.Add(
                  new Extend(row.Name, row.Type,
                     new FilePartStream(m_RealFileName, curOffset, row.Size)));
            }
            curOffset += row.Size;
         }

         return res;
      }

      /// <summary>
      /// Clears the dataset, closes the file and deletes any temp copy; Release calls this when the
      /// count reaches zero.
      /// </summary>
      public void Close()
      {
         m_DataSet.Clear();
         Dispose(true);
         GC.Collect();
      }
      
      /// <summary>
      /// Adds one owner of this same instance and returns it, so a caller can write
      /// reader.AddRef(); each AddRef needs a matching Release.
      /// </summary>
      public VmrReader AddRef()
      {
         lock (m_ReferenceCounter)
         {
            m_ReferenceCounter[m_ID].Inc();
         }
         return this;
      }

      /// <summary>
      /// Drops one owner. When the count hits zero, the entry is removed and the reader closed, all
      /// under the table lock. After that, a further Release on this instance finds no entry, and
      /// the dictionary indexer throws KeyNotFoundException.
      /// </summary>
      public void Release()
      {
         lock (m_ReferenceCounter)
         {
            Reference refCount = m_ReferenceCounter[m_ID];
            refCount.Dec();
            if (refCount.IsNull())
            {
               m_ReferenceCounter.Remove(m_ID);
               Close();
            }
         }
      }

      void IDisposable.Dispose()
      {
         Dispose(true);
      }

      public void Dispose()
      {
         Dispose(true);
      }

      /// <summary>
      /// With i_Disposing true, the main handle is closed before the delete is tried. Setting
      /// m_File to null makes a repeat call skip the close, and delete errors are swallowed.
      /// </summary>
      protected void Dispose(bool i_Disposing)
      {
         if (i_Disposing && m_File != null)
         {
            m_File.Dispose();
            m_File = null;
         }
         if (m_IsWorkingWithTempVmr)
         {
            try
            {
               File.Delete(m_RealFileName);
            }
            catch
            {}
         }
      }

      /// <summary>
      /// When the file is too short for the signature or the signature differs, m_File stays open
      /// on the original file and it is read as is. Otherwise the gzip body after the signature is
      /// expanded into a new temp file, m_RealFileName switches to it, and m_File is reopened on
      /// it. On any exception, m_File is closed and set to null before the exception is rethrown.
      /// </summary>
      protected void openFile()
      {
         m_File = new FileStream(m_RealFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
         try
         {
            // Check that file signature is right
            if (m_File.Length < m_VmrCompressedSignature.Length)
            {
               // Too short to hold the signature, so the file is read directly as an uncompressed
               // VMR.
               return;
            }
            byte[] signature = new byte[m_VmrCompressedSignature.Length];
            m_File.Read(signature, 0, signature.Length);
            for (int i = 0; i < signature.Length; i++)
            {
               if (signature[i] != m_VmrCompressedSignature[i])
               {
                  return;
               }
            }

            // Decompress file to tmp
            m_RealFileName = Path.GetTempPath() + Guid.NewGuid().ToString();
            using (FileStream tmpFileStream = new FileStream(m_RealFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
               // GZipStream reads lazily, so seeking the underlying stream past the signature
               // before the first Read makes decompression start right after it.
               using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(m_File, System.IO.Compression.CompressionMode.Decompress))
               {
                  m_File.Seek(m_VmrCompressedSignature.Length, SeekOrigin.Begin);

                  int bytesRead;
                  // 1 MiB copy buffer.
                  byte[] buffer = new byte[1048576];

                  while ((bytesRead = gZipStream.Read(buffer, 0, buffer.Length)) > 0)
                  {
                     tmpFileStream.Write(buffer, 0, bytesRead);
                  }
               }
            }
            // The original handle is dropped before m_File is reassigned to the temp copy.
            // Disposing the GZipStream above already closed it, so this Close is a second,
            // harmless one.
            m_File.Close();
            GC.Collect();
            m_File = new FileStream(m_RealFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Marks m_RealFileName as a temp copy so Dispose deletes it.
            m_IsWorkingWithTempVmr = true;
         }
         catch
         {
            try
            {
               m_File.Close();
            }
            catch
            {}
            m_File = null;
            throw;
         }
      }

      #endregion

      #region - Class protected -

      protected Int64 m_ExternsOffset;

      protected DataSetVi m_DataSet;
      protected Int64 m_DataSetLen;
      /// <summary>
      /// Start of the extend section; a negative value means there is none, as HasExtends reports.
      /// </summary>
      protected Int64 m_ExtendsOffset;

      /// <summary>
      /// The name given by the caller, exposed through Name. m_RealFileName starts equal to it and
      /// changes to the temp copy when the file was compressed.
      /// </summary>
      protected String m_DisplayFileName;
      protected String m_RealFileName;
      protected FileStream m_File;

      /// <summary>
      /// Six-byte prefix marking a gzip-compressed file; it must match the writer's array.
      /// </summary>
      protected static byte[] m_VmrCompressedSignature = new byte[] { (Byte)'V', (Byte)'M', (Byte)'R', (Byte)'Z', (Byte)'I', (Byte)'P' };

      #endregion

      /// <summary>
      /// Per-instance key into m_ReferenceCounter.
      /// </summary>
      private String m_ID = Guid.NewGuid().ToString();

      protected bool m_IsWorkingWithTempVmr;

      /// <summary>
      /// Read-only, forward-only view of bytes [offset, offset + count) of a file through its own
      /// FileStream, so several windows and the reader's main handle can be read at the same time.
      /// </summary>
      protected class FilePartStream : Stream
      {
         internal FilePartStream(String i_FileName, Int64 i_Offset, Int64 i_Count)
         {
            m_File = new FileStream(i_FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_StartOffset = i_Offset;
            m_EndOffset = i_Offset + i_Count;
            m_File.Position = m_StartOffset;
         }

         /// <summary>
         /// Clamps count to what is left in the window so reads stop at its end. Example: with
         /// window 100 to 150, position 140 and a request for 20, count becomes 10. At position
         /// 150, count is 0 and Read returns 0, which ends copy loops.
         /// </summary>
         public override int Read(byte[] buffer, int offset, int count)
         {
            if (m_File.Position + count > m_EndOffset)
            {
               count = (Int32)(m_EndOffset - m_File.Position);
            }
            return m_File.Read(buffer, offset, count);
         }

         /// <summary>
         /// The window size, regardless of how much has been read.
         /// </summary>
         public override long Length
         {
            get { return m_EndOffset - m_StartOffset; }
         }

         protected override void Dispose(bool disposing)
         {
            if (disposing && m_File != null)
            {
               m_File.Dispose();
               m_File = null;
            }
         }

         protected FileStream m_File;
         protected Int64 m_StartOffset;
         protected Int64 m_EndOffset;

         #region - Not implemented methods -

         /// <summary>
         /// Position and Seek throw and CanSeek is false, so consumers must read the window
         /// sequentially from its start.
         /// </summary>
         public override long Position
         {
            get
            {
               throw new NotImplementedException();
            }
            set
            {
               throw new NotImplementedException();
            }
         }

         public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
         {
            throw new NotImplementedException();
         }

         public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
         {
            throw new NotImplementedException();
         }

         public override bool CanRead
         {
            get { return true; }
         }

         public override bool CanSeek
         {
            get { return false; }
         }

         public override bool CanTimeout
         {
            get { return false; }
         }

         public override bool CanWrite
         {
            get { return false; }
         }

         public override System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
         {
            throw new NotImplementedException();
         }

         public override int EndRead(IAsyncResult asyncResult)
         {
            throw new NotImplementedException();
         }

         public override void EndWrite(IAsyncResult asyncResult)
         {
            throw new NotImplementedException();
         }

         public override void Flush()
         {
            throw new NotImplementedException();
         }

         public override object InitializeLifetimeService()
         {
            throw new NotImplementedException();
         }

         public override int ReadTimeout
         {
            get
            {
               throw new NotImplementedException();
            }
            set
            {
               throw new NotImplementedException();
            }
         }

         public override long Seek(long offset, SeekOrigin origin)
         {
            throw new NotImplementedException();
         }

         public override void SetLength(long value)
         {
            throw new NotImplementedException();
         }

         public override void Write(byte[] buffer, int offset, int count)
         {
            throw new NotImplementedException();
         }

         public override void WriteByte(byte value)
         {
            throw new NotImplementedException();
         }

         public override int WriteTimeout
         {
            get
            {
               throw new NotImplementedException();
            }
            set
            {
               throw new NotImplementedException();
            }
         }

         #endregion
      }
   }
}
