using VelleNix;
using LORRIRIA.Helper_Classes;
using System.Collections.Generic;
using System.IO;

namespace LORRIRIA
{
    public static class DeviceTemplate
    {
        //template file types created by VelleNix.  If a child company used different templates there would be a problem
        static string templatePath = Preferences.PrefDir + @"RDG_Configurations\";

        /// <summary>
        /// Get all templates saved for the device's model
        /// </summary>
        /// <param name="device">the device</param>
        /// <returns></returns>
        public static DevTemplate[] GetTemplates(Device device)
        {
            List<DevTemplate> temps = new List<DevTemplate>();

            // A model with no template folder yet returns an empty array rather than failing.
            if (Directory.Exists(templatePath + device.Name))
            {
                DirectoryInfo template = new DirectoryInfo(templatePath + device.Name);

                foreach (FileInfo file in template.GetFiles())
                {
                    // Every file in the folder is read as a template, whatever its extension; a
                    // file that is not a template stops the whole load.
                    DevTemplate devTemplate = (DevTemplate)SerializerHelper.DeserializePreferencesFile(file.FullName, false);
                    temps.Add(devTemplate);
                }
            }

            return temps.ToArray();
        }

        /// <summary>
        /// Writes the device setup as "&lt;fileName&gt;.rdg" in a folder named after the device,
        /// creating the folder first; an existing file of that name is replaced by the serializer
        /// call.
        /// </summary>
        public static void SaveTemplate(Device device, string fileName)
        {
            string modelDir = templatePath + device.Name;

            if (!Directory.Exists(modelDir))
                Directory.CreateDirectory(modelDir);

            DevTemplate devTemplate = new DevTemplate { Name = fileName, Device = device };
            SerializerHelper.SerializePreferencesFile(modelDir + @"\" + fileName + ".rdg", devTemplate, false);
        }
    }
}
