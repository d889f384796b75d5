/*
 * Data sent with a login change: the user's company, email and name, and whether login succeeded
 * or failed.
 */
using System;

namespace Valvobex.Login
{
    public class LoginChangedEventArgs : EventArgs
    {
        public string Company { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public bool LogInError { get; set; }

        public bool IsLoggedIn { get; set; }
    }
}
