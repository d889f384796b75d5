using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ValvobexLeptonInterface
{
    // holds data about each parameter for linearization process
    public struct ColorLinearizationParameter
    {
        /// <summary>
        /// Position of this control point on the input scale; points are ordered by this value
        /// after SetParameters.
        /// </summary>
        public float Input;
        public RGBColor OutputColor;

        public ColorLinearizationParameter(float input, RGBColor outputColor)
        {
            this.Input = input;
            this.OutputColor = outputColor;
        }
    }

    /// <summary>
    /// When applied, gives color palette's nonlinear colors linear properties
    /// </summary>
    public class ColorLinearization
    {
        // list containing parameters
        private List<ColorLinearizationParameter> m_liParameterList;

        /// <summary>
        /// Gets or sets the color of the shader isoterm 1.
        /// </summary>
        /// <value>
        /// The color of the shader isoterm 1.
        /// </value>
        public RGBColor ShaderIsoterm1 { get; set; }

        /// <summary>
        /// Gets or sets the color of the shader isoterm 2.
        /// </summary>
        /// <value>
        /// The color of the shader isoterm 2.
        /// </value>
        public RGBColor ShaderIsoterm2 { get; set; }

        /// <summary>
        /// Gets or sets the color of the shader overflow.
        /// </summary>
        /// <value>
        /// The color of the shader overflow.
        /// </value>
        public RGBColor ShaderOverflow { get; set; }

        /// <summary>
        /// Gets or sets the color of the shader underflow.
        /// </summary>
        /// <value>
        /// The color of the shader underflow.
        /// </value>
        public RGBColor ShaderUnderflow { get; set; }

        /// <summary>
        /// Gets or sets the color of the shader marker.
        /// </summary>
        /// <value>
        /// The color of the shader marker.
        /// </value>
        public RGBColor ShaderMarker { get; set; }

        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        /// <value>
        /// The parameter list.
        /// </value>
        public List<ColorLinearizationParameter> ParameterList
        {
            // Hands out a copy, so changes to the returned list never reorder or alter the stored
            // points; use SetParameters to replace them.
            get
            {
                return m_liParameterList.ToList();
            }
        }

        private string m_strName = "";

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }
        

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorLinearization"/> class.
        /// </summary>
        public ColorLinearization()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorLinearization"/> class.
        /// </summary>
        /// <param name="ParameterList">The parameter list.</param>
        public ColorLinearization(List<ColorLinearizationParameter> ParameterList)
        {
            // Goes through SetParameters so the stored list is always sorted by Input.
            SetParameters(ParameterList);
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ParameterList">The parameter list.</param>
        public void SetParameters(List<ColorLinearizationParameter> ParameterList)
        {
            // sorts the list from ascending order
            this.m_liParameterList =
                (from param in ParameterList
                orderby param.Input ascending
                select param).ToList(); 
        }

        /// <summary>
        /// Gets the linearized RGB color.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public RGBColor LinearizedColor(float value)
        {
            // If no segment matches, this default is returned with IsSet false and all channels
            // zero.
            RGBColor color = new RGBColor();

            // gets the number of parameters
            int count = m_liParameterList.Count;
            // checks to see if the value is in the range
            if (value < m_liParameterList[0].Input)
            {
                // Values below the first point are clamped so they take the first point's color
                // instead of being extrapolated. An empty list throws here because index zero is
                // read before any count check.
                value = m_liParameterList[0].Input;
            }
            else if (value > m_liParameterList[count - 1].Input)
            {
                // Values above the last point are clamped to the last color, so every value falls
                // inside some segment.
                value = m_liParameterList[count -1].Input;
            }

            // loops through the parameters
            for (int i = 1; i < m_liParameterList.Count; i++)
            {
                // finds the slot between next and earlier parameters of the value in loop
                if (value <= m_liParameterList[i].Input)
                {
                    // linearize the color using scalar, is not converted back to int since it may cause color to sometimes 
                    // skip a value and not look linear, then use the color
                    byte r = (byte)Scaling.Scale(value, m_liParameterList[i - 1].Input, m_liParameterList[i].Input, 
                        m_liParameterList[i - 1].OutputColor.R, m_liParameterList[i].OutputColor.R);
                    // Each channel is interpolated separately between the two neighbouring points.
                    // Example: with points 0 to 10 mapping red 0 to 200, value 2.5 gives 50.
                    byte g = (byte)Scaling.Scale(value, m_liParameterList[i - 1].Input, m_liParameterList[i].Input,
                        m_liParameterList[i - 1].OutputColor.G, m_liParameterList[i].OutputColor.G);
                    byte b = (byte)Scaling.Scale(value, m_liParameterList[i - 1].Input, m_liParameterList[i].Input,
                        m_liParameterList[i - 1].OutputColor.B, m_liParameterList[i].OutputColor.B);

                    // The cast to byte truncates rather than rounds, so 49.9 becomes 49.
                    color.SetColor(r, g, b);
                    // Stops at the first point at or above the value; with duplicate Inputs the
                    // earlier segment wins.
                    break;
                }
            }

            return color;
        }

        /// <summary>
        /// Saves to .ppg file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="paletteName">Name of the palette.</param>
        public void SaveToFile(string path, string paletteName)
        {
            // Layout written here is what LoadFromFile parses: a keyword, a single space, then
            // semicolon separated values.
            StringBuilder content = new StringBuilder();

            content.AppendLine("# Palette color save file generated by Palette Generator.");
            // The name may contain spaces; LoadFromFile joins every word after the keyword back
            // together.
            content.AppendLine("Title: " + paletteName);
            content.AppendLine();
            content.AppendLine("# Special shaders");
            // iterate through each shader and store it as text
            content.AppendLine("Isoterm1: " + RGBColorToString(ShaderIsoterm1));
            content.AppendLine("Isoterm2: " + RGBColorToString(ShaderIsoterm2));
            content.AppendLine("Overflow: " + RGBColorToString(ShaderOverflow));
            content.AppendLine("Underflow: " + RGBColorToString(ShaderUnderflow));
            content.AppendLine("Marker: " + RGBColorToString(ShaderMarker));
            content.AppendLine();
            content.AppendLine("# Linearization parameters");

            // iterate through each parameter
            foreach (ColorLinearizationParameter param in m_liParameterList)
            {
                string line = "ColorPara: ";
                // Input is written with the current culture's decimal separator, which is why
                // LoadFromFile retries with both period and comma.
                line += param.Input.ToString() + ";";
                // The color follows the input after a semicolon, giving input;R;G;B; with a
                // trailing semicolon.
                line += RGBColorToString(param.OutputColor);

                content.AppendLine(line);
            }

            // Write failures reach the caller as an IOException carrying the message.
            try
            {
                // save file
                File.WriteAllText(path, content.ToString());
            }
            catch (Exception ex)
            {
                // build the error message
                throw new IOException(ErrorMessage("Error saving .ppg file.\n" + ex.Message, 65535), ex);
            }
        }

        /// <summary>
        /// Parses RGBColor struct to a string.
        /// </summary>
        /// <param name="color">The RGB color to be parsed.</param>
        /// <returns></returns>
        private string RGBColorToString(RGBColor color)
        {
            // Each channel ends in a semicolon, so splitting on ';' yields an empty last item that
            // the loader ignores.
            return "" + color.R.ToString() + ";" + color.G.ToString() + ";" + color.B.ToString() + ";";
        }
        /// <summary>
        /// Loads  settings from file.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="errorMessages">The error messages.</param>
        public void LoadFromFile(string path, ref StringBuilder errorMessages)
        {
            // make a new paramter list
            m_liParameterList = new List<ColorLinearizationParameter>();

            // The parameter list is already reset above, so a missing or unreadable file leaves an
            // empty list and LinearizedColor will throw until valid points are set.
            if (File.Exists(path))
            {
                // Any exception, such as a missing value or a channel outside 0 to 255, ends the
                // whole read; points added before it stay in the list.
                try
                {
                    // read file to array
                    string[] content = File.ReadAllLines(path);

                    // loop through each line
                    for (int i = 0; i < content.Length; i++)
                    {
                        // Empty lines and lines starting with '#' are skipped without any error.
                        string line = content[i];

                        // check to see not to be a comment line, can not be a blank line
                        if (line.Length > 0 && line[0] != '#')
                        {
                            // check is white space, skip
                            if (line[0] == ' ')
                            {
                                errorMessages.AppendLine(
                                    ErrorMessage("Line can not start with white space except new line.", i + 1));
                                // The line is reported and skipped, and reading continues with the
                                // next line.
                                continue;
                            }
 
                            // split the content to two, first the keyword then the value
                            string[] lines = line.Split(' ');
                            // Keywords include the trailing colon, so "Title:" matches but "Title"
                            // does not.
                            string keyWord = lines[0];

                            // check the first word and execute commands depending on it
                            switch (keyWord)
                            {
                                case "Title:":
                                    // Rebuilt from every word after the keyword, with single
                                    // spaces between them; repeated spaces become empty words, so
                                    // the spacing is kept.
                                    m_strName = "";
                                    // because name can contain any amount of spaces, loop through after keyword
                                    for (int j = 1; j < lines.Length; j++)
                                    {
                                        m_strName += lines[j];

                                        if (j < lines.Length - 1)
                                        {
                                            m_strName += " ";
                                        }
                                    }
                                    break;
                                case "ColorPara:":
                                    {
                                        // Only the word after the keyword is read, so there must
                                        // be no spaces inside the value part.
                                        string[] subline = lines[1].Split(';');
                                        float linPara;
                                        if (!float.TryParse(subline[0], out linPara))
                                        {
                                            // The retries let files written with either decimal
                                            // separator load. If all three parses fail, the point
                                            // is still added with input 0.
                                            if (!float.TryParse(subline[0].Replace('.', ','), out linPara))
                                            {
                                                float.TryParse(subline[0].Replace(',', '.'), out linPara);
                                            }
                                        }
                                        // Convert.ToByte throws on text outside 0 to 255 or on
                                        // non-numeric text, which ends the read in the catch
                                        // below.
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2]),
                                            Convert.ToByte(subline[3])
                                            );

                                        // add parameter to list
                                        m_liParameterList.Add(new ColorLinearizationParameter(linPara, color));
                                    }
                                    // Points are added in file order and are not sorted here;
                                    // ParameterList and LinearizedColor see them unsorted unless
                                    // SetParameters is called.
                                    break;
                                case "Isoterm1:":
                                    {
                                        // Shader lines carry only R;G;B with no input value, so
                                        // the channels start at index 0.
                                        string[] subline = lines[1].Split(';');
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[0]),
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2])
                                            );

                                        // set the shader's color
                                        ShaderIsoterm1 = color;
                                    }
                                    break;
                                case "Isoterm2:":
                                    {
                                        string[] subline = lines[1].Split(';');
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[0]),
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2])
                                            );

                                        // set the shader's color
                                        ShaderIsoterm2 = color;
                                    }
                                    break;
                                case "Overflow:":
                                    {
                                        string[] subline = lines[1].Split(';');
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[0]),
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2])
                                            );

                                        // set the shader's color
                                        ShaderOverflow = color;
                                    }
                                    break;
                                case "Underflow:":
                                    {
                                        string[] subline = lines[1].Split(';');
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[0]),
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2])
                                            );

                                        // set the shader's color
                                        ShaderUnderflow = color;
                                    }
                                    break;
                                case "Marker:":
                                    {
                                        string[] subline = lines[1].Split(';');
                                        RGBColor color = new RGBColor
                                            (
                                            Convert.ToByte(subline[0]),
                                            Convert.ToByte(subline[1]),
                                            Convert.ToByte(subline[2])
                                            );

                                        // set the shader's color
                                        ShaderMarker = color;
                                    }
                                    break;
                                default:
                                    // Unknown keywords are reported with their one-based line
                                    // number and skipped.
                                    errorMessages.AppendLine(ErrorMessage("Unknown parameter.", i + 1));
                                    break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Line 0 marks an error that is not tied to one line of the file.
                    errorMessages.AppendLine(ErrorMessage("Error reading settings file.", 0));
                }
            }
            else
            {
                // file does not exist
                errorMessages.AppendLine(ErrorMessage("File not found.", 0));
            }
        }

        /// <summary>
        /// Takes in error message and generates full error message out of it with line
        /// </summary>
        /// <param name="message"> The error message to be shown.</param>
        /// <param name="line"> The line the error happened.</param>
        /// <returns></returns>
        private string ErrorMessage(string message, int line)
        {
            return "Error on line " + line + ": " + message;
        }
    }

    /// <summary>
    /// RGBColor struct for easy color handling
    /// </summary>
    public struct RGBColor
    {
        /// <summary>
        /// Setters are private; only the constructor and SetColor can change the channels.
        /// </summary>
        public byte R { get; private set; }

        public byte G { get; private set; }
        
        public byte B { get; private set; }
        
        /// <summary>
        /// Stays false for default(RGBColor), so a color that was never assigned can be told apart
        /// from black.
        /// </summary>
        public bool IsSet { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBColor"/> struct.
        /// </summary>
        /// <param name="R">The r.</param>
        /// <param name="G">The g.</param>
        /// <param name="B">The b.</param>
        public RGBColor(byte R, byte G, byte B) : this()
        {
            // Chaining to this() is needed so a struct with auto-properties can assign them in the
            // constructor.
            this.R = R;
            this.G = G;
            this.B = B;
            IsSet = true;
        }

        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="R">The r.</param>
        /// <param name="G">The g.</param>
        /// <param name="B">The b.</param>
        public void SetColor(byte R, byte G, byte B)
        {
            // SetColor mutates the struct, so calling it on a copy returned by a property leaves
            // the original unchanged.
            this.R = R;
            this.B = B;
            this.G = G;
            IsSet = true;
        }
        public void SetColor(RGBColor color)
        {
            this.R = color.R;
            this.G = color.G;
            this.B = color.B;
            IsSet = true;
        }
    }
    /// <summary>
    /// class that contains information about a scale and scalar with simple scaling method and method for adjusting and 
    /// scaling values 
    /// </summary>
    public class Scaling
    {
        /// <summary>
        /// Gets or sets the in minimum.
        /// </summary>
        /// <value>
        /// The in minimum.
        /// </value>
        public float InMin { get; set; }
        /// <summary>
        /// Gets or sets the in maximum.
        /// </summary>
        /// <value>
        /// The in maximum.
        /// </value>
        public float InMax { get; set; }
        /// <summary>
        /// Gets or sets the out minimum.
        /// </summary>
        /// <value>
        /// The out minimum.
        /// </value>
        public float OutMin { get; set; }
        /// <summary>
        /// Gets or sets the out maximum.
        /// </summary>
        /// <value>
        /// The out maximum.
        /// </value>
        public float OutMax { get; set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="Scaling"/> class.
        /// </summary>
        /// <param name="inMin">The input minimum.</param>
        /// <param name="inMax">The input maximum.</param>
        /// <param name="outMin">The out minimum.</param>
        /// <param name="outMax">The out maximum.</param>
        public Scaling(float inMin, float inMax, float outMin, float outMax)
        {
            this.InMin = inMin;
            this.InMax = inMax;
            this.OutMin = outMin;
            this.OutMax = outMax;
        }

        /// <summary>
        /// Scales the value using local data scale properties.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public float Scale(float input)
        {
            return Scaling.Scale(input, InMin, InMax, OutMin, OutMax);
        }

        /// <summary>
        /// Scales the specified input, using the given properties
        /// </summary>
        /// <param name="input">The input value to be adjusted and scaled.</param>
        /// <param name="inMin">The minimum input value.</param>
        /// <param name="inMax">The maximum input value.</param>
        /// <param name="outMin">The desired minimum output value.</param>
        /// <param name="outMax">The desired maximum output value.</param>
        public static float Scale(float input, float inMin, float inMax, float outMin, float outMax)
        {
            // Maps inMin to outMin and inMax to outMax linearly. Example: Scale(5, 0, 10, 0, 100)
            // gives 50. Equal inMin and inMax divide by zero and yield infinity or NaN, with no
            // exception thrown.
            float scalar = (outMax - outMin) / (inMax - inMin);

            // Inputs outside the input range are extrapolated, not clamped; callers clamp first.
            return input * (scalar) + outMin - inMin * (scalar);
        }
    }
}
