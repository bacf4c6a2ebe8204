/*
 * Shared static report list, created empty with room for 100.
 */
using System.Collections.Generic;

public static class ReportFactory
{
    public static List<ReportData> reports;

    static ReportFactory()
    {
        reports = new List<ReportData>(100);
    }

    
}
