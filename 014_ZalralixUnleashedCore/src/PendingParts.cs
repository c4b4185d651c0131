// TEMPORARY until the toolkit and data parts land on main: the namespaces that 014's files name.
namespace Zalralix.Data { }
namespace Zalralix.Toolkit { interface Location { } }
