using Valvobex.Atlas.Image.Interfaces;
using System;
using System.Collections.Generic;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// Pipeline of filters used to colorize a thermal image.
    /// A normal pipeline consist of three different filters TemplatteMapping, PaletteMapping and Contrast/Brighness colorization.
    /// </summary>
    public class ThermalColorizationPipeline
    {
        /// <summary>
        /// Filters run in list order. Add keeps each filter's PixelFormatIn equal to the previous
        /// filter's PixelFormatOut.
        /// </summary>
        private readonly List<IFilter> _filters;

        internal ThermalColorizationPipeline()
        {
            // Create pipeline
            _filters = new List<IFilter>();
        }

        /// <summary>
        /// The number of filters in the pipeline
        /// </summary>
        public int Count { get { return _filters.Count; } }

        /// <summary>
        /// Adds a filter to the end of the pipeline
        /// </summary>
        /// <param name="filter">Filter to add</param>
        /// <exception cref="System.ArgumentException">In case the output pin for the current last filter isn't the same as the input pin for the filter to be added</exception>
        public void Add(IColorizationFilter filter)
        {
            // The first filter is accepted whatever its input format. Only later filters are
            // checked against the current last one.
            if (Count > 0)
            {
                if (_filters[Count - 1].PixelFormatOut == filter.PixelFormatIn)
                {
                    // The explicit cast throws InvalidCastException if the filter does not also
                    // implement IFilter.
                    _filters.Add((IFilter)filter);
                    return;
                }

                // On a mismatch nothing is added and the pipeline stays as it was.
                throw new ArgumentException("[Valvobex.Cronos.Filter.Pipeline] Output and input pins for the filter differs");
            }

            _filters.Add((IFilter)filter);
        }

        /// <summary>
        /// Removes a filter from the pipeline
        /// The filter must be changed by calling Update before it's removed
        /// </summary>
        /// <param name="filter">Filter to be removed</param>
        public void Remove(IColorizationFilter filter)
        {
            // No pin check is made here, so the filters on either side of a removed one are not
            // matched against each other.
            _filters.Remove((IFilter)filter);
        }

        /// <summary>
        /// Gets a filter from the pipeline by index
        /// </summary>
        /// <param name="index">Index of the filter in the pipeline</param>
        /// <returns>If found a reference to the filter <code>null</code> otherwise</returns>
        public IFilter GetFilter(int index)
        {
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= Count)
            {
                return null;
            }

            return _filters[index];
        }

        /// <summary>
        /// Gets a filter from the pipeline by name from <code>FriendlyName</code>
        /// </summary>
        /// <param name="name">The value of <code>FriendlyName</code> for the filter</param>
        /// <returns>If found a reference to the filter <code>null</code> otherwise</returns>
        public IFilter GetFilter(string name)
        {
            IFilter filter = null;

            // If several filters share a FriendlyName, the first in pipeline order is returned.
            for (int i = 0; i < _filters.Count; i++)
            {
                if (_filters[i].FriendlyName == name)
                {
                    filter = _filters[i];
                    break;
                }
            }

            return filter;
        }

        /// <summary>
        /// Gets a filter from the pipeline by an <code>Guid</code>
        /// </summary>
        /// <param name="id">The id of the filter</param>
        /// <returns>If found a reference to the filter <code>null</code> otherwise</returns>
        public IFilter GetFilter(Guid id)
        {
            IFilter filter = null;

            for (int i = 0; i < _filters.Count; i++)
            {
                if (_filters[i].Identifier == id)
                {
                    filter = _filters[i];
                    break;
                }
            }

            return filter;
        }
        
        /// <summary>
        /// Returns the colorization pipeline
        /// </summary>
        public List<IFilter> GetPipeLine()
        {
            // This is the live list, not a copy. Changes made through it skip the pin check in
            // Add.
            return _filters;
        }

        /// <summary>
        /// Clear the pipeline
        /// </summary>
        public void Clear()
        {
            _filters.Clear();
        }

    }
}
