/*
 * Checks that a VMR file written with numbered, named extends (byte payloads filed under a report
 * id) reads back with its dataset intact and each extend returned byte for byte. The writer
 * registers a custom report for the given Guid, and the reader finds extends by that report's id
 * and a number. The reader is reference counted, so the dataset stays readable until the last
 * Release. Files without extends, plain XML files and damaged files are also read or refused.
 * Every test gets its own temporary folder, made in the constructor and deleted in Dispose.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cyleno.Vmr;
using DataSets;
using SampleData;
using Xunit;

namespace Cyleno.Vmr.Tests
{
    public class VmrTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh folder with a new
        /// Guid, and Dispose deletes it with everything in it.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "vmr-tests-" + Guid.NewGuid().ToString("N"));

        public VmrTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Reads the extend's stream from its current position to the end, then disposes it so the
        /// test body does not have to.
        /// </summary>
        private static byte[] ReadAll(VmrReader.Extend extend)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                extend.Stream.CopyTo(copy);
                extend.Stream.Dispose();
                return copy.ToArray();
            }
        }

        [Fact]
        public void ExtendsComeBackByteForByteAfterTheDataSet()
        {
            byte[] template = Encoding.ASCII.GetBytes("template bytes");
            // Each value is i * 7 truncated to a byte, so i = 37 gives 259, stored as 3, and the
            // pattern repeats every 256 bytes over 3,000,000 of them.
            byte[] data = Enumerable.Range(0, 3000000).Select(i => (byte)(i * 7)).ToArray();
            byte[] second = { 1, 2, 3 };
            string dataFile = Path.Combine(mDir, "data.bin");
            File.WriteAllBytes(dataFile, data);
            Guid trend = Guid.NewGuid();
            string path = Path.Combine(mDir, "trend.vmr");
            // Two extends share number 5 and one has 6, mixing in-memory and on-disk sources; the
            // order written here is the order OpenExtends must give back below.
            new VmrWritter("Trend").Write(new VmrWritter.IExtend[]
                {
                    new VmrWritter.MemoryExtend(new MemoryStream(template), 5, "Template"),
                    new VmrWritter.FileExtend(dataFile, 6, "Data"),
                    new VmrWritter.MemoryExtend(new MemoryStream(second), 5, "Second"),
                }, trend, Sample.Build(), path);

            VmrReader reader = new VmrReader(path);
            Assert.Equal(path, reader.Name);
            Assert.True(reader.HasExtends);
            Assert.Equal(Sample.Build().DataTableObjects.Count, reader.DataSet.DataTableObjects.Count);
            // The writer picks the custom report's id, so it is found by its prefix; Single also
            // fails if the writer added more than one such row.
            string reportId = reader.DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Single(r => r.ReportId.StartsWith("CustomReport_")).ReportId;
            Assert.Equal(trend, DataSetOptions.GetReportType(reader.DataSet, reportId));

            VmrReader.Extend found = reader.OpenExtend(reportId, 6);
            Assert.Equal("Data", found.Name);
            Assert.Equal(data, ReadAll(found));
            Assert.Equal(new[] { "Template", "Second" }, reader.OpenExtends(reportId, 5).Select(e => e.Name));
            Assert.Equal(new[] { template, second }, reader.OpenExtends(reportId, 5).Select(ReadAll));
            // A missing number gives null from TryOpenExtend, while OpenExtend with an unknown
            // report id throws.
            Assert.Null(reader.TryOpenExtend(reportId, 99));
            Assert.Throws<VmrReader.ExtendNotFoundException>(() => reader.OpenExtend("other", 6));

            // AddRef followed by Release still leaves the first reference, so the read below
            // works; the next Release drops the last one and empties the dataset.
            reader.AddRef();
            reader.Release();
            Assert.Equal(template, ReadAll(reader.OpenExtend(reportId, 5)));
            reader.Release();
            Assert.Equal(0, reader.DataSet.DataTableObjects.Count);
        }

        [Fact]
        public void FilesWithoutExtendsOrSignatureAreReadAndCorruptOnesAreRefused()
        {
            string packed = Path.Combine(mDir, "sample.vmr");
            Sample.WriteVmr(packed, DataSetOptions.InventoryWordReportId);
            VmrReader reader = new VmrReader(packed);
            Assert.False(reader.HasExtends);
            Assert.Null(reader.TryOpenExtend(DataSetOptions.InventoryWordReportId, 1));
            Assert.Equal(new[] { DataSetOptions.InventoryWordReportId },
                reader.DataSet.DataTableReports.Cast<DataSetVi.DataTableReportsRow>().Select(r => r.ReportId));
            Assert.Equal("vc", DataSetOptions.GetRootObjectKeyFromDatatable(reader.DataSet));
            reader.Release();

            string plain = Path.Combine(mDir, "plain.vmr");
            using (FileStream file = File.Create(plain))
                new XmlSerializer(typeof(DataSetVi)).Serialize(file, Sample.Build());
            reader = new VmrReader(plain);
            Assert.False(reader.HasExtends);
            Assert.NotNull(reader.DataSet.DataTableObjects.FindByKey("vm-1"));
            reader.Release();

            string corrupt = Path.Combine(mDir, "corrupt.vmr");
            using (FileStream file = File.Create(corrupt))
            {
                // The header is followed by gzip data holding XML cut off inside an element, so
                // the reader must reject the content and not only the header.
                file.Write(Encoding.ASCII.GetBytes("VMRZIP"), 0, 6);
                using (GZipStream zip = new GZipStream(file, CompressionMode.Compress))
                    zip.Write(Encoding.ASCII.GetBytes("<DataSetVi><not"), 0, 15);
            }
            Assert.Throws<VmrReader.VmrCurruptedException>(() => new VmrReader(corrupt));
        }
    }
}
