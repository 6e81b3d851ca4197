/* Nadomestek odjemalske knjižnice Google Apps in njenega strežnika: domena
   je v datoteki XML (DomainFile.cs). Odgovori strežnika kot seznami vnosov
   z lastnostmi. */
using System.Collections.Generic;
using System.Linq;
using Google.GData.Client;

namespace Google.GData.Client
{
    public class AtomEntry
    {
    }
}

namespace Google.GData.Extensions.Apps
{
    public class AppsExtendedFeed
    {
        public List<AtomEntry> Entries;

        public AppsExtendedFeed(IEnumerable<AtomEntry> entries)
        {
            Entries = entries.ToList();
        }
    }

    public class AppsExtendedEntry : AtomEntry
    {
        /// <summary>
        /// Unnamed values by position; real properties carry names.
        /// </summary>
        public List<PropertyElement> Properties;

        public AppsExtendedEntry(params string[] values)
        {
            Properties = values.Select(v => new PropertyElement { Value = v }).ToList();
        }
    }

    public class PropertyElement
    {
        public string Value;
    }
}
