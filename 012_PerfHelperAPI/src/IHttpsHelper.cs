/*
 * COM contract for fetching a URL's body as text, implemented by HttpsHelper.
 */
using System;
using System.Runtime.InteropServices;

namespace PerfHelperAPI
{
    [Guid("4BC357FF-26B3-402e-BFE0-252DDA535DD3")]
    public interface IHttpsHelper
    {
        string LoadText(string i_Url);
    }
}
