/*
 * Supplies protocol enum constants built by casting raw numbers, not by naming framework enum
 * members.
 */
using System.Net;
using System.Security.Authentication;

namespace System.Net
{
    public static class SecurityProtocoleTypeExtensions
    {
        /// <summary>
        /// Shares its number with SslProtocolsExtensions.Tls12 through the cast.
        /// </summary>
        public const SecurityProtocolType Tls12 = (SecurityProtocolType)SslProtocolsExtensions.Tls12;
        public const SecurityProtocolType SystemDefault = (SecurityProtocolType)0;
    }

    public static class SslProtocolsExtensions
    {
        public const SslProtocols Tls12 = (SslProtocols)0xc00;
    }
}
