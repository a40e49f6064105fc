using System;

namespace BestHTTP.Authentication
{
    public sealed class Credentials
    {
        /// <summary>
        /// Constructor that takes the user's name and password, with an unknown authentication type
        /// </summary>
        public Credentials(string userName, string password)
            :this(AuthenticationTypes.Unknown, userName, password)
        {}

        public Credentials(AuthenticationTypes type, string userName, string password)
        {
            this.Type = type;
            this.UserName = userName;
            this.Password = password;
        }

        /// <summary>
        /// The type of the authenticition this credentials can be used.
        /// </summary>
        public AuthenticationTypes Type { get; private set; }

        /// <summary>
        /// The user's name.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// The user's password
        /// </summary>
        public string Password { get; private set; }
    }
}
