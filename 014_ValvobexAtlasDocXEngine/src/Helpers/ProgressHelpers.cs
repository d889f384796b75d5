/*
 * Raises a caller-held percentage to the share of steps done, calling a callback once per point
 * gained.
 */
using System;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    public static class ProgressHelpers
    {
        public static void Advance(ref int currentPercentage, int currStep, int totalSteps, Action reportAction)
        {
            int percentage = (int)Math.Round(100.0f * currStep / totalSteps);
            if (percentage > currentPercentage) {

                // Example: current 10, step 3 of 20 gives 15: five increments, five calls.
                while(currentPercentage < percentage) {
                        currentPercentage++;
                        if (reportAction != null) {
                            reportAction();
                        }
                }
            }
        }
    }

}
