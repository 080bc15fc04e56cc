using System;
using System.Collections.Generic;

namespace Valbeza.Controls
{
    /// <summary>
    /// The OLE sites that embedded objects open in the worksheets; they are released together when
    /// the application closes.
    /// </summary>
    public static class OleSiteManager
    {
        private static readonly List<IDisposable> OleSites = new List<IDisposable>();

        public static void Register(IDisposable oleSite)
        {
            OleSites.Add(oleSite);
        }

        public static void DisposeOleSiteInstances()
        {
            foreach (var oleSite in OleSites)
                oleSite.Dispose();
            OleSites.Clear();
        }
    }
}
