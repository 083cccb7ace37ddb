using System;
using System.Collections.Generic;

namespace WebAuditReport
{
    /// <summary>
    /// One audit event type with its localized name (resource keyed by the EventType name) and
    /// the data fields its rows carry.
    /// </summary>
    [Serializable]
    public class EventTypeInfo
    {
        public EventType type;
        public List<DataField> fields = new List<DataField>();

        public string name
        {
            get { return lString.localize(type.ToString()); }
        }

        public EventTypeInfo(EventType type)
        {
            this.type = type;
        }
    }
}
