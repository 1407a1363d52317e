/*
 * Builds metadata entries for asset files, each keyed by location, folder tag and path, and
 * serializes a set of such entries into UTF-8 JSON. The two add methods fill an output hashtable
 * with one entry and return its key, or return null with an empty hashtable when a required string
 * is empty; CreateMetaDataJSON merges the collected tables into one object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

    public class MetaData
    {
        public const string metaDataPathName = "metadata.json";

        const string fileName = "file_name";
        const string folderTag = "folder_tag";
        const string location = "location";
        //allTag is applied to file that is not need to decide the path by Application.Platform
        const string allTag = "all";

        public MetaData()
        {
        }

        /// <summary>
        /// Uses the "all" folder tag, so the file's path does not depend on the platform.
        /// </summary>
        public static string AddAllDevicePrefix(string path, MetaDataLocation loc, out Hashtable metaData)
        {
            metaData = new Hashtable();
            if (!string.IsNullOrEmpty(path))
            {
                return CombinePath(path, allTag, loc.ToString(), out metaData);
            }
            return null;
        }
        static string CombinePath(string path, string deviceName, string fileLoc, out Hashtable metaData)
        {
            metaData = new Hashtable();
            // Example: path "a.png", folder tag "all" and location name "L" give the key
            // "L.all.a.png".
            string combinedKey = string.Format("{0}.{1}.{2}", fileLoc, deviceName, path);

            Hashtable entry = new Hashtable();
            entry.Add(fileName, path);
            entry.Add(folderTag, deviceName);
            entry.Add(location, fileLoc);//file location
            metaData.Add(combinedKey, entry);
            return combinedKey;
        }

        public static string AddDevicePrefix(string path, string platform, string resolution, MetaDataLocation loc, out Hashtable metaData)
        {
            metaData = new Hashtable();
            if (!string.IsNullOrEmpty(path)
                && !string.IsNullOrEmpty(platform)
                && !string.IsNullOrEmpty(resolution))
            {
                // Platform and resolution are joined with no separator, so "ios" and "hd" form the
                // folder tag "ioshd".
                return CombinePath(path, platform + resolution, loc.ToString(), out metaData);
            }

            return null;
        }

        public static byte[] CreateMetaDataJSON(List<Hashtable> hashtables)
        {
            Hashtable outputHashtable = new Hashtable();
            for (int i = 0; i < hashtables.Count; i++)
            {
                Hashtable current = hashtables[i];
                foreach (DictionaryEntry de in current)
                {
                    // Hashtable.Add throws on a duplicate key, so the same combined key appearing
                    // in two input tables fails the whole call.
                    outputHashtable.Add(de.Key, de.Value);
                }
            }
            string jsonStr = Utils.Object2Json(outputHashtable);
            byte[] ret = Encoding.UTF8.GetBytes(jsonStr);
            return ret;
        }

    }
