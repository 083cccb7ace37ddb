/*
 * Caches one field manager and event manager per repository name for the life of the process. The
 * private constructor leaves GetDescriptor as the only way to obtain one.
 */
using System;
using System.Collections.Generic;
using AuditRemoting;

namespace WebAuditReport.classes
{
    public class DBDataDescriptor
    {
        public readonly DataFieldManager dfm;
        public readonly EventManager em;
        public readonly string RepositoryName;

        private DBDataDescriptor(string repository)
        {
            RepositoryName = repository;
            dfm = new DataFieldManager(repository);
            em = new EventManager(dfm);
        }

        private static IDictionary<string, DBDataDescriptor> s_descriptors =
            new Dictionary<string, DBDataDescriptor>();

        public static DBDataDescriptor GetDescriptor(string repository)
        {
            if (string.IsNullOrEmpty(repository))
            {
                // Null or empty names are rejected before any lookup.
                throw new ArgumentException();
            }

            DBDataDescriptor desc;
            // The lock keeps two concurrent callers from building separate descriptors for one
            // repository. Keys match case-sensitively, and entries are never removed.
            lock (s_descriptors)
            {
                if (!s_descriptors.TryGetValue(repository, out desc))
                {
                    s_descriptors[repository] = desc = new DBDataDescriptor(repository);
                }
            }

            return desc;
        }
    }
}
