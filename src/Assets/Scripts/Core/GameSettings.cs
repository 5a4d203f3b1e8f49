/*
 * Keeps the player settings behind a static Instance. Awake loads them from a JSON file in the
 * persistent data folder, or uses defaults when no file exists, and onSaveSettings writes the
 * current settings back to that file.
 */
using System.IO;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Core
{
    /// <summary>
    /// Player settings, kept as JSON in the persistent data folder.
    /// </summary>
    public class GameSettings : MonoBehaviour
    {
        public static GameSettings Instance { get; private set; }

        public SettingsModel settings;

        private string FilePath => Path.Combine(Application.persistentDataPath, "settings.json");

        private void Awake()
        {
            Instance = this;
            this.onLoadSettings();
        }

        void onLoadSettings()
        {
            // Sin archivo: valores por defecto
            this.settings = File.Exists(this.FilePath)
                ? JsonUtility.FromJson<SettingsModel>(File.ReadAllText(this.FilePath))
                : new SettingsModel();
        }

        public void onSaveSettings()
        {
            // Creates the folder first if it is absent, since WriteAllText throws when the folder
            // is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(this.FilePath));
            File.WriteAllText(this.FilePath, JsonUtility.ToJson(this.settings));
        }
    }
}
