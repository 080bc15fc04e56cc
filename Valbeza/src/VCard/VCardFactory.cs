using System;
using System.IO;

namespace Valbeza.VCard
{
    /// <summary>The seller's card: read once from VCard.vcf in the program's folder; an empty card when there is none.</summary>
    public static class VCardFactory
    {
        public const string FileName = "VCard.vcf";

        private static readonly object Lock = new object();
        private static VCard _instance;

        public static VCard GetInstance()
        {
            lock (Lock)
            {
                if (_instance == null)
                {
                    var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
                    if (File.Exists(path))
                        using (var reader = File.OpenText(path))
                            _instance = VCard.Parse(reader);
                    else
                        _instance = new VCard();
                }
                return _instance;
            }
        }
    }
}
