// 005's files import the namespace GraphAssembly and use nothing from it; the declaration lets them compile.
namespace GraphAssembly
{
}
