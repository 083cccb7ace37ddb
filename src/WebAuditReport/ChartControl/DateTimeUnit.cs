/*
 * Lists time units in rising order of span, from hour to year.
 */
namespace WebAuditReport.ChartControl
{
    internal enum DateTimeUnit
    {
        Hour,
        Day,
        Week,
        Month,
        Year
    };
}
