/*
 * Plain holder for a boolean status and a message string.
 */
namespace Assets.Scripts.Models
{
    public class RelayResponse
    {
        public bool status { get; set; }
        public string message { get; set; }
    }
}
