using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace FSRadio
{
    /// <summary>
    /// Starting with the simulator: each MSFS edition starts the programs listed as Launch.Addon
    /// entries in its exe.xml. This program's entry is the one with its product name.
    /// </summary>
    public static partial class Tools
    {
        public static PluginInstalled IsPluginInstalled(MSFSEdition edition)
        {
            string file = ExeXmlFile(edition);
            if (!Directory.Exists(Path.GetDirectoryName(file)))
                return PluginInstalled.MSFSNotInstalled;
            return File.Exists(file) && OwnAddons(XDocument.Load(file)).Any() ? PluginInstalled.PluginInstalled : PluginInstalled.NotInstalled;
        }

        /// <summary>
        /// Adds this program to every installed edition that does not start it yet, creating
        /// exe.xml where there is none.
        /// </summary>
        public static void InstallToMSFS()
        {
            var serializer = new XmlSerializer(typeof(LaunchAddon));
            var noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add(string.Empty, string.Empty);
            foreach (MSFSEdition edition in Enum.GetValues(typeof(MSFSEdition)))
            {
                if (IsPluginInstalled(edition) != PluginInstalled.NotInstalled)
                    continue;
                string file = ExeXmlFile(edition);
                XDocument document = File.Exists(file) ? XDocument.Load(file) :
                    new XDocument(new XElement("SimBase.Document", new XAttribute("Type", "SimConnect"), new XAttribute("version", "1,0"),
                        new XElement("Descr", "Auto launch external applications on MSFS start"), new XElement("Filename", "exe.xml"), new XElement("Disabled", "False")));
                var addon = new XDocument();
                using (var writer = addon.CreateWriter())
                {
                    serializer.Serialize(writer, new LaunchAddon { Name = Application.ProductName, Path = GetExecutingFile(), Disabled = false, ManualLoad = false }, noNamespaces);
                }
                document.Root.Add(addon.Root);
                document.Save(file);
            }
        }

        /// <summary>
        /// Removes this program's entries from every edition that has them.
        /// </summary>
        public static void UninstallFromMSFS()
        {
            foreach (MSFSEdition edition in Enum.GetValues(typeof(MSFSEdition)))
            {
                if (IsPluginInstalled(edition) != PluginInstalled.PluginInstalled)
                    continue;
                string file = ExeXmlFile(edition);
                XDocument document = XDocument.Load(file);
                OwnAddons(document).Remove();
                document.Save(file);
            }
        }

        private static IEnumerable<XElement> OwnAddons(XDocument document)
        {
            return document.Root.Elements("Launch.Addon").Where(addon => (string)addon.Element("Name") == Application.ProductName);
        }

        /// <summary>
        /// The edition counts as installed when the folder of its exe.xml exists.
        /// </summary>
        private static string ExeXmlFile(MSFSEdition edition)
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            switch (edition)
            {
                case MSFSEdition.Steam2020:
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft Flight Simulator", "exe.xml");
                case MSFSEdition.Microsoft2024:
                    return Path.Combine(local, "Packages", "Microsoft.Limitless_8wekyb3d8bbwe", "LocalCache", "exe.xml");
                default:
                    return Path.Combine(local, "Packages", "Microsoft.FlightSimulator_8wekyb3d8bbwe", "LocalCache", "exe.xml");
            }
        }
    }
}
