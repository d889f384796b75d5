namespace Valvobex.Atlas.Image.Interfaces
{
	/// <summary>
	/// Describes the functionality to handle application data in images
	/// </summary>
	public interface IThermalImageExt
    {
       
        /// <summary>
        /// Adds application data to a thermal image
        /// </summary>
        void AddApplicationData(byte[] data, short identifier);
       
        /// <summary>
        /// Retrives applicaion data from a thermal image
        /// </summary>
        byte[] GetApplicationData(short identifier);
        
        /// <summary>
        /// Interface to rotation functionality for the THermalImage object
        /// </summary>
        IRotateImage RotateImage { get; }

        /// <summary>
        /// Updates the back buffer of a thermal image 
        /// </summary>
        /// <param name="image">An array of bytes to set as the data source for the back buffer </param>
       void UpdateBackBuffer(byte[] image);
        
        /// <summary>
        /// Swaps the back bufferm with the front buffer of a thermal image
        /// </summary>
        void SwapBackBuffer();
    }
}
