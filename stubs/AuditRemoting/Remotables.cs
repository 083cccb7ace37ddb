// Stands in for the audit server's remoting library (in-process, PostgreSQL): the plain data
// types that travel between the web application and the server.
using System;
using System.Collections.Generic;

namespace AuditRemoting
{
    /// <summary>
    /// A field of the audit database: its column name and every table that holds it (none means
    /// an audit_event column; several mean COALESCE over them).
    /// </summary>
    [Serializable]
    public class RemotableDataField
    {
        public RemotableDataField(string fieldId, List<string> tables)
        {
            FieldId = fieldId;
            Tables = tables == null ? new List<string>() : new List<string>(tables);
        }

        public string FieldId { get; private set; }

        public List<string> Tables { get; private set; }
    }

    /// <summary>A national character large object field (Oracle NCLOB).</summary>
    [Serializable]
    public class RemotableDataFieldNCLOB : RemotableDataField
    {
        public RemotableDataFieldNCLOB(string fieldId, List<string> tables)
            : base(fieldId, tables)
        {
        }
    }

    /// <summary>A character large object field (Oracle CLOB).</summary>
    [Serializable]
    public class RemotableDataFieldCLOB : RemotableDataField
    {
        public RemotableDataFieldCLOB(string fieldId, List<string> tables)
            : base(fieldId, tables)
        {
        }
    }

    /// <summary>A binary large object field (Oracle BLOB).</summary>
    [Serializable]
    public class RemotableDataFieldBLOB : RemotableDataField
    {
        public RemotableDataFieldBLOB(string fieldId, List<string> tables)
            : base(fieldId, tables)
        {
        }
    }

    /// <summary>The selected event types (without the implied 144) and the selected columns.</summary>
    [Serializable]
    public class RemotableWholeEventSelection
    {
        public RemotableWholeEventSelection(List<int> eventTypes, List<RemotableDataField> selectedFields)
        {
            EventTypes = eventTypes ?? new List<int>();
            SelectedFields = selectedFields ?? new List<RemotableDataField>();
        }

        public List<int> EventTypes { get; private set; }

        public List<RemotableDataField> SelectedFields { get; private set; }
    }

    /// <summary>
    /// One chart group: x value, series value (null when no series was asked for, DBNull for a
    /// NULL value) and the number of events in it.
    /// </summary>
    [Serializable]
    public class RemotableDatum
    {
        public RemotableDatum(object xAxis, object series, int value)
        {
            XAxis = xAxis;
            Series = series;
            Value = value;
        }

        public object XAxis { get; private set; }

        public object Series { get; private set; }

        public int Value { get; private set; }
    }

    /// <summary>The repository part of a repository's configuration.</summary>
    [Serializable]
    public class LfInfo
    {
        public string RepositoryName { get; set; }
    }

    /// <summary>A repository the server audits.</summary>
    [Serializable]
    public class ConfigInfo
    {
        public ConfigInfo()
        {
            LfInfo = new LfInfo();
        }

        public LfInfo LfInfo { get; set; }
    }

    /// <summary>An allowed or denied trustee of a repository: a directory user or group.</summary>
    [Serializable]
    public class TrusteeInfo
    {
        public string Domain { get; set; }

        public string TrusteeName { get; set; }

        public bool isUser { get; set; }
    }

    /// <summary>A directory account, read as Domain + '\' + AccountName.</summary>
    [Serializable]
    public class ADTrustee
    {
        public string Domain { get; set; }

        public string AccountName { get; set; }
    }

    public enum DBMSType
    {
        DBMS_MSSQL,
        DBMS_MSSQL_SP,
        DBMS_ORACLE
    }
}
