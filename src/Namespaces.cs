// Namespaces that files name in using directives although nothing they use is declared in them.
namespace Archive { }
namespace Elephant { }
namespace Scene { }
