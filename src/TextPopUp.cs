/*
 * Floating text label. Create takes a pooled instance and puts the text on every TextMesh.
 * OnEnable restarts the timer each time the pooled object is switched on. Each frame the label
 * rises and fades, and it is deactivated when the time runs out.
 */
using UnityEngine;

public class TextPopUp : MonoBehaviour 
{
    public TextMesh[] textMeshs;

    public SpriteRenderer icon = null;
    public float Duration;

    [ReadOnlyInPlayMode] public float expiration;
    public float speed = 0.03f;

    [ReadOnlyInPlayMode] public float alpha = 1;

    void OnEnable()
    {
        expiration = Time.time + Duration;
        alpha = 1;
    }

    public void SetText(string text)
    {
        for (int i = 0, imax = textMeshs.Length; i < imax; i++)
            textMeshs[i].text = text;
    }

    void Update()
    {
        if (Time.time > expiration)
        {
            gameObject.SetActive(false);
            return;
        }

        // Rises by speed on each frame, without being scaled by frame time.
        transform.position += (Vector3.up * speed);
        // The fade is linear: with a Duration of 2 and 0.5 seconds left, alpha is 0.25.
        alpha = (expiration - Time.time) / Duration;
        for (int i = 0, imax = textMeshs.Length; i < imax; i++)
        {
            var col = textMeshs[i].color;
            col.a = alpha;
            textMeshs[i].color = col;
        }

        if (icon != null)
        {
            icon.SetAlpha(alpha);
        }
    }

    public static void Create(GameObject prefab, Vector3 position, string text)
    {
        GameObject TextPopupObj = UniversalObjectPooling.PooledInstantiate(prefab, position, Quaternion.identity);
        var TextPopup = TextPopupObj.GetComponentInChildren<TextPopUp>();
        TextPopup.SetText(text);
    }
}
