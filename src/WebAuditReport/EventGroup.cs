/*
 * Groups event type descriptions under an id. The display name is localized from the id on every
 * read, and the constructor does not store its name argument.
 */
using System;
using System.Collections.Generic;

namespace WebAuditReport {
    [Serializable]
    public class EventGroup {
        public string id;
        public string name { get { return lString.localize("event_group_" + id + "_name"); } }
        public List<EventTypeInfo> events;
        public EventGroup(string id, string name) {
            this.id = id;
            events = new List<EventTypeInfo>();
        }
        public void AddEvent(EventTypeInfo et) {
            events.Add(et);
        }
    }
}
