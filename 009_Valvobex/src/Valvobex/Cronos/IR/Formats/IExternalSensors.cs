/*
 * Exposes external sensors as a list. A derived interface adds their metadata as one XML element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Valvobex.Cronos.IR.Formats
{
    public interface IExternalSensors
    {
        List<IExternalSensor> ExternalSensors { get; }
    }


    public interface IExternalSensors2 : IExternalSensors
    {
        XElement MetaData();
    }
}
