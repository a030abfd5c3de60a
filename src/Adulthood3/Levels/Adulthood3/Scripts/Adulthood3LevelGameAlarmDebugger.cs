/*
 * Writes DOWN and UP to the Unity log on pointer press and release, showing whether this object
 * receives pointer events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Levels.Adulthood3
{
    public class Adulthood3LevelGameAlarmDebugger : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("DOWN");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("UP");
        }
    }
}
