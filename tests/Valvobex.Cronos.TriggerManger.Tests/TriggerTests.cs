/*
 * Checks that TriggerFactory builds a serial-port trigger from an element whose Id attribute names
 * it, that the trigger's Settings list the machine's serial ports, and that those Settings can be
 * fed back to the factory.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using Valvobex.Cronos.Entities.XmlUtils;
using Valvobex.Cronos.IO.Trigger;
using Xunit;

public class TriggerTests
{
    private static readonly XElement SerialPortId = new XElement("Trigger", new XAttribute("Id", XmlNames.IoSerialPortTriggerXName.LocalName));

    [Fact]
    public void SettingsListTheSerialPorts()
    {
        using (ITrigger trigger = TriggerFactory.Create(SerialPortId))
        {
            XElement settings = trigger.Settings;
            var ports = settings.Element(XmlNames.IoSettingsXName).Element(XmlNames.IoPortsXName).Elements(XmlNames.IoPortXName);
            // Ports appear in the order SerialPort.GetPortNames returns them.
            Assert.Equal(SerialPort.GetPortNames(), ports.Select(p => (string)p.Attribute(XmlNames.IoNameXName)).ToArray());
            Assert.False(trigger.State);
        }
    }

    [Fact]
    public void FactoryReadsTheSettingsTheTriggerWrites()
    {
        using (ITrigger trigger = TriggerFactory.Create(SerialPortId))
        using (ITrigger again = TriggerFactory.Create(trigger.Settings))
        {
            Assert.Equal(trigger.GetType(), again.GetType());
        }
        // An unknown Id throws NotImplementedException rather than returning null.
        Assert.Throws<NotImplementedException>(() => TriggerFactory.Create(new XElement("Trigger", new XAttribute("Id", "Other"))));
    }
}
