/*
 * Shows a player's mana as "current/total" text and as a row of slot icons, lighting one icon
 * front per mana point starting from the end of the row.
 */
using Assets.Core;
using Core;
using TMPro;
using UnityEngine;

namespace Assets.Core
{
    public class ManaManager : MonoBehaviour
    {
        public PlayerManager player;
        public GameObject ManaPanel;
        public ManaInfo mana_prefab;
        public TextMeshProUGUI CurrentMana;

        private ManaInfo[] Manas;

        // Start is called before the first frame update
        private void Start()
        {
            // The slot count is fixed in Start and equals the number of child ManaInfo components;
            // it is the total shown in the text.
            Manas = GetComponentsInChildren<ManaInfo>();
        }

        // Update is called once per frame
        private void Update()
        {
            CurrentMana.text = $"{player.Mana.Value}/{Manas.Length}";

            onManas();
        }

        private void onManas()
        {
            for (int i = 0; i < Manas.Length; i++)
            {
                Manas[i].ManaFront.SetActive(false);
            }

            // Lights slots from the last one backward: 5 slots and 2 mana light indices 4 and 3.
            // Mana must not exceed the slot count.
            for (int i = 0; i < player.Mana.Value; i++)
            {
                Manas[Manas.Length - 1 - i].ManaFront.SetActive(true);
            }
        }
    }
}
