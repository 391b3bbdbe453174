using System.Collections;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>
    /// Put on the camera: ShakeNow moves it up and down by the curve's values over the curve's
    /// length, then puts it back.
    /// </summary>
    public class CinemachineShakeCurve : MonoBehaviour
    {
        static CinemachineShakeCurve current;

        void Awake()
        {
            current = this;
        }

        public static void ShakeNow(AnimationCurve curve)
        {
            if (current != null && curve != null && curve.length > 0)
            {
                current.StartCoroutine(current.Shake(curve));
            }
        }

        IEnumerator Shake(AnimationCurve curve)
        {
            float duration = curve.keys[curve.length - 1].time;
            Vector3 offset = Vector3.zero;
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                // Only the change of offset is applied, so a camera that follows something keeps following.
                Vector3 next = Vector3.up * curve.Evaluate(t);
                transform.position += next - offset;
                offset = next;
                yield return null;
            }
            transform.position -= offset;
        }
    }
}
