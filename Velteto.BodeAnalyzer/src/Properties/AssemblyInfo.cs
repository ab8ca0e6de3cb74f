using System.Runtime.CompilerServices;

// The tests reach the program's internal classes (CSVWriter, ReportData, Properties) directly.
[assembly: InternalsVisibleTo("App.Tests")]
