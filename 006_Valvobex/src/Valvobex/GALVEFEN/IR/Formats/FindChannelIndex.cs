/*
 * Builds a Predicate<int> for List<int>.FindIndex that matches one fixed global frame index.
 * Create stores the index in a new instance and returns that instance's Match method.
 */
namespace Valvobex.GALVEFEN.IR.Formats
{
    using Valvobex.GALVEFEN.Formats.Utilities.IR.Radiometry;
    using System;

    internal class FindChannelIndex
    {
        public FindChannelIndex(int nGlobalIndex)
        {
            _nGlobalIndex = nGlobalIndex;
        }

        // /== FindChannelIndex::Match ==O///
        public bool Match(int nChannelIndex)
        {
            // Example: Create(7) matches only 7, so FindIndex over [3, 7, 9] returns 1, and it
            // returns -1 when 7 is absent.
            return (_nGlobalIndex == nChannelIndex);
        }

        // /== FindChannelIndex::Create ==O///
        public static System.Predicate<int> Create(int nGlobalIndex)
        {
            return new System.Predicate<int>(
                new FindChannelIndex(nGlobalIndex).Match
                );
        }

        int _nGlobalIndex;
    }
}
