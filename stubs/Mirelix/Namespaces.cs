// Stand-in for the com.mirelix.snf plug-in: src names the namespace in its using lines and uses no type of it.
namespace com.mirelix.snf
{
}
