/*
 * Prints cookies or response headers to the console, one per line, tab-indented as name = value.
 */
using System;
using System.Net;

namespace Valvobex.Login.Extension
{
    public static class ConsoleExtensions
    {
        public static void ToConsole(this CookieCollection cookies)
        {
            foreach (Cookie c in cookies)
            {


                System.Console.WriteLine("\t" + c.Name + " = " + c.Value);
            }
        }


        public static void ToConsole(this WebHeaderCollection headers)
        {
            // Pairing GetKey(i) with Get(i) by index prints each header name once.
            for (int i = 0; i < headers.Count; i++)
                System.Console.WriteLine("\t" + headers.GetKey(i) + " = " + headers.Get(i));
        }
    }
}
