/*
 * Stores AdMobData as BinaryFormatter bytes in a .bytes file under the project's
 * AdMobWrapper/Resources folder, and reads it back as the Resources text asset of the same name.
 */
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace AdMobWrapper
{
    public static class Serializer
    {
        public static void SaveSettings(AdMobData data)
        {
            var bytes = SerializeData(data);
            string path = Application.dataPath + "/AdMobWrapper/Resources/adMobSerializedData.bytes";
            File.WriteAllBytes(path, bytes);
        }

        public static AdMobData LoadSettings()
        {
            // Resources.Load drops the extension; if the asset is missing it returns null and
            // reading bytes throws.
            var data = Resources.Load<TextAsset>("adMobSerializedData").bytes;
            return BytesToSettings(data);
        }

        public static byte[] SerializeData(AdMobData data)
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, data);
            return ms.ToArray();
        }

        public static AdMobData BytesToSettings(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            ms.Write(data, 0, data.Length);
            // Rewinds after writing so Deserialize reads from the start.
            ms.Position = 0;
            return (AdMobData) bf.Deserialize(ms);
        }
    }
}
