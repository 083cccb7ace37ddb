using System.Runtime.CompilerServices;

// The chart's parser and splitter are internal and reached only through a rendered chart page.
[assembly: InternalsVisibleTo("WebAuditReport.Tests")]
