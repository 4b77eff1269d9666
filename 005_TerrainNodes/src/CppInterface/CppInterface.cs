// A namespace that 005's files import but that holds no type of its own.
namespace CppInterface { }
