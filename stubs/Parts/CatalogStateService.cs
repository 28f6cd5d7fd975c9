// Stand-in for the client's catalogue part service: whether the catalogue is read-only or auditing.
using Microsoft.Practices.CompositeUI;

namespace MamClient2.CatalogueAuditPart
{
    public interface ICatalogStateService
    {
        bool ReadOnly { get; }
        bool Auditing { get; }
    }

    public class CatalogStateService : ICatalogStateService
    {
        public CatalogStateService(bool readOnly, bool auditing, WorkItem workItem)
        {
            ReadOnly = readOnly;
            Auditing = auditing;
            WorkItem = workItem;
        }

        public bool ReadOnly { get; private set; }
        public bool Auditing { get; private set; }
        public WorkItem WorkItem { get; private set; }
    }
}
