/*
 * Serializable settings for JsonUtility; a new instance has player_name "player".
 */
namespace Assets.Scripts.Models
{
    [System.Serializable]
    public class SettingsModel
    {
        public string player_name = "player";
    }
}
