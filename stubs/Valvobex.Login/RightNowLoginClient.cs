// Stand-in for the online sign-in service client that LoginControl calls. The service, its address
// and its request/answer format are not in the repo: this client contacts nothing and refuses every
// sign-in (neither logged in nor a login error), so no one is let in through it.
namespace Valvobex.Login.Common
{
    public class RightNowLoginClient
    {
        public LoginChangedEventArgs LogIn(string user, string password)
        {
            return new LoginChangedEventArgs { IsLoggedIn = false, LogInError = false };
        }
    }
}
