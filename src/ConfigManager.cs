/*
 * Deserializes the game's configuration from the XML text asset named "config" under Resources the
 * first time config is read, and answers typed lookups from it. Both readers use an XmlSerializer
 * rooted at a Config element with no namespace. _loadConfig downloads XML from externalURL and,
 * when its version is higher than the loaded one, saves it under persistentDataPath and swaps it
 * in.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SausageRun.Configuration;

public static class ConfigManager {

    /// <summary>
    /// Stays null until the first read of config; code that reads this field directly depends on
    /// that read having happened first.
    /// </summary>
    private static Config _config = null;

    private static string externalURL {
        get {
            return "http://config-host.example/dev/config.xml";
        }
    }

    private static string filePath {
        get {
            return Application.persistentDataPath + "/config.xml";
        }
    }

    /// <summary>
    /// Loads on demand; if deserialization yields null, every later read calls load again.
    /// </summary>
    public static Config config {
        get {
            if (_config == null) {
                load();
            }
            return _config;
        }
    }

    
    private static void load() {
        TextAsset textAsset =  ((TextAsset)Resources.Load("config", typeof(TextAsset)));

        // IsNullable lets a root marked xsi:nil deserialize to null, which is why the lookups
        // below test config for null.
        XmlRootAttribute xRoot = new XmlRootAttribute();
        xRoot.ElementName = "Config";
        xRoot.Namespace = string.Empty;
        xRoot.IsNullable = true;

        XmlSerializer xs = new XmlSerializer(typeof(Config), xRoot);
        Config c = null;
        using (TextReader tr = new StringReader(textAsset.text)) {
            c = (Config)xs.Deserialize(tr);
        }
        _config = c;
    }

    private static IEnumerator<float> _loadConfig() {
        //Request the configuration XML file from the server
        WWW www = new WWW(externalURL);
        // Yields 0 on each step until the download finishes, so whatever drives this enumerator
        // must keep advancing it.
        while (www.progress < 1) {
            yield return 0;
        }
        //Initialize an XML Serializer
        XmlRootAttribute xRoot = new XmlRootAttribute();
        xRoot.ElementName = "Config";
        xRoot.Namespace = string.Empty;
        xRoot.IsNullable = true;
        XmlSerializer xs = new XmlSerializer(typeof(Config), xRoot);
        //Read the configurations from response
        Config external = null;
        using (TextReader tr = new StringReader(www.text)) {
            external = (Config)xs.Deserialize(tr);
        }
        //Compare the external version with the local version
        if (external.version > _config.version) {
            // Only a strictly higher version is saved. The comparison reads _config directly, so
            // load must already have run. FileMode.Create overwrites any file saved earlier.
            FileStream stream = new FileStream(filePath, FileMode.Create);
            xs.Serialize(stream, external);
            stream.Close();
            _config = external;
        }
    }

    /// <summary>
    /// Scans the list in order and returns the first entry whose type matches, so with duplicate
    /// types the earliest one wins. Returns null when nothing matches or the list is absent.
    /// getCoin and getModifier follow the same pattern.
    /// </summary>
    public static Character getCharacter(SausageType type) {
        Character result = null;
        if (config != null && config.characters != null) {
            for (int i = 0; i < config.characters.Count; i++) {
                if (config.characters[i].type == type) {
                    result = config.characters[i];
                    break;
                }
            }
        }
        return result;
    }

    public static Coin getCoin(ItemType type) {
        Coin result = null;
        if (config != null && config.coins != null) {
            for (int i = 0; i < config.coins.Count; i++) {
                if (config.coins[i].type == type) {
                    result = config.coins[i];
                    break;
                }
            }
        }
        return result;
    }

    public static Modifier getModifier(ItemType type) {
        Modifier result = null;
        if (config != null && config.modifiers != null) {
            for (int i = 0; i < config.modifiers.Count; i++) {
                if (config.modifiers[i].type == type) {
                    result = config.modifiers[i];
                    break;
                }
            }
        }
        return result;
    }
}
