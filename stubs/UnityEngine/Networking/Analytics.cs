// Stand-in for UnityEngine.Analytics (Unity engine is not available here): only the user gender the scripts name; nothing is sent.
namespace UnityEngine.Analytics
{
	public enum Gender
	{
		Male = 0,
		Female = 1,
		Unknown = 2
	}
}
