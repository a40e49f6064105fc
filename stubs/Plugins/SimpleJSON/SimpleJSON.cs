// Stand-in for the SimpleJSON library's namespace, which the scripts import without using its members.
namespace SimpleJSON
{
    public enum JSONNodeType { Array = 1, Object = 2, String = 3, Number = 4, NullValue = 5, Boolean = 6, None = 7, Custom = 0xFF }
}
