using System;
using System.Text;


/// <summary>
/// Base wrapper for an unmanaged object parameter instance.
/// </summary>
public class ObjectBase
{
    /// <summary>
    /// Instance of unmanaged class
    /// </summary>
    internal unsafe ParameterHandle* nativePointer;

    /// <summary>
    /// Initializes a new instance of the ObjectBase class.
    /// </summary>
    /// <param name="sensorObject">The unmanaged object parameter instance</param>
    internal unsafe ObjectBase(ParameterHandle* sensorObject)
    {
        // A null handle throws InvalidOperationException, so no object is ever left wrapping a
        // null pointer.
        nativePointer = sensorObject;

        if (nativePointer == null)
        {
            // The localized "ErrorInitObject" format receives the native interface name as its
            // argument and is formatted with the current culture.
            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, ResourceStrings.Instance.GetString("ErrorInitObject"), "Valvobex::IRSdk::IObjectParameter"));
        }
    }
}
