using System;
using System.Collections.Generic;
using System.Data;

namespace WebAuditReport.classes
{
    /// <summary>
    /// The event groups and events of the audit metadata, in file order. Every event has the
    /// fields of the common table plus the fields its Event row names.
    /// </summary>
    public class EventManager
    {
        public List<EventGroup> groups = new List<EventGroup>();

        public EventManager(DataFieldManager dfm)
        {
            foreach (DataRow row in Global.ds.Tables["EventGroup"].Rows)
            {
                string id = (string)row["id"];
                groups.Add(new EventGroup(id, id));
            }

            foreach (DataRow row in Global.ds.Tables["Event"].Rows)
            {
                EventTypeInfo et = new EventTypeInfo((EventType)Enum.Parse(typeof(EventType), (string)row["type"]));
                foreach (DataField df in dfm)
                    if (df.UsesTable(Global.CommonTable))
                        et.fields.Add(df);
                foreach (string id in ((string)row["fields"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    et.fields.Add(dfm.FindFromID(id.Trim()));

                string groupId = (string)row["group"];
                groups.Find(delegate(EventGroup g) { return g.id == groupId; }).AddEvent(et);
            }
        }

        /// <summary>
        /// Null when no group holds that event type.
        /// </summary>
        public EventTypeInfo FindEventType(EventType t)
        {
            foreach (EventGroup group in groups)
                foreach (EventTypeInfo et in group.events)
                    if (et.type == t)
                        return et;
            return null;
        }
    }
}
