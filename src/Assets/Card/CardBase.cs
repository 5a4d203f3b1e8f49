using System.Collections.Generic;
using UnityEngine;

namespace Assets.Card
{
    /// <summary>
    /// Base of every card effect prefab. Subclasses yield on onExecute first.
    /// </summary>
    public class CardBase : MonoBehaviour
    {
        public CardManager manager;
        public GameObject target;
        public CardTokenManager token;

        public virtual IEnumerator<object> onExecute()
        {
            string cardName = (this.manager != null && this.manager.card != null) ? this.manager.card.name : this.name;
            Debug.Log($"[onExecute] {cardName}");

            yield return new WaitForSeconds(0.1f);
        }
    }
}
