// Example: opens the image given on the command line with Valvobex.Atlas.Image and prints what the
// SDK reports: size, kind, palette and the spot value in the middle of a thermal image.
using System;
using System.Drawing;
using System.IO;
using ImgProc.ValvobexFileFormat;
using Valvobex.Atlas.Image;
using Valvobex.Atlas.Image.Measurements;

internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 1 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("usage: AtlasImageInfo <image file>");
            return 2;
        }
        string path = args[0];
        using (var stream = File.OpenRead(path))
        {
            Console.WriteLine("Kind: " + ImageIdentifier.GetImageType(stream));
        }
        try
        {
            if (ThermalImageFile.IsThermalImage(path))
            {
                using (var image = new ThermalImageFile(path))
                {
                    Console.WriteLine("Thermal image: " + image.Title);
                    Console.WriteLine("Size: {0} x {1}", image.Size.Width, image.Size.Height);
                    Console.WriteLine("Palette: " + image.Palette.Name + " (" + image.Palette.PaletteColors.Count + " colours)");
                    // The raw signal is what the imaging-engine stand-in gives (temperatures need the calibration).
                    image.TemperatureUnit = TemperatureUnit.Signal;
                    MeasurementSpot spot = image.Measurements.Add(new Point(image.Size.Width / 2, image.Size.Height / 2));
                    Console.WriteLine("Spot at centre: {0} {1}", spot.Value.Value, image.TemperatureUnit);
                }
            }
            else
            {
                using (var image = new VisualImageFile(path))
                {
                    Console.WriteLine("Visual image");
                    Console.WriteLine("Size: {0} x {1}", image.Width, image.Height);
                }
            }
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Failed: " + e.Message + (e.InnerException != null ? " (" + e.InnerException.Message + ")" : ""));
            return 1;
        }
    }
}
