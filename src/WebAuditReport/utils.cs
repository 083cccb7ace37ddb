using System;
using System.Collections.Generic;
using System.Web;
using AuditRemoting;

namespace WebAuditReport
{
    public enum UserType
    {
        UNKNOWN,
        OBNEVIO_USER,
        OBNEVIO_GROUP,
        DOMAIN_USER,
        DOMAIN_GROUP
    }

    public enum PagerType
    {
        HIDE_PAGER_INFO,
        SHOW_PAGER_INFO,
        SHOW_PAGER_CONTROL
    }

    public enum CriterionType
    {
        LESS_THAN,
        GREATER_THAN,
        EQUALS,
        NOT_EQUAL_TO,
        GREATER_EQUAL,
        LESS_EQUAL,
        LIKE,
        UNLIKE,
        ALL_ON,
        SOME_ON,
        ALL_OFF,
        IN_DATE_RANGE,
        LIKE_TRUSTEE,
        UNLIKE_TRUSTEE,
        LIKE_NAME,
        UNLIKE_NAME,
        IN,
        NOT_IN,
        EQUAL_TO_STRING,
        NOT_EQUAL_TO_STRING,
        EQUAL_TO_TRUSTEE,
        NOT_EQUAL_TO_TRUSTEE
    }

    public enum DateRangeTypes
    {
        RANGE,
        BEGINNING,
        ENDING,
        BYAGE
    }

    public enum DisplayFilterType
    {
        EVENT_TYPE,
        HEX,
        STRING,
        LSFO_ERROR,
        SID,
        SECDESC,
        BIN,
        SEC_MASK,
        NULL,
        PATH,
        ANNOTATION_TYPE,
        FIELD_TYPE,
        UTC_TIME,
        DATE,
        CUSTOM_DATA,
        AUTH_EVENT_SUBTYPE,
        PAGE_PART,
        BIG_INT,
        DIRECTION,
        ACCESS_TYPE,
        WATERMARK
    };

    public enum DataFieldType
    {
        NUMERIC,
        DATETIME,
        STRING,
        BINFLAGS,
        TRUSTEE,
        BOOLEAN,
        BINARY,
        NULL
    }

    public enum EventType
    {
        AUDITEVT_TRAILER,
        AUDITEVT_LOGON,
        AUDITEVT_LOGOFF,
        AUDITEVT_TERMINATE_SESSION,
        AUDITEVT_CHANGE_AUDITING,
        AUDITEVT_WINDOWS_AUTHENTICATION,
        AUDITEVT_WIN_ACCT_TRUSTEE_ASSOC,
        AUDITEVT_CREATE_TRUSTEE,
        AUDITEVT_DELETE_TRUSTEE,
        AUDITEVT_MODIFY_TRUSTEE,
        AUDITEVT_CHANGE_GROUP_MEMBERSHIP,
        AUDITEVT_CHANGE_PASSWORD,
        AUDITEVT_CREATE_VOLUME,
        AUDITEVT_MOUNT_VOLUME,
        AUDITEVT_UNMOUNT_VOLUME,
        AUDITEVT_EXPORT_VOLUME,
        AUDITEVT_ATTACH_VOLUME,
        AUDITEVT_ROLLOVER_VOLUME,
        AUDITEVT_MODIFY_VOLUME,
        AUDITEVT_WRITE_SECDESC_VOLUME,
        AUDITEVT_DELETE_VOLUME,
        AUDITEVT_CREATE_FOLDER,
        AUDITEVT_CREATE_DOCUMENT,
        AUDITEVT_CREATE_SHORTCUT,
        AUDITEVT_DELETE_ENTRY,
        AUDITEVT_MOVE_ENTRY,
        AUDITEVT_COPY_ENTRY,
        AUDITEVT_MIGRATE_ENTRY,
        AUDITEVT_SETPROP_ENTRY,
        AUDITEVT_LINK_ENTRY,
        AUDITEVT_TAG_ENTRY,
        AUDITEVT_WRITE_EDOC,
        AUDITEVT_EXPORT_DOC,
        AUDITEVT_PRINT_DOC,
        AUDITEVT_VIEW_DOCUMENT,
        AUDITEVT_SET_VERSION,
        AUDITEVT_DELETE_VERSION,
        AUDITEVT_MODIFY_PAGE,
        AUDITEVT_CREATE_PAGE,
        AUDITEVT_DELETE_PAGES,
        AUDITEVT_MOVE_PAGES,
        AUDITEVT_COPY_PAGES,
        AUDITEVT_CREATE_ANNOT,
        AUDITEVT_DELETE_ANNOT,
        AUDITEVT_MODIFY_ANNOT,
        AUDITEVT_WRITE_SECDESC_ENTRY,
        AUDITEVT_CREATE_PROP,
        AUDITEVT_DELETE_PROP,
        AUDITEVT_MODIFY_PROP,
        AUDITEVT_WRITE_SECDESC_PROP,
        AUDITEVT_CREATE_PROPSET,
        AUDITEVT_DELETE_PROPSET,
        AUDITEVT_MODIFY_PROPSET,
        AUDITEVT_ASSIGN_PROPSET,
        AUDITEVT_PROPSET_ADD_PROP,
        AUDITEVT_PROPSET_DEL_PROP,
        AUDITEVT_PROPSET_MOVE_PROP,
        AUDITEVT_WRITE_SECDESC_PSET,
        AUDITEVT_CREATE_TAG,
        AUDITEVT_DELETE_TAG,
        AUDITEVT_MODIFY_TAG,
        AUDITEVT_CREATE_LINKTYPE,
        AUDITEVT_DELETE_LINKTYPE,
        AUDITEVT_MODIFY_LINKTYPE,
        AUDITEVT_SEARCH,
        AUDITEVT_ADD_EDIT_TRANSFER,
        AUDITEVT_DELETE_TRANSFER,
        AUDITEVT_ADD_EDIT_DISP_SCHED,
        AUDITEVT_DELETE_DISP_SCHED,
        AUDITEVT_ADD_EDIT_COFF_CRIT,
        AUDITEVT_DELETE_COFF_CRIT,
        AUDITEVT_ADD_EDIT_EVENT_DEF,
        AUDITEVT_DELETE_EVENT_DEF,
        AUDITEVT_SET_EVENT_DATE,
        AUDITEVT_UNSET_EVENT_DATE,
        AUDITEVT_CUTOFF,
        AUDITEVT_UNCUTOFF,
        AUDITEVT_FREEZE,
        AUDITEVT_UNFREEZE,
        AUDITEVT_CLOSE,
        AUDITEVT_REOPEN,
        AUDITEVT_CREATE_FILEPLAN,
        AUDITEVT_CHANGE_FILEPLAN,
        AUDITEVT_CONFIRM_FINAL,
        AUDITEVT_CONFIRM_TRANSFER,
        AUDITEVT_SET_ALT_DISP_TRIGGER_EVENT,
        AUDITEVT_UNSET_ALT_DISP_TRIGGER_EVENT,
        AUDITEVT_ADD_COFF_CRIT_EVENT,
        AUDITEVT_DELETE_COFF_CRIT_EVENT,
        AUDITEVT_REVIEW_VITAL_RECORD,
        AUDITEVT_ADD_EDIT_CALENDAR_CYCLE,
        AUDITEVT_DELETE_CALENDAR_CYCLE,
        AUDITEVT_ADD_EDIT_LOCATION,
        AUDITEVT_DELETE_LOCATION,
        AUDITEVT_PURGE_AUDIT_LOGS,
        AUDITEVT_EXPORT_BRIEFCASE,
        AUDITEVT_TAG_TRUSTEE,
        AUDITEVT_CHANGE_ENTRY_OWNER,
        AUDITEVT_CHANGE_FILTER_EXPR,
        AUDITEVT_RECYCLE_ENTRY,
        AUDITEVT_RESTORE_ENTRY,
        AUDITEVT_PURGE_ENTRY,
        AUDITEVT_SET_DBOPTION,
        AUDITEVT_PERSISTENT_LOCK_ENTRY,
        AUDITEVT_PERSISTENT_UNLOCK_ENTRY,
        AUDITEVT_CUSTOM_AUDIT,
        AUDITEVT_MOVE_ANNOT,
        AUDITEVT_REGISTER_LDAP_PROFILE,
        AUDITEVT_UNREGISTER_LDAP_PROFILE,
        AUDITEVT_MODIFY_LDAP_PROFILE,
        AUDITEVT_RECYCLE_PAGES,
        AUDITEVT_RESTORE_PAGES,
        AUDITEVT_PURGE_PAGES,
        AUDITEVT_DELETE_EDOC,
        AUDITEVT_RECYCLE_EDOC,
        AUDITEVT_RESTORE_EDOC,
        AUDITEVT_PURGE_EDOC,
        AUDITEVT_WRITE_ALTEDOC,
        AUDITEVT_DELETE_ALTEDOC,
        AUDITEVT_WRITE_SECDESC_TAG,
        AUDITEVT_GROUP_WATERMARK_TRUSTEE,
        AUDITEVT_REGISTER_EMAIL_PROFILE,
        AUDITEVT_UNREGISTER_EMAIL_PROFILE,
        AUDITEVT_MODIFY_EMAIL_PROFILE,
        AUDITEVT_VIEW_FOLDER,
        AUDITEVT_ENTRY_LISTED,
        AUDITEVT_CREATE_CLASSLEVEL,
        AUDITEVT_DELETE_CLASSLEVEL,
        AUDITEVT_MODIFY_CLASSLEVEL,
        AUDITEVT_CHANGE_ENTRY_CLASSLEVEL,
        AUDITEVT_CREATE_DOCUMENT_SIGNATURE,
        AUDITEVT_DELETE_DOCUMENT_SIGNATURE,
        AUDITEVT_ADD_CERTIFICATE,
        AUDITEVT_DELETE_CERTIFICATE,
        AUDITEVT_TIMESTAMP,
        AUDITEVT_PUT_UNDER_VERSION_CONTROL,
        AUDITEVT_CHECK_OUT,
        AUDITEVT_CHECK_IN,
        AUDITEVT_COPY_REVISION,
        AUDITEVT_DELETE_REVISION,
        AUDITEVT_REVERT_TO_REVISION,
        AUDITEVT_CHANGE_VERSION_COMMENT,
        AUDITEVT_CHANGE_VERSION_LABEL,
        AUDITEVT_DELETE_VOLUME_WITH_REASON,
        AUDITEVT_DELETE_ENTRY_DATA_WITH_REASON,
        AUDITEVT_CREATE_JOURNAL,
        AUDITEVT_DELETE_JOURNAL,
        AUDITEVT_CREATE_BUSINESS_PROCESS,
        AUDITEVT_MODIFY_BUSINESS_PROCESS,
        AUDITEVT_DELETE_BUSINESS_PROCESS,
        AUDITEVT_EXECUTE_BUSINESS_PROCESS,
        AUDITEVT_MAX
    }

    public class RemotingInterface
    {
        /// <summary>
        /// Returns the repositories the current user may see; testedName gets the name that was
        /// checked, or the localized anonymous label.
        /// </summary>
        public static List<string> GetRepositoriesForCurrentUser(out string testedName)
        {
            List<string> l = new List<string>();
            AuditRemoting.IReportConfig remoteObject = AuditRemoting.Client.GetReportConfiguration();

            System.Security.Principal.IPrincipal user = System.Web.HttpContext.Current.User;
            bool anonymous = !user.Identity.IsAuthenticated;
            testedName = (anonymous) ? lString.localize("ANONYMOUS_USER") : user.Identity.Name;

            foreach (AuditRemoting.ConfigInfo config in remoteObject.GetAllRepositories())
            {
                string repositoryName = config.LfInfo.RepositoryName;
                bool userAllowed = false; // do not have full access until user is in the list

                // considering Allowed Trustees
                foreach (AuditRemoting.TrusteeInfo ti in remoteObject.GetAllowedTrustees(repositoryName))
                {
                    string s = string.Format("{0}\\{1}", ti.Domain, ti.TrusteeName);
                    //check if user is authenticated, then add repository to list if current user is in allowed list
                    if (anonymous || user.IsInRole(s))
                    {
                        if (!l.Contains(repositoryName))
                            l.Add(repositoryName);

                        // Only a direct user entry is exempt from the denied list; access through
                        // a group can still be removed by it.
                        if (ti.isUser) // Note: if it is a group, the user might not be in it.
                            userAllowed = true;
                    }
                } // end of checking allowed list for repositoryName

                // considering Denied Trustees - not processed if user is already in Allowed list
                if (l.Contains(repositoryName) && !userAllowed)
                {
                    foreach (AuditRemoting.TrusteeInfo ti in remoteObject.GetDeniedTrustees(repositoryName))
                    {
                        string s = string.Format("{0}\\{1}", ti.Domain, ti.TrusteeName);
                        // Stops at the first denied user entry, which removes access; a denied
                        // group leaves it, and the entries after it are still checked.
                        if (!anonymous && user.IsInRole(s))
                        {
                            if (!ti.isUser)
                            {
                                // strange case: a group is both in Allowed and Denied lists, but
                                // the user is not in that Allowed group - do nothing, user has access anyway.
                            }
                            else // user is in the Denied list
                            {
                                l.Remove(repositoryName);
                                break; // exit foreach loop to check denied trustees of repositoryName
                            }
                        }
                    } // end of checking denied list for repositoryName
                }
            }

            return l;
        }

        // returns a list of repository names that we find in the ReportConfiguration tables.
        public static List<string> GetRepositories()
        {
            List<string> l = new List<string>();
            AuditRemoting.IReportConfig remoteObject = AuditRemoting.Client.GetReportConfiguration();
            foreach (AuditRemoting.ConfigInfo config in remoteObject.GetAllRepositories())
            {
                string repositoryName = config.LfInfo.RepositoryName;

                l.Add(repositoryName);
            }
            return l;
        }
        
        /// <summary>
        /// Tells us whether an instance of WebAuditReport is 
        /// connected to an SQL Server database
        /// </summary>
        /// <returns>True if connected to an SQL Server database, 
        /// false if Oracle</returns>
        public static bool DatabaseIsSQL
        {
            get
            {
                // Connect to the configuration database and check
                // the type of database that it is
                DBMSType dbType = 
                    Client.GetConfiguration().DbmsType;

                return ((dbType == DBMSType.DBMS_MSSQL) ||
                        (dbType == DBMSType.DBMS_MSSQL_SP));
            }
        }
        
          /// <summary>
        /// Tells us whether an instance of WebAuditReport is 
        /// connected to an Oracle database
        /// </summary>
        /// <returns>True if connected to an Oracle database, 
        /// false if not</returns>
        public static bool DatabaseIsOracle
        {
            get
            {
                // Connect to the configuration database and check
                // the type of database that it is
                DBMSType dbType = 
                    Client.GetConfiguration().DbmsType;

                return (dbType == DBMSType.DBMS_ORACLE);
            }
        }
    }
}
