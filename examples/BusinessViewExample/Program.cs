// BV1: lists the BusinessView categories with their groups and the excluded objects, as a
// caller of the COM class Cyleno.BusinessView.Service does, against the BusinessView stand-in.
using System;
using BusinessViewService;
using Cyleno.BusinessView;

class Program
{
    static void Main()
    {
        // The server is disposed only when this block ends, after both queries below, so the
        // categories, groups and excluded objects added to it are still there when the service
        // reads them.
        using (var server = new BusinessViewServer())
        {
            server.AddCategory("Department", "Department");
            server.AddGroup("Department", "Finance", "Finance department");
            server.AddGroup("Department", "Sales", "Sales department");
            server.AddCategory("Location", "Site");
            server.AddGroup("Location", "Berlin", "Berlin data centre");
            server.AddExcludedObject("vcenter1.example", "vm-101");
            server.AddExcludedObject("vcenter2.example", "host-7");

            IService service = new Service();
            // The Url is set before the first query, so GetCategories and GetExcludedObjects are
            // both made against this server.
            service.Url = server.Url;
            foreach (ICategoryInfo category in service.GetCategories())
            {
                Console.WriteLine("Category {0} ({1})", category.Category.Name, category.Category.FriendlyName);
                // Each category's groups print indented under it: two under Department and one
                // under Location, as added above.
                foreach (IFriendlyNamedItem group in category.Groups)
                    Console.WriteLine("  group {0} ({1})", group.Name, group.FriendlyName);
            }
            foreach (IExcludedObject excluded in service.GetExcludedObjects())
                Console.WriteLine("Excluded {0} on {1}", excluded.ObjectMORef, excluded.VCenterServer);
        }
    }
}
