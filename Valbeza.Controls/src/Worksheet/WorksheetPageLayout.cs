using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>The page size and orientation the worksheet is laid out and printed on.</summary>
    public class WorksheetPageLayout
    {
        public PageOrientation PageOrientation { get; set; }
        public PageSize PageSize { get; set; }

        /// <summary>The page height in device-independent pixels (96 per inch).</summary>
        public double PageHeight
        {
            get
            {
                double w, h;
                switch (PageSize)
                {
                    case PageSize.Legal: w = 8.5; h = 14; break;
                    case PageSize.Ledger: w = 11; h = 17; break;
                    case PageSize.A3: w = 11.69; h = 16.54; break;
                    case PageSize.A4: w = 8.27; h = 11.69; break;
                    case PageSize.A5: w = 5.83; h = 8.27; break;
                    default: w = 8.5; h = 11; break;
                }
                return 96 * (PageOrientation == PageOrientation.Landscape ? w : h);
            }
        }
    }
}
