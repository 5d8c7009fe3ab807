// Stand-in for the SimpleJSON library: src names only its namespace (`using SimpleJSON;`), no type from it.
namespace SimpleJSON
{
}
