/*
 * Declares empty console component types and a sample menu whose button asks the Facebook SDK to
 * refresh the current access token, passing the result to HandleResult.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsoleBase : MonoBehaviour
{
}

public sealed class GameGroupsConsole : ConsoleBase
{
}

public sealed class InteractiveConsole : ConsoleBase
{
}

namespace Facebook.Unity.Example
{
    internal class AccessTokenMenu : MenuBase
    {
        protected override void GetGui()
        {
            if (this.Button("Refresh Access Token"))
            {
                FB.Mobile.RefreshCurrentAccessToken(this.HandleResult);
            }
        }
    }
}
