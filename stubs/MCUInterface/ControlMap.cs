// Stand-in for the outside MCUInterface library: reads the control map, the XML file that places
// each setting in register bits and each pin on CPLD port bits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MCUInterface
{
    /// <summary>
    /// The format:
    ///   &lt;Setting name="N31" chip="Si5326"&gt; (chip optional) with one &lt;Field register="43" msb="2"
    ///   lsb="0"/&gt; a part, most significant part first;
    ///   &lt;Pin name="FRQSEL" chip="Si5316"&gt; (chip optional) with one &lt;Line port="1" bit="0"
    ///   levels="LMH"/&gt; a pin, in order. A pin with two levels (L, H) takes one bit, a pin with three
    ///   (L, M, H) takes two, from bit upward, holding the level's number (L = 0).
    /// </summary>
    internal class ControlMap
    {
        internal class Field
        {
            public byte Register;
            public int Msb, Lsb;

            public int Width
            {
                get { return Msb - Lsb + 1; }
            }
        }

        internal class Line
        {
            public byte Port;
            public int Bit;
            public string Levels;
        }

        private Dictionary<string, Field[]> _settings = new Dictionary<string, Field[]>();
        private XElement[] _pins;

        internal ControlMap(Stream controlMap)
        {
            XElement root;
            using (controlMap)
                root = XDocument.Load(controlMap).Root;
            foreach (XElement setting in root.Elements("Setting"))
                _settings[SettingKey((string)setting.Attribute("name"), (string)setting.Attribute("chip"))] = setting.Elements("Field").Select(f => new Field
                {
                    Register = Number(f, "register"),
                    Msb = Number(f, "msb"),
                    Lsb = Number(f, "lsb")
                }).ToArray();
            _pins = root.Elements("Pin").ToArray();
        }

        /// <summary>
        /// A definition for the chip type comes before one that names no chip; a name the control
        /// map lacks throws DUTException.
        /// </summary>
        internal Field[] GetSetting(string name, string chipType)
        {
            Field[] fields;
            if (!_settings.TryGetValue(SettingKey(name, chipType), out fields) && !_settings.TryGetValue(name, out fields))
                throw new DUTException("The control map holds no setting named " + name);
            return fields;
        }

        /// <summary>
        /// Names match without regard to case. A definition for the chip type comes before one that
        /// names no chip; a name the control map lacks throws ArgumentOutOfRangeException.
        /// </summary>
        internal Line[] GetPin(string name, string chipType)
        {
            XElement pin = _pins.Where(p => string.Equals((string)p.Attribute("name"), name, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => (string)p.Attribute("chip") == chipType ? 0 : 1)
                .FirstOrDefault(p => p.Attribute("chip") == null || (string)p.Attribute("chip") == chipType);
            if (pin == null)
                throw new ArgumentOutOfRangeException("name", "The control map holds no pin named " + name);
            return pin.Elements("Line").Select(l => new Line
            {
                Port = Number(l, "port"),
                Bit = Number(l, "bit"),
                Levels = (string)l.Attribute("levels")
            }).ToArray();
        }

        private static string SettingKey(string name, string chipType)
        {
            return chipType == null ? name : name + "@" + chipType;
        }

        private static byte Number(XElement element, string attribute)
        {
            return byte.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);
        }
    }
}
