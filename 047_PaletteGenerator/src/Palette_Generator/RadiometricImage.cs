/*
 * Turns a grid of temperature values into a coloured thermal image using a palette. The grid comes
 * either from a CSV log parsed into numbers, or from a photo whose pixel brightness stands in for
 * temperature. Both paths store the grid with its lowest and highest value and then call
 * UpdateImage. UpdateImage writes palette colours straight into the pixel area of an in-memory BMP
 * and reloads it, and the image source setting decides whether a vertical flip follows. A palette
 * must be set before any import, since every import ends by colouring.
 */
using System;
using System.Linq;
using System.Drawing;
using System.IO;
using ValvobexLeptonInterface;

namespace Palette_Generator
{
    class RadiometricImage
    {
                #region Variables
        ColorLinearization m_pclPalette;
        Image m_clThermalImage;
        Image m_clOriginalImage;
        /// <summary>
        /// Temperature grid indexed [column, row]. Each import sets it together with the two
        /// extremes below before UpdateImage reads them.
        /// </summary>
        float[,] m_afThermalData;
        float m_fLowestTemperature;
        float m_fHighestTemperature;
        Size m_clViewFrameSize;
        /// <summary>
        /// Backs the BMP the current thermal image was loaded from. It is kept in a field because
        /// an Image created from a stream needs that stream for as long as the image is used.
        /// </summary>
        MemoryStream m_clImageStream;
        #endregion
        #region Properties
        public Image Image
        {
            get { return m_clThermalImage; }
        }

        public ColorLinearization Palette
        {
            get { return m_pclPalette; }
            set { m_pclPalette = value; }
        }

        public Size ViewFrameSize
        {
            get { return m_clViewFrameSize; }
            set { m_clViewFrameSize = value; }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="palette"></param>
        public RadiometricImage(ColorLinearization palette)
        {
            m_pclPalette = palette;
        }

        /// <summary>
        /// Import thermal data from .csv file and create a radiometric image from it.
        /// </summary>
        /// <param name="path"></param>
        public void ImportFromCSV(String path)
        {
            String[] rawData;
            try
            {
                rawData = File.ReadAllLines(path);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            // Set only after the file was read. UpdateImage checks this value to decide whether to
            // flip the image, and the setter raises the settings event when the source changes.
            Settings.ImageSource = Settings.ReferanceImageSources.CSV;
            int semiColons = 0;
            int dots = 0;
            int commas = 0;
            foreach (char chr in rawData[2]) // Line 2 may contain first log data. Line 2 determins delimiter type.
            {
                switch (chr)
                {
                    case ';':
                        semiColons++;
                        break;
                    case '.':
                        dots++;
                        break;
                    case ',':
                        commas++;
                        break;
                }
            }
            if (semiColons <= 0) // No semicolons found in line 2. No seperators found in first line. Replace commas with semicolons.
            {
                // After this step every line uses semicolons as separators, so a comma-separated
                // line such as "t,20.5,21.0" becomes "t;20.5;21.0".
                for (int i = 0; i < rawData.Length; i++)
                {
                    rawData[i] = rawData[i].Replace(',', ';');
                }
            }

            int imageHeight = (rawData.Length) - 3; // First line is time. 2nd line is initial sweep. Both lines are not needed and are counted out.

            int imageWidth = rawData[2].Split(';').Length - 1;
            float[,] temperatures = new float[imageWidth, imageHeight];
            float lowestTemperature = 0;
            float highestTemperature = 0;
            bool firstData = true;
            try
            {
                for (int h = 0; h < imageHeight; h++)
                {
                    String[] lineData = rawData[h + 2].Split(';');
                    for (int w = 0; w < imageWidth; w++)
                    {
                        float value;

                        // Parsing tries the current culture first, then the text with dots turned
                        // into commas, then with commas turned into dots. This way "20.5" and
                        // "20,5" both parse, whichever decimal separator the culture uses.
                        if (!float.TryParse(lineData[w + 1], out value))
                            if (!float.TryParse(lineData[w + 1].Replace('.', ','), out value))
                                if (!float.TryParse(lineData[w + 1].Replace(',', '.'), out value))
                                    throw new Exception("Error translating values from .CSV file. \nCan not convert " + lineData[w + 1] + " to datatype float.\nPlease report problem and .csv file. See manual for information regarding bug reporting.");

                        // The first parsed value seeds both extremes, so they hold real data
                        // values even when every temperature is negative.
                        if (firstData)
                        {
                            lowestTemperature = value;
                            highestTemperature = value;
                            firstData = false;
                        }
                        else
                        {
                            if (value < lowestTemperature)
                                lowestTemperature = value;
                            if (value > highestTemperature)
                                highestTemperature = value;
                        }

                        temperatures[w, h] = value;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during reading of .csv file: \n" + ex.Message, ex);
            }

            // The grid and its extremes change only after the whole file has parsed, so a failed
            // import leaves the previous grid in place.
            m_afThermalData = (float[,])temperatures.Clone();
            m_fLowestTemperature = lowestTemperature;
            m_fHighestTemperature = highestTemperature;
            UpdateImage();
        }

        public void ImportFromVisualImage(String path)
        {
            try
            {
                Image original = Image.FromFile(path);
                Settings.ImageSource = Settings.ReferanceImageSources.Visual;
                // One should rotate the image to it's correct orientation.
                if (Array.IndexOf(original.PropertyIdList, 274) > -1)
                {
                    int orientation = original.GetPropertyItem(274).Value[0];
                    switch (orientation)
                    {
                        case 2:
                            original.RotateFlip(RotateFlipType.RotateNoneFlipX);
                            break;
                        case 3:
                            original.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 4:
                            original.RotateFlip(RotateFlipType.Rotate180FlipX);
                            break;
                        case 5:
                            original.RotateFlip(RotateFlipType.Rotate90FlipX);
                            break;
                        case 6:
                            original.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 7:
                            original.RotateFlip(RotateFlipType.Rotate270FlipX);
                            break;
                        case 8:
                            original.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        default:
                            break;
                    }
                    // Removed after rotating, so the image no longer carries an orientation that
                    // has already been applied.
                    original.RemovePropertyItem(274);
                }

                m_clOriginalImage = (Image)original.Clone();
            }
            catch (Exception ex)
            {
                throw new Exception("Error opening image.", ex);
            }
            // Runs outside the try, so its errors are not wrapped as "Error opening image.".
            CreateSimulatedRadiometricImage();
        }

        /// <summary>
        /// Generate simulated radiometric image to be used with visible images.
        /// </summary>
        public void CreateSimulatedRadiometricImage()
        {
            int imageBytes;
            float highestTemp = 0;
            float lowestTemp = 0;
            bool first = true;
            float[,] temperatures;
            // Drawn onto a 24-bit RGB bitmap so that the saved BMP holds three bytes per pixel,
            // also for images with an alpha channel or an indexed palette.
            Image palettedImage = new Bitmap(m_clOriginalImage.Width, m_clOriginalImage.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(palettedImage))
                graphics.DrawImage(m_clOriginalImage, 0, 0, palettedImage.Width, palettedImage.Height);
            imageBytes = palettedImage.Height * palettedImage.Width * 3;

            // BMP rows are padded to a multiple of four bytes. Example: width 5 gives (120 + 31) /
            // 32 * 4 = 16 bytes per row against 15 bytes of pixels, so paddingLength is 1.
            int fourByteWidth = (24 * palettedImage.Width + 31) / 32 * 4;
            int threeByteWidth = palettedImage.Width * 3;
            int paddingLength = fourByteWidth - threeByteWidth;
            imageBytes = fourByteWidth * palettedImage.Height;
            temperatures = new float[palettedImage.Width, palettedImage.Height];
            MemoryStream stream = m_clImageStream = new MemoryStream();
            try
            {
                palettedImage.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                // The pixel data is the last part of the BMP, so seeking back padded-row-size ×
                // height bytes from the end lands on its first stored row.
                stream.Seek(-imageBytes, SeekOrigin.End);
                // BMP stores rows bottom-up, so row h = 0 here is the picture's bottom row.
                // UpdateImage also writes row 0 into the bottom row, so the two cancel out and
                // visual images come out upright.
                for (int h = 0; h < palettedImage.Height; h++)
                {
                    for (int w = 0; w < palettedImage.Width; w++)
                    {
                        float temp = 0;
                        // A pixel's temperature is the mean of its three colour bytes, giving a
                        // value from 0 to 255. The B, G, R byte order does not matter for a mean.
                        for (int i = 0; i < 3; i++)
                        {
                            temp += stream.ReadByte();
                        }
                        temp /= 3;

                        temperatures[w, h] = temp;
                        if (first)
                        {
                            lowestTemp = temp;
                            highestTemp = temp;
                            first = false;
                        }
                        else
                        {
                            if (temp < lowestTemp)
                                lowestTemp = temp;
                            if (temp > highestTemp)
                                highestTemp = temp;
                        }
                    }
                    // Skips the row padding so the next read starts on the next row.
                    stream.Seek(paddingLength, SeekOrigin.Current);
                }
                m_afThermalData = (float[,])temperatures.Clone();
                m_fHighestTemperature = highestTemp;
                m_fLowestTemperature = lowestTemp;
                UpdateImage();
            }
            finally
            {
                // Once UpdateImage has run, m_clImageStream points to its own stream, so disposing
                // this one does not touch the thermal image.
                if (stream != null)
                    stream.Dispose();
            }

        }

        /// <summary>
        /// Update thermal image by applying color palette to temperature data.
        /// </summary>
        public void UpdateImage()
        {
            int width = m_afThermalData.GetLength(0);
            int height = m_afThermalData.GetLength(1);
            // new Bitmap(width, height) is 32-bit ARGB, so rows need no padding. The pixel data is
            // then exactly width × height × 4 bytes at the end of the saved BMP.
            int imageBytes = width * height * 4;
            Bitmap original = new Bitmap(width, height);
            try
            {
                m_clImageStream = new MemoryStream();
                original.Save(m_clImageStream, System.Drawing.Imaging.ImageFormat.Bmp);

                m_clImageStream.Seek(-imageBytes, SeekOrigin.End);

                for (int h = 0; h < height; h++)
                {
                    for (int w = 0; w < width; w++)
                    {
                        // Each value goes to Scaling.Scale together with the grid's lowest and
                        // highest values and the range 0 to 100, and the result picks the colour
                        // from the palette.
                        float temperature = Scaling.Scale(m_afThermalData[w, h], m_fLowestTemperature, m_fHighestTemperature, 0, 100);
                        RGBColor colour = m_pclPalette.LinearizedColor(temperature);
                        // Bytes go in B, G, R order, which is the BMP pixel layout. An opaque
                        // alpha byte follows when the bitmap has four bytes per pixel.
                        m_clImageStream.WriteByte(colour.B);
                        m_clImageStream.WriteByte(colour.G);
                        m_clImageStream.WriteByte(colour.R);
                        if (original.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                            m_clImageStream.WriteByte(255);
                    }
                }
                // Rewound so that Image.FromStream decodes the BMP from its header, now holding
                // the written colours.
                m_clImageStream.Seek(0, SeekOrigin.Begin);
                m_clThermalImage = Image.FromStream(m_clImageStream);

                // Rows were written bottom-up, which leaves CSV data upside down. Rotate180FlipX
                // is a vertical flip that puts CSV row 0 back at the top.
                if (Settings.ImageSource == Settings.ReferanceImageSources.CSV)
                    m_clThermalImage.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to update thermal image.", ex);
            }
        }

        /// <summary>
        /// Resize image.
        /// </summary>
        /// <param name="image">Original image.</param>
        /// <param name="width">New width.</param>
        /// <param name="height">New height.</param>
        /// <returns></returns>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            // Returns a new bitmap of the requested size, which the caller owns. The source image
            // is only read.
            var destRect = new Rectangle(0, 0, width, height);
            var destImage = new Bitmap(width, height);

            // Keeps the source's DPI on the result.
            destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            using (var graphics = Graphics.FromImage(destImage))
            {
                graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                using (var wrapMode = new System.Drawing.Imaging.ImageAttributes())
                {
                    // Mirroring beyond the edges makes the bicubic filter sample edge pixels
                    // instead of empty ones, which avoids a faint border on the result.
                    wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                }
            }
            return destImage;
        }
    }
}
