/*
 * Holds one emissivity, reflected temperature and distance value, fixed at construction and looked
 * up by ParameterValueType.
 */
using System.Collections.Generic;
namespace Valvobex.Atlas.Wpf.UI.ViewModels
{
    public class ParameterValueSet
    {
        public ParameterValueSet(double emissivity, double reflectedTemperature, double distance)
        {
            ValueDictionary = new Dictionary<ParameterValueType, double>
                              {
                                  {ParameterValueType.Emissivity, emissivity},
                                  {ParameterValueType.ReflectedTemperature, reflectedTemperature},
                                  {ParameterValueType.Distance, distance}
                              };
        }
        
        private Dictionary<ParameterValueType, double> ValueDictionary { get; set; }

        public double GetLocalParameterValueFromType(ParameterValueType type)
        {
            // Uses the dictionary indexer, so any type other than the three stored keys throws
            // KeyNotFoundException.
            return ValueDictionary[type];
        }
    }
}
