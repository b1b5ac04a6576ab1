using System.Runtime.CompilerServices;

// The school tests reach the internal view models (SchoolViewModel) and DataSender.
[assembly: InternalsVisibleTo("School.Tests")]
