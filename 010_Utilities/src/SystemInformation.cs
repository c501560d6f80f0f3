using System;

namespace Utilities
{
    public static class SystemInformation
    {
		/// <summary>
		/// Created once, when SystemInformation is first used, and shared by every caller.
		/// </summary>
		public static readonly SoftwareProducts Software = new InspectedSoftwareProducts();

		/// <summary>
		/// Собирает информацию о ПО применительно к приложению
		/// </summary>
		public class InspectedSoftwareProducts: SoftwareProducts
		{
			public InspectedSoftwareProducts()
			{
				// NT/95.

				Add(new SoftwareProductMSWinNT(new Version(5, 0) /* Win2K */, null));

				// MS-Office (Excel, Visio  use this):
				Add(new SoftwareProductMSOffice(this));

                // Excel and Visio are handed this collection, and the Office entry they use is
                // added before them.
                Add(new SoftwareProductMSOfficeExcel(this));

                Add(new SoftwareProductMSOfficeVisio(this));

                // Cyleno Reporter
			    Add(new SoftwareProductVmReporter());

				// PDF readers:
				Add(new SoftwareProductPDFReader(this));
			}
		}
	}
}
