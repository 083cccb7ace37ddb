/*
 * Holds one event group's column selection: deduplicated columns from its events in options,
 * shared columns in commons, and select-all helpers. CollectDataFields fills options from the
 * events. PruneCommonColumns moves common columns into commons. LinkEvents records positions in
 * options, so its indices only stay valid if pruning happened first.
 */
using System;
using System.Collections.Generic;

namespace WebAuditReport {
    public class EventGroupOption {
        public WholeEventSelection parent;
        public EventGroup group;
        public List<ColumnOption> options;
        public List<EventOption> events;
        public CommonOptions commons;
        public bool selected;
        public bool setAll;

        /// <summary>
        /// Once PruneCommonColumns has run, this count excludes the common columns.
        /// </summary>
        public int nColumns { get { return options.Count; } }

        public EventGroupOption(WholeEventSelection p, EventGroup g) {
            parent = p;
            group = g;
            options = new List<ColumnOption>();
            events = new List<EventOption>();
            commons = new CommonOptions(this);
            selected = false;
            setAll = false;
        }

        public void CollectDataFields() {
            options.Clear();
            foreach (EventOption t in events) {
                foreach (ColumnOption c in t.ColumnOptions) {
                    // Wraps each event column's DataField in a new option bound to this group, so
                    // selecting at group level does not touch the event-level options.
                    AddUniqueColumnOption(new ColumnOption(this, c.DataField));
                }
            }
        }

        /// <summary>
        /// Columns are deduplicated by FieldID; the method returns the existing position, or
        /// Count-1 after an append.
        /// </summary>
        public int AddUniqueColumnOption(ColumnOption co) {
            int pos = FindOptionIndex(co.FieldID);

            if (pos != -1) return pos;

            options.Add(co);
            return FindOptionIndex(co.FieldID);
        }

        public int FindOptionIndex(string id) {
            return options.FindIndex(
                delegate(ColumnOption co) { return co.FieldID == id; });
        }

        public ColumnOption FindOption(string id) {
            foreach (ColumnOption co in options)
                if (co.FieldID == id) return co;
            return null;
        }

        public EventOption FindEvent(string et) {
            foreach (EventOption eo in events)
                if (eo.et.type.ToString().Equals(et))
                    return eo;
            return null;
        }

        public ColumnOption FindCommonOption(string id) {
            foreach (ColumnOption co in commons) {
                if (co.FieldID == id) return co;
            }
            return null;
        }

        public void LinkEvents() {
            foreach (EventOption ev in events)
                foreach (ColumnOption co in ev.ColumnOptions)
                    if (parent.IsCommon(co.DataField)) {
                        co.iscommon = true;
                        // -1 marks a column held in commons rather than in options.
                        co.group_idx = -1;
                    } else {
                        co.iscommon = false;
                        co.group_idx = FindOptionIndex(co.FieldID);
                    }
        }

        private bool IsCommon(ColumnOption co) {
            return this.parent.IsCommon(co.DataField);
        }

        public void PruneCommonColumns() {
            // collect common columns
            List<ColumnOption> coll = options.FindAll(this.IsCommon);
            // Common columns are handed to commons before RemoveAll drops them from options.
            commons.Reset(coll);
            // delete common columns
            options.RemoveAll(this.IsCommon);
        }

        public void SelectAllCommons() {
            foreach (ColumnOption co in commons)
                co.selected = true;
            foreach (EventOption eo in events)
                eo.SelectAllCommons();
        }

        public void SelectAllColumns() {
            // setAll is only ever set to true here, and nothing in this class clears it.
            setAll = true;
            foreach (ColumnOption co in commons)
                co.selected = true;
            foreach (ColumnOption co in options)
                co.selected = true;
            foreach (EventOption eo in events)
                eo.SelectAllColumns();
        }

        public void SelectAllAutoSelectedColumns() {
            foreach (ColumnOption co in options) {
                // Selecting needs both autoselected and default_view, but unselecting needs only
                // autoselected, so it can clear more columns than selecting sets.
                if (co.DataField.autoselected == true && co.DataField.default_view)
                {
                    co.selected = true;
                }
            }
        }

        public void UnselectAllAutoSelectedColumns() {
            foreach (ColumnOption co in options) {
                if (co.DataField.autoselected == true)
                {
                    co.selected = false;
                }
            }
        }
    }
}
