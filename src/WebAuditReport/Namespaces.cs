// Namespaces that files import but nothing of theirs is used.
namespace StringHelper { }
namespace WebAuditReport.RemotingService { }
namespace WebAuditReport.ListDlg { }
