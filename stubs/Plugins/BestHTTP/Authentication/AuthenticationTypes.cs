// Stand-in for the BestHTTP plug-in's AuthenticationTypes (used by the project's Credentials).
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
