/*
 * Lists window color schemes; MainWindow changes colors only for Dark and Light.
 */
namespace Valvobex.Login
{
    public enum LoginThemes
    {
        Dark,
        Light,
        SFO
    }
}
