// Stand-in for the Prime31 plug-ins: the namespaces src names in its using lines (no type of them is used).
namespace P31RestKit.Data.TinyDB
{
}

namespace P31.ThirdParty.Facebook.Json
{
}
