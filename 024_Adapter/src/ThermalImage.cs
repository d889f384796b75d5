/*
 * Wraps a native image pointer or loads image data from name-value pairs, depending on which
 * constructor is used.
 */
using System;
using System.Text;


public partial class ThermalImage
{
    /// <summary>
    /// Instance of unmanaged class
    /// </summary>
    private unsafe NativeImage* _imageObject;

    /// <summary>
    /// A null pointer throws InvalidOperationException with a localized message naming the native
    /// interface.
    /// </summary>
    internal unsafe ThermalImage(NativeImage* imageObject)
    {
        _imageObject = imageObject;

        if (_imageObject == null)
        {
            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.CurrentCulture, ResourceStrings.Instance.GetString("ErrorInitObject"), "Valvobex::IRSdk::IImage"));
        }
    }

    public ThermalImage(NameValuePair[] allIRData)
    {
        LoadDataContainer(allIRData);
    }
}
