// 005's files import the namespace CppInterface and use nothing from it; the declaration lets them compile.
namespace CppInterface
{
}
