using System.Runtime.CompilerServices;

// The school tests reach the internal view models (SchoolViewModel, ContingentViewModel).
[assembly: InternalsVisibleTo("School.Tests")]
