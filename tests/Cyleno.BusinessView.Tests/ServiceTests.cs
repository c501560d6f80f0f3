/*
 * Checks the Service web-service proxy against a BusinessViewServer that each test fills itself.
 * The proxy is pointed at the server's Url, called, and its results are compared with what was
 * added. xUnit builds a new instance for each test, so every test gets a fresh server and proxy,
 * and Dispose releases the server afterwards.
 */
using System;
using System.Linq;
using System.Net;
using BusinessViewService;
using Cyleno.BusinessView;
using Xunit;

namespace Cyleno.BusinessView.Tests
{
    public class ServiceTests : IDisposable
    {
        readonly BusinessViewServer server = new BusinessViewServer();
        readonly Service service = new Service();

        /// <summary>
        /// The proxy is aimed at this test's own server before any test body runs, so every call
        /// below reaches the data that test added.
        /// </summary>
        public ServiceTests() { service.Url = server.Url; }

        public void Dispose() { server.Dispose(); }

        [Fact]
        public void CategoriesComeWithTheirGroupsInOrder()
        {
            server.AddCategory("Dept", "Department");
            server.AddGroup("Dept", "Fin", "Finance");
            server.AddGroup("Dept", "Ops", "Operations");
            server.AddCategory("Site", "Location");

            ICategoryInfo[] categories = service.GetCategories();

            // Categories come back in the order they were added, and each one holds only the
            // groups added under its own name.
            Assert.Equal(new[] { "Dept:Department", "Site:Location" },
                categories.Select(c => c.Category.Name + ":" + c.Category.FriendlyName));
            Assert.Equal(new[] { "Fin:Finance", "Ops:Operations" },
                categories[0].Groups.Select(g => g.Name + ":" + g.FriendlyName));
            // A category with no groups gives an empty Groups array.
            Assert.Empty(categories[1].Groups);
        }

        [Fact]
        public void ExcludedObjectsGiveTheirServerAndMoRef()
        {
            server.AddExcludedObject("vc1.example", "vm-12");
            server.AddExcludedObject("vc2.example", "host-3");

            Assert.Equal(new[] { "vc1.example/vm-12", "vc2.example/host-3" },
                service.GetExcludedObjects().Select(e => e.VCenterServer + "/" + e.ObjectMORef));
        }

        [Fact]
        public void EmptyRepliesBecomeEmptyArrays()
        {
            Assert.Empty(service.GetCategories());
            Assert.Empty(service.GetExcludedObjects());
        }

        [Fact]
        public void WrongUrlSurfacesAsTheProxysException()
        {
            // Only the service file name in the URL changes, so the request reaches the same
            // server at a path it does not serve. The test expects the proxy to throw a
            // WebException there rather than return an empty reply.
            service.Url = server.Url.Replace("PSService.asmx", "Missing.asmx");

            Assert.Throws<WebException>(() => service.GetCategories());
        }
    }
}
