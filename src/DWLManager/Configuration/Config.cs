/*
 * Keeps one shared instance per settings type. The first Query for a type reads the XML file named
 * after that type from the user's application-data folder, or creates a new instance if there is
 * no file, and caches it. Later queries return the same object, so changes made by callers are
 * kept in memory. Save writes back only the types that have been queried, and every access to the
 * cache is under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DWLManager.Configuration
{
    /// <summary>
    /// Настройки программы: по одному XML-файлу на класс настроек.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Maps each settings type to the single instance handed out by Query; it doubles as the
        /// lock object.
        /// </summary>
        static readonly Dictionary<Type, object> options = new Dictionary<Type, object>();

        /// <summary>
        /// Папка программы в данных приложений пользователя.
        /// </summary>
        public static readonly string Folder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DWLManager");

        /// <summary>
        /// Возвращает общий экземпляр класса настроек.
        /// </summary>
        public static T Query<T>() where T : new()
        {
            lock (options)
            {
                object value;
                if (!options.TryGetValue(typeof(T), out value))
                {
                    string file = FileOf(typeof(T));
                    if (File.Exists(file))
                    {
                        using (Stream stream = File.OpenRead(file))
                            value = new XmlSerializer(typeof(T)).Deserialize(stream);
                    }
                    else
                        value = new T();

                    // A freshly created default instance is cached too, so the next Save writes a
                    // file for it.
                    options.Add(typeof(T), value);
                }
                return (T)value;
            }
        }

        /// <summary>
        /// Сохраняет все запрошенные настройки.
        /// </summary>
        public static void Save()
        {
            // Query never creates the folder, so Save does; CreateDirectory does nothing when the
            // folder already exists.
            Directory.CreateDirectory(Folder);
            lock (options)
            {
                foreach (KeyValuePair<Type, object> pair in options)
                {
                    // File.Create truncates any existing file, so each save replaces the whole
                    // previous content for that type.
                    using (Stream stream = File.Create(FileOf(pair.Key)))
                        new XmlSerializer(pair.Key).Serialize(stream, pair.Value);
                }
            }
        }

        static string FileOf(Type type)
        {
            // Only the short type name is used, e.g. QueueManagerOptions maps to
            // "QueueManagerOptions.xml" inside Folder.
            return Path.Combine(Folder, type.Name + ".xml");
        }
    }
}
