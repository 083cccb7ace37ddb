using System;

namespace WebAuditReport
{
    /// <summary>
    /// A trustee as the page sends it to the web service (JSON). trusteeType starts with a letter:
    /// u or g for a repository user or group, U or G for a domain user or group, x for unknown.
    /// </summary>
    [Serializable]
    public class ClientTrusteeInfoObj
    {
        public string trusteeName;
        public string trusteeFullName;
        public string trusteeType;
        public string trusteeTypeText;
    }
}
