using System.Collections.Generic;
using System.Linq;
using Valvobex.Cronos;

namespace Valvobex.Atlas.Image
{
    /// <summary>
    /// A Pipeline takes one or more filters that will be connected and applied in turn. 
    /// If there is only one Filter nothing is changed. With more than one filter the PixelFormatOut of n should match the PixelFormatIn of n+1.
    /// </summary>
    public class ThermalPipeline
    {
        private readonly List<Interfaces.IFilter> _filters;
        private ImageBase ImageBase { get; }

        internal ThermalPipeline(ImageBase imageBase)
        {
            _filters = new List<Interfaces.IFilter>();
            ImageBase = imageBase;
        }

        /// <summary>
        /// Gets the number of filters in this pipeline.
        /// </summary>
        /// <value>
        /// The number of filters in this pipeline.
        /// </value>
        public int Count
        {
            get { return _filters.Count; }
        }


        /// <summary>
        /// Adds the filter to the pipeline.
        /// </summary>
        /// <param name="filter">The filter to be added.</param>
        public void Add(Interfaces.IFilter filter)
        {
            // Each new filter's input format must match the last filter's output, otherwise an
            // exception is thrown and nothing is added.
            if (Count > 0)
            {
                if (_filters[Count - 1].PixelFormatOut == filter.PixelFormatIn)
                {
                    _filters.Add(filter);
                    ImageBase?.OnChanged(new ImageChangedEventArgs());
                }
                else
                {
                    // Not nice to copy exception message, but called in inner loop
                    throw new System.ArgumentException("[Valvobex.Cronos.Filter.Pipeline] Output and input pins for the filter differs");
                }
            }
            else
            {
                // The first filter is added without a format check.
                _filters.Add(filter);
                ImageBase?.OnChanged(new ImageChangedEventArgs());
            }
        }

        /// <summary>
        /// Inserts a filter at a specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="filter">The filter.</param>
        public void Insert(int index, Interfaces.IFilter filter)
        {
            if (Count > 0)
            {
                // At index 0 only the output side is checked against the current first filter.
                if (index == 0)
                {
                    var nextFilter = GetFilter(index);

                    if (nextFilter != null && filter.PixelFormatOut == nextFilter.PixelFormatIn)
                    {
                        _filters.Insert(index, filter);
                    }
                    else
                    {
                        // Not nice to copy exception message, but called in inner loop
                        throw new System.ArgumentException("[Valvobex.Cronos.Filter.Pipeline] Output and input pins for the filter differs");
                    }
                }
                else if (index == Count)
                {
                    // Add raises its own change event and the method raises another at the end, so
                    // appending through Insert notifies twice.
                    Add(filter);
                }
                else
                {
                    var nextFilter = GetFilter(index);
                    var previousFilter = GetFilter(index - 1);

                    if (nextFilter != null &&
                        previousFilter != null &&
                        previousFilter.PixelFormatOut == filter.PixelFormatIn &&
                        filter.PixelFormatOut == nextFilter.PixelFormatIn)
                    {
                        _filters.Insert(index, filter);
                    }
                    else
                    {
                        // Not nice to copy exception message, but called in inner loop
                        throw new System.ArgumentException("[Valvobex.Cronos.Filter.Pipeline] Output and input pins for the filter differs");
                    }
                }
            }
            else
            {
                Add(filter);
            }
            ImageBase?.OnChanged(new ImageChangedEventArgs());
        }

        /// <summary>
        /// Removes the specified filter from the pipeline.
        /// </summary>
        /// <param name="filter">The filter to be removed</param>
        public void Remove(Interfaces.IFilter filter)
        {
            _filters.Remove(filter);
            ImageBase?.OnChanged(new ImageChangedEventArgs());
        }

        /// <summary>
        /// Gets the filter at a specified index.
        /// </summary>
        /// <param name="index">The index of the filter to return.</param>
        /// <returns>If there exists a filter with the index that's returned otherwise null is returned.</returns>
        public Interfaces.IFilter GetFilter(int index)
        {
            // Out-of-range indices give null instead of throwing.
            return index < 0 || index >= Count ? null : _filters[index];
        }

        /// <summary>
        /// Gets the filter with the specified display name.
        /// </summary>
        /// <param name="name">The friendly name of the filter to return.</param>
        /// <returns>If there exists a filter with the name specified that's returned otherwise null is returned.</returns>
        public Interfaces.IFilter GetFilter(string name)
        {
            Interfaces.IFilter myFilter = null;
            for (int i = 0; i < _filters.Count; i++)
            {
                // Ordinal comparison; the first match wins when names repeat.
                if (_filters[i].FriendlyName == name)
                {
                    myFilter = _filters[i];
                    break;
                }
            }
            return myFilter;
        }

        /// <summary>
        /// Gets the filter with the specified ID.
        /// </summary>
        /// <param name="id">The ID of the filter to return.</param>
        /// <returns></returns>
        public Interfaces.IFilter GetFilter(System.Guid id)
        {
            Interfaces.IFilter myFilter = null;
            for (int i = 0; i < _filters.Count; i++)
            {
                if (_filters[i].Identifier == id)
                {
                    myFilter = _filters[i];
                    break;
                }
            }
            return myFilter;
        }

        /// <summary>
        /// Returns the live list, so changes made through it skip the format checks and change
        /// events.
        /// </summary>
        public List<Interfaces.IFilter> GetPipeLine()
        {
            return _filters;
        }


        /// <summary>
        /// Removes all filters in the pipeline.
        /// </summary>
        public void Clear()
        {
            // A change event is raised.
            _filters.Clear();
            ImageBase?.OnChanged(new ImageChangedEventArgs());
        }
    }
}
