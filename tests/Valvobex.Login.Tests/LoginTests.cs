/*
 * Checks login results as they arrive through LoginManager's static LoginChanged event, with
 * Raised collecting the events that one action raises. A window closed without a result and a
 * refused server sign-in both report neither logged in nor an error. A finished login is kept and
 * raised again by Check until Logout, and localized lookups of these keys give back the key.
 */
using System;
using System.Collections.Generic;
using Valvobex.Login;
using Valvobex.Login.Common;
using Valvobex.Login.Helpers;
using Xunit;

namespace Valvobex.Login.Tests
{
    // LoginManager's state is static, so these tests run one after another.
    [Collection("LoginManager")]
    public class LoginTests
    {
        /// <summary>
        /// The handler is removed in finally, so an exception from the action does not leave it
        /// attached to the static event for later tests.
        /// </summary>
        private static List<LoginChangedEventArgs> Raised(Action action)
        {
            var raised = new List<LoginChangedEventArgs>();
            EventHandler<LoginChangedEventArgs> handler = (o, e) => raised.Add(e);
            LoginManager.LoginChanged += handler;
            try { action(); }
            finally { LoginManager.LoginChanged -= handler; }
            return raised;
        }

        [Fact]
        public void ServerSignInIsRefusedWithoutError()
        {
            // Neither logged in nor a login error: LoginControl keeps the window open with the error
            // text, and 012 would not treat the result as a pass.
            var result = new RightNowLoginClient().LogIn("user", "secret");
            Assert.False(result.IsLoggedIn);
            Assert.False(result.LogInError);
        }

        [Fact]
        public void WindowClosedWithoutResultReportsNotLoggedIn()
        {
            LoginManager.Logout();
            // Logout first clears any login kept by an earlier test; Completed with null then
            // raises exactly one event with both flags false.
            var raised = Raised(() => LoginManager.Completed(null));
            var e = Assert.Single(raised);
            Assert.False(e.IsLoggedIn);
            Assert.False(e.LogInError);
        }

        [Fact]
        public void CheckReusesTheKeptLoginUntilLogout()
        {
            var signedIn = new LoginChangedEventArgs { FirstName = "Ann", LastName = "Lee", IsLoggedIn = true };
            LoginManager.Completed(signedIn);
            // Check raises the very instance passed to Completed. Logout afterwards clears it for
            // the other tests in the collection.
            Assert.Same(signedIn, Assert.Single(Raised(LoginManager.Check)));
            LoginManager.Logout();
        }

        [Theory]
        [InlineData("LoginError")]
        [InlineData("WhyRegister")]
        [InlineData("WhyRegisterInformation")]
        public void LocalizedValueIsTheKey(string key)
        {
            // For these keys the lookup finds no text and returns the key unchanged.
            Assert.Equal(key, LTExtension.GetValue(key));
        }
    }
}
