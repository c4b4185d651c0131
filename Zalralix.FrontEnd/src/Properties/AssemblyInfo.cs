using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Zalralix.Tests")]
